/*
 * Bottom bar back button. It falls back to the label "戻る" when given null or empty text, plays an
 * SE on push, and registers with BackButtonEventManager on construction. An Android back press
 * runs the same handler as finishing the push animation, and Dispose unregisters the button.
 */
using UnityEngine;
using MJM.SystemUI.Android;

namespace MJM {
	/// <summary>
	/// 戻るボタン
	/// </summary>
	public class BackButton : BottomBarButtonBase<BackButton>, IAndroidBackButton {
		public BackButton(string text) : base(string.IsNullOrEmpty(text) ? "戻る" : text, IconType.ArrowLeft) {
			OnPush.AddEventListener((sender) => global::SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2));
			BackButtonEventManager.getInstance().pushButton(this);
		}

		public BackButton() : this(null) { }

		#region BackButtonEventManager用処理

		public void onAndroidBackButtonPush() {
			OnPushAnimEnded.Exec(this);
		}

		public override void Dispose() {
			base.Dispose();
			// Runs after base disposal, removing this instance from the manager's stack.
			BackButtonEventManager.getInstance().popMatchButton(this);
		}

		#endregion
	}
}
