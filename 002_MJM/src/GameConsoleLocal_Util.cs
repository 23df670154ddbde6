/*
 * Utility hub for the console. It spawns parts from the spawners and sprite databases built in
 * initTask, returning null when those are missing, and manages the name plate, warn, wait, daisou
 * and training windows. It keeps the current wait (m_current_machi) and gyakuten info in statics:
 * update methods copy new data in, and the updateConsole_* methods turn the matching system
 * buttons on or off from that state. reqTenpaiEffects rebuilds the hand's tenpai arrows from seat
 * 0's shanten work, with no arrows for a reached hand, a winnable drawn tile, auto-win or kuikae
 * tiles.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Console;
using Game.Player;
using BribeVex;
using NORLATEC;
using MJM;
using AEU = DraveBex;
using DraveBex.SpriteDB;
using ObjDisp;

//-----------------------------------------------------------------------------
public partial class GameConsole : MonoBehaviour
{
	// ダミー待ち牌ウィンドウの表示枚数
	private static int tmpcnt = 1;

	//-------------------------------------------------------------------------
	public static Camera getRootCamera()
	{
		// Null before Start and after OnDestroy.
		return m_root_camera;
	}

	//-------------------------------------------------------------------------
	public static GameObject createChildGameObject( string in_obj_name , DraveBex.LayoutBase in_layout = DraveBex.LayoutBase.TOP_LEFT )
	{
		GameObject gobj = new GameObject( in_obj_name );

		// The new object is connected to the GameConsole screen's layout pivot in the safe area;
		// without a screen manager it stays unparented.
		ConnectToLayoutPivot( gobj, DraveBex.AEScreens.GameConsole, in_layout, DraveBex.LayoutMode.SAFE_AREA );

		return gobj;
	}

	//-------------------------------------------------------------------------
	public static AEU.AEPlayer spawnConsoleParts2D( string in_comp_name )
	{
		if( m_console_spawner == null ) {
			return null;
		}

		return m_console_spawner.spawn_parts( in_comp_name );
	}
	public static AEU.AESprite spawnConsoleSprite( string in_comp_name )
	{
		if( m_console_spawner == null ) {
			return null;
		}

		// Sprites need both the spawner and the sprite DB.
		if( m_console_spr_db == null ) {
			return null;
		}

		return m_console_spr_db.CreateSprite( in_comp_name , m_console_spawner.getScreenManager() );
	}

	//-------------------------------------------------------------------------
	public static AEU.AEPlayer spawnAgariButtonParts2D( string in_comp_name )
	{
		if( m_agari_spawner == null ) {
			return null;
		}

		return m_agari_spawner.spawn_parts( in_comp_name );
	}

	//-------------------------------------------------------------------------
	public static AEU.AEPlayer spawnNaviParts2D( string in_comp_name )
	{
		if( m_navi_spawner == null ) {
			return null;
		}

		return m_navi_spawner.spawn_parts( in_comp_name );
	}
	public static AEU.AESprite spawnNaviSprite( string in_comp_name )
	{
		if( m_navi_spawner == null ) {
			return null;
		}

		if( m_navi_spr_db == null ) {
			return null;
		}

		return m_navi_spr_db.CreateSprite( in_comp_name , m_navi_spawner.getScreenManager() );
	}

	//-------------------------------------------------------------------------
	public static AEU.AEPlayer spawnNamePlateParts2D( string in_comp_name )
	{
		if( m_nameplate_spawner == null ) {
			return null;
		}

		return m_nameplate_spawner.spawn_parts( in_comp_name );
	}
	public static AEU.AEPlayer spawnEffectParts2D( string in_comp_name )
	{
		if( m_effect_spawner == null ) {
			return null;
		}

		return m_effect_spawner.spawn_parts( in_comp_name );
	}

	public static GameObject spawnPropModels( string in_name, int in_layer , GameObject in_parent = null )
	{
		if( m_prop_spawner == null ) {
			return null;
		}

		return m_prop_spawner.spawn( in_name, in_layer , in_parent );
	}

	//-------------------------------------------------------------------------
	// テンパイ状態か
	public static void reqTenpaiEffects( bool in_is_tsumohai_exist )
	{
		// 手牌エラー
		if( m_tehai == null ) {
			return;
		}
		// The stored list and the arrows are cleared before any later early return, so a failed
		// check leaves no stale arrows.
		if( m_tehai.MachiOnSutehaiList==null) return;

		m_tehai.MachiOnSutehaiList.Clear();
		m_tehai.clearTenpaiArrow();

		// Shanten work for seat 0 is always requested with multiplayer false here.
		bool is_multi_play = false;

		// 向聴数取得
		ShantenWork work = DispManager.getShantenWork( 0, is_multi_play );

		// 向聴数取得エラー
		if( work == null ) {
			return;
		}

		// 向聴数が0より大きければテンパイしてないので終了
		if( work.shanten > 0 ) {
			// A shanten above 0 means not tenpai, so no arrows.
			return;
		}

		// オブジェクト取得
		PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
		if( player == null ) {
			return;
		}

		// リーチしてたら抜け
		if( player.tehai.IsReach != 0 ) {
			// A reached hand gets no arrows.
			return;
		}

		if( in_is_tsumohai_exist ) {
			// The last hand element is the drawn tile; no arrows are shown if it can win by tsumo
			// or if auto-win is on.
			bool tsumoagari_enable = player.isTsumoAgariEnable_Fast( player.tehai[player.tehai.Count-1] );

			// 自摸上がり可能時は矢印表示しない
			if( tsumoagari_enable ) {
				return ;
			}

			if( player.actionButton.IsAutoAgari ) {
				return ;
			}
		}

		// 矢印表示
		for( int i=0; i<work.apb.Count; ++i ) {
			// One arrow per pattern, placed at amari_pai_index, unless the leftover tile fails the
			// kuikae check.
			AgariPatternBase apb = work.apb[i];
			// PN_NULL means this pattern has no tile to discard, so it gets no arrow.
			if( apb.amari_pai.paiNum != PaiNum.PN_NULL ) {
				// 喰い替え牌は矢印表示しない
				if( player.tehai.KuikaeCheck( apb.amari_pai ) == false ) {
					// 矢印表示
					m_tehai.addTenpaiArrow( apb.amari_pai_index );
				}
			}
		}

		if( !SpAPI.IsReplayGSE() ) {
			// Outside replays, the wait window is also requested for the popped-up hand tile.
			m_tehai.requestMachiWindowOnPoppedTehai();
		}
	}

	//-------------------------------------------------------------------------
	public static void clearTenpaiArrow()
	{
		if( m_tehai != null ) {
			m_tehai.clearTenpaiArrow();
		}
	}

	//-------------------------------------------------------------------------
	public static void reqSmallNamePlate( int in_seat )
	{
		if( m_name_plate == null ) {
			return ;
		}

		m_name_plate.reqSmallPlate( in_seat );
	}

	//-------------------------------------------------------------------------
	public static void setNamePlateTestData( NamePlate.NamePlateTestData in_data )
	{
		if( m_name_plate == null ) {
			return ;
		}

		m_name_plate.setTestData( in_data );
	}

	//-------------------------------------------------------------------------
	public static void toggleNamePlateDispFlag( bool in_flag )
	{
		if( m_name_plate == null ) {
			return ;
		}

		m_name_plate.setDispFlag( in_flag );
	}

	//-------------------------------------------------------------------------
	public static void toggleNamePlateCursorDispFlag( bool in_flag )
	{
		if( m_name_plate == null ) {
			return ;
		}

		m_name_plate.setCursorDispFlag( in_flag );
	}

	//-------------------------------------------------------------------------

	/// <summary>
	/// 警告ウィンドウ呼び出し.
	/// </summary>
	/// <param name="in_type"></param>
	/// <param name="in_time"></param>
	public static void reqWarnWindow(
		WarnWindow.Type in_type, float in_time = 1.8f )
	{
		if( m_warn_window == null ) {
			return ;
		}

		m_warn_window.reqWindow( in_type , in_time );
	}

	/// <summary>
	/// 警告ウィンドウキャンセル.
	/// </summary>
	public static void CancelWarnWindow()
	{
		if( m_warn_window == null ) {
			return ;
		}

		m_warn_window.clear();
	}

	//-------------------------------------------------------------------------
	public static void reqWaitPlate( int in_seat )
	{
		if( m_warn_window == null ) {
			return ;
		}

		// Ready-wait plates use the main warn window at PR_READY_PLATE, while daisou plates use
		// m_daisou_window at priority 0.
		m_warn_window.reqWaitPlate( in_seat , WarnWindow.WaitPlateType.GettingReady , (int) GameConsole.Priority.PR_READY_PLATE );
	}
	public static void eraseWaitPlate( int in_seat )
	{
		if( m_warn_window == null ) {
			return ;
		}

		m_warn_window.eraseWaitPlate( in_seat );
	}
	public static bool isWaitPlateActive( int in_seat )
	{
		if( m_warn_window == null ) {
			return false;
		}

		return m_warn_window.isWaitPlateActive( in_seat );
	}
	public static void toggleWaitPlateDispFlag( bool in_flag )
	{
		if( m_warn_window != null ) {
			// Toggles plates on both windows together.
			m_warn_window.changeWaitPlateDispFlag( in_flag );
		}
		if( m_daisou_window != null ) {
			m_daisou_window.changeWaitPlateDispFlag( in_flag );
		}
	}

	//-------------------------------------------------------------------------
	public static void reqDaisouPlate( int in_seat )
	{
		if( m_daisou_window == null ) {
			return ;
		}

		m_daisou_window.reqWaitPlate(
			in_seat , WarnWindow.WaitPlateType.CpuDaisou , 0 );
	}
	public static void eraseDaisouPlate( int in_seat )
	{
		if( m_daisou_window == null ) {
			return ;
		}

		m_daisou_window.eraseWaitPlate( in_seat );
	}
	public static bool isDaisouPlateActive( int in_seat )
	{
		if( m_daisou_window == null ) {
			return false;
		}

		return m_daisou_window.isWaitPlateActive( in_seat );
	}

	//-------------------------------------------------------------------------
	public static void reqSkipPlate()
	{
		if( m_training_window == null ) {
			return ;
		}

		// The skip plate lasts 0.1 s, the skip-end plate 1.5 s, and the training success or
		// failure plate 10 s.
		m_training_window.reqWindow( WarnWindow.Type.TRAINING_SKIP , 0.1f );
	}
	public static void eraseSkipPlate()
	{
		if( m_training_window == null ) {
			return ;
		}

		m_training_window.clear();
	}
	public static void reqSkipEndPlate()
	{
		if( m_training_window == null ) {
			return ;
		}

		m_training_window.reqWindow( WarnWindow.Type.TRAINING_SKIP_END , 1.5f );
	}
	public static void reqTrainingPlate( bool success )
	{
		if( m_training_window == null ) {
			return ;
		}


		WarnWindow.Type reqtype = (success) ?
			WarnWindow.Type.TRAINING_SUCCESS :
			WarnWindow.Type.TRAINING_FAILED;

		m_training_window.reqWindow( reqtype , 10.0f );
	}
	public static void eraseTrainingPlate()
	{
		if( m_training_window == null ) {
			return ;
		}

		m_training_window.clear();
	}

	//-------------------------------------------------------------------------
	public static void clearMachiWindow( int in_seat )
	{
		if( m_machihai == null ) {
			return ;
		}

		m_machihai.clear( in_seat );
	}
	public static void reqDummyMachihaiWindow()
	{
		if( m_machihai == null ) {
			return ;
		}

		var disp_list = new List<DispMachi>();
		// Shows tmpcnt copies of one tile, then advances the count: 1 to 9, then a jump to 13,
		// then a wrap back to 1, so successive calls show 1, 2, …, 9, 13, 1.
		for( int i=0; i<tmpcnt; ++i ) {
			disp_list.Add( new DispMachi( PaiNum.PN_CHUN , DispMachi.Type.DEFAULT ) );
		}
		m_machihai.changeMachihai( 0, disp_list , true, true, 1f, 0.5f, 0.2f );
		tmpcnt ++;
		if( tmpcnt == 10 ) {
			tmpcnt = 13;
		}
		if( tmpcnt == 14 ) {
			tmpcnt = 1;
		}
	}
	public static GameObject reqMachiWindow(
		int in_seat, List<DispMachi> in_dm_list, bool in_is_furiten,
		bool in_disp_rest, float in_disp_time,
		float in_pai_scale, float in_pai_margin )
	{
		if( m_machihai == null ) {
			return null;
		}

		return m_machihai.changeMachihai( in_seat, in_dm_list, in_is_furiten , in_disp_rest, in_disp_time , in_pai_scale , in_pai_margin );
	}

	//-------------------------------------------------------------------------
	public static void clearCurrentMachi()
	{
		// Clearing the wait also turns the wait button off and hides seat 0's wait window.
		m_current_machi.clear();
		updateConsole_MachiDisp();
	}

	//-------------------------------------------------------------------------
	public static void updateMachihaiForMachiButton( PlayerBase in_player, ShantenWork in_shanten_work )
	{
		if( SpAPI.IsReplayGSE() ) {
			return ;
		}

		bool is_reach = false;
		if( in_player.tehai.IsReach != 0 ) {
			is_reach = true;
		}

		var machi_mai_ar = MachiDispUtil.createMachiList(
			in_player, in_shanten_work, is_reach, true );

		int no = machi_mai_ar.Count;

		// Only the first entry is used, and only if it has waits; otherwise m_current_machi keeps
		// its previous content.
		if( no > 0 ) {
			var machi_on_sutehai = machi_mai_ar[ 0 ];
			if( machi_on_sutehai.isMachiExist() ) {
				machi_on_sutehai.copyTo( m_current_machi );
			}
		}
	}

	//-------------------------------------------------------------------------
	public static void updateFuritenDispOfMachihai( Game.Bakyou in_bakyou )
	{
		if( SpAPI.IsReplayGSE() ) {
			return ;
		}

		if( m_current_machi == null ) {
			return ;
		}

		// Furiten sticks once set. Otherwise the first wait tile that bakyou reports as furiten
		// sets it and stops the scan.
		if( m_current_machi.IsFuriten ) {
			return ;
		}

		if( m_current_machi.DispMachihai == null ) {
			return ;
		}

		foreach( var dm in m_current_machi.DispMachihai ) {
			if( in_bakyou.ChkFuriten_ForMachiDisp( dm.m_painum ) ) {
				m_current_machi.setFuriten();
				break;
			}
		}

		return ;
	}

	//-------------------------------------------------------------------------
	public static void updateConsole_MachiDisp()
	{
		if( m_system_buttons != null ) {
			if( m_current_machi.isMachiExist() ) {
				// アップデート時にボタンを有効に
				m_system_buttons.changeEnableMachiDisp( true );
			} else {
				// 捨て牌確定時にボタンを無効に
				m_system_buttons.changeEnableMachiDisp( false );
				// 表示中の待ちウィンドウも消す
				clearMachiWindow( 0 );
			}
		}
	}

	//-------------------------------------------------------------------------
	public static bool isMachiExist()
	{
		if( m_current_machi == null ) {
			return false;
		}
		return m_current_machi.isMachiExist();
	}

	//-------------------------------------------------------------------------
	public static void reqCurrentMachiDisp()
	{
		if( m_current_machi.isMachiExist() ) {
			m_tehai.reqMyMachiWindow( m_current_machi, true );
		}
	}

	//-------------------------------------------------------------------------
	public static void reqRyukyokuMachiWindow(
		int in_seat, List<DispMachi> in_dm_list, bool in_is_furiten )
	{
		if( m_machihai == null ) {
			return;
		}

		if( m_telops == null ) {
			return;
		}

		// 待ちが無い場合はここで抜け
		if( in_dm_list.Count == 0 ) {
			return;
		}

		// Display time -1 with scale 0.5 and margin 0.2; the object is then snapped to the telop's
		// draw layout and its local scale reset to 1.
		GameObject machihai_gobj = m_machihai.changeMachihai(
			in_seat, in_dm_list, in_is_furiten ,
			false , -1f, 0.5f, 0.2f );

		if( machihai_gobj != null ) {
			// 流局時の待ち牌レイアウトに配置
			m_telops.SnapGobjToRyukyokuMachihaiLayout( in_seat, machihai_gobj );
			machihai_gobj.transform.localScale = Vector3.one;
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 逆転情報クリア.
	/// </summary>
	public static void clearCurrentGyakutenInfo()
	{
		m_current_gyakuten_info = null;
		// Clearing also disables the gyakuten button and closes its window.
		updateConsole_GyakutenDisp();
	}

	/// <summary>
	/// 逆転情報を直接取得.
	/// </summary>
	public static Game.GyakutenInfo CurrentGyakutenInfo 
	{
		get {
			return m_current_gyakuten_info;
		}
	}

	/// <summary>
	/// 現在の逆転情報を更新する.
	/// </summary>
	public static void updateCurrentGyakutenInfo()
	{
		PlayerBase player = DispManager.getRefPlayerBySeat(0);
		if (player != null && player.bakyou != null) {

			// Left unchanged when seat 0 or its bakyou is missing; the button state is refreshed
			// either way.
			m_current_gyakuten_info = player.bakyou.GetGyakutenInfo(player.playerID);
		}

		updateConsole_GyakutenDisp();
    }

	/// <summary>
	/// 逆転表示ボタンの更新.
	/// </summary>
	public static void updateConsole_GyakutenDisp()
	{
		if( m_system_buttons != null ) {
			if( isGyakutenDispEnable() ) {

				// 表示可能ならボタンを有効に
				m_system_buttons.changeEnableGyakutenDisp(true );

			} else {
				// 表示不可ならボタンを無効に
				m_system_buttons.changeEnableGyakutenDisp( false );

				// 表示中のウィンドウは即時に削除
				if( m_top_kakutoku_window != null )
					m_top_kakutoku_window.clear();

            }
        }
    }

	/// <summary>
	/// 逆転表示が有効かどうかを返します
	/// </summary>
	/// <returns></returns>
	public static bool isGyakutenDispEnable()
	{
		// 割れ目ルール使用中は無効
		if (DispUtil.IsRuleWithWareme()) return false;

		// Mリーグはパオプレイヤーが出た時は無効
		if (GameModeUtil.IsMLeagueRule() && SpAPI.paoInfo.IsPaoPlayer()) return false;

		// 逆転情報がある
		if ( m_current_gyakuten_info != null &&
			
			// 1位だったら表示しない
			m_current_gyakuten_info.GetMyCurrentRank() != 1 ) {

				return true;
		}

		// False under wareme rules, under M-league rules while a pao player exists, with no info,
		// or when the own rank is 1.
		return false;
	}
	
	/// <summary>
	/// 現在の逆転情報を表示
	/// </summary>
	public static void reqCurrentGyakutenDisp() 
	{
		// 有効条件が揃っているならリクエスト
		if( m_top_kakutoku_window != null && isGyakutenDispEnable() )
			m_top_kakutoku_window.IsRequested = true;
    }

	//-------------------------------------------------------------------------
	public static bool isAnzenhaiButtonEnable()
	{
		// Enabled only when the 3D console exists, its current seat is 0, and seat 0's player
		// exists and has not reached.
		if( m_center_console == null ) {
			return false;
		}

		if( m_center_console.isCurrentSeat( 0 ) == false ) {
			return false;
		}

		PlayerBase player = DispManager.getRefPlayerBySeat( 0 );
		if( player == null ) {
			return false;
		}

		// 自分がリーチしてたら無効
		if( player.bakyou.isReach )
		{
			return false;
		}

		return true;
	}
	public static bool changeEnableAnzenhaiDisp( bool in_flag )
	{
		if( m_system_buttons!= null ) {
			m_system_buttons.changeEnableAnzenhaiDisp( in_flag );
			// Turning the button off also removes the anzen marks; the return value only tells
			// whether system buttons exist.
			if( in_flag == false ) {
				eraseAssistMark_Anzenhai();
			}

			return true;
		}

		return false;
	}
	public static void changeEnableDaisouDisp( bool in_flag )
	{
		if( m_system_buttons!= null ) {
			m_system_buttons.changeEnableDaisouDisp( in_flag );
		}
	}

	public static void toggleTouchAutoAgariButton( bool in_flag )
	{
		if( m_system_buttons == null ) {
			return ;
		}

		m_system_buttons.toggleTouchAutoAgari( in_flag );
	}
}
