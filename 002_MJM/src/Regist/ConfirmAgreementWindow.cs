/*
 * Shows the agreement window with agree and disagree buttons. When the file set contains the
 * BUTTON_KIYAKU composition, it also shows a terms button that opens the license page in a
 * WebViewWithSkin. Each button plays its own sound on push. Agree and disagree raise
 * OnAgreeButtonPush or OnDisagreeButtonPush only after their push animation ends, passing this
 * window as sender. Dispose releases the buttons and any open web view, then destroys the window
 * player.
 */
using System;
using MJM.Avatar;
using AEU = DraveBex;
using Login;

using UnityEngine;

using MJM;

namespace Regist
{
	class ConfirmAgreementWindow : IDisposable
	{
        DraveBex.AEPlayer windowAuthPlayer;

        AEWidget.LoopPushMarkerButton   agreeButton;        // 同意
        AEWidget.LoopPushMarkerButton   disagreeButton;     // 拒否
        AEWidget.LoopPushMarkerButton   policyButton;       // 規約

		WebViewWithSkin	webView;


        /// <summary>
        /// 「同意」ボタンが押されると呼ばれる
        /// </summary>
        public AEWidget.EventHandlerObject OnAgreeButtonPush = new AEWidget.EventHandlerObject();


        /// <summary>
        /// 「拒否」ボタンが押されると呼ばれる
        /// </summary>
        public AEWidget.EventHandlerObject OnDisagreeButtonPush = new AEWidget.EventHandlerObject();


		/// <summary>
		/// 認証ウィンドウを作成する
		/// </summary>
		public ConfirmAgreementWindow()
        {
            windowAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.REGIST.CompList.WINDOW_AGREEMENT,
                                                RegistAEManager.Instance.RegistAeFileSet,
                                                RegistAEManager.Instance.UserScreenManager);
            windowAuthPlayer.wrapMode = AEU.WrapMode.Loop;
            windowAuthPlayer.priority = 1;  // キャラクターセレクターより手前
            windowAuthPlayer.Play();

            // 「同意」ボタン
            agreeButton = new AEWidget.LoopPushMarkerButton(RegistAEManager.Instance.RegistAeFileSet, DraveBex.FileSets.MENU.REGIST.CompList.BUTTON_AGREE, 2,
                                RegistAEManager.Instance.UserScreenManager);
            // The event is raised when the push animation ends rather than at touch time, so
            // listeners run after the button has finished animating.
            agreeButton.OnPushAnimEnded.AddOnceEventListener(
                (sender) =>
                {
                    this.OnAgreeButtonPush.Exec(this);
                }
            );
			agreeButton.OnPush.AddEventListener( ( sender ) =>
				{
					SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_TOUCH_DECIDE );
				}
			);
            DraveBex.AEFunctions.SnapToAELayer(windowAuthPlayer, "BUTTON_AGREE__POS", agreeButton.transform);

            // 「拒否」ボタン
            disagreeButton = new AEWidget.LoopPushMarkerButton(RegistAEManager.Instance.RegistAeFileSet, DraveBex.FileSets.MENU.REGIST.CompList.BUTTON_DISAGREE, 2,
                    RegistAEManager.Instance.UserScreenManager);
            disagreeButton.OnPushAnimEnded.AddOnceEventListener(
                (sender) =>
                {
                    this.OnDisagreeButtonPush.Exec(this);
                }
            );
			// Disagree uses a different sound effect from the agree button's.
			disagreeButton.OnPush.AddEventListener( ( sender ) =>
			{
				SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE1 );
			}
			);
            DraveBex.AEFunctions.SnapToAELayer(windowAuthPlayer, "BUTTON_DISAGREE__POS", disagreeButton.transform);

            // 「規約」ボタン
			if ( RegistAEManager.Instance.RegistAeFileSet.Contain( DraveBex.FileSets.MENU.REGIST.CompList.BUTTON_KIYAKU ) )
			{
				// This runs only when the file set contains BUTTON_KIYAKU. Otherwise policyButton
				// stays null and the DOUI_TXT text layer keeps its text.
				policyButton = new AEWidget.LoopPushMarkerButton(RegistAEManager.Instance.RegistAeFileSet, DraveBex.FileSets.MENU.REGIST.CompList.BUTTON_KIYAKU, 2,
						RegistAEManager.Instance.UserScreenManager);
				// This uses AddEventListener rather than the once variant, so the terms page can
				// be opened again. Any previous web view is disposed first, so at most one exists.
				policyButton.OnPushAnimEnded.AddEventListener(
					(sender) =>
					{
						if (webView != null)
						{
							webView.Dispose();
							webView = null;
						}

						webView = new WebViewWithSkin( LicenseAgreementSequence.LICENSE_PAGE_URL, true );
					}
				);
				policyButton.OnPush.AddEventListener((sender) =>
				{
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
				}
				);
				DraveBex.AEFunctions.SnapToAELayer( windowAuthPlayer, "BUTTON_KIYAKU__POS", policyButton.transform );

				AEWidget.Footage.FontFootage footage = windowAuthPlayer.FindTextLayer( "DOUI_TXT" );
				// The DOUI_TXT text is cleared only when the terms button is present.
				footage.Text = string.Empty;
			}
        }

        /// <summary>
        /// Each member is nulled after release, so a second call skips work already done. The web
        /// view is released before the window player.
        /// </summary>
        public void Dispose()
        {
			if (agreeButton != null)
			{
				agreeButton.Dispose();
				agreeButton = null;
			}

			if ( disagreeButton != null )
			{
				disagreeButton.Dispose();
				disagreeButton = null;
			}

			if (policyButton != null)
			{
				policyButton.Dispose();
				policyButton = null;
			}


			if ( webView != null )
			{
				webView.Dispose();
				webView = null;
			}
            
            if (windowAuthPlayer != null)
            {
                DraveBex.AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
                windowAuthPlayer = null;
				// Called only when the window player was still present, that is, on the first call
				// that releases it.
				System.GC.SuppressFinalize(this);
            }
		}
	}
}
