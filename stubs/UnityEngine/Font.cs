// Stand-in for the Unity engine: Font, CharacterInfo and the text enums (FontStyle, TextAlignment, TextAnchor); a dynamic font gives plain metrics for the characters requested and draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
        public int minX { get; set; }
        public int maxX { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
        public Vector2 uvBottomLeft { get; set; }
        public Vector2 uvBottomRight { get; set; }
        public Vector2 uvTopLeft { get; set; }
        public Vector2 uvTopRight { get; set; }
    }

    public sealed class Font : Object
    {
        const int Cells = 32; // the glyph texture is a grid of Cells x Cells places
        readonly Dictionary<(char, int, FontStyle), CharacterInfo> glyphs = new Dictionary<(char, int, FontStyle), CharacterInfo>();
        Material materialValue;

        public Font() : this("") { }
        public Font(string name) { this.name = name; dynamic = true; fontSize = 16; }

        /// <summary>
        /// Only the name is kept, so glyph metrics here never depend on which OS font is named,
        /// unlike Unity, which loads that font.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        /// <summary>
        /// Never raised by this stub, while Unity raises it when a dynamic font's texture is
        /// rebuilt.
        /// </summary>
        public static event Action<Font> textureRebuilt;
        public Material material { get { if (materialValue == null) { materialValue = new Material(Shader.Find("UI/Default Font")); materialValue.mainTexture = new Texture2D(256, 256, TextureFormat.Alpha8, false) { name = "Font Texture" }; } return materialValue; } set { materialValue = value; } }
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public bool dynamic { get; private set; }
        public int fontSize { get; private set; }
        public int ascent { get { return (int)Math.Round(fontSize * 0.8f); } }
        public int lineHeight { get { return (int)Math.Round(fontSize * 1.15f); } }

        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null || !dynamic) return;
            if (size <= 0) size = fontSize;
            foreach (var ch in characters)
            {
                var key = (ch, size, style);
                if (glyphs.ContainsKey(key)) continue;
                // Half width for the narrow (ASCII and half-width kana) characters, full width for the rest.
                bool narrow = ch < 0x100 || (ch >= 0xFF61 && ch <= 0xFF9F);
                // No glyph is ever drawn into the texture, and the UV cells wrap after 32 x 32
                // requests, so the 1025th glyph requested gets cell 0 again.
                int adv = narrow ? (int)Math.Round(size * 0.5f) : size, cell = glyphs.Count % (Cells * Cells);
                float u = (cell % Cells) / (float)Cells, v = (cell / Cells) / (float)Cells, du = 1f / Cells;
                glyphs[key] = new CharacterInfo
                {
                    index = ch, size = size, style = style, advance = adv,
                    minX = 0, maxX = ch == ' ' ? 0 : adv, minY = ch == ' ' ? 0 : -(int)Math.Round(size * 0.2f), maxY = ch == ' ' ? 0 : (int)Math.Round(size * 0.8f),
                    uvBottomLeft = new Vector2(u, v), uvBottomRight = new Vector2(u + du, v), uvTopLeft = new Vector2(u, v + du), uvTopRight = new Vector2(u + du, v + du)
                };
            }
        }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        // As in the engine, a dynamic font answers only for characters requested at that size and style.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (!dynamic) { int i = Array.FindIndex(characterInfo, ci => ci.index == ch); info = i >= 0 ? characterInfo[i] : new CharacterInfo(); return i >= 0; }
            return glyphs.TryGetValue((ch, size <= 0 ? fontSize : size, style), out info);
        }

    }
}
