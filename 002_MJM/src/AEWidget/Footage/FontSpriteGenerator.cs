/*
 * Lays out a text string as a list of glyph sprites and reports its size and anchor. The text,
 * style and bounds setters store the value and call SetDirty(true), so later generation uses it.
 * FontBounds measures the text with calcBounds until explicit bounds are set, and Anchor runs
 * calcBounds and calcAnchor on every read. generateInternalSprites splits the text on '\n' and
 * measures each distinct line once. It then places each line at an x chosen by UseInAE and the
 * alignment, and at a y that advances by the line height.
 */
using System.Collections.Generic;
using UnityEngine;
using AE;
using FontRender;

namespace AEWidget.Footage
{
    internal class FontSpriteGenerator : FontSpriteGeneratorBase, IFontSpriteGenerator
    {

        public FontSpriteGenerator(string text, FontRenderStyle fontRenderStyle) : base(text, fontRenderStyle)
        {
        }

        public FontSpriteGenerator(string text, int fontSize) : base(text, fontSize)
        {
        }

        public FontSpriteGenerator()
        {
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Assigning the same text returns here without marking the generator dirty, so
                // repeated sets with an unchanged string trigger no regeneration.
                if (_text.Equals(value))
                {
                    return;
                }
                // A null value is stored as the empty string rather than null.
                _text = value ?? string.Empty;
                SetDirty(true);
            }
        }

        public Vector2 FontBounds
        {
            get
            {
                // Bounds are measured from the text only until explicit bounds are set; after that
                // the set bounds replace the measured size.
                if (!isBoundsSetted)
                {
                    calcBounds(Text);
                }
                return isBoundsSetted ? _settedBounds : _bounds;
            }
            set
            {
                _settedBounds = value;
                isBoundsSetted = true;
                SetDirty(true);
            }
        }

        public float Width
        {
            get
            {
                return FontBounds.x;
            }
        }

        public float Height
        {
            get
            {
                return FontBounds.y;
            }
        }

        /// <summary>
        /// Recomputes bounds from the current text and the anchor from the current alignment on
        /// every read, with no dirty check; the result is whatever calcAnchor leaves in _anchor.
        /// </summary>
        public Vector2 Anchor
        {
            get
            {
                calcBounds(_text);
                calcAnchor(_style.Alignment);
                return _anchor;
            }

        }

        public FontRenderStyle FontRenderStyle
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
                SetDirty(true);
            }
        }

        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        /// <summary>
        /// When true, multi-line layout ignores alignment and starts every line at x = 0;
        /// single-line text takes the early return and is unaffected. Unlike the other setters,
        /// this one does not call SetDirty.
        /// </summary>
        public bool UseInAE
        {
            get
            {
                return useInAE;
            }
            set
            {
                useInAE = value;
            }
        }

        protected override List<FontSpriteBase> generateInternalSprites(string inText, FontRenderStyle inFontRenderStyle, float inOffsetX = 0.0f, float inOffsetY = 0.0f)
        {
            List<FontSpriteBase> result = new List<FontSpriteBase>();

            int lineHeight = FontUtil.CalcLineHeight(inFontRenderStyle);

            Vector2 pos = new Vector2(inOffsetX, inOffsetY + inFontRenderStyle.BaseLineOffset);

            string[] strArray = inText.Split('\n');
            // With no newline the whole text is drawn as one line at the given offsets plus
            // BaseLineOffset, with no alignment shift. An empty string also takes this path,
            // because Split yields one element.
            if (strArray.Length == 1)
            {
                return GenerateInternalSpritesALine(pos, inText, inFontRenderStyle);
            }

            // すべての行の幅を求める
            Dictionary<string, float> dicStrMaxWidth = new Dictionary<string, float>();
            float maxWidth = 0.0f;
            for (int i = 0; i < strArray.Length; i++)
            {
                string s = strArray[i];
                // Identical lines share one dictionary entry, so each distinct string is measured
                // once; maxWidth ends as the widest line.
                if (dicStrMaxWidth.ContainsKey(s))
                {
                    continue;
                }
                Vector2 bounds = FontUtil.FontBoundingBox(s, inFontRenderStyle);
                maxWidth = Mathf.Max(maxWidth, bounds.x);
                dicStrMaxWidth.Add(s, bounds.x);
            }

            // 描画する
            for (int i = 0; i < strArray.Length; i++)
            {
                string s = strArray[i];
                float w;
                if (dicStrMaxWidth.TryGetValue(s, out w))
                {
                    // After the first loop every line is in the dictionary, so this branch runs
                    // for each line. In AE mode each line starts at x = 0 whatever the alignment.
                    if (useInAE)
                    {
                        pos.x = 0.0f;
                        result.AddRange(GenerateInternalSpritesALine(pos, s, inFontRenderStyle));
                    }
                    else
                    {
                        switch (inFontRenderStyle.Alignment)
                        {
                            case TextAlignment.Left:
                                pos.x = 0.0f;
                                result.AddRange(GenerateInternalSpritesALine(pos, s, inFontRenderStyle));
                                break;
                            case TextAlignment.Center:
                                // With maxWidth 120 and w 80, pos.x = 20, which splits the 40
                                // units of slack evenly on both sides.
                                pos.x = (maxWidth - w) * 0.5f;
                                result.AddRange(GenerateInternalSpritesALine(pos, s, inFontRenderStyle));
                                break;
                            default:
                                // Right alignment and anything else offsets each line by the max
                                // width minus the line width, so line ends line up.
                                pos.x = maxWidth - w;
                                result.AddRange(GenerateInternalSpritesALine(pos, s, inFontRenderStyle));
                                break;
                        }
                    }
                }

                // The line height is added after every line, so line n (counting from 0) sits at
                // the starting y plus n times lineHeight.
                pos.y += lineHeight;
            }

            return result;
        }

    }
}
