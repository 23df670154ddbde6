/*
 * Builds and pages the MY item menu screen. The constructor sets up the background, title and page
 * scrolling, resets the current location, and asks LocationButtons for the item buttons. When they
 * arrive, OnLocationButtonsReceived appends the sub buttons and shows page 1. changePage creates
 * one page of buttons and wires each button's push handlers; most of them end by storing the
 * screen to open next in m_next_sequence, which NextSequence exposes. OnExit disposes every held
 * button entry and then the window itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AEWidget;
using Sound;
using MJM;

namespace Menu.Item
{
	class MyItemMenuDisp : MyItemMainWindowBase
	{
		MenuSequenceManager m_manager;
		MyItemInfo m_my_item_info;
		LocationButtons m_location_buttons;
		/// <summary>
		/// Null until OnLocationButtonsReceived accepts a list, and changePage does nothing while
		/// it is null; the entries are disposed in OnExit.
		/// </summary>
		List<LocationButtons.ButtonData> m_button_data;

		/// <summary>
		/// Stays null until a button handler assigns it; a later handler overwrites an earlier one.
		/// </summary>
		protected MJM.Sequence.SequenceBase<MenuSequenceManager> m_next_sequence;
		public MyItemMenuDisp(MenuSequenceManager in_manager)
		{
			m_manager = in_manager;
			m_my_item_info = m_manager.myItemInfo;
			m_next_sequence = null;
			RequestBG(DraveBex.FileSets.MENU.ITEM.CompList.MYITEM_MENU , 1);
			//画面タイトル
			SetDirectoryText("MYアイテム", null, null);
			// The scroll callback rebuilds the page only when the base class has flagged a page
			// change, and clears the flag so the next push does not rebuild again.
			AEWidget.EventHandler push_cb = delegate( object push_sender ) {
				if( m_is_page_changed )
				{
					changePage( m_current_page );
					m_is_page_changed = false;
				}
			};
			InitPageScrollEasy(2,push_cb);
			// Cleared here so that only a later button press picks a location, through the
			// OnPushAnimEnded handler in changePage.
			m_my_item_info.setCurrentLocation( LocationInMenu.NONE , 0 );
			m_button_data = null;
			// Buttons arrive later through OnLocationButtonsReceived, so no content is shown
			// before that callback runs.
			m_location_buttons = new LocationButtons(m_auth_file_set , 2 , DraveBex.AEScreens.User);
			m_location_buttons.requestMyItemButtons( OnLocationButtonsReceived );
		}

		//無いから空実装
		public override void closeSubWindow()
		{

		}

		public  MJM.Sequence.SequenceBase<MenuSequenceManager> NextSequence
		{
			get{ return m_next_sequence; }
			// The setter ignores assignments, so the value changes only through m_next_sequence.
			private set{}
		}

		/// <summary>
		/// Every ButtonData entry is disposed before the window's own Dispose, and the list is
		/// dropped so a late changePage returns early.
		/// </summary>
		public void OnExit()
		{
			m_location_buttons = null;
			if( m_button_data != null )
			{
				int button_data_count = m_button_data.Count;
				for( int i = 0 ; i < button_data_count ; ++i )
				{
					m_button_data[i].Dispose();
				}
				m_button_data.Clear();
				m_button_data = null;
			}
			Dispose();
		}

		private void OnLocationButtonsReceived( List<LocationButtons.ButtonData> in_buttons )
		{
			if( in_buttons == null )
			{
				return;
			}
			if( m_bg_auth == null )
			{
				//強制終了された時用の場所
				return;
			}
			// The received list is kept as is and the sub buttons are appended to it, so they
			// appear after the location buttons on the last pages.
			m_button_data = in_buttons;

			List<LocationButtons.ButtonData>tmp_list = m_location_buttons.createMyItemMenuSubButtons ();
			int tmp_list_count = tmp_list.Count;
			for (int i = 0; i < tmp_list_count; i++) {
				m_button_data.Add (tmp_list [i]);
			}
			tmp_list.Clear (); tmp_list = null;

			changePage( 1 );
		}

		//使ってないから、空実装
		public override void recalcStatus()
		{

		}

		public override void changePage(int in_page)
		{
			if( m_button_data == null )
			{
				return;
			}
			int data_num = m_button_data.Count;
			if( data_num < 1 )
			{
				return;
			}
			// Ceiling division: if NUM_OF_CONTENT were 6 and there were 13 entries, final_page =
			// 12/6+1 = 3, and page 3 starts at index 12 with count = min(6,1) = 1.
			int final_page = (data_num-1) / NUM_OF_CONTENT + 1;
			// Clamps to 1..final_page, so with 3 pages a request for 0 shows page 1 and a request
			// for 5 shows page 3.
			in_page = Mathf.Min( final_page , Mathf.Max( 1 , in_page ) );
			int start_idx = ( in_page - 1 ) * NUM_OF_CONTENT;
			int count = Mathf.Min( NUM_OF_CONTENT , data_num - start_idx );

			clearContentsButton();
			for( int i = 0 ; i < count ; ++i )
			{
				// data is declared inside the loop, so each lambda below captures its own entry.
				var data = m_button_data[start_idx + i];
				var button = data.createButton();
				// The skipped entry still uses up its slot i, so later buttons keep their
				// positions and leave a gap.
				if( button == null )
				{
					//追加しない場合はスルー
					continue;
				}
				SnapToContentLayer( i , button.aeItem );
				button.OnPush.AddEventListener( ( object sender )=>
				                               {
					SoundManager.requestSystemSE( SoundDefines.SYS_SE_BUTTON_TYPE2 ,      SoundManager.SourceCategory.SE_2D , false , 0 , null );
				} );
				// Every button records its location and garage id in m_my_item_info; the cases
				// below then add the destination-specific handlers.
				button.OnPushAnimEnded.AddOnceEventListener(( object sender )=>
				                                            {
					m_my_item_info.setCurrentLocation( data.m_location_interface.LocInMenu , data.m_garage_id );
				} );
				switch (data.m_location_interface.LocInMenu) {
				// Closet and garage both request the equipped items, the default items for the
				// current character type and the location list before choosing the next page.
				case LocationInMenu.CLOSET:
					button.OnPushAnimEnded.AddOnceEventListener( ( object sender )=>
					                                             {
						m_my_item_info.requestDownloadEquipItems();
						m_my_item_info.requestDownloadDefaultItems (m_my_item_info.CurrentCharaType);
						m_my_item_info.requestLocationList();
						m_next_sequence = MyItemSelectCategoryPage.Create( data.m_location_interface , MyItemMenu.Create( m_manager ) , m_manager );
					} );
					break;
				case LocationInMenu.GARAGE:
					button.OnPushAnimEnded.AddOnceEventListener( ( object sender )=>
					                                             {
						m_my_item_info.requestDownloadEquipItems();
						m_my_item_info.requestDownloadDefaultItems (m_my_item_info.CurrentCharaType);
						m_my_item_info.requestLocationList();
						m_next_sequence = GarageSelectCategoryPage.Create( data.m_location_interface , MyItemMenu.Create( m_manager ) , m_manager );
					} );
					break;
				case LocationInMenu.CARD_BINDER:
					button.OnPushAnimEnded.AddOnceEventListener( ( object sender )=>
					                                             {
						// A location that is not a MyItemLocation leaves m_next_sequence
						// unchanged, so the press opens nothing.
						MyItemLocation location_interface = data.m_location_interface as MyItemLocation;
						if( location_interface!=null )
						m_next_sequence = CardBinderPage.Create( location_interface.m_item_location , MyItemMenu.Create( m_manager ) , m_manager );
					} );
					break;
				case LocationInMenu.TEMPORARY:
					button.OnPushAnimEnded.AddOnceEventListener( ( object sender )=>
					                                             {
						MyItemLocation location_interface = data.m_location_interface as MyItemLocation;
						if( location_interface!=null )
						{
							m_my_item_info.requestLocationList();
							m_next_sequence = TemporaryPage.Create( location_interface.m_item_location , MyItemMenu.Create( m_manager ) , m_manager );
						}
					} );
					break;
				case LocationInMenu.MEDAL:
					button.OnPushAnimEnded.AddEventListener( ( object sender )=>
					                                         {
						m_next_sequence=MedalPage.Create( MyItemMenu.Create( m_manager ) , m_manager );
					} );
					break;
				case LocationInMenu.TICKET:
					// Without WebView support, the push opens an external browser and
					// m_next_sequence is never set, so the menu stays on screen.
					if( WebView.IsWebViewSupported )
					{
						button.OnPushAnimEnded.AddEventListener( ( object sender )=>
						                                         {
							m_next_sequence=TicketPage.Create( MyItemMenu.Create( m_manager ) , m_manager );
						} );
					}
					else
					{
						button.OnPush.AddEventListener( ( object sender )=>
						                                {
							TicketPage.OpenBrowser();
						} );
					}
					break;
				case LocationInMenu.CHARA_SELECTOR:
					// The next sequence is set only when requestMyItemMenuExitDialog invokes this
					// handler, not directly on the press.
					ItemEquipUtil.MyItemMenuExitHandler tmp_delegate = (UnityEngine.Object sender)=>{
						m_next_sequence = CharaSelectorPage.Create( data.m_location_interface , MyItemMenu.Create( m_manager ) , m_manager );
					};
					button.OnPushAnimEnded.AddEventListener( ( object sender )=>
					                                         {
						ItemEquipUtil.requestMyItemMenuExitDialog( m_my_item_info , m_manager.playerInfoWindow , tmp_delegate );
					} );
					break;
				case LocationInMenu.VOICE_SELECTOR:
					// Same flow as the character selector, but it leads to the voice selector
					// page.
					ItemEquipUtil.MyItemMenuExitHandler tmp_delegate2 = (UnityEngine.Object sender)=>{
						m_next_sequence = VoiceSelectorPage.Create( data.m_location_interface , MyItemMenu.Create( m_manager ) , m_manager );
					};
					button.OnPushAnimEnded.AddEventListener( ( object sender )=>
					                                         {
						ItemEquipUtil.requestMyItemMenuExitDialog( m_my_item_info , m_manager.playerInfoWindow , tmp_delegate2 );
					} );
					break;
				case LocationInMenu.BGM_SELECTOR:
					button.OnPushAnimEnded.AddEventListener( ( object sender )=>
					                                         {
						m_next_sequence = BgmCategoryPage.Create( data.m_location_interface , MyItemMenu.Create( m_manager ) , m_manager );
					} );
					break;
				case LocationInMenu.PAI_COLOR_SELECTOR:
					button.OnPushAnimEnded.AddEventListener( ( object sender )=>
					                                         {
						m_next_sequence = PaiColorSelectPage.Create( data.m_location_interface , MyItemMenu.Create( m_manager ) , m_manager );
					} );
					break;
				case LocationInMenu.AGARI_EFFECT_SELECTOR:
					button.OnPushAnimEnded.AddEventListener( ( object sender )=>
					                                         {
						m_next_sequence = AgariEffectSelectPage.Create( data.m_location_interface , MyItemMenu.Create( m_manager ) , m_manager );
					} );
					break;
				default:
					break;
				}
				// Added only after all handlers are attached.
				addContentsButton(button);
			}
			// Shows the clamped page number, not the one requested.
			UpdatePageNumber( in_page , final_page );
		}
	}
}
