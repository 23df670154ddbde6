/*
 * Shows the page at PrjConfig.PrivacyPolicyURL in a skinned web view as soon as it is constructed.
 * IsFinish becomes true once the view reports itself disposed or this wrapper has been disposed.
 * OpenBrowser is a static alternative that goes through the network utility.
 */
using System;

namespace MJM
{
    internal class PrivacyPolicyWindow : IDisposable
    {
        WebViewWithSkin _webView;

        public PrivacyPolicyWindow()
        {
            _webView = new WebViewWithSkin(PrjConfig.PrivacyPolicyURL, true);
        }

        public bool IsFinish
        {
            get
            {
                return (_webView == null) ? true : _webView.IsDisposed;
            }
        }

        public void Dispose()
        {
            if (_webView != null)
            {
                _webView.Dispose();
                _webView = null;
            }
        }

        public static void OpenBrowser()
        {
            Network.NetworkUtil.OpenPrivacyPolicy();
        }
    }
}
