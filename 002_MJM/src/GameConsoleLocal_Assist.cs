/*
 * Assist overlays on the console tiles. Same-tile, genbutsu, dora and anzen marks are flags set on
 * Pai2D objects gathered from the hand, the melds and the face-up dead wall, and eraseAssistMark
 * clears them again, keeping dora marks while passive dora lighting is active. The file also wraps
 * the god-hand and win spotlights, the side mask and the KouHaipai effect, each held in a static
 * field that is disposed before reuse or left alone when one already exists. These helpers read
 * m_tehai, m_nakihai, m_wanpai and m_center_console directly, so they expect initTask to have
 * created them.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using AEU = DraveBex;

using Game.Console;
using MJM;
using NORLATEC;
using BribeVex;
using ObjDisp;

//-----------------------------------------------------------------------------
public partial class GameConsole : MonoBehaviour
{
	/// <summary>
	/// Builds one list by appending the melds and the face-up dead-wall tiles to the list returned
	/// by the hand, so marks reach all three areas.
	/// </summary>
	private static List<Pai2D> getAssistTargetPai2DList()
	{
		// ここのListは外で触らないので
		// recycle listを使っても大丈夫
		var list = m_tehai.getPai2D_Array();
		list.AddRange( m_nakihai.getPai2D_Array() );
		list.AddRange( m_wanpai.getPai2D_Array_OMOTE() );

		return list;
	}

	//-------------------------------------------------------------------------
	public static void reqAssistMark_SamePai( PaiNum in_painum )
	{
		var list = getAssistTargetPai2DList();

		foreach( var pai in list ) {
			// Red fives match their plain five here, because the comparison ignores the red flag.
			if( PaiControlUtil.comparePaiNumWithoutRED5( pai.getPaiNum(), in_painum ) ) {
				pai.IsSamePai = true;
			}
		}
	}

	//-------------------------------------------------------------------------
	public static bool IsSafeDispMode()
	{
		// Needs m_center_console, which exists only when both centre-console prefabs were set.
		return ( m_center_console.dispMode == CenterConsole3D.DispMode.SAFE_DISP );
	}

	public static void reqSafeMarkObject( Dictionary<MahjongDefine.SeatType, bool> seatDic )
	{
		m_center_console.reqSafeMarkObject( seatDic );
	}

	public static void endSafeModeDisp()
	{
		m_center_console.endSafeModeDisp();
	}

	public static List<PaiNum> reqAssistMark_Genbutsu( int in_reached_seat, List<PaiNum> in_genbutsu_list )
	{
		// Meld-side genbutsu tiles for the reached seat are appended to the caller's list, which
		// changes in place.
		var list = m_nakihai.reqAssistMark_Genbutsu( in_reached_seat );
		if( list.Count > 0 ) {
			foreach( var pai in list ) {
				in_genbutsu_list.Add( pai.getPaiNum() );
			}
		}

		// Duplicates are removed only in the returned list. For example, a caller list of [M1]
		// plus meld results [M1, P3] leaves [M1, M1, P3] with the caller and returns [M1, P3].
		var prev_list = in_genbutsu_list.Distinct().ToList();

		// さらに現物牌を追加
		var tehai_list = m_tehai.getPai2D_Array();
		// Each hand tile that matches any genbutsu entry, red fives included, is flagged.
		foreach( var pai in tehai_list ) {
			foreach( var prev in prev_list ) {
				if( PaiControlUtil.comparePaiNumWithoutRED5( prev, pai.getPaiNum() ) ) {
					pai.IsGenbutsu = true;
				}
			}
		}

		return prev_list;
	}

	public static void reqAssistMark_Dora( PaiNum in_painum )
	{
		var list = getAssistTargetPai2DList();

		foreach( var pai in list ) {
			// 赤ドラも分かるようにする
			if( PaiControlUtil.comparePaiNumWithoutRED5( in_painum, pai.getPaiNum() ) ) {
				pai.IsDoraPai = true;
			}
		}
	}

	// パッシブ状態のドラ点灯
	public static void reqPassiveAssistMark_Dora( PaiNum in_painum )
	{
		var list = getAssistTargetPai2DList();

		foreach( var pai in list ) {
			// Uses the passive-dora comparison instead of the red-five-insensitive one, so the set
			// of lit tiles can differ from reqAssistMark_Dora.
			if( PaiControlUtil.comparePaiNumForPassiveDoraLit( in_painum, pai.getPaiNum() ) ) {
				pai.IsDoraPai = true;
			}
		}
	}

	public static void reqAssistMark_Anzenhai( List<PaiNum> in_painum_list )
	{
		// 手牌にある安牌系牌すべてを対象とする
		var list = m_tehai.getPai2D_Array();

		// Only hand tiles are marked, and flags are only ever set here, so
		// eraseAssistMark_Anzenhai must run first when tiles leave the list.
		foreach( var pai in list ) {
			// 赤5も分かるようにする
			foreach( var painum in in_painum_list ) {
				if( PaiControlUtil.comparePaiNumWithoutRED5( pai.getPaiNum(), painum ) ) {
					pai.IsAnzenPai = true;
				}
			}
		}
	}

	public static void eraseAssistMark_Anzenhai()
	{
		foreach( var pai in m_tehai.getPai2D_Array() ) {
			pai.IsAnzenPai = false;
		}
	}

	public static void OnAnpaiUpdated( List<PaiNum> in_new_list )
	{
		if( m_system_buttons == null ) {
			return ;
		}

		// 安牌ボタンが押されていないときは何もしない
		if( m_system_buttons.isHoldingAnzenhaiButton() == false ) {
			return ;
		}

		// Erase before re-marking, so tiles missing from the new list lose their mark.
		eraseAssistMark_Anzenhai();
		reqAssistMark_Anzenhai( in_new_list );
	}

	//-------------------------------------------------------------------------
	public static void eraseAssistMark()
	{
		var list = getAssistTargetPai2DList();

		bool b_passive_dora_lit = PaiControlUtil.isPassiveDoraLitActive();

		foreach( var pai in list ) {
			pai.IsSamePai = false;
			pai.IsGenbutsu = false;
			pai.IsAnzenPai = false;
			// Dora flags survive a general erase while passive dora lighting is active.
			if( b_passive_dora_lit == false ) {
				pai.IsDoraPai = false;
			}
		}
	}

	public static void requestGodHandSpot()
	{
		if( m_godhand_spot == null ) {
			return ;
		}

		// Uses the avatar screen at priority -49 with a 0.75 s fade. requestAgariEffectSpot uses
		// the GameConsole screen at -20, the value of Priority.PR_AGARI_EFFECT_SPOT, with a 0.3 s
		// fade.
		m_godhand_spot.requestFadeIn( DraveBex.AEScreens.GameConsoleAvatar, -49, 0.75f );
	}
	public static void requestAgariEffectSpot()
	{
		if( m_godhand_spot == null ) {
			return ;
		}

		m_godhand_spot.requestFadeIn( DraveBex.AEScreens.GameConsole, -20, 0.3f );
	}

	public static void setGodHandSpotPosition( Vector3 in_pos_2d )
	{
		if( m_godhand_spot == null ) {
			return ;
		}

		m_godhand_spot.setPosition( in_pos_2d );
	}

	public static void finishGodHandSpot()
	{
		if( m_godhand_spot == null ) {
			return ;
		}

		m_godhand_spot.requestFadeOut();
	}

	public static void createSideMask()
	{
		// Disposing first keeps a single side mask; the new one needs m_console_spawner from
		// initTask.
		disposeSideMask();


		// プレイヤー生成
		m_side_mask = DraveBex.AEItemCreator.CreateAEPlayar( AEU.FileSets.GAME.CONSOLE.CompList.WIDE_FADE, m_console_spawner.getScreenManager() );

		m_side_mask.priority = (int) GameConsole.Priority.PR_SIDE_MASK;
		m_side_mask.wrapMode = AEU.WrapMode.Loop;
		// The mask is created at PR_SIDE_MASK in loop mode and starts paused.
		m_side_mask.Pause();
	}

	private static void disposeSideMask()
	{
		if( m_side_mask != null ) {
			m_side_mask.Dispose();
			m_side_mask = null;
		}
	}

	private static void disposeShantenDisp()
	{
		if( m_shanten_disp != null) {
			m_shanten_disp.Dispose();
			m_shanten_disp = null;
		}
	}

	public static void playKouHaipaiEffect( int shanten, KouHaipaiEffect.OnFinishedEffect onFinished )
	{
		// Only one effect exists at a time. A call while one exists is ignored, onFinished
		// included, until disposeKouHaipaiEffect clears it; onHaipaiEnd and OnDestroy both call
		// it.
		if( m_kouHaipaiEffect == null ) {
			m_kouHaipaiEffect = new KouHaipaiEffect( shanten );
			m_kouHaipaiEffect.PlayEffect( onFinished );
		}
	}

	public static void disposeKouHaipaiEffect()
	{
		if( m_kouHaipaiEffect != null ) {
			m_kouHaipaiEffect.Dispose();
			m_kouHaipaiEffect = null;
		}
	}

	public static void requestKouHaipaiStepUpSE()
	{
		if( m_kouHaipaiEffect != null ) {
			m_kouHaipaiEffect.RequestStepUpSE();
		}
	}

	private static KouHaipaiEffect m_kouHaipaiEffect = null;
}
