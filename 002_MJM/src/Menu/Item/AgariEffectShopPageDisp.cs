/*
 * Two menu pieces live here. AgariEffectShopPageDisp is a paged shop of agari-effect items bought
 * with medals. changePage asks the loader for one page, OnReciveHeader builds priced icon buttons,
 * and pushing a button opens a confirm dialog whose OK sends an exchange request.
 * OnReceiveMedalExchange updates the medal display and reloads the page. Only one dialog exists at
 * a time, and ItemEquipUtil.IsExchangingMedal stays set while a request is in flight.
 * BgmCategoryPage is a menu sequence that shows a category display, then builds an eight-flag set
 * and the next sequence when a BGM choice is made.
 */
using MJM.Item;
using MJM.Item.Treasure.TreasureDisp;
using MJM.Network.MedalExchange;
using System;
using System.Text;
using UnityEngine;

namespace Menu.Item
{
	/// <summary>
	/// 和了エフェクトショップ
	/// </summary>
	public class AgariEffectShopPageDisp : MyItemMainWindowBase
	{
		/// <summary>
		/// Used both as the not-enough dialog body in GetDialogMessage and as an entry in the error
		/// table below.
		/// </summary>
		private static readonly string WARN_MSG_MEDAL_NOT_ENOUGH = "メダルが足りません";
		private static readonly string WARN_MSG_OVER_CAPACITY = "空きがないため\n交換できません";
		private static readonly string WARN_MSG_EXCHANGE_FAILED = "交換に失敗しました";
		/// <summary>
		/// Maps server error reasons to warning text. Any reason not listed here falls back to
		/// MEDAL_EXCHAGEN_ERROR_GENERAL in OnReceiveMedalExchange, and TOKEN_DIFFER shares the
		/// generic failure text.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<MJM.Network.MedalExchange.BuyErrorReason, string> MEDAL_EXCHANGE_ERROR_DETAIL_DIC = new System.Collections.Generic.Dictionary<MJM.Network.MedalExchange.BuyErrorReason, string>()
		{
			{ MJM.Network.MedalExchange.BuyErrorReason.MEDAL_NOT_ENOUGH, WARN_MSG_MEDAL_NOT_ENOUGH },
			{ MJM.Network.MedalExchange.BuyErrorReason.OVER_CAPACITY, WARN_MSG_OVER_CAPACITY },
			{ MJM.Network.MedalExchange.BuyErrorReason.TOKEN_DIFFER, WARN_MSG_EXCHANGE_FAILED },
		};
		/// <summary>
		/// Fallback text for failures without a mapped reason; it is the same string as
		/// WARN_MSG_EXCHANGE_FAILED.
		/// </summary>
		private static readonly string MEDAL_EXCHAGEN_ERROR_GENERAL = WARN_MSG_EXCHANGE_FAILED;

		private ILocation m_location_interface;
		private MyItemInfo m_my_item_info;
		private PlayerInfoWindow m_player_window;
		private MJM.ItemCategory m_item_category;
		/// <summary>
		/// The open confirmation dialog. While it is non-null, RequestCheckDialog ignores new
		/// requests; it is cleared when any button other than PreviewSound is pressed.
		/// </summary>
		private MJM.SystemUI.MessageDialog m_check_dialog;

		/// <summary>
		/// Fetches one page of shop products. It is created in OnInitPage and disposed and nulled
		/// in OnExitPage, and its null state is one of the shut-down signals in IsShutDowned.
		/// </summary>
		private MJM.Item.MedalExchangeListLoader m_loader;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AgariEffectShopPageDisp()
		{
		}

