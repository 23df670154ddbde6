/*
 * Shows the login help page in a skinned web view and, once that view is gone, hands control back
 * to the sequence it was created from.
 */
using MJM;
using MJM.Network;
using MJM.OfficialInfo;
using MJM.Sequence;

namespace Login
{
	/// <summary>
	/// ヘルプWebページのシーケンスです。
	/// </summary>
	class HelpWindowPageSequence : SequenceBase<LoginSequenceManager>
	{
		SequenceBase<LoginSequenceManager> next;
		WebViewWithSkin webView;

		readonly string LoginHelpURI = MJM.Network.Settings.ApplicationServerURL;

		HelpWindowPageSequence(SequenceBase<LoginSequenceManager> prev, LoginSequenceManager parent)
			: base(parent)
		{
			next = prev;
		}

		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override bool IsFinish()
		{
			// Finished when the view was never made or has been disposed, including by the view
			// closing itself.
			return webView == null || webView.IsDisposed;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			webView = new WebViewWithSkin(this.LoginHelpURI, true);
		}
		public override void OnExit()
		{
			base.OnExit();
			if ( webView != null )
				webView.Dispose();
		}

		/// <summary>
		/// The constructor is private, so callers only ever get the page already wrapped in the
		/// official-info button decorator.
		/// </summary>
		public static SequenceBase<LoginSequenceManager> Create(SequenceBase<LoginSequenceManager> prev, LoginSequenceManager parent)
		{
			return new OfficialInfoButtonDecorator<LoginSequenceManager>(new HelpWindowPageSequence(prev, parent), parent);
		}
	}
}
