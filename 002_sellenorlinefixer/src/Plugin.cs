/*
 * Reverses the vertical order of lines in multi-line TextMeshPro text after each mesh generation,
 * for both UI and 3D text. Harmony postfixes on GenerateTextMesh call one shared routine, which
 * moves each visible character's quad to the baseline of its mirrored line and then re-uploads the
 * vertices.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;
using TMPro;

namespace sellenor.linefixer
{
    [BepInPlugin("ir.sellenor.linefixer", "sellenor Line Fixer", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        private void Awake()
        {
            var harmony = new Harmony("ir.sellenor.linefixer");
            // PatchAll applies every HarmonyPatch class in this assembly, including both postfixes
            // below.
            harmony.PatchAll();
            Logger.LogInfo("پلاگین اصلاح خطوط برای TextMeshPro و UI Text فعال شد.");
        }
    }

    [HarmonyPatch(typeof(TextMeshProUGUI), "GenerateTextMesh")]
    public static class Patch_TMPUGUI_GenerateTextMesh
    {
        [HarmonyPostfix]
        public static void Postfix(TextMeshProUGUI __instance)
        {
            FixTMPLines(__instance);
        }

        public static void FixTMPLines(TMP_Text text)
        {
            if (text == null || text.textInfo == null) return;

            int lineCount = text.textInfo.lineCount;
            // Single-line text would map onto itself, so it is skipped.
            if (lineCount <= 1) return;

            int charCount = text.textInfo.characterCount;
            for (int i = 0; i < charCount; i++)
            {
                TMP_CharacterInfo charInfo = text.textInfo.characterInfo[i];
                if (!charInfo.isVisible) continue;

                int lineIndex = charInfo.lineNumber;
                float currentBaseline = text.textInfo.lineInfo[lineIndex].baseline;
                float targetBaseline = text.textInfo.lineInfo[lineCount - 1 - lineIndex].baseline;
                float yShift = targetBaseline - currentBaseline;

                int vertexIndex = charInfo.vertexIndex;
                int materialIndex = charInfo.materialReferenceIndex;

                // A character's quad is four consecutive vertices, starting at vertexIndex, in the
                // mesh for its material.
                Vector3[] vertices = text.textInfo.meshInfo[materialIndex].vertices;
                vertices[vertexIndex + 0].y += yShift;
                vertices[vertexIndex + 1].y += yShift;
                vertices[vertexIndex + 2].y += yShift;
                vertices[vertexIndex + 3].y += yShift;
            }

            // Pushes the edited vertex positions to the rendered mesh.
            text.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
        }
    }

    [HarmonyPatch(typeof(TextMeshPro), "GenerateTextMesh")]
    public static class Patch_TMP3D_GenerateTextMesh
    {
        [HarmonyPostfix]
        public static void Postfix(TextMeshPro __instance)
        {
            Patch_TMPUGUI_GenerateTextMesh.FixTMPLines(__instance);
        }
    }
}