		/// <summary>
		/// Must run before OnUpdate or changePage, because changePage dereferences m_loader. It
		/// stores context, requests the background and back button, sets directory text, installs
		/// the scroll handler, creates the loader and requests page 1. Registering as current main
		/// window comes last.
		/// </summary>
		public void OnInitPage(ILocation in_location_interface, MJM.ItemCategory in_category, MenuSequenceManager in_parent, Action in_request_back_func)
		{
			m_location_interface = in_location_interface;
			m_item_category = in_category;
			m_my_item_info = in_parent.myItemInfo;
			m_player_window = in_parent.playerInfoWindow;
			// This sort order is passed to the loader on every page request.
			m_sort_type = MJM.Item.ItemSort.EquipableRarityAsc;

			RequestBG("AGARI_MENU_EXCHANGE", 1);
			RequestBackButton((sender) => { in_request_back_func(); });

			// ディレクトリ設定
			LocationInMenu src_loc;
			uint src_obj_id;
			string src_exdata;
			// Only the extra data of the current location is used, as the second part of the
			// directory text.
			m_my_item_info.getCurrentLocation(out src_loc, out src_obj_id, out src_exdata);
			SetDirectoryText("ショップ", src_exdata, null);

			// Reloads only when the base class has flagged a page change. Clearing the flag
			// afterwards keeps the same change from being loaded twice.
			AEWidget.EventHandler ps_handler = (push_sender) =>
			{
				if (this.m_is_page_changed)
				{
					this.changePage(this.m_current_page);
					this.m_is_page_changed = false;
				}
			};
			// ローダー初期化
			InitPageScrollEasy(2, ps_handler);

			m_loader = new MJM.Item.MedalExchangeListLoader(m_my_item_info, m_location_interface);
			// Load watching is reset before the first request; changePage starts it again.
			ResetWatchingContentsLoad();
			changePage(1);

			m_my_item_info.setCurrentMainWindow(this);
		}

		/// <summary>
		/// Teardown order: unregister from item info, dispose the loader and any open dialog, then
		/// dispose the page. Once m_loader is null, IsShutDowned returns true, so pending load
		/// callbacks and the exchange response skip their page work.
		/// </summary>
		public void OnExitPage()
		{
			m_my_item_info.clearCurrentMainWindow();

			if (m_loader != null)
			{
				m_loader.OnDispose();
				m_loader = null;
			}

			if (m_check_dialog != null)
			{
				m_check_dialog.Dispose();
				m_check_dialog = null;
			}

			this.Dispose();
		}

		public void OnUpdate()
		{
			this.Update();
		}

		/// <summary>
		/// Page numbers are one-based and clamped to at least 1, then turned into a zero-based
		/// index. If NUM_OF_CONTENT were 10, page 3 would start at index 20 and page 0 at index 0.
		/// </summary>
		public override void changePage(int in_page)
		{
			// Old buttons are removed before the request, so the page stays empty until
			// OnReciveHeader adds new ones.
			this.clearContentsButton();

			if (in_page < 1)
			{
				in_page = 1;
			}
			int start_index = (in_page - 1) * NUM_OF_CONTENT;

			StartWatchingContentsLoad();
			// m_current_page is not changed here. The result comes back through OnReciveHeader,
			// which uses the base class's current page for the page display.
			m_loader.requestLoad(start_index, NUM_OF_CONTENT, m_item_category, this.m_sort_type, this.OnReciveHeader);

			return;
		}

