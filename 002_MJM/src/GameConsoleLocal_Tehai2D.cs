/*
 * Static front for the hand, melds, dead wall, time gauge and console effects. Nearly every method
 * null-checks its part and forwards to it, returning a neutral value (false, -1, 0, 1 or null)
 * when the part does not exist. Beyond forwarding, the file decides the selection mode, sets the
 * hand base's near-timeout flag and builds dora flash requests, chaining their start delays 0.1 s
 * apart across the hand, own melds and other players' melds. Effect helpers treat the last element
 * of the hand list as the drawn tile. The naki-select methods keep the system buttons' naki toggle
 * in step.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using NORLATEC;
using MJM;
using ObjDisp;
using Game.Console;
using Game.Player;
using BribeVex;

using System.Collections.Generic;
using System.Linq;

//-----------------------------------------------------------------------------
/// <summary>
/// 手牌周りの都合のよいインターフェースです。
/// </summary>
public partial class GameConsole : MonoBehaviour
{
	//-------------------------------------------------------------------------
	/// <summary>
	/// 手牌を含めた、中段パネル中の選択状態を得る。
	/// </summary>
	public static SelectionMode getSelectionMode()
	{
		// ナキ選択中
		if( m_tehai != null && m_tehai.isNakiselMode() ) {
			return SelectionMode.NAKI_SELECT;
		}

		// 自分の手番
		if( checkEnableConsoleDahai() ) {
			// Naki select is checked first, so a player choosing a meld reports NAKI_SELECT even
			// while discarding is allowed.
			return SelectionMode.ACTION;
		}

		// 自分の手番じゃない
		return SelectionMode.REACTION;
	}

	//-------------------------------------------------------------------------
	public static void eraseTehaiNakihaiConsole2D()
	{
		// 手牌消去
		clearTehai();

		// なき消去
		clearNaki();

		// Clearing hand and melds also puts the hand base to sleep and deactivates the time gauge.
		sleepTehaiBase();
	}

	/// <summary>
	/// 時間ゲージパラメータセット.
	/// </summary>
	public static void setTimeGaugeParam(float in_rest_time, float in_think_time, float in_qualify_time, bool in_req_blink = false, float in_think_time_max = 10.0f)
	{
		if( !isTimeGaugeEable() ){
			return;
		}
		
		// Values pass through unchanged; in_think_time_max defaults to 10 s.
		m_time_gauge.setParam(in_rest_time, in_think_time, in_qualify_time, in_req_blink, in_think_time_max );

		// The hand base blinks when in_think_time is below TEHAI_BASE_BLINK_BORDER_SEC. For
		// example 2.9 s sets the flag and exactly 3.0 s clears it, and every call evaluates it
		// again.
		if( m_tehai != null) {
			// 残り時間が手牌ベース点滅境界以下になったらフラグON
			if( in_think_time < TEHAI_BASE_BLINK_BORDER_SEC ) {
				m_tehai.IsApproachingThinkTimeOut = true;
			} else {
				m_tehai.IsApproachingThinkTimeOut = false;
			}
		}
	}

	/// <summary>
	/// 時間ゲージ表示開始.
	/// </summary>
	public static void startDispTimeGauge()
	{
		if( ! isTimeGaugeEable() ){
			return;
		}

		m_time_gauge.activate();
	}

	/// <summary>
	/// 時間ゲージ表示終了（結果表示に遷移する。）
	/// </summary>
	public static void endDispTimeGauge()
	{
		if( ! isTimeGaugeEable() ){
			return;
		}

		m_time_gauge.deactivate();
	}

	/// <summary>
	/// Only a null check; the gauge has no separate enabled flag here.
	/// </summary>
	private static bool isTimeGaugeEable()
	{
		if( m_time_gauge == null ) {
			return false;
		}
		
		return true;
	}

	//=========================================================================
	public static Pai2D spawnPai2D(
		PaiNum in_painum, Vector2 in_pos2d,
		int in_priority = (int) GameConsole.Priority.PR_TEHAI ,
		AEU.LayoutPivot in_anchor = AEU.LayoutPivot.TopLeft ,
		DraveBex.LayoutBase in_layout = DraveBex.LayoutBase.TOP_LEFT )
	{
		// All three spawn helpers return null until initTask has built the 2D tile spawner.
		if( m_pai_spawner_2d == null ) {
			return null;
		}

		return m_pai_spawner_2d.spawn( in_painum , in_pos2d , in_priority, in_anchor, in_layout );
	}
	public static AEU.AEPlayer spawnParts2D(
		string in_comp_name, Vector2 in_pos2d,
		int in_priority = (int) GameConsole.Priority.PR_TEHAI ,
		AEU.LayoutPivot in_anchor = AEU.LayoutPivot.TopLeft ,
		DraveBex.LayoutBase in_layout = DraveBex.LayoutBase.TOP_LEFT )
	{
		if( m_pai_spawner_2d == null ) {
			return null;
		}

		return m_pai_spawner_2d.spawn_parts( in_comp_name , in_pos2d , in_priority, in_anchor, in_layout );
	}
	public static AEU.AESprite spawnSpriteParts2D(
		string in_comp_name, Vector2 in_pos2d,
		int in_priority = (int) GameConsole.Priority.PR_TEHAI,
		AEU.LayoutPivot in_anchor = AEU.LayoutPivot.TopLeft,
		DraveBex.LayoutBase in_layout = DraveBex.LayoutBase.TOP_LEFT )
	{
		if( m_pai_spawner_2d == null ) {
			return null;
		}

		return m_pai_spawner_2d.spawn_sprite_parts( in_comp_name, in_pos2d, in_priority, in_anchor, in_layout );
	}

	//=========================================================================
	//--- 裏、ドラ表示牌
	//-------------------------------------------------------------------------
	public static void closeAllWanpai()
	{
		if( m_wanpai == null ) {
			return ;
		}

		m_wanpai.clear();
	}
	public static void reqOpenDora( PaiData in_pd )
	{
		if( m_wanpai == null ) {
			return ;
		}

		m_wanpai.reqOpenDora( in_pd );
	}
	public static void reqOpenDoraDEBUG( PaiNum in_painum )
	{
		if( m_wanpai == null ) {
			return ;
		}

		m_wanpai.reqOpenDoraDEBUG( in_painum );
	}
	public static int getNumOfOmoteDora()
	{
		if( m_wanpai == null ) {
			return 0;
		}

		// Returns 0 when the dead wall doesn't exist.
		return m_wanpai.NB_OMOTE_DORA;
	}
	public static void setActiveWanpai2D( bool in_is_active )
	{
		if( m_wanpai == null ) {
			return ;
		}
		if( in_is_active ) {
			m_wanpai.setVisible();
		} else {
			m_wanpai.setInvisible();
		}
	}

	//-------------------------------------------------------------------------
	//--- 手牌
	//-------------------------------------------------------------------------
	public static void clearTehai()
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.clear();
	}
	public static void addTsumohai( PaiData in_pd )
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.addTsumohai( in_pd );
	}

	public static void setTehaiArray( PaiData[] in_pd_array )
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.setArray( in_pd_array );
	}

	public static void changeTehaiBaseActiveFlag( bool in_flag )
	{
		if( m_tehai == null ) {
			return ;
		}

		// 手牌ベース
		m_tehai.changeTehaiBaseActiveFlag( in_flag );

		//時間ゲージのグロー
		if( m_time_gauge != null ) {
			// The gauge glow follows the hand base flag.
			m_time_gauge.toggleGlowEffect( in_flag );
		}
	}

	//-------------------------------------------------------------------------
	public static bool isSeat0Active()
	{
		if( m_tehai == null ) {
			return false;
		}

		return m_tehai.isSeat0Active();
	}

	public static void RequestRainbowEffect()
	{
		if( m_tehai != null ) {
			m_tehai.requestRainbowEffect();
		}
	}
	public static void EraseRainbowEffect()
	{
		if( m_tehai != null ) {
			m_tehai.eraseRainbowEffect();
		}
	}

	//----
	public static float GetTehaiWindowHeight()
	{
		if( m_tehai == null ) {
			return 0f;
		}

		return m_tehai.getWindowHeight();
	}

	public static float getTehaiScaleX()
	{
		if( m_tehai == null ) {
			// Falls back to scale 1, so callers that multiply by it keep their size when there is
			// no hand.
			return 1f;
		}

		return m_tehai.getRootScaleX();
	}

	/// <summary>
	/// 手牌のGameObjectを取得
	/// </summary>
	/// <param name="in_id">手牌のインデックス</param>
	/// <returns></returns>
	public static GameObject getTehaiGameObject( int in_id )
	{
		if( m_tehai == null ) {
			return null;
		}

		return m_tehai.getPaiGameObject( in_id );
	}

	//-------------------------------------------------------------------------
	public static void setForbidTsumohaiMachiDispFlag( bool in_flag )
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.ForbidTsumohaiMachiDisp = in_flag;
	}


	//-------------------------------------------------------------------------
	/// <summary>
	///  HaipaiScene用.
	/// </summary>
	public static void reqHaipaiDoraFlash() 
	{
		// Dealing version: every face-up dora plus any red five in the hand, with no initial
		// delay.
		reqNewDoraFlash( 0f, true );
    }

	/// <summary>
	/// NakiScene用.
	/// </summary>
	public static void reqKanDoraFlash() 
	{
		// Kan version: only the newest dora, checked against the hand, own melds and other
		// players' melds.
		reqNewDoraFlash( 0f, false );
    }

	/// <summary>
	/// 現在の手牌がドラ牌かどうかを判定する。.
	/// </summary>
	private static bool checkFlashDorahai( PaiNum in_painum , List< PaiNum > in_dora_list ) {

		// Red fives match their plain five in this comparison.
		for( int i = 0; i < in_dora_list.Count; ++i ) {

			if( PaiControlUtil.comparePaiNumWithoutRED5( in_painum , in_dora_list[i] ) ) {

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// ドラ演出.
	/// Note:「槓」と「配牌」起動の2種類がある。
	/// </summary>
	/// <param name="in_first_wait"></param>
	/// <param name="is_on_haipai"></param>
	private static void reqNewDoraFlash( float in_first_wait, bool is_on_haipai ) 
	{
		// リカバリー時は行わない
		if( SpAPI.IsRecoveryMode() ) {
			return ;
		}

		PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
		// Needs seat 0's player with a bakyou and at least one face-up dora.
		if( player == null || player.bakyou == null || player.bakyou.omo_dora.Count < 1 ) {
			return ;
		}

		// ドラ一覧
		var v_dora = new List< PaiNum >();

		// 配牌時はすべてのドラを判定対象とする.
		if( is_on_haipai ) {

			v_dora.AddRange( player.bakyou.omo_dora );
		}
		// 槓ドラ
		else {
			// The newest dora is the last entry of omo_dora.
			v_dora.Add( player.bakyou.omo_dora[ player.bakyou.omo_dora.Count-1 ] );
		}

		// 手牌
		if( m_tehai == null ) {
			return ;
		}

		// 鳴き牌
		if( m_nakihai == null ) {
			return ;
		}

		var tehai_2dv = m_tehai.getPai2D_Array();
		var nakihai_2dv = m_nakihai.getPai2D_Array();

		// 牌の演出サイズが違うので演出の遅延タイミングを管理する.
		float add_wait = in_first_wait;

		// ドラを手牌に対して演出を行う.
		for( int loop = 0; loop < tehai_2dv.Count; ++loop ) {

			// Each flashing tile starts 0.1 s after the previous one. Three hand matches start at
			// 0, 0.1 and 0.2 s, and the meld loop then continues from 0.3 s.
			var target_2dpai = tehai_2dv[ loop ];
			PaiNum pai_num = target_2dpai.getPaiNum();
			bool exist_red5 = false;

			// 配牌時は赤5も対象とする。
			if( is_on_haipai ) {
				// During dealing any red five flashes, even if it matches no dora.
				if( PaiControlUtil.checkPaiNumRED5( pai_num ) ) {
					exist_red5 = true;
				}
			}

			// ドラ演出を行うかどうか
			if( exist_red5 || checkFlashDorahai( pai_num, v_dora) ) {

				// Hand tiles anchor bottom-left and meld tiles centre.
				ConsoleEffects.DoraFlashReqArg reqarg = new ConsoleEffects.DoraFlashReqArg(
						tehai_2dv[ loop ], 
						add_wait,
						AEU.LayoutPivot.BottomLeft,	// 手牌要素なので左下
						DraveBex.AEScreens.GameConsole );
				
				m_console_effects.addDoraFlash(reqarg);

				// 候補牌間演出をつなげていく
				add_wait += 0.1f;
			}
		}

		// 槓ドラ
		if( ! is_on_haipai ) {

			// ドラを鳴き牌に対して演出を行う.
			for( int loop = (nakihai_2dv.Count-1); loop >= 0; --loop ) {

				// Own meld tiles are walked from the last element back.
				if( ! checkFlashDorahai( nakihai_2dv[ loop ].getPaiNum(), v_dora) ) {
					continue;
				}

				ConsoleEffects.DoraFlashReqArg reqarg = new ConsoleEffects.DoraFlashReqArg(
						nakihai_2dv[ loop ], 
						add_wait,
						AEU.LayoutPivot.MiddleCenter,	// 鳴き牌要素なので中央
						DraveBex.AEScreens.GameConsole );
					m_console_effects.addDoraFlash(reqarg);

				// 候補牌間演出をつなげていく
				add_wait += 0.1f;
			} 

			// 他家の鳴き牌にも演出を付ける
			var gob_ary = DispManager.getTachaNakihaiObjectByPaiNum( v_dora[ 0 ] );	// 槓ドラは1つだけ
			// Other players' meld objects matching v_dora[0], the single new kan dora, flash in 3D
			// after the own tiles.
			foreach( var gob in gob_ary ) {
				m_console_effects.addDoraFlash3D( gob, add_wait, null, 0f );

				add_wait += 0.1f;
			}
		}
	}

	/// <summary>
	/// 自摸上がりスパークエフェクトリクエスト.
	/// </summary>
	public static void reqAgariTsumoSpark() {

		// リカバリー時はキャンセル.
		if( SpAPI.IsRecoveryMode() ) {
			return;
		}

		PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
		// Like the dora flashes, it needs seat 0 with at least one face-up dora.
		if( player == null || player.bakyou == null || player.bakyou.omo_dora.Count < 1 ) {
			return ;
		}
		
		// 手牌
		if( m_tehai == null ) {
			return ;
		}

		var v_tehai_tsumo = m_tehai.getPai2D_Array();

		// 手牌が無い場合はスルー
		if( v_tehai_tsumo.Count < 1 ) {
			return ;
		}

		// The spark goes on the last hand element, the tile treated as drawn; an empty hand
		// returns before this.
		m_console_effects.reqAgariTsumoSpark( v_tehai_tsumo[ v_tehai_tsumo.Count-1 ] );
	}

	/// <summary>
	/// TSUMO-AGARI用ドラフラッシュ.
	/// </summary>
	public static void reqTsumoDoraFlash() {

		// リカバリー時はキャンセル.
		if( SpAPI.IsRecoveryMode() ) {
			return ;
		}

		PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
		if( player == null || player.bakyou == null || player.bakyou.omo_dora.Count < 1 ) {
			return ;
		}

		// 手牌
		if( m_tehai == null ) {
			return ;
		}

		var v_tehai_tsumo = m_tehai.getPai2D_Array();

		// ドラ演出を行うかどうか
		var painum_tsumo = v_tehai_tsumo[ v_tehai_tsumo.Count-1 ].getPaiNum();
		bool is_dora = false;
		// Red fives always flash. Any other drawn tile flashes when it matches a face-up dora,
		// ignoring red.
		if( painum_tsumo == PaiNum.PN_MAN_5R ||
				painum_tsumo == PaiNum.PN_SOU_5R ||
				painum_tsumo == PaiNum.PN_PIN_5R ) {

			is_dora = true;
		}
		else {
			foreach( var omo_dora in player.bakyou.omo_dora ) {
				if( PaiControlUtil.comparePaiNumWithoutRED5( painum_tsumo, omo_dora ) ) {
					is_dora = true;
					break;
				}
			}
		}

		// ドラ演出
		if( is_dora ) {
			ConsoleEffects.DoraFlashReqArg reqarg = new ConsoleEffects.DoraFlashReqArg(
				v_tehai_tsumo[ v_tehai_tsumo.Count-1 ], 
				0f,
				AEU.LayoutPivot.BottomLeft,	// 手牌要素なので左下
				DraveBex.AEScreens.GameConsole );
			
			m_console_effects.addDoraFlash(reqarg);
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	///  ドラ演出追加.
	/// </summary>
	/// <param name="in_reqarg"></param>
	public static bool addDoraFlash( ConsoleEffects.DoraFlashReqArg in_reqarg ) 
	{
		// Returns false when no console effects exist; otherwise it returns the effect's own
		// result.
		if( m_console_effects == null ) {
			return false;
		}

		return m_console_effects.addDoraFlash( in_reqarg);
	}

	/// <summary>
	///  ドラ演出追加（開始タイミング指定付き）.
	/// </summary>
	/// <param name="in_reqarg"></param>
	public static bool addDoraFlash( ConsoleEffects.DoraFlashReqArg in_reqarg,
		float	m_start_timing_offset, AEU.EventHandler m_start_delegat) 
	{
		if( m_console_effects == null ) {
			return false;
		}

		return m_console_effects.addDoraFlash( in_reqarg , m_start_timing_offset , m_start_delegat );
	}

	//-------------------------------------------------------------------------
	// 自摸演出リクエスト.
	public static void reqTsumoAgariFlash( AGARI_EFFECT_LEVEL in_level, float in_wait, 
		AEU.EventHandler in_start_delegate, AEU.EventHandler in_end_delegate, float in_end_timing_offset = 0.0f )
	{
		if( m_console_effects == null ) {
			return ;
		}

		// The target is the last element of the hand list.
		var v_tehai_tsumo = m_tehai.getPai2D_Array();
		Pai2D tsumo_pai = v_tehai_tsumo[ v_tehai_tsumo.Count-1 ];	// 最後の1枚からゲット

		m_console_effects.reqTsumoAgariFlash(
			in_level, in_wait, in_start_delegate, in_end_delegate, in_end_timing_offset, 
			tsumo_pai );
	}
	public static void reqTsumoAgariFlash3D( AGARI_EFFECT_LEVEL in_level, 
		float in_wait, AEU.EventHandler in_end_delegate, float in_end_timing_offset, 
		GameObject in_target_gobj )
	{
		if( m_console_effects == null ) {
			return ;
		}

		m_console_effects.reqTsumoAgariFlash3D(
			in_level, in_wait, in_end_delegate, in_end_timing_offset, in_target_gobj );
	}

	//-------------------------------------------------------------------------
	// ロン演出リクエスト.
	public static void reqRonFlash(AGARI_EFFECT_LEVEL in_level, float in_wait, AEU.EventHandler in_start_delegate, AEU.EventHandler in_end_delegate, float in_end_timing_offset = 0.0f)
	{
		// コンソール未生成
		if( m_console_effects == null ) {
			return ;
		}

		// 対象牌を取得
		Pai2D ron_pai = m_nakihai.RefLastChankanPai;
		// The ron target is the meld area's last chankan tile; nothing is requested when there is
		// none.
		if( ron_pai == null ) {
			return ;
		}

		// 演出リクエスト開始
		m_console_effects.reqRonFlash(
			in_level, in_wait, in_start_delegate, in_end_delegate, in_end_timing_offset, 
			ron_pai );
	}
	public static void reqRonFlash3D( AGARI_EFFECT_LEVEL in_level, float in_wait, AEU.EventHandler in_start_delegate, AEU.EventHandler in_end_delegate, GameObject in_target_gobj, float in_end_timing_offset = 0.0f )
	{
		// コンソール未生成
		if( m_console_effects == null ) {
			return ;
		}

		m_console_effects.reqRonFlash3D( in_level, in_wait, in_start_delegate, in_end_delegate, in_end_timing_offset, in_target_gobj );
	}

	//-------------------------------------------------------------------------
	// ロンスポットリクエスト
	public static void reqRonSpotLight( int in_target_seat, Vector3 in_target_pos )
	{
		if( m_console_effects == null ) {
			return ;
		}

		m_console_effects.reqRonSpotLight( in_target_seat, in_target_pos );
	}
	public static void clearRonSpotLight()
	{
		if( m_console_effects == null ) {
			return ;
		}

		m_console_effects.clearRonSpotLight();
	}

	//-------------------------------------------------------------------------
	// 自摸スポットライトリクエスト
	public static void reqTsumoAgariSpotLight()
	{
		if( m_console_effects == null ) {
			return ;
		}

		m_console_effects.reqTsumoAgariSpotLight();
	}
	public static void clearTsumoAgariSpotLight()
	{
		if( m_console_effects == null ) {
			return ;
		}

		m_console_effects.clearTsumoAgariSpotLight();
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 手牌ロック演出リクエスト.
	/// </summary>
	public static bool reqTehaiLockEffect2D( PaiLockEffect3D.LockType in_type, PaiNum in_atari_hai )
	{
		// コンソール未生成
		if( m_console_effects == null ) {
			return false;
		}

		// 手牌生成していない
		if( m_tehai == null) {
			return false;
		}

		// 対象牌を検索
		Pai2D[] pai_ary = m_tehai.getPai2D_Array().ToArray();
		bool is_requested = false;
		// Every hand tile matching the winning tile, red fives included, gets a lock effect marked
		// m_dont_close. SILVER picks the silver effect and any other type the gold one.
		for( int i=0; i<pai_ary.Length; ++i ) {

			Pai2D pai_2d = pai_ary[ i ];

			// 目当ての牌じゃない
			if( ! PaiControlUtil.comparePaiNumWithoutRED5(
					pai_2d.getPaiNum(), in_atari_hai ) ) {
				continue;
			}

			// 演出要求
			ConsoleEffects.ReqArg reqarg = new ConsoleEffects.ReqArg();

			if( in_type == PaiLockEffect3D.LockType.SILVER ) {
				reqarg.m_effect = "PAI_LOCK_SILVER";
			} else {
				reqarg.m_effect = "PAI_LOCK_GOLD";
			}
			reqarg.m_dont_close = true;
			reqarg.m_snap_type = ConsoleEffects.ReqArg.SnapType.SNAP_TO_2D_PAI;
			reqarg.m_effect_type = ConsoleEffects.ReqArg.EffectType.MY_PAI_LOCK;
			reqarg.m_target_pai = pai_2d;

			reqarg.m_base_anchor = AEU.LayoutPivot.BottomLeft;
			reqarg.m_wait = 0.0f;
			reqarg.m_target_screen = DraveBex.AEScreens.GameConsole;

			reqarg.m_end_delegate = null;
			
			m_console_effects.addEffect( reqarg );

			is_requested = true;
		}

		// True if at least one tile matched.
		return is_requested;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// エフェクトが動いている状態かどうかを返します.
	/// </summary>
	public static bool isConsoleEffectBusy()
	{
		if( m_console_effects == null ) {
			return false;
		}

		// Busy covers both a request waiting to start and one playing.
		if( m_console_effects.isPaiEffectWaiting() ||
				m_console_effects.isPaiEffectPlaying() ) {

			return true;
		}

		return false;
	}

	/// <summary>
	/// コンソールエフェクトが待機要求状態中かどうかを返します。
	/// </summary>
	public static bool isConsoleEffectRequestWaiting()
	{
		if( m_console_effects == null ) {
			return false;
		}

		if( m_console_effects.isPaiEffectWaiting() ) {

			return true;
		}

		return false;
	}

	/// <summary>
	/// コンソールエフェクトがキャンセル可能な状態かどうかを返します。.
	/// </summary>
	public static bool isConsoleEffectCancelEnable()
	{
		if( m_console_effects == null ) {
			// With no effects, cancelling counts as allowed.
			return true;
		}

		// 起動待ち状態だったらキャンセルできないとする.
		if( m_console_effects.isPaiEffectWaiting() ) {

			return false;
		}

		// エフェクトの内容でのキャンセル可能の有効／無効を取る.
		if( ! m_console_effects.isPaiEffectCancelEnable() ) {

			return false;
		}

		return true;
	}
	
	//-------------------------------------------------------------------------
	public static void setTehaiToConsole( Tehai in_tehai, bool in_reset_cursor = false )
	{
		if( in_tehai == null ) {
			return ;
		}

		if( m_tehai == null ) {
			return ;
		}

		m_tehai.setTehaiFromMJM( in_tehai );

		// The cursor is reset only on request.
		if( in_reset_cursor ) {
			resetTehaiCursor();
		}
	}

	//-------------------------------------------------------------------------
	public static void resetTehaiCursor()
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.resetCursor();
	}

	//-------------------------------------------------------------------------
	public static void closeTehai( bool in_flag )
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.closeAll( in_flag );
	}

	public static void forbidConsoleDahai()
	{
		if( m_tehai == null ) {
			return ;
		}

		// Both flags go off together; allowConsoleDahai sets them again.
		m_tehai.enableDahai = false;
		m_tehai.hasTsumohai = false;
	}

	public static void allowConsoleDahai(bool in_has_tsumohai)
	{
		if( m_tehai == null ) {
			return ;
		}

		// 練習モード中でスキップ中の場合は打牌を許可しない
		if( !( MJM.TrainingMode.TrainingMode.IsTrainingMode() &&
				MJM.TrainingMode.TrainingMode.IsSkipNow() ) ) {

			// During a training skip the drawn-tile flag is still updated, but discarding stays
			// off.
			m_tehai.enableDahai = true;
		}

		m_tehai.hasTsumohai = in_has_tsumohai;
	}

	//-------------------------------------------------------------------------
	public static bool checkEnableConsoleDahai()
	{
		if( m_tehai == null ) {
			return false;
		}

		return m_tehai.enableDahai;
	}

	//-------------------------------------------------------------------------
	public static int getCurrentSelectIndex()
	{
		if( m_tehai == null ) {
			// Returns -1 when there is no hand, as getSuteIndexOnLimitTimeEnd does.
			return -1;
		}

		return m_tehai.currentSelectIndex;
	}
	
	//-------------------------------------------------------------------------
	public static void setCurrentSelectIndex( int in_id )
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.currentSelectIndex = in_id;
	}

	//-------------------------------------------------------------------------
	public static void popUpTehaiDEBUG( int in_id )
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.popUpDEBUG( in_id );
	}

	//-------------------------------------------------------------------------
	public static void setOnDecidePaiFunc( System.Action< int , PaiData > in_func )
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.OnDecidePai = in_func;
	}

	public static bool remoteDiscardTehai2D( int selectedIndex , PaiData in_pd )
	{
		if( m_tehai == null ) {
			return false;
		}

		return m_tehai.remoteDiscardTehai( selectedIndex, in_pd );
	}

	//-------------------------------------------------------------------------
	public static bool isRemoteDiscardTehaiReady( int selectedIndex )
	{
		if( m_tehai == null ) {
			return false;
		}

		return m_tehai.isRemoteDiscardTehaiReady( selectedIndex );
	}

	//-------------------------------------------------------------------------
	public static int getSuteIndexOnLimitTimeEnd()
	{
		if( m_tehai == null ) {
			return -1;
		}

		return m_tehai.getSuteIndexOnLimitTimeEnd();
	}

	//-------------------------------------------------------------------------
	public static void beginNakiSelectMode(
		List< NakiSelection > in_naki_patterns )
	{
		if( m_tehai == null ) {
			return ;
		}

		// ナキ選択モードに移行
		m_tehai.reqNakiselMode( in_naki_patterns );

		// ナキ選択を開始したのでボタンを押下状態に
		if( m_system_buttons != null ) {
			// The system naki toggle is passed false while choosing, and endNakiSelectMode passes
			// true.
			m_system_buttons.toggleTouchNakiSetting( false );
		}
	}

	//-------------------------------------------------------------------------
	public static void endNakiSelectMode()
	{
		if( m_tehai == null ) {
			return ;
		}

		// Does nothing outside naki select, so every reset path can call it.
		if( m_tehai.isNakiselMode() == false ) {
			return ;
		}

		// 捨て牌モードに移行
		m_tehai.reqSutehaiMode();

		// ナキ選択を終了したのでボタンを解放状態に
		if( m_system_buttons != null ) {
			m_system_buttons.toggleTouchNakiSetting( true );
		}
	}

	//-------------------------------------------------------------------------
	public static NakiSelection getFinalNakiSelection( bool is_timeout )
	{
		if( m_tehai == null ) {
			return null;
		}

		// Returns null when there is no hand.
		return m_tehai.getFinalNakiSelection( is_timeout );
	}

	//-------------------------------------------------------------------------
	public static void changeGetaColor(bool in_is_nakinashi)
	{
		if( m_tehai == null ) {
			return ;
		}

		m_tehai.changeGetaColor( in_is_nakinashi );
	}

	public static void reqNaki(
		NakiType in_naki_type, int in_nakare_seat, DispPai[] in_disp_pai_array )
	{
		if( m_nakihai == null ) {
			return ;
		}

		// The meld direction comes from the seat that was called from.
		NakihaiLocalLayout.NakiDir nakidir =
			NakihaiLocalLayout.getNakiDir( in_nakare_seat );

		m_nakihai.addNaki(
			in_naki_type, nakidir , in_nakare_seat , in_disp_pai_array , false );

		// After a call the stored wait is cleared unless the own player has reached.
		if(!DispManager.isMyRefPlayerReached()) {
			clearCurrentMachi();
		}
	}

	//-------------------------------------------------------------------------
	public static void clearNaki()
	{
		if( m_nakihai == null ) {
			return ;
		}

		m_nakihai.clear();
	}

	//-------------------------------------------------------------------------
	public static float getNakihaiScale()
	{
		if( m_nakihai == null ) {
			return 1f;
		}
		// Falls back to scale 1 without a meld area.
		return m_nakihai.getRootLocalScale();
	}
}
