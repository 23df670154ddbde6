/*
 * Touchable form of the tiled rect. Touch-begin events from the touch area are forwarded as OnDown
 * with the touch as sender, and a self-transition on MouseOnDown keeps the sprite in its single
 * visible state. Size, skin and chip settings go to the base sprite as in TexturedRect, and the
 * skin setter does nothing once the rect is disposed.
 */
using AE;
using DraveBex;
using AEWidget;
using AEWidget.Impl;
using AEWidget.StateMachine;
using TouchWrapper;
using UnityEngine;

namespace AEWidget
{
    /// <summary>
    /// テクスチャをタイル表示する、タッチ可能な四角スプライトを表示
    /// </summary>
    public class TexturedTouchableRect : TexturedRectTouchableBase
    {
        /// <summary>
        /// タッチが開始されたときに発生
        /// </summary>
        public EventHandlerObject OnDown;

        public TexturedTouchableRect(string name, int width, int height, int priority, AEAuthScreenManager aeManager, Texture skin = null) :base(name, priority, aeManager) {
            // Created before the touch handler is registered, because that handler calls
            // OnDown.Exec.
            OnDown = new EventHandlerObject();

            touchArea.FingerTouchOnBeginEventHandler += (sender, touch) => {    //タッチされたら、タッチイベントを回す
                OnDown.Exec(touch);
            };

            AEWidget.State.VisibleSpriteState sprite = new AEWidget.State.VisibleSpriteState(aeWdigetCore.aeItem, true);
            // Self-transition: a press re-enters the same visible state.
            AddTransition(sprite, Command.MouseOnDown, sprite);
            SetState(sprite);

            if (skin != null){
                Skin = skin;
            }else{
                // With no skin given, the ChipTexture/WINDOW resource is loaded as the default.
                Skin = UnityEngine.Resources.Load("ChipTexture/WINDOW", typeof(Texture)) as Texture;
            }
            Width = width;
            Height = height;
        }
        public TexturedTouchableRect(string name, int width, int height, int priority, AEScreens aeScreen = AEScreens.User, Texture skin = null) : this(name, width, height, priority, AEFunctions.GetAEManager(aeScreen), skin) { }
        
        //=====================アトリビュート
        /// <summary>
        /// 矩形の幅
        /// </summary>
        public float Width {
            get { return aeWdigetCore.aeItem.Width; }
            set { aeWdigetCore.aeItem.Width = value; }
        }

        /// <summary>
        /// 矩形の高さ
        /// </summary>
        public float Height {
            get { return aeWdigetCore.aeItem.Height; }
            set { aeWdigetCore.aeItem.Height = value; }
        }
        
        /// <summary>
        /// ウィンドウが持つテクスチャ
        /// </summary>
        public Texture Skin {
            set {
                // Returns early after Dispose, so assigning a skin then has no effect.
                if (isDisposed) { return; }
                aeWdigetCore.aeItem.Skin = value;
                // Chip size is the texture height times the current ChipBias.
                ChipSize = value.height * ChipBias;
            }
        }


        /// <summary>
        /// テクスチャが持つ実サイズ。　非一様スケール値になれない。　ウィンドウ任意部分にTileでテクスチャを表示。
        /// </summary>
        public float ChipSize {
            get { return aeWdigetCore.aeItem.ChipSize; }
            set{ aeWdigetCore.aeItem.ChipSize = value; }
        }
        public float ChipBias {
            get { return aeWdigetCore.aeItem.ChipBias; }
            set{ aeWdigetCore.aeItem.ChipBias = value; }
        }

        //====================Dispose処理
        private bool isDisposed = false;
        public override void Dispose()
        {
            // base.Dispose runs on every call. The flag only records disposal for the Skin setter.
            base.Dispose();
            if (isDisposed) { return; }
            isDisposed = true;
        }
    }
}