		/// <summary>
		/// Builds at most NUM_OF_CONTENT buttons from the returned products and returns their
		/// LoadedItemInfo through out_item_list. That list is non-null on every path, including
		/// shut-down.
		/// </summary>
		private void OnReciveHeader(MJM.Item.MedalExchangeShopProduct[] in_headers, int in_top_id, int in_total_item_count, out System.Collections.Generic.List<LoadedItemInfo> out_item_list)
		{
			out_item_list = new System.Collections.Generic.List<LoadedItemInfo>();
			if (this.IsShutDowned())
			{
				return;
			}
			// A non-zero top id with no products means the requested page holds nothing, so the
			// page number steps back one and the load is repeated. With top id 0, an empty result
			// is accepted and shows an empty page.
			if (in_top_id != 0 && (in_headers == null || in_headers.Length == 0))
			{
				m_current_page--;
				changePage(m_current_page);
				return;
			}

			// ページ数情報初期化
			int page_max = MJM.Item.ItemDispUtil.calcMaxPageNumber(in_total_item_count, NUM_OF_CONTENT);
			// page_max comes from the total item count, not from the number of products returned
			// here.
			UpdatePageNumber(m_current_page, page_max);

			int current_contents_id = 0;
			// Null headers are treated as an empty array.
			foreach (MJM.Item.MedalExchangeShopProduct produce in (in_headers ?? new MJM.Item.MedalExchangeShopProduct[0]))
			{
				if (current_contents_id >= NUM_OF_CONTENT)
				{
					break;
				}

				// Products are skipped if they are null, not an agari effect, have ID 0 or have a
				// negative category. Skipped entries use no slot, so slot ids stay contiguous from
				// 0.
				MJM.Item.ITreasureData data = produce.Product;
				if (data == null)
				{
					continue;
				}
				if (data.ItemType != MJM.Item.TreasureItemType.AgariEffect)
				{
					continue;
				}

				MJM.Item.ItemHeader header = (MJM.Item.ItemHeader)data;
				if (header.ID == 0)
				{
					continue;
				}

				if ((int)header.Category < 0)
				{
					continue;
				}

				// The button starts untouchable. AddOnItemLoadedReaction makes it touchable once
				// its content is loaded, or at once for default items.
				MJM.Item.Treasure.TreasureDisp.TreasureDispAgariEffect button = this.CreateIconButton(current_contents_id, header, false);
				button.IsTouchable = false;
				ContentsButton contents_button = this.addContentsButton<MJM.Item.Treasure.TreasureDisp.ITreasureDisp>(button);
				// The price is shown in one medal kind, with Unknown falling back to Gold.
				// RequestCheckDialog repeats the same choice, so the tag and the dialog agree.
				MJM.Item.MedalKind preferred_medal_type = ItemEquipUtil.getPreferredMedalKind(produce.Price);
				if (preferred_medal_type == MJM.Item.MedalKind.Unknown)
				{
					preferred_medal_type = MJM.Item.MedalKind.Gold;
				}
				// The tag stays NOTENOUGH unless the player's current medals cover the whole
				// price.
				MJM.Item.Treasure.TreasureDisp.PriceTagState state = MJM.Item.Treasure.TreasureDisp.PriceTagState.NOTENOUGH;
				if (produce.Price.Enough(m_player_window.getMyMedals_Price()) == true)
				{
					state = MJM.Item.Treasure.TreasureDisp.PriceTagState.NORMAL;
				}
				button.SetPriceInMedal(state, preferred_medal_type, produce.Price[preferred_medal_type]);
				button.SetPriceVisible(true);

				// The same LoadedItemInfo is registered with the load reaction and returned to the
				// loader.
				LoadedItemInfo linfo = new LoadedItemInfo(header, HoldingAttribute.MEDAL_EXCHANGE_ARTICLE, produce.Price);
				this.AddOnItemLoadedReaction(header.ID, button, contents_button, linfo);

				// The product is captured here, so the dialog and the exchange request use this
				// button's product.
				this.AddCheckDialogReaction(button, produce);

				out_item_list.Add(linfo);
				// Advances only for buttons actually added, which keeps the slot cap exact.
				current_contents_id++;
			}

			return;
		}

		/// <summary>
		/// Creates the icon for slot in_content_id, ties it to the content-center pivot within the
		/// safe area, and snaps it onto that slot's "BASE" content layer.
		/// </summary>
		private MJM.Item.Treasure.TreasureDisp.TreasureDispAgariEffect CreateIconButton(int in_content_id, MJM.Item.ItemHeader in_header, bool in_isDefault = false)
		{
			MJM.Item.Treasure.TreasureDisp.TreasureDispAgariEffect retval = new MJM.Item.Treasure.TreasureDisp.TreasureDispAgariEffect(in_content_id, in_header, in_isDefault, 10, DraveBex.AEScreens.User);
			DraveBex.AEFunctions.ConnectToLayoutPivot(retval.gameObject, DraveBex.AEScreens.User, DraveBex.LayoutBase.CONTENT_CENTER, DraveBex.LayoutMode.SAFE_AREA);

			this.SnapToContentLayer(in_content_id, retval.aeItem, "BASE");

			return retval;
		}

