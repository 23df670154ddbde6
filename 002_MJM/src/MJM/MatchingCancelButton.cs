/*
 * Bottom bar button labeled "中断" that reuses the close icon and plays an SE when pushed.
 */
using UnityEngine;

namespace MJM {
	/// <summary>
	/// 中断ボタン
	/// </summary>
	public class MatchingCancelButton : BottomBarButtonBase<MatchingCancelButton> {
		public MatchingCancelButton() : base("中断", IconType.Close) {
			OnPush.AddEventListener((sender) => global::SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2));
		}
	}
}
