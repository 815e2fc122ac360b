// Stand-in for TextMeshPro (TMPro), part of the Unity host: not rebuilt here. It holds only the members
// that the plugins and the example call, and lays text out plainly instead of rendering it.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public enum AtlasPopulationMode
    {
        Static,
        Dynamic
    }

    public enum TMP_VertexDataUpdateFlags
    {
        Vertices
    }

    public class TMP_FontAsset : Object
    {
        public AtlasPopulationMode atlasPopulationMode;
        public bool isMultiAtlasTexturesEnabled;
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();

        public static TMP_FontAsset CreateFontAsset(Font font)
        {
            return new TMP_FontAsset { name = font.name };
        }
    }

    public class TMP_Settings : Object
    {
        private readonly List<TMP_FontAsset> m_fallbackFontAssets = new List<TMP_FontAsset>();

        // Null until the game has made its settings.
        public static TMP_Settings instance { get; private set; }

        public static List<TMP_FontAsset> fallbackFontAssets
        {
            get { return instance.m_fallbackFontAssets; }
        }

        public TMP_Settings()
        {
            instance = this;
        }
    }

    public struct TMP_CharacterInfo
    {
        public int lineNumber;
        public int vertexIndex;
        public int materialReferenceIndex;
        public bool isVisible;
    }

    public struct TMP_LineInfo
    {
        public float baseline;
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
        public Mesh mesh;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo;
        public TMP_LineInfo[] lineInfo;
        public TMP_MeshInfo[] meshInfo;
    }

    public abstract class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }

        public TMP_FontAsset font { get; set; }

        public TMP_TextInfo textInfo { get; private set; }

        protected virtual void OnEnable()
        {
        }

        public void ForceMeshUpdate()
        {
            GenerateTextMesh();
        }

        protected abstract void GenerateTextMesh();

        // Each "\n" starts a line, line i has its baseline at y = -i, and each character is a quad of
        // four vertices in meshInfo[0]; the vertices are then copied into the mesh.
        protected void LayOutText()
        {
            string characters = text ?? string.Empty;
            var info = new TMP_TextInfo
            {
                characterCount = characters.Length,
                characterInfo = new TMP_CharacterInfo[characters.Length]
            };
            var vertices = new Vector3[characters.Length * 4];
            int line = 0;
            int column = 0;
            for (int i = 0; i < characters.Length; i++)
            {
                info.characterInfo[i] = new TMP_CharacterInfo
                {
                    lineNumber = line,
                    vertexIndex = i * 4,
                    isVisible = !char.IsWhiteSpace(characters[i])
                };
                vertices[i * 4 + 0] = new Vector3(column, -line, 0);
                vertices[i * 4 + 1] = new Vector3(column, 1 - line, 0);
                vertices[i * 4 + 2] = new Vector3(column + 1, 1 - line, 0);
                vertices[i * 4 + 3] = new Vector3(column + 1, -line, 0);
                column++;
                if (characters[i] == '\n')
                {
                    line++;
                    column = 0;
                }
            }
            info.lineCount = line + 1;
            info.lineInfo = new TMP_LineInfo[info.lineCount];
            for (int i = 0; i < info.lineCount; i++)
            {
                info.lineInfo[i].baseline = -i;
            }
            info.meshInfo = new[] { new TMP_MeshInfo { vertices = vertices, mesh = new Mesh() } };
            textInfo = info;
            UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
        }

        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
            foreach (var meshInfo in textInfo.meshInfo)
            {
                meshInfo.mesh.vertices = (Vector3[])meshInfo.vertices.Clone();
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void GenerateTextMesh()
        {
            LayOutText();
        }
    }

    public class TextMeshPro : TMP_Text
    {
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void GenerateTextMesh()
        {
            LayOutText();
        }
    }
}