		/// <summary>
		/// Default items become ready at once. Other items load asynchronously, and the callback
		/// returns early if the page has shut down, the slot's button was disposed by a page
		/// change, or the load failed. In that last case the button stays untouchable and not
		/// ready.
		/// </summary>
		private void AddOnItemLoadedReaction(uint in_item_id, MJM.Item.Treasure.TreasureDisp.TreasureDispAgariEffect in_button, ContentsButton in_contents_button, LoadedItemInfo in_linfo)
		{
			MJM.Item.Treasure.TreasureDisp.TreasureDispAgariEffect button = in_button;
			ContentsButton contents_button = in_contents_button;

			if (button.IsDefaultItem == true)
			{
				button.IsTouchable = true;
				contents_button.IsReady = true;
			}
			else
			{
				button.LoadItem(
					in_item_id
					, (success, contents) =>
					{
						if (this.IsShutDowned() == true)
						{
							return;
						}
						if (contents_button.IsDisposed == true)
						{
							return;
						}
						if (success == false)
						{
							return;
						}

						button.SetThumbnail(contents.Thumbnail);
						button.IsTouchable = true;
						contents_button.IsReady = true;

						// Reached only after a successful load, so a failed item never counts as
						// ready.
						this.CheckAllContentsLoadEnd();
					});
			}
		}

		/// <summary>
		/// Adds two listeners: the click sound plays on every push, and the dialog opens only for
		/// an item with EquipState NONE.
		/// </summary>
		private void AddCheckDialogReaction(MJM.Item.Treasure.TreasureDisp.TreasureDispAgariEffect in_button, MJM.Item.MedalExchangeShopProduct in_item)
		{
			if (in_button == null)
			{
				return;
			}

			in_button.OnPush.AddEventListener(
				(sender) =>
				{
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
				});
			in_button.OnPush.AddEventListener(
				(sender) =>
				{
					// 未装備状態のみダイアログを表示
					if (in_button.EquipState == MJM.Item.Treasure.TreasureDisp.EquipStates.NONE)
					{
						// The loaded contents are passed on so the dialog's preview button can
						// play the item's sounds.
						this.RequestCheckDialog(in_item, in_button.loadedItem);
					}
				});
		}

		/// <summary>
		/// State is checked once, when the dialog opens, and captured by the handler. OK therefore
		/// exchanges only if the price was affordable at that moment. An affordable item gets the
		/// price message with OK, PreviewSound and Cancel; otherwise the not-enough message gets OK
		/// alone.
		/// </summary>
		private void RequestCheckDialog(MJM.Item.MedalExchangeShopProduct in_item, MJM.AgariEffectItem.AgariEffectItemLoader.Contents in_contents)
		{
			if (m_check_dialog != null)
			{
				//表示中は何もしない
				return;
			}

			string message = string.Empty;
			MJM.Item.Treasure.TreasureDisp.PriceTagState state = MJM.Item.Treasure.TreasureDisp.PriceTagState.NOTENOUGH;
			MJM.SystemUI.MessageDialog.ButtonType[] button_types;
			MJM.Item.MedalKind preferred_medal_type = ItemEquipUtil.getPreferredMedalKind(in_item.Price);
			if (preferred_medal_type == MJM.Item.MedalKind.Unknown)
			{
				preferred_medal_type = MJM.Item.MedalKind.Gold;
			}
			if (in_item.Price.Enough(m_player_window.getMyMedals_Price()) == true)
			{
				state = MJM.Item.Treasure.TreasureDisp.PriceTagState.NORMAL;
			}
			message = GetDialogMessage(state, preferred_medal_type, in_item.Price[preferred_medal_type]);
			button_types = GetDialogButtonTypes(state);

			// The dialog ignores the back key. Its own button sound is off because the handler
			// below plays one.
			m_check_dialog = new MessageDialog_IgnoreBackKey(message, button_types);
			m_check_dialog.DontRequestButtonSE = true;

			MJM.AgariEffectItem.AgariEffectPreviewSound previewSound = new MJM.AgariEffectItem.AgariEffectPreviewSound();
			previewSound.AddRequestSounds(in_contents);
			m_check_dialog.OnPush.AddEventListener(
				(MJM.SystemUI.MessageDialog.ButtonType btn) =>
				{
					// PreviewSound leaves the dialog open. Any other button disposes it and clears
					// m_check_dialog, so a new dialog can open later.
					if (btn == MJM.SystemUI.MessageDialog.ButtonType.PreviewSound)
					{
						previewSound.RequestPreviewSound();
					}
					else
					{
						SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, false, 0f, null);
						m_check_dialog.Dispose();
						m_check_dialog = null;
						// OK on a NOTENOUGH dialog only closes it.
						if (btn == MJM.SystemUI.MessageDialog.ButtonType.OK
							&& state == MJM.Item.Treasure.TreasureDisp.PriceTagState.NORMAL)
						{
							this.RequestMedalExchange(in_item);
						}
					}
				});
		}

