/*
 * Loads one page of temporary-storage treasure headers from LocalItemDB, then queues texture loads
 * for the items the page returns. requestLoad remembers the callback and top index, shows a
 * loading effect and asks LocalItemDB. onReceiveItemList drops replies whose index doesn't match
 * the last order, passes the headers to the callback, and registers and texture-loads each item
 * info the callback returns.
 */
using MJM.Item;
using AsyncTexture;
using System.Collections.Generic;
using UnityEngine;

namespace Menu.Item
{
    public class TreasureListLoader : ListLoaderBase
    {
        public delegate void OnReceiveHeaderCallback( ITreasureData[] in_items, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_request_items );

        private OnReceiveHeaderCallback m_on_receive_header_callback = null;
        
        // ---------------------------
        // Constractor/Destractor

        public TreasureListLoader(MyItemInfo in_my_item_info, ILocation in_location_interface) : base(in_my_item_info, in_location_interface)
        {
        }

        // ---------------------------
        // Public Methods

        // 1. リクエスト
        public void requestLoad( int top_id, int nb_item, OnReceiveHeaderCallback in_on_receive_header)
        {
            // The callback is replaced on each request, so only the latest caller receives
            // headers.
            m_on_receive_header_callback = in_on_receive_header;

            setLastOrder( top_id );
            initForLoadItems();
            if (IsShutDowned)
                return;

            MyItemLocation my_item_loc = LocationInterface as MyItemLocation;
            if (my_item_loc != null)
            {
                // Each request adds one to the loading effect, and each reply removes one before
                // the stale-order check, so the count balances even for dropped replies.
                ItemDispUtil.addNowLoadingEffect(1);
                LocalItemDB.RequestTemporaryItemList(my_item_loc.m_item_location, top_id, nb_item, onReceiveItemList);
            }
        }

        // 2. ストレージからの受信(LocalItemDB)
        private void onReceiveItemList(int index, int count, int totalItemCount, ITreasureData[] items)
        {
            ItemDispUtil.decNowLoadingEffect(1);
            // レスポンスが遅れてきてもロード要求は完了={"テクスチャは表示したいから"}
            if (!isSameAsLastOrder(index))
                return;
            this.clearLastOrder();

            initForReceiveHeader();
            if (IsShutDowned)
                return;

            if (items == null)
                return;

            if (m_on_receive_header_callback != null)
            {
                List<LoadedItemInfo> request_linfo_list = null;
                m_on_receive_header_callback.Invoke(items, index, totalItemCount, out request_linfo_list);

                foreach (var linfo in request_linfo_list)
                {
                    addLoadedItem(linfo);
                    // Textures are requested for the character type that is current when the reply
                    // arrives.
                    requestLoadCustomizeItemTexture(linfo, m_my_item_info.CurrentCharaType);
                }
            }
        }
        
    }
}
