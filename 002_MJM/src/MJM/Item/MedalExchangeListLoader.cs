/*
 * Loads one page of medal-exchange shop products into the item list. requestLoad records the
 * requested start index and sort order, then asks LocalItemDB for that page if the location is a
 * ShopLocation, and onReceiveItemList handles the reply. A reply is accepted only if it matches
 * the last recorded order, so a reply to a superseded request is ignored. When a reply is
 * accepted, its exchange token is stored on the shared MyItemInfo, and the caller's header
 * callback chooses which LoadedItemInfo entries to add and fetch textures for.
 */
using UnityEngine;

namespace MJM.Item
{
    public class MedalExchangeListLoader : Menu.Item.ListLoaderBase
    {
        public delegate void OnReceiveHeaderCallback(
            MedalExchangeShopProduct[] in_items,
            int in_top_id,
            int in_total_item_count,
            out System.Collections.Generic.List<Menu.Item.LoadedItemInfo> out_request_items);

        /// <summary>
        /// header受信時コールバック
        /// </summary>
        private OnReceiveHeaderCallback m_on_receive_header_callback = null;

        /// constructor
		public MedalExchangeListLoader(Menu.Item.MyItemInfo in_my_item_info, Menu.Item.ILocation in_location_interface)
            : base(in_my_item_info, in_location_interface)
		{
		}

        // ロード要求(in_category: 動的UIDなら0を指定)
		public void requestLoad(
			int top_id,
			int nb_item,
			ItemCategory in_category,
			ItemSort in_sort_type,
			OnReceiveHeaderCallback in_on_receive_header)
		{
			// Stored before the request so onReceiveItemList can hand the reply back to this
			// caller; a later requestLoad replaces it.
			m_on_receive_header_callback = in_on_receive_header;

			// ロードリクエストした時点の位置を記録しておく
			this.setLastOrder(top_id, in_sort_type);

			// アイテムリクエストの削除
			this.initForLoadItems();

			// 破棄
			if (this.IsShutDowned)
			{
				return;
			}

			{	//	メダル交換
				Menu.Item.ShopLocation shop_location = this.LocationInterface as Menu.Item.ShopLocation;
				if (shop_location != null)
				{
					// Passes onReceiveItemList as the reply handler; other location types send no
					// request at all.
					LocalItemDB.RequestMedalExchangeShopItemList(
						shop_location.m_shop,
						in_category,
						this.m_my_item_info.CurrentCharaType,
						top_id, nb_item, in_sort_type,
						this.onReceiveItemList);
				}
			}
		}

		// アイテムリスト受信
		private void onReceiveItemList(
			ShopData shop,
			int index,
			int count,
			ItemSort itemSort,
			int totalItemCount,
            MedalExchangeShopProduct[] items,
            string exchangeToken)
		{
			// 最後にロード要求した時と同じ条件かチェック
			if (this.isSameAsLastOrder(index, itemSort) == false)
			{
				return;
			}
			// 最後に要求した時の情報は消す
			this.clearLastOrder();

			// スクロールヘッダーの作成
			this.initForReceiveHeader();

			// サーバーとの通信エラー
            if (items == null)
            {
                // The header was already rebuilt above, so a failed fetch still leaves the list
                // reset but adds no items.
                return;
            }

			// 破棄
			if (this.IsShutDowned)
			{
				return;
			}

            // The token from each accepted reply overwrites the previous one on the shared
            // MyItemInfo.
            this.m_my_item_info.ExchangeToken = exchangeToken;

			// ロードするアイテム情報
            System.Collections.Generic.List<Menu.Item.LoadedItemInfo> loaded_item_info_list = null;
			if (m_on_receive_header_callback != null)
			{
                m_on_receive_header_callback(
                    items, index, totalItemCount,
                    out loaded_item_info_list);
			}

			// データ追加
			foreach (Menu.Item.LoadedItemInfo loaded_item_info in loaded_item_info_list)
			{
				// Each entry chosen by the header callback is added and then has its texture
				// requested for the current character type.
				this.addLoadedItem(loaded_item_info);
				this.requestLoadCustomizeItemTexture(loaded_item_info, this.m_my_item_info.CurrentCharaType);
			}
		}
    }
}
