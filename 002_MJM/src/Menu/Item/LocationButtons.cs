/*
 * Requests location or shop lists from LocalItemDB and turns each reply into a list of ButtonData
 * for the caller. requestMyItemButtons and requestShopButtons each store the caller's callback,
 * raise the now-loading effect by one and start the request. The matching receive handler lowers
 * the effect by one, maps each entry's type to a LocationInMenu, wraps the entry in MyItemLocation
 * or ShopLocation and passes the list to the stored callback. Both requests share
 * m_receive_callback, so a second request replaces the first one's receiver. No widgets are built
 * here; ButtonData builds them later.
 */
using System.Collections.Generic;
using MJM.Item;
using UnityEngine;

namespace Menu.Item
{
    public partial class LocationButtons
    {
        private AEAuthFileSet m_ae_file_set;
        private int m_priority;
        private DraveBex.AEScreens m_ae_screen;

		// ボタン受け取り時のコールバック
		private ButtonsReceivedCallback m_receive_callback = null;

		/// <summary>
		/// Optional receiver of the raw location array, set only by requestMyItemButtons.
		/// </summary>
		private ItemLocationsReceivedCallback m_location_list_callback = null;

        // constructor
        public LocationButtons(AEAuthFileSet in_ae_file_set, int in_priority, DraveBex.AEScreens in_ae_screen)
		{
			m_ae_file_set = in_ae_file_set;
			m_priority    = in_priority;
            m_ae_screen   = in_ae_screen;

			m_receive_callback = null;
			m_location_list_callback = null;
		}


        //--
        //
        // いつもの保管場所
        // 
        //--
        //	===========================
        //	いつもの保管場所ボタンの要求
        public void requestMyItemButtons(ButtonsReceivedCallback in_delegate, ItemLocationsReceivedCallback in_location_list_callback = null)
        {
			this.m_receive_callback = in_delegate;
			this.m_location_list_callback = in_location_list_callback;

			// Balanced by decNowLoadingEffect(1) at the start of OnMyItemLocationsReceived, which
			// runs before any early return.
			ItemDispUtil.addNowLoadingEffect(1);

            // 通信
            LocalItemDB.RequestItemLocationList(OnMyItemLocationsReceived);
        }

		//	===========================
		//	いつもの保管場所ボタンの作成(メニューマニュアル出力用)
        public List<LocationButtons.ButtonData> createMyItemMenuSubButtons()
        {
			// Builds fixed medal and ticket entries with zero counts and sends no request, for the
			// menu manual output.
			List<LocationButtons.ButtonData> button_info = new List<LocationButtons.ButtonData>();
			// メダル
			button_info.Add(new LocationButtons.ButtonData(ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.MEDAL), 0, 0, 0, this.m_ae_file_set, this.m_priority, this.m_ae_screen));
			// チケット
			button_info.Add(new LocationButtons.ButtonData(ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.TICKET), 0, 0, 0, this.m_ae_file_set, this.m_priority, this.m_ae_screen));

