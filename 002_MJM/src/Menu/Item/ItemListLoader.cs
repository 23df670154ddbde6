/*
 * Loads item headers from LocalItemDB for a menu list and turns them, through a caller-supplied
 * callback, into loaded items whose customize textures are then requested. requestLoad records the
 * requested top id and sort, so that onReceiveItemList drops a late reply for an older request.
 * requestLoadDefaultItem has no such check. Both paths raise the now-loading effect before the
 * request and lower it first thing in the reply, so the count stays balanced even when a reply is
 * discarded.
 */
using System.Collections.Generic;
using UnityEngine;
using MJM;
using MJM.Item;

namespace Menu.Item
{
	public class ItemListLoader : ListLoaderBase
	{
		/// <summary>
		/// Overwritten by each request, so a reply is handled by whichever callback was registered
		/// last.
		/// </summary>
		private OnReceiveHeaderCallback	m_on_receive_header_callback;

		public ItemListLoader( MyItemInfo in_my_item_info, ILocation in_location_interface ) : base( in_my_item_info, in_location_interface )
		{
		}

		public void requestLoad( ItemLocation in_location, ItemCategory in_category, int in_top_id, int nb_item, ItemSort in_sort_type, OnReceiveHeaderCallback in_on_receive_header )
		{
			m_on_receive_header_callback = in_on_receive_header;
			setLastOrder( in_top_id, in_sort_type );
			initForLoadItems();
			// The loading effect is added only after this check, matching the single decrement in
			// the reply.
			if ( IsShutDowned )
			{
				return;
			}
			ItemDispUtil.addNowLoadingEffect( 1 );
			LocalItemDB.RequestItemList( m_my_item_info.CurrentCharaType, in_category, in_location, in_top_id, nb_item, in_sort_type, onReceiveItemList );
		}
		private void	onReceiveItemList( CharacterType charaType, ItemCategory itemCategory, int top_id, int count, ItemSort itemSort, int totalItemCount, ItemHeader[] headers )
		{
			ItemDispUtil.decNowLoadingEffect( 1 );
			// Example: requestLoad with top id 0, then again with top id 20 before the first reply
			// arrives. The reply for 0 no longer matches and is ignored.
			if ( isSameAsLastOrder( top_id, itemSort ) == false )
			{
				return;
			}
			clearLastOrder();
			
			initForReceiveHeader();
			if ( IsShutDowned )
			{
				return;
			}
			if ( m_on_receive_header_callback != null )
			{
				List<LoadedItemInfo> request_items = null;
				// The callback decides which headers become items; each returned item is added and
				// its texture is requested for the reply's character type.
				m_on_receive_header_callback( headers, top_id, totalItemCount, out request_items );
				foreach ( LoadedItemInfo request_item in request_items )
				{
					addLoadedItem( request_item );
					requestLoadCustomizeItemTexture( request_item, charaType );
				}
			}
		}

		public void requestLoadDefaultItem( CharacterType in_chara_type, OnReceiveHeaderCallback in_on_receive_header )
		{
			m_on_receive_header_callback = in_on_receive_header;
			initForLoadItems();
			if ( IsShutDowned )
			{
				return;
			}
			ItemDispUtil.addNowLoadingEffect( 1 );
			LocalItemDB.RequestDefaultItemList( in_chara_type, onReceiveDefaultItemList );
		}
		private void	onReceiveDefaultItemList( CharacterType charaType, ItemHeader[] headers )
		{
			ItemDispUtil.decNowLoadingEffect( 1 );
			// Empty or missing default lists end here, after the loading effect has already been
			// lowered.
			if ( headers == null || headers.Length == 0 )
			{
				return;
			}
			if ( IsShutDowned )
			{
				return;
			}
			if ( m_on_receive_header_callback != null )
			{
				List<LoadedItemInfo> request_items = null;
				// Default lists are passed whole, with top id 0 and the total count equal to the
				// array length.
				m_on_receive_header_callback( headers, 0, headers.Length, out request_items );
				foreach ( LoadedItemInfo request_item in request_items )
				{
					addLoadedItem( request_item );
					requestLoadCustomizeItemTexture( request_item, charaType );
				}
			}
		}

		public delegate void	OnReceiveHeaderCallback( ItemHeader[] in_headers, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_request_items ); 
	}
}
