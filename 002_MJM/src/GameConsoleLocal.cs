/*
 * Core of the game-screen console. Start launches a coroutine that loads the tile, tile-colour,
 * console, win-effect, effect and yaku-telop asset sets one after another. The coroutine then
 * builds static spawners and UI parts: hand, melds, dead wall, time gauge, action selector,
 * telops, windows and effects. Most state is static, so the other parts of this partial class
 * reach it through static methods, and IsReady stays false until the coroutine ends; Update drives
 * each part's per-frame update only after that. OnDestroy tears the parts down, nulls every static
 * reference, resets the cached screen managers and unloads the asset sets, while clear() releases
 * a subset once per scene, guarded by m_is_dispose, which Start resets. The file also keeps the
 * replay flags, a replay interval countdown and the play-log helpers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AEU = DraveBex;

using AE;
using Game.Console;
using NORLATEC;
using MJM;
using MJM.Avatar;
using ObjDisp;
using Game.Player;
using DraveBex;
using static DraveBex.AEDebug;
using BribeVex;

//-----------------------------------------------------------------------------
public partial class GameConsole : MonoBehaviour
{
	// 手牌ベース（半分）の高さの、リソース調整用の基準値
	private static readonly int TEHAI_BASE_HEIGHT = 120;
	// 役テロップの高さの、リソース調整用の基準値
	private static readonly int YAKU_TELOP_HEIGHT = 100;

	// 手牌ベース（半分）のアニメーションが
	// 点滅に入る残り思考時間[sec]
	private static readonly float TEHAI_BASE_BLINK_BORDER_SEC = 3.0f;

	//-------------------------------------------------------------------------
	public enum SelectionMode {
		/// <summary>
		/// getSelectionMode checks NAKI_SELECT first, then ACTION when discarding is allowed, and
		/// otherwise returns REACTION; MAX is never returned by it.
		/// </summary>
		ACTION = 0,
		REACTION,
		NAKI_SELECT,
		MAX
	}

	//-------------------------------------------------------------------------
	public enum Priority {
		/// <summary>
		/// Values are draw priorities that callers cast to int for AE players. Several members
		/// share a value: PR_CARD_WINDOW and PR_INFORMATION_WINDOW are both 50, and
		/// PR_CONSOLE_DEFAULT, PR_AS_WINDOW and PR_DAISOU_PLATE are all 0. Layers such as the spot,
		/// side mask, ready plate and name plates use negative values.
		/// </summary>
		PR_CONSOLE_DEFAULT = 0,

		// 自分の手牌を操作するボタン類は手牌より手前でボタンの中心あたり
		PR_AS_WINDOW							= 0,
		PR_AS_DUMMY_CANCEL_BUTTON	= 1,
		PR_AS_BUTTON							= 2,

		// レインボーエフェクト
		PR_RAINBOW_EFFECT					= 4,

		// 手牌ベース
		PR_TEHAI_BASE					= 5,

		// 向聴数表示
		PR_SHANTEN_DISP = 9,

		// 手牌
		PR_TEHAI							= 10,

		// 手牌マスク
		PR_TEHAI_MASK					= 11,

		// ロンフラッシュ
		PR_RON_FLASH_2D				= 15,

		// 役テロップ
		PR_YAKU_TELOP				= 19,

		// 行動テロップ
		PR_ACTION_TELOP			= 20,

		// テンパイ矢印
		PR_TENPAI_ARROW				= 25,

		// テンパイ発表テロップ
		PR_TENPAI_TELOP				= 30,

		// 吹き出し
		PR_BALLOON						= 35,

		// 上がりられる牌の枠、何枚残りか、表示牌
		PR_MACHI_WINDOW				= 40,

		// 上がり可能ボタン
		PR_AGARI_BUTTON				= 45,

		// カードポップアップ
		PR_CARD_WINDOW				= 50,

		// インフォメーションウィンドウ（全員待ち、長考中）
		PR_INFORMATION_WINDOW	= 50,

		// 上がり演出用スポット
		PR_AGARI_EFFECT_SPOT	= -20,

		// サイドマスク
		PR_SIDE_MASK					= -5,

		// 待ちプレート
		PR_READY_PLATE				= -2,

		// 代走プレート
		PR_DAISOU_PLATE				= 0,

		// 名前プレート
		PR_NAME_PLATE_SHADOW		= -51,
		PR_NAME_PLATE						= -50,
		PR_NAME_PLATE_DECORATION	= -49,
		PR_NAME_PLATE_CURSOR		= -48
	};

	//-------------------------------------------------------------------------
	public class NakiSelection {
		public NakiType m_naki_type;
		public NakiPattern m_pattern;
		/// <summary>
		/// Private parameterless constructor, so a selection can only be made from a type and a
		/// pattern.
		/// </summary>
		private NakiSelection() {}
		/// <summary>
		/// Copies the pattern element by element into a new NakiPattern instead of keeping
		/// in_pattern, so later writes to in_pattern's array slots don't reach this selection; the
		/// loop length comes from the new pattern's pai array, so in_pattern.pai must be at least
		/// that long.
		/// </summary>
		public NakiSelection( NakiType in_naki_type , NakiPattern in_pattern )
		{
			m_naki_type = in_naki_type;
			m_pattern = new NakiPattern();
			for( int i=0; i<m_pattern.pai.Length; i++ ) {
				m_pattern.pai[i] = in_pattern.pai[i];
			}
		}
	}

	//-------------------------------------------------------------------------
	static class AEManagerReferer
	{
		//---------------------------------------------------------------------
		private static AEAuthScreenManager[] m_ref_manager =
			new AEAuthScreenManager[7];

		/// <summary>
		/// One cache slot per AEScreens value cast to int, seven in all. m_is_initialized lets
		/// GetAEManager start the cache lazily when it is called before Awake has run OnSceneStart.
		/// </summary>
		private static bool m_is_initialized = false;

		//---------------------------------------------------------------------
		public static void OnSceneStart()
		{
			// Each scene starts with an empty cache, so managers from a previous scene are never
			// handed out.
			clear();

			m_is_initialized = true;
		}

		//---------------------------------------------------------------------
		public static void OnSceneExit()
		{
			clear();

			// Marking the cache uninitialised makes the next GetAEManager call clear it again
			// before any lookup.
			m_is_initialized = false;
		}

		//---------------------------------------------------------------------
		public static AEAuthScreenManager GetAEManager( AEScreens in_screens )
		{
			// 参照変数参照の開始が行われていない
			if( m_is_initialized == false ) {
				// Lazy start keeps lookups working even if they come before Awake.
				OnSceneStart();
			}

			// 配列番号に変換しておく
			int i_screen = (int) in_screens;

			// すでに参照されている場合はそちらを返す
			if( m_ref_manager[i_screen] != null ) {
				// Only non-null entries are reused; a null lookup is stored as null, so the next
				// call asks AEFunctions again.
				return m_ref_manager[i_screen];
			}

			// 参照して返す
			AEAuthScreenManager aemanager = AEFunctions.GetAEManager( in_screens );

			m_ref_manager[i_screen] = aemanager;

			return aemanager;
		}

		//---------------------------------------------------------------------
		private static void clear()
		{
			for( int i=0; i<m_ref_manager.Length; ++i ) {
				m_ref_manager[i] = null;
			}
		}
	}

	//-------------------------------------------------------------------------
	private AEAuthFileSet paimoji_auth_asset = null;
	/// <summary>
	/// Filled by initTask after loading. The public fields (naki message, yaku telop, navi, name
	/// plate) are read as they stand when initTask builds the telops and spawners from them.
	/// </summary>
	private AEAuthFileSet paicolor_auth_asset = null;
	private AEAuthFileSet console_auth_asset = null;
	private AEAuthFileSet agari_auth_asset = null;
	private AEAuthFileSet effect_auth_asset = null;
	public AEAuthFileSet nakimessage_auth_asset = null;
	public AEAuthFileSet yaku_telop_auth_asset = null;
	public AEAuthFileSet navi_auth_asset = null;
	public AEAuthFileSet nameplate_auth_asset = null;

	//-------------------------------------------------------------------------
	public GameObject center_console_base_prefab = null;
	/// <summary>
	/// The 3D centre console is created only when both prefabs are set, and m_prop_spawner only
	/// when prop_parts_prefab is set, so either can stay null and every caller checks for that.
	/// </summary>
	public GameObject center_console_parts_prefab = null;
	public GameObject prop_parts_prefab = null;

	//-------------------------------------------------------------------------
	private static ConsoleSpawnerBase m_console_spawner = null;
	/// <summary>
	/// Static so the static helpers in every part of the class can use them; initTask builds them
	/// and OnDestroy sets them back to null.
	/// </summary>
	private static ConsoleSpawnerBase m_agari_spawner = null;

	// パーツは ConsoleSpawnerBase から生成する
	private static DraveBex.SpriteDB.SpriteDB m_console_spr_db = null;

	private static ConsoleSpawnerBase m_navi_spawner = null;

	// パーツは ConsoleSpawnerBase から生成する
	private static DraveBex.SpriteDB.SpriteDB m_navi_spr_db = null;

	private static ConsoleSpawnerBase m_nameplate_spawner = null;
	private static ConsoleSpawnerBase m_effect_spawner = null;

	/// <summary>
	/// Stays null without a prop prefab; spawnPropModels then returns null.
	/// </summary>
	private static ModelSpawner m_prop_spawner = null;

	/// <summary>
	/// Taken in Start from the GameObject two levels above the GameConsole screen manager.
	/// </summary>
	private static Camera m_root_camera = null;

	//-------------------------------------------------------------------------
	private static PaiSpawner2D m_pai_spawner_2d = null;
	private static TimeGauge m_time_gauge = null;
	private static Wanpai2D m_wanpai = null;
	/// <summary>
	/// Hand area. Many helpers return early or fall back to false, -1, 0 or 1 when it is null, and
	/// Update uses its window height to shift the time gauge and action selector.
	/// </summary>
	private static TehaiArea2D m_tehai = null;
	private static NakihaiArea2D m_nakihai = null;
	private static ActionSelector2D m_action_selector = null;
	private static ActionTelops m_telops = null;
	private static YakuTelops m_yaku_telops = null;
	private static CenterConsole3D m_center_console = null;
	/// <summary>
	/// Created by createNamePlates, not by initTask, which sets it to null; avatar updates are
	/// dropped while it is null.
	/// </summary>
	private static NamePlate m_name_plate = null;

	//-------------------------------------------------------------------------
	private static Machihai2D m_machihai = null;
	private static SystemButtons m_system_buttons = null;
	private static ReplayConsole m_replay_console = null;
	private static WarnWindow m_warn_window = null;
	/// <summary>
	/// Separate WarnWindow for CpuDaisou plates, so they are requested and erased apart from the
	/// ready-wait plates on m_warn_window.
	/// </summary>
	private static WarnWindow m_daisou_window = null;
	/// <summary>
	/// Window for training skip, skip-end and success/failure plates; each request passes its own
	/// display time.
	/// </summary>
	private static WarnWindow m_training_window = null;
	private static WarnWindow m_training_window2 = null;

	//-------------------------------------------------------------------------
	private static ConsoleEffects m_console_effects = null;
	private static GodHandSpot m_godhand_spot = null;
	private static AEU.AEPlayer m_side_mask = null;
	/// <summary>
	/// Created in onHaipaiEnd outside replays and disposed on every round-end path; Update
	/// activates it once the current shanten is known.
	/// </summary>
	private static ShantenDisp m_shanten_disp = null;
	private static TopKakutokuWindow m_top_kakutoku_window = null;

	/// <summary>
	/// Current wait of the own hand. It is never replaced, only cleared or overwritten through
	/// copyTo, so code can call it without a null check.
	/// </summary>
	private static MachiOnSutehai m_current_machi = new MachiOnSutehai(PaiNum.PN_MAN_1);
	/// <summary>
	/// Null until updateCurrentGyakutenInfo finds seat 0's player with a bakyou; null makes
	/// isGyakutenDispEnable return false.
	/// </summary>
	private static Game.GyakutenInfo m_current_gyakuten_info = null;

	//-------------------------------------------------------------------------
	public static bool IsQuitGameRequested = false;

	/// <summary>
	/// Restart and quit requests are reset in Start and onGameEnd; IsReplayRestarting is reset in
	/// Start.
	/// </summary>
	public static bool IsRestartReplayRequested = false;
	public static bool IsReplayRestarting = false;
	private static bool m_is_replay_paused = false;

	/// <summary>
	/// Reads as paused while the flag is set or the replay console has a dialog open. The setter
	/// only writes the flag, so setting false still reads true while that dialog is open.
	/// </summary>
	public static bool IsReplayPaused
	{
		get {
			if( m_is_replay_paused ) {
				return true;
			}
			if( m_replay_console != null && m_replay_console.isDialogActive() ) {
				return true;
			}
			return false;
		}
		set {
			m_is_replay_paused = value;
		}
	}

	public static bool IsAssistMenuOpen = false;

	//-------------------------------------------------------------------------
	// 初期化が終わるまで準備完了としない
	private static bool s_is_ready = false;

	//-------------------------------------------------------------------------
	private void Awake()
	{
		// Starting the cache here means GetAEManager in Start already sees an empty cache for this
		// scene.
		AEManagerReferer.OnSceneStart();

		// アバター更新受け取り
		OpponentAvatarManager.OnReceiveAvatar += UpdateNamePlateAvatar;
	}

	/// <summary>
	/// Avatar callback from OpponentAvatarManager. It looks for the first seat from 1 to 3 whose
	/// player ID equals playerID and passes avatarTexture and the name-plate variants to that
	/// seat's plate. Seat 0 is never searched.
	/// </summary>
	private static void UpdateNamePlateAvatar( short playerID, Texture2D avatarTexture, Texture2D avatarWaku, Texture2D avatarBG, Texture2D avatarSurface, 
		Texture2D avatarTexture_NamePlate, Texture2D avatarWaku_NamePlate, Texture2D avatarBG_NamePlate, Texture2D avatarSurface_NamePlate ) 
	{
		// リプレイ対局中はスルー
		if( BribeVex.SpAPI.IsReplayGSE() ) {
			return;
		}

		if( m_name_plate == null ) {
			return;
		}

		// break stops at the first matching seat.
		for( int i = 1; i < 4; ++i ) {
			int id = SpAPI.GetPlayerID( i );
			if( id == playerID ) {
				m_name_plate.updateAvatarTexture( i, avatarTexture, avatarTexture_NamePlate, avatarWaku_NamePlate, avatarBG_NamePlate, avatarSurface_NamePlate );
				break;
			}
		}
	}

	//-------------------------------------------------------------------------
	public static AEAuthScreenManager GetAEManager( AEScreens in_screen )
	{
		return AEManagerReferer.GetAEManager( in_screen );
	}

	//-------------------------------------------------------------------------
	public static bool ConnectToLayoutPivot(
		GameObject in_gobj, AEScreens in_screen, DraveBex.LayoutBase in_layout,
		DraveBex.LayoutMode in_layout_mode = DraveBex.LayoutMode.SAFE_AREA )
	{
		// Returns false without touching in_gobj when no screen manager exists for in_screen;
		// otherwise it returns whatever AEFunctions reports.
		AEAuthScreenManager manager = AEManagerReferer.GetAEManager( in_screen );

		if( manager == null ) {
			return false;
		}

		return DraveBex.AEFunctions.ConnectToLayoutPivot( in_gobj, manager, in_layout, in_layout_mode );
	}

	//-------------------------------------------------------------------------
	private void Start()
	{
		// Statics outlive the component, so values from an earlier scene are reset here; clear()
		// only runs again once m_is_dispose is false.
		s_is_ready = false;
		m_is_dispose = false;
		IsQuitGameRequested = false;

		IsRestartReplayRequested = false;
		IsReplayRestarting = false;
		IsReplayPaused = false;

		AEAuthScreenManager root_screen = GameConsole.GetAEManager( DraveBex.AEScreens.GameConsole );
		// GetComponent returns null when the grandparent has no Camera, and getRootCamera hands
		// that null out.
		GameObject root_screen_gobj = root_screen.transform.parent.parent.gameObject;

		m_root_camera = root_screen_gobj.GetComponent<Camera>();

		// Loading runs as a coroutine on CoroutineBeh, and the handle is kept so OnDestroy can
		// stop it if the console goes away first.
		m_init_task = CoroutineBeh.StartCoroutine( initTask() );
	}

	public static bool IsReady
	{
		get { return s_is_ready; }
	}

	// 初期化タスク管理
	private Coroutine m_init_task = null;

	/// <summary>
	/// Shared with clear(): it becomes true after clear() has released the parts, which also stops
	/// Update, and Start sets it back to false.
	/// </summary>
	private static bool m_is_dispose = false;

	/// <summary>
	/// Contents of the equipped win-effect item, returned by getAgariInfo. It stays null offline,
	/// with item number 0, or when the loader reported an error.
	/// </summary>
	private static MJM.AgariEffectItem.AgariEffectItemLoader.Contents m_agari_effect_contents = null;

	/// <summary>
	/// 資産をロードします。
	/// </summary>
	private IEnumerator initTask()
	{
		// 麻雀牌資産読み込み
		AEU.FileSets.PAIMOJI.PAIMOJI00.Load( true );
		// Each set is loaded and fully waited for before the next starts, polling once per frame
		// at end of frame.
		while( AEU.FileSets.PAIMOJI.PAIMOJI00.IsLoading ) {
			yield return new WaitForEndOfFrame();
		}

		// 麻雀牌カラーマスク資産読み込み
		AEU.FileSets.PAIMOJI.PAICOLOR.Load( true );
		while( AEU.FileSets.PAIMOJI.PAICOLOR.IsLoading ) {
			yield return new WaitForEndOfFrame();
		}

		//---------------------------------------------------------------------
		// コンソール資産読み込み
		AEU.FileSets.GAME.CONSOLE.Load( true );
		while( AEU.FileSets.GAME.CONSOLE.IsLoading ) {
			yield return new WaitForEndOfFrame();
		}

		//---------------------------------------------------------------------
		if( GameModeUtil.IsOfflineMode() == false ) {

			int agari_effect_item_no;
			// Item number 0 skips the item loader and keeps the standard AGARI assets.
			MJM.UserDataManager.GetData<int>( MJM.UserDataType.AgariEffect, out agari_effect_item_no );

			if( agari_effect_item_no != 0 ) {

				// The loader is disposed when the using block ends, after its contents have been
				// taken.
				using( var loader = new MJM.AgariEffectItem.AgariEffectItemLoader() ) {

					// 上がり演出系アイテムロード開始
					loader.StartLoad( MJM.AgariEffectItem.AgariEffectItemLoader.Usage.GameScene, agari_effect_item_no, null );

					while( loader.IsLoading ) {

						// This wait yields null, so it polls every frame rather than at end of
						// frame.
						yield return null;
					}

					// ローダーでエラーが出ても従来の演出にフォールバックするので
					// ここでエラー処理は行わなくてOK

					if( !loader.IsError ) {

						// 上がり演出系AEファイル取得
						byte[] ae_buffer = loader.LoadedContents.GetAEBytes( "AGARI" );
						if( ae_buffer != null ) {

							// 上がり演出系AEファイルロード
							AEU.FileSets.GAME.AGARI.Manager.LoadAEBytes( ae_buffer, true );
						}

						// 上がりテロップ切り替え用
						m_agari_effect_contents = loader.LoadedContents;
					}
				}
			}
		}

		// The standard win-effect set is loaded only if the item path didn't leave AGARI loaded.
		// That covers offline mode, item 0, a loader error, or no AGARI bytes in the item.
		if( AEU.FileSets.GAME.AGARI.IsLoaded == false ) {

			// 通常の上がり演出資産読み込み
			AEU.FileSets.GAME.AGARI.Load( true );
			while( AEU.FileSets.GAME.AGARI.IsLoading ) {
				yield return new WaitForEndOfFrame();
			}
		}

		//---------------------------------------------------------------------
		// エフェクト資産読み込み
		AEU.FileSets.GAME.EFFECT.Load( true );
		while( AEU.FileSets.GAME.EFFECT.IsLoading ) {
			yield return new WaitForEndOfFrame();
		}

		//---------------------------------------------------------------------
		// 役テロップ資産読み込み
		AEU.FileSets.GAME.YAKUTELOP.Load( true );
		while( AEU.FileSets.GAME.YAKUTELOP.IsLoading ) {
			yield return new WaitForEndOfFrame();
		}

		// File sets are read only after every load above has finished.
		paimoji_auth_asset = AEU.FileSets.PAIMOJI.PAIMOJI00.FileSet;
		paicolor_auth_asset = AEU.FileSets.PAIMOJI.PAICOLOR.FileSet;
		console_auth_asset = AEU.FileSets.GAME.CONSOLE.FileSet;
		agari_auth_asset = AEU.FileSets.GAME.AGARI.FileSet;
		effect_auth_asset = AEU.FileSets.GAME.EFFECT.FileSet;
		yaku_telop_auth_asset = AEU.FileSets.GAME.YAKUTELOP.FileSet;

		m_console_spawner = new ConsoleSpawnerBase( console_auth_asset );
		if( m_console_spawner == null ) {
		} else {
			// The SPRITES composition is needed only to build the sprite DB and is disposed right
			// after.
			using(AE.IComposition comp = m_console_spawner.getFileAsset().NewComposition( "SPRITES" )) {
				m_console_spr_db = new DraveBex.SpriteDB.SpriteDB(comp);
			}
		}

		m_agari_spawner = new ConsoleSpawnerBase( agari_auth_asset );

		m_navi_spawner = new ConsoleSpawnerBase( navi_auth_asset );
		if( m_navi_spawner == null ) {
		} else {
			using( AE.IComposition comp = m_navi_spawner.getFileAsset().NewComposition( "SPRITES" ) ) {
				m_navi_spr_db = new DraveBex.SpriteDB.SpriteDB( comp );
			}
		}

		m_nameplate_spawner = new ConsoleSpawnerBase( nameplate_auth_asset );

		m_effect_spawner = new ConsoleSpawnerBase( effect_auth_asset );

		// The prop spawner is optional; without a prefab it stays null.
		if( prop_parts_prefab != null ) {
			m_prop_spawner = new ModelSpawner( prop_parts_prefab );
		}

		m_pai_spawner_2d = new PaiSpawner2D( paimoji_auth_asset, paicolor_auth_asset );

		m_time_gauge = new TimeGauge();

		m_wanpai = new Wanpai2D( Wanpai2D.Usage.GAME_CONSOLE );

		m_tehai = new TehaiArea2D( TehaiArea2D.Usage.GAME_CONSOLE );

		m_nakihai = new NakihaiArea2D( NakihaiArea2D.Usage.GAME_CONSOLE );

		m_action_selector = new ActionSelector2D(
			console_auth_asset, agari_auth_asset );

		m_telops = new ActionTelops( nakimessage_auth_asset );

		m_yaku_telops = new YakuTelops( yaku_telop_auth_asset );

		m_machihai = new Machihai2D();

		// A replay scene gets a ReplayConsole and no SystemButtons, a normal game the reverse, so
		// callers null-check one or the other.
		if( SpAPI.IsReplayGSE() ) {
			m_replay_console = new ReplayConsole( console_auth_asset );
		} else {
			m_system_buttons = new SystemButtons( console_auth_asset );
		}

		m_warn_window = new WarnWindow();
		m_daisou_window = new WarnWindow();

		m_training_window = new WarnWindow();
		m_training_window2 = new WarnWindow();

		m_console_effects = new ConsoleEffects();

		m_godhand_spot = new GodHandSpot();

		m_top_kakutoku_window = new TopKakutokuWindow();

		if( center_console_base_prefab != null && center_console_parts_prefab != null ) {
			m_center_console = new CenterConsole3D( center_console_base_prefab, center_console_parts_prefab );
		}

		// Name plates are made later, by createNamePlates.
		m_name_plate = null;

		m_is_haipai_demo_end = false;

		m_replay_interval_timer = 0f;

		// IsReady turns true only after every part above exists, which lets Update and the static
		// callers proceed.
		s_is_ready = true;

		// Clearing the handle tells OnDestroy there is no running coroutine to stop.
		m_init_task = null;
	}

	// リプレイ間インターバル
	private static float m_replay_interval_timer = 0f;

	//-------------------------------------------------------------------------
	private void Update()
	{
		// 初期化待ち
		if( ! IsReady ) {
			// Nothing runs until initTask has built the parts.
			return ;
		}

		// Once clear() has released parts, per-frame updates stop for the rest of the scene.
		if( m_is_dispose ) {
			return ;
		}

		if( m_tehai == null ) {
		} else {
			// The hand updates first, so its current window height shifts the time gauge and
			// action selector in the same frame; a height of 0 or less leaves them where they are.
			m_tehai.update();

			int wh = m_tehai.getWindowHeight();
			if( wh > 0 ) {
				if( m_time_gauge != null ) {
					m_time_gauge.offsetPosition( wh );
				}
				if( m_action_selector != null ) {
					m_action_selector.offsetPosition( wh );
				}
			}
		}

		if( m_nakihai == null ) {
		} else {
			m_nakihai.update();
		}

		if( m_wanpai == null ) {
		} else {
			m_wanpai.update();
		}

		if( m_time_gauge == null ) {
		} else {
			m_time_gauge.update();
		}

		if( m_action_selector == null ) {
		} else {
			m_action_selector.update();
		}

		if( m_telops == null ) {
		} else {
			m_telops.update();
		}

		if( m_yaku_telops == null ) {
		} else {
			m_yaku_telops.update();
		}

		if( m_center_console != null ) {
			m_center_console.update();
		}

		if( m_name_plate == null ) {
		} else {
			m_name_plate.update();
		}

		if( SpAPI.IsReplayGSE() ) {
			// The replay console is stepped only while IsInKyoku. Once SpAPI reports a draw or a
			// mid-round draw, OnEndKyoku is called instead of update.
			if( m_replay_console == null ) {
			} else if( m_replay_console.IsInKyoku ) {

				// リプレイでは流局したら局を終える
				if( SpAPI.IsRyukyoku() || SpAPI.IsTochuRyukyoku() ) {
					m_replay_console.OnEndKyoku();
				} else {
					m_replay_console.update();
				}
			}
		} else {
			if( m_system_buttons == null ) {
			} else {
				m_system_buttons.update();
			}
		}

		if( m_warn_window == null ) {
		} else {
			m_warn_window.update();

			// Wait plates on seats 1 to 3 are removed as soon as that seat's player is ready or
			// can no longer be found.
			for( int i=1; i<4; ++i ) {
				if( isWaitPlateActive( i ) ) {
					var player = DispManager.getRefPlayerBySeat( i );
					if( player == null || SpAPI.IsReady( player.playerID ) ) {
						eraseWaitPlate( i );
					}
				}
			}
		}

		if( m_machihai == null ) {
		} else {
			m_machihai.update();
		}

		if( m_console_effects == null ) {
		} else {
			m_console_effects.update();
		}

		if( m_godhand_spot == null ) {
		} else {
			m_godhand_spot.update();
		}

		if( m_shanten_disp != null ) {
			// 自分の手牌で一番優れた向聴数
			int my_best_shanten = 0;

			// まだ向聴数表示指示が行われていない
			if( m_shanten_disp.IsDispActive == false ) {
				// 現在の自身の向聴数がわかったら表示指示する
				if( ShantenDisp.getCurrentShantenNum( out my_best_shanten ) ) {
					// Activation happens once: after IsDispActive is true the lookup is skipped,
					// and updateShantenNumLayer runs every frame either way.
					m_shanten_disp.IsDispActive = true;
				}
			}

			m_shanten_disp.updateShantenNumLayer();
		}

		if( m_top_kakutoku_window != null ) {
			m_top_kakutoku_window.update();
		}

		if( m_training_window == null ) {
		} else {
			m_training_window.update();
		}

		if( m_training_window2 == null ) {
		} else {
			m_training_window2.update();
		}

		// 時間経過の検知
		if( m_replay_interval_timer > 0f ) {
			// Counts down by frame time and clamps at 0. For example 0.6 s at replay speed 2 ends
			// after about 0.6 s of frames, and isWaitingReplayInterval turns false when it reaches
			// 0.
			m_replay_interval_timer -= Time.deltaTime;
			m_replay_interval_timer = Mathf.Max( m_replay_interval_timer, 0f );
		}
	}

	//-------------------------------------------------------------------------
	private void OnDestroy()
	{
		// ここで初期化済みフラグをFALSEにしておかないと
		// destroy後の再描画要求でのアクセスによって例外が出る
		s_is_ready = false;

		// Stops a still-running initTask so it cannot build parts after teardown.
		if( m_init_task != null ) {
			CoroutineBeh.StopCoroutine( m_init_task );
			m_init_task = null;
		}

		// The avatar event is static, so it must be unsubscribed or it would keep calling
		// UpdateNamePlateAvatar after destroy.
		OpponentAvatarManager.OnReceiveAvatar -= UpdateNamePlateAvatar;

		// 親破棄のタイミングで自動的に破棄されるので
		// 親を破棄する前に、親の子を破棄する必要はない

		// やっぱり破棄しておいたほうが無難
		if( m_wanpai != null ) {
			m_wanpai.OnDestroy();
		}
		if( m_nakihai != null ) {
			m_nakihai.OnDestroy();
		}
		if( m_warn_window != null ) {
			m_warn_window.OnDestroy();
		}
		if( m_daisou_window != null ) {
			m_daisou_window.OnDestroy();
		}
		if( m_training_window != null ) {
			m_training_window.OnDestroy();
		}
		if( m_training_window2 != null ) {
			m_training_window2.OnDestroy();
		}
		if( m_system_buttons != null ) {
			// SystemButtons is closed through onQuitGame, the same call onGameEnd uses.
			m_system_buttons.onQuitGame();
		}
		if( m_replay_console != null ) {
			m_replay_console.OnDispose();
		}
		if( m_machihai != null ) {
			m_machihai.OnDestroy();
		}
		if( m_center_console != null ) {
			m_center_console.Dispose();
		}

		disposeShantenDisp();

		disposeKouHaipaiEffect();

		clearYakuTelops();

		// clear() releases the hand, selector, gauge, telops, effect spots and name plate, unless
		// it already ran in this scene.
		clear();

		// Every static reference is dropped, so the next scene starts from null and the null
		// checks in Update and the helpers hold.
		m_wanpai = null;
		m_nakihai = null;
		m_tehai = null;
		m_top_kakutoku_window = null;
		m_action_selector = null;
		m_time_gauge = null;
		m_telops = null;
		m_yaku_telops = null;
		m_console_effects = null;
		m_name_plate = null;
		m_warn_window = null;
		m_daisou_window = null;
		m_training_window = null;
		m_training_window2 = null;
		m_machihai = null;
		m_system_buttons = null;
		m_replay_console = null;
		m_center_console = null;

		m_console_spawner = null;
		m_console_spr_db = null;
		m_agari_spawner = null;
		m_navi_spawner = null;
		m_navi_spr_db = null;
		m_nameplate_spawner = null;
		m_effect_spawner = null;
		m_prop_spawner = null;
		m_root_camera = null;
		m_pai_spawner_2d = null;

		m_console_effects = null;

		m_godhand_spot = null;

		disposeSideMask();

		m_agari_effect_contents = null;

		// Resets the cached screen managers; the next GetAEManager call builds a fresh cache.
		AEManagerReferer.OnSceneExit();

		// Only sets that are still loaded are unloaded.
		if( AEU.FileSets.PAIMOJI.PAIMOJI00.IsLoaded ) {
			AEU.FileSets.PAIMOJI.PAIMOJI00.Unload();
		}
		if( AEU.FileSets.PAIMOJI.PAICOLOR.IsLoaded ) {
			AEU.FileSets.PAIMOJI.PAICOLOR.Unload();
		}
		if( AEU.FileSets.GAME.AGARI.IsLoaded ) {
			AEU.FileSets.GAME.AGARI.Unload();
		}
		if( AEU.FileSets.GAME.CONSOLE.IsLoaded ) {
			AEU.FileSets.GAME.CONSOLE.Unload();
		}

		if( AEU.FileSets.GAME.EFFECT.IsLoaded ) {
			AEU.FileSets.GAME.EFFECT.Unload();
		}
	}

	//-------------------------------------------------------------------------
	public static void clear() {
		// Runs at most once per scene: m_is_dispose becomes true at the end, and only Start sets
		// it back.
		if( m_is_dispose == false ) {
			if( m_tehai != null ) {
				m_tehai.OnDestroy();
			}
			if( m_top_kakutoku_window != null ) {
				m_top_kakutoku_window.Dispose();
			}
			if( m_action_selector != null ) {
				m_action_selector.OnDestroy();
			}
			if( m_time_gauge != null ) {
				m_time_gauge.OnDestroy();
			}
			if( m_telops != null ) {
				m_telops.OnDestroy();
			}
			if( m_yaku_telops != null ) {
				m_yaku_telops.OnDestroy();
			}
			if( m_console_effects != null ) {
				m_console_effects.SpotDispose();
			}
			if( m_name_plate != null ) {
				m_name_plate.OnDestroy();
			}
			// OverlayCutin's disposal is started together with the console parts.
			OverlayCutin.disposeStart();
			m_is_dispose = true;
		}
	}

	//=========================================================================
	// リプレイ再生速度に対してリプレイ時に適用するインターバルを計算する
	//-------------------------------------------------------------------------
	public static void resetReplayInterval()
	{
		// 1.2秒を再生速度で割った時間を待つ
		m_replay_interval_timer = 1.2f / getReplaySpeed();
	}

	//-------------------------------------------------------------------------
	public static void clearReplayInterval()
	{
		// Zero ends any wait at once. resetReplayInterval instead sets 1.2 s divided by
		// getReplaySpeed: 0.6 s at speed 2, or 1.2 s when no replay console exists.
		m_replay_interval_timer = 0f;
	}

	//-------------------------------------------------------------------------
	public static bool isWaitingReplayInterval()
	{
		// リプレイ対局中でなかったら常にfalse
		if( SpAPI.IsReplayGSE() == false ) {
			// Outside replays the interval never blocks, even if the timer still runs.
			return false;
		}

		// インターバル時間が経過したか調べる
		if( m_replay_interval_timer > 0f ) {
			return true;
		}

		return false;
	}

	//-------------------------------------------------------------------------
	public static void remoteTouchTehai( int id )
	{
		if( m_tehai == null ) {
			return ;
		}

		// Forwarded to the hand as a simulated touch on the given index.
		m_tehai.dummyTouch( id );
	}

	//=========================================================================
	// プレイログ出力
	//-------------------------------------------------------------------------
	public enum LogCommand {
		/// <summary>
		/// Member names are written to the play log as text through ToString, so renaming a member
		/// changes the log output.
		/// </summary>
		NONE = 0,
		TIMEOUT,
		SUTE,
		AUTO_SUTE,
		AS_OPEN,
		AS_PUSH,
		AS_LOST,
		AS_REMOTE_CANCEL,
		AS_REMOTE_AGARI,
		NAKI_ON,
		NAKI_OFF,
		AUTO_ON,
		AUTO_OFF,
		DAISOU_ON,
		DAISOU_OFF,
		AS_AGARI_APPEAR,
		AS_99_APPEAR,
	};

	//-------------------------------------------------------------------------
	public static void writePlayLog( LogCommand in_command , string in_append = null )
	{
		// リプレイ中の場合は出力禁止
		if( SpAPI.IsReplayGSE() || SpAPI.IsRecoveryMode() ) {
			// Nothing is logged during replays or recovery.
			return ;
		}

		string s = in_command.ToString();

		// 追加メッセージがあれば追加文字列を結合
		if( string.IsNullOrEmpty( in_append ) == false ) {
			// For example AS_PUSH with an append of "X" produces "AS_PUSH X"; a null or empty
			// append writes the command name alone.
			s += " " + in_append;
		}

		// Every line is tagged CONSOLE in the play log.
		MJM.PlayLog.AppendLine( "CONSOLE", s );
	}
	public static void writePlayLog( LogCommand in_command , PaiData in_pd )
	{
		// The tile overload logs the short tile name built by getPaiLogStr.
		writePlayLog( in_command , getPaiLogStr( in_pd ) );
	}
	public static void writePlayLog( LogCommand in_command , string in_append , float in_timer )
	{
		// The timer is appended with three decimals, so 2.5 becomes "2.500" in a culture with a
		// dot decimal separator.
		writePlayLog( in_command , in_append + " " + in_timer.ToString("F3") );
	}
	private static string getPaiLogStr( PaiData in_pd )
	{
		// Shortens the PaiNum name step by step: PN_MAN_5R becomes MAN_5R, then MAN5R, then M5R.
		// JIHAI is replaced before the underscores are removed.
		return ObjDispUtil.getPaiNum( in_pd ).ToString()
			.Replace( "PN_" , string.Empty )
			.Replace( "JIHAI" , "TON" )
			.Replace( "_" , string.Empty )
			.Replace( "MAN" , "M" )
			.Replace( "SOU" , "S" )
			.Replace( "PIN" , "P" );
	}

} // public partial class GameConsole
