/*
 * Wraps the SpCasino networking library for a casino slot client. Ctrl, called once per frame,
 * pumps the library, reads one event and one game packet, and drives reconnection and server-down
 * detection. Each incoming game packet is an int array whose first element is a command code;
 * execCommand passes it to a Recv method that stores an immutable sp* record in a field until the
 * caller reads it with GetSp and clears it with DeleteSp. The send methods build outgoing int
 * arrays, and Reconnect re-runs library initialization in recovery mode with the login fields
 * saved by the constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using static SpCasino;
using MJM;
using MJM.Casino;
using static MJM.DeviceInfo;

namespace BribeVex {
	/// <summary>
	/// Holds both connection state and the most recent parsed server responses, so one instance
	/// should live for the whole casino session and have Ctrl called every frame.
	/// </summary>
	public class CasinoAPI {
		// SPワードチェック待ち時間監視用
		//**********************************************************
		// SPワードチェック待ち時間クラスCheckTimeout
		//**********************************************************
		public class CheckTimeout {
			/// <summary>
			/// Created on a room-join event and cleared to null when the START command arrives;
			/// CheckServerDown only polls it while the game phase is waiting for play to begin.
			/// Time.realtimeSinceStartup is Unity's real clock and is not affected by time scaling.
			/// </summary>
			const float TIME_LIMIT = 30.0f;	// SPワード受信最大待ち時間(30秒)
			protected float timer;	// タイマー

			// コンストラクタ
			public CheckTimeout() {
				// 開始時間カウンタ
				timer = Time.realtimeSinceStartup;
			}

			// SPワードチェック待ち時間が上限に達したかチェック
			public bool IsTimeout() {
				// The start time is never reset, so once more than 30 seconds have passed this
				// keeps returning true until a new instance replaces it.
				float work = Time.realtimeSinceStartup;

				// 待ち時間が上限に達した
				if(work - timer > TIME_LIMIT) {
					return true;
				}

				return false;
			}
		}
		// SPワードチェック待ち時間を監視する為の定数および変数
		protected CheckTimeout checkTimeout;

		/// <summary>
		/// Passed again to the library on every Reconnect, so the debug setting given at
		/// construction also applies to retries.
		/// </summary>
		protected bool          debug;
		protected int           mySPID;

		// 通信をやり直す為のフラグと時間経過
		// 外部へ公開しても良い
		// ※ある動かすタイミングになってから再接続するのが難しく、
		//   メニュー画面を毎フレーム動かすようにして
		//   Updateメソッド内で回すようにしました
		protected bool          retryFlag;	// 再接続実行中フラグ
		protected float         retrytimer;
		/// <summary>
		/// Set by Reconnect; ReconnectCtrl compares the current time with it to decide when to
		/// start a new retry.
		/// </summary>
		protected float         retryStart;

		// 再接続に必要な情報バックアップ用
		protected string        msName;
		/// <summary>
		/// These fields mirror the constructor arguments so Reconnect can call spwInit again
		/// without the caller; updateClientKeys refreshes the four key fields between retries.
		/// </summary>
		protected int           msPort;
		protected int           fileID;
		protected uint          userID;
		protected uint          distKey;
		protected uint          roomKey;
		protected uint          weekKey;
		protected uint          bootID;

		/// <summary>
		/// Set by CheckServerDown and stays true across frames until a caller runs ClrGsDown.
		/// </summary>
		protected bool          isGsDown;
		protected CasinoGame		gameID;
		/// <summary>
		/// True when the instance was built for recovery. While it is set, the result parsers
		/// accept a packet whatever its request key, and the first accepted result clears it.
		/// </summary>
		protected bool 					isRecovery;
		/// <summary>
		/// Holds the key of the last bet, double-up select or collect request, which the result
		/// parsers compare with the key echoed in each response.
		/// </summary>
		protected int						requestKey;
		protected System.Random rand;
		protected bool					getAddrInfoError;

		/// <summary>
		/// Snapshot of the status bar's network state; CheckNetStat compares it with the live value
		/// each frame, so only changes trigger logging and reconnection.
		/// </summary>
		protected NetStat NetStatus;

		// 受信したSP情報
		protected spReelConfig      sp_ReelConfig;
		/// <summary>
		/// Each sp_ field stays null until its packet is parsed and returns to null after the
		/// matching DeleteSp call; a newer packet of the same kind replaces the old record.
		/// </summary>
		protected spBetConfig       sp_BetConfig;
		protected spDoubleUPOdds    sp_DoubleUPOdds;
		protected spSessionData     sp_SessionData;
		protected spGameResult      sp_GameResult;
		protected spDoubleUpDealer  sp_DoubleUpDealer;
		protected spDoubleUpResult  sp_DoubleUpResult;
		protected spCollectResult   sp_CollectResult;
		protected spRecoveryMode    sp_RecoveryMode;
		protected spNoticeClose     sp_NoticeClose;
		protected spLogout          sp_Logout;
		protected spFinishGame      sp_FinishGame;
		protected spDistDown        sp_DistDown;

		/// <summary>
		/// Initializes the library once and throws ApplicationException if it does not return
		/// SPW_OK, so an instance that exists always started its connection.
		/// </summary>
		public CasinoAPI(
			bool        debug_,
			string      ms_name,
			int         port,
			uint        user_id,
			int         id,
			bool        recovery,
			uint	      dist_key,
			uint	      room_key,
			uint	      week_key,
			uint	      boot_id,
			CasinoGame  game_id
		)
		{
			debug = debug_;

			Global.GlobalSequenceRecorder.write("CasinoAPI()");

			// シーケンス情報を共有している場合は、既に値が格納されている。
			// その為、その値を使うようにして下さい。
			// これは、複数のインスタンスが、コンストラクタに渡された値を元にシーケンス番号を決めていると、
			// 例えば、アプリ側で２つインスタンスを作った時、どちらもシーケンス番号１になってしまい、
			// ログが混合してしまいます。
			id = SpAPI.get_arg_no();

			// Taken before the first Ctrl so that CheckNetStat does not treat the starting state
			// as a change and reconnect at once.
			NetStatus = Global.StatusBar.net_status;

			// ネット再接続チェックフラグ初期化
			retryFlag = false;

			// 再接続に必要な情報バックアップ
			msName = ms_name;
			msPort = port;
			fileID = id;
			userID = user_id;
			distKey = dist_key;
			roomKey = room_key;
			weekKey = week_key;
			bootID = boot_id;
			gameID = game_id;

			isGsDown = false;
			isRecovery = recovery;
			rand = new System.Random();

			// The local id passed here is the shared sequence number read above, not the caller's
			// argument.
			SpCasino.SPW_RV rv = SpCasino.spwInit(
				ms_name,
				port,
				user_id,
				id,
				debug_,
				recovery,
				dist_key,
				room_key,
				week_key,
				boot_id,
				game_id
			);

			if(rv != SpCasino.SPW_RV.SPW_OK) {
				throw new ApplicationException("Sphingoライブラリの初期化に失敗しました。");
			}
		}

		public bool IsGetAddrInfoError() {
			return getAddrInfoError;
		}

		// Sphingoライブラリの更新処理 要：毎フレーム呼び出し
		public bool Ctrl() {
			// The library is pumped first so that the polls below see data received in this frame.
			SpCasino.SPW_STAT stat = SpCasino.spwCtrl();

			// イベントポーリング
			eventPolling();
			// ゲームポーリング
			gamePolling();
			// ネットのステータスが変わっていれば対応する
			CheckNetStat();
			// 再接続コントロール
			ReconnectCtrl();

			// サーバーダウンチェック
			CheckServerDown();


			// The polls and checks above still run in the frame where the library reports
			// SPW_FINISH; only the return value tells the caller to stop.
			if(stat == SpCasino.SPW_STAT.SPW_FINISH) {
				return false;
			}

			// まだ実行中(終了していない)
			return true;
		}

		// Sphingoライブラリの終了処理
		public void Finish() {
			// Ends the library session; Ctrl should not be called again afterwards unless a new
			// instance is created.
			SpCasino.spwExit();
		}

		// 強制的に再接続する為の関数
		protected void Reconnect() {
			// 通信が切れたので再接続シーケンスを開始
			retryFlag = true;
			// Restarting the timestamp on every call means each retry gets a full ten seconds
			// before ReconnectCtrl starts another.
			retryStart = Time.realtimeSinceStartup;

			// The same saved arguments as the constructor's, except that recovery is always true,
			// so the server is asked to resume the session rather than start a new one.
			SpCasino.SPW_RV rv = SpCasino.spwInit(
				msName,
				msPort,
				userID,
				fileID,
				debug,
				true,
				distKey,
				roomKey,
				weekKey,
				bootID,
				gameID
			);
		}

		// 再接続のステップコントローラー メニューを動かす都度更新する為にメニューからcallしています
		protected void ReconnectCtrl() {
			// 再接続処理中
			if(retryFlag) {
				// Retry interval. For example, with retryStart at 100.0 s, a frame at 110.5 s
				// gives diff 10.5, so Reconnect runs again and retryStart becomes 110.5.
				float RetryTimeout = 10.0f;
				// Computed before the timeout check, so a Reconnect in this frame does not change
				// the diff already taken.
				float diff = Time.realtimeSinceStartup - retryStart;

				// タイムアウトしたら再接続をやり直す
				if(diff > RetryTimeout) {
					Reconnect();
				}

				// GetSpRecoveryMode is virtual, so a subclass that stores recovery data elsewhere
				// still ends the retry through this check.
				CasinoAPI.spRecoveryMode rec = GetSpRecoveryMode();

				// リカバリパケットを受け取っていたら終わり
				JanQAPI selnolix_api = GlobalSceneManager.GetJanQAPI();
				// The SelnoLix API may be missing from the scene manager, and in that case only
				// casino recovery data can end the retry.
				JanQAPI.spRecoverySelnoLix janqdata = selnolix_api != null ? selnolix_api.GetSpRecoverySelnoLix(): null;

				// Recovery data from either the casino link or the SelnoLix link ends the retry. The
				// casino recovery record is dropped here, so it is gone once this frame ends.
				if(rec != null || janqdata != null)	{
					DeleteSpRecoveryMode();
					retryFlag = false;
				}
			}
		}
		// 現在の再接続処理中チェック
		public bool IsReconnectNow() {
			return retryFlag;
		}

		/// <summary>
		/// Returns true only while the library reports the PLAYGAME_WAIT phase; CheckServerDown
		/// uses it to limit the start timeout to that phase.
		/// </summary>
		public bool IsWaitStart() {
			// ゲームフェイズをチェック
			SpCasino.SPW_GAME_PHASE gameMode = (SpCasino.SPW_GAME_PHASE)SpCasino.spwGetGamePhase();

			// SPW_GAME_PHASE_PLAYGAME_WAIT以外
			if(gameMode != SpCasino.SPW_GAME_PHASE.GAME_PHASE_PLAYGAME_WAIT) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Changes only the saved values used by later Reconnect calls; the current connection and
		/// the library's own keys, which the GetXxxKey methods read, are left as they are.
		/// </summary>
		public void updateClientKeys(uint dist_key, uint room_key, uint week_key, uint boot_id) {
			distKey = dist_key;
			roomKey = room_key;
			weekKey = week_key;
			bootID = boot_id;
		}

		/// <summary>
		/// A change to any state other than NotReachable starts a reconnect; a change to
		/// NotReachable is only logged and stored.
		/// </summary>
		protected void CheckNetStat() {
			NetStat nstat = Global.StatusBar.net_status;

			// ネットのステータスが変わっていれば対応する
			if(NetStatus != nstat) {
				String str = "NetStatus:"+NetStatus+" -> "+nstat;
				SpAPI.swrDebugPrint(str);
				PlayLog.AppendLine("NetStatus", str);
				NetStatus = nstat;

				// ネットが復旧したら再接続を試みる
				if(nstat != NetStat.NotReachable) {
					// Reconnect resets retryStart, so a fast series of network changes keeps
					// restarting the retry sequence.
					Reconnect();
				}
			}
		}

		// ライブラリからイベント情報を受け取る
		protected void eventPolling() {
			// Fresh buffer of 2048 ints each frame; data[0] is the event code and data[1] carries
			// the player SP ID for abort and leave events.
			int[] data = new int[1024*2];

			// Sphingoライブラリのイベント受信
			SpCasino.SPW_RV rv = SpCasino.spwGetEventData(data);
			// SPW_ERR means no event is available in this frame, so the switch must not read the
			// buffer.
			if(rv == SpCasino.SPW_RV.SPW_ERR) {
				return;
			}

			// Only room join and a leave or abort of this client's own SP ID do any work; the
			// other listed events, and any event not listed, fall through with nothing done.
			switch((SpDef)data[0]) {
			case SpDef.SPE_EVT_JOIN_LOBBY:
			case SpDef.SPE_EVT_LEAVE_LOBBY:
				break;

			case SpDef.SPE_EVT_JOIN_ROOM:
				// Starts the 30-second wait for the server's START command, which is checked in
				// CheckServerDown.
				checkTimeout = new CheckTimeout();

				break;

			case SpDef.SPE_EVT_ABORT:
			case SpDef.SPE_EVT_LEAVE_ROOM:
				// Leave and abort events may concern other players in the room; the ID is compared
				// with the one saved by updateSPID when START arrived.
				int id = data[1];

				// mySPID is 0 until START has been received, so before then only an event carrying
				// ID 0 matches.
				if(id == mySPID) {
					PlayLog.AppendLine("DISCONNECT", "000::LEAVE EVENT");
					// リトライ開始時にログを出しておく
					PlayLog.Flush();

					// GSからの送信パケットを吸っておく
					while(SpCasino.spwGetGameData(data, false) > 0) {
					}

					// Runs after the pending game packets have been read and discarded in the loop
					// above, so stale packets from the old connection are not parsed after the
					// retry.
					Reconnect();
				}
				break;

			case SpDef.SPE_EVT_CHG_ATTR_ROOM:
			case SpDef.SPE_EVT_CHG_ATTR_USER:
			case SpDef.SPE_EVT_CHG_PROP_LOBBY:
			case SpDef.SPE_EVT_CHG_PROP_ROOM:
			case SpDef.SPE_EVT_CHG_PROP_USER:
			case SpDef.SPE_EVT_GAME_AUTO_START:
				break;
			}

		}

		// ライブラリからゲーム関連情報を受け取る
		public virtual void gamePolling() {
			// Reads at most one game packet per frame, so a burst of packets is spread over
			// several Ctrl calls.
			int[] data = new int[1024*2];

			// Sphingoライブラリのゲームデータ受信
			int nb_data = SpCasino.spwGetGameData(data, true);
			// nb_data is the count the library returns; zero or less means nothing arrived, and
			// the buffer is left unparsed.
			if(nb_data > 0) {
				execCommand(data, nb_data);
			}
		}

		/// <summary>
		/// Dispatches on data[0] and returns true when the command is one of those listed, false
		/// otherwise; the Recv parsers read the 2048-int buffer by fixed offsets.
		/// </summary>
		public virtual bool execCommand(int[] data, int nb_data) {
			SpCasino.casinoCmd cmd = (SpCasino.casinoCmd)data[0];

			// 起動通知受信
			if(cmd == SpCasino.casinoCmd.START) {
				// The SP ID is saved before the scene manager is told of START, so leave events
				// that follow can be matched against it.
				updateSPID();
				GlobalSceneManager.RecvStartProc();

				// チェック待ち時間を初期化
				checkTimeout = null;

				return true;
			}

			// 生存問い合わせIDチェック
			if(cmd == SpCasino.casinoCmd.PING) {
				// PING is a keep-alive; it is accepted with no other action.
				return true;
			}

			// カジノメニュー情報受信
			if(cmd == SpCasino.casinoCmd.CNF_MENU) {
				// カジノメニュー情報読み込み
				RecvConfigMenu(data, nb_data);
				return true;
			}

			// リール情報受信
			if(cmd == SpCasino.casinoCmd.CNF_REEL) {
				// 回転リール情報読み込み
				RecvConfigReel(data, nb_data);
				return true;
			}

			// オッズ情報受信
			if(cmd == SpCasino.casinoCmd.CNF_ODDS) {
				// ダブルアップオッズ役情報読み込み
				RecvConfigOdds(data, nb_data);
				return true;
			}

			// セッションデータ受信
			if(cmd == SpCasino.casinoCmd.CNF_SESSION) {
				// セッションデータ読み込み
				RecvConfigSession(data, nb_data);
				return true;
			}

			// ゲーム実行結果受信
			if(cmd == SpCasino.casinoCmd.GAME_RESULT) {
				// ゲーム実行結果読み込み
				RecvGameResult(data, nb_data);
				return true;
			}

			// ダブルアップディーラー情報受信
			if(cmd == SpCasino.casinoCmd.DUP_DEALER) {
				// ダブルアップディーラー情報読み込み
				RecvDoubleUpDealer(data, nb_data);
				return true;
			}

			// ダブルアップ実行結果受信
			if(cmd == SpCasino.casinoCmd.DUP_RESULT) {
				// ダブルアップ実行結果読み込み
				RecvDoubleUpResult(data, nb_data);
				return true;
			}

			// 獲得メダル確定結果受信
			if(cmd == SpCasino.casinoCmd.COLLECT_RSLT) {
				// 獲得メダル確定結果読み込み
				RecvCollectWin(data, nb_data);
				return true;
			}

			// リカバリーモード受信
			if(cmd == SpCasino.casinoCmd.RECOVERY_MODE) {
				// リカバリー情報読み込み
				RecvRecoveryMode(data, nb_data);
				return true;
			}

			// カジノ閉鎖告知受信
			if(cmd == SpCasino.casinoCmd.NOTICE_CLOSE) {
				// カジノ閉鎖告知読み込み
				RecvNoticeClose(data, nb_data);
				return true;
			}

			// ログアウトコマンド受信
			if(cmd == SpCasino.casinoCmd.LOGOUT) {
				// ログアウトコマンド読み込み
				RecvLogout(data, nb_data);
				return true;
			}

			// ゲーム終了コマンド受信
			if(cmd == SpCasino.casinoCmd.FINISH_GAME) {
				// ゲーム終了コマンド読み込み
				RecvFinishGame(data, nb_data);
				return true;
			}

			// ディストダウン通知受信
			if(cmd == SpCasino.casinoCmd.DIST_DOWN) {
				// ディストダウン通知読み込み
				RecvDistDown(data, nb_data);
				return true;
			}
			// Reached for any command code not handled above.
			return false;
		}

		// サーバーからの応答待ち処理
		protected void CheckServerDown() {
			// 開始リクエスト待ち受信
			if(IsWaitStart()) {
				// タイムアウトチェック開始
				if(checkTimeout != null) {
					// checkTimeout is null before a room join and after START, so the server-down
					// flag can only be set between those two events.
					if(checkTimeout.IsTimeout()) {
						// Only set here; nothing in this class clears it except ClrGsDown.
						isGsDown = true;
					}
				}
			}
		}

		/// <summary>
		/// Reports the sticky flag set by CheckServerDown when START did not come within 30 seconds
		/// of joining.
		/// </summary>
		public bool IsGsDown() {
			return isGsDown;
		}

		/// <summary>
		/// Lets the caller acknowledge a server-down report; a later timeout on the same
		/// CheckTimeout sets the flag again on the next frame.
		/// </summary>
		public void ClrGsDown() {
			isGsDown = false;
		}

		// テスト開始要求送信
		public virtual void sendGameParam(uint userID, string authKey, uint gameMode, uint gameRule, uint distKey, uint roomKey, uint weekKey, uint bootID) {
			// 19 ints: the command, a request key of 0, seven numeric fields, then ten ints that
			// each carry four key characters. The send size is 19 × 4 = 76 bytes.
			int[] data = new int[4+10+1+1+1+1+1];

			data[ 0] = (int)SpCasino.casinoCmd.GAME_PARAM;	// コマンド
			// This request always sends key 0 and does not change the stored requestKey.
			data[ 1] = 0;	// requestKey
			data[ 2] = (int)userID;
			data[ 3] = (int)gameMode;
			data[ 4] = (int)gameRule;
			data[ 5] = (int)distKey;
			data[ 6] = (int)roomKey;
			data[ 7] = (int)weekKey;
			data[ 8] = (int)bootID;

			// 認証キーを4文字ごとにint配列に格納
			int authkeyIndex = 0;
			// Reads exactly 40 characters, four per int, so authKey must have at least 40
			// characters or the indexer throws; any characters past the fortieth are not sent.
			for(int i = 0;i < 10; ++i) {
				data[9 + i] = (int)pack4(
						authKey[authkeyIndex++],
						authKey[authkeyIndex++],
						authKey[authkeyIndex++],
						authKey[authkeyIndex++]);
			}

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, data.Length*4, true);
		}

		// 4byteのパック処理
		protected virtual uint pack4(char a, char b, char c, char d) {
			// Places the first character in the high byte and keeps only the low 8 bits of each
			// character. For example, 'A','B','C','D' give 0x41424344.
			uint e = (((uint)a <<24) & (0xffu<<24))
			| (((uint)b <<16) & (0xffu<<16))
			| (((uint)c <<8)  & (0xffu<<8))
			| (((uint)d <<0)  & (0xffu<<0));
			return e;
		}
																						
		/// <summary>
		/// These four getters ask the library for its current values; they do not return the copies
		/// saved for Reconnect.
		/// </summary>
		public uint GetDistKey() {
			return SpCasino.spwGetDistKey();
		}

		public uint GetRoomKey() {
			return SpCasino.spwGetRoomKey();
		}

		public uint GetWeekKey() {
			return SpCasino.spwGetWeekKey();
		}

		public uint GetBootID() {
			return SpCasino.spwGetBootID();
		}

		protected void updateSPID() {
			// Sphingoの関数呼び出し
			int id = (int)SpCasino.spwGetSPID();
			// Read from the library when START arrives, so it reflects the ID given to this
			// connection.
			mySPID = id;
		}

		// SP情報取得関数

		// リール情報呼び出し
		public spReelConfig GetSpRellConfig() {
			// Each GetSp getter returns the stored record or null if that packet has not arrived
			// or was deleted; reading does not clear it.
			return sp_ReelConfig;
		}

		// BET情報呼び出し
		public virtual spBetConfig GetSpBetConfig() {
			return sp_BetConfig;
		}

		// ダブルアップ配当情報呼び出し
			public spDoubleUPOdds GetSpDoubleUPOdds() {
			return sp_DoubleUPOdds;
		}

		// 基準データ呼び出し
		public virtual spSessionData GetSpSessionData() {
			return sp_SessionData;
		}

		// 回転結果呼び出し
		public  virtual spGameResult GetSpGameResult() {
			return sp_GameResult;
		}

		// ダブルアップディーラー情報呼び出し
		public spDoubleUpDealer GetSpDoubleUpDealer() {
			return sp_DoubleUpDealer;
		}

		// ダブルアップ結果呼び出し
		public spDoubleUpResult GetSpDoubleUpResult() {
			return sp_DoubleUpResult;
		}

		// 獲得メダル確定結果呼び出し
		public spCollectResult GetSpCollectResult() {
			return sp_CollectResult;
		}

		// リカバリ情報呼び出し
		public virtual spRecoveryMode GetSpRecoveryMode() {
			return sp_RecoveryMode;
		}

		// カジノ閉鎖告知呼び出し
		public virtual spNoticeClose GetSpNoticeClose() {
			return sp_NoticeClose;
		}

		// ログアウト要求呼び出し
		public virtual spLogout GetSpLogout() {
			return sp_Logout;
		}
		
		public virtual spFinishGame GetSpFinishGame() {
			return sp_FinishGame;
		}

		public virtual spDistDown GetSpDistDown() {
			return sp_DistDown;
		}

		// SP情報破棄関数
		public void DeleteSpRellConfig() {
			// Each DeleteSp method only sets its field to null; the record object already returned
			// to a caller is not changed.
			sp_ReelConfig = null;
		}
																		
		public virtual void DeleteSpBetConfig() {
			sp_BetConfig = null;
		}

		public void DeleteSpDoubleUPOdds() {
			sp_DoubleUPOdds = null;
		}

		public virtual void DeleteSpSessionData() {
			sp_SessionData = null;
		}

		public void DeleteSpGameResult() {
			sp_GameResult = null;
		}

		public void DeleteSpDoubleUpDealer() {
			sp_DoubleUpDealer = null;
		}

		public void DeleteSpDoubleUpResult() {
			sp_DoubleUpResult = null;
		}

		public void DeleteSpCollectResult() {
			sp_CollectResult = null;
		}

		public void DeleteSpRecoveryMode() {
			sp_RecoveryMode = null;
		}

		public virtual void DeleteSpNoticeClose() {
			sp_NoticeClose = null;
		}

		public virtual void DeleteSpLogout() {
			sp_Logout = null;
		}
		
		public virtual void DeleteSpFinishGame() {
			sp_FinishGame = null;
		}

		public virtual void DeleteSpDistDown() {
			sp_DistDown = null;
		}

		public virtual void DeleteAllSpResponseOnExitCasino() {
			// カジノから退場する場合は各レスポンスを削除する
			DeleteSpRellConfig();		// SP_CNF_REEL
			// The virtual Delete methods are called through virtual dispatch, so overrides in
			// subclasses also run when leaving the casino.
			DeleteSpBetConfig();		// SP_CNF_MENU
			DeleteSpDoubleUPOdds();		// SP_CNF_ODDS
			DeleteSpSessionData();		// SP_CNF_SESSION
			DeleteSpGameResult();		// SP_GAME_RESULT
			DeleteSpDoubleUpDealer();	// SP_DUP_DEALER
			DeleteSpDoubleUpResult();	// SP_DUP_RESULT
			DeleteSpCollectResult();	// SP_COLLECT_RSLT
			DeleteSpRecoveryMode();		// SP_RECOVERY_MODE
			DeleteSpNoticeClose();		// SP_NOTICE_CLOSE
			DeleteSpLogout();			// SP_LOGOUT
			DeleteSpFinishGame();		// SP_FINISH_GAME
			DeleteSpDistDown();			// SP_DIST_DOWN
		}

		/// <summary>
		/// System.Random.Next returns a value from 0 up to but not including int.MaxValue, so keys
		/// are never negative; two requests can still get the same key by chance.
		/// </summary>
		protected int makeRequestKey() {
			return rand.Next();
		}

		/// <summary>
		/// Returns the last stored key, which is 0 until a bet, double-up select or collect request
		/// is sent.
		/// </summary>
		protected int getRequestKey() {
			return requestKey;
		}

		/// <summary>
		/// Checked by each result parser before it compares request keys.
		/// </summary>
		protected bool IsRecovery() {
			return isRecovery;
		}

		/// <summary>
		/// Called by a result parser after it accepts a packet, so recovery mode lets through only
		/// the first result of each kind.
		/// </summary>
		protected void ClrRecovery() {
			isRecovery = false;
		}




		// BETレート選択送信
		public virtual void sendSelectBetRate(int idx, int betRate) {
			// 4 ints, 16 bytes. The random key is not stored, so responses to this request are not
			// checked against it.
			int[] data = new int[4];

			data[0] = (int)SpCasino.casinoCmd.SELECT_BET;
			data[1] = makeRequestKey();	// requestKey
			data[2] = idx;
			data[3] = betRate;

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, data.Length*4, true);
		}

		// bet送信
		public void sendActionBet(int bet) {
			// ゲームの実行結果は再送信されてくるので削除しておく(再送信時に来なかったら削除できないので、送信時に実施)
			int[] data = new int[3];
			// A new key makes any late result for an earlier request fail the key check in the
			// parsers.
			requestKey = makeRequestKey();

			data[0] = (int)SpCasino.casinoCmd.ACT_BET;
			data[1] = requestKey;	// requestKey
			data[2] = bet;

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, data.Length*4, true);

			// The stale records are cleared after the send, so a caller polling GetSp sees null
			// until the new results arrive.
			DeleteSpGameResult();
			DeleteSpDoubleUpResult();
			DeleteSpCollectResult();
		}

		// ダブルアップ選択送信
		public virtual void sendSelectDoubleUP(int idx) {
			int[] data = new int[3];
			// The stored key is replaced, so a late result of the previous bet is dropped from now
			// on.
			requestKey = makeRequestKey();

			data[0] = (int)SpCasino.casinoCmd.ACT_SELECT;
			data[1] = requestKey;	// requestKey
			data[2] = idx;

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, data.Length*4, true);

			// Clears the dealer record at once, so a non-null dealer record after this point
			// belongs to a later packet.
			DeleteSpDoubleUpDealer();
		}

		// 獲得メダル確定送信
		public void sendCollectWin() {
			int[] data = new int[2];
			// Stores the key so that RecvCollectWin accepts only the matching confirmation.
			requestKey = makeRequestKey();

			data[0] = (int)SpCasino.casinoCmd.ACT_COLLECT;
			data[1] = requestKey;

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, data.Length*4, true);
		}

		// 退場要求送信
		public virtual void sendEndGame() {
			int[] data = new int[2];

			data[0] = (int)SpCasino.casinoCmd.END_GAME;
			// The key is sent but not stored, so requestKey keeps the last bet, select or collect
			// value.
			data[1] = makeRequestKey();

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, data.Length*4, true);
		}

		// リカバリ要求送信
		public virtual void sendRecovery(uint userID, uint distKey, uint roomKey, uint weekKey, uint bootID, bool delete) {
			// 7 ints, 28 bytes: command, unstored random key, then user ID and the four client
			// keys taken from the arguments, not from the saved fields.
			int[] data = new int[7];

			data[0] = (int)SpCasino.casinoCmd.RECOVERY;
			data[1] = makeRequestKey();
			data[2] = (int)userID;
			data[3] = (int)distKey;
			data[4] = (int)roomKey;
			data[5] = (int)weekKey;
			data[6] = (int)bootID;

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, data.Length*4, true);

			// カジノから退場する場合は、コネクションを切る前にレスポンスを削除しておく
			if(delete) {
				// Clearing here, after the send, means no stale response records stay behind when
				// the connection is later closed.
				DeleteAllSpResponseOnExitCasino();
			}
		}

		// デバッグ要求送信
		public virtual void sendDebugCommand(SpCasino.casinoDbgCmd dbgCmd, List<int> param) {
			// Layout: command, key, debug command, parameter count, then the parameters. For
			// example, two parameters give 6 ints and 24 bytes; a null list throws before anything
			// is sent.
			int nb_data = 4+param.Count;
			int[] data = new int[nb_data];

			data[0] = (int)SpCasino.casinoCmd.DBG_CMD;
			data[1] = makeRequestKey();
			data[2] = (int)dbgCmd;
			// The count is sent so the receiver can find where the variable-length part ends.
			data[3] = param.Count;

			int idx = 4;
			foreach(int prm in param) {
				data[idx++] = prm;
			}

			// Sphingoライブラリのゲームデータ送信
			SpCasino.spwSendGameData(data, nb_data*4, true);
		}

		// カジノメニュー情報受信
		protected virtual void RecvConfigMenu(int[] data, int nb_data) {
			// data[2] is the number of (border level, bet) pairs that start at index 3.
			int nb_bet = data[2];

			// The bound uses the buffer length rather than nb_data. With the 2048-int buffer, at
			// most (2048 − 3) / 2 = 1022 pairs are accepted; a negative or larger count leaves the
			// previous record in place.
			if(nb_bet < 0 || nb_bet > (data.Length - 3) / 2) {
				return;
			}

			int i = 3;
			// For example, nb_bet = 3 reads indices 3 to 8 and stops at end = 9.
			int end = i + nb_bet*2;

			List<spBetUnit> bet_table = new List<spBetUnit>();
			for(i=3 ; i<end ; i+=2) {
				spBetUnit bet_level = new spBetUnit(data[i+0], data[i+1]);
				bet_table.Add(bet_level);
			}

			sp_BetConfig = new spBetConfig(bet_table);
		}

		// リール情報受信
		protected void RecvConfigReel(int[] data, int nb_data) {
			// Every reel holds exactly 32 ints; each int packs a symbol in its upper 16 bits and a
			// weight in its lower 16 bits.
			int nb_rell_unit = 32;
			int nb_normal = data[2];
			int nb_freespin = data[3];
			int nb_dblup = data[4];
			int i=5;

			// The long cast keeps the sum from overflowing. For example, counts 3, 3 and 1 need 7
			// × 32 = 224 ints, starting at index 5 and ending before index 229. When the check
			// fails, the previous reel record is kept.
			if(nb_normal < 0 || nb_freespin < 0 || nb_dblup < 0 ||
				((long)nb_normal + nb_freespin + nb_dblup) * nb_rell_unit > data.Length - i) {
				return;
			}

			List<spReel> r_main = new List<spReel>();
			for(int cnt=0 ; cnt<nb_normal ; cnt++) {
				List<spPanel> p_main = new List<spPanel>();
				for(int z = 0 ;z < nb_rell_unit ; ++z ) {
					int tmp = data[i];
					// The three loops share the running index i, so reel sets must appear in the
					// order main, free spin, double-up.
					spPanel p1 = new spPanel(this.getSymbol(tmp), this.getWeight(tmp));
					p_main.Add(p1);

					++i;
				}

				spReel rr1 = new spReel(p_main);
				r_main.Add(rr1);
			}

			List<spReel> r_free = new List<spReel>();
			for(int cnt=0 ; cnt<nb_freespin ; cnt++) {
				List<spPanel> p_free = new List<spPanel>();
				for(int z = 0 ;z < nb_rell_unit ; ++z ) {
					int tmp = data[i];
					spPanel p1 = new spPanel(this.getSymbol(tmp), this.getWeight(tmp));
					p_free.Add(p1);

					++i;
				}

				spReel rr2 = new spReel(p_free);
				r_free.Add(rr2);
			}

			List<spReel> r_dblup = new List<spReel>();
			for(int cnt=0 ; cnt<nb_dblup ; cnt++) {
				List<spPanel> p_dusup = new List<spPanel>();
				for(int z = 0 ;z < nb_rell_unit ; ++z ) {
					int tmp = data[i];
					spPanel p1 = new spPanel(this.getSymbol(tmp), this.getWeight(tmp));
					p_dusup.Add(p1);

					++i;
				}

				spReel rr3 = new spReel(p_dusup);
				r_dblup.Add(rr3);
			}
			// The record copies the lists, so it does not share them with this method.
			sp_ReelConfig = new spReelConfig(r_main, r_free, r_dblup);
		}

		// リール情報を解析する処理(上位16bitがシンボル)
		protected SlotSymbol getSymbol(int val) {
			// The mask and shift isolate bits 16 to 31. For example, 0x00030064 gives 3, which is
			// SYMBOL_7RED.
			return (SlotSymbol)((0xffff0000&val)>>16);
		}

		// リール情報を解析する処理(下位16bitが重み)
		protected int getWeight(int val) {
			// For the same value 0x00030064 this gives 0x64, a weight of 100.
			return (0xffff&val);
		}

		// ダブルアップオッズ情報受信
		protected virtual void RecvConfigOdds(int[] data, int nb_data) {
			// data[2] is the number of (combo, odds) pairs that start at index 3.
			int nb_zone = data[2];

			int i = 3;

			// Same bound as in RecvConfigMenu: the pairs must fit in the buffer after index 3,
			// otherwise the previous odds record is kept.
			if(nb_zone < 0 || nb_zone > (data.Length - i) / 2) {
				return;
			}

			List<SlotOddsSP> odds_tmp = new List<SlotOddsSP>();
			for(int j=0 ; j<nb_zone ; j++) {
				// C# evaluates arguments left to right, so the first int of each pair becomes the
				// combo and the second the odds.
				SlotOddsSP odds = new SlotOddsSP(data[i++], data[i++]);
				odds_tmp.Add(odds);
			}

			sp_DoubleUPOdds = new spDoubleUPOdds(odds_tmp);
		}

		// セッション情報受信
		protected virtual void RecvConfigSession(int[] data, int nb_data) {
			// Fixed layout with no request-key check, so a session packet is accepted at any time,
			// even during recovery.
			int open = data[2];
			int gold = data[3];
			int mjchip = data[4];
			int cchip = data[5];
			int level = data[6];
			int win = data[7];
			int winLimit = data[8];
			int doubleupLimit = data[9];

			// data[ 2] open
			// data[ 3] gold
			// data[ 4] mjchip
			// data[ 5] cchip
			// data[ 6] level
			// data[ 7] win
			// data[ 8] winLimit
			// data[ 9] doubleupLimit
			sp_SessionData = new spSessionData(open == 1, gold, mjchip, cchip, level, win, winLimit, doubleupLimit);
		}

		// ゲーム結果受信
		protected void RecvGameResult(int[] data, int nb_data) {
			// Header of 17 ints, then 9 stop positions, 9 symbols, nb_line line entries and
			// nb_symbol position entries, in that order.
			int requestKey = data[1];
			int gold = data[2];		// 所持ゴールド
			int mjchip = data[3];		// 麻雀チップ
			int cchip = data[4];		// カジノチップ
			int level = data[5];		// ボーダーレベル
			int orig_win = data[6];	// オリジナル獲得メダル
			int total_win = data[7];// 獲得メダル
			int win = data[8];		// 実際に増加する獲得メダル
			int nb_line = data[9];	// ライン数
			int nb_symbol = data[10];	// シンボル位置数
			int next_mode = data[11];	// 次のゲームモード
			int nb_free = data[12];	// FREE数
			int next_win = data[13];	// 次ゲーム当初獲得メダル
			int jackpot = data[14];	// JACKPOT
			int chance = data[15];	// CZ/楽メダル
			int mix = data[16];	// レート継続フラグ
			int i = 17;

			// For example, nb_line = 2 and nb_symbol = 3 need 17 + 18 + 5 = 40 ints; the long cast
			// keeps large counts from overflowing.
			if(nb_line < 0 || nb_symbol < 0 ||
				(long)i + 9 + 9 + nb_line + nb_symbol > data.Length) {
				return;
			}

			// Outside recovery, a result whose key differs from the last bet or select key is
			// dropped and the old record stays.
			if(!IsRecovery() && requestKey != getRequestKey()) {
				return;
			}

			// Only reached after both checks pass, so a rejected packet does not end recovery
			// mode.
			ClrRecovery();

			List<int> stop = new List<int>();
			// The loops share i, which moves from 17 to 26 here and then to 35 after the symbols.
			for(int j=0 ; j<9 ; j++, i++) {
				stop.Add(data[i]);
			}

			List<SlotSymbol> symbols = new List<SlotSymbol>();
			for(int j=0 ; j<9 ; j++, i++) {
				symbols.Add((SlotSymbol)data[i]);
			}

			List<int> lines = new List<int>();
			for(int j=0 ; j<nb_line ; j++, i++) {
				lines.Add(data[i]);
			}

			List<int> positions = new List<int>();
			for(int j=0 ; j<nb_symbol ; j++, i++) {
				positions.Add(data[i]);
			}

			// data[  1] requestKey
			// data[  2] gold
			// data[  3] mjchip
			// data[  4] cchip
			// data[  5] level
			// data[  6] orig_win
			// data[  7] total_win
			// data[  8] win
			// data[  9] nb_line
			// data[ 10] nb_symbol
			// data[ 11] next_mode
			// data[ 12] nb_free
			// data[ 13] next_win
			// data[ 14] jackpot
			// data[ 15] chance
			// data[ 16] mix

			sp_GameResult = new spGameResult(gold, mjchip, cchip, level, orig_win, total_win, win, (SlotMode)next_mode, nb_free, next_win, jackpot == 1, (ChanceZoneLevel)chance, mix == 1, stop, symbols, lines, positions);
		}

		// ダブルアップディーラー受信
		protected void RecvDoubleUpDealer(int[] data, int nb_data) {
			// Fields come at fixed indexes 1 to 12; chance is read from index 12 even though it is
			// listed next to the account fields.
			int requestKey = data[1];
			int gold = data[2];		// 所持ゴールド
			int mjchip = data[3];		// 麻雀チップ
			int cchip = data[4];		// カジノチップ
			int level = data[5];		// ボーダーレベル
			int chance = data[12];		// CZ/楽メダル
			int dealer_idx = data[6];	// ディーラーの表示位置
			int dealer_sym = data[7];	// ディーラーのシンボル
			int dup_count = data[8];	// ダブルアップ回数
			int win = data[9];		// 獲得メダル
			int next_win = data[10];	// 次回ゲーム当初の獲得メダル
			int orig_win = data[11];	// オリジナル獲得メダル

			// Same key rule as the game result: dropped unless in recovery or matching the last
			// stored request key.
			if(!IsRecovery() && requestKey != getRequestKey()) {
				return;
			}

			ClrRecovery();

			sp_DoubleUpDealer = new spDoubleUpDealer(gold, mjchip, cchip, level,
				(ChanceZoneLevel)chance,
				dealer_idx,
				(SlotSymbol)dealer_sym,
				dup_count,
				win,
				next_win,
				orig_win
			);
		}

		// ダブルアップ結果受信
		protected void RecvDoubleUpResult(int[] data, int nb_data) {
			// Fixed header of 20 ints, indexes 0 to 19, then 3 stop positions and 3 symbols at
			// indexes 20 to 25.
			int requestKey = data[1];
			int gold = data[2];	// 所持ゴールド
			int mjchip = data[3];	// 麻雀チップ
			int cchip = data[4];	// カジノチップ
			int level = data[5];	// ボーダーレベル
			int result = data[6];	// 敗北/勝利
			int jackpot = data[7];// ジャックポット
			int dup_count = data[8];// ダブルアップ回数
			int yaku = data[9];	// 役
			int bonus_win = data[10];// ボーナスメダル
			int win = data[11];	// 獲得メダル
			int next_win = data[12];// 次回ゲーム当初の獲得メダル
			int next_mode = data[13];// 次回ゲームモード
			int dealer_idx = data[14];// ディーラーの表示位置
			int dealer_sym = data[15];// ディーラーのシンボル
			int player_sel = data[16];// プレイヤー選択位置
			int orig_win = data[17];	// オリジナル獲得メダル
			int bet = data[18];// ベット
			int chance = data[19];// CZ/楽メダル

			if(!IsRecovery() && requestKey != getRequestKey()) {
				return;
			}

			ClrRecovery();

			// Starts right after the header; the two loops share i, which ends at 26.
			int i=20;
			List<int> stop = new List<int>();
			for(int j=0 ; j<3 ; j++, i++) {
				stop.Add(data[i]);
			}

			List<SlotSymbol> symbols = new List<SlotSymbol>();
			for(int j=0 ; j<3 ; j++, i++) {
				symbols.Add((SlotSymbol)data[i]);
			}

			// data[ 1] requestKey
			// data[ 2] gold
			// data[ 3] mjchip
			// data[ 4] cchip
			// data[ 5] level
			// data[ 6] result
			// data[ 7] jackpot
			// data[ 8] dup_count
			// data[ 9] yaku
			// data[10] bonus_win
			// data[11] win
			// data[12] next_win
			// data[13] next_mode
			// data[14] dealer_idx
			// data[15] dealer_sym
			// data[16] player_sel
			// data[17] orig_win
			// data[18] bet
			// data[19] chance

			sp_DoubleUpResult = new spDoubleUpResult(gold, mjchip, cchip, level, result, jackpot == 1, dup_count,
				yaku, bonus_win, win, next_win, dealer_idx, (SlotSymbol)dealer_sym, player_sel, orig_win, bet, (SlotMode)next_mode, (ChanceZoneLevel)chance,
				stop, symbols);
		}

		// 獲得メダル確定結果受信
		protected void RecvCollectWin(int[] data, int nb_data) {
			// Fixed layout of 7 ints; the key should match the one stored by sendCollectWin.
			int requestKey = data[1];
			int gold = data[2];	// 所持ゴールド
			int mjchip = data[3];	// 麻雀チップ
			int cchip = data[4];	// カジノチップ
			int level = data[5];	// ボーダーレベル
			int win = data[6];	// 獲得メダル

			// A confirmation for an older request is dropped unless recovery is pending.
			if(!IsRecovery() && requestKey != getRequestKey()) {
				return;
			}

			ClrRecovery();

			sp_CollectResult = new spCollectResult(gold, mjchip, cchip, level, win);
		}

		// リカバリ情報受信
		protected virtual void RecvRecoveryMode(int[] data, int nb_data) {
			// Recovery data has no key check; ReconnectCtrl looks for this record to end a
			// reconnect and then deletes it.
			int mode = data[2];		// 本体のモード
			int betRate = data[3];		// BET
			CasinoGame gameMode = (CasinoGame)data[4];	// ゲームモード
			int gameRule = data[5];	// ゲームルール

			// gameMode is cast straight from the int, so a value with no CasinoGame member is kept
			// as that number.
			sp_RecoveryMode = new spRecoveryMode(mode, betRate, gameMode, gameRule);
		}

		// カジノ閉鎖告知受信
		protected virtual void RecvNoticeClose(int[] data, int nb_data) {
			// 退場処理へ
			sp_NoticeClose = new spNoticeClose();
		}

		// ログアウトコマンド
		protected virtual void RecvLogout(int[] data, int nb_data) {
			// Reason code at index 2 followed by four parameters at indexes 3 to 6, whose meaning
			// depends on the reason.
			Logoutreason reason = (Logoutreason)data[2];
			// The temporary array only groups the four values before they go to the record.
			int[] param = new int[4] {data[3], data[4], data[5], data[6]};
			sp_Logout     = new spLogout(reason, param[0], param[1], param[2], param[3]);
		}

		// ゲーム終了(認証キー情報受信)
		protected virtual void RecvFinishGame(int[] data, int nb_data) {
			// The key is 40 characters, one per int at indexes 2 to 41, matching the 40 characters
			// that sendGameParam packs four to an int.
			string authKey;
			StringBuilder sb = new StringBuilder();
			// Each int is cast to a char, which keeps only its low 16 bits.
			for(int i = 0; i < 40; ++i) {
				sb.Append((char)data[i+2]);
			}
			authKey = sb.ToString();

			sp_FinishGame = new spFinishGame(authKey);
		}

		// ディストダウン通知受信
		protected virtual void RecvDistDown(int[] data, int nb_data) {
			// Like the close notice, this record holds no data; a non-null GetSpDistDown result is
			// the only signal that the notice arrived.
			sp_DistDown   = new spDistDown();
		}

		// ******************************************
		// SP情報格納用の定義
		// ******************************************

		// リカバリモード
		public enum RecoveryMode
		{
			/// <summary>
			/// The order fixes the numeric values, None = 0 to Attract = 6, so members must not be
			/// reordered if the values are exchanged as integers.
			/// </summary>
			None,			// 不定
			MainGame,	// ノーマルゲーム
			FreeSpin,	// フリースピン
			DoubleDealer,	// ダブルアップディーラー
			DoubleResult,	// ダブルアップ結果
			Menu,			// カジノメニュー
			Attract			// アトラクトモード デモ
		};

		// ポーカーのリカバリモード
		public enum PokerRecoveryMode
		{
			/// <summary>
			/// Values 0 to 6 in the order listed; inserting a member shifts every value after it.
			/// </summary>
			None,			// 不定
			MainDeal,		// メインディール
			MainResult,		// メイン結果
			DoubleDeal,		// ダブルディール
			DoubleResult,	// ダブル結果
			Collect,		// 結果確定
			Menu			// メニュー
		}

		// ログアウト理由コード
		public enum Logoutreason
		{
			/// <summary>
			/// RecvLogout casts data[2] straight to this type, so codes above 6 are kept as numbers
			/// with no named member.
			/// </summary>
			LO_REASON_NONE = 0,				// 理由なし
			LO_REASON_CLOSE,				// 閉鎖
			LO_REASON_ERROR,				// エラー発生
			LO_REASON_LIMIT,				// 負け越し限度超過
			LO_REASON_NO_COUNT,				// カウントなしで遊戯履歴がある。
			LO_REASON_EXCEPTION,			// リモート例外障害発生
			LO_REASON_TIMEOUT				// 通信タイムアウト
		}

		// 図柄
		public enum SlotSymbol {
			/// <summary>
			/// Values come from the upper 16 bits of reel data and from symbol ints in result
			/// packets, so the order must match the numbering those packets use.
			/// </summary>
			SYMBOL_BLANK = 0,		// 空白
			SYMBOL_JOKER,			// Joker
			SYMBOL_7BLUE,			// 7Blue
			SYMBOL_7RED,			// 7Red
			SYMBOL_BER_3,			// BER-3
			SYMBOL_BER_2,			// BER-2
			SYMBOL_BER_1,			// BER-1
			SYMBOL_CLOCK,			// CLOCK(Free spin引き込みマーク)
			SYMBOL_CLOCK_FAIL1,		// CLOCK-FAIL-STEP1
			SYMBOL_CLOCK_FAIL2,		// CLOCK-FAIL-STEP2
			SYMBOL_CLOCK_SUCCESS,	// CLOCK-SUCCESS
			/// <summary>
			/// Equal to the count of real symbols, 11, not a symbol itself.
			/// </summary>
			SYMBOL_MAX				// シンボルの数
		};

		// 役
		public enum SlotComboName {
			/// <summary>
			/// SlotOddsSP casts the combo int from odds packets to this type, so the member order
			/// fixes which combo each number means.
			/// </summary>
			NONE = 0,	// 役無し
			DJP,		// Double JP
			BLUE7,  	// Blue Seven
			RAD7,   	// Red Seven
			ANY7,   	// All Seven
			BAR3,   	// Triple Bar
			BAR2,   	// Double Bar
			BAR1,		// One Bar
			ANYBAR, 	// Any Bar
		};

		// ゲームモード
		public enum SlotMode
		{
			/// <summary>
			/// Result packets carry next_mode as an int that is cast to this type, so the values 0
			/// to 5 must keep this order.
			/// </summary>
			NONE = 0,	// Not selected
			ATTRACT,	// Attract(デモ画面中)
			MAIN,    	// Main game
			FREE,    	// Free spin
			DOUBLE,  	// Double UP
			COLLECT	// Collect
		};

		// 勝敗フラグ
		public enum VsResult {
			/// <summary>
			/// Values 0 to 3 in the order listed.
			/// </summary>
			VS_RSLT_UNKNOWN = 0,	// 未定
			VS_RSLT_DRAW,		// 引き分け
			VS_RSLT_LOSE,		// 負け
			VS_RSLT_WIN,		// 勝ち

		};

		// チャンスゾーン
		public enum ChanceZoneLevel
		{
			/// <summary>
			/// RecvGameResult and the double-up parsers cast a packet int to this type, so values 0
			/// to 4 depend on this order.
			/// </summary>
			None = 0,		// なし
			Red1,			// 赤1
			Red2,			// 赤2
			Blue,			// 青
			Purple			// 紫
		}

		// SP情報Panel定義
		public class spPanel
		{
			/// <summary>
			/// Both fields come from one packed reel int: symbol from the upper 16 bits and weight
			/// from the lower 16, so the weight is between 0 and 65535.
			/// </summary>
			public readonly SlotSymbol symbol;	// 図柄(ENUM)
			public readonly int weight;		// 重み

			// コンストラクタ
			public spPanel(SlotSymbol s, int w) {
				symbol = s;
				weight = w;
			}
		}

		// SP情報Reel定義
		public class spReel
		{
			/// <summary>
			/// One reel strip; RecvConfigReel always supplies 32 panels.
			/// </summary>
			public readonly List<spPanel> rell;

			public spReel(List<spPanel> r) {
				// Copies the list, so later changes to the caller's list do not reach this reel.
				rell = new List<spPanel>(r);
			}
		}

		// SP情報ReelConfig定義
		public class spReelConfig
		{
			public readonly List<spReel> mainReel;
			public readonly List<spReel> freeReel;
			public readonly List<spReel> doubleReel;

			// コンストラクタ
			public spReelConfig(List<spReel> main, List<spReel> free, List<spReel> dbl) {
				// The copies make the record independent of the lists built by the parser; the
				// readonly fields still allow changes to the copied lists' contents.
				mainReel   = new List<spReel>(main);
				freeReel   = new List<spReel>(free);
				doubleReel = new List<spReel>(dbl);
			}
		}

		// SP情報BET単位
		public class spBetUnit
		{
			/// <summary>
			/// One (borderLevel, bet) pair, read in that order from the menu packet.
			/// </summary>
			public readonly int	 borderLevel;	// ボーダーレベル
			public readonly int bet;		// BET値

			// コンストラクタ
			public spBetUnit(int l, int b) {
				borderLevel = l;
				bet  = b;
			}
		}

		// SP情報BetConfig定義
		public class spBetConfig
		{
			/// <summary>
			/// Entries keep the order in which they appear in the packet.
			/// </summary>
			public readonly List<spBetUnit> betTable;

			// コンストラクタ
			public spBetConfig(List<spBetUnit> tbl) {
				betTable = new List<spBetUnit>(tbl);
			}
		}

		// SP情報役配当情報
		public class SlotOddsSP
		{
			/// <summary>
			/// combo is the first int of each pair and odds the second.
			/// </summary>
			public readonly SlotComboName combo;	// 役
			public readonly int odds;			// オッズ
			public SlotOddsSP(int c, int o) {
				// The enum cast does not validate, so an unknown combo number is kept as its raw
				// value.
				this.combo			= (SlotComboName)c;
				odds				= o;
			}
		}

		// SP情報ダブルアップ配当情報
		public class spDoubleUPOdds
		{
			/// <summary>
			/// Pairs keep their packet order, one per zone.
			/// </summary>
			public readonly List<SlotOddsSP> odds;

			// コンストラクタ
			public spDoubleUPOdds(List<SlotOddsSP> o) {
				odds = new List<SlotOddsSP>(o);
			}
		}

		// 基準データSPデータ
		public class spSessionData
		{
			/// <summary>
			/// True only when the packet's open field is exactly 1; any other value gives false.
			/// </summary>
			public readonly bool is_open;
			public readonly int gold;			// 所持ゴールド
			public readonly int mjchip;		// 麻雀チップ
			public readonly int cchip;			// カジノチップ
			public readonly int level;			// ボーダーレベル
			public readonly int win;			// 獲得メダル
			public readonly int winLimit;		// 獲得メダル上限値
			public readonly int doubleupLimit;	// ダブルアップ上限値

			// コンストラクタ
			public spSessionData(bool o, int g, int m, int c, int l, int w, int wl, int dl) {
				is_open				= o;
				gold				= g;
				mjchip				= m;
				cchip				= c;
				level				= l;
				win					= w;
				winLimit			= wl;
				doubleupLimit		= dl;
			}
		}

		// SP情報回転関連情報
		public class spGameResult
		{
			/// <summary>
			/// Fields match the packet's header order and lists; the four lists are copies.
			/// </summary>
			public readonly int gold;			// 所持ゴールド
			public readonly int mjchip;		// 麻雀チップ
			public readonly int cchip;			// カジノチップ
			public readonly int level;			// ボーダーレベル
			public readonly int orig_win;		// オリジナル獲得メダル
			public readonly int total_win;		// トータル獲得メダル(今回獲得メダル+前回持ち越しメダル)
			public readonly int win;			// 獲得メダル
			public readonly SlotMode next_mode;// 次のゲームモード
			public readonly int nb_free;		// FREE数
			public readonly int next_win;		// 次回ゲーム当初の獲得メダル
			public readonly bool jackpot;		// JACKPOT
			public readonly ChanceZoneLevel chance;	// CZ/楽メダル
			/// <summary>
			/// Filled from the packet's rate-continuation flag, which is true only when the flag is
			/// exactly 1.
			/// </summary>
			public readonly bool question;		// レート継続フラグ
			public readonly List<int> stop;			// 停止位置
			public readonly List<SlotSymbol> symbols;		// シンボル
			public readonly List<int> lines;		// ラインで成立したシンボル
			public readonly List<int> positions;	// シンボル位置

			// コンストラクタ
			public spGameResult(int g, int m, int c, int l, int ow, int tw, int w, SlotMode n, int f, int nw, bool j,
				ChanceZoneLevel cz, bool q, List<int> st, List<SlotSymbol> sy, List<int> ln, List<int> po)
			{
				gold		= g;
				mjchip		= m;
				cchip		= c;
				level		= l;
				orig_win	= ow;
				total_win	= tw;
				win			= w;
				next_mode	= n;
				nb_free		= f;
				next_win	= nw;
				jackpot		= j;
				chance		= cz;
				question	= q;
				// Fresh copies, so the parser's lists and this record do not share storage.
				stop		= new List<int>(st);
				symbols		= new List<SlotSymbol>(sy);
				lines		= new List<int>(ln);
				positions	= new List<int>(po);
			}
		}

		// ダブルアップディーラー
		public class spDoubleUpDealer
		{
			/// <summary>
			/// Built only from a packet that passed the request-key check or arrived during
			/// recovery.
			/// </summary>
			public readonly int gold;		// 所持ゴールド
			public readonly int mjchip;	// 麻雀チップ
			public readonly int cchip;		// カジノチップ
			public readonly int level;		// ボーダーレベル
			public readonly ChanceZoneLevel chance;		// CZ/楽メダル
			public readonly int index;		// ディーラ表示位置インデックス
			public readonly SlotSymbol symbol;	// ディーラーのシンボル
			public readonly int dup_count;	// ダブルアップ回数
			public readonly int win;			// 実際に増加する獲得メダル
			public readonly int next_win;		// 次回ゲーム当初の獲得メダル
			public readonly int orig_win;		// オリジナル獲得メダル

			public spDoubleUpDealer(int g, int m, int c, int l, ChanceZoneLevel cz, int idx, SlotSymbol sym, int dc, int w, int nw, int  ow)
			{
				gold		= g;
				mjchip		= m;
				cchip		= c;
				level		= l;
				chance		= cz;
				index		= idx;
				symbol		= sym;
				dup_count	= dc;
				win			= w;
				next_win	= nw;
				orig_win 	= ow;
			}
		}

		// ダブルアップ結果情報
		public class spDoubleUpResult
		{
			/// <summary>
			/// result is kept as the raw int from the packet; the parser does not cast it to
			/// VsResult.
			/// </summary>
			public readonly int gold;		// 所持ゴールド
			public readonly int mjchip;	// 麻雀チップ
			public readonly int cchip;		// カジノチップ
			public readonly int level;		// ボーダーレベル
			public readonly int result;	// 敗北/勝利
			public readonly bool jackpot;		// ジャックポット
			public readonly int dup_count;	// ダブルアップ回数
			public readonly int yaku;		// 役
			public readonly int bonus_win; 	// ボーナスメダル
			public readonly int win;			// 獲得メダル
			public readonly int next_win;		// 次回ゲーム当初の獲得メダル
			public readonly SlotMode next_mode;// 次回ゲームモード
			public readonly int dealer_idx;	// ディーラーの表示位置
			public readonly SlotSymbol dealer_sym;	// ディーラーのシンボル
			public readonly int player_sel;	// プレイヤー選択位置
			public readonly int orig_win;		// オリジナル獲得メダル
			public readonly int bet;			// ベット
			public readonly ChanceZoneLevel chance;		// CZ/楽メダル
			public readonly List<int> stop;		// 停止位置
			public readonly List<SlotSymbol> symbols;	// シンボル

			// コンストラクタ
			public spDoubleUpResult(int g, int m, int c, int l, int r, bool j, int d,
				int y, int bw, int w, int nw, int di, SlotSymbol ds, int ps,
				int ow, int b, SlotMode n, ChanceZoneLevel cz, List<int> st, List<SlotSymbol> sy)
			{
				gold		= g;
				mjchip		= m;
				cchip		= c;
				level		= l;
				result		= r;
				jackpot		= j;
				dup_count	= d;
				yaku		= y;
				bonus_win 	= bw;
				win			= w;
				next_win	= nw;
				next_mode	= n;
				dealer_idx	= di;
				dealer_sym	= ds;
				player_sel	= ps;
				orig_win	= ow;
				bet			= b;
				chance		= cz;
				stop		= new List<int>(st);
				symbols		= new List<SlotSymbol>(sy);
			}
		}

		// 獲得メダル確定結果情報
		public class spCollectResult
		{
			/// <summary>
			/// Account values after a collect confirmation, in packet order from index 2.
			/// </summary>
			public readonly int gold;	// 所持ゴールド
			public readonly int mjchip;// 麻雀チップ
			public readonly int cchip;	// カジノチップ
			public readonly int level;	// ボーダーレベル
			public readonly int win; // 獲得メダル

			// コンストラクタ
			public spCollectResult( int g, int m, int c, int l, int w) {
				gold		= g;
				mjchip		= m;
				cchip		= c;
				level		= l;
				win			= w;
			}
		}

		// リカバリ情報
		public class spRecoveryMode
		{
			/// <summary>
			/// mode is the raw int from the packet; the parser does not cast it to RecoveryMode or
			/// PokerRecoveryMode.
			/// </summary>
			public readonly int mode;			// 本体のモード
			public readonly int betRate;			// BET
			public readonly CasinoGame gameMode;	// ゲームモード
			public readonly int gameRule;		// ゲームルール

			// コンストラクタ
			public spRecoveryMode(int m, int b, CasinoGame gm, int gr) {
				mode		=m;
				betRate		=b;
				gameMode	=gm;
				gameRule	=gr;
			}
		}

		// カジノ閉鎖告知
		public class spNoticeClose
		{
			/// <summary>
			/// No data; creating the object is what marks that a close notice arrived.
			/// </summary>
			public spNoticeClose()
			{
			}
		}

		// ログアウトコマンド
		public class spLogout
		{
			/// <summary>
			/// param1 to param4 come from packet indexes 3 to 6, in that order.
			/// </summary>
			public readonly Logoutreason reason;
			public readonly int param1;
			public readonly int param2;
			public readonly int param3;
			public readonly int param4;

			public spLogout(Logoutreason reason_, int param1_, int param2_, int param3_, int param4_)
			{
				this.reason = reason_;
				this.param1 = param1_;
				this.param2 = param2_;
				this.param3 = param3_;
				this.param4 = param4_;
			}
		}

		// ゲーム終了(認証キー情報受信)
		public class spFinishGame
		{
			/// <summary>
			/// Always 40 characters when built by RecvFinishGame.
			/// </summary>
			public readonly string authKey;	// 認証キー

			public spFinishGame(string auth_key)
			{
				this.authKey = auth_key;
			}
		}

		// ディストダウン通知
		public class spDistDown
		{
			/// <summary>
			/// No data; its presence in sp_DistDown is the whole message.
			/// </summary>
			public spDistDown() {
			}
		}
	}
}
