/*
 * Builds the login panel from the login file set as a paused panel player plus one push button
 * snapped to a position layer. With no ID, the panel background and ID text are hidden and a
 * new-account button is placed. With an ID, the label matching the account type is shown, the ID
 * is drawn in a bitmap font, and a login button is placed. Callers subscribe to the button through
 * the two event properties and must Dispose the panel to release both the button and the player.
 */
using System;
using DraveBex;
using UnityEngine;
using DraveBex.FileSets.MENU;
using BribeVex;
using Regist;
using MJM;

namespace Login
{
	/// <summary>
	/// 連続ログイン時のログインパネル表示・処理
	/// </summary>
	internal class MiniLoginPanel :
		IDisposable
	{
		AEPlayer player;
		AEWidget.LoopPushMarkerButton button;

		MiniLoginPanel(string id, AccountData.AccountType accountType, AEAuthScreenManager manager)
		{
			player = AEItemCreator.CreateAEPlayar(LOGIN.CompList.LOGIN_PANEL, LOGIN.FileSet, manager);
			player.priority = 1;
			player.Pause();

			// コンポジション上のテキスト非表示化
			var mjmLayer = AEFunctions.FindLayer(player, "MJM_ID__POS");
			var dorbetor = AEFunctions.FindLayer(player, "DORBETOR_ID__POS");
			// Both ID labels start hidden, so at most one of them is turned on below.
			mjmLayer.videoActive = false;
			dorbetor.videoActive = false;

			if (string.IsNullOrEmpty(id))
			{
				// ID無しは背景・文字列非表示
				player.composition.FindLayerByName("LOGINPANEL").videoActive = false;
				player.composition.FindLayerByName("ID__TEXT").videoActive = false;

				// 新規アカウントボタン
				button = new AEWidget.LoopPushMarkerButton(LOGIN.FileSet, LOGIN.CompList.BUTTON_NEW, 4, manager);
				AEFunctions.SnapToAELayer(player, "BUTTON_TITLENEW__POS", button.transform);
			}
			else
			{
				// ID有り
				switch (accountType) {
				// Any unlisted account type falls back to the MJM_ID label.
				default:
				case AccountData.AccountType.MJM_ID:
					mjmLayer.videoActive = true;
					break;
				case AccountData.AccountType.DORBETOR_ID:
					dorbetor.videoActive = true;
					break;
				}
				var idText = player.FindTextLayer("ID__TEXT");
				idText.BitmapFont = MJM.Font.BitmapFont.DF_CHUHUTOMARU;
				idText.Text = id;

				// ログインボタン
				button = new AEWidget.LoopPushMarkerButton(LOGIN.FileSet, LOGIN.CompList.BUTTON_TITLELOGIN, 4, manager);
				AEFunctions.SnapToAELayer(player, "BUTTON_TITLELOGIN__POS", button.transform);
			}
		}


		public AEWidget.EventHandlerObject OnButtonPush
		{ get{ return button.OnPush; } }

		public AEWidget.EventHandlerObject OnButtonPushAnimEnded
		{ get{ return button.OnPushAnimEnded; } }


		public static MiniLoginPanel Create(AEAuthScreenManager manager)
		{
			// A null ID selects the new-account layout, so the account type passed here has no
			// effect.
			return new MiniLoginPanel(null, AccountData.AccountType.MJM_ID, manager);
		}


		public static MiniLoginPanel CreateWithLoginID(string id, AccountData.AccountType accountType, AEAuthScreenManager manager)
		{
			return new MiniLoginPanel(id, accountType, manager);
		}


		public void Dispose()
		{
			// The null checks and resets let Dispose be called more than once without disposing
			// anything twice.
			if (button != null) {
				button.Dispose();
				button = null;
			}

			if (player != null) {
				player.Dispose();
				player = null;
			}
		}

	}
}
