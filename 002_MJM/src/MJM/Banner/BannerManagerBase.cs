/*
 * Shows a looping banner animation with a touch area and forwards taps to OnPush, leaving file set
 * loading and placement to subclasses. The expected order is Enable, then Load, then Start once
 * IsLoaded is true, with Stop or Dispose to remove the banner. While IsEnable is false, Load,
 * Unload and Start do nothing and IsLoaded reports true, so callers waiting on it never block.
 * Start creates the player, lets the subclass place it, plays it and then attaches the touch area;
 * Stop destroys both.
 */
using DraveBex;
using UnityEngine;
using System;
using MJM;
using MJM.Network;
using TouchWrapper;
using AEU = DraveBex;
using AEWidget;
using TouchArea = AEWidget.TouchArea;

namespace MJM.Banner
{
    /// <summary> バナー表示クラス 基底 </summary>
    public abstract class BannerManagerBase : IDisposable
    {
        /// <summary>
        /// Set by Start before adjustPosition runs, so subclasses can position it there; null while
        /// stopped.
        /// </summary>
        protected DraveBex.AEPlayer player;
        private AEWidget.TouchArea touchArea;

        /// <summary>
        /// バナー画像をダウンロード/ロードする
        /// </summary>
        protected abstract void load();
        
        /// <summary> バナー画像をアンロードする </summary>
        protected abstract void unLoad();
        
        protected abstract bool isLoaded();
        
        /// <summary> バナーアセットの座標調整処理 </summary>
        protected abstract void adjustPosition();
        protected abstract AEAuthFileSet fileSet();
        protected abstract string compName();

        /// <summary> 利用可能かどうか　</summary>
        protected abstract bool startEnable { get; }


        #region Functions

        /// <summary> コンストラクタ </summary>
        public BannerManagerBase()
        {
            this.IsEnable = false;
        }
        #endregion

        #region Properties

        /// <summary> 利用可能かどうかフラグ </summary>
        public bool IsEnable { get; private set; }

        /// <summary> バナー表示中かどうか</summary>
        public bool IsStarted { get; private set; }

        #region AEAuthWidgetW

        /// <summary> バナータッチ有効フラグ </summary>
        public bool IsTouchActive
        {
            set
            {
                // Has no effect before Start or after Stop, since the touch area exists only while
                // the banner is started.
                if (this.touchArea == null) { return; }
                this.touchArea.IsActive = value;
            }
        }
        #endregion

        #endregion


        #region IDisposable

        public AEWidget.EventHandlerObject OnPush = new AEWidget.EventHandlerObject();

        /// <summary> 破棄処理 </summary>
        public void Dispose()
        {
            // Unload runs here whether or not the banner was enabled, unlike the public Unload.
            this.Stop();
            this.unLoad();
            this.IsEnable = false;
        }

        /// <summary> 利用可能にする </summary>
        public void Enable()
        {
            this.IsEnable = true;
        }
        #endregion

        #region Functions
        /// <summary> バナー画像をダウンロード/ロードする </summary>
        public void Load()
        {
            if (!this.IsEnable) { return; }
            this.load();
        }

        /// <summary> バナー画像をアンロードする </summary>
        public void Unload()
        {
            if (!this.IsEnable) { return; }
            this.unLoad();
        }

        /// <summary>
        /// バナー画像をダウンロードしているかどうか
        /// </summary>
        public bool IsLoaded()
        {
            // バナー使用なしなら常にtrue
            if (!this.IsEnable) { return true; }
            return this.isLoaded();
        }

        /// <summary> バナーアセットを生成</summary>
        public void Start(AEAuthScreenManager screen, int priority)
        {
            // Start needs the banner enabled, its files loaded and the subclass's startEnable;
            // otherwise the call is ignored without notice.
            if (!this.IsEnable || !this.IsLoaded() || !this.startEnable)
            {
                return;
            }
            // Starting again replaces the current player and touch area.
            if (this.IsStarted)
            {
                this.Stop();
            }
            if (screen == null)
            {
                // A null screen falls back to the User screen.
                screen = AEFunctions.GetAEManager(AEScreens.User);
            }

            this.player = AEItemCreator.CreateAEPlayar(compName(), fileSet(), screen);


            this.adjustPosition();
            this.player.priority = priority;
            this.player.wrapMode = AEU.WrapMode.Loop;

            this.player.Play();

            if (this.player != null)
            {
                // The touch area uses the player's priority and a group name derived from the
                // screen the player was created on.
                this.touchArea = new TouchArea(this.player, this.player.priority, TouchArea.AEScreensToTouchAreaGroupName(AEFunctions.GetAEScreens(screen)), true);
                this.touchArea.IsPassThrough = true;
                this.touchArea.FingerTouchOnBeginEventHandler += this.OnMousePush;
            }

            this.IsStarted = true;
        }
        /// <summary> バナーアセットを破棄 </summary>
        public void Stop()
        {
            if (!this.IsStarted) { return; }

            if (this.player != null)
            {
                AEItemCreator.DestroyAEPlayer(this.player);
                this.player = null;
            }
            if (this.touchArea != null)
            {
                this.touchArea.Dispose();
                this.touchArea = null;
            }

            this.IsStarted = false;
        }
        #endregion

        #region Internal Functions

        /// <summary> バナータッチイベント </summary>
        private void OnMousePush(object sender, ITouch touch)
        {
            var obj = sender as AEWidget.TouchArea;
            // Only touches from the current touch area are forwarded, so a handler left from a
            // replaced area does nothing.
            if ((obj == this.touchArea) && (this.OnPush != null))
            {
                this.OnPush.Exec(sender);
            }
        }
        #endregion
    }

}
