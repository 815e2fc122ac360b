using BepInEx;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace sellenor.loctabel
{
    [BepInPlugin("ir.sellenor.loctabel.text", "sellenor Localization Tabel Text replacer", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        // دیکشنری اصلی برای نگهداری فایل‌های حاضر در پوشه Translation (بدون نیاز به اسکن دوباره دیسک)
        public static Dictionary<string, string> TranslationFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private void Awake()
        {
            // Loading happens before patching, so the getter never sees a half-filled dictionary.
            LoadCustomTranslationFiles();

            try
            {
                var harmony = new Harmony("ir.sellenor.loctabel.text");
                harmony.PatchAll();
                Logger.LogInfo("پچ هارمونی برای جایگزینی مستقیم فایل‌ها با موفقیت اعمال شد.");
            }
            catch (Exception ex)
            {
                Logger.LogError("خطا در اعمال پچ هارمونی: " + ex.Message);
            }
        }

        private void LoadCustomTranslationFiles()
        {
            // ۱. استخراج مسیر فیزیکی فایل دی‌ال‌ال (نسخه پلاگین) جاری در حافظه
            string pluginLocation = Assembly.GetExecutingAssembly().Location;
            string pluginDirectory = Path.GetDirectoryName(pluginLocation);

            // ۲. ساخت مسیر پوشه Translation کنار دی‌ال‌ال پلاگین
            string translationFolder = Path.Combine(pluginDirectory, "sellenor");

            // ایجاد خودکار پوشه در صورت عدم وجود
            if (!Directory.Exists(translationFolder))
            {
                Directory.CreateDirectory(translationFolder);
                Logger.LogWarning("پوشه Translation در کنار پلاگین یافت نشد. پوشه جدید در مسیر زیر ساخته شد:\n" + translationFolder);
                // A new folder holds no files, so the dictionary stays empty and every asset keeps
                // its own text.
                return;
            }

            // ۳. تنها خواندن فایل‌های حاضر در پوشه و بارگذاری در دیکشنری
            string[] allFiles = Directory.GetFiles(translationFolder, "*.*", SearchOption.TopDirectoryOnly);
            int loadedCount = 0;

            foreach (string filePath in allFiles)
            {
                string ext = Path.GetExtension(filePath).ToLower();
                if (ext != ".sellenor" && ext != ".txt" && ext != ".csv" && ext != ".srt") continue;

                string fileNameNoExt = Path.GetFileNameWithoutExtension(filePath);
                string fileNameFull = Path.GetFileName(filePath);

                try
                {
                    // خواندن محتوای فایل استاندارد با انکودینگ UTF-8
                    string content = File.ReadAllText(filePath, Encoding.UTF8);

                    // ذخیره سازی در دیکشنری با دو کلید: نام فایل با و بدون پسوند (سازگاری با نام‌های استاندارد یونیتی)
                    TranslationFiles[fileNameNoExt] = content;
                    // A file named "x.txt" and one named "x.csv" both write the key "x", so
                    // whichever Directory.GetFiles lists last wins; the dictionary's
                    // case-insensitive comparer also merges names differing only in case.
                    TranslationFiles[fileNameFull] = content;
                    loadedCount++;

                    Logger.LogInfo("فایل ترجمه با موفقیت بارگذاری شد: " + fileNameFull);
                }
                catch (Exception ex)
                {
                    // One unreadable file is logged and skipped; the rest still load.
                    Logger.LogError("خطا در خواندن فایل " + filePath + ": " + ex.Message);
                }
            }

            Logger.LogInfo(string.Format("تعداد {0} فایل ترجمه آماده تزریق است.", loadedCount));
        }
    }

    [HarmonyPatch(typeof(TextAsset), "text", MethodType.Getter)]
    public static class Patch_TextAsset_Getter
    {
        [HarmonyPostfix]
        private static void Postfix(TextAsset __instance, ref string __result)
        {
            // The postfix runs after the original getter, so returning here leaves the game's own
            // text in __result.
            if (__instance == null || string.IsNullOrEmpty(__instance.name)) return;

            // Lookup uses only the asset name, so the name must match a file name with or without
            // its extension.
            if (Plugin.TranslationFiles.TryGetValue(__instance.name, out string translatedText))
            {
                __result = translatedText;
                return;
            }
        }
    }
}
