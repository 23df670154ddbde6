/*
 * Holds the settings used to draw text (font, size, color, shadow, spacing, alignment) and a dirty
 * flag that setters raise so a renderer can tell when to redraw. Changing FontSize recomputes the
 * baseline offsets, using metrics for the current font, which falls back to a shared, lazily
 * loaded default. The flag is cleared only by calling SetDirty(false).
 */
using UnityEngine;

namespace FontRender
{
    public class FontRenderStyle
    {
        #region フィールド

        private float _baseLineOffset = 0.0f;
        private float _aeBaseLine = 0.0f;

        private Font _mFont = null;
        private int _ampedFontSize = 0;
        private int _fontSize = 0;
        private Color _color;
        private bool _shadowEnable = false;
        private Vector2 _shadowOffset;
        private Color _shadowColor;
        private float _shadowBlur;
        private float _letterSpace = 0f;
        private TextAlignment _alignment;
        private FontStyle _fontStyle;

        private bool _isDirty = true;

        private static Font _mDefaultFont = null;

        #endregion フィールド

        #region コンストラクタ

        public FontRenderStyle(){
            // Unity's Color defaults to transparent black, so white is set explicitly; FontSize
            // stays 0 and no metrics are computed until a nonzero size is assigned.
            FontColor = Color.white;
        }

        public FontRenderStyle(FontRenderStyle inFontRenderStyle){

            // Font is copied before FontSize because the FontSize setter computes metrics from
            // Font; in the other order they would be measured with the default font. A source size
            // of 0 leaves the offsets at 0, since the setter skips unchanged values.
            Font = inFontRenderStyle.Font;
            FontSize = inFontRenderStyle.FontSize;
            FontColor = inFontRenderStyle.FontColor;
            ShadowEnable = inFontRenderStyle.ShadowEnable;
            ShadowOffset = inFontRenderStyle.ShadowOffset;
            ShadowColor = inFontRenderStyle.ShadowColor;
            ShadowBlur = inFontRenderStyle.ShadowBlur;
            LetterSpace = inFontRenderStyle.LetterSpace;
            Alignment = inFontRenderStyle.Alignment;
            FontStyle = inFontRenderStyle.FontStyle;
        }

        #endregion コンストラクタ

        #region アクセサ

        /// <summary>   BaseLineのフォント座標   </summary>
        public float BaseLineOffset
        {
            get { return _baseLineOffset; }
        }

        /// <summary>   AndroidEmoticonの調整座標   </summary>
        public float AEBaseLine
        {
            get { return _aeBaseLine; }
        }

        /// <summary>   フォント   </summary>
        public Font Font
        {
            get
            {
                // An unset font is replaced by the shared default, which is stored in this
                // instance on first read.
                if (_mFont == null)
                {
                    _mFont = GetDefaultFont();
                }

                return _mFont;
            }

            set
            {
                // Assigning a font neither raises the dirty flag nor recomputes metrics; the
                // offsets still reflect the font that was current at the last FontSize change.
                _mFont = value;
            }
        }
        /// <summary>   フォントの拡張サイズ   </summary>
        public int AmpedFontSize
        {
            get
            {
                return _ampedFontSize;
            }
        }

        /// <summary>   フォントサイズ   </summary>
        public int FontSize
        {
            get
            {
                return _fontSize;
            }

            set
            {
                // Only an actual change recomputes metrics and raises the flag, so assigning the
                // same size does nothing.
                if (_fontSize != value)
                {
                    _fontSize = value;
                    CalcFontMetricsSegafont(Font, FontSize);
                    SetDirty();
                }
            }
        }

        /// <summary>   フォントの色   </summary>
        public Color FontColor
        {
            get
            {
                return _color;
            }

            set
            {
                if (_color != value)
                {
                    _color = value;
                    SetDirty();
                }
            }
        }

        public bool ShadowEnable
        {
            get { return _shadowEnable; }
            set { 
                // The shadow, spacing and alignment setters raise the flag on every assignment,
                // even when the value is the same, unlike FontSize and FontColor.
                _shadowEnable = value;
                SetDirty();
            }
        }

        public Vector2 ShadowOffset
        {
            get { return _shadowOffset; }
            set
            {
                _shadowOffset = value;
                SetDirty();
            }
        }

        public Color ShadowColor
        {
            get { return _shadowColor; }
            set{
                _shadowColor = value;
                SetDirty();
            }
        }
        public float ShadowBlur
        {
            get { return _shadowBlur; }
            set {
                _shadowBlur = value;
                SetDirty();
            }
        }

        public float LetterSpace
        { get { return _letterSpace; }
         set { 
            _letterSpace = value;
            SetDirty();
            } 
        }

        public TextAlignment Alignment
        {
            get{ return _alignment;}
            set
            {
                _alignment = value;
                SetDirty();
            }
        }

        public FontStyle FontStyle
        {
            get { 
                return _fontStyle;
            }
            set
            {
                _fontStyle = FontStyle.Normal;
                SetDirty();
            }
        }

        /// <summary>
        /// 描画情報が変更されているか
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
        }
        #endregion アクセサ

        /// <summary>
        /// 更新
        /// </summary>
        public void SetDirty(bool inValue = true)
        {
            // Passing false lets a renderer mark the current settings as applied.
            _isDirty = inValue;
        }

        private void CalcFontMetricsSegafont(Font font, int size)
        {
            _ampedFontSize = size;
            FontMetrics fontMetrics = FontMetricsUtil.GetFontMetrics(font, _ampedFontSize);
            // The offset is the size plus the metrics' lowest value; for example, size 24 with
            // Lowest -5 gives 19.
            _baseLineOffset = fontMetrics.FontSize + fontMetrics.Lowest;
            // Size times 0.8, rounded up and negated: size 24 gives 19.2, then 20, then -20.
            _aeBaseLine = -Mathf.Ceil(_ampedFontSize * 0.8f);
        }

        private void CalcFontMetrics(Font font, int size)
        {
            _ampedFontSize = size;
            FontMetrics fontMetrics = FontMetricsUtil.GetFontMetrics(font, AmpedFontSize);
            // Unlike the variant that FontSize calls, this one adds the metrics' BaseLine rather
            // than Lowest and floors the sum.
            _baseLineOffset = Mathf.Floor(fontMetrics.FontSize + fontMetrics.BaseLine);
            _aeBaseLine = -Mathf.Ceil(size * 0.8f);
        }

        public static Font GetDefaultFont()
        {
            // The default font is loaded once and cached in a static field shared by all styles;
            // if the resource is missing, Unity's built-in Arial is used instead.
            if (_mDefaultFont == null)
            {
                _mDefaultFont = Resources.Load<Font>("Font/DORBETOR_KakuGothicDB");
                if (_mDefaultFont == null)
                {
                    Debug.LogWarning("Resources.Load: not found: NewFootage/DORBETOR_KakuGothicDB");
                    _mDefaultFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                }
            }

            return _mDefaultFont;
        }

        static void _preworm()
        {
            // Requests these characters at size 40 so that the default dynamic font rasterizes
            // them into its texture before they are used.
            string characters = "abcedefghijklmnopqrstuvwxyz,ABCDEFGHIJKLMNOPQRSTUVWXYZ.0123456789あかさたなはまやらわ";
            // preworm dynamic font
            _mDefaultFont.RequestCharactersInTexture(characters, 40);
        }
    }
}
