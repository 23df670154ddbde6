/*
 * Defines the state objects that CasinoGameManager holds and calls once per tick through Control.
 * The connect and recovery states do the real work: each builds the manager's game API, the
 * recovery one using the keys it stored. If an ApplicationException is thrown, the state tears the
 * API down and returns without moving, so the next tick tries again. On success it moves to the
 * wait-start state. The other states have an empty Control and only mark a phase; a move out of
 * them comes from elsewhere, such as RecvStartProc switching to the bet menu.
 */
using System;
using UnityEngine;

using MJM.Casino;

namespace BribeVex {
	/// <summary>
	/// The isFinish field is private, and no shown member of the class sets it or reads it.
	/// </summary>
	public abstract class CasinoGameState{

		// 定数
		// 変数
		private bool isFinish = false; // ゲームを終了した

		// Public 関数
		abstract public void Control( CasinoGameManager gm );
		/// <summary>
		/// Every subclass forwards this straight to the manager's ChangeState, so the switch takes
		/// effect on the manager's next tick.
		/// </summary>
		abstract public void ChangeState( CasinoGameManager gm , CasinoGameState st );
	}

	// --------------------------------------------------
	public class CasinoConnectState : CasinoGameState {

		// 定数
	
		// 変数
		private CasinoGame game_id;
		// Public 関数
		public CasinoConnectState( CasinoGame gameID ) {
			game_id = gameID;
		}

		public static CasinoGameState Create( CasinoGame gameID ) {
			return new CasinoConnectState( gameID );
		}

		override public void Control( CasinoGameManager gm ) {
			try{
				gm.CreateCasinoAPI( game_id );
			} catch( ApplicationException ) {
				// The manager's state is left unchanged, so the next Control tick runs this method
				// again and retries building the API.
				gm.DeleteCasinoAPI();
				return;
			}
			// This is reached only when building the API threw nothing.
			ChangeState( gm , CasinoWaitStartState.Create() );
		}

		override public void ChangeState( CasinoGameManager gm , CasinoGameState st ) {
			gm.ChangeState( st );
		}
	}

	public class CasinoWaitStartState : CasinoGameState {

		// 定数
	
		// 変数
		// Public 関数
		public CasinoWaitStartState(){}

		public static CasinoGameState Create() {
			return new CasinoWaitStartState();
		}

		/// <summary>
		/// Empty on purpose: this state waits for RecvStartProc to be called from outside.
		/// </summary>
		override public void Control( CasinoGameManager gm ) {}

		override public void ChangeState( CasinoGameManager gm , CasinoGameState st ) {
			gm.ChangeState( st );
		}
	}

	// スロット
	// ポーカー 
	public class CasinoBetMenuState : CasinoGameState {

		// 定数
	
		// 変数
		// Public 関数
		public CasinoBetMenuState(){}

		public static CasinoGameState Create() {
			return new CasinoBetMenuState();
		}

		/// <summary>
		/// No per-tick work is done here; the bet menu phase is driven by calls made on the API.
		/// </summary>
		override public void Control( CasinoGameManager gm ) {}

		override public void ChangeState( CasinoGameManager gm , CasinoGameState st ) {
			gm.ChangeState( st );
		}
	}

	// スロット
	// ポーカー 
	public class CasinoMainGameState : CasinoGameState {

		// 定数
	
		// 変数
		// Public 関数
		public CasinoMainGameState(){}

		public static CasinoGameState Create() {
			return new CasinoMainGameState();
		}

		override public void Control( CasinoGameManager gm ) {}

		override public void ChangeState( CasinoGameManager gm , CasinoGameState st ) {
			gm.ChangeState( st );
		}
	}

	// スロット
	// ポーカー 
	public class CasinoGameDoubleState : CasinoGameState {

		// 定数
	
		// 変数
		// Public 関数
		public CasinoGameDoubleState(){}

		public static CasinoGameState Create() {
			return new CasinoGameDoubleState();
		}

		override public void Control( CasinoGameManager gm ) {}

		override public void ChangeState( CasinoGameManager gm , CasinoGameState st ) {
			gm.ChangeState( st );
		}
	}

	// スロット
	// ポーカー 
	public class CasinoGameFreeSpinState : CasinoGameState {

		// 定数
	
		// 変数
		// Public 関数
		public CasinoGameFreeSpinState(){}

		public static CasinoGameState Create() {
			return new CasinoGameFreeSpinState();
		}

		override public void Control( CasinoGameManager gm ) {}

		override public void ChangeState( CasinoGameManager gm , CasinoGameState st ) {
			gm.ChangeState( st );
		}
	}

	/* ---------------------------------------------- */
	/* リカバリー状態                                 */
	/* ---------------------------------------------- */
	public class CasinoRecoveryState : CasinoGameState {

		/// <summary>
		/// Kept from the manager's constructor and handed unchanged to CreateCasinoAPIForRecovery.
		/// </summary>
		private uint distKey;
		private uint roomKey;
		private uint weekKey;
		private uint bootID;
		private CasinoGame gameID;

		// Public 関数
		public CasinoRecoveryState( uint dist , uint room , uint week , uint boot , CasinoGame game ) {
			distKey = dist;
			roomKey = room;
			weekKey = week;
			bootID = boot;
			gameID = game;
		}

		public static CasinoGameState Create( uint dist , uint room , uint week , uint boot , CasinoGame game ) {
			return new CasinoRecoveryState( dist , room , week , boot , game );
		}

		/// <summary>
		/// Mirrors the connect state, except that it calls the recovery builder with the stored
		/// keys and game.
		/// </summary>
		override public void Control( CasinoGameManager gm ) {
			try{
				gm.CreateCasinoAPIForRecovery( distKey , roomKey , weekKey , bootID , gameID );
			} catch( ApplicationException ) {
				gm.DeleteCasinoAPI();
				return;
			}
			ChangeState( gm , CasinoWaitStartState.Create() );
		}

		override public void ChangeState( CasinoGameManager gm , CasinoGameState st ) {
			gm.ChangeState( st );
		}
	}
}
