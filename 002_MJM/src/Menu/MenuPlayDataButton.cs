/*
 * Adapts a play-data bottom-bar button into a menu button whose destination is the play-data page.
 * With web view support, OnPush fires when the push animation ends; otherwise a push opens the
 * page in an external browser.
 */
using AEWidget;
using MJM;
using MJM.Network;
using Sequence = MJM.Sequence;
using MJM.OfficialInfo;

namespace Menu
{
	internal class MenuPlayDataButton : Internal.MenuButton
	{
		private readonly EventHandlerObject onPushDummy = new EventHandlerObject();

		private Internal.PlayDataButton playDataButton;
		private Sequence.SequenceBase<MenuSequenceManager> dest;

		public MenuPlayDataButton(Sequence.SequenceBase<MenuSequenceManager> prevSeq, MenuSequenceManager manager)
			: base(null, manager)
		{
			this.dest = PlayDataWindowPage.Create(prevSeq, manager);

			this.playDataButton = new Internal.PlayDataButton();
			// Without web view support, the push itself opens the browser.
			if (!WebView.IsWebViewSupported)
			{
				this.playDataButton.OnPush.AddEventListener((object sender) =>
				{
					PlayDataWindowPage.OpenBrowser();
				});
			}
		}

		public override Sequence.SequenceBase<MenuSequenceManager> Destination
		{
			get
			{
				return this.dest;
			}
		}

		public override void Dispose()
		{
			this.playDataButton.Dispose();
		}

		public override EventHandlerObject OnPush
		{
			get
			{
				if (WebView.IsWebViewSupported)
				{
					return this.playDataButton.OnPushAnimEnded;
				}
				else
				{
					// This class never raises this handler object, so the menu never navigates to
					// Destination.
					return this.onPushDummy;
				}
			}
		}
	}
}
