/*
 * Builds a lookup table from two encrypted text files and uses Harmony to rewrite strings shown by
 * Unity UI Text, TextMeshPro and TextMesh components, plus string.Format format strings. Awake
 * decrypts both files, splits them into aligned entries and fills the shared static dictionary
 * before applying every patch in the assembly. Each setter prefix swaps the incoming value through
 * ProcessText. Each lifecycle postfix re-reads the component's current text to catch values that
 * reached it without the setter. All patches only read the dictionary, so it must be complete
 * before PatchAll runs.
 */
using BepInEx;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace sellenor.loc
{
    [BepInPlugin("ir.sellenor.localization", "sellenor localization", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Maps lowercased source strings to their replacements. Each source also gets a "•
        /// "-prefixed key so that bulleted list items translate too. It is filled once in Awake and
        /// only read afterwards.
        /// </summary>
        public static Dictionary<string, string> dic = new Dictionary<string, string>();

        void Awake()
        {
            // DecryptString throws on malformed Base64 or bad padding, and nothing here catches
            // it, so a damaged file stops Awake before any patch is applied.
            string text_en = Plugin.DecryptString(File.ReadAllText(Path.Combine(Paths.PluginPath, "te.sellenor")));
            string text_fa = Plugin.DecryptString(File.ReadAllText(Path.Combine(Paths.PluginPath, "tf.sellenor")));
            string[] En = text_en.Split(new string[] { "ءءءءء" }, StringSplitOptions.None);
            string[] Fa = text_fa.Split(new string[] { "ءءءءء" }, StringSplitOptions.None);
            // Entries pair up by index, so the two files must list the same strings in the same
            // order. The loop stops at the shorter array, and any extra entries in the longer one
            // are ignored.
            for (int i = 0; i < En.Length && i < Fa.Length; i++)
            {
                // After lowercasing, the first occurrence of a source wins. A later duplicate such
                // as "Play" after "play" is skipped, along with its bullet variant.
                if (!dic.ContainsKey(En[i].ToLower())) {
                    dic.Add(En[i].ToLower(), Fa[i]);
                    if (!dic.ContainsKey("• "+En[i].ToLower()))
                        dic.Add("• "+En[i].ToLower(), "• "+Fa[i]);
                }
                    
            }
            // A patch failure is logged rather than rethrown, so the plugin still loads with the
            // dictionary filled.
            try
            {
                Harmony harmony = new Harmony("ir.sellenor.localization");
                harmony.PatchAll();
                Logger.LogInfo("تمام پچ‌های هارمونی با موفقیت اعمال شدند.");
            }
            catch (Exception ex)
            {
                Logger.LogError($"خطا در اعمال پچ‌های هارمونی: {ex}");
            }

            Logger.LogInfo($"پلاگین جایگزینی متن فعال شد. تعداد متون دیکشنری: {dic.Count}");
        }

        public static string ProcessText(string inputText)
        {
            if (string.IsNullOrEmpty(inputText))
                return inputText;

            // Lookup is case-insensitive and ignores surrounding whitespace, so "  Start " is
            // searched as "start". On a miss, the untouched input comes back with its whitespace
            // included.
            string searchKey = inputText.Trim().ToLower();

            if (dic.TryGetValue(searchKey, out string processedText))
            {
                return processedText;
            }

            return inputText;
        }

        public static void Log_txt(string inputText)
        {
            string pluginPath = Assembly.GetExecutingAssembly().Location;
            string pluginFolder = Path.GetDirectoryName(pluginPath);
            // Appends to log.txt beside the plugin assembly, with a blank line separating entries.
            string logFile = Path.Combine(pluginFolder, "log.txt");
            string logMessage = inputText + Environment.NewLine + Environment.NewLine;
            File.AppendAllText(logFile, logMessage);
        }


        public static string DecryptString(string base64Cipher)
        {
            // The UTF-8 byte count of this string sets the key size, and Rijndael accepts only 16,
            // 24 or 32 bytes.
            byte[] key = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_0000000000000000");

            var rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Key = key;
            // ECB needs no IV, so each file holds only the Base64 ciphertext. TransformFinalBlock
            // strips the PKCS7 padding.
            rijndaelCipher.Mode = CipherMode.ECB;
            rijndaelCipher.Padding = PaddingMode.PKCS7;

            using (rijndaelCipher)
            {
                byte[] cipherText = Convert.FromBase64String(base64Cipher);
                var decryptor = rijndaelCipher.CreateDecryptor();
                var bytes = decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length);
                return Encoding.UTF8.GetString(bytes);
            }
        }
    }

    // --- پچ برای setter مستقیم ویژگی text (efficient path) ---
    [HarmonyPatch(typeof(Text), "text", MethodType.Setter)]
    public static class Patch_Text_Setter
    {
        /// <summary>
        /// Runs before the setter stores the value, so the component only ever receives the
        /// replaced string.
        /// </summary>
        [HarmonyPrefix]
        static void Prefix(ref string value)
        {
            value = Plugin.ProcessText(value);
        }
    }

    // --- پچ پوشش‌دهنده برای متدهای چرخه عمر (fallback برای موارد bypass) ---
    [HarmonyPatch]
    public static class Patch_Text_Lifecycle
    {
        /// <summary>
        /// DeclaredMethod looks only at Text itself, while the second lookup also searches base
        /// classes.
        /// </summary>
        [HarmonyTargetMethod]
        static MethodBase TargetMethod()
        {
            // ترجیحاً OnEnable را اگر در خود Text تعریف شده، هدف قرار بده؛ در غیاب آن از متد جستجو عمومی استفاده کن.
            return AccessTools.DeclaredMethod(typeof(Text), "OnEnable") ?? AccessTools.Method(typeof(Text), "OnEnable");
        }

        [HarmonyPostfix]
        static void Postfix(Text __instance)
        {
            // Writing back only on a change avoids a second setter call, which would run the
            // setter prefix again, whenever the text has no entry.
            if (__instance == null || string.IsNullOrEmpty(__instance.text))
                return;
            string processed = Plugin.ProcessText(__instance.text);
            if (processed != __instance.text)
            {
                __instance.text = processed;
            }
        }
    }

    // --- پچ مشابه برای TMP_Text ---
    [HarmonyPatch(typeof(TMP_Text), "text", MethodType.Setter)]
    public static class Patch_TMP_Setter
    {
        [HarmonyPrefix]
        static void Prefix(ref string value)
        {
            value = Plugin.ProcessText(value);
        }
    }

    [HarmonyPatch]
    public static class Patch_TMP_Lifecycle
    {
        [HarmonyTargetMethod]
        static MethodBase TargetMethod()
        {
            // Awake is tried when TMP_Text declares no OnEnable, before falling back to an
            // inherited OnEnable.
            return AccessTools.DeclaredMethod(typeof(TMP_Text), "OnEnable")
                ?? AccessTools.DeclaredMethod(typeof(TMP_Text), "Awake")
                ?? AccessTools.Method(typeof(TMP_Text), "OnEnable");
        }

        [HarmonyPostfix]
        static void Postfix(TMP_Text __instance)
        {
            if (__instance == null || string.IsNullOrEmpty(__instance.text))
                return;
            string processed = Plugin.ProcessText(__instance.text);
            if (processed != __instance.text)
            {
                __instance.text = processed;
            }
        }
    }

    // --- پچ برای TextMesh (در صورت نیاز)
    [HarmonyPatch(typeof(TextMesh), "text", MethodType.Setter)]
    public static class Patch_TextMesh_Setter
    {
        [HarmonyPrefix]
        static void Prefix(ref string value)
        {
            value = Plugin.ProcessText(value);
        }
    }

    [HarmonyPatch]
    public static class Patch_TextMesh_Lifecycle
    {
        [HarmonyTargetMethod]
        static MethodBase TargetMethod()
        {
            // Uses the same lookup order as the Text patch: a method declared on TextMesh first,
            // then one found on a base class.
            return AccessTools.DeclaredMethod(typeof(TextMesh), "OnEnable") ?? AccessTools.Method(typeof(TextMesh), "OnEnable");
        }

        [HarmonyPostfix]
        static void Postfix(TextMesh __instance)
        {
            if (__instance == null || string.IsNullOrEmpty(__instance.text))
                return;
            string processed = Plugin.ProcessText(__instance.text);
            if (processed != __instance.text)
            {
                __instance.text = processed;
            }
        }
    }

    // --- پچ برای string.Format (پوشش‌دهی متون ترکیبی) ---
    [HarmonyPatch(typeof(string), "Format", new Type[] { typeof(string), typeof(object) })]
    public static class Patch_StringFormat_SingleArg
    {
        [HarmonyPrefix]
        static void Prefix(ref string format)
        {
            // The format string is translated before arguments are inserted, so the dictionary key
            // must contain the placeholders, e.g. "score: {0}".
            format = Plugin.ProcessText(format);
        }
    }

    [HarmonyPatch(typeof(string), "Format", new Type[] { typeof(string), typeof(object[]) })]
    public static class Patch_StringFormat_Array
    {
        // Covers the params-array overload. Other string.Format overloads, such as the two- or
        // three-argument ones, are left unpatched.
        [HarmonyPrefix]
        static void Prefix(ref string format)
        {
            format = Plugin.ProcessText(format);
        }
    }
}
