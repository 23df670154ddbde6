/*
 * Shows a server page in an in-app web view when one is supported, and otherwise opens it in the
 * external browser; makeURI builds the page path plus an app-version query. The caller polls
 * IsFinish and calls Dispose to close the view.
 */
using System;
using UnityEngine;
using MJM;
using AEWidget;
using Sound;
using AEU = DraveBex;
using DraveBex.FileManage;
using DraveBex;
using MJM.Network;
using BribeVex;
using MJM.Network.Internal;

namespace Menu
{
    public class MemberRankInfoWindow : IDisposable
    {
        private WebViewWithSkin webView;

        #region ctor

        public MemberRankInfoWindow()
        {
            // When the web view is unsupported, webView stays null, so IsFinish is true at once.
            if (WebView.IsWebViewSupported)
            {
                NetworkSessionManager.SessionData sessionData = NetworkSessionManager.sessionData;
                this.webView = new WebViewWithSkin(
                    Settings.ApplicationServerURL + makeURI(sessionData), true);
            }
            else
            {
                OpenBrowser();
            }
        }

        public static void OpenBrowser()
        {
            NetworkSessionManager.SessionData sessionData = NetworkSessionManager.sessionData;
            // With no session, nothing is opened.
            if (sessionData != null)
                NetworkUtil.OpenAPIWithBrowser(makeURI(sessionData));
        }

        #endregion

        public void Dispose()
        {
            if (this.webView != null)
            {
                this.webView.Dispose();
                this.webView = null;
            }
        }

        public bool IsFinish()
        {
            return this.webView == null || this.webView.IsDisposed;
        }


        private static string makeURI(NetworkSessionManager.SessionData sessionData)
        {

            // A null session yields an empty string, so the constructor then loads
            // Settings.ApplicationServerURL alone.
            if (sessionData != null)
            {
                System.Collections.Specialized.NameValueCollection option = new System.Collections.Specialized.NameValueCollection(){
                    {"ver", PrjConfig.AppVersion ?? string.Empty }
                };
                // A null AppVersion is sent as an empty ver value.
                string queryStr = HttpPostUtil.EncodeHttpPostQuery(option);
                return string.Format("{0}?{1}", "mileage_view/index", queryStr);
            }
            else
            {
                return string.Empty;
            }
        }

    }
}
