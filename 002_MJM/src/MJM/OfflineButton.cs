/*
 * Bottom-bar button with the Offline icon; the push listener added here only plays the third
 * system button sound across scene changes.
 */
using AEWidget;

namespace MJM
{
    internal class OfflineButton : BottomBarButtonBase<OfflineButton>
    {
        public OfflineButton()
            : base("オフラインモード", IconType.Offline)
        {
            this.OnPush.AddEventListener((object sender) =>
            {
                SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
            });
        }
    }
}
