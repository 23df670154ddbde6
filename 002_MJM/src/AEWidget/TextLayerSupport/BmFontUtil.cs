/*
 * Loads bitmap fonts from Resources: a text asset named after the font, plus textures named with
 * an index suffix. Both are wrapped in a BitmapFont subclass that remembers them so Dispose can
 * unload them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AEU = DraveBex;

namespace AEWidget.TextLayerSupport
{
    public class BmFontUtil
    {
        /// <summary>
        /// Gives a blank font when the font text asset is missing. Textures are loaded as
        /// fontName.0, fontName.1 and so on.
        /// </summary>
        public static BitmapFont CreateFromFontName(string fontName)
        {
            TextAsset textasset = fontFileLoad(fontName);
            // A font whose file is missing (no art) is a blank one: the header alone (size 1, no
            // glyphs, no pages).
            if (textasset == null) return new BitmapFont(new TextAsset("BFoN\u0001\0\0\0\0\0\0\0\0"));

            Texture[] textures = fontTextureLoad(fontName);
            if (textures == null) return null;

            return new BitmapFont(textasset, textures);
        }

        static TextAsset fontFileLoad(string fontName)
        {
            TextAsset textasset = null;
            // Null or empty names skip loading, which leads to the blank font.
            if (!string.IsNullOrEmpty(fontName))
            {
                textasset = Resources.Load(fontName, typeof(TextAsset)) as TextAsset;
            }
            return textasset;
        }

        static Texture[] fontTextureLoad(string fontName)
        {
            List<Texture> textures = new List<Texture>();
            int i = 0;
            while (true)
            {
                Texture tex = (Texture)Resources.Load(fontName + "." + i, typeof(Texture));
                // Stops at the first missing index: with "Digits.0" and "Digits.1" present and
                // "Digits.2" absent, two textures load and any later index is ignored.
                if (!tex) break;
                textures.Add(tex);
                ++i;
            }
            // Gives an empty array when index 0 is missing.
            return textures.ToArray();
        }

        public class BitmapFont :  AEU.BitmapFont, IDisposable
        {
            private TextAsset _textasset;
            /// <summary>
            /// Kept only so Dispose can unload them.
            /// </summary>
            private Texture[] _textures;

            public BitmapFont(TextAsset textasset, params Texture[] textures)
                : base(textasset, textures)
            {
                _textasset = textasset;
                _textures = textures;
            }

            public void Dispose()
            {
                if (_textasset != null) Resources.UnloadAsset(_textasset);
                if (_textures != null)
                {
                    for (int i = 0; i < _textures.Length; i++)
                    {
                        // Each texture is unloaded and its slot cleared, then the array reference
                        // is dropped.
                        Resources.UnloadAsset(_textures[i]);
                        _textures[i] = null;
                    }
                    _textures = null;
                }
            }
        }
    }
}
