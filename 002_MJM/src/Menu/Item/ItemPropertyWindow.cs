/*
 * Builds and drives the property window for a single item. The constructor picks an equip button,
 * a remove button or a no-equip symbol from the equip mode. It then picks a recycle button, a
 * discard button or a gray symbol from the recycle price and sell mode, and locks the system
 * buttons. The equip and remove buttons replace each other: OnPush changes the fitting and
 * OnPushAnimEnded unlocks input and creates the opposite button. Discarding goes through a
 * confirmation dialog and then the removeTask coroutine, which polls m_discard_request_status
 * until onReceiveDiscardItem sets it from the server reply. The static
 * ItemEquipUtil.IsChangingEquip and IsDiscardingItem flags are set around equip changes and
 * discards.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using AEWidget;

using MJM;
using MJM.SystemUI;
using MJM.Item;
using MJM.Network;
using MJM.Network.UserCustomize;

namespace Menu.Item
{
	/// <summary>
	/// プロパティウインドウ共通部を継承します.
	/// アイテム個別の処理はこちらに記入してください。
	/// </summary>
	public class ItemPropertyWindow : PropertyWindowBase
	{
		/// クーポンと共用する削除依頼のステータス
		private enum RequestStatus
		{
			/// <summary>
			/// None means no discard request is in flight; removeTask sets Waiting after sending
			/// and resets to None once the callback has moved it to Success or Failed.
			/// </summary>
			None = 0,
			Waiting,
			Success,
			Failed,
		};

		// 削除
		private MessageDialog m_discard_dialog = null;
		// 削除リクエスト結果
		private RequestStatus m_discard_request_status = RequestStatus.None;

		// 通信中ブロッカー
		private BusyAuth m_busy_auth = null;

		// コンストラクタ.
		// 継承する場合はcreateMainContentFromPropertyArgs() を基底クラスから
		// 呼び出す必要がある
		public ItemPropertyWindow(PropertyArgs in_args)
		: base(in_args)
		{
			m_args.m_submenu_page = this;

			// メインコンテンツ以外は共通で作る.
			createMainContentFromPropertyArgs();
			createCloseButton();

			// 装備系
			switch (m_args.m_equip_mode) {
				case PropertyArgs.EquipMode.FORBIDDEN:
					createNoEquipSymbol();
					break;
				case PropertyArgs.EquipMode.REMOVE_OK:
					createItemRemoveButton();
					break;
				case PropertyArgs.EquipMode.EQUIP_OK:
					createItemEquipButton();
					break;
				case PropertyArgs.EquipMode.NONE:
				default:
					break;
			}

			// 処分系
			MedalExchangeShopPrice price;
			// A recycle price and a created recycle button win; only when either is missing is a
			// discard button tried, and only when that also fails is a gray symbol shown.
			bool recyclable = ItemEquipUtil.getItemRecyclePrice(m_args.getItemHeader(), out price);
			if (recyclable && this.createRecycleButton()) {
				if (m_args.m_disp_price) {
					this.createRecyclePricePlate(price);
				}
			} else {
				if (!this.createDiscardButton()) {
					this.createGraySymbol(m_args.m_sell_mode);
				}
			}
			// The move button is created on every path through the disposal branch.
			createMoveButton();

			// 画面を開いている間はシステムボタンをロック
			switchSystemButtonsTouchArea(false);
			// プレイヤーを立ち絵モードに切り替え
			m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_ITEM_EQUIP_MENU);

			// 現在開いているアイテムの能力値を添えておく
			// （この能力値は装備を変更すると対応して変化する）
			m_args.m_my_item_info.setCurrentPropertyWindow(this);
		}

		// 毎フレームの処理
		public void OnUpdate()
		{
			// Per-frame work is delegated to the base class handler.
			OnUpdateInner();
		}

		// 削除時の処理
		public void OnDispose()
		{
			// 画面を閉じたのでリセットをかける
			m_args.m_my_item_info.clearCurrentPropertyWindow();

			// サンプル画像更新↓
			ItemCategory item_category = m_args.getItemHeader().Category;
			// Inner and Outer are rebuilt together because equipping one can reset the other to
			// its default in equipItemInner.
			if (item_category == ItemCategory.Inner || item_category == ItemCategory.Outer) {
				// インナー・アウターの場合はフィッティング済み装備を作り直す
				m_args.m_my_item_info.applyFittingNewEquipItem_Closet(ItemCategory.Inner);
				m_args.m_my_item_info.applyFittingNewEquipItem_Closet(ItemCategory.Outer);
			} else {
				m_args.m_my_item_info.applyFittingNewEquipItem_Closet(item_category);
			}

			// The base disposal runs after the closet fittings are rebuilt, and the player view
			// returns to the default mode last.
			OnDisposeInner();
			m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
		}

		// ボタンの再生成など
		// レイアウト構築完了後に呼び出される.
		public override void recalcStatus()
		{
		}

		//------------------------------------------------------------------.
		// 装備ボタンを生成
		private void createItemEquipButton()
		{
			// 装備禁止中なら作らない
			if (m_args.m_equip_mode == PropertyArgs.EquipMode.FORBIDDEN) {
				return;
			}

			// 装着外しがあったら消す
			removeItemRemoveButton();

			// 装備ボタン
			LoopPushPauseMarkerButton button = createMenuButton(MenuButtonType.EQUIP);
			// When no button comes back, no handlers are attached and the window simply lacks an
			// equip action.
			if (button != null) {
				// ボタン押下処理
				bool is_touch_valid = true;
				// is_touch_valid is shared by this handler and the anim-ended handler below, so a
				// rejected push also skips the unlock and the button swap.
				button.OnPush.AddEventListener((object sender) => {
					// 有効かどうか確認. システムボタン以外が押されてたら解除する.
					if (!ItemDispUtil.OnPushSingleTouchButton()) {
						is_touch_valid = false;
						return;
					}

					// 装備変更禁止の場合
					if (ItemEquipUtil.IsEquipChangeForbidden()) {
						is_touch_valid = false;
						return;
					}

					is_touch_valid = true;

					// プレイヤーのデフォルト装備を読み込んでいるか
					if (!this.m_args.m_my_item_info.isEquipAndDefaultItemLoaded()) {
						// Returning here leaves is_touch_valid true, so the anim-ended handler
						// still unlocks input and swaps buttons.
						return;
					}

					ItemEquipUtil.IsChangingEquip = true;

					// 装備ボタン押下
					// 処理中実施できないよう一時的に操作をロックする
					switchSystemButtonsTouchArea(false);

					// 装備
					equipItemInner();
					SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_EQUIP, SoundManager.SourceCategory.SE_2D);

					// データが変わったので[移動]と[売却]を削除して再作成する
					removeMoveButton();

					removeRecycleButton();
					removePricePlate();

					removeRecyclePricePlate();

					removeDiscardButton();
					createGraySymbol(m_args.m_sell_mode);

					ItemEquipUtil.IsChangingEquip = false;
				});

				button.OnPushAnimEnded.AddEventListener((object sender) => {
					// 操作が解除されている
					if (!is_touch_valid) {
						return;
					}

					// 操作を解除
					switchSystemButtonsTouchArea(true);

					// For a default item no remove button is offered; the window closes instead.
					if (!m_args.m_is_default_item) {
						// デフォルト装備以外なら[装備解除]表示に変える
						createItemRemoveButton();
					} else {
						// デフォルト装備なら何もせず画面を閉じる
						requestWindowDisappear();
					}
				});
			}
		}
		// 装備ボタンを消す
		private void removeItemEquipButton()
		{
			removeMenuButton(MenuButtonType.EQUIP);
		}

		// リサイクルor破棄マーク生成
		private void createGraySymbol(PropertyArgs.SellMode in_sell_mode)
		{
			// DISCARD shows no symbol, ENABLE shows the gray recycle symbol, and every other sell
			// mode shows the no-recycle symbol.
			if (in_sell_mode == PropertyArgs.SellMode.DISCARD) {
				return;
			}

			if (in_sell_mode == PropertyArgs.SellMode.ENABLE) {
				createGrayRecycleSymbol();
			} else {
				createNoRecycleSymbol();
			}
		}

		// 装着外すことのできるボタンを生成
		private void createItemRemoveButton()
		{
			// 装備禁止中なら作らない
			if (m_args.m_equip_mode == PropertyArgs.EquipMode.FORBIDDEN) {
				return;
			}

			// 装備ボタンがあれば消す
			removeItemEquipButton();

			// 装備解除ボタン
			LoopPushPauseMarkerButton button = createMenuButton(MenuButtonType.EQUIP_REMOVE);
			if (button != null) {
				// ボタン押下処理
				bool is_touch_valid = true;
				// Mirrors the equip handler: the push undoes the equip and rebuilds the move and
				// disposal controls with the same precedence as the constructor.
				button.OnPush.AddEventListener((object sender) => {
					// 有効かどうか確認. システムボタン以外が押されてたら解除する.
					if (!ItemDispUtil.OnPushSingleTouchButton()) {
						is_touch_valid = false;
						return;
					}

					// 装備変更禁止の場合
					if (ItemEquipUtil.IsEquipChangeForbidden()) {
						is_touch_valid = false;
						return;
					}

					is_touch_valid = true;

					ItemEquipUtil.IsChangingEquip = true;

					// 装備解除ボタン押下
					// 処理中実施できないよう一時的に操作をロックする
					switchSystemButtonsTouchArea(false);

					// 装備解除
					removeItemInner();
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D);

					// データが変わったので[移動]と[売却]を削除して再作成する
					createMoveButton();

					MedalExchangeShopPrice price;
					bool recyclable = ItemEquipUtil.getItemRecyclePrice(this.m_args.getItemHeader(), out price);
					if (recyclable && this.createRecycleButton()) {
						if (m_args.m_disp_price) {
							this.createRecyclePricePlate(price);
						}

						// When a recycle or discard button was created, both leftover symbols from
						// the equipped state are removed.
						this.removeNoRecycleSymbol();
						this.removeGrayRecycleSymbol();

					} else if (this.createDiscardButton()) {
						this.removeNoRecycleSymbol();
						this.removeGrayRecycleSymbol();

					} else {
						this.createGraySymbol(this.m_args.m_sell_mode);
					}

					ItemEquipUtil.IsChangingEquip = false;
				});

				// 演出終了したら装備ボタンを作る.
				button.OnPushAnimEnded.AddEventListener((object sender) => {
					// 操作が解除されている
					if (!is_touch_valid) {
						return;
					}

					// 操作を解除
					switchSystemButtonsTouchArea(true);
					// createItemEquipButton removes this remove button first, so the two buttons
					// alternate.
					createItemEquipButton();
				});
			}
		}
		// 装着外すボタンを消す
		private void removeItemRemoveButton()
		{
			removeMenuButton(MenuButtonType.EQUIP_REMOVE);
		}

		// 処分ボタンを生成
		private bool createDiscardButton()
		{
			// Returns false when the window is disposed, the sell mode is not DISCARD, or the item
			// is equipped from the closet; these false results are what make callers fall back to
			// a gray symbol.
			if (isDisposed())
				return false;

			if (m_args.m_sell_mode != PropertyArgs.SellMode.DISCARD) {
				return false;
			}

			if (m_args.m_item_location.LocationType == ItemLocationType.Closet && m_args.isEquipItem()) {
				// 使用中は表示しない
				return false;
			}

			// 処分
			LoopPushPauseMarkerButton button = createMenuButton(MenuButtonType.DESTROY);
			if (button != null) {
				// ボタン押下処理
				button.OnPush.AddEventListener((object sender) => {
					// 有効かどうか確認. システムボタン以外が押されてたら解除する.
					if (!ItemDispUtil.OnPushSingleTouchButton()) {
						return;
					}

					// 装備変更禁止の場合
					if (ItemEquipUtil.IsEquipChangeForbidden()) {
						return;
					}

					// 処分ダイアログ
					requestDiscardDialog();
				});
			}

			// Returns true even when createMenuButton gave no button, so callers treat the discard
			// path as handled.
			return true;
		}
		///処分ボタンを消す.
		private void removeDiscardButton()
		{
			removeMenuButton(MenuButtonType.DESTROY);
		}

		// ダイアログ閉じる
		private void eraseDialog()
		{
			// Undoes the pauseSystemButtons call made when the dialog was opened.
			reactiveSystemButtons();

			if (m_discard_dialog != null) {
				m_discard_dialog.Dispose();
				m_discard_dialog = null;
			}
		}

		// 削除確認ダイアログ実行
		protected void requestDiscardDialog()
		{
			// At most one dialog exists at a time; repeated pushes while it is open do nothing.
			if (m_discard_dialog != null)
				return;

			m_discard_dialog = new MessageDialog_IgnoreBackKey(
				"破棄しますか？",
				new MessageDialog.ButtonType[] { MessageDialog.ButtonType.Cancel, MessageDialog.ButtonType.OK }
				);

			// Any button closes the dialog. Only OK also sets IsDiscardingItem and starts
			// removeTask through GlobalSceneManager rather than through this window.
			m_discard_dialog.OnPush.AddEventListener((MessageDialog.ButtonType btn) => {
				// OK
				// タスクを実行させる
				if (btn == MessageDialog.ButtonType.OK) {
					ItemEquipUtil.IsDiscardingItem = true;
					GlobalSceneManager.StartGlobalCoroutine(removeTask());
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
				}

				eraseDialog();
			});


			pauseSystemButtons();
		}

		/// <summary>
		/// The coroutine disposes any leftover BusyAuth and locks touch. It sends the discard
		/// request inside a using block, so the blocker is disposed once the wait loop exits.
		/// </summary>
		private IEnumerator removeTask()
		{
			if (m_busy_auth != null) {
				m_busy_auth.Dispose();
			}

			// 処理が終わるまでタッチ不可
			switchSystemButtonsTouchArea(false);

			using(m_busy_auth = new BusyAuth("CardPropertyWindow.removeTask")) {
				ItemDispUtil.addNowLoadingEffect();
				ApplicationServerAPI.RequestDiscardItem(m_args.m_item_location, m_args.getItemHeader(), onReceiveDiscardItem);
				m_discard_request_status = RequestStatus.Waiting;

				// レスポンスが返ってくるま待つ.
				while (m_discard_request_status == RequestStatus.Waiting) {
					yield return new WaitForEndOfFrame();
				}
			}
			// This runs after both success and failure, so the window always closes and the parent
			// page is always refreshed after a discard attempt.
			m_busy_auth = null;
			m_discard_request_status = RequestStatus.None;
			// 処理したらタッチ可能に戻す
			switchSystemButtonsTouchArea(true);

			// 元ページの再描画
			m_root.RequestPageReflesh = true;
			m_root.execRefleshPageIfRequested();

			requestWindowDisappear();
			ItemEquipUtil.IsDiscardingItem = false;
		}

		//------------------------------------------------------------------.
		// 実行部分

		/// <summary>
		/// 削除レスポンス受信時の処理。
		/// </summary>
		private void onReceiveDiscardItem(bool success, System.Net.HttpStatusCode statusCode, DiscardItemResponseCode res)
		{
			// The loading effect is decremented before any check, matching the add in removeTask
			// on every outcome.
			ItemDispUtil.decNowLoadingEffect();

			// Transport failure, a non-OK HTTP status and a non-SUCCESS response code each end as
			// Failed with the same warning.
			if (success == false) {
				this.m_discard_request_status = RequestStatus.Failed;
				ItemDispUtil.requestWarnMessage("破棄に失敗しました", 2f);
				return;
			}
			if (statusCode != System.Net.HttpStatusCode.OK) {
				this.m_discard_request_status = RequestStatus.Failed;
				ItemDispUtil.requestWarnMessage("破棄に失敗しました", 2f);
				return;
			}

			if (res != DiscardItemResponseCode.SUCCESS) {
				this.m_discard_request_status = RequestStatus.Failed;
				ItemDispUtil.requestWarnMessage("破棄に失敗しました", 2f);
				return;
			}

			SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_ITEM_SOLD, SoundManager.SourceCategory.SE_2D);

			this.m_discard_request_status = RequestStatus.Success;
		}

		// 装着外す
		private void removeItemInner()
		{
			// Only an ItemListPageDisp parent can take equip changes; any other parent makes this
			// a no-op.
			ItemListPageDisp page = this.m_args.m_parent_page as ItemListPageDisp;
			if (page == null) {
				return;
			}

			ItemCategory in_category = this.m_args.getItemHeader().Category;
			uint in_default_id = this.m_args.getItemHeader().ID;
			// The fitting for the item's category is undone using the item's own ID.
			m_args.m_my_item_info.undoEquipChanges_Closet(in_category, in_default_id);

			// テクスチャを作り直す
			m_args.m_my_item_info.applyPreferredEquipItemTexture(m_args.m_player_window);

			// ページを更新
			page.onEquipChanged();
		}

		// 装備
		private void equipItemInner()
		{
			ItemHeader in_new_item = this.m_args.getItemHeader();
			ItemCategory in_category = in_new_item.Category;
			UnityEngine.Texture2D[] in_item_tex = this.m_args.m_item_tex;

			// ページに問い合わせを行い、受け付けられない場合は何もしない
			ItemListPageDisp page = this.m_args.m_parent_page as ItemListPageDisp;
			if (page == null) {
				return;
			}

			// 装備アイコンを更新する.
			page.refleshEquipIcons();

			// The texture rebuild and page update below run only when some fitting actually
			// changed; refleshEquipIcons above runs regardless.
			bool b_changed = false;

			// Nothing is refitted when this item is already the one equipped in its category.
			if (in_new_item.ID != m_args.m_my_item_info.getCurrentEquipItemID(in_category)) {
				// フィッティングして作り直す
				m_args.m_my_item_info.fitNewEquipItem_Closet(in_category, in_new_item, in_item_tex);
				b_changed = true;
			}

			// 残りフィッティングチェック
			// インナーの場合
			if (in_category == ItemCategory.Inner && m_args.m_my_item_info.getCurrentEquipItemID(ItemCategory.Outer) != 0u) {
				if (m_args.m_is_default_item) {
					// デフォルト品をつけた際はアウターがあればアウターをデフォに戻す
					m_args.m_my_item_info.fitDefaultEquipItem_Closet(ItemCategory.Outer);
					// フィッティング済みのアイテムを作る
					m_args.m_my_item_info.applyFittingNewEquipItem_Closet(ItemCategory.Outer);
					b_changed = true;
				} else if (!in_new_item.CanEquipWith(ItemCategory.Outer)) {
					// フィッティングしない組み合わせならアウターをデフォに戻す
					m_args.m_my_item_info.fitDefaultEquipItem_Closet(ItemCategory.Outer);
					b_changed = true;
				}
			}

			// アウターの場合
			if (in_category == ItemCategory.Outer) {
				// When the worn inner cannot be combined with an outer, equipping an outer resets
				// the inner to its default.
				if (!m_args.m_my_item_info.getCurrentEquipItemHeader(ItemCategory.Inner).CanEquipWith(ItemCategory.Outer)) {
					// インナーを戻す
					m_args.m_my_item_info.fitDefaultEquipItem_Closet(ItemCategory.Inner);
					b_changed = true;
				}
			}

			if (!b_changed) {
				return;
			}

			// テクスチャを作り直す
			m_args.m_my_item_info.applyPreferredEquipItemTexture(m_args.m_player_window);

			// ページを更新
			page.onEquipChanged();
		}
	}
}
