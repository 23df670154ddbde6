/*
 * Shows the event information page in an in-app web view, then returns to the sequence it was
 * opened from. Create wraps the instance in OfficialInfoButtonDecorator. OnEntry builds the full
 * URL from Settings.ApplicationServerURL and makeURI, IsFinish waits for the web view to be
 * disposed, and OnExit disposes it. OpenBrowser sends the same relative path to
 * NetworkUtil.OpenAPIWithBrowser instead of a web view.
 */
using DLFileList;
using UnityEngine;
using MJM.Sequence;
using MJM.Network;
using MJM.Event;
using DraveBex;
using MJM;
using MJM.SystemUI;
using MJM.Banner;
using MJM.Casino;


namespace Login
{
	/// <summary>
	/// イベント情報WindowのWebViewを開くSequence
	/// </summary>
	class EventInfoWindowPageSequence : SequenceBase<LoginSequenceManager>
	{
		private SequenceBase<LoginSequenceManager> next;
		private WebViewWithSkin webView;

		private static readonly string EventInfoURL = "help/event/index"; 

		private EventInfoWindowPageSequence( SequenceBase<LoginSequenceManager> prev, LoginSequenceManager parent )
			: base( parent )
		{
			// The previous sequence becomes the next one, so closing the page goes back to where
			// it was opened.
			next = prev;
		}


		public static void OpenBrowser()
		{
			NetworkUtil.OpenAPIWithBrowser( makeURI() );
		}


		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override bool IsFinish()
		{
			// With no web view there is nothing to wait for, so the sequence counts as finished.
			if( webView == null ) {
				return true;
			}
			return webView.IsDisposed;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			string url = Settings.ApplicationServerURL + makeURI();
			webView = new WebViewWithSkin( url, true/*skin表示*/ );
		}

		public override void OnExit()
		{
			base.OnExit();

			if( webView != null ) {
				webView.Dispose();
			}
		}

		//---------------------------------------------------

		public static SequenceBase<LoginSequenceManager> Create( SequenceBase<LoginSequenceManager> prev, LoginSequenceManager parent )
		{
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>( new EventInfoWindowPageSequence( prev, parent ), parent );
		}



		private static string makeURI()
		{
			string addressStr =  EventInfoURL + "?referer=" + "banner";
			// Without ready event data, the query carries only the referer parameter.
			if (EventManager.IsReady && EventManager.EventInfoList != null) {
				foreach (EventInfo eventInfo in EventManager.EventInfoList) {
					addressStr += "&event_id=" + eventInfo.ID;
					// Only the first event ID is appended. For events 12 and 15 the result is
					// "help/event/index?referer=banner&event_id=12".
					break;
				}
			}

			return addressStr;
		}
	}
}
