/*
 * Bottom-bar button with the label above and the item icon, which plays a system button sound each
 * time it is pushed.
 */
using MJM;
using AEWidget;
using Sound;

namespace Menu.Internal
{
	class MyItemButton : MJM.BottomBarButtonBase<MyItemButton>
	{
		public MyItemButton ()
			: base ("MYアイテム", IconType.Item)
		{
			this.OnPush.AddEventListener (
				(object sender) =>
				{
					SoundManager.requestSystemSE (SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				});
		}

	}
}
