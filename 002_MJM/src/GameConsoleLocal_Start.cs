/*
 * Round and game stage hooks for the console. onInitKyoku, onHaipaiStart, onHaipaiEnd, the two
 * close methods, onInitAgariResult, onInitScoreMove and onGameEnd set the round flags and clear or
 * enable the static parts for their stage. The other methods forward seat wind, score, reach,
 * rest-tile and cursor data to the 3D centre console and the name plates, and skip silently when
 * those parts have not been created.
 */
using UnityEngine;
using AEU = DraveBex;
using NORLATEC;
using MJM;
using BribeVex;
using Game.Console;
using Game.Player;

//-----------------------------------------------------------------------------
public partial class GameConsole : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public static void updateBaInfo( MahjongDefine.Kaze in_ba_kaze, int in_kyoku, int in_honba , int in_kyoutaku )
	{
		// コンソールマネージャにも伝える
		if( m_center_console == null ) {
			return ;
		}

		// Does the same forwarding as updateCenterConsole.
		m_center_console.initKyokuStart( in_ba_kaze, in_kyoku, in_honba , in_kyoutaku );
	}

	public static void updatePlayerInfo( int in_seat, MahjongDefine.Kaze in_pl_kaze )
	{
		// コンソールマネージャにも伝える
		if( m_center_console == null ) {
			return ;
		}

		m_center_console.setPlayerKaze( in_seat, in_pl_kaze );
		// Setting the wind also clears that seat's reach mark, so setCenterConsole_PlayerReach
		// must come after this for a seat in reach.
		m_center_console.setPlayerReach( in_seat, false );
	}

	public static void updatePlayerScore( int in_seat, int in_score )
	{
		if( m_center_console == null ) {
			return ;
		}

		m_center_console.setPlayerScore( in_seat, in_score );
	}

	public static void setupForDispConsole()
	{
		// Creates name plates if missing; the centre console's indicator parts start inactive
		// until startDispConsole turns them on.
		createNamePlates();

		if( m_center_console != null ) {
			m_center_console.createInitialParts();

			// 開始直後は表示パーツを無効にしておく
			m_center_console.setActiveIndicateParts( false );
		}
	}

	public static void startDispConsole()
	{
		// 表示パーツを有効に
		if( m_center_console != null ) {
			m_center_console.setActiveIndicateParts( true );
		}
	}

	public static void setCenterConsole_PlayerReach(int in_seat)
	{
		if( m_center_console != null ) {
			m_center_console.setPlayerReach( in_seat, true );
		}
	}

	public static void setCenterConsole_RestPai(int in_num, bool is_by_tsumo = false)
	{
		if( m_center_console != null ) {
			m_center_console.setRestPai(
				in_num, is_by_tsumo );
		}
	}

	public static void moveCenterConsoleCursor(int in_seat, bool in_game = true)
	{
		if( m_center_console != null ) {
			m_center_console.moveCursor( in_seat );
		}

		if( m_name_plate != null ) {
			m_name_plate.moveCursor( in_seat );
		}

		// Non-game callers stop after moving the cursors, leaving the hand base and the anzen
		// button untouched.
		if( ! in_game ) {
			return;
		}

		// Once dealing has ended, the hand base and the gauge glow are active only when the cursor
		// is on seat 0, and the anzen button follows isAnzenhaiButtonEnable.
		if( m_is_haipai_demo_end ) {
			if( in_seat == 0 ) {
				changeTehaiBaseActiveFlag( true );
			} else {
				changeTehaiBaseActiveFlag( false );
			}

			changeEnableAnzenhaiDisp( isAnzenhaiButtonEnable() );
		}
	}

	public static void changeCenterConsoleCursorDispFlag(bool in_is_disp)
	{
		if( m_center_console != null ) {
			m_center_console.changeCursorDispFlag( in_is_disp );
		}
	}

	public static void paoDispFlagUpdate()
	{
		if( m_name_plate == null ) {
			return ;
		}

		// Mリーグ専用
		if( GameModeUtil.IsMLeagueRule() == false ) {
			return ;
		}

		// For each of the four seats, looks up the pao target. A returned ID of 4 is skipped, as
		// is a seat that is negative or 4; any other seat's plate gets the pao mark. Marks are
		// only added here, and paoDispAllClear removes them.
		for( int i=0; i<4; ++i ) {
			int player_id = SpAPI.GetPlayerID( i );

			// パオ対象プレイヤー取得
			int pl_id = SpAPI.paoInfo.GetPaoPlayer( player_id );

			if( pl_id == 4 ) {
				continue;
			}

			int seat = SpAPI.GetSeat( pl_id );
			if( seat >= 0 && seat != 4 ) {
				m_name_plate.paoDispOrder( seat , true );
			}
		}
	}

	public static void paoDispAllClear()
	{
		if( m_name_plate == null ) {
			return ;
		}

		m_name_plate.clearAllSeatPao();
	}

	/// <summary>
	/// 局初期化
	/// </summary>
	public static void onInitKyoku()
	{
		// Round start clears both flags, so isInKyokuPlayableSequence stays false until
		// onHaipaiEnd.
		m_is_haipai_demo_end = false;
		m_is_kyoku_end = false;

		clearTehai();
		resetTehaiCursor();

		forbidConsoleDahai();

		endNakiSelectMode();

		eraseTehaiNakihaiConsole2D();

		closeAllWanpai();

		clearActionTelops();
		clearYakuTelops();

		clearActionSelector();
		clearCurrentMachi();

		clearCurrentGyakutenInfo();

		disposeShantenDisp();

		if( m_center_console != null ) {
			m_center_console.clear();
		}

		if( m_name_plate != null ) {
			m_name_plate.hidePlateAndCursor();
		}

		if( m_console_effects != null ) {
			m_console_effects.clear();
		}

		if( m_time_gauge != null ) {
			m_time_gauge.resetBlinkSeek();
		}

		// Drops any replay interval left from the previous round.
		m_replay_interval_timer = 0f;
	}

	//-------------------------------------------------------------------------
	public static void createNamePlates()
	{
		// Only one NamePlate is made per scene, and it starts hidden.
		if( m_name_plate == null ) {
			m_name_plate = new NamePlate();

			// 現在局に入ったタイミングで有効にする
			m_name_plate.hidePlateAndCursor();
		}
	}

	//-------------------------------------------------------------------------
	public static void updateCenterConsole( MahjongDefine.Kaze in_ba_kaze, int in_kyoku, int in_honba , int in_kyoutaku )
	{
		// コンソールマネージャにも伝える
		if( m_center_console != null ) {
			m_center_console.initKyokuStart( in_ba_kaze, in_kyoku, in_honba , in_kyoutaku );
		}
	}

	//-------------------------------------------------------------------------
	public static void onHaipaiStart()
	{
		// 名前プレートの局開始処理
		if( m_name_plate != null ) {
			m_name_plate.initKyokuStart();
		}

		// まだ終わってない
		m_is_haipai_demo_end = false;

		// ボタンパネルON
		if( m_system_buttons != null ) {
			// SystemButtons exists only outside replays and the replay console only in replays, so
			// only one of the next two blocks runs.
			m_system_buttons.activate();
		}

		if( m_replay_console != null ) {
			m_replay_console.OnStartHaipai();
		}

		if( m_center_console != null ) {
			m_center_console.addTouchArea();
		}

		if( m_tehai != null ) {
			m_tehai.reqTehaiBase();
		}

		if( m_action_selector != null ) {
			m_action_selector.onHaipaiStart();
		}

		if( m_top_kakutoku_window != null ) {
			m_top_kakutoku_window.clear();
		}
	}

	//-------------------------------------------------------------------------
	public static void onHaipaiEnd()
	{
		// もう終わった
		m_is_haipai_demo_end = true;

		// マルチプレイ時はレディーしていない相手に待ちプレートを出す
		if( GameModeUtil.IsMultiPlay() && ! SpAPI.IsRecoveryMode() ) {
			// In multiplayer outside recovery, seats 1 to 3 that are occupied, not daiuchi and not
			// ready get a wait plate; Update removes it once the player becomes ready.
			for( int i=1; i<4; ++i ) {

				// 空席
				if( DispManager.isEmptySeat( i ) ) {
					continue;
				}

				PlayerBase player = DispManager.getRefPlayerBySeat( i );

				// 代打ち
				if( SpAPI.IsDaiuchiSeat(i) ) {
					continue;
				}

				// 対象者がレディーしていない
				if( player == null || SpAPI.IsReady( player.playerID ) == false ) {

					reqWaitPlate( i );

				}
			}
		}

		// Ends any KouHaipai effect still showing from dealing.
		disposeKouHaipaiEffect();

		// 代打ち処理開始
		SpAPI.DaiuchiDispStart();

		// 逆転表示の更新
		updateCurrentGyakutenInfo();

		// 手牌コンソール側で所持しているのは自分の手牌向聴数のみ
		if( m_shanten_disp == null ) {
			// The shanten display is created once per round and never in replays; Update activates
			// it later.
			if( !SpAPI.IsReplayGSE() ) {
				m_shanten_disp = new ShantenDisp();
			}
		}
	}

	//-------------------------------------------------------------------------
	public static void onHaipaiEnd_TestMode()
	{
		// もう終わった
		m_is_haipai_demo_end = true;

		// ボタンパネルON
		if( m_system_buttons != null ) {
			// Test mode only marks dealing as done and enables the buttons. It skips wait plates,
			// daiuchi start, the gyakuten update and the shanten display.
			m_system_buttons.activate();
		}
	}

	//-------------------------------------------------------------------------
	public static void closeConsoleOnAgari( bool in_close_action_selector )
	{
		// Marks the round over, so isInKyokuPlayableSequence turns false.
		m_is_kyoku_end = true;

		// 押下アニメーション付きでボタンを消す
		if( in_close_action_selector ) {
			// Buttons are erased with their push animation only on request; otherwise the selector
			// is left as it is.
			clearActionSelectorWithPushAnimation();
		}

		// タッチ不可に戻しておく
		disableAutoAgariButton();
		disableChudanButton();

		// 待ちを確認する前に終了してしまうので、待ちはここでクリア
		clearCurrentMachi();

		// 逆転表示の更新
		clearCurrentGyakutenInfo();

		// 安牌表示クリア
		changeEnableAnzenhaiDisp( false );

		if( m_replay_console != null ) {
			m_replay_console.OnEndKyoku();
		}

		if( m_tehai != null ) {
			m_tehai.OnInitAgariRyukyoku();
		}

		// 向聴数表示破棄
		disposeShantenDisp();

		// 役テロップクリア
		clearYakuTelops();
	}

	//-------------------------------------------------------------------------
	public static void closeConsoleOnRyukyoku()
	{
		// Unlike the win path, a draw always erases buttons with animation, clears the system
		// buttons and the top kakutoku window, and leaves the auto-win and chudan buttons as they
		// are.
		m_is_kyoku_end = true;

		// 押下アニメーション付きでボタンを消す
		clearActionSelectorWithPushAnimation();
	
		clearCurrentMachi();

		// 逆転表示の更新
		clearCurrentGyakutenInfo();

		// 安牌表示クリア
		changeEnableAnzenhaiDisp( false );

		if( m_system_buttons != null ) {
			m_system_buttons.clear();
		}

		if( m_replay_console != null ) {
			m_replay_console.OnEndKyoku();
		}

		if( m_tehai != null ) {
			m_tehai.OnInitAgariRyukyoku();
		}

		if( m_top_kakutoku_window != null ) {
			m_top_kakutoku_window.clear();
		}

		// 向聴数表示破棄
		disposeShantenDisp();

		// 役テロップクリア
		clearYakuTelops();
	}

	//-------------------------------------------------------------------------
	public static void onInitAgariResult()
	{
		endNakiSelectMode();

		eraseTehaiNakihaiConsole2D();

		closeAllWanpai();

		clearActionTelops();
		clearYakuTelops();

		clearActionSelector();

		endDispTimeGauge();

		if( m_center_console != null ) {
			m_center_console.removeTouchArea();
		}

		if( m_machihai != null ) {
			// Wait windows of all four seats are cleared.
			for( int i=0; i<4; ++i ) {
				m_machihai.clear( i );
			}
		}

		if( m_name_plate != null ) {
			m_name_plate.moveCursor(-1);	// 強制ONの対策として、必ずOFFを入れる。
			m_name_plate.clearAllSeatPao();
		}

		if( m_system_buttons != null ) {
			m_system_buttons.clear();
		}

		if( m_replay_console != null ) {
			m_replay_console.OnEndKyoku();
		}

		if( m_console_effects != null ) {
			m_console_effects.clear();
		}

		if( m_godhand_spot != null ) {
			m_godhand_spot.clear();
		}

		endSafeModeDisp();

		disposeShantenDisp();
		
		if( m_top_kakutoku_window != null ) {
			m_top_kakutoku_window.clear();
		}
	}
	
	//-------------------------------------------------------------------------
	public static void onInitScoreMove()
	{
		// The score-move stage removes the hand and meld display, waits, buttons, spots, shanten,
		// yaku telops and the centre console's touch area and cursor object, but leaves the action
		// selector and action telops.
		eraseTehaiNakihaiConsole2D();

		if( m_machihai != null ) {
			m_machihai.clearAll();
		}

		if( m_system_buttons != null ) {
			m_system_buttons.clear();
		}

		if( m_replay_console != null ) {
			m_replay_console.OnEndKyoku();
		}

		if( m_console_effects != null ) {
			m_console_effects.clear();
		}

		if( m_godhand_spot != null ) {
			m_godhand_spot.clear();
		}

		disposeShantenDisp();

		clearYakuTelops();

		if( m_top_kakutoku_window != null ) {
			m_top_kakutoku_window.clear();
		}

		if( m_center_console != null ) {
			m_center_console.removeTouchArea();
			m_center_console.disposeCursorObject();
		}
	}

	//-------------------------------------------------------------------------
	public static void onGameEnd()
	{
		// Both round flags go back to their pre-round state.
		m_is_haipai_demo_end = false;
		m_is_kyoku_end = false;

		Game.Console.Util.onDispose();

		endNakiSelectMode();

		eraseTehaiNakihaiConsole2D();

		closeAllWanpai();

		clearActionTelops();
		clearYakuTelops();

		clearActionSelector();

		if( m_center_console != null ) {
			m_center_console.removeTouchArea();
			m_center_console.moveCursor(-1);
		}

		if( m_machihai != null ) {
			for( int i=0; i<4; ++i ) {
				m_machihai.clear( i );
			}
		}

		if( m_name_plate != null ) {
			m_name_plate.moveCursor(-1);	// NamePlateクリアの前にカーソル削除予約入れる。
			m_name_plate.clearAllSeatPao();
		}

		if( m_system_buttons != null ) {
			// Uses onQuitGame, the same close call as OnDestroy.
			m_system_buttons.onQuitGame();
		}

		if( m_replay_console != null ) {
			m_replay_console.OnEndKyoku();
		}

		if( m_console_effects != null ) {
			m_console_effects.clear();
		}

		if( m_godhand_spot != null ) {
			m_godhand_spot.clear();
		}

		disposeShantenDisp();

		if( m_top_kakutoku_window != null ) {
			m_top_kakutoku_window.clear();
		}

		// リプレイの一時ポーズ解除
		IsReplayPaused = false;

		// 最初から再生指示解除
		IsRestartReplayRequested = false;

		// ゲーム終了要求解除
		IsQuitGameRequested = false;
	}

	//-------------------------------------------------------------------------
	public static void OnRestartReplay()
	{
		// A replay restart resets the replay console's round state and hides the centre console
		// cursor, without clearing the hand or melds.
		if( m_replay_console != null ) {
			m_replay_console.OnInitKyoku();
		}

		if( m_center_console != null ) {
			m_center_console.moveCursor( -1 );
		}

		if( m_godhand_spot != null ) {
			m_godhand_spot.clear();
		}

		disposeShantenDisp();

		clearYakuTelops();

		if( m_top_kakutoku_window != null ) {
			m_top_kakutoku_window.clear();
		}
	}

	//-------------------------------------------------------------------------
	public static void sleepTehaiBase()
	{
		if( m_tehai != null ) {
			// The hand base sleeps and the time gauge deactivates together.
			m_tehai.sleepTehaiBase();
		}

		if( m_time_gauge != null ) {
			m_time_gauge.deactivate();
		}
	}
}
