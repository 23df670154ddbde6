/*
 * Bottom-bar shop button that adds a listener to its own push event, so a system button sound
 * effect plays on each push.
 */
using AEW = AEWidget;
using MJM.Sequence;

namespace Menu.Internal
{
    class ShopButton : MJM.BottomBarButtonBase<ShopButton>
    {
        public ShopButton()
            : base("ショップ", IconType.Shop)
        {
            base.OnPush.AddEventListener(sender =>
            {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0, null);
            });
        }
    }
}
