/*
 * Shows the top shop menu as pages of location buttons received from LocationButtons. The
 * constructor sets the background and page scrolling, clears the current location and requests the
 * shop buttons. OnLocationButtonsReceived keeps them, dropping NOAH entries except on Android, and
 * shows page 1. Each button records its location after its push animation. Depending on the
 * location, it then sets NextSequence to the page to open, opens a web view or browser, or shows
 * an offer. OnUpdate drives only the NOAH offer button.
 */
using UnityEngine;


using DraveBex;
using AEWidget;

using Sound;
using FileSets = DraveBex.FileSets;
using EventHandler = AEWidget.EventHandler;

namespace Menu.Item
{
	class ShopMenuDisp : MyItemMainWindowBase
	{
		private MenuSequenceManager             m_manager         = null;
		private MyItemInfo                      m_my_item_info    = null;
		private LocationButtons                 m_location_buttons= null;
		private System.Collections.Generic.List<LocationButtons.ButtonData> m_button_data = null;
		private NoahOfferButton m_noah_offer_button = null;

		protected MJM.Sequence.SequenceBase<MenuSequenceManager> m_next_sequence = null;
		/// <summary>
		/// Null until a button chooses a page. The setter is empty, so only m_next_sequence changes
		/// it.
		/// </summary>
		public MJM.Sequence.SequenceBase<MenuSequenceManager> NextSequence
		{
			get { return m_next_sequence; }
			private set{}
		}

		public ShopMenuDisp(MenuSequenceManager in_manager)
		{
			m_manager           = in_manager;
			m_my_item_info      = m_manager.myItemInfo;
			m_next_sequence       = null;

			RequestBG(FileSets.MENU.ITEM.CompList.SHOP_MENU, 1);
			
			SetDirectoryText("ショップ");

			EventHandler on_pushed_sortbutton = (object push_sender)=>{
				if(m_is_page_changed) {
					changePage(m_current_page);
					m_is_page_changed = false;
				}
			};
			
			InitPageScrollEasy( 2 , on_pushed_sortbutton );

			// The location is reset to NONE at garage 0 while this menu is shown. Each button push
			// sets it again.
			m_my_item_info.setCurrentLocation(LocationInMenu.NONE, 0);

			m_button_data = null;
			m_location_buttons = new LocationButtons(m_auth_file_set, 2, AEScreens.User);
			m_location_buttons.requestShopButtons(OnLocationButtonsReceived);
		}

		public override void closeSubWindow()
		{

		}

		/// <summary>
		/// Disposes each ButtonData and drops the list before disposing the window itself.
		/// </summary>
		public void OnExit()
		{

			m_location_buttons = null;
			if(m_button_data != null) {
				foreach(var data in m_button_data) {
					data.Dispose();
				}
				m_button_data.Clear();
				m_button_data = null;
			}

			Dispose();
		}

		private void OnLocationButtonsReceived(System.Collections.Generic.List<LocationButtons.ButtonData> in_buttons)
		{
			if(in_buttons == null) { return; }

			// A released background means the window was disposed before the buttons arrived, so
			// nothing is shown.
			if(m_bg_auth == null) { return; }

			if(isNoahEnable()) {
				m_button_data = in_buttons;
			} else {
				m_button_data = new System.Collections.Generic.List<LocationButtons.ButtonData>();

				foreach(var button in in_buttons) {
					if(button.m_location_interface.LocInMenu == LocationInMenu.NOAH) { continue; }
					m_button_data.Add(button);
				}
			}

			
			changePage(1);
		}
		
		/// <summary>
		/// True only on Android.
		/// </summary>
		private bool isNoahEnable()
		{
			bool ret = false;
			
			if(Application.platform == RuntimePlatform.Android) {
				ret = true;
			}
			
			return ret;
		}

		public override void recalcStatus()
		{

		}

