/*
 * Runs one casino game session for one user by holding a swappable state object and an optional
 * game API. Each Control tick first lets the current state act on this manager, then pumps the
 * API's Ctrl. The recovery flag passed to the constructor picks the first state, which builds the
 * API through CreateCasinoAPI or CreateCasinoAPIForRecovery. After that, RecvStartProc sends a
 * recovery, reconnect or normal start request. The auth key and host name are static, so they are
 * shared by every instance and must be set before an API is built or a start is sent.
 */
using System;
using UnityEngine;
using BribeVex;

using MJM.Casino;

namespace BribeVex {
	public class CasinoGameManager {	

		// デバッグ設定
		public bool	debug;

		/// <summary>
		/// Public and also reachable through SetBetRate and GetBetRate; no range check is made on
		/// any of these paths.
		/// </summary>
		public int betRate;             // ベット額

		// 内部保持データ
		private ClientInfo		clientInfo;	// キー情報
		/// <summary>
		/// Null until a state calls one of the Create methods. It is null again after
		/// DeleteCasinoAPI, or when the game ID matches none of the three handled games.
		/// </summary>
		private CasinoAPI		casino;		// FWインターフェイス
		private UInt32			userID;		// ユーザーID
		/// <summary>
		/// Fixed at construction. It decides both the first state and whether RecvStartProc sends a
		/// recovery request instead of a start.
		/// </summary>
		private bool			recoveryFlag;	// リカバリー要求フラグ
		private CasinoGameState	state;			// ゲーム状態
		/// <summary>
		/// The states keep their own copy of the game ID and pass it back to the Create methods.
		/// </summary>
		public readonly CasinoGame	gameID;		// ゲームID 

		/// <summary>
		/// Static, so one value serves every manager; it goes out only with the normal start
		/// request.
		/// </summary>
		static private string authKey;
		/// <summary>
		/// Read when the API is built, so it has to be set before the first Control tick of a
		/// connect or recovery state.
		/// </summary>
		static private string msHostName;

		// Public 関数
		public CasinoGameManager( UInt32 uid , bool recovery , uint distKey , uint roomKey , uint weekKey , uint bootID , CasinoGame gameID ) {
			// The recovery state keeps the four keys so it can hand them to
			// CreateCasinoAPIForRecovery on its first tick.
			if( recovery ) {
				state = CasinoRecoveryState.Create( distKey , roomKey , weekKey , bootID , gameID );
			} else {
				state = CasinoConnectState.Create( gameID );
			}
			userID = uid;
			recoveryFlag = recovery;

			this.gameID = gameID;
		}

		// Inspectorから見るために追加
		public CasinoAPI CasinoAPI { get{ return casino;} }
		public static string GetAuthKey() {
			return authKey;
		}

		public static void SetAuthKey( string auth_key ) {
			authKey = auth_key;
		}

		public static void SetMsHostName( string host_name ) {
			msHostName = host_name;
		}

		// 定期処理
		public void Control() {
			// The state runs first so that, on the first tick, the connect state has already built
			// the API before it is pumped. SpCasinoControl returns false whenever no API exists.
			state.Control( this );
			if( !SpCasinoControl() ) {
				// エラー処理

			}
		}

		/// <summary>
		/// The new state's Control does not run now; it runs on the next Control tick.
		/// </summary>
		public void ChangeState( CasinoGameState st ) {
			state = st;
		}

		/// <summary>
		/// All three branches pass the same arguments: the recovery flag is false and the four keys
		/// are zero. An unknown game leaves the API null, so every later tick's pump returns false.
		/// </summary>
		public void CreateCasinoAPI( CasinoGame gameID ) {
			string	sp_hostName		= msHostName;
			// The same hard-coded port is used in both create methods.
			int		sp_hostPort		= 7702;	// リアル用ポート
			int		sp_id			= 0;
			bool	debugFlag		= false;

			if( gameID == CasinoGame.Slot ) {
				casino = new BribeVex.CasinoAPI( debugFlag , sp_hostName , sp_hostPort , userID , sp_id , false , 0 , 0 , 0 , 0 , gameID );
			}
			else if( gameID == CasinoGame.Poker ) { 
				casino = new BribeVex.PokerAPI( debugFlag , sp_hostName , sp_hostPort , userID , sp_id , false , 0 , 0 , 0 , 0 , gameID );
			}
			else if( gameID == CasinoGame.SelnoLix ) {
				casino = new BribeVex.JanQAPI( debugFlag , sp_hostName , sp_hostPort , userID , sp_id , false , 0 , 0 , 0 , 0 , gameID );
			}
			else {
				casino = null ;
			}
		}

