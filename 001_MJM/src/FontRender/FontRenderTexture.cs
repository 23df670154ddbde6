/*
 * Wraps one text string and its style in a texture built only when needed, measuring and drawing
 * through a PC.FontRenderer created in the constructor. Every setter calls SetDirty, which raises
 * two flags. GetBounds clears needCalc once bounds, UV and anchor are recomputed, and
 * updateTexture clears isDirty once the text is drawn. Reading Texture runs updateTexture, which
 * measures first. It then draws into the fixed box if FontBounds was assigned, or otherwise into a
 * texture sized to the measured text. Reads of Anchor, UV and Alignment also recompute pending
 * bounds without redrawing.
 */
using System;

using UnityEngine;

namespace FontRender
{
    public class FontRenderTexture : IDisposable
    {
        private const int MAX_SIZE = 2048;

        private string _text;

        /// <summary>
        /// Set once FontBounds is assigned. From then on the bounds come from _settedBounds, and
        /// the text is wrapped into that box instead of being measured. Nothing here resets it.
        /// </summary>
        private bool isBoundsSetted = false;

        /// <summary>
        /// Offset that align computes from the alignment: x is 0, half the width or the full width,
        /// and y is the font size, both rounded up.
        /// </summary>
        private Vector2 _anchor;
        /// <summary>
        /// Fraction of the renderer's texture that the text covers, as returned by the renderer's
        /// CalcUV.
        /// </summary>
        private Vector2 uv;
        private Vector2 fontBounds = Vector2.zero;
        private Vector2 _settedBounds = Vector2.zero;
        private FontRenderStyle _style;

        public FontRenderTexture(string text, FontRenderStyle fontRenderStyle)
            : this()
        {
            _style = fontRenderStyle;
            _text = text;
            SetDirty();
        }

        /// <summary>
        /// Starts from the parameterless defaults and changes only the font size, so the colour
        /// stays white and the shadow colour stays clear.
        /// </summary>
        public FontRenderTexture(string text, int fontSize)
            : this()
        {
            _style.FontSize = fontSize;
            _text = text;
            SetDirty();
        }

