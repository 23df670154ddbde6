/*
 * Decodes each non-empty plugin message as a JSON object and passes the resulting Hashtable to
 * every registered WebView. Empty messages and null decodes are dropped.
 */
using MJM.Internal;
using UnityEngine;

/// <summary>
/// UnityWebView用メッセージレシーバ.
/// </summary>
public class WebViewMessageReceiveBeh : MonoBehaviour, IWebViewMessageReceiver
{
    /// <summary>
    /// プラグインからのメッセージを受信した時に呼ばれるコールバック関数.
    /// </summary>
    public void OnReceiveMessage(string message)
    {
        if (!string.IsNullOrEmpty(message))
        {
            var json = (System.Collections.Hashtable)NewJSON.JsonDecode(message);
            if (json != null)
            {
                MJM.WebView.NotifyPluginMessage(json);
            }
        }
    }
}
