/*
 * Wraps a platform web view plugin and keeps a static registry of every live instance, so that
 * hiding, showing, reloading, disposing and plugin messages can be applied to all views at once.
 * Each instance picks its plugin during field initialisation, before any constructor body runs:
 * the Android plugin on Android and the do-nothing default everywhere else. The public
 * constructors open the view with the given frame and then load the first page. Every constructor
 * adds the instance to the registry, and only Dispose removes it. Instance members forward
 * straight to the plugin, so after Dispose they fail on the cleared reference.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

using MJM.Internal;

namespace MJM
{
	/// <summary>
	/// Web view shown by the native plugin.
	/// </summary>
	public class WebView : IDisposable
	{
		/// <summary>
		/// An object to bind the event of WebView.
		/// </summary>
		protected IWebViewPlugin impl = WebView.IsWebViewSupported ? (IWebViewPlugin)new AndroidWebViewPlugin() : new DefaultWebViewPlugin();

		/// <summary>
		/// Prevent construction.
		/// </summary>
		protected WebView()
		{
			// Registers the instance without opening a view or loading anything.
			instances.Add(this);
		}

		/// <summary>
		/// Initialize and open WebView.
		/// </summary>
		/// <param name="rect">The WebView frame.</param>
		/// <param name="url">The URL for the first loading.</param>
		public WebView(Rect rect, string url)
		{
			// The frame is opened before the first request is loaded. The instance is registered
			// only after both plugin calls return.
			impl.OpenView(rect);
			impl.LoadRequest(url);
			instances.Add(this);
		}
		
		/// <summary>
		/// Initialize and open WebView.
		/// </summary>
		/// <param name="rect">The WebView frame.</param>
		/// <param name="name">name.</param>
		/// <param name="ext">ext.</param>
		/// <param name="path">path.</param>
		public WebView(Rect rect, string name, string ext, string path)
		{
			impl.OpenView(rect);
			impl.LoadRequestLocal(name, ext, path);
			instances.Add(this);
		}
		
		/// <summary>
		/// Hide all WebViews.
		/// </summary>
		public static void HideAll()
		{
			// Goes through the IsHidden setter, so views that are already hidden make no plugin
			// call.
			instances.ForEach((WebView wv) => wv.IsHidden = true);
		}

		/// <summary>
		/// Hide WebViews of other thanspecified.
		/// </summary>
		public static void HideOtherThan(WebView view)
		{
			// Compares by reference, so only the exact instance passed in is left untouched.
			// Passing null hides every view.
			instances.ForEach((WebView wv) => { if (wv != view) wv.IsHidden = true; });
		}

		/// <summary>
		/// Show all WebViews.
		/// </summary>
		public static void ShowAll()
		{
			instances.ForEach((WebView wv) => wv.IsHidden = false);
		}

		/// <summary>
		/// Reload all WebViews.
		/// </summary>
		public static void ReloadAll()
		{
			instances.ForEach((wv) => wv.Reload());
		}
		
		public static void DisposeAll()
		{
			// The list is copied first because each Dispose removes its instance from the
			// registry, and changing a List while enumerating it throws.
			var array = instances.ToArray();
			foreach (var item in array)
			{
				item.Dispose();
			}
		}

		/// <summary>
		/// Indicate that WebView is enabled on the platform.
		/// </summary>
		public static readonly bool IsWebViewSupported = Application.platform == RuntimePlatform.Android;

		/// <summary>
		/// Indicate that WebView instance is exist.
		/// </summary>
		public static bool IsExist
		{
			get
			{
				return instances.Count > 0;
			}
		}

		/// <summary>
		/// Sets the UserAgent.
		/// </summary>
		/// <param name="userAgent">UserAgent.</param>
		public static void SetUserAgent(string userAgent)
		{
			// This call goes to the Android plugin on every platform; there is no platform check
			// here.
			AndroidWebViewPlugin.SetUserAgent(userAgent);
		}

		/// <summary>
		/// Sets the Cookies.
		/// </summary>
		/// <param name="cookies">Cookies.</param>
		public static void SetCookies(CookieCollection cookies)
		{
			AndroidWebViewPlugin.SetCookie(cookies);
		}

		/// <summary>
		/// Notifies the plugin message to WebView instances.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void NotifyPluginMessage(System.Collections.Hashtable message)
		{
			// Every instance's plugin receives the same Hashtable object.
			instances.ForEach((WebView wv) => wv.impl.OnReceivePluginMessage(message));
		}

		/// <summary>
		/// Loads the requset.
		/// </summary>
		/// <param name="url">URL.</param>
		public void LoadRequest(string url)
		{
			impl.LoadRequest(url);
		}
		
		/// <summary>
		/// Loads the requset for local content.
		/// </summary>
		/// <param name="name">name.</param>
		/// <param name="ext">ext.</param>
		/// <param name="path">path.</param>
		public void LoadRequestLocal(string name, string ext, string path)
		{
			impl.LoadRequestLocal(name, ext, path);
		}

		/// <summary>
		/// Indicates whether was loading.
		/// </summary>
		/// <returns><c>true</c>, if loading, <c>false</c> otherwise.</returns>
		public bool IsLoading()
		{
			return impl.IsLoading();
		}

		/// <summary>
		/// Indicates whether was could be-go-to back page.
		/// </summary>
		/// <returns><c>true</c>, if go back was canned, <c>false</c> otherwise.</returns>
		public bool CanGoBack()
		{
			return impl.CanGoBack();
		}

		/// <summary>
		/// Indicates whether was could be-go-to forward page.
		/// </summary>
		/// <returns><c>true</c>, if go forward was canned, <c>false</c> otherwise.</returns>
		public bool CanGoForward()
		{
			return impl.CanGoForward();
		}

		/// <summary>
		/// Go (go to back) to back page.
		/// </summary>
		public void GoBack()
		{
			impl.GoBack();
		}

		/// <summary>
		/// Go (go to back) to forword page.
		/// </summary>
		public void GoForward()
		{
			impl.GoForward();
		}

		/// <summary>
		/// Reload this instance.
		/// </summary>
		public void Reload()
		{
			impl.Reload();
		}

		/// <summary>
		/// Remove the WebView cache.
		/// </summary>
		public void RemoveCache()
		{
			impl.RemoveCache();
		}
		
		/// <summary>
		/// To hide or to show.
		/// </summary>
		public virtual bool IsHidden
		{
			get
			{
				return isHidden;
			}

			set
			{
				// Only a real change reaches the plugin. The flag starts false, so setting false
				// on a new view makes no call.
				if (isHidden != value)
				{
					isHidden = value;
					impl.SetHidden(value);
				}
			}
		}

		private bool isHidden;

		/// <summary>
		/// Gets URL of the current.
		/// </summary>
		/// <returns>URL of current.</returns>
		public string GetCurrentURL()
		{
			// The plugin may return null, but this member always returns a string.
			return impl.GetCurrentURL() ?? string.Empty;
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <returns>The message.</returns>
		public string GetMessage()
		{
			// Same null-to-empty rule as GetCurrentURL.
			return impl.GetMessage() ?? string.Empty;
		}

		/// <summary>
		/// Request evaluates the java script.
		/// </summary>
		/// <param name="jsText">Java Script text.</param>
		public void RequestEvalJavaScript(string jsText)
		{
			impl.RequestEvalJavaScript(jsText);
		}

		/// <summary>
		/// The end of Evaluate Java Script.
		/// </summary>
		/// <value><c>true</c> if is evaluation java script; otherwise, <c>false</c>.</value>
		public bool IsFinishEvalJavaScript
		{
			get { return impl.IsFinishEvalJavaScript; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is waiting evaluate java script.
		/// </summary>
		/// <value><c>true</c> if this instance is waiting evaluate java script; otherwise, <c>false</c>.</value>
		public bool IsWaitingEvalJavaScript
		{
			get { return impl.IsWaitingEvalJavaScript; }
		}

		/// <summary>
		/// Result of Evaluate Java Script.
		/// </summary>
		/// <value>The evaluation java script result.</value>
		public string EvalJavaScriptResult
		{
			get { return impl.EvalJavaScriptResult; }
		}

		/// <summary>
		/// Sets the BG color.
		/// </summary>
		/// <param name="bgColor">BG color.</param>
		public void SetBGColor(Color bgColor)
		{
			impl.SetBGColor(bgColor);
		}

		/// <summary>
		/// Releases all resource used by the <see cref="MJM.WebView"/> object.
		/// </summary>
		/// <description>Call <see cref="Dispose"/> when you are finished using the <see cref="MJM.WebView"/>. The
		/// <see cref="Dispose"/> method leaves the <see cref="MJM.WebView"/> in an unusable state. After calling
		/// <see cref="Dispose"/>, you must release all references to the <see cref="MJM.WebView"/> so the garbage collector
		/// can reclaim the memory that the <see cref="MJM.WebView"/> was occupying.</description>
		public virtual void Dispose()
		{
			// The null check makes repeated calls do nothing. The first call unregisters the
			// instance, releases its plugin and clears the reference.
			if (impl != null)
			{
				instances.Remove(this);
				impl.Dispose();
				impl = null;
				// Once the plugin is released, the finalizer has nothing left to do, so it is
				// suppressed.
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="MJM.WebView"/> class.
		/// </summary>
		~WebView()
		{
			// The static registry keeps every registered instance reachable. This therefore only
			// runs for an instance that never reached instances.Add, for example when the plugin
			// threw inside a constructor.
			Dispose();
		}

		/// <summary>
		/// Raises the GU for not supported platform event.
		/// </summary>
		public static void OnGUIForNotSupportedPlatform()
		{
		}
		
		/// <summary>
		/// The instances.
		/// </summary>
		private static List<WebView> instances = new List<WebView>();
	}
}
