// A stand-in for TextMeshPro (TMPro), not the real package: text components that hold their text
// and colour, and font assets made from font files, with nothing to draw.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;

        /// <summary>
        /// TextMeshPro rebuilds the text's mesh here; there is no mesh to build.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_FontAsset : ScriptableObject
    {
        // TrueType (two forms), OpenType and font-collection files begin with one of these.
        private static readonly byte[][] Signatures =
        {
            new byte[] { 0, 1, 0, 0 }, "true"u8.ToArray(), "OTTO"u8.ToArray(), "ttcf"u8.ToArray()
        };

        /// <summary>
        /// Gives an asset when the file is a font, and null otherwise.
        /// </summary>
        public static TMP_FontAsset CreateFontAsset(string fontFilePath, int faceIndex, int samplingPointSize,
            int atlasPadding, GlyphRenderMode renderMode, int atlasWidth, int atlasHeight)
        {
            byte[] head = new byte[4];
            using (FileStream file = File.OpenRead(fontFilePath))
                file.ReadAtLeast(head, head.Length, false);
            if (!Signatures.Any(signature => signature.SequenceEqual(head))) return null;
            return new TMP_FontAsset { name = Path.GetFileNameWithoutExtension(fontFilePath) };
        }
    }

    public static class TMP_Settings
    {
        public static List<TMP_FontAsset> fallbackFontAssets { get; set; } = new List<TMP_FontAsset>();
    }
}
