/*
 * Text footage whose glyphs are rendered at runtime into a FontRenderTexture. Every text property
 * forwards to that texture, and GenerateSprite draws it as one textured quad placed by the
 * texture's anchor. The footage owns the texture and disposes it along with itself.
 */
using UnityEngine;
using AE;
using AE.Impl;
using FontRender;

namespace AEWidget.Footage
{
    /// <summary>
    /// runtimeで作成されるフォント用のフッテージクラス
    /// </summary>
    public class DynamicFontFootage : AE.Impl.Footage, IFontFootage
    {
        /// <summary>
        /// Public and owned here: Dispose disposes it and sets it to null, after which
        /// GenerateSprite draws nothing.
        /// </summary>
        public FontRenderTexture fontTexture;

        /// <summary>
        /// DynamicFont を生成
        /// </summary>
        public DynamicFontFootage(FontRenderStyle style, string text)
        {
            // The style carries the font settings; the text can be changed later through Text.
            fontTexture = new FontRenderTexture(text, style);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicFontFootage()
        {
            fontTexture = new FontRenderTexture();
        }

        /// <summary>
        /// 表示するテキスト
        /// </summary>
        public string Text
        {
            get { return fontTexture.Text; }
            set { fontTexture.Text = value; }
        }

        /// <summary>
        /// テキストの配置（横方向）
        /// </summary>
        public TextAlignment Alignment
        {
            get { return fontTexture.Alignment; }
            set { fontTexture.Alignment = value; }
        }

        /// <summary>
        /// フォントサイズを指定
        /// </summary>
        public int FontSize
        {
            get { return fontTexture.FontSize; }
            set { fontTexture.FontSize = value; }
        }

        /// <summary>
        /// テキストの色
        /// </summary>
        public Color FontColor
        {
            get { return fontTexture.FontColor; }
            set { fontTexture.FontColor = value; }
        }

        /// <summary>
        /// テキストの描画幅を返す
        /// (実テクスチャサイズとは異なる)
        /// </summary>
        public int Width { get { return (int)fontTexture.Width; } }

        /// <summary>
        /// テキストの描画高さを返す
        /// (実テクスチャサイズとは異なる)
        /// </summary>
        public int Height { get { return (int)fontTexture.Height; } }

        /// <summary>
        /// テキストの表示範囲を設定する
        /// </summary>
        public Vector2 Bounds
        {
            set
            {
                // There is no getter; the bounds are only passed on to the texture.
                fontTexture.FontBounds = value;
            }
        }

        /// <summary>
        /// テキストを描画するのに使っていたテクスチャを破棄
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (fontTexture != null)
            {
                fontTexture.Dispose();
                fontTexture = null;
            }
        }

        /// <summary>
        /// テキストを描画する
        /// (MeshGenerator が画面に描画する時に起動されます)
        /// </summary>
        public override void GenerateSprite(MeshGenerator gen)
        {
            if (fontTexture == null) return;
            // Also skips drawing when the texture was disposed elsewhere while this reference was
            // kept.
            if (fontTexture.IsDisposed) return;

            Color color = globalColor;
            bool isAddBlend = this.globalBlending == Blending.Add;
            Matrix4x4 matrix = globalMatrix;

            // Premultiplies RGB by alpha, and additive blending then zeroes alpha. Unlike the
            // other font footages, no separate font color is multiplied in here, because FontColor
            // is kept on the texture.
            color.r *= color.a;
            color.g *= color.a;
            color.b *= color.a;
            if (isAddBlend) color.a = 0;

            // The quad starts at minus the anchor, with the y anchor multiplied by 0.85. It spans
            // the text's draw size and maps texture coordinates from (0,1) to the texture's UV, so
            // only the used part of the texture is shown.
            gen.AddSprite(ref matrix,
                          -fontTexture.Anchor.x, -fontTexture.Anchor.y * 0.85f,
                          fontTexture.Width, fontTexture.Height, ref color,
                          0, 1, fontTexture.UV.x, fontTexture.UV.y,
                          fontTexture.Texture);
        }
    }
}