		/// <summary>
		/// For NORMAL, Silver and 300, the text is MEDAL_SILVER followed by the 300-medal
		/// confirmation line. Callers replace Unknown with Gold, and the default case would append
		/// no medal name.
		/// </summary>
		private string GetDialogMessage(MJM.Item.Treasure.TreasureDisp.PriceTagState in_state, MJM.Item.MedalKind in_kind, int in_price)
		{
			StringBuilder message_builder = new StringBuilder();
			if (in_state == MJM.Item.Treasure.TreasureDisp.PriceTagState.NORMAL)
			{
				switch (in_kind)
				{
					case MJM.Item.MedalKind.Bronze:
						message_builder.Append(MJM.MjWords.MEDAL_BRONZE);
						break;
					case MJM.Item.MedalKind.Silver:
						message_builder.Append(MJM.MjWords.MEDAL_SILVER);
						break;
					case MJM.Item.MedalKind.Gold:
						message_builder.Append(MJM.MjWords.MEDAL_GOLD);
						break;
					default:
						break;
				}
				message_builder.AppendFormat("{0}枚と交換します\nよろしいですか？", in_price);
				
			}
			else
			{
				message_builder.Append(WARN_MSG_MEDAL_NOT_ENOUGH);
			}

			return message_builder.ToString();
		}

		/// <summary>
		/// Returns a new array on each call: three buttons when affordable, OK alone otherwise.
		/// </summary>
		private MJM.SystemUI.MessageDialog.ButtonType[] GetDialogButtonTypes(MJM.Item.Treasure.TreasureDisp.PriceTagState in_state)
		{
			MJM.SystemUI.MessageDialog.ButtonType[] button_types = null;
			if (in_state == MJM.Item.Treasure.TreasureDisp.PriceTagState.NORMAL)
			{
				button_types = new MJM.SystemUI.MessageDialog.ButtonType[]
				{
					MJM.SystemUI.MessageDialog.ButtonType.OK,
					MJM.SystemUI.MessageDialog.ButtonType.PreviewSound,
					MJM.SystemUI.MessageDialog.ButtonType.Cancel,
				};
			}
			else
			{
				button_types = new MJM.SystemUI.MessageDialog.ButtonType[]
				{
					MJM.SystemUI.MessageDialog.ButtonType.OK,
				};
			}
			return button_types;
		}

