/*
 * Bottom-bar cache clear button; the push listener added here only plays the second system button
 * sound, carried across scene changes.
 */
using AEWidget;

namespace MJM
{
    public class CacheClearButton : BottomBarButtonBase<CacheClearButton>
    {
        public CacheClearButton()
            : base("キャッシュクリア", IconType.CacheClear)
        {
            this.OnPush.AddEventListener((object sender) =>
            {
                SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
            });
        }
    }
}
