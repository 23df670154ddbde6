/*
 * Shows the beginner guide page from the application server. It opens either in an in-app web view
 * owned by this sequence or, through OpenBrowser, in the external browser. The sequence ends once
 * the web view is disposed, and then returns to the sequence it was given.
 */
using System;
using System.Collections.Specialized;
using MJM;
using MJM.Network;
using MJM.OfficialInfo;
using MJM.Network.Internal;
using MJM.Sequence;
using MJM.SystemUI;


namespace Menu
{
	internal class GuideWindowPage : SequenceBase<MenuSequenceManager>
	{
		private SequenceBase<MenuSequenceManager> next;
		private MJM.WebViewWithSkin webView;

		public GuideWindowPage(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(parent)
		{
			// The previous sequence is stored as the next one, so closing the guide goes back to
			// it.
			this.next = prev;
		}

		public static void OpenBrowser()
		{
			var sessionData = NetworkSessionManager.sessionData;
			if (sessionData != null)
			{
				NetworkUtil.OpenAPIWithBrowser(makeURI(sessionData));
			}
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return this.next;
		}

		public override bool IsFinish()
		{
			if (this.webView == null) return true;

			// Finishes once the web view has been disposed; a null web view also counts as
			// finished.
			return this.webView.IsDisposed;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			var url = Settings.ApplicationServerURL + GuideWindowPage.makeURI( NetworkSessionManager.sessionData );
			this.webView = new WebViewWithSkin( url , maskBack:true );
		}

		public override void OnExit()
		{
			base.OnExit();

			if (this.webView != null)
			{
				this.webView.Dispose();
				this.webView = null;
			}
		}

		public static SequenceBase<MenuSequenceManager> Create(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			var self = new GuideWindowPage(prev,parent);
			SequenceBase<MenuSequenceManager> sequence = new OfficialInfoButtonDecorator<MenuSequenceManager>(self, parent);

			return sequence;
		}

		/// <summary>
		/// Returns a relative path with the app version as an encoded ver query, in the form
		/// beginner_guide/index?ver=&lt;encoded version&gt;. A missing version becomes an empty
		/// value, and a null session gives an empty string.
		/// </summary>
		private static string makeURI ( NetworkSessionManager.SessionData sessionData )
		{
			if (sessionData != null)
			{
				NameValueCollection formValue = new NameValueCollection { { "ver" , PrjConfig.AppVersion ?? String.Empty } };

				// クエリを生成
				string query = HttpPostUtil.EncodeHttpPostQuery(formValue);

				return string.Format("{0}?{1}", "beginner_guide/index", query);
			}

			return String.Empty;
		}
	}
}