		/// <summary>
		/// Sets the global exchanging flag first. A request is sent only when the product is an
		/// agari effect and shop data is found. Otherwise a warning shows and the flag is cleared
		/// at once. Once sent, the loading effect and the flag are undone in
		/// OnReceiveMedalExchange.
		/// </summary>
		private void RequestMedalExchange(MJM.Item.MedalExchangeShopProduct in_item)
		{
			ItemEquipUtil.IsExchangingMedal = true;

			bool valid_request = false;
			if (in_item.Product.ItemType == MJM.Item.TreasureItemType.AgariEffect)
			{
				MyItemInfo.MyEquipItem shop_equipItem = new MyItemInfo.MyEquipItem((MJM.Item.ItemHeader)in_item.Product, this.m_location_interface, in_item.Price);
				MJM.Item.ShopData shopData;
				bool found = shop_equipItem.getShopData(out shopData);
				if (found == true)
				{
					MJM.Item.ItemDispUtil.addNowLoadingEffect(1);
					// Sends the exchange token held by item info; a TOKEN_DIFFER reply maps to the
					// generic failure text.
					ItemEquipUtil.requestMedalExchangeDirect(shopData, (MJM.Item.ItemHeader)in_item.Product, m_my_item_info.ExchangeToken, this.OnReceiveMedalExchange);
					valid_request = true;
				}
			}

			if (valid_request == false)
			{
				//交換処理が走らなかった場合の表示をしておく
				MJM.Item.ItemDispUtil.requestWarnMessage(WARN_MSG_EXCHANGE_FAILED, 2.0f);
				ItemEquipUtil.IsExchangingMedal = false;
			}
		}

		/// <summary>
		/// Success needs both in_success and a SUCCESS code. On success it plays a sound, flags a
		/// page refresh, shows the after-exchange medal counts, confirms buttons, and reloads the
		/// current page if still open. On failure it shows a detail message only when the code is
		/// ERROR and the reason is mapped; otherwise the generic one.
		/// </summary>
		private void OnReceiveMedalExchange(
			bool in_success,
			System.Net.HttpStatusCode in_status_code,
			MJM.Network.MedalExchange.BuyResponseCode in_response_code,
			MJM.Network.MedalExchange.BuyErrorReason in_error_reason,
			MJM.Item.ITreasureData[] in_buy_items,
			int in_before_bronze_medal,
			int in_before_silver_medal,
			int in_before_gold_medal,
			int in_after_bronze_medal,
			int in_after_silver_medal,
			int in_after_gold_medal)
		{
			// Balances the addNowLoadingEffect(1) in RequestMedalExchange. It comes first, so it
			// runs on both success and failure.
			MJM.Item.ItemDispUtil.decNowLoadingEffect(1);

			if (in_success == true && in_response_code == MJM.Network.MedalExchange.BuyResponseCode.SUCCESS)
			{
				SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_ITEM_SOLD, SoundManager.SourceCategory.SE_2D, false, 0f, null);
				this.RequestPageReflesh = true;
				m_player_window.UpdatePlayerProfile_Medal(
					in_after_bronze_medal,
					in_after_silver_medal,
					in_after_gold_medal);
				ItemEquipUtil.requestConfirmButtons(m_my_item_info, m_player_window);

				// The page may have closed while the request was in flight.
				if (this.IsShutDowned() == false)
				{
					this.changePage(m_current_page);
				}
			}
			else
			{
				string error_message = string.Empty;
				if (in_response_code == MJM.Network.MedalExchange.BuyResponseCode.ERROR
					&& AgariEffectShopPageDisp.MEDAL_EXCHANGE_ERROR_DETAIL_DIC.ContainsKey(in_error_reason) == true)
				{
					error_message = AgariEffectShopPageDisp.MEDAL_EXCHANGE_ERROR_DETAIL_DIC[in_error_reason];
				}

				if (string.IsNullOrEmpty(error_message) == true)
				{
					error_message = AgariEffectShopPageDisp.MEDAL_EXCHAGEN_ERROR_GENERAL;
				}

				MJM.Item.ItemDispUtil.requestWarnMessage(error_message, 2.0f);
			}