		/// <summary>
		/// Same dispatch as CreateCasinoAPI, but it passes true and the stored keys so the API is
		/// built in recovery form.
		/// </summary>
		public void CreateCasinoAPIForRecovery( uint distKey , uint roomKey , uint weekKey , uint bootID , CasinoGame gameID ) {
			string	sp_hostName		= msHostName;
			int		sp_hostPort		= 7702;	// リアル用ポート
			int		sp_id			= 0;
			bool	debugFlag		= false;

			if( gameID == CasinoGame.Slot ) {
				casino = new BribeVex.CasinoAPI( debugFlag , sp_hostName , sp_hostPort , userID , sp_id , true , distKey , roomKey , weekKey , bootID , gameID );
			}
			else if( gameID == CasinoGame.Poker ) { 
				casino = new BribeVex.PokerAPI( debugFlag , sp_hostName , sp_hostPort , userID , sp_id , true , distKey , roomKey , weekKey , bootID , gameID );
			}
			else if( gameID == CasinoGame.SelnoLix ) { 
				casino = new BribeVex.JanQAPI( debugFlag , sp_hostName , sp_hostPort , userID , sp_id , true , distKey , roomKey , weekKey , bootID , gameID );
			}
			else {
				casino = null ;
			}

		}

		/// <summary>
		/// Finish runs before the reference is cleared. A second call does nothing because of the
		/// null check in SpCasinoFinish.
		/// </summary>
		public void DeleteCasinoAPI() {
			SpCasinoFinish();
		}

		private bool SpCasinoControl() {
			if( casino != null ) {
				return casino.Ctrl() ;
			}
			return false ;
		}

		private void SpCasinoFinish() {
			if( casino != null ) {
				casino.Finish() ;
				casino = null ;
			}
		}

		// ---------------------------------------------------------------------------------
		// 全ゲーム共通処理
		// ---------------------------------------------------------------------------------

		// ベット額選択
		public void SetBetRate( int bet ) {
			betRate = bet;
		}

		public int GetBetRate() {
			return betRate;
		}

		// スピホストへの起動処理
		public void RecvStartProc() {

			// The recovery request ends with true and returns early, without building clientInfo
			// or changing state.
			if( recoveryFlag ) {
				// リカバリー 要求
				casino.sendRecovery(	this.userID , 
										casino.GetDistKey() , 
										casino.GetRoomKey() , 
										casino.GetWeekKey() , 
										casino.GetBootID() , 
										true );
				return;
			}

			// スピホストへゲーム起動パラメータを送る
			clientInfo = new ClientInfo(	casino.GetDistKey() , 
											casino.GetRoomKey() , 
											casino.GetWeekKey() , 
											casino.GetBootID() );
			casino.updateClientKeys(	casino.GetDistKey() , 
										casino.GetRoomKey() , 
										casino.GetWeekKey() , 
										casino.GetBootID() );
			// A reconnect sends the same keys with a final false and also returns before the start
			// request, so the state stays as it is.
			if( casino.IsReconnectNow() ) {
				// リコネクト 要求
				casino.sendRecovery(	this.userID , 
				                    	casino.GetDistKey(), 
				                    	casino.GetRoomKey(), 
				                    	casino.GetWeekKey(),
				                    	casino.GetBootID(), 
				                    	false );        
				return;
			}

			// 通常起動 要求
			casino.sendGameParam(	userID , 
									authKey , 
									0 , 
									0 , 
									clientInfo.distKey , 
									clientInfo.roomKey , 
									clientInfo.weekKey , 
									clientInfo.bootID );

			// ベットメニュー状態へ
			ChangeState( CasinoBetMenuState.Create() );
		}

		public void gameProc( int[] data , int nb_data ) {

		}

		public void appControl() {
		}
	}
}
