/*
 * Draws text with a SpriteFont as footage. It scales the font from its own size to FontSize and
 * offsets it by the font's anchor before passing the matrix and the premultiplied color to the
 * font. Built from a composition, it creates and later disposes its own SpriteFont; given an
 * existing font, it only references it. Override builds one from a font and copies text and
 * alignment from a layer's current font footage.
 */
using UnityEngine;
using System;
using AE;
using AE.Impl;

namespace AEWidget.Footage
{
    /// <summary>
    /// Textタグで入れられるSpriteFont用の footage
    /// </summary>
    class SpriteFontFootage : AE.Impl.Footage, IFontFootage
    {
        SpriteFont spriteFont;

        int _fontSize;
        float _scale = 1;

        public SpriteFontFootage()
        {
            this.itemFlags = ItemFlags.HasVideo;
            this.duration = 0;
            this.frameRate = 60;
            this.color = 0xFFFFFFFF;
            this.pixelAspect = 1;
            _fontColor = Color.white;
        }

        /// <summary>
        /// True only through the composition constructor; it decides whether Dispose disposes the
        /// font.
        /// </summary>
        bool resourceManageSelf = false; //自身でリソース管理するかどうか

        /// <summary>
        /// SpriteFontを新規に作成する場合はこのコンストラクタ
        /// 自身でフォントのパラメータ類を全て管理する
        /// </summary>
        public SpriteFontFootage(IComposition comp)
            :this()
        {
            resourceManageSelf = true;
            spriteFont = new SpriteFont(comp);
            // Starting _fontSize at the font's own size keeps the scale at 1 until FontSize
            // changes.
            _fontSize = spriteFont.FontSize;
        }

        public SpriteFontFootage(SpriteFont font)
            :this()
        {
            spriteFont = font;
            _fontSize = spriteFont.FontSize;
        }

        public string Text
        {
            get { return spriteFont.Text; }
            set
            {
                spriteFont.SetText(value);
            }
        }

        public TextAlignment Alignment
        {
            get { return spriteFont.Alignment;}
            set { spriteFont.Alignment = value;}
        }

        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                // Example: a font size of 20 with FontSize 30 gives a scale of 1.5.
                _scale = (float)value / (float)spriteFont.FontSize;
            }
        }

        public int Width
        {
            // The content size is truncated to whole pixels and not multiplied by the scale.
            get { return (int)spriteFont.contentSize.x; }
        }

        public int Height
        {
            get { return (int)spriteFont.contentSize.y; }
        }

        public Vector2 Bounds
        {
            // Accepts and discards bounds.
            set{}
        }

        private Color _fontColor;
        public Color FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
            }
        }

        /// <summary>
        /// SpriteFont を解放します
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (spriteFont != null)
            {
                // A font supplied by the caller is only dereferenced, not disposed.
                if (resourceManageSelf) spriteFont.Dispose();
                spriteFont = null;
            }
        }

        public override void AddFile(object obj, string name, uint id, float u0, float v0, float u1, float v1)
        {
            // ignore
        }

        public override void PlayUpdate(IPlayUpdateCallback callback, ILayer layer, bool isLayerEnter, bool isLayerLeave)
        {
            // ignore
        }

        /// <summary>
        /// SpriteFont を描画します
        /// </summary>
        public override void GenerateSprite(MeshGenerator gen)
        {
            // Footage built with the parameterless constructor has no font and draws nothing.
            if (spriteFont == null) return;
            DrawOrdinary(gen);
        }

        private void DrawOrdinary(MeshGenerator gen)
        {
            bool isAddBlend = this.globalBlending == Blending.Add;
            float x, y;

            Matrix4x4 matrix = globalMatrix;
            Color color = globalColor * _fontColor;
            color.r *= color.a;
            color.g *= color.a;
            color.b *= color.a;
            if (isAddBlend) color.a = 0;

            // Offsets by the negative anchor in the font's unscaled units, after the scale is put
            // on the matrix.
            x = -spriteFont.Anchor.x;
            y = -spriteFont.Anchor.y;

            AE.Math.Scale(ref matrix, _scale, _scale, 0);
            AE.Math.Translate(ref matrix, x, y, 0);

            spriteFont.GenerateSprite(gen, ref matrix, ref color);
        }

        public static SpriteFontFootage Override(ILayer layer, SpriteFont font)
        {
            SpriteFontFootage newFootage = new SpriteFontFootage(font);
            IFontFootage fontFootage = layer.sourceItem as IFontFootage;
            // When the layer has no font footage, the text and alignment stay as the font's own.
            if (fontFootage != null)
            {
                newFootage.Text = fontFootage.Text;
                newFootage.FontColor = Color.white;
                newFootage.Alignment = fontFootage.Alignment;
            }
            // parentLayer is set to the layer, but layer.sourceItem is neither replaced nor
            // disposed here.
            newFootage.parentLayer = layer;
            return newFootage;
        }
    }
}
