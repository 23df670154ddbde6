/*
 * Constructing it opens "payment_view/index". With a web view, the page opens in a skinned web
 * view under the application server URL. Otherwise it opens in the browser, with a query carrying
 * the session key, user ID and app version.
 */
using System.Collections.Specialized;
using MJM.Network;
using MJM.Network.Internal;

namespace Menu {

	class AgeConfirmView
    {
        /// <summary>
        /// 実行
        /// </summary>
        public AgeConfirmView()
        {
			// 非Webビュー環境下ではブラウザに飛ばして開く。
            if (MJM.WebView.IsWebViewSupported)
            {
                new MJM.WebViewWithSkin(MJM.Network.Settings.ApplicationServerURL + URI, true);
            }
            else
            {
                MJM.Network.NetworkUtil.OpenAPIWithBrowser(URI);
            }
        }

        private static string URI
        {
            get
            {
                var result = "payment_view/index";

                // The query is added only on the browser path; a null session sends empty
                // session_key and user_id values.
                if (!MJM.WebView.IsWebViewSupported)
                {
                    var s = NetworkSessionManager.sessionData;

                    result += "?";
                    NameValueCollection collection = new NameValueCollection();
                    collection.Add("session_key", s != null ? s.SessionKey : string.Empty);
                    collection.Add("user_id", s != null ? s.UserID.ToString() : string.Empty);
                    collection.Add("ver", MJM.PrjConfig.AppVersion);
                    result += HttpPostUtil.EncodeHttpPostQuery(collection);
                }

                return result;
            }
        }
    }
}
