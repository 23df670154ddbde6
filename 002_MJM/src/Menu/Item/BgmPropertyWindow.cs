/*
 * Shows a BGM item's property window, plays a preview of its sound while open, and lets the player
 * equip it. The constructor builds the content, the close button and the parts for the current
 * equip mode. It then locks the system buttons, switches the player window's display mode and
 * registers the window with the item info. Pushing the equip button builds a set list, keeps it in
 * update_set_list and sends it to the server. onReceivedEquipResult then either applies the list,
 * refreshes the page, closes the window and runs the after-equip action, or shows a warning and
 * unlocks the buttons. OnDispose unregisters the window, restores the display mode and requests
 * menu BGM.
 */
using DraveBex.FileSets;
using AEWidget;
using MJM;
using MJM.Item;
using MJM.Network;
using MJM.Network.UserCustomize;
using Sound;
using System.Net;
using UnityEngine;

namespace Menu.Item
{
	public class BgmPropertyWindow : PropertyWindowBase
	{
		// 表示対象となるBGM種別
		private BgmKind m_bgm_kind;
		// 表示対象となるBGM情報
		private Sound.AddonSoundInfo m_tmp_bgm_info;
		// アイテムに設定されているマスタID
		private uint m_bgm_list_id;
		// 複数楽曲リスト
		private MultipleBGM multiple_bgm;

		private uint stage_bgm_id;
		private uint reach_bgm_id;

		// 戦闘BGM設定変更用(stageは通常ステージとフィーバー専用ステージの2つ分変更される)
		Sound.BgmSetList[] update_set_list;
		private System.Action m_equipAfterFunc;

		/**
		 * コンストラクタ
		 */
		public BgmPropertyWindow(PropertyWindowBase.PropertyArgs in_args, Sound.BgmKind in_bgm_kind, Sound.AddonSoundInfo in_bgm_info, uint in_bgm_list_id, MultipleBGM in_multiple_bgm, System.Action in_equipAfterFunc)
			: base(in_args)
		{
			m_bgm_kind = in_bgm_kind;
			m_tmp_bgm_info = in_bgm_info;
			m_bgm_list_id = in_bgm_list_id;
			multiple_bgm = in_multiple_bgm;
			update_set_list = null;
			m_equipAfterFunc = in_equipAfterFunc;

			// サブメニュー管理インスタンスの情報をセット
			m_args.m_submenu_page = this;

			createMainContentFromPropertyArgs();			// まずメインコンテンツ（絵や文章や数値）
			createCloseButton();							// 次に閉じるボタン関連

			// あとはアイテム個別のコンテンツ
			switch (m_args.m_equip_mode)
			{
				case PropertyWindowBase.PropertyArgs.EquipMode.FORBIDDEN:    // 装備表示しない
					createNoEquipSymbol();
					break;

				// REMOVE_OK adds nothing here, so only FORBIDDEN and EQUIP_OK add content of their
				// own.
				case PropertyWindowBase.PropertyArgs.EquipMode.REMOVE_OK:    // 装備外し可能
					break;

				case PropertyWindowBase.PropertyArgs.EquipMode.EQUIP_OK:     // 装備可能
					createItemEquipButton();
					break;

				case PropertyWindowBase.PropertyArgs.EquipMode.NONE:
				default:
					break;
			}

			// 装備変更中のシステムボタンは全てタッチできない
			switchSystemButtonsTouchArea(false);

			// プロパティを出す時は完全停止ではなくBGMボリューム下げをするように変更
			m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_ITEM_EQUIP_MENU);

			// 現在のプロパティ状態をマイ装備に記憶
			m_args.m_my_item_info.setCurrentPropertyWindow(this);

			// Starts the item's own sound once the window is built, so the player hears it while
			// viewing the property.
			SoundManager.requestBgm_ByAddonSoundInfo(m_tmp_bgm_info, 0.5f);
		}

		//===============================================================================

		/**
		 * 更新
		 */
		public void OnUpdate()
		{
			OnUpdateInner();
		}

