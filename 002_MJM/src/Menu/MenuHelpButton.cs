/*
 * Menu help button built from an AE composition, positioned on a marker layer of a base image,
 * that plays a button sound on each push. Its destination is a decorated HelpWindowPage created up
 * front. With web-view support, OnPush is the button's animation-ended event, so the menu
 * navigates to the help page. Without it, a push opens the help page in an external browser, and
 * OnPush returns an unwired dummy, so the menu does not navigate.
 */
using AEU = DraveBex;
namespace Menu
{
    using UnityEngine;
    using AEWidget;
    using DraveBex;
    using MJM;
    using MJM.Sequence;
    using Menu.Internal;

    /// <summary>
    /// 説明ボタン
    /// </summary>
    class MenuHelpButton : MenuButton
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public MenuHelpButton(HelpType helpType,
                              SequenceBase<MenuSequenceManager> prevSeq, 
                              MenuSequenceManager manager, 
                              string buttonCompName, 
                              AEPlayer baseImagePlayer,
                              AEAuthFileSet fileSet)
            : base(baseImagePlayer, manager)
            
        {
            this.fileSet = fileSet;
            // The position layer name is derived from the composition name: for example "HelpBtn"
            // gives "HelpBtn__POS".
            this.buttonImpl = new ButtonImpl(buttonCompName, buttonCompName + "__POS", baseImagePlayer, this.fileSet);
            // Created through HelpWindowPage.Create, so the destination is already wrapped in the
            // official-info decorator.
            this.dest = HelpWindowPage.Create(helpType, prevSeq, this.Manager);

			// On this path the browser opens on the push event itself, not after the push
			// animation.
			if (!WebView.IsWebViewSupported) {
				this.buttonImpl.OnPush.AddEventListener(_ => {
					HelpWindowPage.OpenBrowser(helpType);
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
            this.buttonImpl.Dispose();
        }
        /// <summary>実行されると、押された際にのみ発火されるアニメーションの、再生が完了した際に呼ばれます。</summary>        
        public override EventHandlerObject OnPush
        {
            get {
                if (WebView.IsWebViewSupported == true) {
                    return this.buttonImpl.OnPushAnimEnded;
                }
                // 説明ボタンのオンプッシュを参照で持つと破棄後も参照が切れないので、
                // WebView非対応の場合はダミーを渡す。
                return this.onPushDummy;
            }
        }

        /// <summary>
        /// ボタンの構築をするクラス。
        /// </summary>
        private class ButtonImpl : LoopPushMarkerButton
        {
            /// <summary>
            /// コンストラクタ。
            /// </summary>
            public ButtonImpl(string buttonCompName, string positionLayerName, AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
                : base(fileSet, buttonCompName, (int)MenuAEManager.Priority.MenuButton, MenuAEManager.Instance.UserScreenManager, null)
            {
                // パーセント座標系では、UV左上基準の座標系を採用したため、アンカーポイントの補正を行わなければならない。
                DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
                // Places this button's transform on the base image's layer with the derived name.
                DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);

                // Button基底のOnPush: push→releaseの際に発火されるイベント。
                this.OnPush.AddEventListener(_ => {
                    // Runs on every push, on both the web-view and the browser path.
                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3,
                        SoundManager.SourceCategory.SE_2D, false);
                });
            }
        }

        /// <summary>
        /// The file set is kept for the lifetime of the button, alongside the ButtonImpl built from
        /// it.
        /// </summary>
        AEAuthFileSet fileSet;
        /// <summary>ボタンのスプライト。</summary>
        private ButtonImpl buttonImpl;
        /// <summary>飛び先。</summary>
        private SequenceBase<MenuSequenceManager> dest;
        /// <summary>説明ボタンのイベントハンドラー(ダミーインスタンス)。</summary>
        private EventHandlerObject onPushDummy = new EventHandlerObject();
    }
}