        /// <summary>
        /// The shadow colour starts clear. The renderer draws a shadow only when that colour has
        /// alpha above zero, so no shadow appears until a colour is given.
        /// </summary>
        public FontRenderTexture()
        {
            fontRenderer = new PC.FontRenderer();
            fontBounds = Vector2.zero;
            _style = new FontRenderStyle();
            _style.FontSize = 1;
            _style.FontColor = Color.white;
            _style.ShadowColor = Color.clear;
        }


        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                SetDirty();
            }
        }

        public int FontSize
        {
            get { return _style.FontSize; }
            set
            {
                _style.FontSize = value;
                SetDirty();
            }
        }

        public Color FontColor
        {
            get { return _style.FontColor; }
            set
            {
                _style.FontColor = value;
                SetDirty();
            }
        }

        public bool ShadowEnable
        {
            get { return _style.ShadowEnable; }
            set
            {
                _style.ShadowEnable = value;
                SetDirty();
            }
        }

        public Vector2 ShadowOffset
        {
            get { return _style.ShadowOffset; }
            set
            {
                _style.ShadowOffset = value;
                SetDirty();
            }
        }

        public Color ShadowColor
        {
            get { return _style.ShadowColor; }
            set
            {
                _style.ShadowColor = value;
                SetDirty();
            }
        }

        public float ShadowBlur
        {
            get { return _style.ShadowBlur; }
            set
            {
                _style.ShadowBlur = value;
                SetDirty();
            }
        }

        public float LetterSpace
        {
            get { return _style.LetterSpace; }
            set
            {
                _style.LetterSpace = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Reading recomputes pending bounds so the anchor matches the stored alignment. Setting
        /// computes the anchor at once from the current Width, which may itself trigger a
        /// recompute, and then marks everything dirty.
        /// </summary>
        public TextAlignment Alignment
        {
            get
            {
                GetBounds(Text);
                return _style.Alignment;
            }
            set
            {
                _style.Alignment = value;
                align(_style.Alignment);
                SetDirty();
            }
        }

        public FontStyle FontStyle
        {
            get { return _style.FontStyle; }
            set
            {
                _style.FontStyle = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Drawing is deferred to this read, so several setters in a row cost only one redraw.
        /// </summary>
        public Texture Texture
        {
            get
            {
                updateTexture();
                return fontRenderer.Texture;
            }
        }

        /// <summary>
        /// Assigning fixes the box size: later measurement is skipped, and the text is wrapped to
        /// this width when drawn.
        /// </summary>
        public Vector2 FontBounds
        {
            get
            {
                if (needCalc)
                {
                    GetBounds(Text);
                }

                return fontBounds;
            }
            set
            {
                _settedBounds = value;
                isBoundsSetted = true;
                SetDirty();
            }
        }

        public float Width { get { return FontBounds.x; } }
        public float Height { get { return FontBounds.y; } }
        public Vector2 Anchor
        {
            get
            {
                GetBounds(Text);
                return _anchor;
            }
        }

        public Vector2 UV
        {
            get
            {
                GetBounds(Text);
                return uv;
            }
        }

        /// <summary>
        /// Replacing the whole style marks it dirty without recomputing the anchor; the next
        /// GetBounds does that.
        /// </summary>
        public FontRenderStyle FontRenderStyle { get { return _style; } set { _style = value; SetDirty(); } }

        private IFontRenderer fontRenderer;

        private bool isDirty = false;

        private bool needCalc = false;

        private bool isDisposed = false;

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>
        /// Releases only the renderer's resources; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!isDisposed)
            {
                fontRenderer.Dispose();
                isDisposed = true;
            }
        }

        public void SetDirty()
        {
            isDirty = true;
            needCalc = true;
        }

        /// <summary>
        /// Example with Width 101 and FontSize 20: Right gives (101, 20), Center gives ceil(50.5) =
        /// 51, so (51, 20), and Left or any other value gives (0, 20). posX is always 0, so it
        /// never shifts the result.
        /// </summary>
        private void align(TextAlignment align)
        {
            var posX = 0f;
            var posY = _style.FontSize;

            switch (align)
            {
                case TextAlignment.Right:
                    _anchor = new Vector2(Mathf.Ceil(Width - posX), Mathf.Ceil(posY));
                    break;
                case TextAlignment.Center:
                    _anchor = new Vector2(Mathf.Ceil(Width * 0.5f - posX), Mathf.Ceil(posY));
                    break;
                default:
                    _anchor = new Vector2(0, Mathf.Ceil(posY));
                    break;
            }
        }

        private void updateTexture()
        {
            if (!isDirty)
            {
                return;
            }

            // Empty or null text draws nothing: the renderer is given it, so that its texture is
            // the blank one, and the bounds are zeroed.
            if (string.IsNullOrEmpty(_text))
            {
                fontRenderer.DrawString(_text, 0, 0);
                fontBounds = Vector2.zero;
                isDirty = false;
                return;
            }

            // Bounds must be current before drawing because DrawString sizes the texture from
            // fontBounds.
            GetBounds(_text);

            if (isBoundsSetted)
            {
                DrawStringInBox(_text);
            }
            else
            {
                DrawString(_text);
            }

            isDirty = false;
        }

        private Vector2 calcUV(Vector2 bounds)
        {
            return fontRenderer.CalcUV(bounds);
        }

        /// <summary>
        /// Used when FontBounds was assigned. The style is pushed to the renderer but no text is
        /// measured, and the assigned box becomes both the bounds and the basis of the UV.
        /// </summary>
        private void getBoundsWithBounds()
        {
            fontRenderer.SetFontSize(_style.FontSize);
            fontRenderer.SetFontColor(_style.FontColor);
            fontRenderer.SetFontStyle(_style.FontStyle);
            if (_style.ShadowEnable)
            {
                fontRenderer.SetFontShadow(
                    _style.ShadowOffset.x,
                    _style.ShadowOffset.y,
                    _style.ShadowBlur,
                    _style.ShadowColor);
            }

            fontBounds = _settedBounds;
            uv = calcUV(_settedBounds);

            align(Alignment);
        }

        private void getBoundsOrdinary(string text)
        {
            fontRenderer.SetFontSize(_style.FontSize);
            fontRenderer.SetFontColor(_style.FontColor);
            fontRenderer.SetFontStyle(_style.FontStyle);
            fontRenderer.SetAlignment(_style.Alignment);
            if (_style.ShadowEnable)
            {
                fontRenderer.SetFontShadow(
                    _style.ShadowOffset.x,
                    _style.ShadowOffset.y,
                    _style.ShadowBlur,
                    _style.ShadowColor);
            }

            Vector2 bounds;
            // LetterSpace is a percentage of the font size, rounded up to whole pixels. Size 20
            // with 15 gives 3, and size 24 with 10 gives ceil(2.4) = 3. Zero or a negative value
            // means plain measurement.
            if (LetterSpace > 0.0f)
            {
                var f_letter_space = Mathf.Ceil(_style.FontSize * (LetterSpace * 0.01f));
                bounds = fontRenderer.FontBoundingBoxWithLetterSpace(text, _style.FontSize,_style.FontStyle, f_letter_space);
            }
            else
            {
              bounds = fontRenderer.FontBoundingBox(text, _style.FontSize, _style.FontStyle);
            }

            fontBounds = bounds;
            // fontBounds is set before align because align reads Width, which returns fontBounds.
            uv = calcUV(bounds);

            align(Alignment);
        }


        private void GetBounds(string text)
        {
            if (!needCalc)
            {
                return;
            }

            // The flag is cleared before computing because align reads Alignment and Width, which
            // call back into GetBounds and FontBounds. With the flag down, those calls return at
            // once instead of recursing.
            needCalc = false;

            if (isBoundsSetted)
            {
                getBoundsWithBounds();
            }
            else
            {
                getBoundsOrdinary(text);
            }
        }

        private void DrawString(string text)
        {
            // Rounds the measured bounds up to whole pixels; the PC renderer then raises this to
            // its own texture size.
            fontRenderer.CreateTexture(Mathf.CeilToInt(fontBounds.x), Mathf.CeilToInt(fontBounds.y));

            fontRenderer.BeginDraw();
            if (LetterSpace > 0.0f)
            {
                var f_letter_space = Mathf.Ceil(_style.FontSize * (LetterSpace * 0.01f));
                fontRenderer.DrawStringWithLetterSpace(text, 0, 0, f_letter_space);
            }
            else
            {
                fontRenderer.DrawString(text, 0, 0);
            }
            fontRenderer.EndDraw();
        }

        private void DrawStringInBox(string text)
        {
            // The assigned box is truncated to whole pixels here, while the measured path rounds
            // up.
            fontRenderer.CreateTexture((int)_settedBounds.x, (int)_settedBounds.y);

            fontRenderer.BeginDraw();
            fontRenderer.DrawStringInBox(text, 0, 0, (int)_settedBounds.x, (int)_settedBounds.y);
            fontRenderer.EndDraw();

            align(Alignment);
        }

        /// <summary>
        /// Tries sizes from fontSize downward in steps of units and returns the first whose wrapped
        /// text height fits bounds.y. Example: fontSize 20 with units 4 tests 20, 16, 12, 8 and 4.
        /// If none fits, the size reaches 0, the loop ends and the exception is thrown. Size 1 is
        /// never tested, and units must be positive for the loop to end.
        /// </summary>
        public int CalcDrawableFontSize(Vector2 bounds, string text, int fontSize, int units, FontStyle fontStyle = FontStyle.Normal)
        {
            int retFontSize = fontSize;
            while (retFontSize > 1)
            {
                int stringCount = BoundingInBox(text, (int)bounds.x, retFontSize, fontStyle);
                if (stringCount > bounds.y)
                {
                    retFontSize -= units;
                }
                else
                {
                    return retFontSize;
                }
            }
            throw new ApplicationException("text can't draw in setted bounds.");
        }

        /// <summary>
        /// True when the text, wrapped to bounds.x at fontSize, is no taller than bounds.y.
        /// </summary>
        public bool CanDrawInBox(Vector2 bounds, string text, int fontSize, FontStyle fontStyle = FontStyle.Normal)
        {
            int stringCount = BoundingInBox(text, (int)bounds.x, fontSize, fontStyle);
            if (stringCount > bounds.y)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wraps greedily one character at a time and returns the summed line heights in pixels,
        /// not a count of lines. Example with glyphs 30 wide and 20 high and width 100: "abc"
        /// measures 90 and "abcd" 120, so 20 is added and "d" starts a new line. The last line adds
        /// another 20, giving 40. Empty text returns 0.
        /// </summary>
        private int BoundingInBox(string str, int width, int fontSize, FontStyle fontStyle = FontStyle.Normal)
        {
            int stringCount = 0;
            Vector2 ret = Vector2.zero;
            var lines = new System.Collections.Generic.List<System.Text.StringBuilder>();
            var builder = new System.Text.StringBuilder();
            lines.Add(builder);
            for (int i = 0; i < str.Length; ++i)
            {
                builder.Append(str[i]);
                ret = fontRenderer.FontBoundingBox(builder.ToString(), fontSize, fontStyle);
                if (ret.x > width)
                {
                    builder.Remove(builder.Length - 1, 1);
                    builder.Append("\n");
                    // The height added is that of the overflowing measurement, which includes the
                    // character moved to the next line.
                    stringCount += (int)ret.y;
                    builder = new System.Text.StringBuilder();
                    lines.Add(builder);
                    builder.Append(str[i]);
                }
            }
            if (builder.Length > 0)
            {
                stringCount += (int)ret.y;
            }
            lines.Clear();
            return stringCount;
        }
    }
}
