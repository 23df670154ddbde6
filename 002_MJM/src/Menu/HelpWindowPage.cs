/*
 * Shows a help page for a HelpType inside an in-app web view, or opens it in an external browser
 * through the static OpenBrowser. The address path comes from makeURI, which builds a path only
 * for the official event help and adds the ID of an open event when there is one. The page is
 * created wrapped in the official-info button decorator, finishes when its web view is disposed,
 * and then returns to the sequence it was given as previous.
 */
namespace Menu
{
    using System.Collections.Generic;
    using System.Linq;
    using MJM;
    using MJM.Event;
    using MJM.Network;
    using MJM.OfficialInfo;
    using MJM.Sequence;

    /// <summary>
    /// 説明画面
    /// </summary>
    internal class HelpWindowPage : SequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// ブラウザを開く
        /// </summary>
        public static void OpenBrowser(HelpType type)
        {
            // Passes only the relative path; unlike OnEntry, no server URL is prefixed here.
            NetworkUtil.OpenAPIWithBrowser(makeURI(type));
        }

        /// <summary>
        /// 次のシーケンスを作成する
        /// </summary>
        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            // next holds the previous sequence passed to the constructor, so closing help returns
            // there.
            return this.next;
        }
        /// <summary>
        /// 終了判定
        /// </summary>
        public override bool IsFinish()
        {
            // A null view, before OnEntry or after OnExit, counts as finished.
            if (this.webView == null)
            {
                return true;
            }

            return this.webView.IsDisposed;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            // For every type except OfficialEventMode, makeURI returns an empty string, so the URL
            // is the server base URL alone.
            string url = Settings.ApplicationServerURL + makeURI(this.helpType);
            this.webView = new MJM.WebViewWithSkin(url, true);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HelpWindowPage(HelpType type, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
            : base(parent)
        {
            this.helpType = type;
            this.next = prev;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            if (this.webView != null)
            {
                // Nulling after Dispose makes a repeated OnExit do nothing and makes IsFinish
                // report true.
                this.webView.Dispose();
                this.webView = null;
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        public static SequenceBase<MenuSequenceManager> Create(HelpType type, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
        {
            var helpMenu = new HelpWindowPage(type, prev, parent);

            // Callers receive the decorator, not the page itself.
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(helpMenu, parent);
        }

        /// <summary>
        /// アクセス先 URLを作る
        /// </summary>
        private static string makeURI(HelpType type)
        {
            // URLは一つのため、switchで個別対応する。
            switch (type) 
            {
                case HelpType.OfficialEventMode:
                {
                    // Example: the path becomes "help/event/index?referer=help", and with an open
                    // event of ID 12 it becomes "help/event/index?referer=help&event_id=12".
                    var url = urlTable[type] + "?referer=help";
                    var events = MJM.Event.EventManager.GetOpenEventInfoList();

                    // 開催中のイベントがあれば、そのIDを付与する
                    if (events != null && events.Count() > 0)
                    {
                        // Only the first open event is used, even when several are open.
                        url += "&event_id=" + events.First().ID;
                    }
                    return url;
                }
                default:
                    // The empty table entries are never read, because this switch looks up the
                    // table only for OfficialEventMode.
                    return string.Empty;
            }
        }

        /// <summary>種別毎のURL一覧</summary>
        private static Dictionary<HelpType, string> urlTable = new Dictionary<HelpType, string> {
            { HelpType.MainMenu            , string.Empty },
            { HelpType.FreeMultiMode       , string.Empty },
            { HelpType.FreeSingleMode      , string.Empty },
            { HelpType.OfficialDaniMode    , string.Empty },
            { HelpType.OfficialEventMode   , @"help/event/index" },
            { HelpType.Setting             , string.Empty },
            { HelpType.SpecialMode         , string.Empty },
        };

        /// <summary>前のシーケンス</summary>
        private SequenceBase<MenuSequenceManager> next;

        /// <summary>ブラウザのView</summary>
        private WebViewWithSkin webView;

        /// <summary>種別</summary>
        private HelpType helpType;
    }
}
