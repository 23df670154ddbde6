/*
 * A menu sequence step that shows a pai color medal-exchange shop while it is active.
 * PaiColorShopPage creates a PaiColorShopPageDisp on entry, puts the player info window into shop
 * mode, and tears both down on exit; it finishes once Back sets next to the previous sequence. The
 * display loads one page of a category's products at a time through MedalExchangeListLoader and
 * shows only pai color items. Each price is shown in a preferred medal kind and colored by whether
 * the player's medals cover it. Tapping an icon opens a confirmation dialog, and confirming sends
 * an exchange request. The response updates the medals and reloads the page, or shows a warning;
 * the global exchanging flag is cleared on every path after it was set.
 */
using System.Collections.Generic;
using System.Net;
using DraveBex;
using AEWidget;
using AEWidget.Generic;
using Sound;
using MJM;
using MJM.Item;
using MJM.Item.Treasure.TreasureDisp;
using MJM.Network.MedalExchange;
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.SystemUI;
using EventHandler = AEWidget.EventHandler;

namespace Menu.Item
{
	class PaiColorShopPage : BackableSequenceBase<MenuSequenceManager>
	{
		private ILocation itemLocation;
		private ItemCategory itemCategory;
		private MyItemInfo myItemInfo;
		private PaiColorShopPageDisp disp;
		/// <summary>
		/// Stays null until Back runs; IsFinish reports completion as soon as it is non-null.
		/// </summary>
		private SequenceBase<MenuSequenceManager> next;
		private SequenceBase<MenuSequenceManager> prev;

		protected PaiColorShopPage(ILocation itemLocation, ItemCategory itemCategory, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(parent)
		{
			this.prev = prev;
			this.itemLocation = itemLocation;
			this.itemCategory = itemCategory;
			// The item info is taken from the parent once, at construction, and is later handed to
			// the display on every entry.
			this.myItemInfo = this.parent.myItemInfo;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			// A new display is built on every entry, and its back button is wired to Back.
			disp = new PaiColorShopPageDisp();
			disp.OnInitPage(itemLocation, myItemInfo, parent.playerInfoWindow, itemCategory,
				() => { Back(); });
			// Reset to DEFAULT in OnExit, after the display has been torn down.
			parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_MENU);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (disp != null) { disp.OnUpdate(); }
		}

		public override void OnExit()
		{
			if (disp != null) { disp.OnExitPage(); }
			base.OnExit();
			parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
		}

		public override void OnGUI()
		{ base.OnGUI(); }

