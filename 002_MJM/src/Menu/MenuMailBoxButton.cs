/*
 * Connects the menu's mailbox button to a page that shows the mailbox in an in-app web view, or
 * opens it in an external browser where web views are not supported. MenuMailBoxButton owns a
 * MailBoxButton and exposes its push-animation-end event for navigation. MailBoxWindowPage creates
 * the web view on entry, finishes once the view is gone, then returns to the previous sequence and
 * resets the mailbox notification on exit.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Menu.Internal;
using MJM;
using MJM.Network;
using MJM.Network.Internal;
using MJM.OfficialInfo;
using MJM.Sequence;
using UnityEngine;

namespace Menu {
	internal class MenuMailBoxButton : MenuButton {
		public MenuMailBoxButton( SequenceBase<MenuSequenceManager> prevSeq, MenuSequenceManager manager )
			: base( null, manager )
		{
			dest = MailBoxWindowPage.Create(prevSeq,manager);
			mailBoxButton = new MailBoxButton();
			if( !WebView.IsWebViewSupported ) {
				mailBoxButton.OnPush.AddEventListener(delegate( object sender ) {
					MailBoxWindowPage.OpenBrowser();
				});
			}
		}

		public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
			get { return dest; }
		}

		public override void Dispose() {
			mailBoxButton.Dispose();
		}

		/// <summary>
		/// Without web view support this returns an event object that nothing in this class raises,
		/// so the menu does not navigate to the page; the browser listener in the constructor
		/// handles the push instead.
		/// </summary>
		public override AEWidget.EventHandlerObject OnPush {
			get {
				return WebView.IsWebViewSupported?
					mailBoxButton.OnPushAnimEnded:
					onPushDummy;
			}
		}

		private SequenceBase<MenuSequenceManager> dest;
		private MailBoxButton mailBoxButton;
		private AEWidget.EventHandlerObject onPushDummy = new AEWidget.EventHandlerObject();
	}

	internal class MailBoxWindowPage : SequenceBase<MenuSequenceManager> {
		private MailBoxWindowPage( SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent )
			: base( parent )
		{
			prevSeq = prev;
		}

		public static void OpenBrowser() {
			var sessionData = NetworkSessionManager.sessionData;
			if ( sessionData != null ) {
				NetworkUtil.OpenAPIWithBrowser( makeURI(sessionData) );
			}
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence() {
			return prevSeq;
		}

		/// <summary>
		/// The page ends when the web view is absent or already disposed, after which
		/// CreateNextSequence hands control back to the previous sequence.
		/// </summary>
		public override bool IsFinish() {
			return webView == null || webView.IsDisposed;
		}

		public override void OnEntry() {
			base.OnEntry();
			webView = new WebViewWithSkin( Settings.ApplicationServerURL + makeURI(NetworkSessionManager.sessionData), true );
		}

		public override void OnExit() {
			if( webView != null ) {
				webView.Dispose();
				webView = null;
				MailBoxButton.ResetNotification();
			}
			base.OnExit();
		}

		public static SequenceBase<MenuSequenceManager> Create( SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent ) {
			// The page is wrapped in an official-info decorator, then in a reload decorator; the
			// private constructor makes this the only way to build it.
			return new ReloadButtonDecorator<MenuSequenceManager>(
				new OfficialInfoButtonDecorator<MenuSequenceManager>(new MailBoxWindowPage( prev, parent ), parent),
				parent.playerInfoWindow,parent);
		}

		private static String makeURI(NetworkSessionManager.SessionData sessionData) {
			// Without a session the result is empty, so OnEntry opens the bare server URL; with
			// one it yields API_PATH, a question mark and the encoded ver, page and hbs
			// parameters.
			if ( sessionData != null ) {
				var parament = new System.Collections.Specialized.NameValueCollection() {
					{ "ver",PrjConfig.AppVersion ?? String.Empty },
					{ "page","0" },
					{ "hbs","1" },
				};
				var query = HttpPostUtil.EncodeHttpPostQuery( parament );
				return String.Format("{0}?{1}", API_PATH, query);
			}
			return String.Empty;
		}

		private SequenceBase<MenuSequenceManager> prevSeq;
		private WebViewWithSkin webView;
		private const String API_PATH = "mydata_view/mailBox";
	}
}
