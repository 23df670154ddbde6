/*
 * isInKyokuPlayableSequence is true only after onHaipaiEnd sets m_is_haipai_demo_end and before
 * closeConsoleOnAgari or closeConsoleOnRyukyoku sets m_is_kyoku_end; onInitKyoku and onGameEnd
 * clear both.
 */
using UnityEngine;
using MJM;
using NORLATEC;
using Game.Console;
using DraveBex;
using AEU = DraveBex;
using Game.Player;
using ObjDisp;

//-----------------------------------------------------------------------------
public partial class GameConsole : MonoBehaviour
{
	// ゲーム本編が現在進行中か?
	private static bool m_is_haipai_demo_end = false;
	private static bool m_is_kyoku_end = false;

	//=========================================================================
	public static bool isInKyokuPlayableSequence()
	{
		if( m_is_haipai_demo_end == false ) {
			return false;
		}

		if( m_is_kyoku_end ) {
			return false;
		}

		return true;
	}
}
