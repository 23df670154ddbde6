/*
 * Shows official web pages in a skinned in-app WebView, or opens them in the external browser
 * through the static OpenBrowser. The page URLs are built once in the static constructor from
 * Settings.OfficialConnectURL. The ranking URL also carries the app version as a query value.
 * IsFinish reports true once the view is disposed, whether by this class's Dispose or by the view
 * itself. ChangePage reloads the same view with another page.
 */
using System;
using System.Collections.Generic;
using MJM.Network;

namespace MJM.OfficialInfo
{
    /// <summary>
    /// 公式お知らせ画面Window
    /// </summary>
    class OfficialInfoWindow : IDisposable
    {
        public enum PageType
        {
            Announce,//お知らせ
            Ranking,//月間MVPランキング
        }

        private WebViewWithSkin webView;
        /// <summary>
        /// Filled in the static constructor with an entry for each PageType, so lookups by any enum
        /// value succeed.
        /// </summary>
        private static readonly Dictionary<PageType, string> urlTable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">最初に表示するページタイプ</param>
        public OfficialInfoWindow(PageType type)
        {
            CurrentPage = type;
            webView = new WebViewWithSkin(urlTable[type], true);
        }

        /// <summary>
        /// 生存中判定
        /// </summary>
        public bool IsFinish
        {
            get
            {
                // After Dispose the field is null, so the window counts as finished.
                if (webView == null)
                    return true;
                return webView.IsDisposed;
            }
        }

        static OfficialInfoWindow()
        {
            urlTable = new Dictionary<PageType, string>() {
                { PageType.Announce, Settings.OfficialConnectURL + "info/index" },
                { PageType.Ranking, Settings.OfficialConnectURL + "ranking_view/showMenu?ver="+PrjConfig.AppVersion },// 月間MVPランキング
            };
        }

        /// <summary>
        /// Needs no window instance, which lets callers without WebView support open the same URLs.
        /// </summary>
        public static void OpenBrowser(PageType type)
        {
            NetworkUtil.OpenBrowser(urlTable[type]);
        }

        public PageType CurrentPage { get; private set; }

        public void Dispose()
        {
            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }
        }

        /// <summary>
        /// ページ変更
        /// </summary>
        public void ChangePage(PageType type)
        {
            CurrentPage = type;
            // Only the URL changes; the existing view is reused rather than recreated.
            webView.LoadRequest(urlTable[type]);
        }
    }
}
