/*
 * Console buttons. Wrappers around ActionSelector2D cover the action, win, dummy-win and 99
 * buttons, and wrappers around SystemButtons cover auto-win and chudan; the file also reports the
 * replay speed. Requests that would show a button are dropped in replays and recovery, and showing
 * a win, dummy-win or 99 button also clears the warn window. GetAgariButtonOffsetY works out how
 * far the win button sits above the hand base and the yaku telop.
 */
using UnityEngine;
using AEU = DraveBex;
using static DraveBex.AEDebug;
using Game.Console;
using MJM;
using Game.Player;
using ObjDisp;
using BribeVex;
using NORLATEC;

//-----------------------------------------------------------------------------
public partial class GameConsole : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public delegate void ButtonFeedbackDelegate( bool flag, bool is_touched );

	//-------------------------------------------------------------------------
	public static void requestButton( ActionSelector2D.ButtonID in_id , ButtonFeedbackDelegate feedback_func = null )
	{
		// No buttons are shown in replays or recovery.
		if( SpAPI.IsReplayGSE() || SpAPI.IsRecoveryMode() ) {
			return ;
		}

		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.requestButton( in_id , feedback_func );
	}
	public static void reqEraseButton( ActionSelector2D.ButtonID in_id )
	{
		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.reqEraseButton( in_id );
	}

	public static void clearActionSelector()
	{
		if( m_action_selector == null ) {
			return ;
		}

		// Clears every button group immediately, dummy buttons included.
		m_action_selector.clearButtonsOnSelectorWindow();
		m_action_selector.clearAgariButton();
		m_action_selector.clear99Button();
		m_action_selector.clearDummyButtons();
	}

	public static void clearActionSelectorWithPushAnimation()
	{
		if( m_action_selector == null ) {
			return ;
		}

		// Animated variant: selector buttons clear at once, the win and 99 buttons are asked to
		// erase, and dummy buttons are left alone.
		m_action_selector.clearButtonsOnSelectorWindow();
		m_action_selector.reqEraseAgariButton();
		m_action_selector.reqErase99Button();
	}

	public static void clearDummyButtons() {

		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.clearDummyButtons();
    }

	public static void resetButton( ActionSelector2D.ButtonID in_id )
	{
		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.resetButton( in_id );
	}
	public static void deactivateButton( ActionSelector2D.ButtonID in_id )
	{
		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.deactivateButton( in_id );
	}
	public static bool keyPressPushActionSelectorButton( ActionSelector2D.ButtonID in_id )
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.keyPressPush( in_id );
	}

	//-------------------------------------------------------------------------
	public static bool remotePushActionSelectorButton( ActionSelector2D.ButtonID in_id )
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.remotePush( in_id );
	}

	public static int GetAgariButtonOffsetY()
	{
		// 手牌コンソール高さ [2160 space]
		float hy = TEHAI_BASE_HEIGHT * ScreenUtil.getTehaiBaseScale() * ScreenUtil.getResolutionScale();

		// 役テロップ高さ [2160 space]
		float yt_hy = YAKU_TELOP_HEIGHT * ScreenUtil.getResolutionScale();

		// ゲーム画面SafeArea高さ [2160 space]
		float screen_hy = ScreenUtil.SAFE_AREA.height * 0.5f;

		// アガりボタンがややポップアップ気味に上がるようにオフセットを入れる
		int gap = Mathf.CeilToInt( ( screen_hy - ( hy + yt_hy ) ) / ScreenUtil.getResolutionScale() );

		// With both scales 1 and a 2160-high safe area: screen_hy 1080, hy 120, yt_hy 100, gap
		// ceil(860) = 860. At resolution scale 0.5: hy 60, yt_hy 50, gap ceil(970 / 0.5) = 1940 in
		// unscaled units.
		return gap;
	}

	public static void reqAgariButton( ButtonFeedbackDelegate feedback_func = null, bool is_tsumoagari = false )
	{
		if( SpAPI.IsReplayGSE() || SpAPI.IsRecoveryMode() ) {
			return ;
		}

		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.reqAgariButton( feedback_func, is_tsumoagari );

		// A shown win button replaces any warning window.
		if( m_warn_window != null ) {
			m_warn_window.clear();
		}
	}
	public static void reqEraseAgariButton()
	{
		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.reqEraseAgariButton();
	}
	public static bool remotePushAgariButton()
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.remotePushAgari();
	}

	public static void reqDummyAgariButton( ButtonFeedbackDelegate feedback_func = null, bool is_tsumoagari = false )
	{
		if( SpAPI.IsReplayGSE() || SpAPI.IsRecoveryMode() ) {
			return;
		}

		if( m_action_selector == null ) {
			return;
		}

		m_action_selector.reqDummyAgariButton( feedback_func, is_tsumoagari );

		// 警告ウィンドウクリア
		if( m_warn_window != null ) {
			m_warn_window.clear();
		}
	}
	public static void reqEraseDummyAgariButton()
	{
		if( m_action_selector == null ) {
			return;
		}

		m_action_selector.reqEraseDummyAgariButton();
	}
	public static bool remotePushDummyAgariButton()
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.remotePushDummyAgari();
	}

	public static void req99Button( ButtonFeedbackDelegate feedback_func = null )
	{
		if( SpAPI.IsReplayGSE() || SpAPI.IsRecoveryMode() ) {
			return ;
		}

		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.req99Button( feedback_func );

		if( m_warn_window != null ) {
			m_warn_window.clear();
		}
	}
	public static void reqErase99Button()
	{
		if( m_action_selector == null ) {
			return ;
		}

		m_action_selector.reqErase99Button();
	}
	public static bool remotePush99Button()
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.remotePush99();
	}
	public static void remoteCancelNaki()
	{
		if( m_action_selector == null ) {
			return;
		}

		// Also leaves naki select, so the hand and the naki setting button return to discard mode.
		m_action_selector.remoteCancelNaki();
		
		// ナキ選択モードも終了する
		endNakiSelectMode();
	}

	public static bool isActionSelectorOpen()
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.isBaseOpen();
	}
	public static bool isReachButtonLighting()
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.isReachButtonLighting();
	}
	public static bool isButtonActive( ActionSelector2D.ButtonID in_id )
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.isButtonActive( in_id );
	}
	public static bool isAgariButtonActive()
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.isAgariButtonActive();
	}
	public static bool is99ButtonActive()
	{
		if( m_action_selector == null ) {
			return false;
		}

		return m_action_selector.is99ButtonActive();
	}
	public static bool isAgariButtonsActive()
	{
		if( isAgariButtonActive() ) {
			return true;
		}
		if( is99ButtonActive() ) {
			return true;
		}

		return false;
	}

	public static void enableAutoAgariButton()
	{
		if( m_system_buttons == null ) {
			return ;
		}

		m_system_buttons.changeEnableAutoAgari( true );
	}
	public static void disableAutoAgariButton()
	{
		if( m_system_buttons == null ) {
			return ;
		}

		m_system_buttons.changeEnableAutoAgari( false );
	}

	//-------------------------------------------------------------------------
	public static void disableChudanButton()
	{
		if( m_system_buttons == null ) {
			return ;
		}
		m_system_buttons.disableChudanButton();
	}

	//-------------------------------------------------------------------------
	public static float getReplaySpeed()
	{
		if( m_replay_console != null ) {
			// Returns 1 outside replays, so resetReplayInterval gives 1.2 s there.
			return m_replay_console.ReplaySpeed;
		}

		// リプレイじゃないですよ
		return 1f;
	}
}
