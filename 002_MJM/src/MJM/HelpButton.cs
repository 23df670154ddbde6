/*
 * A bottom-bar help button labeled ヘルプ with the help icon in the center layout, which plays a
 * system button sound on each accepted push.
 */
namespace MJM
{

	/// <summary>
	/// ヘルプボタン
	/// </summary>
	public class HelpButton : BottomBarButtonBase<HelpButton>
	{

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HelpButton()
		: base("ヘルプ", BottomBarButtonBase<HelpButton>.IconType.Help)
		{
            OnPush.AddEventListener(sender =>                       SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0.0f, null));
        }
	}
}
