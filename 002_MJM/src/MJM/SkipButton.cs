/*
 * A bottom-bar skip button with no label and the icon on the right. It plays a button sound that
 * carries over scene changes on each accepted push.
 */
using UnityEngine;

namespace MJM
{
    /// <summary>
    /// スキップボタン
    /// </summary>
    public class SkipButton : BottomBarButtonBase<SkipButton>
    {
        const BottomBarButtonBase<SkipButton>.IconType iconType = IconType.Skip;

        public SkipButton()
            : base(string.Empty, BottomBarButtonBase<SkipButton>.IconType.Skip, BottomBarButtonBase<SkipButton>.Layout.RightIcon)
        {
            this.OnPush.AddEventListener(sender => SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, false, 0.0f, null));
            // Set after the base constructor has already started its first cooldown, so it governs
            // the cooldowns started by later pushes.
            this.CooldownFrame = 10; // skipは2000msec制限があるので
        }

        /// <summary>
        /// 開放
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        public void ForceSkip()
        {
        }
    }
}
