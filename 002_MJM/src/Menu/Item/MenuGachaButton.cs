/*
 * Menu button that wraps a GachaButton and changes behaviour with web-view support. With support,
 * a push switches the player info window to its gacha mode, and OnPush exposes the button's
 * push-animation-ended event so the menu moves to the gacha menu. Without it, the end of the
 * animation opens the gacha page in an external browser and clears the gacha notice. OnPush then
 * returns a separate handler object that is not wired to the button.
 */
namespace Menu.Item
{
    using UnityEngine;
    using MJM;
    using MJM.Sequence;
    using AEWidget;

    /// <summary>
    /// メニュー画面のガチャボタン。
    /// </summary>
    class MenuGachaButton : Internal.MenuButton
    {
        public MenuGachaButton(MenuSequenceManager manager, string noticeMessage)
            : base(null, manager)
        {
            // The destination is created when the button is built, even on the browser path, where
            // it is not reached through OnPush.
            this.dest = GachaMenu.Create(manager);
            this.gachaButton = new Internal.GachaButton(noticeMessage);

            if (WebView.IsWebViewSupported == false)
            {
                this.gachaButton.OnPushAnimEnded.AddEventListener(_ => {
                    GachaMenu.OpenBrowser();
                    // The notice is reset after the browser opens, so the badge message does not
                    // persist.
                    manager.ResetGachaNoticeMessage();
                });
            }
            else
            {
                // push時にPlayerInfoのモードを切り替える。
                this.gachaButton.OnPush.AddEventListener(_ => {
                    // Runs on push, before the animation ends and navigation starts.
                    manager.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_GACHA_MENU);
                });
            }
        }
        /// <summary>飛び先。</summary>
        public override SequenceBase<MenuSequenceManager> Destination
        {
            get { return this.dest; }
        }
        /// <summary>オブジェクト破棄時に実行されるスクリプト。</summary>
        public override void Dispose()
        {
            this.gachaButton.Dispose();
        }
        /// <summary>実行されると、押された際にのみ発火されるアニメーションの、再生が完了した際に呼ばれます。</summary>        
        public override EventHandlerObject OnPush
        {
            get
            {
                if (WebView.IsWebViewSupported == true)
                {
                    // Listeners attached here run once the push animation has finished.
                    return this.gachaButton.OnPushAnimEnded;
                }
                else
                {
                    // ガチャボタンのオンプッシュを参照で持つと破棄後も参照が切れないので、
                    // WebView非対応の場合にはダミーを渡す。
                    return this.dummyOnPush;
                }
            }
        }
        /// <summary>ガチャボタンのイベントハンドラー(ダミーインスタンス)。</summary>
        private EventHandlerObject dummyOnPush = new EventHandlerObject();
        /// <summary>飛び先。</summary>
        private SequenceBase<MenuSequenceManager> dest;
        /// <summary>ガチャボタンのスプライト。</summary>
        private Internal.GachaButton gachaButton;
    }
}
