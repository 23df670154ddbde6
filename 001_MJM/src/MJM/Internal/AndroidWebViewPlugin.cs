/*
 * Drives an Android web view through a Java plugin object that is looked up once from the current
 * activity and shared by all instances. Each instance owns one native view, identified by viewID;
 * -1 means there is no view, and view calls are skipped or return a default until OpenView creates
 * one. Load requests are stored as a target page, so a page requested before OpenView is loaded
 * once the view opens. JavaScript evaluation is asynchronous: RequestEvalJavaScript sets a waiting
 * flag, and OnReceivePluginMessage clears it and stores the result when a message carrying this
 * view's ID arrives.
 */
using System;
using System.Collections;
using System.Net;
using UnityEngine;
using MJM.Internal;
using Prj.Coroutine;

namespace MJM.Internal
{
	internal partial class AndroidWebViewPlugin: IWebViewPlugin
	{
		/// <summary>
		/// Cookieのコンテナ
		/// </summary>
		static CookieContainer cookieContainer = new CookieContainer();

		/// <summary>
		/// Filled lazily by setup and kept from then on; stays null when web views are unsupported.
		/// </summary>
		static AndroidJavaObject pluginObj = null;

		/// <summary>
		/// The last requested page, kept so that OpenView can load it after the native view exists.
		/// </summary>
		private ITargetPage targetPage = null;

		/// <summary>
		/// Handle returned by the plugin's Create call; it is reset to -1 when Create throws or the
		/// view is destroyed.
		/// </summary>
		private int viewID = -1;

		private bool isEnable
		{
			get
			{
				return !(this.viewID == -1);
			}
		}

		/// <summary>
		/// This flag, isEvalJSDone and evalJSResult track the pending evaluation:
		/// RequestEvalJavaScript resets all three, and OnReceivePluginMessage marks the evaluation
		/// done and stores its result.
		/// </summary>
		bool isWaitEvalJS = false;

		bool isEvalJSDone = false;

		string evalJSResult = null;

		public AndroidWebViewPlugin()
		{
		}

	
		/**
		 *	UserAgentの設定
		 */
		public static void SetUserAgent(string userAgent)
		{
			// Without web view support setup leaves pluginObj null, so the method must return
			// before the Call.
			if (! WebView.IsWebViewSupported)
			{
				return ;
			}
			setup();
			pluginObj.Call("SetUserAgent", userAgent);
		}

		/**
		 * Cookieの設定
		 */
		public static void SetCookie(CookieCollection cookies)
		{
			if (! WebView.IsWebViewSupported)
			{
				return ;
			}
			// Cookies are only stored here; they reach the native side when LoadRequest is later
			// called for a URL they match.
			cookieContainer.Add(cookies);
		}

		/**
		 * Cookieの設定
		 */
		private static void setCookie(string key, string value, string domain, string expires)
		{
			AndroidWebViewPlugin.setup();
			AndroidWebViewPlugin.pluginObj.Call("SetCookie", key, value, domain, expires);
		}

	/*
	 * private関数
	 */

		/**
		 * 初期化処理
		 */
		private static void setup()
		{
			// Runs its lookup only while pluginObj is null, so the Java activity is queried once;
			// the activity must provide GetWebViewPlugin.
			if (pluginObj == null && WebView.IsWebViewSupported)
			{
				AndroidJavaClass playerClass = new AndroidJavaClass("jp.co.dorbetor.vellavio.mjmobile.ExtendedUnityPlayerActivity");
				AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
				pluginObj = playerActivity.Call<AndroidJavaObject>("GetWebViewPlugin");
			}
		}

	/*
	 * WebView制御
	 */

		/**
		 * URL指定
		 */
		public void LoadRequest(string url)
		{
			// Cookieを設定してからWebViewを開く
			CookieCollection cs = AndroidWebViewPlugin.cookieContainer.GetCookies(new System.Uri(url));
			// Only cookies that the container matches to this URL are sent, each before the page
			// load; expiry is sent as DateTime.ToString text, so its format follows the current
			// culture. The Uri constructor above throws on a malformed URL before anything is
			// stored.
			if (cs != null && cs.Count > 0)
			{
				foreach (Cookie ck in cs)
				{
					setCookie(ck.Name, ck.Value, ck.Domain, ck.Expires.ToString());
				}
			}

			// The page is stored even when no view exists yet, so that OpenView can load it later.
			this.targetPage = new InternetTargetPage(url);
			if (this.isEnable)
			{
				this.load();
			}
		}

		/**
		 * ローカルファイル指定
		 */
		public void LoadRequestLocal(string name, string ext, string path)
		{
			this.targetPage = new LocalTargetPage(name, ext, path);
			if (this.isEnable)
			{
				this.load();
			}
		}

