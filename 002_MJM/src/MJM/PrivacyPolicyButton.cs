/*
 * Bottom-bar button with the PrivacyPolicy icon; the push listener added here only plays the
 * second system button sound across scene changes.
 */
using AEWidget;

namespace MJM
{
    internal class PrivacyPolicyButton : BottomBarButtonBase<PrivacyPolicyButton>
    {
        public PrivacyPolicyButton()
            : base("プライバシーポリシー", IconType.PrivacyPolicy)
        {
            this.OnPush.AddEventListener((object sender) =>
            {
                SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
            });
        }
    }
}
