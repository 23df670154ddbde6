/*
 * Bottom-bar button with the IDInput icon; the push listener added here plays the third system
 * button sound across scene changes.
 */
using AEWidget;

namespace MJM
{
    internal class IDInputButton : BottomBarButtonBase<IDInputButton>
    {
        public IDInputButton()
            : base("ID入力", IconType.IDInput)
        {
            this.OnPush.AddEventListener((object sender) =>
            {
                SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
            });
        }
    }
}
