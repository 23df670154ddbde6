/*
 * Shows a summary of the registration data for confirmation: nickname, character type name, region
 * text and the chosen avatar image. It has one confirm button whose completed push animation
 * raises OnButtonDown with this window as sender. The nickname label is narrowed when the text is
 * wider than the authored layer. Dispose destroys the window player, the button and the avatar
 * plate.
 */
using UnityEngine;
using System;
using AEU = DraveBex;

using MJM;

namespace Regist
{
    class ConfirmRegistDataWindow : IDisposable
    {
        DraveBex.AEPlayer windowAuthPlayer;
        AEWidget.LoopPushMarkerButton button;
		MJM.Avatar.AvatarPlate avatar;


        // イベントハンドラー
        public AEWidget.EventHandlerObject OnButtonDown = new AEWidget.EventHandlerObject();

        public ConfirmRegistDataWindow( RegistData data)
        {
            // ウィンドウ作成
            windowAuthPlayer = AEU.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.REGIST.CompList.WINDOW_CHROK,
                                                RegistAEManager.Instance.RegistAeFileSet,
                                                RegistAEManager.Instance.UserScreenManager);
            windowAuthPlayer.wrapMode = AEU.WrapMode.Loop;
            windowAuthPlayer.priority = 1;  // スピーチバブルより手前
            windowAuthPlayer.Play();

            button = new AEWidget.LoopPushMarkerButton(RegistAEManager.Instance.RegistAeFileSet, DraveBex.FileSets.MENU.REGIST.CompList.BUTTON_CHROK, 2,
                    RegistAEManager.Instance.UserScreenManager);
            button.OnPushAnimEnded.AddOnceEventListener(
                (sender) =>
                {
                    OnButtonDown.Exec(this);
                }
            );
			button.OnPush.AddEventListener(
				(sender) =>
				{
					SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_TOUCH_DECIDE );
				}
			);
            DraveBex.AEFunctions.SnapToAELayer(windowAuthPlayer, "BUTTON_CHROK__POS", button.transform);

            // ニックネーム設定
            AEWidget.Footage.FontFootage ftLabel = windowAuthPlayer.FindTextLayer("NICKNAME__TEXT");
            // The width read before the text changes is the space the layer was authored to fill.
            float textWidth = ftLabel.Width;
            ftLabel.Text = data.Nickname;
            if (ftLabel.Width > textWidth)
            {
                // For example, an authored width of 200 and a nickname rendering at 250 gives
                // scaleX = 200 / 250 = 0.8. Nicknames that fit leave scaleX unchanged.
                ftLabel.Layer.scaleX = textWidth / ftLabel.Width; // 外側に延びる分だけ縮小させる
            }

            // キャラタイプ
            ftLabel = windowAuthPlayer.FindTextLayer("CHARATYPE__TEXT");
            ftLabel.Text = MJM.CharaUtil.GetCharacterTypeName(data.CharaType);

            // 地域
            ftLabel = windowAuthPlayer.FindTextLayer("REGION__TEXT");
            ftLabel.Text = MJM.RegionUtil.GetRegionStringJP(data.MyRegion);

            // ifbキャラ
            avatar = new MJM.Avatar.AvatarPlate("avatar", RegistAEManager.Instance.UserScreenManager);
            // data.SelectedData must be set before this window is built. Its ImageTexture is the
            // avatar shown at SELCHR__POS.
            avatar.AvatarTexture = data.SelectedData.ImageTexture;
            avatar.NameLabel = data.Nickname;
            // Priority 3, higher than the window player's priority 1.
            avatar.Priority = 3;
            // The anchor is set to the middle centre before the plate is snapped onto SELCHR__POS.
            AEU.AEFunctions.SetAnchorPoint(avatar.aeItem, AEU.LayoutPivot.MiddleCenter);
            AEU.AEFunctions.SnapToAELayer(windowAuthPlayer, "SELCHR__POS", avatar.transform);
        }

        /// <summary>
        /// リソース開放
        /// </summary>
        public void Dispose()
        {
            if (windowAuthPlayer != null)
            {
                AEU.AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
                windowAuthPlayer = null;
            }

			if (button != null)
			{
				button.Dispose();
				button = null;
			}

			if (avatar != null)
			{
				avatar.Dispose();
				avatar = null;
			}
        }
    }
}
