/*
 * Bottom bar close button labeled "閉じる" with a close icon, which plays an SE when pushed.
 */
using UnityEngine;

namespace MJM {
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public class CloseButton : BottomBarButtonBase<CloseButton> {
		public CloseButton() : base("閉じる", IconType.Close) {
			OnPush.AddEventListener((sender) => global::SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2));
		}
	}
}
