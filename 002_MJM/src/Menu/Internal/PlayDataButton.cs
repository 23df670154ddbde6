/*
 * A bottom-bar button with the record icon that plays the type-2 system button sound on every
 * push.
 */
using Sound;

namespace Menu.Internal
{
	internal class PlayDataButton : MJM.BottomBarButtonBase<PlayDataButton>
	{
		private bool isDisposed;

		public PlayDataButton()
			: base("プレイデータ", IconType.Record)
		{
			this.OnPush.AddEventListener((object sender) =>
			{
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
			});
		}

		public override void Dispose()
		{
			// Guards against disposing the base twice.
			if (!this.isDisposed)
			{
				this.isDisposed = true;

				base.Dispose();
			}
		}
	}
}