		/**
		 * 破棄
		 */
		public void OnDispose()
		{
			// 現在のプロパティ状態をマイ装備から削除
			// （プロパティが下部アイテムの情報なのでplayer_windowが書き換わってしまっている可能性あり）
			m_args.m_my_item_info.clearCurrentPropertyWindow();
			OnDisposeInner();
			// プロパティを閉じるのでBGM復帰
			m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
			// Menu BGM is requested only when nothing is already playing.
			Sound.SoundUtil.requestMenuBGM_IfIsNotPlaying();
		}

		public override void recalcStatus()
		{
		}

		private void createItemEquipButton()
		{
			// No equip button is created when equipping is forbidden.
			if (m_args.m_equip_mode == PropertyWindowBase.PropertyArgs.EquipMode.FORBIDDEN) return;

			// 装備するボタン
			LoopPushPauseMarkerButton l_equip = createMenuButton(PropertyWindowBase.MenuButtonType.EQUIP);

			if (l_equip != null)
			{
				// Shared by both listeners. It is set false when a push is rejected by the
				// double-tap or gacha check, and the anim-ended handler then returns early.
				bool is_touch_valid = true;
				l_equip.OnPush.AddEventListener((object sender) =>
				{
					// 連打防止チェック
					if (!ItemDispUtil.OnPushSingleTouchButton())
					{
						is_touch_valid = false;
						return;
					}

					// がちゃ処理中の時は、タッチを無効
					if (ItemEquipUtil.IsEquipChangeForbidden())
					{
						is_touch_valid = false;
						return;
					}
					is_touch_valid = true;

					ItemEquipUtil.IsChangingEquip = true;
					// 装備変更中のシステムボタンは全てタッチできない
					switchSystemButtonsTouchArea(false);

					SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);
					// The list is built from the item's master ID, BGM kind, header ID and the
					// multiple-song list. It is stored in the field rather than a local so
					// onReceivedEquipResult can overwrite the local set list with it.
					update_set_list = SoundManager.makeMultipleSetListBgm(m_bgm_list_id, m_bgm_kind, m_args.getItemHeader().ID, multiple_bgm);
					// The server's answer is handled by onReceivedEquipResult.
					requestUpdateEquipBGM(update_set_list, onReceivedEquipResult);
					ItemEquipUtil.IsChangingEquip = false;
					return;
				});

				l_equip.OnPushAnimEnded.AddEventListener((object sender) =>
				{
					if (!is_touch_valid)
					{
						return;
					}
				});
			}
		}

		//===============================================================================

		// 設定変更したと認識してもらうため、サーバーへ通信して最新の情報を返してもらう
		private void requestUpdateEquipBGM(
				Sound.BgmSetList[] setSoundList
			, ReceiveUpdateEquipBgmListCallback in_receive_callback
		)
		{
			// Adds one loading effect. onReceivedEquipResult removes one as its first step, so
			// each request and callback must pair up.
			ItemDispUtil.addNowLoadingEffect(1);
			ApplicationServerAPI.RequestUpdateEquipBgmList(setSoundList, in_receive_callback);
		}

		private void onReceivedEquipResult(bool success, HttpStatusCode statusCode, string responseMessage)
		{
			ItemDispUtil.decNowLoadingEffect(1);

			// 装備結果成功した場合は読み直し
			if (success == true)
			{
				SoundManager.requestSceneSE(SoundDefines.MENU_SE_EQUIP_DECIDED);

				// 装備画面の更新のみ
				m_root.RequestPageReflesh = true;
				m_root.execRefleshPageIfRequested();

				// The local set list is only overwritten when a list was built by the equip push.
				if (update_set_list != null)
				{
					SoundManager.overwriteSetList(update_set_list);
				}

				// プロパティを閉じる
				requestWindowDisappear();

				if (m_equipAfterFunc != null)
				{
					m_equipAfterFunc();
				}
			}
			// 装備結果失敗した場合はメッセージを表示してタッチ可能にしてボタン連打可能にする
			else {
				// On failure the system buttons are unlocked and the stored list is cleared, so
				// the next push builds a fresh one.
				ItemDispUtil.requestWarnMessage("BGM装備変更に失敗しました", 2.0f);
				// 装備変更中のシステムボタンは全てタッチできる
				switchSystemButtonsTouchArea(true);
				update_set_list = null;
			}
		}

	}
}
