/*
 * Defines the bottom-bar button that carries the settings icon.
 */
namespace MJM
{
	public class SettingButton : BottomBarButtonBase<SettingButton>
	{
		public SettingButton() : base("設定", IconType.Setting)
		{
		}
	}
}
