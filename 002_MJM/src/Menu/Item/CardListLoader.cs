/*
 * Loads one page of the player's owned cards. requestLoad records the top id and sort of the
 * request as the last order, then asks the local item store. onReceiveCardList keeps a reply only
 * if it matches that order, so replies to earlier requests are dropped. It wraps each non-null
 * card as an owned item and hands the list to the stored callback.
 */
using System.Collections.Generic;
using MJM;

namespace Menu.Item
{
	public class CardListLoader : ListLoaderBase
	{
		public delegate void OnReceiveHeaderCallback( List<ILoadedItem> in_loaded_item_list, int in_top_id, int in_total_item_count );
		private OnReceiveHeaderCallback m_on_receive_header_callback;

		public CardListLoader(MyItemInfo in_my_item_info, ILocation in_location_interface) : base(in_my_item_info, in_location_interface)
		{
		}

		public void requestLoad(int top_id, int nb_item, MJM.Item.ItemSort in_sort_type, MJM.CardItem.CardItemHeader in_initial_equip_card, OnReceiveHeaderCallback in_on_receive_header)
		{
			m_on_receive_header_callback = in_on_receive_header;
			setLastOrder( top_id, in_sort_type );

			initForLoadItems();
			if( IsShutDowned ){
				return;// 立ち消え
			}

			// Paired with the decrement at the start of onReceiveCardList. That decrement runs
			// even for stale replies.
			MJM.Item.ItemDispUtil.addNowLoadingEffect(1);
			MJM.Item.LocalItemDB.RequestCardBinderItemList( top_id, nb_item, in_sort_type, in_initial_equip_card, MJM.CardItem.CardItemManager.GetCardItem(), onReceiveCardList );
		}

		// カードの所有リスト受信
		void onReceiveCardList( int index, int count, MJM.Item.ItemSort itemSort, int totalItemCount, bool existUsedCard, MJM.CardItem.CardBinderCardItem [] cardItems ){
			MJM.Item.ItemDispUtil.decNowLoadingEffect(1);
			if( !isSameAsLastOrder( index, itemSort ) ){
				return;
			}
			clearLastOrder();
			initForReceiveHeader();

			// The loaded state has already been reset, but a null array invokes no callback.
			if (cardItems == null) {
				return;
			}

			// 立ち消え
			if( IsShutDowned ){
				return;
			}

			foreach( MJM.CardItem.CardBinderCardItem item in cardItems ){
				if(item == null){
					continue;
				}

				LoadedCardInfo loaded_card_info = new LoadedCardInfo(item, HoldingAttribute.MY_ITEM);
				addLoadedItem( loaded_card_info );
			}
			if( m_on_receive_header_callback != null ){
				m_on_receive_header_callback.Invoke( getLoadedItemList(), index, totalItemCount );
			}
		}
	}
}
