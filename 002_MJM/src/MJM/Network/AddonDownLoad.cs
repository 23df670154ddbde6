/*
 * A WebClient subclass that attaches held cookies and the configured user agent to each HTTP
 * request. Call makeHeader with the target address before starting a request, because
 * GetWebRequest applies whatever container and agent makeHeader last set.
 */
using System;
using System.Net; 
using System.Net.Sockets;
using MJM.Network.Internal;

namespace MJM.Network
{
	// ダウンロード用WEBクライアント
	public class AddonDownLoad : WebClient_IPv6Fix
	{					
		/// <summary>
		/// 内部リクエスト時の設定
		/// </summary>
		private CookieContainer cookie_container = new CookieContainer();
    private String user_agent;
	
    /// <summary>
    /// リクエストアドレスからヘッダを生成 
    /// </summary>
		public void makeHeader(Uri address) 
    {
      // A new container on every call keeps cookies gathered for a previous address from being
      // sent to this one.
      cookie_container = new CookieContainer();
      CookieCollection CookieReceived = CookieHolder.GetCookies(address);
      cookie_container.Add(address, CookieReceived);
      CookieLogger.Log(address.ToString(), CookieReceived, CookieLogger.CommunicateType.Send, this.GetType());
      // Until makeHeader has run, user_agent is null.
      this.user_agent = Settings.UserAgent;
		}
    
    // callback from WebClient_IPv6Fix
    protected override WebRequest GetWebRequest(Uri address)
    {
        WebRequest rwq = base.GetWebRequest(address);
        // Requests that are not HTTP pass through with neither cookies nor user agent.
        if (rwq is HttpWebRequest) {
            ((HttpWebRequest)rwq).CookieContainer = this.cookie_container;
            ((HttpWebRequest)rwq).UserAgent=this.user_agent;
        }
        return rwq;
    }
	}
}
