/*
 * Shows the account window with the given ID and password written into its text layers, and an OK
 * button snapped onto it. The OK button plays a sound on push. When its animation ends,
 * OnOKButtonDown fires with this window as sender, unless a MessageDialog is open. Closing the
 * dialog disposes it and re-enables the optional info-button switch.
 */
using System;
using MJM.Avatar;
using MJM.SystemUI;
using AEU = DraveBex;

using UnityEngine;

using MJM;

namespace Regist
{
    class ConfirmIDWindow : IDisposable
    {
        DraveBex.AEPlayer windowAuthPlayer;

        AEWidget.LoopPushMarkerButton okButton;

		/// <summary>
		/// Non-null while a message dialog is showing. onPushOKButton suppresses OnOKButtonDown
		/// during that time.
		/// </summary>
		MessageDialog dialog;


        // イベントハンドラー
        public AEWidget.EventHandlerObject OnOKButtonDown = new AEWidget.EventHandlerObject();



		/// <summary>
		/// Optional and may be null, in which case closeDialog skips re-enabling it.
		/// </summary>
		MJM.OfficialInfo.IInfoButtonEnableSwitch infoButtonSW;


        public ConfirmIDWindow(string mjmID, string password,
				bool disableCameraButton = false, 
				MJM.OfficialInfo.IInfoButtonEnableSwitch infoButtonSwitch = null )
        {
            windowAuthPlayer = AEU.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.REGIST.CompList.WINDOW_ACCOUNT,
                                                RegistAEManager.Instance.RegistAeFileSet,
                                                RegistAEManager.Instance.UserScreenManager);
            windowAuthPlayer.wrapMode = AEU.WrapMode.Loop;
            windowAuthPlayer.priority = 1;  // スピーチバブルより手前
            windowAuthPlayer.Play();

			infoButtonSW = infoButtonSwitch;

            AEWidget.Footage.FontFootage footage = windowAuthPlayer.FindTextLayer("ACCOUNT_ID__TEXT");
            // The ID and password strings are written to the text layers exactly as passed.
            footage.Text = mjmID;
            footage = windowAuthPlayer.FindTextLayer("ACCOUNT_PASSWORD__TEXT");
            footage.Text = password;

            okButton = new AEWidget.LoopPushMarkerButton(RegistAEManager.Instance.RegistAeFileSet, DraveBex.FileSets.MENU.REGIST.CompList.BUTTON_ACNT_OK, 2,
                    RegistAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(windowAuthPlayer, "BUTTON_ACNT_OK__POS", okButton.transform);
            okButton.OnPush.AddEventListener(
                (sender) =>
                {
					SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_TOUCH_DECIDE );
                }
            );
			// Unlike the once listeners in the other windows, this one fires on every completed
			// push, so OnOKButtonDown can be raised repeatedly.
			okButton.OnPushAnimEnded.AddEventListener((sender) =>
			{
				onPushOKButton();
			});
        }


		private void onPushOKButton()
		{
			if (dialog == null)
			{
				OnOKButtonDown.Exec(this);
			}
		}

		private void openDialog( string message)
		{
			dialog = new MessageDialog(message,
				MessageDialog.ButtonType.OK);
			// Pushing the dialog's OK button closes it through closeDialog.
			dialog.OnPush.AddOnceEventListener((MessageDialog.ButtonType btn) =>
			{
				closeDialog();
			});
		}

		private void closeDialog()
		{
			// Requires dialog to be non-null. It is reached from the dialog's own push handler,
			// which openDialog registers.
			dialog.Dispose();
			dialog = null;
			if (infoButtonSW != null)
			{
				infoButtonSW.IsEnable = true;
			}
		}

        /// <summary>
        /// リソース開放
        /// </summary>
        public void Dispose()
        {
            if (windowAuthPlayer != null)
            {
                windowAuthPlayer.Stop();
                AEU.AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
                windowAuthPlayer = null;
            }

			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}

			// An open dialog is released too, without touching infoButtonSW.
			if (dialog != null)
			{
				dialog.Dispose();
				dialog = null;
			}
        }
    }
}
