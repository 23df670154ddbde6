/*
 * Draws a line of text from a bitmap font as footage, through one internally owned
 * BitmapFontSprite that holds the font, the text and the alignment. FontSize keeps a scale
 * relative to the font's own size. GenerateSprite builds a matrix from the layer's global matrix,
 * that scale and an alignment offset, premultiplies the layer color by the font color, and hands
 * both to the sprite. The font must be set, through the constructor or BitmapFont, before FontSize
 * is assigned, because the scale divides by the font's size.
 */
using UnityEngine;
using System;
using AE;
using AE.Impl;
using AEU = DraveBex;

namespace AEWidget.Footage
{
    public class BitmapFontFootage : AE.Impl.Footage, IFontFootage
    {
        /// <summary>
        /// Created in the parameterless constructor, which the font constructor chains to, so it
        /// exists before any property forwards to it.
        /// </summary>
        AEU.BitmapFontSprite _sprite;

        int _fontSize;
        /// <summary>
        /// Ratio of FontSize to the font's own size; it stays 1 until FontSize is set.
        /// </summary>
        float _scale = 1;

        public BitmapFontFootage(AEU.BitmapFont bitmapFont)
            : this()
        {
            _sprite.font = bitmapFont;
        }

        public BitmapFontFootage()
        {
            // Footage defaults: video only, zero duration, 60 fps, opaque white item color and
            // square pixels.
            this.itemFlags = ItemFlags.HasVideo;
            this.duration = 0;
            this.frameRate = 60;
            this.color = 0xFFFFFFFF;
            this.pixelAspect = 1;
            _fontColor = Color.white;

            _sprite = new AEU.BitmapFontSprite();
        }

        /// <summary>
        /// BitmapFont の内容
        /// </summary>
        public AEU.BitmapFont BitmapFont
        {
            get { return _sprite.font; }
            set { _sprite.font = value; }
        }

        public string Text
        {
            get { return _sprite.text; }
            set { _sprite.text = value; }
        }

        public TextAlignment Alignment
        {
            get { return _sprite.alignment; }
            set { _sprite.alignment = value; }
        }

        /// <summary>
        /// フォントのベースラインの高さ
        /// </summary>
        public float BaseLine
        {
            get
            {
                // Scaled by the same ratio as the drawing, e.g. a baseline of 24 at scale 1.5
                // gives 36.
                return _sprite.font.baseline * _scale;
            }
        }

        /// <summary>
        /// フォントサイズ
        ///
        /// BitmapFont の default フォントサイズからの拡大率で
        /// フォントサイズが決まります
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                // Example: a font made at size 32 with FontSize 48 gives a scale of 1.5, which
                // GenerateSprite applies to x and y only.
                _scale = (float)value / (float)_sprite.font.fontSize;
            }
        }

        public int Width
        {
            // Size as reported by the sprite, not multiplied by the FontSize scale.
            get { return _sprite.width; }
        }

        public int Height
        {
            get { return _sprite.height; }
        }

        /// <summary>
        /// Read only by GenerateSprite to pick a draw path; a positive x selects DrawInBounds.
        /// </summary>
        private Vector2 bounds;

        public Vector2 Bounds
        {
            set { bounds = value; }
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

        public override void Dispose()
        {
            base.Dispose();
            // Clears the sprite's references; the font object itself is not disposed here.
            _sprite.font = null;
            _sprite.text = null;
        }

        /// <summary>
        /// Overridden as a no-op, so the base footage receives no files for this item.
        /// </summary>
        public override void AddFile(object obj, string name, uint id, float u0, float v0, float u1, float v1)
        {
            // ignore
        }

        /// <summary>
        /// Also a no-op, so the text gets no per-frame update.
        /// </summary>
        public override void PlayUpdate(IPlayUpdateCallback callback, ILayer layer, bool isLayerEnter, bool isLayerLeave)
        {
            // ignore
        }

        public override void GenerateSprite(MeshGenerator gen)
        {
            // Nothing is drawn until a font is assigned.
            if (_sprite.font == null) return;

            if (bounds.x > 0)
            {
                DrawInBounds(gen);
            }
            else
            {
                DrawOrdinary(gen);
            }
        }

        private void DrawOrdinary(MeshGenerator gen)
        {
            bool isAddBlend = globalBlending == Blending.Add;
            float x, y;

            Matrix4x4 matrix = globalMatrix;
            // The font color tints the inherited layer color, then RGB is multiplied by alpha;
            // e.g. alpha 0.5 turns (1,1,1) into (0.5,0.5,0.5).
            Color color = globalColor * _fontColor;
            color.r *= color.a;
            color.g *= color.a;
            color.b *= color.a;
            if (isAddBlend)
            {
                // With additive blending, alpha is zeroed after premultiplying, so only the scaled
                // RGB remains.
                color.a = 0;
            }

            switch (Alignment)
            {
            case TextAlignment.Center:
                // Offsets use the unscaled sprite width and baseline; with a width of 200, Center
                // gives x = -100 and Right gives x = -200, and every case moves the baseline to y
                // = 0.
                x = -_sprite.width * 0.5f;
                y = (-_sprite.font.baseline);
                break;
            case TextAlignment.Right:
                x = -_sprite.width;
                y = (-_sprite.font.baseline);
                break;
            case TextAlignment.Left:
            default:
                x = 0;
                y = (-_sprite.font.baseline);
                break;
            }

            // The scale goes on the matrix before the translation, with z scaled to 0.
            AE.Math.Scale(ref matrix, _scale, _scale, 0);
            AE.Math.Translate(ref matrix, x, y, 0);
            _sprite.Generate(gen, ref matrix, ref color);
        }

        /// <summary>
        /// Runs the same color, alignment and matrix steps as DrawOrdinary.
        /// </summary>
        private void DrawInBounds(MeshGenerator gen)
        {
            bool isAddBlend = globalBlending == Blending.Add;
            float x, y;

            Matrix4x4 matrix = globalMatrix;
            Color color = globalColor * _fontColor;
            color.r *= color.a;
            color.g *= color.a;
            color.b *= color.a;
            if (isAddBlend)
            {
                color.a = 0;
            }

            switch (Alignment)
            {
            case TextAlignment.Center:
                x = -_sprite.width * 0.5f;
                y = (-_sprite.font.baseline);
                break;
            case TextAlignment.Right:
                x = -_sprite.width;
                y = (-_sprite.font.baseline);
                break;
            case TextAlignment.Left:
            default:
                x = 0;
                y = (-_sprite.font.baseline);
                break;
            }

            AE.Math.Scale(ref matrix, _scale, _scale, 0);
            AE.Math.Translate(ref matrix, x, y, 0);
            _sprite.Generate(gen, ref matrix, ref color);
        }
    }
}
