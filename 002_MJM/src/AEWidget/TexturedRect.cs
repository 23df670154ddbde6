/*
 * Shows a rectangle tiled with a texture by putting the base sprite in a visible state and
 * forwarding size, skin and chip settings to it. When no skin is passed, it loads the
 * ChipTexture/WINDOW resource.
 */
using DraveBex;
using AEWidget;
using AEWidget.Impl;
using TouchWrapper;
using UnityEngine;

namespace AEWidget
{
    /// <summary>
    /// テクスチャをタイル表示する四角スプライトを表示
    /// </summary>
    public class TexturedRect : TexturedRectBase
    {
        /// <summary>
        /// The base always receives the name "window". The skin is set before the size.
        /// </summary>
        public TexturedRect(int width, int height, AEAuthScreenManager aeManager, Texture skin = null) : base("window", aeManager)
        {
            AEWidget.State.VisibleSpriteState sprite = new AEWidget.State.VisibleSpriteState(aeWdigetCore.aeItem, true);
            SetState(sprite);

            if (skin != null)
            {
                Skin = skin;
            }
            else
            {
                Skin = Resources.Load("ChipTexture/WINDOW", typeof(Texture)) as Texture;
            }
            Width = width;
            Height = height;
        }
        /// <summary>
        /// Resolves the screen manager from the enum, then delegates.
        /// </summary>
        public TexturedRect(int width, int height, AEScreens aeScreen = AEScreens.User, Texture skin = null) : this(width, height, AEFunctions.GetAEManager(aeScreen), skin) { }

        //=====================アトリビュート
        /// <summary>
        /// 矩形の幅
        /// </summary>
        public float Width
        {
            get { return aeWdigetCore.aeItem.Width; }
            set { aeWdigetCore.aeItem.Width = value; }
        }

        /// <summary>
        /// 矩形の高さ
        /// </summary>
        public float Height
        {
            get { return aeWdigetCore.aeItem.Height; }
            set { aeWdigetCore.aeItem.Height = value; }
        }

        /// <summary>
        /// ウィンドウが持つテクスチャ
        /// </summary>
        public Texture Skin
        {
            set
            {
                aeWdigetCore.aeItem.Skin = value;
                // Chip size is the texture height times ChipBias: a 64-pixel-high texture with a
                // bias of 0.5 gives 32. Changing ChipBias later does not update ChipSize until the
                // skin is set again.
                ChipSize = value.height * ChipBias;
            }
        }


        /// <summary>
        /// テクスチャが持つ実サイズ。　非一様スケールはできない。　ウィンドウ任意部分にTileでテクスチャを表示。
        /// </summary>
        public float ChipSize
        {
            get { return aeWdigetCore.aeItem.ChipSize; }
            set { aeWdigetCore.aeItem.ChipSize = value; }
        }
        public float ChipBias
        {
            get { return aeWdigetCore.aeItem.ChipBias; }
            set { aeWdigetCore.aeItem.ChipBias = value; }
        }
    }
}
