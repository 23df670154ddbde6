/*
 * Shows the private-match page of the application server in an in-app web view as a menu sequence,
 * then returns to the sequence it came from once the view is closed. OnEntry opens the view,
 * IsFinish reports true once the view is missing or disposed, OnExit disposes it, and
 * CreateNextSequence hands back the stored previous sequence. makeURI builds the relative path and
 * query used both here and by OpenBrowser for the external browser.
 */
#region Using Namespace
using MJM.Internal;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Internal;
using UnityEngine;
using System.Collections.Specialized;

using MJM;
using MJM.OfficialInfo;
#endregion


namespace Menu.PV
{
	internal class CreateRoomSequence : SequenceBase<MenuSequenceManager>
	{
		#region Variables
		private SequenceBase<MenuSequenceManager> prevSeq = null;
		private MJM.WebViewWithSkin webView = null;
		#endregion

		#region Methods
		/// <summary>
		/// Private so that instances only come from Create, which always wraps them in the button
		/// decorators.
		/// </summary>
		private CreateRoomSequence(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) : base(parent)
		{
			this.prevSeq = prev;
		}
		
		/// <summary>
		/// Does nothing without session data; otherwise passes only the relative path from makeURI,
		/// without the server URL prefix that OnEntry adds.
		/// </summary>
		public static void OpenBrowser()
		{
			var playData = MJM.Network.NetworkSessionManager.sessionData;
			if(playData != null) {
				NetworkUtil.OpenAPIWithBrowser(makeURI(playData));
			}
		}
		#endregion

		#region Method of SequenceBase
		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return this.prevSeq;
		}
		
		/// <summary>
		/// A missing view counts as finished, so the sequence ends instead of waiting on nothing.
		/// </summary>
		public override bool IsFinish()
		{
			if(this.webView == null)
			{
				return true;
			}
			return this.webView.IsDisposed;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// ブラウザの参照を保持する.
			this.webView = new WebViewWithSkin(MJM.Network.Settings.ApplicationServerURL + makeURI(NetworkSessionManager.sessionData), true);
		}

		public override void OnExit()
		{
			// Nulling after Dispose keeps a repeated OnExit from disposing the view twice.
			if(this.webView != null) {
				this.webView.Dispose();
				this.webView = null;
			}
			base.OnExit();
		}
		#endregion

		#region Internal
		/// <summary>
		/// With the web view supported the result is "pvmatch_view/index?" plus the encoded ver
		/// only; otherwise user_id, play_id and session_key are appended too, with a null session
		/// key sent as empty.
		/// </summary>
		private static string makeURI(MJM.Network.NetworkSessionManager.SessionData sessionData)
		{
			if(sessionData != null) {
				NameValueCollection items;				
                items = new NameValueCollection()
                {
                    {"ver", MJM.PrjConfig.AppVersion}
                };

				if(!MJM.WebView.IsWebViewSupported) {
					items.Add("user_id", sessionData.UserID.ToString());
					items.Add("play_id", sessionData.PlayID.ToString());
					items.Add("session_key", sessionData.SessionKey ?? string.Empty);
				}

				string query = HttpPostUtil.EncodeHttpPostQuery(items);
				return string.Format("{0}?{1}", "pvmatch_view/index", query);
			}
			return string.Empty;
		}

		/// <summary>
		/// The sequence is innermost, then the official-info decorator, with the reload decorator
		/// outermost using the player info window.
		/// </summary>
		public static SequenceBase<MenuSequenceManager> Create(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
            return new ReloadButtonDecorator<MenuSequenceManager>(new OfficialInfoButtonDecorator<MenuSequenceManager>(new CreateRoomSequence(prev, parent), parent), parent.playerInfoWindow, parent);
		}
		#endregion
	}
}
