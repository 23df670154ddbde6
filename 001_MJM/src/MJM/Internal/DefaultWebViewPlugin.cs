/*
 * Stands in for a real web view on platforms without native support. Every action is an empty
 * method, and every query returns a fixed neutral answer: false for state checks and an empty
 * string for text. The class holds no state, so any order of calls is accepted, including calls
 * after Dispose. WebView picks it whenever the platform is not Android, and WebViewDebugWindow
 * always uses it.
 */
using UnityEngine;

namespace MJM.Internal
{
	/// <summary>
	/// Default web view plugin.
	/// Used on unsupported platform.
	/// </summary>
	class DefaultWebViewPlugin : IWebViewPlugin
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MJM.Internal.DefaultWebViewPlugin"/> class.
		/// </summary>
		public DefaultWebViewPlugin()
		{
		}
		
		/// <summary>
		/// Loads the requset.
		/// </summary>
		/// <param name="url">URL.</param>
		public void LoadRequest(string url)
		{
		}

		/// <summary>
		/// Loads the requset local.
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="ext">ext</param>
		/// <param name="path">path</param>
		public void LoadRequestLocal(string name, string ext, string path)
		{
		}

		/// <summary>
		/// Requests the load HTML string.
		/// </summary>
		/// <param name="htmlString">HTML string.</param>
		/// <param name="baseURL">Base URL.</param>
		public void LoadHTMLString(string htmlString, string baseURL)
		{
		}

		/// <summary>
		/// Opens the view.
		/// </summary>
		/// <param name="rect">Rect.</param>
		public void OpenView(Rect rect)
		{
		} 

		/// <summary>
		/// Closes the view.
		/// </summary>
		public void CloseView()
		{
		}

		/// <summary>
		/// Determines whether this instance is loading.
		/// </summary>
		/// <returns><c>true</c> if this instance is loading; otherwise, <c>false</c>.</returns>
		public bool IsLoading()
		{
			// Always false, so code that waits for a page load stops waiting at once.
			return false;
		}

		/// <summary>
		/// Determines whether this instance can go back.
		/// </summary>
		/// <returns><c>true</c> if this instance can go back; otherwise, <c>false</c>.</returns>
		public bool CanGoBack()
		{
			// Nothing is ever loaded, so there is no history to go back through.
			return false;
		}

		/// <summary>
		/// Determines whether this instance can go forward.
		/// </summary>
		/// <returns><c>true</c> if this instance can go forward; otherwise, <c>false</c>.</returns>
		public bool CanGoForward()
		{
			// Always false for the same reason as CanGoBack, so GoForward has nothing to do
			// either.
			return false;
		}

		/// <summary>
		/// Go back.
		/// </summary>
		public void GoBack()
		{
		}

		/// <summary>
		/// Go forward.
		/// </summary>
		public void GoForward()
		{
		}

		/// <summary>
		/// Reload this instance.
		/// </summary>
		public void Reload()
		{
		}

		/// <summary>
		/// Remove the cache.
		/// </summary>
		public void RemoveCache()
		{
		}

		/// <summary>
		/// Show or hide the view.
		/// </summary>
		/// <param name="isHidden">If set to <c>true</c> is hidden.</param>
		public void SetHidden(bool isHidden)
		{
		}

		/// <summary>
		/// Gets URL of the current.
		/// </summary>
		/// <returns>URL of current.</returns>
		public string GetCurrentURL()
		{
			// Returns an empty string rather than null, so the result can be used as a string
			// without a null check.
			return string.Empty;
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <returns>The message.</returns>
		public string GetMessage()
		{
			// Also empty rather than null, for the same reason as GetCurrentURL.
			return string.Empty;
		}

		/// <summary>
		/// Request evaluates the java script.
		/// </summary>
		/// <param name="jsText">Java Script text.</param>
		public void RequestEvalJavaScript(string jsText)
		{
		}

		/// <summary>
		/// The end of Evaluate Java Script.
		/// </summary>
		/// <value><c>true</c> if is evaluation java script; otherwise, <c>false</c>.</value>
		public bool IsFinishEvalJavaScript
		{
			// Reports evaluation as already finished, so a caller polling this after
			// RequestEvalJavaScript stops at once instead of waiting.
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is waiting evaluate java script.
		/// </summary>
		/// <value><c>true</c> if this instance is waiting evaluate java script; otherwise, <c>false</c>.</value>
		public bool IsWaitingEvalJavaScript
		{
			// Never waiting, which matches IsFinishEvalJavaScript always being true.
			get { return false; }
		}

		/// <summary>
		/// Result of Evaluate Java Script.
		/// </summary>
		/// <value>The evaluation java script result.</value>
		public string EvalJavaScriptResult
		{
			// No script ever runs, so the result is always empty.
			get { return string.Empty; }
		}

		/// <summary>
		/// Sets the BG color.
		/// </summary>
		/// <param name="bgColor">BG color.</param>
		public void SetBGColor(Color bgColor)
		{
		}

		/// <summary>
		/// Raises the receive plugin message event.
		/// </summary>
		/// <param name="message">Message.</param>
		public void OnReceivePluginMessage(System.Collections.Hashtable message)
		{
		}
		
		/// <summary>
		/// Releases all resource used by the <see cref="DefaultWebViewPlugin"/> object.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