		/// <summary>
		/// next becomes prev, so if prev is null, IsFinish stays false and the page does not
		/// finish.
		/// </summary>
		public void Back()
		{
			next = CreatePreviousSequence();
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{ return next; }

		public override bool IsFinish()
		{ return (this.next != null); }

		public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{ return prev; }

		/// <summary>
		/// Same decorator stack as the category pages, with a ShopMenu tab and a lambda that
		/// rebuilds this page from the same four arguments.
		/// </summary>
		public static SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, ItemCategory itemCategory, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<ShopMenu>(new MainMenuButtonDecorator(new PaiColorShopPage(itemLocation, itemCategory, prev, parent), parent), parent),
				() => { return Create(itemLocation, itemCategory, prev, parent); }, parent);
		}
	}

	/// <summary>
	/// The medal-exchange list window for pai colors. OnInitPage must run before OnUpdate or
	/// changePage, because the loader and the player window are set there.
	/// </summary>
	public class PaiColorShopPageDisp : MyItemMainWindowBase
	{

		//初期化データ
		private ILocation m_location_interface;
		/// <summary>
		/// Used to register and unregister this window as the current main window, and to supply
		/// the exchange token for purchases.
		/// </summary>
		private MyItemInfo m_my_item_info;
		/// <summary>
		/// Supplies the player's current medals for price checks and receives the updated counts
		/// after a successful exchange.
		/// </summary>
		private PlayerInfoWindow m_player_window;
		private ItemCategory m_item_category;

		//ダイアログ
		private MessageDialog m_checkDialog = null;

		//ページローダー
		private MedalExchangeListLoader m_loader;

		//パブリックメソッド
		//初期化
		public void OnInitPage(ILocation in_location_interface, MyItemInfo in_my_item_info,
			PlayerInfoWindow in_player_window, ItemCategory in_category,
			System.Action requestBackFunc)
		{
			//渡されたパラメーターを保存
			m_location_interface = in_location_interface;
			m_my_item_info = in_my_item_info;
			m_player_window = in_player_window;
			m_item_category = in_category;

			//固定ソート
			m_sort_type = ItemSort.EquipableRarityAsc;

			//背景の呼び出し
			RequestBG("PAI_MENU_EXCHANGE", 1);
			// The back button only calls the page's callback, which sets the page's next sequence.
			RequestBackButton((object sender) =>
			{
				requestBackFunc();
			});
			LocationInMenu location;
			uint id;
			string categoryName;
			// categoryName from the current location fills the second level of the directory text.
			in_my_item_info.getCurrentLocation(out location, out id, out categoryName);
			SetDirectoryText("ショップ", categoryName, null);

			//ノートスクロールのイベント登録
			EventHandler page_event = (object push_sender) =>
			{
				// The flag makes one scroll gesture trigger at most one page load, however often
				// the event fires.
				if (m_is_page_changed)
				{
					//1つのスクロールで一度しか見ない
					changePage(m_current_page);
					m_is_page_changed = false;
				}
			};

			//コンテンツのスクロール設定
			InitPageScrollEasy(2, page_event);

			//コンテンツローダの起動
			m_loader = new MedalExchangeListLoader(
				in_my_item_info,
				in_location_interface);

			// Load-watching is reset before page 1 is requested, so the first load is tracked from
			// a clean state.
			ResetWatchingContentsLoad();
			changePage(1);

			//アイテムメインウィンドウとして登録
			m_my_item_info.setCurrentMainWindow(this);
		}

		public void OnExitPage()
		{
			// Unregistered first, then the loader and any open dialog are disposed, pending page
			// refreshes are applied by closeSubWindow, and finally the window itself is disposed.
			m_my_item_info.clearCurrentMainWindow();

			if (m_loader != null)
			{
				m_loader.OnDispose();
			}

			if (m_checkDialog != null)
			{
				m_checkDialog.Dispose();
				m_checkDialog = null;
			}

			this.closeSubWindow();
			this.Dispose();
		}

		//アップデート
		public void OnUpdate()
		{
			//自身の更新
			Update();
		}

		public override void recalcStatus()
		{
		}

		//プライベートメソッド
		//ページ切り替え処理
		public override void changePage(int in_page)
		{
			//コンテンツボタンを削除
			clearContentsButton();

			//ページ番号の下限
			if (in_page < 1) { in_page = 1; }

			//指定ページの先頭アイテムから要求
			int content_head = (in_page - 1) * NUM_OF_CONTENT;

			//データローダ起動
			StartWatchingContentsLoad();
			// The request starts at item (page-1)*NUM_OF_CONTENT: with NUM_OF_CONTENT of 8, page 3
			// asks for 8 items from index 16. A page below 1 has already been clamped to 1.
			m_loader.requestLoad(
				content_head,
				NUM_OF_CONTENT,
				m_item_category,
				m_sort_type,
				OnReceiveHeader);
		}

		//メダル交換の商品が受信された時の動作
		private void OnReceiveHeader(MedalExchangeShopProduct[] in_headers, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_item_list)
		{
			// Assigned before any early return, so the loader always gets a list back, empty if
			// the page has closed.
			out_item_list = new List<LoadedItemInfo>();

			//読み込み中にページを閉じた場合
			if (this.IsShutDowned()) { return; }

			//ヘッダを受け取ったが、表示対象が存在しない場合
			if (in_top_id != 0 && (in_headers == null || in_headers.Length == 0))
			{
				// A nonzero in_top_id with no products means the requested page came back empty,
				// so the view steps back one page and loads it again.
				m_current_page--;
				changePage(m_current_page);
				return;
			}

			//コンテンツの先頭番号
			int index = 0;
			bool result_is_empty = true;
			int max_page_num = ItemDispUtil.calcMaxPageNumber(in_total_item_count, NUM_OF_CONTENT);

			//ページを制限
			UpdatePageNumber(m_current_page, max_page_num);

			//データが空では無い場合、アイコンを並べる
			if (in_headers != null && index < NUM_OF_CONTENT)
			{
				// Products that are null, not pai colors, have ID 0 or a negative category are
				// skipped without using a slot; index counts only shown icons and stops at
				// NUM_OF_CONTENT.
				foreach (MedalExchangeShopProduct h in in_headers)
				{
					if (index >= NUM_OF_CONTENT) { break; }

					ITreasureData product = h.Product;
					if (product == null) { continue; }
					if (product.ItemType != TreasureItemType.PaiColor) { continue; }

					ItemHeader header = (ItemHeader)product;

					//初期値は表示しない
					if (header.ID == 0) { continue; }

					//カテゴリが不正なものは表示しない
					if (header.Category < 0) { continue; }

					//アイコンボタンを作成、部品登録
					TreasureDispPaiColor icon = createIconButton(index, header);
					// Untouchable until its icon type has loaded in addOnItemLoadedReaction.
					icon.IsTouchable = false;
					ContentsButton btn = addContentsButton<ITreasureDisp>(icon);

					//表示する通貨
					MedalKind cheapMedalKind = ItemEquipUtil.getPreferredMedalKind(h.Price);
					// If no preferred medal kind can be found, the price is shown in gold.
					if (cheapMedalKind == MedalKind.Unknown)
					{ cheapMedalKind = MedalKind.Gold; }

					// The price tag stays NOTENOUGH unless the price can be paid from the medals
					// the player window currently reports.
					PriceTagState priceTagState = PriceTagState.NOTENOUGH;
					//メダル所持量で値段の色を変更
					if (h.Price.Enough(m_player_window.getMyMedals_Price()))
					{
						priceTagState = PriceTagState.NORMAL;
					}
					{
						icon.SetPriceInMedal(priceTagState, cheapMedalKind, h.Price[cheapMedalKind]);
						icon.SetPriceVisible(true);
					}

					//タップ時の挙動を登録
					LoadedItemInfo linfo = new LoadedItemInfo(header, HoldingAttribute.MEDAL_EXCHANGE_ARTICLE, h.Price);
					addOnItemLoadedReaction(icon, btn, linfo);
					addSubMenuReaction(icon, h, "PUSHED:" + index.ToString());

					// Each shown product is also returned to the loader with its price and
					// medal-exchange attribute.
					out_item_list.Add(linfo);

					result_is_empty = false;
					index++;
				}

				// If nothing was shown, no icon callback will ever call CheckAllContentsLoadEnd,
				// so completion is signaled here.
				if (result_is_empty)
				{
					OnAllContentsLoadEnd();
				}
			}
		}

		//設定ページから帰還した時の処理
		public override void closeSubWindow()
		{
			//更新フラグが立っていたら構成を更新
			execRefleshPageIfRequested();
		}

		//サーバからの応答でこのオブジェクトへの参照がNULLになっているか確認
		private bool IsShutDowned()
		{
			// Treated as shut down when the loader is gone or reports shutdown, or when the
			// background reference is null; late callbacks check this before touching the window.
			if (m_loader == null || (m_loader.IsShutDowned || m_bg_auth == null))
			{ return true; }
			return false;
		}

		//アイコン作成
		private TreasureDispPaiColor createIconButton(int in_content_id, ItemHeader in_header,
			bool isDefault = false)
		{
			//アイコンのひな型を作成する
			TreasureDispPaiColor paiColorIconDisp =
				new TreasureDispPaiColor(in_header, isDefault: isDefault, priority: 10, aeScreens: AEScreens.User);

			//画面設定
			AEFunctions.ConnectToLayoutPivot(paiColorIconDisp.gameObject, AEScreens.User, LayoutBase.CONTENT_CENTER,
				LayoutMode.SAFE_AREA);

			//コンテンツエリアに部品登録
			SnapToContentLayer(in_content_id, paiColorIconDisp.aeItem, "BASE");

			return paiColorIconDisp;
		}

		//アイテム読み込み後のリアクション
		private void addOnItemLoadedReaction(TreasureDispPaiColor in_button, ContentsButton in_contents_button,
			LoadedItemInfo in_linfo)
		{
			TreasureDispPaiColor button = in_button;
			ContentsButton contents_button = in_contents_button;
			// Default items are ready at once; all others stay untouchable until their icon type
			// finishes loading.
			if (button.IsDefaultItem)
			{
				button.IsTouchable = true;
				contents_button.IsReady = true;
			}
			else
			{
				// Checks run in order: page closed, button disposed by a page change, load failed.
				// If any applies, the button stays untouchable and not ready.
				button.LoadItemIconType(success =>
				{
					//すぐにページを閉じた場合、このコールがページが閉じた後に呼び出されるので回避
					if (IsShutDowned()) { return; }

					//ページ切り替え後に呼び出された場合は回避
					if (contents_button.IsDisposed) { return; } //ページ切り替えバグ対策。

					//アイコンの読み込みに失敗した場合
					if (!success) { return; }

					//読み込み完了としてタッチ可能にする
					button.IsTouchable = true;
					contents_button.IsReady = true;
					CheckAllContentsLoadEnd();
				});
			}
		}

		//アイテム操作時のリアクション
		private void addSubMenuReaction(ITreasureDisp in_button, MedalExchangeShopProduct in_item, string in_push_message = null)
		{
			// Two listeners on the same push: this one opens the exchange dialog, and the next
			// plays the button sound.
			EventHandler pushHandler =
				delegate (object sender)
				{
					requestMedalExchangeDialog(in_item);
				};
			in_button.OnPush.AddEventListener(pushHandler);

			//押下時の効果音
			in_button.OnPush.AddEventListener((object sender) =>
			{
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);
			});
		}

		//メダル交換確認メッセージ
		protected void requestMedalExchangeDialog(MedalExchangeShopProduct in_item)
		{
			// Only one dialog at a time, so taps made while a dialog is open do nothing.
			if (m_checkDialog != null) { return; }

			string message = string.Empty;
			MessageDialog.ButtonType[] btn_types;

			//表示する値段カラム
			MedalKind cheapMedalKind = ItemEquipUtil.getPreferredMedalKind(in_item.Price);
			if (cheapMedalKind == MedalKind.Unknown)
			{ cheapMedalKind = MedalKind.Gold; }

			// The same check as the price tag, run again on tap so it reflects the medals the
			// player holds now.
			PriceTagState state = PriceTagState.NOTENOUGH;
			//メダル所持量で値段の色を変更
			if (in_item.Price.Enough(m_player_window.getMyMedals_Price()))
			{
				state = PriceTagState.NORMAL;
			}

			//メダルが足りる場合、交換するか確認メッセージを出す
			if (state == PriceTagState.NORMAL)
			{
				if (cheapMedalKind == MedalKind.Bronze)
				{ message += "銅メダル "; }
				else if (cheapMedalKind == MedalKind.Silver)
				{ message += "銀メダル "; }
				else if (cheapMedalKind == MedalKind.Gold)
				{ message += "金メダル "; }
				else
				{ }
				// The message is the chosen medal's label, then that medal's price from
				// in_item.Price, then the confirmation text; this dialog offers OK and Cancel.
				message = message + in_item.Price[cheapMedalKind] + "枚と交換します\nよろしいですか？";

				//「キャンセル」ボタンも表示
				btn_types = new MessageDialog.ButtonType[] {
					MessageDialog.ButtonType.OK,
					MessageDialog.ButtonType.Cancel,
				};
			}
			else
			{
				//メダルが足りない場合、エラー警告のみセット
				message += "メダルが足りません";

				// When medals are short, the dialog only has OK, and pressing it buys nothing.
				btn_types = new MessageDialog.ButtonType[] {
					MessageDialog.ButtonType.OK,
				};
			}

			m_checkDialog = new MessageDialog_IgnoreBackKey(message, btn_types);
			// The dialog is disposed and cleared before acting, so a new one can open. A purchase
			// starts only on OK when the state was NORMAL.
			m_checkDialog.OnPush.AddOnceEventListener((MessageDialog.ButtonType btn) =>
			{
				//入力を受けたらすぐにダイアログを削除
				m_checkDialog.Dispose();
				m_checkDialog = null;

				//「はい」の場合、
				if (btn == MessageDialog.ButtonType.OK)
				{
					if (state == PriceTagState.NORMAL)
					{
						//購入させる
						requestBuyItem(in_item);
					}
				}

			});
		}

		//アイテム購入処理を走らせる
		private void requestBuyItem(MedalExchangeShopProduct in_item)
		{
			// Raised before the request. It is lowered right here if nothing could be sent,
			// otherwise in onReceiveBuyItemCallback.
			ItemEquipUtil.IsExchangingMedal = true;
			bool sendRequestSuccess = false;

			//交換する商品が牌カラーの場合
			if (in_item.Product.ItemType == TreasureItemType.PaiColor)
			{
				//装備データ
				MyItemInfo.MyEquipItem product = new MyItemInfo.MyEquipItem((ItemHeader)in_item.Product, m_location_interface, in_item.Price);

				//売り物データのフォーマットを送る
				ShopData node = new ShopData();
				// A request is sent only when shop data can be extracted from the equip item;
				// otherwise the failure warning below is shown.
				bool getShopDataResult = product.getShopData(out node);

				//データ抽出に成功した場合
				if (getShopDataResult)
				{
					//購入中は、処理が返答されるまでエフェクトを継続
					ItemDispUtil.addNowLoadingEffect(1);

					// The exchange token from the item info is sent with the shop data and the
					// product header.
					ItemEquipUtil.requestMedalExchangeDirect(
						node,
						(ItemHeader)in_item.Product,
						m_my_item_info.ExchangeToken,
						onReceiveBuyItemCallback);

					//送信成功
					sendRequestSuccess = true;
				}
			}

			//リクエストが送信できなかった場合
			if (!sendRequestSuccess)
			{
				//失敗の警告を出す
				ItemDispUtil.requestWarnMessage(
					"交換に失敗しました",
					2.0f);
				//交換中フラグを解除
				ItemEquipUtil.IsExchangingMedal = false;
			}
		}

		//交換の応答を受け取った場合
		private void onReceiveBuyItemCallback(bool success, HttpStatusCode statusCode, BuyResponseCode responseCode, BuyErrorReason errorReason, ITreasureData[] buyItem, int beforeBronzeMedal, int beforeSilverMedal, int beforeGoldMedal, int afterBronzeMedal, int afterSilverMedal, int afterGoldMedal)
		{
			//ローディングエフェクトを解除
			ItemDispUtil.decNowLoadingEffect(1);

			// Success requires both the success flag and a SUCCESS code. On success the medals are
			// set to the after-exchange counts, the confirm buttons are updated, and the current
			// page is reloaded.
			if (success && responseCode == BuyResponseCode.SUCCESS)
			{
				//サクセス音
				SoundManager.requestSceneSE(SoundDefines.MENU_SE_ITEM_SOLD);

				RequestPageReflesh = true;
				//所持メダルを反映。使用アイテムを整合
				m_player_window.UpdatePlayerProfile_Medal(
					afterBronzeMedal, afterSilverMedal, afterGoldMedal);
				ItemEquipUtil.requestConfirmButtons(
					m_my_item_info,
					m_player_window);
				changePage(m_current_page);
			}

			//交換に失敗した場合
			else
			{
				// ERROR responses with one of three known reasons show their own warning; every
				// other failure gets the generic message. TOKEN_DIFFER shows the same text as the
				// generic message.
				bool sendErrorMessage = true;

				//エラー理由ごとの警告
				if (responseCode == BuyResponseCode.ERROR)
				{
					if (errorReason == BuyErrorReason.MEDAL_NOT_ENOUGH)
					{
						ItemDispUtil.requestWarnMessage(
							"メダルが足りません",
							2.0f);
						sendErrorMessage = false;
					}
					else if (errorReason == BuyErrorReason.OVER_CAPACITY)
					{
						ItemDispUtil.requestWarnMessage(
							"空きがないため\n交換できません",
							2.0f);
						sendErrorMessage = false;
					}
					else if (errorReason == BuyErrorReason.TOKEN_DIFFER)
					{
						ItemDispUtil.requestWarnMessage(
							"交換に失敗しました",
							2.0f);
						sendErrorMessage = false;
					}
				}

				//それ以外の場合
				if (sendErrorMessage)
				{
					ItemDispUtil.requestWarnMessage(
						"交換に失敗しました",
						2.0f);
				}
			}
			//交換中フラグを解除
			ItemEquipUtil.IsExchangingMedal = false;
		}
	}
}
