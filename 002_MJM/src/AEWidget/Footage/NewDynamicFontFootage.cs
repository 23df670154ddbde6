/*
 * Wraps a FontSpriteGenerator as a footage item. Its text and style properties forward to the
 * generator. GenerateSprite turns the item's global color, blending and matrix into the color and
 * transform the generator draws with. Dispose releases the base footage first, then the generator,
 * and clears the field so that later draw calls return at once.
 */
using UnityEngine;
using AE;

namespace AEWidget.Footage
{
    public class NewDynamicFontFootage : AE.Impl.Footage, IFontFootage
    {

        FontSpriteGenerator fontSpriteGen;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="style">フォントのスタイル</param>
        /// <param name="text">テキスト</param>
        public NewDynamicFontFootage(FontRender.FontRenderStyle style, string text)
        {
            fontSpriteGen = new FontSpriteGenerator(text, style);
        }

        public NewDynamicFontFootage()
        {
            fontSpriteGen = new FontSpriteGenerator();
        }

        #region FontSpriteGenerator用の、IFontFootage実装部
        //------------------------------------------------------------------------------------------
        public string Text
        {
            get { return fontSpriteGen.Text; }
            set { fontSpriteGen.Text = value; }
        }

        public FontRender.FontRenderStyle FontRenderStyle
        {
            get { return fontSpriteGen.FontRenderStyle; }
            set { fontSpriteGen.FontRenderStyle = value; }

        }

        public TextAlignment Alignment
        {
            get { return fontSpriteGen.FontRenderStyle.Alignment; }
            // Alignment, FontSize and FontColor change the style object in place. That skips the
            // generator's FontRenderStyle setter, so SetDirty is not called.
            set { fontSpriteGen.FontRenderStyle.Alignment = value; }

        }

        // フォント・サイズ
        public int FontSize
        {
            get { return fontSpriteGen.FontRenderStyle.FontSize; }
            set { fontSpriteGen.FontRenderStyle.FontSize = value; }
        }

        public Color FontColor
        {
            get { return fontSpriteGen.FontRenderStyle.FontColor; }
            set { fontSpriteGen.FontRenderStyle.FontColor = value; }
        }

        // FontFootage定義
        public int Width
        {
            // The float width is cast to int, which truncates toward zero: 12.9 becomes 12.
            get { return (int) fontSpriteGen.Width; }
        }

        public int Height
        {
            get { return (int) fontSpriteGen.Height; }
        }

        /// <summary>
        /// Set-only. Assigning fixes the generator's bounds, so its FontBounds, Width and Height
        /// stop reflecting the measured text.
        /// </summary>
        public Vector2 Bounds
        {
            set { fontSpriteGen.FontBounds = value; }
        }

        public bool UseInAE
        {
            get
            {
                return fontSpriteGen.UseInAE;
            }
            set
            {
                fontSpriteGen.UseInAE = value;
            }
        }

        //------------------------------------------------------------------------------------------
        #endregion

        override public void Dispose()
        {
            base.Dispose();

            if (fontSpriteGen != null)
            {
                fontSpriteGen.Dispose();
                fontSpriteGen = null;
            }
        }

        //AE側への描画命令
        override public void GenerateSprite(MeshGenerator inGen)
        {
            if (fontSpriteGen == null)
            {
                return;
            }
            if (fontSpriteGen.IsDisposed)
            {
                return;
            }

            Color col = globalColor;

            // RGB is premultiplied by alpha, so (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5). With
            // additive blending the alpha is then zeroed, giving (0.5, 0.25, 0, 0).
            bool bAdd = globalBlending == Blending.Add;
            col.r *= col.a;
            col.g *= col.a;
            col.b *= col.a;

            if (bAdd)
            {
                col.a = 0.0f;
            }

            Matrix4x4 mat = globalMatrix;
            // Shifts left by the anchor's x and vertically by the style's AEBaseLine before
            // drawing; reading Anchor recalculates both bounds and anchor.
            AE.Math.Translate(ref mat, -(fontSpriteGen.Anchor.x), fontSpriteGen.FontRenderStyle.AEBaseLine, 0.0f);

            fontSpriteGen.Generate(ref mat, col, inGen);
        }
    }
}