			return ( button_info );
        }

        //	===========================
        //	いつもの保管場所ボタンの受信
        private void OnMyItemLocationsReceived(ItemLocation[] in_locations)
        {
			ItemDispUtil.decNowLoadingEffect(1);

			// Called before the null check, so this callback also receives a null array when the
			// request fails.
			if (this.m_location_list_callback != null)
			{
				this.m_location_list_callback(in_locations);
			}

			if (in_locations == null)
			{
				return;
			}

			if (m_receive_callback == null)
			{
				return;
			}

			List<ButtonData> button_info = new List<ButtonData>();

			// Counts only garage entries: for locations [Closet, Garage, Temporary, Garage], the
			// garages get numbers 1 and 2 and the others get 0.
			uint garage_no = 1;

			foreach (ItemLocation loc in in_locations)
			{
				LocationInMenu loc_in_menu = LocationInMenu.NONE;
				uint now_garage_no = 0;

				switch (loc.LocationType)
				{
					// クローゼット
					case ItemLocationType.Closet:
						loc_in_menu = LocationInMenu.CLOSET;
						break;

					// カードバインダー
					case ItemLocationType.CardBinder:
						loc_in_menu = LocationInMenu.CARD_BINDER;
						break;

					// 引換所
					case ItemLocationType.Temporary:
						loc_in_menu = LocationInMenu.TEMPORARY;
						break;

					// 車庫
					case ItemLocationType.Garage:
						loc_in_menu = LocationInMenu.GARAGE;

						now_garage_no = garage_no;
						++garage_no;
						break;

					// キャラクターセレクター
					case ItemLocationType.CharaSelector:
						loc_in_menu = LocationInMenu.CHARA_SELECTOR;
						break;

					// ボイスセレクター
					case ItemLocationType.VoiceSelector:
						loc_in_menu = LocationInMenu.VOICE_SELECTOR;
						break;

					// BGMセレクター
					case ItemLocationType.BgmSelector:
						loc_in_menu = LocationInMenu.BGM_SELECTOR;
						break;

					// カラーセレクター
					case ItemLocationType.PaiColorSelector:
						loc_in_menu = LocationInMenu.PAI_COLOR_SELECTOR;
						break;

					// 和了专用エフェクトセレクター
					case ItemLocationType.AgariEffectSelector:
						loc_in_menu = LocationInMenu.AGARI_EFFECT_SELECTOR;
						break;

					// Unmapped location types keep NONE but still get a ButtonData, for which
					// createButton returns no widget.
					default:
						break;
				}

				// インターフェイス作成
				MyItemLocation loc_interface = new MyItemLocation(loc_in_menu, loc);

				// ボタン情報登録
				ButtonData button_data = new ButtonData(loc_interface, now_garage_no, loc.UseCount, loc.Capacity, m_ae_file_set, m_priority, m_ae_screen);

				button_info.Add(button_data);
			}

			// ボタンを受け取ったことを通知
			m_receive_callback(button_info);
        }

        //	===========================
        //	ショップボタンの要求
        public void requestShopButtons(ButtonsReceivedCallback in_delegate)
        {
			this.m_receive_callback = in_delegate;

			ItemDispUtil.addNowLoadingEffect(1);

            // 通信
            LocalItemDB.RequestShopList(this.OnShopListReceived);
        }


        //	===========================
        //	ショップリストボタンの受信
        private void OnShopListReceived(ShopData[] in_shops)
        {
			// Balances the load count raised in requestShopButtons and runs before the null check,
			// so the effect ends on failure too.
			ItemDispUtil.decNowLoadingEffect(1);

			if (in_shops == null)
			{
				return;
			}

			if (this.m_receive_callback == null)
			{
				return;
			}

			List<ButtonData> button_info = new List<ButtonData>();

			foreach (ShopData shop in in_shops)
			{
				LocationInMenu loc_in_menu;

				switch (shop.Type)
				{
					// メダル交換所
					case ShopType.MedalExchange:
						loc_in_menu = LocationInMenu.MEDAL_EXCHANGE;
						break;

					// ショップ
					case ShopType.Normal:
						loc_in_menu = LocationInMenu.SHOP;
						break;


					// カラー引換所
					case ShopType.PaiColorExchange:
						loc_in_menu = LocationInMenu.PAI_COLOR_EXCHANGE;
						break;

					// WEBショップ
					case ShopType.WebShop:
						loc_in_menu = LocationInMenu.WEB_SHOP;
						break;

					// NOAH
					case ShopType.NoahOffer:
						loc_in_menu = LocationInMenu.NOAH;
						break;

					// ニックネーム変更
					case ShopType.ChangeNickname:
						loc_in_menu = LocationInMenu.CHANGE_NICKNAME;
						break;


					// 和了专用エフェクト引換所
					case ShopType.AgariEffectExchange:
						loc_in_menu = LocationInMenu.AGARI_EFFECT_EXCHANGE;
						break;


					// Unlisted shop types still get a button entry with NONE.
					default:
						loc_in_menu = LocationInMenu.NONE;
						break;
				}
				ShopLocation loc_interface = new ShopLocation(loc_in_menu, shop);

				// ボタン情報登録
				ButtonData button_data = new ButtonData(loc_interface, shop.ShopID, 0, 0, m_ae_file_set, m_priority, m_ae_screen);

				// The shop ID fills the garage-number slot, and use count and capacity are 0
				// because shop buttons display neither.
				button_info.Add(button_data);
			}

			// ボタンを受け取ったことを通知
			this.m_receive_callback(button_info);
	    }
	}
}
