/*
 * Item-history screen in the menu: on entry it builds a URL for the server's item-history view and
 * opens a WebView on it, and on exit disposes that view. IsFinish is always false, so the screen
 * is left only through CreatePreviousSequence, which returns the sequence given at creation.
 */
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.Network;

namespace Menu.Item
{
    /// <summary>
    /// アイテム履歴のシーケンスです。
    /// </summary>
    class ItemHistoryPage : BackableSequenceBase<MenuSequenceManager>
    {
        WebView webView;
        string url;
        SequenceBase<MenuSequenceManager> prev;

        ItemHistoryPage(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
            : base(parent)
        {
            this.prev = prev;
        }

        /// <summary>
        /// Computed once when the type is initialized: a strip 704 wide against the right edge,
        /// between the status bar and the bottom bar; on a 1280-wide screen x is 576.
        /// </summary>
        static readonly UnityEngine.Rect WebViewRect = new UnityEngine.Rect()
        {
            x = UnityEngine.Screen.width - 704,
            y = Global.StatusBar.BarHeight,
            width = 704,
            height = UnityEngine.Screen.height - (Global.StatusBar.BarHeight + Global.BottomBar.BarHeight),
        };

        public override void OnEntry()
        {
            base.OnEntry();

            this.url = makeURI(NetworkSessionManager.sessionData);
            this.webView = new WebView(WebViewRect, url);
        }

        public override void OnExit()
        {
            // The field is cleared after disposal so that a second OnExit does not dispose the
            // same view again.
            if (this.webView != null)
            {
                this.webView.Dispose();
                this.webView = null;
            }
            base.OnExit();
        }


        /// <summary>
        /// Returns an empty string when there is no session data; otherwise the URL is the server
        /// address, the item-history path and a query holding only the app version.
        /// </summary>
        static string makeURI(NetworkSessionManager.SessionData sessionData)
        {
            if (sessionData != null)
            {
                var postData = new System.Collections.Specialized.NameValueCollection
				{
					{ "ver", PrjConfig.AppVersion },
				};

                var query = MJM.Network.Internal.HttpPostUtil.EncodeHttpPostQuery(postData);

                return string.Format("{0}{1}?{2}", Settings.ApplicationServerURL, "user_customize_view/showItemHistory", query);
            }

            return string.Empty;
        }

        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return null;
        }

        public override bool IsFinish()
        {
            return false;
        }

        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return this.prev;
        }

        public static SequenceBase<MenuSequenceManager> Create(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
        {
            // Wrapped innermost first: back button, main-menu button, item tab, then the
            // official-info button outermost.
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(new MenuItemTabDecorator<MyItemMenu>(new MainMenuButtonDecorator(new MJM.Sequence.BackButtonDecorator<MenuSequenceManager>(new ItemHistoryPage(prev, parent), parent), parent), parent), parent);
        }
    }
}