		/**
		 * ホームページ表示
		 */
		public void LoadHTMLString(string contents, string baseURL)
		{
			this.targetPage = new HTMLStringTargetPage(contents, baseURL);
			if (this.isEnable)
			{
				load();
			}
		}

		/**
		 * 表示
		 */
		public void OpenView(Rect rect)
		{
			setup();

			// Create runs only while there is no view, and the rect is truncated to ints. If
			// Create throws, viewID stays -1 and the method returns with the view still disabled.
			if (! this.isEnable)
			{
				try
				{
					this.viewID = AndroidWebViewPlugin.pluginObj.Call<int>("Create", (int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
				}
				catch (Exception)
				{
					// error
					this.viewID = -1;
					return ;
				}
			}
			// Every OpenView reloads the stored page. Plugin exceptions at this point are
			// swallowed.
			try
			{
				AndroidWebViewPlugin.pluginObj.Call("Open", this.viewID);
				if (targetPage != null)
				{
					this.load();
				}
			}
			catch (Exception)
			{
			}
		}

		/**
		 * 非表示
		 */
		public void CloseView()
		{
			// viewID is kept after Close, so a later OpenView skips Create and calls Open on the
			// same view.
			if (this.isEnable)
			{
				AndroidWebViewPlugin.pluginObj.Call("Close", this.viewID);
			}
		}

		/**
		 * ローディング中かの判定
		 */
		public bool IsLoading()
		{
			if (! this.isEnable)
			{
				return false;
			}
			return AndroidWebViewPlugin.pluginObj.Call<bool>("IsLoading", this.viewID);
		}

		/**
		 * 戻れる判定
		 */
		public bool CanGoBack()
		{
			if (! this.isEnable)
			{
				return false;
			}
			return AndroidWebViewPlugin.pluginObj.Call<bool>("CanGoBack", this.viewID);
		}

		/**
		 * 進める判定 
		 */
		public bool CanGoForward()
		{
			if (! this.isEnable)
			{
				return false;
			}
			return AndroidWebViewPlugin.pluginObj.Call<bool>("CanGoForward", this.viewID);
		}

		/**
		 * 戻る 
		 */
		public void GoBack()
		{
			// CanGoBack already returns false when there is no view, so this one check covers both
			// conditions.
			if (this.CanGoBack())
			{
				AndroidWebViewPlugin.pluginObj.Call("GoBack", this.viewID);
			}
		}

		/**
		 * 進む 
		 */
		public void GoForward()
		{
			if (this.CanGoForward())
			{
				AndroidWebViewPlugin.pluginObj.Call("GoForward", this.viewID);
			}
		}

		/**
		 * 再読み込み
		 */
		public void Reload()
		{
			if (this.isEnable)
			{
				AndroidWebViewPlugin.pluginObj.Call("Reload", this.viewID);
			}
		}

		/**
		 * キャッシュ削除
		 */
		public void RemoveCache()
		{
			if (this.isEnable)
			{
				AndroidWebViewPlugin.pluginObj.Call("RemoveCache", this.viewID);
			}
		}

		/**
		 * 非表示状態の設定
		 */
		public void SetHidden(bool isHidden)
		{
			if (this.isEnable)
			{
				AndroidWebViewPlugin.pluginObj.Call("SetHidden", viewID, isHidden);
			}
		}

		/**
		 * 現在のURLを取得
		 */
		public string GetCurrentURL()
		{
			if (this.isEnable)
			{
				return AndroidWebViewPlugin.pluginObj.Call<string>("GetCurrentURL", this.viewID);
			}
			return string.Empty;
		}

		/**
		 * WebView上のメッセージを取得する
		 */
		public string GetMessage()
		{
			// Unlike RequestEvalJavaScript, this returns the plugin's result directly by
			// evaluating export_to_app, and gives an empty string when there is no view.
			return this.isEnable ? AndroidWebViewPlugin.pluginObj.Call<string>("EvalJavaScript", this.viewID, "export_to_app") : string.Empty;
		}

		public void RequestEvalJavaScript(string jsText)
		{
			// Without a view nothing is sent and the flags keep their old values.
			if (this.isEnable)
			{
				AndroidWebViewPlugin.pluginObj.Call("EvalJavaScript", this.viewID, jsText);

				this.isWaitEvalJS = true;
				this.isEvalJSDone = false;

				this.evalJSResult = null;
			}
		}

		public bool IsWaitingEvalJavaScript{
			get{return this.isWaitEvalJS;}
		}

		public bool IsFinishEvalJavaScript{
			get{return this.isEvalJSDone;}
		}

		public string EvalJavaScriptResult{
			get{return this.evalJSResult;}
		}

		public void SetBGColor(UnityEngine.Color bgColor)
		{
			if(this.isEnable)
			{
				// Each channel is scaled from 0–1 to 0–255 and truncated, so 0.5 gives 127; values
				// outside 0–1 are not clamped.
				int alpha = (int)(bgColor.a * 255.0f);
				int red   = (int)(bgColor.r * 255.0f);
				int green = (int)(bgColor.g * 255.0f);
				int blue  = (int)(bgColor.b * 255.0f);
				AndroidWebViewPlugin.pluginObj.Call("SetBGColor", this.viewID, alpha, red, green, blue);
			}
		}

		/**
		 * WebView上からのメッセージを受け取る 
		 * @param message WebView上のDOMから送られたメッセージはHashtableで配列化される。
		 */
		public void OnReceivePluginMessage(Hashtable message)
		{
			// Only messages whose instanceID equals this view's ID are handled. The ID may arrive
			// as a double (3.0 becomes 3) or as an int, and any other type drops the message.
			if( ! message.ContainsKey("instanceID"))
			{
				return ;
			}

			int   thisInstanceId = -1;
			if (message["instanceID"] is double)
			{
				thisInstanceId = (int)((double)message["instanceID"]);
			}
			else if(message["instanceID"] is int)
			{
				thisInstanceId = (int)message["instanceID"];
			}
			else
			{
				return ;
			}

			if (thisInstanceId != viewID)
			{
				return ;
			}

			// Other keys are ignored. A result that is not a string is stored as null, but the
			// evaluation is still marked done.
			if (message.ContainsKey("EvalJavaScriptResult"))
			{
				this.isWaitEvalJS = false;
				this.isEvalJSDone = true;
				this.evalJSResult = message["EvalJavaScriptResult"] as string;
			}
		}

		public void Dispose()
		{
			// RemoveCache does nothing when there is no view. Destroy sets viewID to -1, so a
			// second Dispose does nothing, and finalization is suppressed only after a view has
			// been destroyed.
			this.RemoveCache();

			if (this.isEnable)
			{
				AndroidWebViewPlugin.pluginObj.Call("Destroy", this.viewID);
				this.viewID = -1;
				System.GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Calls Dispose when the object is collected without its view having been destroyed.
		/// </summary>
		~AndroidWebViewPlugin()
		{
			this.Dispose();
		}

		/*
		 * private関数
		 */

		private void load()
		{
			// Chooses the plugin call from the stored page's type; if no page is stored, nothing
			// is sent.
			if (targetPage is InternetTargetPage)
			{
				AndroidWebViewPlugin.pluginObj.Call("LoadRequest", viewID, ((InternetTargetPage)targetPage).URL);
			}
			else if(targetPage is LocalTargetPage)
			{
				AndroidWebViewPlugin.pluginObj.Call("LoadRequestLocal", viewID, 
				                                    ((LocalTargetPage)targetPage).FileName,
				                                    ((LocalTargetPage)targetPage).FileEXT,
				                                    ((LocalTargetPage)targetPage).FilePath);
			}
			else if(targetPage is HTMLStringTargetPage)
			{
				AndroidWebViewPlugin.pluginObj.Call("LoadHTMLString", viewID, 
				                                    ((HTMLStringTargetPage)targetPage).Contents,
				                                    ((HTMLStringTargetPage)targetPage).BaseURL);
			}
		}

		/// <summary>
		/// 表示ページ情報　抽象クラス
		/// </summary>
		private interface ITargetPage
		{
		}

		/// <summary>
		/// 表示ページ情報：インターネット
		/// </summary>
		private class InternetTargetPage: ITargetPage
		{
			public InternetTargetPage(string url)
			{
				this.URL = url;
			}

			public string URL { get; private set; }
		}

		/// <summary>
		/// 表示ページ情報：ローカル
		/// </summary>
		private class LocalTargetPage: ITargetPage
		{
			/// <summary>
			/// These three values are passed unchanged to the plugin's LoadRequestLocal.
			/// </summary>
			public LocalTargetPage(string fileName, string ext, string path)
			{
				this.FileName = fileName;
				this.FileEXT  = ext;
				this.FilePath = path;
			}

			public string FileName { get; private set; }
			public string FileEXT  { get; private set; }
			public string FilePath { get; private set; }
		}

		/// <summary>
		/// 表示ページ情報：文字列
		/// </summary>
		private class HTMLStringTargetPage: ITargetPage
		{
			public HTMLStringTargetPage(string contents, string baseURL)
			{
				this.Contents = contents;
				this.BaseURL = baseURL;
			}

			public string Contents { get; private set; }
			public string BaseURL  { get; private set; }
		}
	}
}
