/*
 * Shows the owned BGM items that can be equipped for one match slot (a wind and round, or a
 * whole-wind or all-round group) and one BGM kind, and lets the player pick one. OnInitPage labels
 * the slot on the background, sets up paging and sorting, creates the loader and loads page 1.
 * changePage asks the loader for one page of headers, and OnReceiveHeader turns them into buttons,
 * adding a built-in default entry in the first slot of page 1. Pushing the default button asks for
 * confirmation and sends the equip change to the server. Pushing an item button downloads or loads
 * the sound if needed and then opens a property window. OnExitPage has to be called to release the
 * dialog, loader, sub window and item BGMs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;

using DraveBex;

using MJM;
using MJM.Item;
using MJM.Item.Treasure.TreasureDisp;
using MJM.Network;
using MJM.Network.UserCustomize;
using MJM.SystemUI;
using NORLATEC;

using Sound;
using FileSets = DraveBex.FileSets;


namespace Menu.Item
{
	/// <summary>
	/// BGM選択画面クラス
	/// </summary>
	public class BgmSelectorPageDisp : MyItemMainWindowBase
	{
		/// <summary>
		/// ページで使用するロケーション情報。
		/// </summary>
		private ILocation m_location_interface;

		/// <summary>
		/// 個人情報。
		/// </summary>
		private MyItemInfo m_my_item_info;

		/// <summary>
		/// プレイヤー情報ウィンドウ
		/// </summary>
		private PlayerInfoWindow m_player_window;

		/// <summary>
		/// 表示するカテゴリを保持します。
		/// </summary>
		private MJM.ItemCategory m_item_category;

		/// <summary>
		/// 選局画面で表示しているボタンのBGM種類
		/// </summary>
		private Sound.BgmKind m_bgm_kind;

		/// <summary>
		/// 選局画面で表示しているボタンの場
		/// </summary>
		private NORLATEC.MahjongDefine.Kaze baKaze;

		/// <summary>
		/// 選局画面で表示しているボタンの局
		/// </summary>
		private int kyoku;

		/// <summary>
		/// 選局画面で表示しているボタンの複数局
		/// </summary>
		private MultipleBGM multipleBGM;

		/// <summary>
		/// 通信前の進行不能状態を解除した後にサウンド登録をするためのセットリスト
		/// </summary>
		private Sound.BgmSetList[] update_set_list;

		/// <summary>
		/// データローダー。
		/// </summary>
		private ItemListLoader m_loader;



		/// <summary>
		/// Count of non-item slots placed ahead of the loaded items; changePage sets it to 1 for
		/// the default button, and page offsets and page counts include it.
		/// </summary>
		private int m_nb_system_buttons;

		/// <summary>
		/// サブメニュー。
		/// </summary>
		private BgmPropertyWindow m_sub_menu;

		/// <summary>
		/// メッセージダイアログ。
		/// </summary>
		private MessageDialog m_dialog = null;

		/// <summary>
		/// 装備可能な場合の戻り先関数
		/// </summary>
		System.Action m_equipAfterBackFunc;



		//==============================================================
		#region Public Method

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BgmSelectorPageDisp()
		{
			// While this is null no property window is open; item button handlers ignore pushes
			// while it is set.
			m_sub_menu = null;
		}

		/// <summary>
		/// 初期化。
		/// </summary>
		/// <param name="in_location_interface">ロケーション情報。</param>
		/// <param name="requestBackFunc">戻るボタンコールバック。</param>
		public void OnInitPage(
			ILocation in_location_interface,
			MyItemInfo in_my_item_info,
			PlayerInfoWindow in_player_window,
			ItemCategory in_category,
			BgmKind in_bgm_kind,
			MahjongDefine.Kaze in_baKaze,
			int in_kyoku,
			MultipleBGM in_multiple_bgm,
			System.Action requestBackFunc,
			System.Action requestEquipAfterBackFunc
		)
		{
			m_location_interface = in_location_interface;
			m_my_item_info = in_my_item_info;
			m_player_window = in_player_window;
			m_item_category = in_category;
			
			m_bgm_kind = in_bgm_kind;
			baKaze = in_baKaze;
			kyoku = in_kyoku;
			multipleBGM = in_multiple_bgm;
			
			m_equipAfterBackFunc = requestEquipAfterBackFunc;
			
			m_nb_system_buttons = 0;
			
			// The BGM_BAMEN lookup below reads m_bg_auth.composition, so the background is
			// requested before it.
			RequestBG( FileSets.MENU.ITEM.CompList.BGM_SELECTOR, 1 );
			RequestBackButton(( obj ) =>
			{
				requestBackFunc();
			});
			
			
			
			var bgm_bamen_layer = AEFunctions.FindLayerByNameInAComp( m_bg_auth.composition, "BGM_BAMEN" );
			// The slot label and layers are only set when the layer's source is a composition;
			// otherwise the directory text is left unset.
			var bgm_bamen = bgm_bamen_layer.sourceItem as AE.IComposition;
			if ( bgm_bamen != null )
			{
				// Built from the slot, e.g. Ton wind, kyoku 1 and REACH_DEFAULT give "東二局 リーチ中";
				// kyoku is zero-based, and values outside 0 to 3 add no round text.
				string bgm_set_name = string.Empty;
				
				if ( multipleBGM == MultipleBGM.NONE )
				{
					if ( baKaze == MahjongDefine.Kaze.Ton )
					{
						AEFunctions.SetVisibleLayer( bgm_bamen, "KAZE_TON", true );
						bgm_set_name += "東";
					}
					if ( baKaze == MahjongDefine.Kaze.Nan )
					{
						AEFunctions.SetVisibleLayer( bgm_bamen, "KAZE_NAN", true );
						bgm_set_name += "南";
					}
					
					if ( kyoku == 0 )
					{
						AEFunctions.SetVisibleLayerSwitch( bgm_bamen, "KYOKU_1", true );
						bgm_set_name += "一局";
					}
					if ( kyoku == 1 )
					{
						AEFunctions.SetVisibleLayerSwitch( bgm_bamen, "KYOKU_2", true );
						bgm_set_name += "二局";
					}
					if ( kyoku == 2 )
					{
						AEFunctions.SetVisibleLayerSwitch( bgm_bamen, "KYOKU_3", true );
						bgm_set_name += "三局";
					}
					if ( kyoku == 3 )
					{
						AEFunctions.SetVisibleLayerSwitch( bgm_bamen, "KYOKU_4", true );
						bgm_set_name += "四局";
					}
				}
				else if ( multipleBGM == MultipleBGM.TON )
				{
					AEFunctions.SetVisibleLayer( bgm_bamen, "TONBA", true );
					bgm_set_name += "東場";
				}
				else if ( multipleBGM == MultipleBGM.NAN )
				{
					AEFunctions.SetVisibleLayer( bgm_bamen, "NANBA", true );
					bgm_set_name += "南場";
				}
				else
				{
					AEFunctions.SetVisibleLayer( bgm_bamen, "ZENKYOKU", true );
					bgm_set_name += "全局";
				}
				
				
				// Only REACH_DEFAULT selects the reach layer; every other kind, BGM_DEFAULT
				// included, shows the normal one.
				if ( m_bgm_kind == BgmKind.REACH_DEFAULT )
				{
					AEFunctions.SetVisibleLayerSwitch( bgm_bamen, "KYOKUMEN_REACH", true );
					bgm_set_name += " リーチ中";
				}
				else
				{
					AEFunctions.SetVisibleLayerSwitch( bgm_bamen, "KYOKUMEN_NORMAL", true );
					bgm_set_name += " 対局中";
				}
				
				
				SetDirectoryText( "MYアイテム", "BGM", bgm_set_name );
			}
			
			
			var page_scroll_callback = new AEWidget.EventHandler(
				(push_sender) =>
				{
					// Reloads only when the scroll actually changed the page, and clears the flag
					// so later scroll events do not reload the same page again.
					if( m_is_page_changed )
					{
						changePage( m_current_page );
						m_is_page_changed = false;
					}
				});
			
			InitPageScrollEasy( 2, page_scroll_callback );
			
			RequestBgmSortButton();
			
			// The loader has to exist before changePage(1), which calls it.
			m_loader = new ItemListLoader( m_my_item_info, m_location_interface );
			
			ResetWatchingContentsLoad();
			
			changePage( 1 );

			// Registers this page as the current main window; OnExitPage clears it again.
			m_my_item_info.setCurrentMainWindow( this );
		}

		/// <summary>
		/// オブジェクト破棄。
		/// </summary>
		public void OnExitPage()
		{
			// Releases resources in this order: confirmation dialog, main window registration,
			// loader, property window, preview BGMs, then the base page.
			if ( m_dialog != null )
			{
				m_dialog.Dispose();
				m_dialog = null;
			}

			m_my_item_info.clearCurrentMainWindow();

			if ( m_loader != null )
			{
				m_loader.OnDispose();
			}

			closeSubWindow();
			
			SoundManager.disposeAllItemBGM();
			
			Dispose();
		}

		/// <summary>
		/// 更新処理。
		/// </summary>
		public void OnUpdate()
		{
			Update();

			// The property window is updated after the page itself and only while it is open.
			if ( m_sub_menu != null )
			{
				m_sub_menu.OnUpdate();
			}
		}
		
		#endregion		// Public Method



		//==============================================================
		#region Main Window Method
		
		public override void recalcStatus()
		{
			// Called as the main window when status changes; here only the equip marks need to be
			// recomputed.
			refleshEquipIcons();
		}
		
		#endregion		// Main Window Method
		
		
		
		//==============================================================
		#region Private Method

		/// <summary>
		/// ページ切り替え。
		/// </summary>
		/// <param name="in_page">めくるページ数。</param>
		public override void changePage( int in_page )
		{
			// Releases BGMs loaded for the previous page and removes its buttons before the new
			// request is sent.
			SoundManager.disposeAllItemBGM();
			
			DisableSortButton();
			
			clearContentsButton();
			
			if ( in_page < 1 )
			{
				in_page = 1;
			}
			
			// Converts the page into an item offset, minus the default slot after page 1. With
			// NUM_OF_CONTENT at 10, page 1 starts at item 0 and shows items 0 to 8 after the
			// default button, and page 2 starts at 10 - 1 = 9.
			int start_no = ( in_page - 1 ) * NUM_OF_CONTENT;
			
			m_nb_system_buttons = 1;
			if ( start_no >= m_nb_system_buttons )
			{
				start_no -= m_nb_system_buttons;
			}
			
			// Items are requested only for a MyItemLocation; any other location leaves the page
			// empty.
			MyItemLocation location	= m_location_interface as MyItemLocation;
			if ( location != null )
			{
				// Paired with OnAllContentsLoadEnd at the end of OnReceiveHeader.
				StartWatchingContentsLoad();

				m_loader.requestLoad(
					location.m_item_location,
					m_item_category,
					start_no,
					NUM_OF_CONTENT,
					m_sort_type,
					OnReceiveHeader
				);
			}
		}

		/// <summary>
		/// ヘッダー情報取得時コールバック。
		/// </summary>
		/// <param name="in_headers">ヘッダーリスト。</param>
		/// <param name="in_top_id">該当するページを全て読み終わるまで途中で処理を中断していないか(全て読み終わった場合は0、中断した場合はマルチスレッドの番号)</param>
		/// <param name="in_total_item_count">アイテムの所持数総数。</param>
		/// <param name="out_item_list">読み込んだアイテムの情報一覧(外部のマルチスレッドをSTOPさせるために利用)をout変数で返してください。</param>
		private void OnReceiveHeader(
			ItemHeader[] in_headers,
			int in_top_id,
			int in_total_item_count,
			out List< LoadedItemInfo > out_item_list
		)
		{
			// Assigned first so that every return path, the shutdown one included, hands back a
			// valid list.
			out_item_list = new List<LoadedItemInfo>();
			
			
			// The page or loader may have been torn down while the request was running; nothing is
			// built then.
			if ( IsShutDowned() )
			{
				return;
			}
			
			// When the load stopped early with no headers, steps back one page and reloads, e.g.
			// page 3 becomes changePage(2); changePage clamps anything below 1 to page 1.
			if ( in_top_id != 0 )
			{
				if ( in_headers == null || in_headers.Length == 0 )
				{
					// 表示するアイテムがないので、ページを戻る
					m_current_page--;
					changePage( m_current_page );
					return;
				}
			}
			
			int button_id = 0;
			
			// ページ数を再計算する
			int max_page = ItemDispUtil.calcMaxPageNumber( in_total_item_count + m_nb_system_buttons, NUM_OF_CONTENT );
			
			UpdatePageNumber( m_current_page, max_page );
			
			// Positive only on page 1 (1 - 0 = 1); on page 2 it is 1 - NUM_OF_CONTENT, so no
			// default button is made.
			int free_space = m_nb_system_buttons - ( m_current_page - 1 ) * NUM_OF_CONTENT;
			if ( free_space > 0 )
			{
				BitArray zero_filter = new BitArray( 0 );
				
				string button_text;
				if ( m_bgm_kind == BgmKind.BGM_DEFAULT )
				{
					button_text = "デフォルト(対局中)";
				}
				else if ( m_bgm_kind == BgmKind.REACH_DEFAULT )
				{
					button_text = "デフォルト(リーチ中)";
				}
				else
				{
					button_text = "デフォルト";
				}
				
				// Synthetic header with ID 0 for the default choice; the equip checks below
				// compare against this ID.
				var defaultItem = new ItemHeader( 0, 0, m_item_category, button_text, string.Empty, ItemRarity.Common, string.Empty, 0, 0, false, false, 0, string.Empty, zero_filter, zero_filter, false, CharacterType.Street, Sound.CharaVoiceInfo.DefaultVoiceType.Unknown, VoiceItemIconType.Unknown, false, 0, 0, string.Empty, TreasureItemType.CustomizeItem );
				// アイテムボタンを作る
				BgmSelectorButton button = this.createIconButton( button_id, defaultItem, true );
				
				ContentsButton contents = this.addContentsButton<ITreasureDisp>( button );
				
				// A single slot is checked against its own set list; grouped slots use set list 0
				// and never show CURRENT, so the button stays pushable.
				if ( multipleBGM == MultipleBGM.NONE )
				{
					button.EquipState = ItemEquipUtil.calcEquipState_BgmItem( Sound.BgmSetListManager.getKyokuToSetListID(baKaze, kyoku), m_bgm_kind, defaultItem.ID );
				}
				else
				{
					button.EquipState = ItemEquipUtil.calcEquipState_BgmItem( 0, m_bgm_kind, defaultItem.ID );
					if ( button.EquipState == EquipStates.CURRENT )
					{
						button.EquipState = EquipStates.NONE;
					}
				}
				
				button.OnPush.AddEventListener(
					(object sender) =>
					{
						// Gate checks run before the sound effect, so blocked pushes stay silent.
						if ( ! ItemDispUtil.OnPushSingleTouchButton() )
						{
							// シングルタッチのボタンが押せる状態ではない場合は何もしない
							return;
						}

						if ( ItemEquipUtil.IsEquipChangeForbidden() )
						{
							return;
						}

						SoundManager.requestSystemSE( SoundDefines.SYS_SE_BUTTON_TYPE2 );
						
						// The default is already equipped for this slot, so only the sound plays.
						if ( button.EquipState == EquipStates.CURRENT )
						{
							return;
						}
						
						
						// Only one dialog at a time; further taps are ignored until it is closed
						// and the field is cleared.
						if ( m_dialog == null )
						{
							m_dialog = new MessageDialog_IgnoreBackKey(
								"BGMを切り替えますか？",
								new MessageDialog.ButtonType[]{ MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel }
							);
							m_dialog.DontRequestButtonSE = true;	// ボタンSEを要求しない
							
							// The listener fires once, and the dialog is disposed on OK and Cancel
							// alike, so a later tap can open a new dialog.
							m_dialog.OnPush.AddOnceEventListener(
								( btn ) =>
								{
									SoundManager.requestSystemSE( SoundDefines.SYS_SE_BUTTON_TYPE2 );
										
									if ( btn == MessageDialog.ButtonType.OK )
									{
										// Item ID 0 marks the default choice in the set list built
										// for this slot and multipleBGM value.
										var setSoundList = SoundManager.makeMultipleSetListBgm( Sound.BgmSetListManager.getKyokuToSetListID(baKaze, kyoku), m_bgm_kind, 0, multipleBGM );
										
										requestUpdateEquipBGM( setSoundList, onReceivedEquipResult );
									}
								
									m_dialog.Dispose();
									m_dialog = null;
								}
							);
						}
					}
				);


				// The default entry is reported to the loader first, in the same order as its
				// button.
				LoadedItemInfo load_info = new LoadedItemInfo(
					defaultItem,
					HoldingAttribute.MY_ITEM
				);
				
				
				out_item_list.Add( load_info );
				
				contents.IsReady = true;
				button.IsTouchable = true;
				
				// Item buttons start after the default slot, at index 1 on page 1 and at 0 on
				// later pages.
				++button_id;
			}
			
			
			List< uint > itemIDList = new List<uint>();
			
			// Headers fill the remaining slots up to NUM_OF_CONTENT; with 10 slots on page 1, the
			// default plus 9 items are shown and any further header is skipped.
			if ( in_headers != null && button_id < NUM_OF_CONTENT )
			{
				foreach ( ItemHeader header in in_headers )
				{
					if ( button_id >= NUM_OF_CONTENT )
					{
						break;
					}
					
					LoadedItemInfo load_info = new LoadedItemInfo(
						header,
						HoldingAttribute.MY_ITEM
					);
					
					// アイテムボタンを作る
					BgmSelectorButton button = this.createIconButton( button_id, header );
					ContentsButton contents = this.addContentsButton<ITreasureDisp>( button );
					
					// Grouped slots check against set list 0, the same rule as the default button.
					uint setlist_id = 0;
					if ( multipleBGM == MultipleBGM.NONE )
					{
						setlist_id = Sound.BgmSetListManager.getKyokuToSetListID(baKaze, kyoku);
					}
					
					button.EquipState = ItemEquipUtil.calcEquipState_BgmItem( setlist_id, m_bgm_kind, load_info.m_header.ID );
					if ( multipleBGM != MultipleBGM.NONE )
					{
						if ( button.EquipState == EquipStates.CURRENT )
						{
							button.EquipState = EquipStates.NONE;
						}
					}
					
					if ( multipleBGM == MultipleBGM.NONE )
					{
						addSubMenuReaction( button, load_info, Sound.BgmSetListManager.getKyokuToSetListID(baKaze, kyoku), "PUSHED:" + button_id );
					}
					else
					{
						addSubMenuReaction( button, load_info, 0, "PUSHED:" + button_id );
					}
					
					
					out_item_list.Add( load_info );
					
					contents.IsReady = true;
					button.IsTouchable = true;
					
					// Only real item IDs are collected; the default entry is not loaded as a
					// sound.
					itemIDList.Add(header.ID);
					
					++button_id;
				}
			}
			
			// Given the IDs shown on this page, so the item BGMs kept loaded match the visible
			// buttons.
			SoundManager.unloadUnusedItemBgm(itemIDList);
			
			OnAllContentsLoadEnd();
		}


		/// <summary>
		/// サーバーに装備BGM変更を要求
		/// </summary>
		/// <param name="setSoundList">切り替えに使うセットリスト。</param>
		/// <param name="in_receive_callback">受信したときの結果などを処理するコールバック。</param>
		private void requestUpdateEquipBGM( Sound.BgmSetList[] setSoundList, MJM.Network.UserCustomize.ReceiveUpdateEquipBgmListCallback in_receive_callback )
		{
			// Balanced by decNowLoadingEffect in onReceivedEquipResult.
			ItemDispUtil.addNowLoadingEffect( 1 );

			// Kept so the set list can be applied locally only once the server has accepted it.
			update_set_list = setSoundList;

			ApplicationServerAPI.RequestUpdateEquipBgmList(
				setSoundList,
				in_receive_callback
			);
		}

		/// <summary>
		/// 装備BGM変更サーバー通信結果
		/// </summary>
		/// <param name="success">成功か失敗か。true=成功。</param>
		/// <param name="statusCode">HTTPステータスコード群。通信成功・失敗時共に判断に使える。</param>
		/// <param name="responseMessage">成功時は結果メッセージ、失敗時はエラーメッセージ。どちらも中身は同じ。</param>
		private void onReceivedEquipResult(bool success, HttpStatusCode statusCode, string responseMessage )
		{
			// Decremented before branching, so success and failure both balance the earlier
			// increment.
			ItemDispUtil.decNowLoadingEffect( 1 );

			if ( success )
			{
				// サーバー通信成功
				SoundManager.requestSceneSE( SoundDefines.MENU_SE_EQUIP_DECIDED );

				// Forces an immediate refresh so the equip marks reflect the new choice.
				RequestPageReflesh = true;
				execRefleshPageIfRequested();

				if ( update_set_list != null )
				{
					// The local set list is replaced only after the server accepted the change.
					SoundManager.overwriteSetList( update_set_list );
				}

				// Runs last, after the page and local sound state have been updated.
				m_equipAfterBackFunc();
			}
			else
			{
				ItemDispUtil.requestWarnMessage( "BGM装備変更に失敗しました", 2.0f );
				
				// The pending set list is dropped so a failed change is never applied locally.
				update_set_list = null;
			}
		}

		/// <summary>
		/// サブウィンドウを閉じます。
		/// </summary>
		public override void closeSubWindow()
		{
			// Closing with no window open does nothing, not even a page refresh.
			if ( m_sub_menu == null )
			{
				return;
			}

			m_sub_menu.OnDispose();
			m_sub_menu = null;
			
			// Any refresh requested while the window was open is carried out once it closes.
			execRefleshPageIfRequested();
		}
		
		
		/// <summary>
		///  ボタンの装備状態を再計算します
		/// </summary>
		public void refleshEquipIcons()
		{
			List< ContentsButton > contents = getContentsList();
			for ( int i = 0; i < contents.Count; ++i )
			{
				ITreasureDisp content = contents[ i ].getContent<ITreasureDisp>();
				if ( content == null )
				{
					continue;
				}
				
				// Reset first, so a content without loaded item info ends up showing NONE.
				content.EquipState = EquipStates.NONE;
				
				LoadedItemInfo load_info = m_loader.getLoadedItemInfo( i );
				if ( load_info == null )
				{
					continue;
				}
				
				// Same rule as when the buttons are built: a single slot checks its own set list,
				// and grouped slots use 0 with CURRENT shown as NONE.
				if ( multipleBGM == MultipleBGM.NONE )
				{
					content.EquipState = ItemEquipUtil.calcEquipState_BgmItem( Sound.BgmSetListManager.getKyokuToSetListID(baKaze, kyoku), m_bgm_kind, load_info.m_header.ID );
				}
				else
				{
					content.EquipState = ItemEquipUtil.calcEquipState_BgmItem( 0, m_bgm_kind, load_info.m_header.ID );
					if ( content.EquipState == EquipStates.CURRENT )
					{
						content.EquipState = EquipStates.NONE;
					}
				}
			}
		}
		
		/// <summary>
		///  装備状態が変更されたときの処理
		/// </summary>
		public void onEquipChanged()
		{
			// 「装備中」の文字をつけ直し
			refleshEquipIcons();
		}
		
		private bool IsShutDowned()
		{
			// Asynchronous callbacks check this before touching the page, because the loader or
			// background may already be released.
			if(	m_loader == null ||
				m_loader.IsShutDowned ||
				m_bg_auth == null
			)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// アイテムボタンを作る
		/// </summary>
		/// <param name="in_content_id">が格納されるコンテント番号。</param>
		/// <param name="header">ヘッダー。</param>
		/// <param name="isDefault">デフォルト選択肢ボタンかどうか</param>
		private BgmSelectorButton createIconButton( int in_content_id, ItemHeader header, bool isDefault = false )
		{
			// Buttons are drawn on the User screen with priority 10.
			BgmSelectorButton button = new BgmSelectorButton(
				header,
				isDefault,
				10,
				AEScreens.User
			);
					
			// アイテムボタンはUIなので「DraveBex.AEScreens.User」
			AEFunctions.ConnectToLayoutPivot(
				button.gameObject,
				AEScreens.User,
				LayoutBase.CONTENT_CENTER,
				LayoutMode.SAFE_AREA
			);
					
			// Places the button at slot in_content_id by snapping its BASE layer to the matching
			// content layer.
			SnapToContentLayer(
				in_content_id,
				button.aeItem,
				"BASE"
			);

			return button;
		}
		
		/// <summary>
		/// アイテムボタンを押されたときのリアクションを設定する。
		/// </summary>
		/// <param name="in_button">ボタン。</param>
		/// <param name="in_linfo">ロード情報。</param>
		/// <param name="in_bgm_list_id">セットリストID。</param>
		/// <param name="in_push_message">指定がある場合のデバッグ表示用文字列。</param>
		private void addSubMenuReaction( BgmSelectorButton in_button, LoadedItemInfo in_linfo, uint in_bgm_list_id, string in_push_message = null )
		{
			// For any location other than MyItemLocation no listeners are added, so the button
			// does nothing and plays no sound.
			MyItemLocation location	= m_location_interface as MyItemLocation;
			if ( location == null )
			{
				return;
			}

			AEWidget.EventHandler behavior = ( sender ) =>
			{
				// Only one property window can be open at a time.
				if ( m_sub_menu != null )
				{
					return;
				}
				
				
				if ( in_linfo != null )
				{
					ItemHeader ihead = in_linfo.m_header;
					
					AddonSoundInfo sound_item = null;
					bool load_flg = false;
					// Picks the path from the sound's status: empty or not-found lists do nothing,
					// a missing download asks the player first, and a ready sound opens directly
					// or is loaded first.
					switch( BgmItemUtil.GetLoadingReadyStatus( ihead.ID ) )
					{
						case AddonSoundLoader.ReadyStatus.VOICE_LIST_IS_EMPTY:
						case AddonSoundLoader.ReadyStatus.NOT_FOUND_IN_VOICE_LIST:
							break;
					
						case AddonSoundLoader.ReadyStatus.NOT_DOWNLOADED_YET:
							List< uint > dl_list = new List<uint>();
							dl_list.Add( ihead.ID );
							
							BgmItemUtil.RequestDownloadBgmWithDialog(
								BgmItemAssetBundleDownloader.DialogueMode.IS_DOWNLOAD_THIS_SOUND,
								dl_list,
								( is_args ) =>
								{
									// The download finishes asynchronously, so the page may
									// already be closed.
									if ( IsShutDowned() )	// [Warning]これがないとダウンロードしたときにクラッシュする
									{
										return;
									}
									
									// The property window opens only if the download succeeded and
									// the sound is now ready; the equip marks are refreshed either
									// way.
									if ( ! is_args.IsError && BgmItemUtil.GetLoadingReadyStatus( ihead.ID ) == AddonSoundLoader.ReadyStatus.LOAD_READY )
									{
										refleshEquipIcons();
										
										loadSoundAndOpenProperty( in_button, in_linfo, in_bgm_list_id ); // サウンドロードからプロパティ表示
									}
									else
									{
										refleshEquipIcons();
									}
								}
							);
							break;

						case AddonSoundLoader.ReadyStatus.LOAD_READY:
							// The window opens at once only when the sound has a load history and
							// is still loaded; otherwise it is loaded first.
							if ( SoundManager.getItemBgmInfo_FromLoadHistory( ihead.ID, out sound_item ) )
							{
								if ( SoundManager.checkItemBgmIsLoaded( ihead.ID ) )
								{
									createPropertyWindow( in_button, in_linfo, sound_item, in_bgm_list_id );	// ロード済みならそのまま表示
								}
								else
								{
									load_flg = true;	// ロード履歴はあるがロードされていない状態ならロードして表示
								}
							}
							else
							{
								load_flg = true;	// ロード履歴がない状態ならロードして表示
							}
							
							if ( load_flg )
							{
								loadSoundAndOpenProperty( in_button, in_linfo, in_bgm_list_id ); // サウンドロードからプロパティ表示
							}
							break;
					}
				}
			};

			// Two listeners are added: the behaviour first, then the sound effect, which plays on
			// every push even while a window is open.
			in_button.OnPush.AddEventListener( behavior );
			in_button.OnPush.AddEventListener(
				( sender ) =>
				{
					SoundManager.requestSystemSE( SoundDefines.SYS_SE_BUTTON_TYPE2 );
				}
			);
		}
		
		/// <summary>
		/// サウンドをロードしてプロパティを表示する
		/// </summary>
		/// <param name="in_button">ボタン。コンテンツチェック用。</param>
		/// <param name="in_linfo">ロード情報。</param>
		/// <param name="in_bgm_list_id">セットリストID。</param>
		private void loadSoundAndOpenProperty( BgmSelectorButton in_button, LoadedItemInfo in_linfo, uint in_bgm_list_id )
		{
			ItemHeader ihead = in_linfo.m_header;

			// Touches are masked and the back button is blocked while the sound loads; both are
			// released in the load callback.
			requestTouchMask();
			
			// 戻るボタン禁止設定
			var backButtonReaction = new EmptyBackButtonReaction();

			BgmItemUtil.RequestLoadBgm(
				ihead.ID,
				( load_args ) =>
				{
					if ( IsShutDowned() )
					{
						return;
					}
					
					eraseTouchMask();

					if ( ! load_args.IsError )
					{
						// Only the first returned sound info is used; if there is none, no window
						// is opened.
						if ( load_args.Info.Count >= 1 )
						{
							createPropertyWindow( in_button, in_linfo, load_args.Info[ 0 ], in_bgm_list_id );
						}
					}
					
					backButtonReaction.Dispose();
				}
			);
		}

		/// <summary>
		/// プロパティ情報を作ります。
		/// </summary>
		/// <param name="in_button">ボタン。コンテンツチェック用。</param>
		/// <param name="in_linfo">ロード情報。</param>
		/// <param name="in_item_info">サウンド情報。</param>
		/// <param name="in_bgm_list_id">セットリストID。</param>
		private void createPropertyWindow( BgmSelectorButton in_button, LoadedItemInfo in_linfo, AddonSoundInfo in_item_info, uint in_bgm_list_id )
		{
			// Reached only through addSubMenuReaction, which has already checked that the location
			// is a MyItemLocation.
			MyItemLocation location	= m_location_interface as MyItemLocation;
			
			PropertyWindowBase.PropertyArgs args = new PropertyWindowBase.PropertyArgs();
			
			// 親ページ情報
			args.m_parent_page			= this;
			args.m_submenu_page			= null;
			args.m_item_location		= location.m_item_location;
			args.m_location_interface	= m_location_interface;
			args.m_my_item_info			= m_my_item_info;
			args.m_player_window		= m_player_window;
			
			args.m_ae_screen			= AEScreens.ItemMenu;
			
			
			if ( in_linfo != null )
			{
				ItemHeader ihead					= in_linfo.m_header;
				args.m_is_default_item				= in_button.IsDefaultItem;

				args.setItem( TreasureItemType.BGM, ihead );

				// Equipping is offered only when the item is not equipped for this slot at all.
				if ( in_button.EquipState == EquipStates.NONE )
				{
					args.m_equip_mode						= PropertyWindowBase.PropertyArgs.EquipMode.EQUIP_OK;
				}
				else
				{
					args.m_equip_mode						= PropertyWindowBase.PropertyArgs.EquipMode.NONE;
				}

				args.m_move_mode						= PropertyWindowBase.PropertyArgs.MoveMode.NONE;
				args.m_sell_mode						= PropertyWindowBase.PropertyArgs.SellMode.NONE;
				args.m_disp_price						= false;
				
				// Stored in m_sub_menu, which makes OnUpdate drive the window and blocks further
				// item pushes until closeSubWindow clears it.
				m_sub_menu = new BgmPropertyWindow( args, m_bgm_kind, in_item_info, in_bgm_list_id, multipleBGM, m_equipAfterBackFunc );
			}
		}

		#endregion		// Private Method



		/// <summary>
		/// ボタン。
		/// </summary>
		class BgmSelectorButton : TreasureDispBGM
		{

			/// <summary>
			/// Passes every argument unchanged to TreasureDispBGM.
			/// </summary>
			public BgmSelectorButton( ItemHeader itemHeader, bool isDefault, int priority, AEScreens screen ) : base( itemHeader, isDefault, priority, screen )
			{			
			}
		}

	}
}
