/*
 * Null-guarded wrappers for the action telops and yaku telops, plus read access to the win-effect
 * item contents kept by initTask.
 */
using UnityEngine;
using AEU = DraveBex;
using Game.Console;

//-----------------------------------------------------------------------------
public partial class GameConsole : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public static void clearActionTelops()
	{
		if( m_telops == null ) {
			return ;
		}

		m_telops.clear();
	}
	public static bool reqActionTelop( int in_seat, ActionTelops.TelopType in_telop_type, AEU.EventHandler in_end_callback = null )
	{
		if( m_telops == null ) {
			return false;
		}

		// 自分のリーチなら待ち表示をクリアする
		if( in_seat == 0 && in_telop_type == ActionTelops.TelopType.REACH ) {
			clearMachiWindow( 0 );
		}

		// A reach telop for seat 0 clears seat 0's wait window first. The return value is false
		// when telops don't exist, otherwise the telop's own result.
		return m_telops.request( in_seat , in_telop_type , in_end_callback );
	}

	//-------------------------------------------------------------------------
	public static void clearYakuTelops()
	{
		if( m_yaku_telops == null ) {
			return ;
		}

		m_yaku_telops.clear();
	}

	//-------------------------------------------------------------------------
	public static bool reqYakuTelop( NORLATEC.PlMachiYakuType in_yaku_type, YakuTelops.YakuViewType in_yaku_view_type )
	{
		if( m_yaku_telops == null ) {
			return false;
		}

		return m_yaku_telops.request( in_yaku_type, in_yaku_view_type );
	}

	//-------------------------------------------------------------------------
	public static YakuTelops.YakuViewType GetYakuViewType()
	{
		if( m_yaku_telops == null ) {
			// Returns NONE when yaku telops don't exist.
			return YakuTelops.YakuViewType.NONE;
		}

		return m_yaku_telops.GetYakuViewType;
	}

	//-------------------------------------------------------------------------
	public static MJM.AgariEffectItem.AgariEffectItemLoader.Contents getAgariInfo()
	{
		// Null unless an item's contents loaded without error in initTask.
		if( m_agari_effect_contents != null ) {
			return m_agari_effect_contents;
		}

		return null;
	}
}
