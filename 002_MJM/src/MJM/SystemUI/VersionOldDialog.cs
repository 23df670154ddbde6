/*
 * Dialog with OK and Cancel for an outdated app version. OK opens the configured download URL in a
 * browser, and Cancel adds nothing beyond the base dialog's handling.
 */
using UnityEngine;

using AEWidget;
using MJM;
using MJM.Network;

namespace MJM.SystemUI {
	/// <summary>
	/// バージョンが古いとき用のダイアログ
	/// </summary>
	class VersionOldDialog : MessageDialog {

		public VersionOldDialog(string message) : base(message, new ButtonType[] { ButtonType.OK, ButtonType.Cancel }) {
			OnPush.AddEventListener(delegate (ButtonType btn) {
				if(btn == ButtonType.OK) {
					NetworkUtil.OpenBrowser(PrjConfig.AppDownloadURL);	// ブラウザを開く
				}
			});
		}
	}
}
