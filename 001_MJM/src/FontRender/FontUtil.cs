/*
 * Static measurement helpers that size text with a GUIStyle built from a FontRenderStyle's Font,
 * AmpedFontSize and FontStyle, with no render target involved. FontBoundingBox measures either the
 * whole string or each character plus letter space. StringCountInBox uses it to wrap text to a
 * width and total the line heights, which CalcDrawableFontSize and CanDrawInBox compare against a
 * box height.
 */
using System;

using UnityEngine;

namespace FontRender
{
    public class FontUtil
    {
        public static int CalcLineHeight(FontRenderStyle inFontRenderStyle)
        {
            GUIStyle guiStyle = new GUIStyle();
            guiStyle.font = inFontRenderStyle.Font;
            guiStyle.fontSize = inFontRenderStyle.AmpedFontSize;
            guiStyle.fontStyle = inFontRenderStyle.FontStyle;
            return Mathf.RoundToInt(guiStyle.lineHeight);
        }

        /// <summary>
        /// Steps the size down by inUnits until the wrapped height fits inBounds.y. It throws once
        /// the size drops to 1 or below, so size 1 is never tested, and inUnits must be positive
        /// for the loop to end.
        /// </summary>
        public static int CalcDrawableFontSize(
            Vector2 inBounds, string inText, int inFontSize, int inUnits, FontStyle inFontStyle = FontStyle.Normal)
        {
            int retFontSize = inFontSize;
            while (retFontSize > 1)
            {
                int stringCount = StringCountInBox(inText, (int)inBounds.x, retFontSize, inFontStyle);
                if (stringCount > inBounds.y)
                {
                    retFontSize -= inUnits;
                }
                else
                {
                    return retFontSize;
                }
            }
            throw new ApplicationException("text can't draw in setted bounds.");
        }

        public static bool CanDrawInBox(Vector2 bounds, string text, int fontSize, FontStyle fontStyle = FontStyle.Normal)
        {
            int stringCount = StringCountInBox(text, (int)bounds.x, fontSize, fontStyle);
            if (stringCount > bounds.y)
            {
                return false;
            }
            return true;
        }

        public static Vector2 FontBoundingBox(string inText, FontRenderStyle inFontRenderStyle)
        {
            if (inFontRenderStyle.LetterSpace > 0.0f)
            {
                return stringBoundingBoxWithLetterSpace(inText, inFontRenderStyle);
            }
            else
            {
                return stringBoundingBox(inText, inFontRenderStyle);
            }
        }

        /// <summary>
        /// Builds a new FontRenderStyle carrying only the size and style; every other field keeps
        /// the value a new FontRenderStyle holds.
        /// </summary>
        public static int StringCountInBox(
            string inText, int width, int fontSize, FontStyle fontStyle = FontStyle.Normal)
        {
            FontRenderStyle fontRenderStyle = new FontRenderStyle();
            fontRenderStyle.FontSize = fontSize;
            fontRenderStyle.FontStyle = fontStyle;
            return StringCountInBox(inText, width, fontRenderStyle);
        }

        /// <summary>
        /// Returns summed line heights in pixels, not a line count. Each time a character pushes
        /// the width past inWidth, the height of that overflowing measurement is added and the
        /// character opens the next line. The last partial line adds the height of the final
        /// measurement, and empty text returns 0.
        /// </summary>
        public static int StringCountInBox(string inText, int inWidth, FontRenderStyle inFontRenderStyle)
        {
            int stringCount = 0;
            Vector2 ret = Vector2.zero;
            var lines = new System.Collections.Generic.List<System.Text.StringBuilder>();
            var builder = new System.Text.StringBuilder();
            lines.Add(builder);
            for (int i = 0; i < inText.Length; ++i)
            {
                builder.Append(inText[i]);
                ret = FontBoundingBox(builder.ToString(), inFontRenderStyle);
                if (ret.x > inWidth)
                {
                    builder.Remove(builder.Length - 1, 1);
                    builder.Append("\n");
                    stringCount += (int)ret.y;
                    builder = new System.Text.StringBuilder();
                    lines.Add(builder);
                    builder.Append(inText[i]);
                }
            }
            if (builder.Length > 0)
            {
                stringCount += (int)ret.y;
            }
            lines.Clear();
            return stringCount;
        }

        /// <summary>
        /// A space is measured as an underscore and the ideographic space as a full-width low line,
        /// so each gets the width of a visible glyph.
        /// </summary>
        static Vector2 charBoundingBox(char inChara, FontRenderStyle inFontRenderStyle)
        {
            string str;
            switch (inChara)
            {
                case ' ': str = "_"; break;
                case '　': str = "＿"; break;
                default: str = inChara.ToString(); break;
            }
            return stringBoundingBox(str, inFontRenderStyle);
        }

        static Vector2 stringBoundingBox(string inText, FontRenderStyle inFontRenderStyle)
        {
            if (String.IsNullOrEmpty(inText))
            {
                return Vector2.zero;
            }

            // Glyphs are requested into the font texture at the measured size and style before
            // CalcSize runs, so a dynamic font has them ready to measure.
            inFontRenderStyle.Font.RequestCharactersInTexture(inText, inFontRenderStyle.AmpedFontSize, inFontRenderStyle.FontStyle);

            GUIStyle guiStyle = new GUIStyle();
            guiStyle.font = inFontRenderStyle.Font;
            guiStyle.fontSize = inFontRenderStyle.AmpedFontSize;
            guiStyle.fontStyle = inFontRenderStyle.FontStyle;

            Vector2 result = guiStyle.CalcSize(new GUIContent(inText));
            if (inFontRenderStyle.FontStyle == FontStyle.Italic || inFontRenderStyle.FontStyle == FontStyle.BoldAndItalic)
            {
                // Italic text is widened by cos 72° times the size, about 0.31 of it, so size 20
                // adds about 6.2 pixels.
                float italicWidth = Mathf.Cos(72.0f * Mathf.Deg2Rad) * inFontRenderStyle.AmpedFontSize;
                result = new Vector2(result.x + italicWidth, result.y);
            }

            // When CalcSize reports a height below the font size, the height from CalcHeight at
            // the measured width is used instead.
            if (result.y < inFontRenderStyle.AmpedFontSize)
            {
                result.y = guiStyle.CalcHeight(new GUIContent(inText), result.x);
            }

            return result;
        }

        /// <summary>
        /// Width is each character's width plus the letter space after every character, the last
        /// one included; height is the tallest character. Example: widths 10 and 12 with spacing 3
        /// give 28.
        /// </summary>
        static Vector2 stringBoundingBoxWithLetterSpace(string inText, FontRenderStyle inFontRenderStyle)
        {
            float  letterSpace = calcLetterSpace(inFontRenderStyle);

            Vector2 bounds = new Vector2();
            foreach (char c in inText)
            {
                var s = charBoundingBox(c, inFontRenderStyle);

                if (bounds.y < s.y)
                {
                    bounds.y = s.y;
                }
                bounds.x += s.x + letterSpace;
            }
            return bounds;
        }

        /// <summary>
        /// Rounds up a percentage of AmpedFontSize: 24 at 10 gives ceil(2.4) = 3.
        /// </summary>
        public static float calcLetterSpace(FontRenderStyle inFontRenderStyle)
        {
            return Mathf.Ceil(inFontRenderStyle.AmpedFontSize * (inFontRenderStyle.LetterSpace * 0.01f));
        }
    }
}
