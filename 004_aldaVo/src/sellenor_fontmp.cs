/*
 * A BepInEx plugin that replaces in-game text fonts with one custom font. Awake builds a legacy
 * Font and a dynamic TMP font asset from a file beside the plugin assembly. It then rewrites TMP
 * fallback lists and reassigns fonts on every loaded text component, and repeats this on each
 * scene load. Harmony patches on OnEnable and on the TMP font setter keep later or re-enabled text
 * on the custom font. The patches read the shared static Instance and its fonts, so they do
 * nothing until loading succeeds.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace aldaVo
{
    [BepInPlugin("ir.sellenor.fontmp", "sellenor fontmp", "1.0.0")]
    public class Plugin_font : BaseUnityPlugin
    {
        /// <summary>
        /// Set in Awake and read by every Harmony patch below; while it is null those patches leave
        /// fonts untouched.
        /// </summary>
        public static Plugin_font Instance { get; private set; }
        public static ManualLogSource Log { get; private set; }
        /// <summary>
        /// Stays null if loading fails, and each consumer checks for that before doing anything.
        /// </summary>
        public TMP_FontAsset CustomTMPFont { get; private set; }
        public UnityEngine.Font CustomStandardFont { get; private set; }
        /// <summary>
        /// Read on every call, so changing it at runtime affects later scene loads, enables and
        /// font assignments, but does not undo fonts already replaced.
        /// </summary>
        public bool IsFullReplacement = true;

        private void Awake()
        {
            Instance = this;
            Log = Logger;
            Log.LogInfo("Plugin Awake: Initializing Font Loader...");

            try
            {
                // Exceptions are logged rather than rethrown, so the Harmony patching below still
                // runs even when no font was built.
                LoadCustomFont("font.sellenor");
            }
            catch (Exception ex)
            {
                Log.LogError($"Font initialization failed: {ex}");
            }

            var harmony = new Harmony("ir.sellenor.font");
            harmony.PatchAll();
        }

        private void LoadCustomFont(string fontFileName)
        {
            // The font file is looked up in the folder holding this plugin's DLL, not in the
            // game's working directory.
            string basePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fontPath = Path.Combine(basePath, fontFileName);

            if (!File.Exists(fontPath))
            {
                Log.LogError($"Font file not found at path: {fontPath}");
                return;
            }

            CustomStandardFont = new UnityEngine.Font(fontPath);
            if (CustomStandardFont == null)
            {
                Log.LogError("Failed to create base UnityEngine.Font object.");
                return;
            }

            CustomTMPFont = TMP_FontAsset.CreateFontAsset(CustomStandardFont);
            if (CustomTMPFont == null)
            {
                Log.LogError("TMP_FontAsset.CreateFontAsset returned null.");
                return;
            }

            // Dynamic population with multiple atlas textures lets glyphs be added on demand
            // instead of needing a pre-baked character set.
            CustomTMPFont.atlasPopulationMode = AtlasPopulationMode.Dynamic;
            CustomTMPFont.isMultiAtlasTexturesEnabled = true;
            CustomTMPFont.name = Path.GetFileNameWithoutExtension(fontFileName) + "_Dynamic";

            Log.LogInfo($"Font successfully created: {CustomTMPFont.name}");

            // These steps run only after both fonts exist; the early returns above skip them,
            // including the sceneLoaded subscription.
            InjectAndOverrideGlobalSettings();
            ApplyFontToLoadedAssets();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ApplyFontToLoadedAssets();
        }

        /// <summary>
        /// ریست کوئیک و تزریق قاطع فونت به عنوان فال‌بک اصلی سراسری
        /// </summary>
        private void InjectAndOverrideGlobalSettings()
        {
            // Replaces the whole global TMP fallback list with just the custom font, so any
            // fallback fonts set before this are dropped.
            if (CustomTMPFont == null || TMP_Settings.instance == null) return;

            List<TMP_FontAsset> fallbacks = TMP_Settings.fallbackFontAssets;
            if (fallbacks != null)
            {
                fallbacks.Clear();
                fallbacks.Add(CustomTMPFont);
                Log.LogInfo("Cleared old fallbacks and added custom font as primary global fallback.");
            }
        }

        /// <summary>
        /// Runs once after loading and again after each scene load, so objects added by new scenes
        /// are also covered.
        /// </summary>
        public void ApplyFontToLoadedAssets()
        {
            if (CustomTMPFont == null) return;

            //Force every existing TMP Font Asset
            TMP_FontAsset[] allTMPAssets = Resources.FindObjectsOfTypeAll<TMP_FontAsset>();
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets. This fallback
            // rewrite happens even when IsFullReplacement is false, so missing glyphs in any TMP
            // font resolve to the custom font.
            foreach (var asset in allTMPAssets)
            {
                if (asset != null && asset != CustomTMPFont)
                {
                    if (asset.fallbackFontAssetTable != null)
                    {
                        // Assets with a null fallback table are skipped, not given a new one.
                        asset.fallbackFontAssetTable.Clear();
                        asset.fallbackFontAssetTable.Add(CustomTMPFont);
                    }
                }
            }

            // The Text and TextMesh loops also check CustomStandardFont, since it is set before
            // the TMP asset and could be null independently.
            if (IsFullReplacement)
            {
                // Force-update TMPUGUI and TMP3D components
                TMP_Text[] allTmpTexts = Resources.FindObjectsOfTypeAll<TMP_Text>();
                foreach (var text in allTmpTexts)
                {
                    if (text != null && text.font != CustomTMPFont)
                    {
                        // This assignment passes through the font setter prefix, which forces the
                        // same custom font anyway.
                        text.font = CustomTMPFont;
                    }
                }

                // Force-update UI.Text components to ignore engine defined custom origin fonts
                UnityEngine.UI.Text[] allUiTexts = Resources.FindObjectsOfTypeAll<UnityEngine.UI.Text>();
                foreach (var uiText in allUiTexts)
                {
                    if (uiText != null && CustomStandardFont != null && uiText.font != CustomStandardFont)
                    {
                        uiText.font = CustomStandardFont;
                    }
                }

                // Force-update 3D TextMesh objects
                TextMesh[] all3DTextMeshes = Resources.FindObjectsOfTypeAll<TextMesh>();
                foreach (var tm in all3DTextMeshes)
                {
                    if (tm != null && CustomStandardFont != null && tm.font != CustomStandardFont)
                    {
                        tm.font = CustomStandardFont;
                    }
                }
            }
        }
    }

    [HarmonyPatch(typeof(TextMeshProUGUI), "OnEnable")]
    public static class Patch_TMPUGUI_OnEnable
    {
        /// <summary>
        /// The parameter is typed TMP_Text; Harmony binds __instance because TextMeshProUGUI
        /// derives from it.
        /// </summary>
        public static void Postfix(TMP_Text __instance)
        {
            if (Plugin_font.Instance != null && Plugin_font.Instance.IsFullReplacement &&
                Plugin_font.Instance.CustomTMPFont != null && __instance != null)
            {
                if (__instance.font != Plugin_font.Instance.CustomTMPFont)
                    __instance.font = Plugin_font.Instance.CustomTMPFont;
            }
        }
    }

    [HarmonyPatch(typeof(TextMeshPro), "OnEnable")]
    public static class Patch_TMP3D_OnEnable
    {
        public static void Postfix(TMP_Text __instance)
        {
            if (Plugin_font.Instance != null && Plugin_font.Instance.IsFullReplacement &&
                Plugin_font.Instance.CustomTMPFont != null && __instance != null)
            {
                if (__instance.font != Plugin_font.Instance.CustomTMPFont)
                    __instance.font = Plugin_font.Instance.CustomTMPFont;
            }
        }
    }

    [HarmonyPatch(typeof(TMP_Text), "font", MethodType.Setter)]
    public static class Patch_TMP_Text_SetFont
    {
        /// <summary>
        /// Rewriting the incoming value means any code that assigns a TMP font ends up with the
        /// custom one, including the game's own font changes after enable.
        /// </summary>
        public static void Prefix(ref TMP_FontAsset value)
        {
            if (Plugin_font.Instance != null && Plugin_font.Instance.IsFullReplacement &&
                Plugin_font.Instance.CustomTMPFont != null)
            {
                if (value != Plugin_font.Instance.CustomTMPFont)
                {
                    // Applies to every TMP_Text subclass, since the setter is patched on the base
                    // type.
                    value = Plugin_font.Instance.CustomTMPFont;
                }
            }
        }
    }

    [HarmonyPatch(typeof(UnityEngine.UI.Text), "OnEnable")]
    public static class Patch_Standard_Text_OnEnable
    {
        /// <summary>
        /// The legacy UI counterpart of the TMP enable patches; it uses CustomStandardFont and has
        /// no setter patch, so later assignments to Text.font are not intercepted.
        /// </summary>
        public static void Postfix(UnityEngine.UI.Text __instance)
        {
            if (Plugin_font.Instance != null && Plugin_font.Instance.IsFullReplacement &&
                Plugin_font.Instance.CustomStandardFont != null && __instance != null)
            {
                if (__instance.font != Plugin_font.Instance.CustomStandardFont)
                    __instance.font = Plugin_font.Instance.CustomStandardFont;
            }
        }
    }
}
