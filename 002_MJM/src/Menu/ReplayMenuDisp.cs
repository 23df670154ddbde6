/*
 * Builds a replay window that holds a single menu button, which opens the replay history as a web
 * page. The constructor sets up the background, the title text, page scrolling and the button, and
 * a push creates the web view only when none is open. OnUpdate keeps every other web view hidden
 * while this one is alive. OnExit disposes the window first and then the view.
 */
using System.Collections.Specialized;
using System.Text;
using AEU = DraveBex;
using AEWidget;
using MJM;
using MJM.Item;
using MJM.Network;
using MJM.Network.Internal;
using MJM.Sequence;
using MJM.SystemUI;
using UnityEngine;

namespace Menu
{
    internal class ReplayMenuDisp : Item.MyItemMainWindowBase
    {
        WebViewWithSkin webView;
        protected SequenceBase<MenuSequenceManager> m_next_sequence
            = null; // 次のシーケンス用の情報

        public ReplayMenuDisp(MenuSequenceManager in_manager, AEU.AEPlayer in_bg_auth)
        {
            this.SetReferenceToBG(in_bg_auth);

            this.SetDirectoryText("リプレイ");

            EventHandler onSmoothScrollBegin = new EventHandler(x =>
            {
                //何もしない
                return;
            });

            this.InitPageScrollEasy(2, onSmoothScrollBegin);

            // リスボタン作成
            LoopPushMarkerButton ripu_btn = ItemDispUtil.createItemMenuButton(
                m_auth_file_set,
                in_button_compo_name: "MYITEM_BUTTON",
                in_active_icon_layer: "MYREPLAY",
                in_priority: 2,
                in_ae_screen: AEU.AEScreens.User
            );

            ripu_btn.OnPushAnimEnded.AddEventListener(sender =>
            {
                // A second push while the view is still open does nothing. When createReplayView
                // returns null, the field stays null, so the next push tries again.
                if (webView == null || webView.IsDisposed) { webView = createReplayView("playdata_view/showHistory"); }
            });

            AEU.AEFunctions.ConnectToLayoutPivot(ripu_btn.gameObject, AEU.AEScreens.User, AEU.LayoutBase.CONTENT_CENTER, AEU.LayoutMode.SAFE_AREA);

            SnapToContentLayer(0, ripu_btn.aeItem, "BASE");

            this.addContentsButton(ripu_btn);
        }

        public override void closeSubWindow()
        {
        }

        public SequenceBase<MenuSequenceManager> NextSequence
        {
            get { return m_next_sequence; }
            private set { }
        }

        public void OnExit()
        { this.Dispose(); if (this.webView != null) { this.webView.Dispose(); this.webView = null; } }

        public void OnUpdate()
        {
            if (WebView.IsExist && this.webView != null && !this.webView.IsDisposed)
            {
                WebView.HideOtherThan(this.webView);
            }
        }

        public override void recalcStatus()
        {
        }

        public override void changePage(int in_page)
        {
        }

        /// <summary>
        /// Appends the app version as a ver query parameter only when a session exists, and a null
        /// version is sent as an empty value. For example, playdata_view/showHistory becomes that
        /// path followed by a question mark and the encoded parameter. For an in-app view the
        /// application server URL goes in front of it. Without web view support, the relative path
        /// goes to NetworkUtil.OpenAPIWithBrowser and null is returned.
        /// </summary>
        static WebViewWithSkin createReplayView(string in_api)
        {
            StringBuilder api_url = new StringBuilder(in_api);
            NetworkSessionManager.SessionData session = NetworkSessionManager.sessionData;
            if (session != null)
            {
                var parms = new NameValueCollection();
                parms.Add("ver", PrjConfig.AppVersion ?? string.Empty);
                api_url.AppendFormat("?{0}", HttpPostUtil.EncodeHttpPostQuery(parms));
            }

            if (WebView.IsWebViewSupported)
            {
                string url = Settings.ApplicationServerURL + api_url;
                return new WebViewWithSkin(
                    url,
                    maskBack: true);
            }
            else
            {
                NetworkUtil.OpenAPIWithBrowser(api_url.ToString());
                return null;
            }
        }
    }
}
