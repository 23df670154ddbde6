/*
 * Adapts the settings bottom-bar button into a menu button whose destination is a settings menu
 * built once per instance.
 */
using MJM;
using MJM.OfficialInfo;
using Sequence = MJM.Sequence;

namespace Menu
{
	internal class MenuSettingButton : Internal.MenuButton
	{
		private SettingButton settingButton;
		private Sequence.SequenceBase<MenuSequenceManager> dest;

		public MenuSettingButton(MenuSequenceManager manager)
			: base(null, manager)
		{
			this.dest = SettingMenu.Create(Manager);
			this.settingButton = new SettingButton();
		}

		public override Sequence.SequenceBase<MenuSequenceManager> Destination
		{
			get
			{
				return this.dest;
			}
		}

		public override AEWidget.EventHandlerObject OnPush
		{
			get
			{
				// Navigation waits for the push animation to end, not for the push itself.
				return this.settingButton.OnPushAnimEnded;
			}
		}

		public override void Dispose()
		{
			// Only the wrapped button is disposed here.
			this.settingButton.Dispose();
		}
	}
}