		/// <summary>
		/// Clamps the page and shows its slice of m_button_data. For example, with 10 buttons and
		/// NUM_OF_CONTENT 4, page_max is 9/4+1=3, page 5 is clamped to 3, head is 8 and disp is
		/// min(4,2)=2.
		/// </summary>
		public override void changePage(int in_page)
		{
			if(m_button_data == null) { return; }

			if(m_button_data.Count < 1) { return; }

			int page_max = (m_button_data.Count - 1) / NUM_OF_CONTENT + 1;
			in_page  = Mathf.Min(page_max, Mathf.Max(1, in_page));
			int head = (in_page - 1) * NUM_OF_CONTENT;
			int disp = Mathf.Min(NUM_OF_CONTENT, m_button_data.Count - head);

			clearContentsButton();

			for(int idx = 0; idx < disp; ++idx) {

				LocationButtons.ButtonData data = m_button_data[head + idx];

				LoopPushMarkerButton button = data.createButton();

				if(button == null) { continue; }

				SnapToContentLayer(idx, button.aeItem, "BASE");

				button.OnPush.AddEventListener((object sender)=>{
					// push sound
					SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2,SoundManager.SourceCategory.SE_2D);
				});

				// Once per button: stores the chosen location and garage as the current location.
				button.OnPushAnimEnded.AddOnceEventListener((object sender)=>{
					m_my_item_info.setCurrentLocation(data.m_location_interface.LocInMenu, data.m_garage_id);
				});
				
				switch(data.m_location_interface.LocInMenu){
					case LocationInMenu.MEDAL_EXCHANGE:
						// Requests downloads of the equipped and default items before creating the
						// category page.
						button.OnPushAnimEnded.AddOnceEventListener((object sender)=>{
							m_my_item_info.requestDownloadEquipItems();
							m_my_item_info.requestDownloadDefaultItems(m_my_item_info.CurrentCharaType);
							m_next_sequence = MedalExchangeSelectCategoryPage.Create(data.m_location_interface , ShopMenu.Create(m_manager), m_manager);
						});
						break;
						
					case LocationInMenu.WEB_SHOP:
						// Opens the in-app web shop page when a web view is supported, otherwise
						// the shop in an external browser.
						button.OnPushAnimEnded.AddEventListener((object sender)=>{
							var location_interface = data.m_location_interface as ShopLocation;
							if(location_interface == null) { return; }
							
							if(MJM.WebView.IsWebViewSupported) {
								m_next_sequence = WebShopPage.Create(ShopMenu.Create(m_manager), m_manager, location_interface);
							} else {
								WebShopPage.OpenBrowser(location_interface.m_shop);
							}
						});
						break;
					
					case LocationInMenu.NOAH:
						// The NOAH button needs session data. Without it, the button is disposed
						// and continue skips addContentsButton. The ID is read when the button is
						// built.
						if(MJM.Network.NetworkSessionManager.sessionData != null) {
							string mjmID = MJM.Network.NetworkSessionManager.sessionData.MJMID;
							
							button.OnPushAnimEnded.AddEventListener((object sender)=>{
								if(NoahUnity.Noah.Instance.GetOfferFlag()) {
									NoahUnity.Noah.Instance.Offer(mjmID , NoahUnity.Noah.Orientation.Vertical);
								}

							});
							
							// Kept so that OnUpdate can drive it. When the page holds more than
							// one NOAH button, only the last one is kept.
							m_noah_offer_button = (object)button as NoahOfferButton;
						} else {
							button.Dispose();
							continue;
						}
						break;

					case LocationInMenu.CHANGE_NICKNAME:
						button.OnPushAnimEnded.AddEventListener((object sender) => {
							var location_interface = data.m_location_interface as ShopLocation;
							if(location_interface == null) { return; }

							m_next_sequence = ChangeNicknamePage.Create(ShopMenu.Create(m_manager), m_manager, location_interface);
						});
						break;

					case LocationInMenu.PAI_COLOR_EXCHANGE:
						button.OnPushAnimEnded.AddOnceEventListener((object sender)=>{
							m_next_sequence = PaiColorShopPage.Create(data.m_location_interface, MJM.ItemCategory.PaiColor,
									                            ShopMenu.Create(m_manager), m_manager);
						});
						break;

					case LocationInMenu.AGARI_EFFECT_EXCHANGE:
						button.OnPushAnimEnded.AddOnceEventListener((object sender)=>{
							m_next_sequence = AgariEffectShopPage.Create(data.m_location_interface, MJM.ItemCategory.AgariEffect,
									                            ShopMenu.Create(m_manager), m_manager);
						});
						break;

					default:
						break;
				}
				
				addContentsButton(button);		
			}
			
			UpdatePageNumber(in_page, page_max);
		}

		/// <summary>
		/// Updates the kept NOAH offer button only while it exists and has not been disposed.
		/// </summary>
		public void OnUpdate()
		{
			if(m_noah_offer_button != null &&
			   !m_noah_offer_button.IsDisposed) {
				m_noah_offer_button.OnUpdate();
			}
		}
	}
}
