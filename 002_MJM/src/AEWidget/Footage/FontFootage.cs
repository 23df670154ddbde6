/*
 * Stands in for an After Effects text layer's source item. It holds one inner IFontFootage, at
 * first a runtime-rendered NewDynamicFontFootage, and forwards text, alignment, size, color and
 * drawing to it. Setting BitmapFont or SpriteFont swaps the inner footage for a bitmap-font or
 * sprite-font one. The static LayerOverride and CompositionOverride install FontFootage instances
 * as the sourceItem of text layers, disposing whatever was there before, and GetPath builds the
 * slash-joined composition path that is stored in Path.
 */
using UnityEngine;
using System.Collections.Generic;
using AE;
using AE.Impl;
using AEWidget.TextLayerSupport;

namespace AEWidget.Footage
{
    /// <summary>
    /// AEFTのテキストを持つフッテージ
    /// </summary>
    public class FontFootage : AE.Impl.Footage
    {
        /// <summary>
        /// Replaced wholesale by the font setters; its parentLayer is this footage, not the layer.
        /// </summary>
        IFontFootage fontFootage;

        public FontFootage(ILayer layer)
        {
            // The style comes from the layer's text attributes, and only the first text document's
            // text is used, so the layer needs at least one document, which LayerOverride checks.
            FontRender.FontRenderStyle style = AETextAttributeParser.Parse(layer);
            NewDynamicFontFootage footage = new NewDynamicFontFootage(style, layer.textdocs[0].text);
            footage.UseInAE = true;
            fontFootage = footage;
            fontFootage.parentLayer = this;

            Name = layer.name;
            Path = GetPath(layer);
        }

        public FontFootage()
        {
            NewDynamicFontFootage footage = new NewDynamicFontFootage();
            footage.UseInAE = true;
            fontFootage = footage;
            fontFootage.parentLayer = this;
        }

        public string Text
        {
            get { return fontFootage.Text; }
            set { fontFootage.Text = value; }
        }

        public TextAlignment Alignment
        {
            get { return fontFootage.Alignment; }
            set { fontFootage.Alignment = value; }
        }

        public int FontSize
        {
            get { return fontFootage.FontSize; }
            set { fontFootage.FontSize = value; }
        }

        public Color FontColor
        {
            get { return fontFootage.FontColor; }
            set { fontFootage.FontColor = value; }
        }

        public int Width
        {
            get { return fontFootage.Width; }
        }

        public int Height
        {
            get { return fontFootage.Height; }
        }

        public Vector2 Bounds
        {
            set { fontFootage.Bounds = value; }
        }

        /// <summary>
        /// BitmapFontを設定する
        /// </summary>
        public BmFontUtil.BitmapFont BitmapFont
        {
            set
            {
                BitmapFontFootage newFootage = new BitmapFontFootage(value);
                // FontSize and Alignment are read from the current inner footage before it is
                // disposed, so this order matters; the text is not carried over and the color
                // resets to white.
                newFootage.FontSize = FontSize;
                newFootage.FontColor = Color.white;
                newFootage.Alignment = Alignment;
                newFootage.parentLayer = this;
                if (fontFootage != null) fontFootage.Dispose();
                fontFootage = newFootage;
            }
        }

        /// <summary>
        /// SpriteFontを設定する
        /// </summary>
        public SpriteFont SpriteFont
        {
            set
            {
                // Follows the same order as the BitmapFont setter: the new footage copies size and
                // alignment, then the old one is disposed.
                SpriteFontFootage newFootage = new SpriteFontFootage(value);
                newFootage.FontSize = FontSize;
                newFootage.FontColor = Color.white;
                newFootage.Alignment = Alignment;
                newFootage.parentLayer = this;
                if (fontFootage != null) fontFootage.Dispose();
                fontFootage = newFootage;
            }
        }

        /// <summary>
        /// AEFT上でのテキストレイヤーの名前
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// AEFT上でのテキストレイヤーのパス
        /// (コンポジションとテキストレイヤーの名前を連結したもの）
        /// </summary>
        public string Path { get; set; }


        public ILayer Layer
        {
            get
            {
                // Null when parentLayer is not an ILayer.
                return parentLayer as ILayer;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (fontFootage != null)
            {
                fontFootage.Dispose();
                fontFootage = null;
            }
        }

        public override void GenerateSprite(MeshGenerator gen)
        {
            fontFootage.GenerateSprite(gen);
        }

        public static string GetPath(ILayer layer)
        {
            // Example: a layer "Title" in comp "Header", nested through a layer in comp "Main"
            // that has no parent layer, builds "Title", then "Header/Title", then
            // "Main/Header/Title".
            IComposition comp = layer.parentComp;
            string path = layer.name;
            while (comp != null)
            {
                path = comp.name + "/" + path;
                ILayer layer2 = comp.parentLayer as ILayer;
                // Stops at a composition with no ILayer parent, or one whose parent layer has no
                // composition.
                if (layer2 == null) break;
                if (layer2.parentComp == null) break;
                comp = layer2.parentComp;
            }
            return path;
        }

        /// <summary>
        /// 対応するレイヤーを FontFootage に置き換える
        /// </summary>
        public static FontFootage LayerOverride(ILayer layer)
        {
            if (layer == null) return null;
            if (layer.layerType != LayerType.Text) return null;
            if (layer.textdocs.Count == 0) return null;

            FontFootage newFootage = layer.sourceItem as FontFootage;
            // Already replaced: the same instance is returned, so repeated calls do not rebuild
            // it.
            if (newFootage != null) return newFootage;

            if (layer.sourceItem != null)
            {
                // The previous source item is disposed before the new footage takes its place.
                layer.sourceItem.Dispose();
            }

            newFootage = new FontFootage(layer);
            layer.sourceItem = newFootage;
            return newFootage;
        }

        /// <summary>
        /// Returns an empty list when the composition has no text layers, as AEWidgetPlayer's
        /// text lookups expect. Layers that LayerOverride rejects are skipped.
        /// </summary>
        public static List<FontFootage> CompositionOverride(IComposition composition)
        {
            List<ILayer> layers = DraveBex.Parser.FindLayerByType(composition, LayerType.Text);
            if (layers.Count == 0) return new List<FontFootage>();

            List<FontFootage> fontFootages = new List<FontFootage>();
            for (int i = 0; i < layers.Count; i++)
            {
                ILayer layer = layers[i];
                // Rejected layers give null and are left untouched; accepted ones already had
                // their sourceItem set by LayerOverride.
                FontFootage newFootage = LayerOverride(layer);
                if (newFootage != null)
                {
                    layer.sourceItem = newFootage;
                    fontFootages.Add(newFootage);
                }
            }

            return fontFootages;
        }
    }
}
