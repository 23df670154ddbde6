/*
 * Builds form-encoded POST requests and writes SendData as their body. CreateWebRequest sets the
 * process-wide certificate callback and TLS protocols, then prepares the request. If asked, it
 * also copies the shared CookieHolder cookies for the server URL into a new container for that
 * request. SendRequest is then called with an async result whose AsyncState is that request, and
 * writes the encoded body.
 */
using System.Collections;
using System.Linq;
using System.Collections.Specialized;
using System.Net;
using System.IO;
using System;

namespace MJM.Network.Internal
{
	internal class TextRequestSender : IRequestSender<NameValueCollection>
	{

		public TextRequestSender() {
		}


		public NameValueCollection SendData { private get; set; }


		public WebRequest CreateWebRequest(string serverURL, string apiURI, bool isSendCokkie)
		{
			string url = serverURL + apiURI;

            // This is assigned on every call and applies to every request in the process, not just
            // this one.
            System.Net.ServicePointManager.ServerCertificateValidationCallback
            = new System.Net.Security.RemoteCertificateValidationCallback(SSLServerCertificateValidationChecker.Check);

            // 3072 = TLS 1.2, 768 = TLS 1.1
            System.Net.ServicePointManager.SecurityProtocol = (System.Net.SecurityProtocolType)3072 | (System.Net.SecurityProtocolType)768 | System.Net.SecurityProtocolType.Tls;

            HttpWebRequest webRequest = HttpWebRequest_IPv6Fix.Create(url);
			webRequest.Timeout = Settings.TimeoutTimeSec * 1000;
			webRequest.Proxy = WebRequest.GetSystemWebProxy();

			webRequest.Method = "POST";
			webRequest.ContentType = "application/x-www-form-urlencoded";
			webRequest.UserAgent = Settings.UserAgent;
			// A container is always set. HttpWebRequest only records response cookies when a
			// CookieContainer is assigned.
			webRequest.CookieContainer = new CookieContainer();
			if ( isSendCokkie )
			{
				CookieCollection cookies = CookieHolder.GetCookies(new Uri(serverURL));

				webRequest.CookieContainer.Add(cookies);
				CookieLogger.Log(url, cookies, CookieLogger.CommunicateType.Send, GetType());
			}
			return webRequest;
		}


		public void SendRequest(IAsyncResult result)
		{
			HttpWebRequest webRequest = (HttpWebRequest)result.AsyncState;
			using ( StreamWriter stWriter = new StreamWriter(webRequest.GetRequestStream()) )
			{
				try
				{
					// SendData must be set before this runs.
					stWriter.Write(HttpPostUtil.EncodeHttpPostQuery(this.SendData));
					stWriter.Close();
				}
				catch ( WebException e )
				{
					// Either kind of failure aborts the request before the exception is rethrown.
					webRequest.Abort();
					throw e;
				}
				catch ( Exception e )
				{
					webRequest.Abort();
					throw e;
				}
			}
		}


		public override string ToString()
		{
			// Example: keys a=1 and b=2 render as {"a":"1","b":"2"}.
			return string.Format("{{{0}}}", SendData.AllKeys.Select((string key) => string.Format("\"{0}\":\"{1}\"", key, SendData[key])).ConcatWithDelimiter<string>(","));
		}


		public virtual Hashtable ToJSON()
		{
			Hashtable ret = new Hashtable();
			foreach ( string key in SendData.Keys ) { ret[key] = SendData[key]; }
			return ret;
		}
	}
}
