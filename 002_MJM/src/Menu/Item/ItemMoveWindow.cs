/*
 * Shows the places an item can be moved to and sends the move request for the chosen one. The
 * constructor plays the appear animation, darkens the background, asks LocationButtons for
 * candidate places and switches the player info window to its move mode. OnLocationButtonsReceived
 * filters that list and splits it into pages of six, and OnChangePage builds buttons only for the
 * current page. SnapButtons, run from OnUpdate, places those buttons and the scroll bar on the
 * window's layers. After a destination press sends the request, OnUpdate closes the parent
 * property window once both the server reply and the press animation have ended, and refreshes the
 * root page only on success.
 */
using DraveBex;
using AEWidget;

using SoundDefines = Sound.SoundDefines;
using MJM.Item;
using MJM.Network.UserCustomize;


namespace Menu.Item
{
	public class ItemMoveWindow : MyItemSubWindowBase
	{
		//==================================================
		//メンバ変数
		//==================================================
		private LoopPushPauseMarkerButton m_close_button;
		/// <summary>
		/// This is the owning property window, which is called to pause and restore its system
		/// buttons and to close this menu or itself.
		/// </summary>
		private PropertyWindowBase m_parent_property_window;
		private PropertyWindowBase.PropertyArgs m_args;
		private LocationButtons m_location_buttons;
		/// <summary>
		/// Holds the destinations left after filtering; it is null until the location list arrives
		/// and again after DisposeButtons.
		/// </summary>
		private System.Collections.Generic.List<LocationButtons.ButtonData> m_button_data;

		//ページ関連
		private PageScrollBar m_page_scroll_bar;
		/// <summary>
		/// Holds the 1-based current page; the page count below is 0 when no destination remains.
		/// </summary>
		private int m_current_page;
		private int m_max_page;
		/// <summary>
		/// Sets the number of buttons per page, one for each layer from CONTENT_0__POS to
		/// CONTENT_5__POS.
		/// </summary>
		private readonly int NUM_OF_CONTENT = 6;

		/// <summary>
		/// These are set by onReceiveMoveItem, the reply, and by the press animation end; OnUpdate
		/// acts once both are true.
		/// </summary>
		private bool m_is_move_reaction_received;
		private bool m_is_move_failed;
		private bool m_is_move_animation_end;
		/// <summary>
		/// Keeps the chosen destination and garage id for the warning shown when the destination
		/// has no space.
		/// </summary>
		private LocationInMenu m_move_dst;
		private uint m_move_dst_id;
		/// <summary>
		/// Keeps the player info window's display mode from before this menu changed it, so
		/// OnDispose can restore it.
		/// </summary>
		private PlayerInfoWindow.DispMode m_original_disp_mode;

		//==================================================
		//publicメソッド
		//==================================================
		public ItemMoveWindow(PropertyWindowBase.PropertyArgs in_args) : base(in_args.m_parent_page, in_args.m_submenu_page, in_args.m_ae_screen)
		{
		 	m_args               = in_args;
		 	m_parent_property_window = in_args.m_submenu_page;
		 	createBaseWindow("EDIT_WINDOW_MOVE", 71);

		 	createButtonsOnWindow();

		 	// The appear animation's PlayEnd calls OnMenuAppeared, and the black overlay is timed
		 	// to the same endTime.
		 	DraveBex.AEPlayer appear_anim = requestBaseAnimation("EDIT_TRANSITION_MOVE_IN", "EDIT_WINDOW_MOVE__POS");
		 	appear_anim.PlayEnd += OnMenuAppeared;
		 	requestBlackScreen(new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.6f), appear_anim.endTime, 70);

		 	// Page state starts at 1 of 1 with no buttons until OnLocationButtonsReceived replaces
		 	// it.
		 	m_current_page = 1;
		 	m_max_page     = 1;
		 	m_button_data = null;

		 	m_location_buttons = new LocationButtons(m_args.m_parent_page.getItemAuthFileSet(), 72, DraveBex.AEScreens.ItemMenu);
		 	// The candidate places arrive through OnLocationButtonsReceived.
		 	m_location_buttons.requestMyItemButtons(OnLocationButtonsReceived, m_args.m_my_item_info.OverwriteLocationList);

			initScrollBar();