			// Cleared on every response path.
			ItemEquipUtil.IsExchangingMedal = false;
		}

		/// <summary>
		/// These base hooks do nothing on this page.
		/// </summary>
		public override void closeSubWindow() { }
		public override void recalcStatus() { }

		/// <summary>
		/// True after OnExitPage nulls the loader, when the loader reports shut-down, or when
		/// m_bg_auth is null.
		/// </summary>
		private bool IsShutDowned()
		{
			return ((m_loader == null) ||
					(m_loader.IsShutDowned == true) ||
					(m_bg_auth == null));
		}
	}

	/// <summary>
	/// 各種ＢＧＭ設定カテゴリー選択メニュー
	/// </summary>
	class BgmCategoryPage : MJM.Sequence.BackableSequenceBase<MenuSequenceManager>
	{
		/// <summary> 表示クラス </summary>
		BgmCategoryPageDisp disp = null;
		ILocation m_item_location;
		SelectBGM m_select_bgm;
		/// <summary>
		/// Eight per-slot flags for the display; null when built through the short Create overload.
		/// </summary>
		bool[] m_changeIds;
		Sound.BgmKind m_bgm_kind;
		/// <summary>
		/// Stays null until Back or SetNextSequence sets it. IsFinish turns true then, and
		/// CreateNextSequence returns it.
		/// </summary>
		MJM.Sequence.SequenceBase<MenuSequenceManager> next = null;
		MJM.Sequence.SequenceBase<MenuSequenceManager> prev = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="itemLocation">アイテムの位置</param>
		/// <param name="prev">戻る先のシーケンス</param>
		/// <param name="parent">親</param>
		private BgmCategoryPage(ILocation itemLocation, SelectBGM in_selectBGM, bool[] in_changeIds, Sound.BgmKind in_bgm_kind, MJM.Sequence.SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(parent)
		{
			// The constructor is private, so instances come only from Create, already wrapped in
			// the menu decorators.
			this.prev = prev;
			m_item_location = itemLocation;
			m_select_bgm = in_selectBGM;
			m_changeIds = in_changeIds;
			m_bgm_kind = in_bgm_kind;
		}
		public SelectBGM SelectBGM { get { return m_select_bgm; } }
		/// <summary>
		/// エントリー
		/// </summary>
		public override void OnEntry()
		{
			// The display is created after base entry and gets Back as its back callback.
			base.OnEntry();
			// 表示クラスの作成
			this.disp = new BgmCategoryPageDisp(this, m_item_location, parent.myItemInfo, m_select_bgm, m_changeIds, m_bgm_kind, Back);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			// disp is set in OnEntry, which must run before updates.
			this.disp.OnUpdate();
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void OnExit()
		{
			if (this.disp != null)
			{
				// 表示クラスの破棄
				this.disp.OnExit();
			}

			base.OnExit();
		}

		/// <summary>
		/// 戻るボタンが押されたら呼ばれる
		/// </summary>
		public void Back()
		{
			// Sets next to the previous sequence, so IsFinish turns true and the menu returns
			// there.
			this.next = this.CreatePreviousSequence();
		}

		/// <summary>
		/// ひとつ先のシーケンスを作成する
		/// </summary>
		/// <returns>ひとつ先のシーケンス</returns>
		public override MJM.Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return this.next;
		}

		/// <summary>
		/// シーケンスの処理が終了したか判定
		/// </summary>
		/// <returns>終了したかどうか</returns>
		public override bool IsFinish()
		{
			return (this.next != null);
		}

		/// <summary>
		/// 各BGMの設定を開くボタンが押されて次ページに進むときに利用する処理
		/// </summary>
		public void SetNextSequence(Sound.BgmKind in_bgm_kind, NORLATEC.MahjongDefine.Kaze in_kaze, int in_kyoku, MultipleBGM in_multiple_bgm, SelectBGM in_select_bgm)
		{
			// Flags by in_multiple_bgm: ALL sets all eight, TON the first four, NAN the last four,
			// and NONE only the slot from getKyokuToSetListID. SelectBGM starts at TON and becomes
			// NAN for NAN, or for NONE with a Nan wind. The next sequence is a BgmSelectorPage
			// built from two category pages: one with these flags and kind, one with
			// in_select_bgm, null flags and the default kind.
			MJM.Sequence.SequenceBase<MenuSequenceManager> BgmCategoryPage = null;
			SelectBGM SelectBGM = SelectBGM.TON;
			// This local shares the field's name but only feeds the new page; the field is
			// untouched.
			bool[] m_changeIds = new bool[8];
			switch (in_multiple_bgm)
			{
				case MultipleBGM.ALL:
					for (int i = 0; i < m_changeIds.Length; i++)
					{
						m_changeIds[i] = true;
					}
					break;
				case MultipleBGM.TON:
					for (int i = 0; i < m_changeIds.Length; i++)
					{
						if (i < 4)
						{
							m_changeIds[i] = true;
						}
						else
						{
							m_changeIds[i] = false;
						}
					}
					break;
				case MultipleBGM.NAN:
					for (int i = 0; i < m_changeIds.Length; i++)
					{
						if (i >= 4)
						{
							m_changeIds[i] = true;
						}
						else
						{
							m_changeIds[i] = false;
						}
					}
					SelectBGM = SelectBGM.NAN;
					break;
				case MultipleBGM.NONE:
					for (int i = 0; i < m_changeIds.Length; i++)
					{
						m_changeIds[i] = false;
					}
					// The set-list id is used as an index, so it must be 0 to 7.
					m_changeIds[(int)Sound.BgmSetListManager.getKyokuToSetListID(in_kaze, in_kyoku)] = true;
					if (in_kaze == NORLATEC.MahjongDefine.Kaze.Nan)
					{
						SelectBGM = SelectBGM.NAN;
					}
					break;
				// Any other value leaves every flag false and SelectBGM as TON.
				default:
					break;
			}
			BgmCategoryPage = Create(this.m_item_location, SelectBGM, m_changeIds, in_bgm_kind, this.prev, this.parent);

			// Setting next ends this sequence on the next IsFinish check.
			this.next = BgmSelectorPage.Create(this.m_item_location, MJM.ItemCategory.BGM, in_bgm_kind, in_kaze, in_kyoku, in_multiple_bgm, Create(this.m_item_location, in_select_bgm, null, Sound.BgmKind.BGM_DEFAULT, this.prev, this.parent), BgmCategoryPage, this.parent);
		}
		/// <summary>
		/// ひとつ前のシーケンスを作成する
		/// </summary>
		/// <returns>ひとつ前のシーケンス</returns>
		public override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return this.prev;
		}

		/// <summary>
		/// 各種ＢＧＭ設定カテゴリー選択メニューのシーケンスを作成する
		/// </summary>
		/// <param name="itemLocation">アイテムの位置</param>
		/// <param name="prev">戻る先のシーケンス</param>
		/// <param name="parent">親</param>
		/// <returns>各種ＢＧＭ設定カテゴリー選択メニューのシーケンス</returns>
		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, MJM.Sequence.SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			// Builds a page with TON, null flags and the default BGM kind inside three decorators;
			// the lambda rebuilds an identical page.
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<MyItemMenu>(
					new MainMenuButtonDecorator(
						new BgmCategoryPage(itemLocation, SelectBGM.TON, null, Sound.BgmKind.BGM_DEFAULT, prev, parent),
						parent),
					parent),
				() =>
				{
					return Create(itemLocation, SelectBGM.TON, null, Sound.BgmKind.BGM_DEFAULT, prev, parent);
				},
				parent);
		}
		/// <summary>
		/// 各種ＢＧＭ設定カテゴリー選択メニューのシーケンスを作成する
		/// </summary>
		/// <param name="itemLocation">アイテムの位置</param>
		/// <param name="prev">戻る先のシーケンス</param>
		/// <param name="parent">親</param>
		/// <returns>各種ＢＧＭ設定カテゴリー選択メニューのシーケンス</returns>
		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, SelectBGM in_selectBGM, bool[] in_changeIds, Sound.BgmKind in_bgm_kind, MJM.Sequence.SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			// Same wrapping as the short overload, but carries the given selection, flags and kind
			// into both the page and the rebuild lambda.
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<MyItemMenu>(
					new MainMenuButtonDecorator(
						new BgmCategoryPage(itemLocation, in_selectBGM, in_changeIds, in_bgm_kind, prev, parent),
						parent),
					parent),
				() =>
				{
					return Create(itemLocation, in_selectBGM, in_changeIds, in_bgm_kind, prev, parent);
				},
				parent);
		}
	}
}
