/*
 * Shows the BGM page of the item menu, with one button per round for in-play and riichi BGM,
 * either per round of the East or South wind or as a bulk setting. The constructor picks the start
 * page from the parent's SelectBGM, builds the per-round/bulk toggle, then calls createPageDisp,
 * which clears the buttons and builds one of the two layouts. The per-round layout fetches item
 * headers once with a coroutine, caches them in m_header_list, then builds eight buttons in
 * OnReceiveHeader. Tapping a button that is not currently equipped hands the choice to the parent
 * through SetNextSequence. OnExit releases the toggle and stops a pending fetch, balancing the
 * loading effect.
 */
using System;
using System.Net;
using System.Collections;
using DraveBex;
using AEWidget;
using Sound;
using NORLATEC;
using MJM;
using MJM.Item;
using MJM.Item.Treasure;
using MJM.Network.UserCustomize;
using FileSets = DraveBex.FileSets;
using TreasureDisp = MJM.Item.Treasure.TreasureDisp;

namespace Menu.Item
{
	// BGMページ
	internal class BgmCategoryPageDisp
		: MyItemMainWindowBase
	{
		/// <summary>
		/// One row of a layout table; createSelectButton receives each field unchanged, and m_id
		/// picks the content slot.
		/// </summary>
		private struct ButtonCreateParam
		{
			public readonly int m_id;												// 配置場所
			/// <summary>
			/// Bulk rows pair Kaze.Max with MultipleBGM.ALL.
			/// </summary>
			public readonly MahjongDefine.Kaze m_ba_kaze;							// 場（マックスが全て）
			public readonly int m_kyoku;											// 何局
			public readonly MultipleBGM m_multiple_bgm;								// |を分けた時の選択肢
			public readonly BgmKind m_bgm_kind;										// 対局中BGM/リーチ中BGM
			public readonly SelectBGM m_select_bgm;									// 親の選択肢
			public ButtonCreateParam( int in_id, MahjongDefine.Kaze in_ba_kaze, int in_kyoku, MultipleBGM in_multiple_bgm, BgmKind in_bgm_kind, SelectBGM in_select_bgm )
			{
				m_id = in_id;
				m_ba_kaze = in_ba_kaze;
				m_kyoku = in_kyoku;
				m_multiple_bgm = in_multiple_bgm;
				m_bgm_kind = in_bgm_kind;
				m_select_bgm = in_select_bgm;
			}
		}

		// 親
		private BgmCategoryPage m_parent;

		// BGM一覧
		private System.Collections.Generic.Dictionary<uint, ItemHeader> m_header_list;
		
		// 受取タスク
		private UnityEngine.Coroutine m_load_header_task;

		// 一括変更なのか
		private bool m_is_multiple;

		// 交換前の設定局
		private bool[] m_changeIds;

		// 変更しているBGM
		private BgmKind m_changeBgmKind;

		// 一括のチェンジボタン
		private BgmMultipleChangeButton m_bgm_multiple_change_button;

		// 局を選択したボタンのボタン
		private class BgmKyokuSelectorButton
			: TreasureDisp.TreasureDispKyokuBGM
		{
			public BgmKyokuSelectorButton( ItemHeader itemHeader, bool isDefault, int priority, DraveBex.AEScreens screen, bool changeItem )
				: base( itemHeader, isDefault, priority, screen, changeItem )
			{
			}
		}

		// コンストラクタ
		public BgmCategoryPageDisp( 
			BgmCategoryPage in_parent,
			ILocation in_location_interface,
			MyItemInfo in_my_item_info,
			SelectBGM in_select_bgm,
			bool[] in_changeIds,
			BgmKind in_bgmKind,
			Action requestBackFunc )
		{
			m_parent = in_parent;
			m_is_multiple = false;

			m_changeIds = in_changeIds;
			m_changeBgmKind = in_bgmKind;

			// Null means headers have not been fetched yet; createkyokuPageDisp checks this, so
			// later page changes and mode switches reuse the cache.
			m_header_list = null;
			m_load_header_task = null;

			// 背景
			RequestBG( (string)FileSets.MENU.ITEM.CompList.BGM_MENU, 1 );

			// ディレクトリを変更する
			SetDirectoryText( "MYアイテム", "BGM", null );

			// 戻るボタン
			RequestBackButton( delegate( object sender ) { requestBackFunc(); } );

			// ページング
			AEWidget.EventHandler update_check_delegate = delegate( object push_sender ) {
				// The page is rebuilt only when the flag is set, and the flag is cleared so one
				// change triggers one rebuild.
				if ( this.m_is_page_changed ) {
					this.changePage( this.m_current_page );
					this.m_is_page_changed = false;
				}
			};
			// Two pages: page 1 is the East rounds and page 2 the South rounds, matching the wind
			// chosen in OnReceiveHeader.
			InitPageScrollEasy( 2, update_check_delegate );

			// 親の局を表示する
			switch ( m_parent.SelectBGM ) {
			// TON and NAN open on their page; MULTI keeps the current page and switches to the
			// bulk layout; any other value changes nothing.
			case SelectBGM.TON:
				m_current_page = 1;
				break;
			case SelectBGM.NAN:
				m_current_page = 2;
				break;
			case SelectBGM.MULTI:
				m_is_multiple = true;

				break;
			}

			// 変更ボタンを作る
			RequestBgmChangeButton();

			// 局変更ボタンを作成
			createPageDisp();
		}

		// タブの中身を開放するときに仕様
		public override void closeSubWindow()
		{
		}

		public override void recalcStatus()
		{
		}

		// ページの変更
		public override void changePage( int in_page )
		{
			// ページを作る
			createPageDisp();
		}

		// 局を一括変更するボタンの
		private void RequestBgmChangeButton()
		{
			// Guard so only one toggle button is ever created; later calls return here.
			if ( m_bgm_multiple_change_button != null ) {
				return;
			}
			
			// 一括変更ボタン
			m_bgm_multiple_change_button = new BgmMultipleChangeButton( "SORT BUTTON", !m_is_multiple, AEScreens.User );
			SnapToLayerInBG( "BTN_SORT__POS", m_bgm_multiple_change_button.aeItem );
			m_bgm_multiple_change_button.aeItem.priority = 2;
			
			// 局別の選択
			m_bgm_multiple_change_button.OnByKobetu.AddEventListener( delegate( object sender ) {
				// Switching mode only flips the flag and rebuilds; the header cache is kept.
				m_is_multiple = false;
				
				// SEを鳴らす
				SoundManager.requestSystemSE( SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false );
				
				// 局変更ボタンを作成
				createPageDisp();
			} );
			
			// 一括変更の選択
			m_bgm_multiple_change_button.OnByIkkatu.AddEventListener( delegate( object sender ) {
				m_is_multiple = true;
				
				// SEを鳴らす
				SoundManager.requestSystemSE( SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false );
				
				// 局変更ボタンを作成
				createPageDisp();
			} );
		}
		
		// 今の場を表示
		private void createPageDisp()
		{
			// ボタンを全部非表示にする
			DisableSortButton();
			// The toggle stays untouchable while the page is rebuilt; createSelectButton enables
			// it again once a button exists, so on a first per-round load it waits for the fetch.
			if ( m_bgm_multiple_change_button != null ) {
				m_bgm_multiple_change_button.IsTouchable = false;
			}
			// 表示しているコンテンツボタンをクリア
			clearContentsButton();
			if ( !m_is_multiple ) {
				// BGMの局別設定
				createkyokuPageDisp();
			} else {
				// BGMの一括設定
				createMultiplePageDisp();
			}
		}

		/// <summary>
		/// Per-round layout; the content-load watch started here is closed by OnAllContentsLoadEnd
		/// at the end of OnReceiveHeader.
		/// </summary>
		private void createkyokuPageDisp()
		{
			ResetWatchingContentsLoad();

			StartWatchingContentsLoad();

			// headerのリストを作成
			if ( m_header_list == null ) {
				// The handle is kept so OnExit can stop a fetch still in progress; with a cache
				// the buttons are built at once.
				m_load_header_task = CoroutineBeh.StartCoroutine( RequestGetItemHeader(OnReceiveHeader) );
			} else {
				OnReceiveHeader();
			}
		}

		// ヘッダーを取得するまでまつ
		private IEnumerator RequestGetItemHeader( Action callback )
		{
			// 通信中のエフェクト追加
			ItemDispUtil.addNowLoadingEffect( 1 );

			// Callbacks fill this local dictionary, and it is published to m_header_list only
			// after every response has arrived.
			System.Collections.Generic.Dictionary<uint, ItemHeader> load_header_list = new System.Collections.Generic.Dictionary<uint, ItemHeader>();
			System.Collections.Generic.List<uint> load_id_list = new System.Collections.Generic.List<uint>();
			// Number of outstanding requests: raised before each request and lowered in its
			// callback whether or not it succeeded.
			int loadHeaderCount = 0;

			// ネットワーク通信でヘッダ情報を受信
			{
				// Walks set-list IDs 0 to 7 and reads the in-play and riichi BGM ID of each.
				for ( int kyoku = 0; kyoku < 8; ++kyoku ) {	// 8つ
					uint default_id = SoundManager.getSetListBgmID( (uint)kyoku, BgmKind.BGM_DEFAULT );
					uint reach_id = SoundManager.getSetListBgmID((uint)kyoku, BgmKind.REACH_DEFAULT);

					// 対局中デフォルト
					if ( !load_id_list.Contains( default_id ) && default_id != 0 ) {
						++loadHeaderCount;
						MJM.Network.ApplicationServerAPI.RequestGetUserItemHeader( default_id,
							delegate( bool success, HttpStatusCode statusCode, ItemHeader? header ) {
							// Only successful OK responses with a header are stored; ContainsKey
							// keeps Add from throwing when two responses share an ID.
							if ( success && statusCode == HttpStatusCode.OK && header.HasValue ) {
								if ( header.HasValue ) {
									if ( !load_header_list.ContainsKey( header.Value.ID ) ) {
										load_header_list.Add( header.Value.ID, header.Value );
									}
								}
							}
							--loadHeaderCount;
						} );
						// The ID is recorded so later entries skip it, and one frame passes
						// between requests.
						load_id_list.Add( default_id );
						yield return new UnityEngine.WaitForEndOfFrame();
					}

					// リーチ中デフォルト
					if (!load_id_list.Contains(reach_id) && reach_id != 0) {
						// Same as the in-play case, for the riichi BGM ID of this entry.
						++loadHeaderCount;
						MJM.Network.ApplicationServerAPI.RequestGetUserItemHeader(reach_id,
							delegate (bool success, HttpStatusCode statusCode, ItemHeader? header) {
								if (success && statusCode == HttpStatusCode.OK && header.HasValue) {
									if (header.HasValue) {
										if (!load_header_list.ContainsKey(header.Value.ID)) {
											load_header_list.Add(header.Value.ID, header.Value);
										}
									}
								}
								--loadHeaderCount;
							});
						load_id_list.Add(reach_id);
						yield return new UnityEngine.WaitForEndOfFrame();
					}
				}
			}

			// Headerの取得まで待つ
			while ( loadHeaderCount > 0 ) {
				yield return new UnityEngine.WaitForEndOfFrame();
			}

			// ヘッダー組込み
			m_header_list = load_header_list;

			// コールバック
			callback();

			// Cleared once finished so OnExit neither stops this coroutine nor lowers the loading
			// effect a second time.
			m_load_header_task = null;

			// 通信中のエフェクト取り除き
			ItemDispUtil.decNowLoadingEffect( 1 );
		}

		// ヘッダー取得完了
		private void OnReceiveHeader()
		{
			// The page may have closed while headers were loading; then nothing is built.
			if ( IsShutDowned() ) {
				return;
			}

			// 現在の局に合わせて順番に追加する
			MahjongDefine.Kaze ba_kaze = MahjongDefine.Kaze.Ton;
			// Defaults to East when the page is neither 1 nor 2.
			SelectBGM select_bgm = SelectBGM.TON;

			// 現在の局
			if ( m_current_page == 1 ) {
				ba_kaze = MahjongDefine.Kaze.Ton;
				select_bgm = SelectBGM.TON;
			} else if ( m_current_page == 2 ) {
				ba_kaze = MahjongDefine.Kaze.Nan;
				select_bgm = SelectBGM.NAN;
			}

			// Slots 0 to 3 are in-play BGM for rounds 0 to 3 of the page's wind; slots 4 to 7 are
			// riichi BGM for the same rounds.
			ButtonCreateParam[] create_param_list = new ButtonCreateParam[] {
				// 対局中
				new ButtonCreateParam( 0, ba_kaze, 0, MultipleBGM.NONE, BgmKind.BGM_DEFAULT, select_bgm ),
				new ButtonCreateParam( 1, ba_kaze, 1, MultipleBGM.NONE, BgmKind.BGM_DEFAULT, select_bgm ),
				new ButtonCreateParam( 2, ba_kaze, 2, MultipleBGM.NONE, BgmKind.BGM_DEFAULT, select_bgm ),
				new ButtonCreateParam( 3, ba_kaze, 3, MultipleBGM.NONE, BgmKind.BGM_DEFAULT, select_bgm )
				,
				
				// リーチ中
				new ButtonCreateParam( 4, ba_kaze, 0, MultipleBGM.NONE, BgmKind.REACH_DEFAULT, select_bgm ),
				new ButtonCreateParam( 5, ba_kaze, 1, MultipleBGM.NONE, BgmKind.REACH_DEFAULT, select_bgm ),
				new ButtonCreateParam( 6, ba_kaze, 2, MultipleBGM.NONE, BgmKind.REACH_DEFAULT, select_bgm ),
				new ButtonCreateParam( 7, ba_kaze, 3, MultipleBGM.NONE, BgmKind.REACH_DEFAULT, select_bgm )
			};
			
			// ボタンを作っていく
			foreach ( ButtonCreateParam param in create_param_list ) {
				// bgmの名前を取得
				string bgm_name = null;
				if ( param.m_bgm_kind == BgmKind.BGM_DEFAULT ) {
					bgm_name = "デフォルト(対局中)";
				} else {
					bgm_name = "デフォルト(リーチ中)";
				}

				// Placeholder header with ID 0 and a default label, used when no fetched header
				// matches, such as for an ID of 0 or a failed request.
				System.Collections.BitArray status = new System.Collections.BitArray( 0 );
				ItemHeader defaltItem = new ItemHeader( 0, 0, ItemCategory.BGM, bgm_name, "", ItemRarity.Unknown, "", 0, 0, false, false, 0, "", status, status, false, CharacterType.Street, Sound.CharaVoiceInfo.DefaultVoiceType.Unknown, VoiceItemIconType.Unknown, false, 0, 0, "", TreasureItemType.CustomizeItem );

				// ヘッダー取得
				foreach ( var value in m_header_list ) {
					// For page 2, slot 5: getKyokuToSetListID(Nan, 1) gives the set-list ID,
					// getSetListBgmID gives its riichi BGM ID, and the header with that key
					// replaces the placeholder.
					if ( SoundManager.getSetListBgmID( BgmSetListManager.getKyokuToSetListID( param.m_ba_kaze, param.m_kyoku ), param.m_bgm_kind ) == value.Key ) {
						defaltItem = value.Value;
						break;
					}
				}

				// ボタンを作成
				createSelectButton( param.m_id, defaltItem, param.m_bgm_kind, param.m_ba_kaze, param.m_kyoku, param.m_multiple_bgm, param.m_select_bgm );
			}
			
			// ページ数の表示切替
			UpdatePageNumber( m_current_page, 2 );

			// Ends the content-load watch started in createkyokuPageDisp.
			OnAllContentsLoadEnd();
		}

		/// <summary>
		/// Bulk layout on a single page: six buttons in slots 0 to 2 and 4 to 6, with slots 3 and 7
		/// left empty, all sharing one unnamed placeholder header, so no fetch is needed.
		/// </summary>
		private void createMultiplePageDisp()
		{
			ButtonCreateParam[] create_param_list = new ButtonCreateParam[] {
				// 対局中
				new ButtonCreateParam( 0, MahjongDefine.Kaze.Max, 2, MultipleBGM.ALL, BgmKind.BGM_DEFAULT, SelectBGM.MULTI ),
				new ButtonCreateParam( 1, MahjongDefine.Kaze.Ton, 0, MultipleBGM.TON, BgmKind.BGM_DEFAULT, SelectBGM.MULTI ),
				new ButtonCreateParam( 2, MahjongDefine.Kaze.Nan, 1, MultipleBGM.NAN, BgmKind.BGM_DEFAULT, SelectBGM.MULTI ),
				
				// リーチ中
				new ButtonCreateParam( 4, MahjongDefine.Kaze.Max, 2, MultipleBGM.ALL, BgmKind.REACH_DEFAULT, SelectBGM.MULTI ),
				new ButtonCreateParam( 5, MahjongDefine.Kaze.Ton, 0, MultipleBGM.TON, BgmKind.REACH_DEFAULT, SelectBGM.MULTI ),
				new ButtonCreateParam( 6, MahjongDefine.Kaze.Nan, 1, MultipleBGM.NAN, BgmKind.REACH_DEFAULT, SelectBGM.MULTI )
			};

			// Itemの名前とか入れるやつ
			string bgm_name = "";

			System.Collections.BitArray status = new System.Collections.BitArray( 0 );
			ItemHeader defaltItem = new ItemHeader( 0, 0, ItemCategory.BGM, bgm_name, "", ItemRarity.Unknown, "", 0, 0, false, false, 0, "", status, status, false, CharacterType.Street, Sound.CharaVoiceInfo.DefaultVoiceType.Unknown, VoiceItemIconType.Unknown, false, 0, 0, "", TreasureItemType.CustomizeItem );

			// ボタンを作っていく
			foreach ( ButtonCreateParam param in create_param_list ) {
				// ボタンを作成
				createSelectButton( param.m_id, defaltItem, param.m_bgm_kind, param.m_ba_kaze, param.m_kyoku, param.m_multiple_bgm, param.m_select_bgm );
			}
			
			// ページ数の表示切替
			UpdatePageNumber( 1, 1 );
		}

		// 選択するボタンを作る
		private BgmKyokuSelectorButton createSelectButton( int in_btn_number, ItemHeader in_header, BgmKind in_bgm_kind, MahjongDefine.Kaze in_kaze, int in_kyoku, MultipleBGM in_multiple_bgm, SelectBGM in_select_bgm )
		{
			// 変更しているBGMか
			bool is_change_bgm = false;
			// Highlight applies only per-round, when the caller flagged this round's set-list ID
			// and the BGM kind matches.
			if ( in_select_bgm != SelectBGM.MULTI
				 && m_changeIds != null
				 && m_changeIds[BgmSetListManager.getKyokuToSetListID( in_kaze, in_kyoku )]
				 && m_changeBgmKind == in_bgm_kind ) {
				is_change_bgm = true;
				// Clears the flag in the caller's array, since arrays are passed by reference, so
				// later rebuilds do not highlight the button again.
				m_changeIds[BgmSetListManager.getKyokuToSetListID( in_kaze, in_kyoku )] = false;
			}

			// ボタンを作っていく
			BgmKyokuSelectorButton select_button = new BgmKyokuSelectorButton( in_header, true, 10, AEScreens.User, is_change_bgm );

			// 対局中のかの種別
			select_button.SetReachItemIconType( in_bgm_kind == BgmKind.REACH_DEFAULT );

			// 一括設定しているかの種別
			select_button.SetMultipleItemIconType( in_multiple_bgm );

			// 一括設定しているときはWindをセットしない
			if ( in_multiple_bgm == MultipleBGM.NONE ) {
				// 何局なのか
				select_button.SetKazeItemIconType( in_kaze );												// 風
				// Wind and round icons only in per-round mode; bulk buttons show the MultipleBGM
				// icon instead.
				select_button.SetKyokuItemIconType( in_kyoku );												// 局の番号
			}
		
			// リーチ中かのアイコン
			select_button.SetReachItemIconType( in_bgm_kind == BgmKind.REACH_DEFAULT );

			// ボタンの配置
			AEFunctions.ConnectToLayoutPivot( select_button.gameObject, AEScreens.User, LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA );
			// The button number picks its layout slot in the content layer.
			SnapToContentLayer( in_btn_number, select_button.aeItem, "BASE" );
			
			// Pushを押した時
			select_button.OnPush.AddEventListener( delegate( object sender ) {
				// システム音再生
				SoundManager.requestSystemSE( SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
			} );
			
			// Pushを離した時
			select_button.OnPushAnimEnded.AddEventListener( delegate( object sender ) {
				// Returns early when OnPushSingleTouchButton returns false.
				if ( !ItemDispUtil.OnPushSingleTouchButton() ) {
					return;
				}
				
				// 選択中のは選択できない
				if ( select_button.EquipState == TreasureDisp.EquipStates.CURRENT ) {
					return;
				}
				
				// Passes the whole selection context to the parent, which chooses the next
				// sequence.
				m_parent.SetNextSequence( in_bgm_kind, in_kaze, in_kyoku, in_multiple_bgm, in_select_bgm );
			} );
			
			// タッチ有効
			select_button.IsTouchable = true;
			
			// ボタンリストに登録
			this.addContentsButton<BgmKyokuSelectorButton>( select_button );

			// タッチ可能
			if ( m_bgm_multiple_change_button != null ) {
				// Enables the toggle again once at least one button is on the page.
				m_bgm_multiple_change_button.IsTouchable = true;
			}

			return select_button;
		}

		// 終了しているのか
		private bool IsShutDowned()
		{
			// A null m_bg_auth counts as shut down.
			if ( m_bg_auth == null ) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Stopping a pending fetch skips its own decNowLoadingEffect, so the effect is lowered
		/// here instead, before the final Dispose.
		/// </summary>
		public void OnExit()
		{
			clearContentsButton();
			if ( m_bgm_multiple_change_button != null ) {
				m_bgm_multiple_change_button.Dispose();
				m_bgm_multiple_change_button = null;
			}

			if ( m_load_header_task != null ) {
				CoroutineBeh.StopCoroutine( m_load_header_task );
				m_load_header_task = null;
				ItemDispUtil.decNowLoadingEffect( 1 );
			}

			Dispose();
		}
		
		/// <summary>
		/// Called once per frame by the owning page.
		/// </summary>
		public void OnUpdate()
		{
			Update();
		}
	}
}