			m_original_disp_mode = m_args.m_player_window.InfoWindowDispMode;
			m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_MOVE_MENU);
		}

		//==================================================
		//不定期なメンバ変数制御処理
		//==================================================
		public void OnUpdate()
		{
			if (isDisposed()) return;

		 	Update();
		 	SnapButtons();

			// The reply and the press animation can finish in either order, so both flags are
			// checked. A failed move still closes the window but skips the page refresh.
			if (m_is_move_reaction_received &&
				m_is_move_animation_end)
			{
				m_parent_property_window.closeImmediate();
				if (!m_is_move_failed)
				{
					m_root.RequestPageReflesh = true;
					m_root.execRefleshPageIfRequested();
				}
			}
		}
	
		public void OnDispose()
		{
			if (m_page_scroll_bar != null)
			{
				m_page_scroll_bar.Dispose();
			}
			DisposeButtons();

			// The saved display mode is restored only on the call that performs the dispose.
			if (!isDisposed())
			{
		 		Dispose();
				m_args.m_player_window.changeDispMode(m_original_disp_mode);
		 	}
		}

		//==================================================
		//AEイベントレシーバ
		//==================================================
		private void OnMenuAppeared(object in_sender)
		{
		 	// The parent's system buttons stay paused while this menu is open and are restored in
		 	// OnMenuDisappeared.
		 	cancelBaseAnimation();
		 	m_parent_property_window.pauseSystemButtons();
		}

		private void OnMenuDisappeared(object in_sender)
		{
		 	m_parent_property_window.reactiveSystemButtons();
		 	cancelBaseAnimation();
		 	m_parent_property_window.closeMoveMenu();
		}

		//==================================================
		//initialize
		//==================================================
		private void createButtonsOnWindow()
		{
			int window_depth = 72;

		 	m_close_button = createSystemButton("EDIT_BUTTON_CLOSE", "BTN_CLOSE__POS", window_depth, true);
		 	// This flag is shared by both handlers: OnPush records whether the single-touch check
		 	// passed, and OnPushAnimEnded closes the menu only for a press that passed it.
		 	bool is_touch_valid = true;
		 	m_close_button.OnPush.AddEventListener(
		 		(object sender) =>
		 			{
				 		if (!ItemDispUtil.OnPushSingleTouchButton())
				 		{
				 			is_touch_valid = false;
				 			return;
				 		}
				 		is_touch_valid = true;
		 				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE1);
		 			}
		 	);
		 	m_close_button.OnPushAnimEnded.AddEventListener(
		 		(object sender) =>
		 			{
				 		if (!is_touch_valid) return;

		 				// Closing disables the system buttons, plays the close animation and fades
		 				// the overlay to transparent. At the animation's end, OnMenuDisappeared
		 				// closes the move menu.
		 				switchSystemButtonsTouchArea(false);

		 				var close_anim = requestBaseAnimation("EDIT_TRANSITION_MOVE_OUT", "EDIT_WINDOW_MOVE__POS");
		 				close_anim.PlayEnd += OnMenuDisappeared;
		 				requestBlackScreen(new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.0f), close_anim.endTime, 70);
		 				m_parent_property_window.requestMoveinWindow();
		 			}
		 	);
		}

		private void OnLocationButtonsReceived(System.Collections.Generic.List<LocationButtons.ButtonData> in_buttons)
		{
			if (isDisposed()) return;
			// The list arrives through a callback, so a window that is already disposed or has no
			// base animation ignores it.
			if (m_base_auth == null) return;
			if (in_buttons == null) return;

		 	m_button_data = new System.Collections.Generic.List<LocationButtons.ButtonData>();

			LocationInMenu curr_place_in_menu;
			uint curr_garage_id;
			string dummy;
			// Only the place and garage id are used; the third output is discarded.
			m_args.m_my_item_info.getCurrentLocation(out curr_place_in_menu, out curr_garage_id, out dummy);

		 	foreach (var one_data in in_buttons)
		 	{
				// An entry is kept only if none of the rules below disable it: the discard area
				// and selectors, places barred for the item type, and the item's current place.
				bool disable = false;
				LocationInMenu place_in_menu = one_data.m_location_interface.LocInMenu;

		 		//ディスカードエリアは移動候補に出さない
		 		if (place_in_menu == LocationInMenu.TEMPORARY) disable = true;

		 		//セレクタは移動候補に出さない
				if (place_in_menu == LocationInMenu.CHARA_SELECTOR) disable = true;
				if (place_in_menu == LocationInMenu.VOICE_SELECTOR) disable = true;
				if (place_in_menu == LocationInMenu.BGM_SELECTOR) disable = true;
				if (place_in_menu == LocationInMenu.PAI_COLOR_SELECTOR) disable = true;
				if (place_in_menu == LocationInMenu.AGARI_EFFECT_SELECTOR) disable = true;

				if (!disable)
				{
					//アイテムタイプによって移動してはいけない場所も選定
					if (m_args.getItemType() == MJM.Item.TreasureItemType.CustomizeItem)
					{
						// Customize items cannot go to the card binder, and cards cannot go to the
						// closet or a garage.
						if (place_in_menu == LocationInMenu.CARD_BINDER) disable = true;
					}
					else if (m_args.getItemType() == MJM.Item.TreasureItemType.Card)
					{
						if (place_in_menu == LocationInMenu.CLOSET) disable = true;
						if (place_in_menu == LocationInMenu.GARAGE) disable = true;
					}
				}

				if (!disable)
				{
					//場所の種類が同じか
					if (curr_place_in_menu == place_in_menu)
					{
						//ガレージの場合はIDも比較する
						if (curr_place_in_menu == LocationInMenu.GARAGE)
						{
							// Garages also compare ids: an item in garage 3 hides garage 3 but
							// still lists garage 5.
							if (one_data.m_garage_id == curr_garage_id)
							{
								disable = true;
							}
						}
						else
						{
							disable = true;
						}
					}
				}

				if (!disable)
				{
					m_button_data.Add(one_data);
				}
			}

			// This is ceiling division: 13 places give 13 / 6 = 2 with remainder 1, so 3 pages,
			// and no places give 0 pages.
			m_max_page = m_button_data.Count / NUM_OF_CONTENT;
			if (m_button_data.Count % NUM_OF_CONTENT > 0)
			{
				++m_max_page;
			}
		 	// Recomputes the knob for the new page count, then builds the current page's buttons.
		 	m_page_scroll_bar.ReacalcScrollBarNobStat(m_max_page);
		 	OnChangePage();
		}

		//==================================================
		//Methods
		//==================================================
		private void SnapButtons()
		{
		 	if (isDisposed()) return;
		 	if (m_base_auth == null) return;
		 	
			if (m_button_data != null)
			{
				int index = 0;
				foreach (LocationButtons.ButtonData one_data in m_button_data)
				{
					// The slot index grows only for entries that have a button, so the current
					// page fills CONTENT_0 upward and stops after six.
					if (one_data.getButtonInClass() == null) continue;

					DraveBex.AEFunctions.SnapToAELayer(m_base_auth, "CONTENT_" + index.ToString() + "__POS", one_data.getButtonInClass().aeItem);

					++index;
					if (index >= NUM_OF_CONTENT) break;
				}
			}

			if (m_page_scroll_bar != null)
			{
				DraveBex.AEFunctions.SnapToAELayer(m_base_auth, "SLIDER__POS", m_page_scroll_bar.aeItem);
				if ((m_page_scroll_bar.aeItem != null) && (m_page_scroll_bar.Transform != null))
				{
					UnityEngine.Vector2 size_of_slider = m_page_scroll_bar.aeItem.contentSize;
					UnityEngine.Vector3 pos = m_page_scroll_bar.Transform.localPosition;
					// Moves the snapped bar by half its content size, scaled for resolution: a 20
					// by 300 slider at scale 1.5 shifts 15 left and 225 up.
					pos.x = pos.x - size_of_slider.x * 0.5f * MJM.ScreenUtil.getResolutionScale();
					pos.y = pos.y + size_of_slider.y * 0.5f * MJM.ScreenUtil.getResolutionScale();
					m_page_scroll_bar.Transform.localPosition = pos;
				}
			}
		}
	
		private void DisposeButtons()
		{
			// Does nothing before the list arrives or after an earlier call, since the list is
			// nulled below.
			if (m_button_data == null) return;

			foreach (LocationButtons.ButtonData one_data in m_button_data)
			{
				one_data.disposeButtonInClass();
			}
			m_button_data.Clear();
			m_button_data = null;
		}
	
		private void initScrollBar()
		{
			AEWidget.EventHandler on_receive_event = 
				(object push_sender) =>
				{
					float now_ratio = m_page_scroll_bar.getSlideRatio();

					// Maps the slide ratio to a page: with 3 pages, ratio 0.5 gives (int)1.5 + 1 =
					// 2, and ratio 1.0 gives 4, which is clamped to 3.
					m_current_page = UnityEngine.Mathf.Clamp((int)(m_max_page * now_ratio) + 1, 1, m_max_page);//0スタートじゃ無いので+1
					OnChangePage();
				};

			int window_depth = 72;


			//スクロールバー
			if (m_page_scroll_bar == null)
			{
				m_page_scroll_bar = new PageScrollBar(
					DraveBex.AEScreens.ItemMenu,
					370,
					375,
					window_depth,
					window_depth + 1,
					"Texture/GUI/SCROLLBAR_BASE",
					"Texture/GUI/SCROLLBAR_NOB"
				);
				// The same handler runs while dragging and on release, so the page follows the
				// knob.
				m_page_scroll_bar.AddMoveEventListener(on_receive_event);
				m_page_scroll_bar.AddReleaseEventListener(on_receive_event);
			}
		}

		private void OnChangePage()
		{
			if (isDisposed()) return;
			if (m_base_auth == null) return;
			
			UpdatePageNumber(m_current_page, m_max_page);

			// The page text is refreshed even if the list has not arrived yet.
			if (m_button_data == null) return;

			// All buttons are released, and then only the current page's are rebuilt; for example,
			// page 2 covers indices 6 to 11.
			foreach (var item in m_button_data)
			{
				item.disposeButtonInClass();
			}

		 	for (int i = 0; i < m_button_data.Count; ++i)
		 	{
		 		LocationButtons.ButtonData data = m_button_data[i];
		 		if (i < (m_current_page-1) * NUM_OF_CONTENT) continue;
		 		if (i >= m_current_page * NUM_OF_CONTENT) continue;

		 		data.createButtonInClass();

		 		LoopPushMarkerButton new_location_button = data.getButtonInClass();

		 		if (new_location_button != null)
		 		{
					// Each button gets its own copy of the single-touch pattern used by the close
					// button.
					bool is_touch_valid = true;
		 			new_location_button.OnPush.AddEventListener(
		 				(object sender) =>
		 					{
						 		if (!ItemDispUtil.OnPushSingleTouchButton())
						 		{
						 			is_touch_valid = false;
						 			return;
						 		}
						 		is_touch_valid = true;
						 		// These flags are cleared on each press so that OnUpdate waits for
						 		// this request's reply and animation.
						 		m_is_move_reaction_received = false;
						 		m_is_move_failed = false;
						 		m_is_move_animation_end = false;
								MyItemLocation loc_interface = data.m_location_interface as MyItemLocation;
								// Entries whose location is not a MyItemLocation send no request,
								// and their animation end is ignored.
								if (loc_interface == null)
								{
						 			is_touch_valid = false;
						 			return;
								}
								m_move_dst = loc_interface.LocInMenu;
								// Saved for the warning built in onReceiveMoveItem.
								m_move_dst_id = data.m_garage_id;

								//移動アイテム種類に応じてリクエストを発生
								if (m_args.getItemType() == MJM.Item.TreasureItemType.CustomizeItem)
								{
									// Each request adds a loading effect that onReceiveMoveItem
									// removes.
									ItemDispUtil.addNowLoadingEffect(1);
									MJM.Network.ApplicationServerAPI.RequestMoveItem(m_args.m_item_location, loc_interface.m_item_location, m_args.getItemHeader(), onReceiveMoveItem);
								}
								else if (m_args.getItemType() == MJM.Item.TreasureItemType.Card)
								{
									MJM.CardItem.CardItemHeader card_item_header = m_args.getCardItemHeader();
									// For cards, the request is sent only when a card header is
									// available.
									if (card_item_header != null)
									{
										ItemDispUtil.addNowLoadingEffect(1);
										MJM.Network.ApplicationServerAPI.RequestMoveItem(m_args.m_item_location, loc_interface.m_item_location, card_item_header, onReceiveMoveItem);
									}
								}
								switchSystemButtonsTouchArea(false);
								SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE1);
							}
		 			);
		 			new_location_button.OnPushAnimEnded.AddEventListener(
		 				(object sender) =>
		 					{
						 		if (!is_touch_valid) return;
						 		m_is_move_animation_end = true;
						 	}
		 			);
		 		}
		 	}
		 	
		 	SnapButtons();
		}

		private void onReceiveMoveItem(bool success, System.Net.HttpStatusCode statusCode, MoveItemResponseCode res)
		{
			// This runs for success and failure alike, so the reaction flag is always set and the
			// loading effect is balanced.
			ItemDispUtil.decNowLoadingEffect(1);
			m_is_move_reaction_received = true;

		 	if (success && res == MoveItemResponseCode.SUCCESS)
		 	{
				SoundManager.requestSceneSE(SoundDefines.MENU_SE_EQUIP_DECIDED);
		 	}
		 	else
 			{
 				m_is_move_failed = true;
 				// A full destination gets a message naming it; any other failure gets a generic
 				// one.
 				if (res == MoveItemResponseCode.E_DST_LOCATION_FULL)
 				{
 					string dst_place_name_jp = ItemDispUtil.getItemLocationStringJP(m_move_dst, m_move_dst_id);
 					ItemDispUtil.requestWarnMessage(dst_place_name_jp + "に空きがないため\n移動できません", 2.0f);
 				}
 				else
 				{
					ItemDispUtil.requestWarnMessage("移動に失敗しました", 2.0f);
 				}
 			}
		}

		private void UpdatePageNumber(int in_currrent_page, int in_max_pages)
		{
			if (isDisposed()) return;
			if (m_base_auth == null) return;

			// Clamps the page into 1..max; with 0 pages the second check lowers 1 to 0, so the
			// text reads 0/0.
			if (in_currrent_page < 1) in_currrent_page = 1;
			if (in_currrent_page > in_max_pages) in_currrent_page = in_max_pages;

			m_base_auth.FindTextLayer("PAGE__TEXT").Text = in_currrent_page.ToString() + "/" + in_max_pages.ToString();
		}
	}
}
