/*
 * Shows play data as a menu sequence in an in-app web view, or opens the same path in an external
 * browser. The URL is the application server address plus a path that carries the app version as a
 * query. The web view opens on entry and the page finishes once the view is disposed. The page
 * then returns to the sequence it was given.
 */
using AEWidget;
using MJM;
using MJM.Network;
using Sequence = MJM.Sequence;
using MJM.OfficialInfo;
using System.Collections.Specialized;

namespace Menu
{
	internal class PlayDataWindowPage : Sequence.SequenceBase<MenuSequenceManager>
	{
		private Sequence.SequenceBase<MenuSequenceManager> prevSeq;

		private WebViewWithSkin webView = null;

		private PlayDataWindowPage(Sequence.SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(parent)
		{
			this.prevSeq = prev;
		}

		public static void OpenBrowser()
		{
			NetworkSessionManager.SessionData sessionData = NetworkSessionManager.sessionData;
			if (sessionData != null)
			{
				NetworkUtil.OpenAPIWithBrowser(makeURI(sessionData));
			}
		}

		public override Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return this.prevSeq;
		}

		public override bool IsFinish()
		{
			// With no web view, either before entry or after exit, the page counts as finished.
			if (this.webView == null)
			{
				return true;
			}

			return this.webView.IsDisposed;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			string baseAddress = Settings.ApplicationServerURL;

			// With no session, makeURI returns empty, so the view opens the bare server address.
			this.webView = new WebViewWithSkin(baseAddress + makeURI(NetworkSessionManager.sessionData),
				maskBack: true);
		}

		public override void OnExit()
		{
			if (this.webView != null)
			{
				this.webView.Dispose();
				this.webView = null;
			}

			base.OnExit();
		}

		public static Sequence.SequenceBase<MenuSequenceManager> Create(Sequence.SequenceBase<MenuSequenceManager> prev,
			MenuSequenceManager parent)
		{
			// The page is wrapped twice, and the reload decorator is the outermost.
			return new ReloadButtonDecorator<MenuSequenceManager>(new OfficialInfoButtonDecorator<MenuSequenceManager>(
			new PlayDataWindowPage(prev, parent), parent), parent.playerInfoWindow, parent);
		}

		private const string uriPath = "playdata_view/index";

		private static string makeURI(NetworkSessionManager.SessionData sessionData)
		{
			if (sessionData != null)
			{
				NameValueCollection queries = new NameValueCollection();

				queries.Add("ver", PrjConfig.AppVersion ?? string.Empty);

				var queryParam = MJM.Network.Internal.HttpPostUtil.EncodeHttpPostQuery(queries);

				return string.Format("{0}?{1}", PlayDataWindowPage.uriPath, queryParam);
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
