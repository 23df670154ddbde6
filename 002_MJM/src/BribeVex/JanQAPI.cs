/*
 * Turns the game server's int-word messages into typed response objects for a mahjong betting game
 * and sends the player's actions back. gamePolling pulls one buffer per call and passes it to
 * execCommand, which reads the command from the first word and hands the buffer to one Recv
 * handler. Each handler skips the header, deserializes the payload, stores the result in a
 * matching sp_ field and usually replaces sp_CommonObject as well. Callers read these fields
 * through the GetSp accessors and clear them with the DeleteSp methods, so a null field means no
 * reply has arrived since the last clear. While isRecovery is set, the same packet is also passed
 * to makeRecoveryMode, which turns it into a scene to resume and then clears the flag.
 * ConvYakuName maps between the library's YAKU values and the YakuName values used on the wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selnolix.Mahjong;
using RENVOFEN.ZENROTOR.Casino;
using RENVOFEN.ZENROTOR.Casino.SelnoLix;

namespace BribeVex
{
	/// <summary>
	/// Holds the newest response of each message kind in its own field, plus a few per-hand values
	/// (discard count, ippatsu, riichi, dora) copied from the status block of game messages.
	/// </summary>
	public class JanQAPI : CasinoAPI
	{
		//--------------------------------------------------
		// class member
		//--------------------------------------------------
		private int nbSutehai;
		/// <summary>
		/// Set only by the tsumo and result handlers. A discard reply leaves it at the value from
		/// the last draw.
		/// </summary>
		private bool isIppatsu;
		/// <summary>
		/// One instance is built in the constructor. sendActionAgari uses it to convert each yaku
		/// id before sending.
		/// </summary>
		public ConvYakuName	convYaku;

		//--------------------------------------------------
		// SelnoLix
		protected spSessionData			sp_SessionDataJ;
		protected spBetConfig			sp_BetConfigJ;
		protected spYakuOddsList		sp_YakuOddsList;
		protected spRecoverySelnoLix		sp_RecoverySelnoLix;
		protected spNoticeClose			sp_NoticeCloseJ;
		protected spLogout				sp_LogoutJ;
		protected spFinishGame			sp_FinishGameJ;
		protected spDistDown			sp_DistDownJ;
		protected spPlayerBet			sp_PlayerBet;
		protected spGameHaipai			sp_GameHaipai;
		protected spPlayerDahai			sp_PlayerDahai;
		protected spGameTsumo			sp_GameTsumo;
		protected spPlayerAgari			sp_PlayerAgari;
		protected spSelnoLixResult			sp_SelnoLixResult;
		protected spRyukyoku			sp_Ryukyoku;
		protected spGiveup				sp_Giveup;
		protected spSelectBet			sp_SelectBet;
		/// <summary>
		/// The latest full common response. Most handlers replace it whole, and sendSelectBetRate
		/// overwrites its bet part, so it must be non-null before a bet is sent.
		/// </summary>
		protected spGsCmnRes			sp_CommonObject;

		// 点数
		private int omoDora;
		private int uraDora;

		// リーチ時に有効
		private bool isRichi;
		private bool isWRichi;

		//--------------------------------------------------
		// constructor
		//--------------------------------------------------
		public JanQAPI(	bool debug_,
						string ms_name,
						int port,
						uint user_id,
						int id,
						bool recovery,
						uint dist_key,
						uint room_key,
						uint week_key,
						uint boot_id,
						MJM.Casino.CasinoGame game_id) : base(
								debug_,
								ms_name,
								port,
								user_id,
								id,
								recovery,
								dist_key,
								room_key,
								week_key,
								boot_id,
								game_id)
		{
			// Copies the connection, user and room keys into the inherited fields that the send
			// methods and recovery use. retryFlag starts false and is cleared again when START
			// arrives.
			debug = debug_;
			retryFlag = false;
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
			// When true, the next polled packet whose command makeRecoveryMode recognises also
			// decides the scene to resume.
			isRecovery = recovery;
			rand = new System.Random();
			nbSutehai = 0;
			convYaku = new ConvYakuName();
		}
		
		public int GetNbSutehai() { return nbSutehai; }
		public bool IsIppatsu() { return isIppatsu; }

		/// <summary>
		/// Copies the first nb_data ints into a new list for the deserializer. nb_data must not
		/// exceed data.Length or the loop throws, and zero gives an empty list.
		/// </summary>
		private List<int> array_to_list(int[] data, int nb_data)
		{
			List<int> ret = new List<int>();

			for(int i = 0; i < nb_data; i++){
				ret.Add(data[i]);
			}
			return ret;
		}
		
		// ゲームポーリング
		public override void gamePolling(){
			// Fixed buffer of 2048 ints. The returned size is used as a count of ints, because
			// every handler multiplies it by 4 to get the byte length.
			int [] buff = new int[2048];
			int size = SpCasino.spwGetGameData(buff, false);
			// A size of zero or less means no message was waiting, so nothing is dispatched.
			if (size > 0) {
				execCommand(buff, size);
				// Runs after dispatch, so the Recv handler has already stored its object. For
				// RECOVERY_MODE, RecvRecoveryMode clears isRecovery first, so this branch is
				// skipped for that packet.
				if (this.isRecovery) {
					this.makeRecoveryMode(buff, size);
				}
			}
		}
		
		//受信データをコマンド毎に仕分け
		public override bool execCommand(int [] data, int nb_data){
			// The command word arrives in network order. On a little-endian host
			// HostToNetworkOrder swaps the bytes just as NetworkToHostOrder would; for example,
			// 0x04030201 read from the buffer becomes 0x01020304.
			SpCasino.casinoCmd cmd = (SpCasino.casinoCmd)System.Net.IPAddress.HostToNetworkOrder(data[0]);

			// START refreshes the SP id, tells the scene manager and clears the retry flag. It
			// stores no response object.
			if (cmd == SpCasino.casinoCmd.START) {
				updateSPID();
				GlobalSceneManager.RecvStartProc();
				this.retryFlag = false;
				return true;
			}
			else if (cmd == SpCasino.casinoCmd.PING) {
				// 何もしない
				return true;
			} else if (cmd == SpCasino.casinoCmd.CNF_MENU) {			// COMMON メニュー情報
				RecvConfigMenu(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.CNF_ODDS) {			// COMMON オッズ情報
				RecvConfigOdds(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.CNF_SESSION) {			// COMMON セッション情報
				RecvConfigSession(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.RECOVERY_MODE) {		// COMMON リカバリ情報
				RecvRecoveryMode(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.NOTICE_CLOSE) {		// COMMON 休止情報
				RecvNoticeClose(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.LOGOUT) {				// COMMON ログアウト情報
				RecvLogout(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.FINISH_GAME) {			// COMMON 終了情報
				RecvFinishGame(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.DIST_DOWN) {			// COMMON 親断線
				RecvDistDown(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.JQ_HAIPAI) {			// SELNOLIX 配牌
				RecvGameHaipai(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.JQ_TSUMO) {			// SELNOLIX ツモ
				RecvGameTsumo(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.ACT_AGARI) {			// SELNOLIX アガリ
				RecvSelnoLixResult(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.ACT_DAHAI) {			// SELNOLIX 打牌
				RecvActDahai(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.RYUKYOKU) {			// SELNOLIX 流局
				RecvRyukyoku(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.ACT_GIVEUP) {			// SELNOLIX 諦めました
				RecvGiveup(data, nb_data);
				return true;
			} else if (cmd == SpCasino.casinoCmd.SELECT_BET) {			// SELNOLIX BET
				RecvSelectBet(data, nb_data);
				return true;
			}
			// An unknown command stores nothing and returns false. gamePolling ignores this
			// result.
			return false;
		}
		
		// 通信用共通パラメータ送信
		public override void sendGameParam(uint userID, string authKey, uint gameMode, uint gameRule, uint distKey, uint roomKey, uint weekKey, uint bootID)
		{
			// The uint keys are cast to int without a check, so the bits are kept as they are;
			// 0x80000000, for example, becomes int.MinValue.
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spGameParam	sp_GameParam = new RENVOFEN.ZENROTOR.Casino.SelnoLix.spGameParam(
				new spLoginData(
					(int)userID,
					new spRoomAttribute((int)distKey, (int)roomKey, (int)weekKey, (int)bootID)
				),
				(int)gameMode,
				authKey
			);
			
			List<int> data = new List<int>();
			spHeader sp_Header = new spHeader(casinoCmd.GAME_PARAM, 0);
			
			// The common header is serialized first so the command word leads the buffer, and the
			// SelnoLix payload is appended after it. The byte count passed on send is the int
			// count times 4.
			RENVOFEN.ZENROTOR.Casino.Serialize.conv(data, sp_Header);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(data, sp_GameParam);
			
			// リクエストキーを送らないように変更
			SpCasino.spwSendGameData(data.ToArray(), data.Count * 4, false);
		}
		
		// ビッグエンディアン変換
		protected uint pack4(char a, char b, char c, char d)
		{
			// Packs a into the lowest byte and d into the highest. For a=0x01, b=0x02, c=0x03,
			// d=0x04 the result is 0x04030201. The masks keep only the low 8 bits of each char.
			uint i = (((uint)d << 24) & 0xFF000000) |
						(((uint)c << 16) & 0x00FF0000) |
						(((uint)b << 8 ) & 0x0000FF00) |
						(((uint)a << 0 ) & 0x000000FF);
			return i;
		}
		
		// CONFIG メニュー情報
		public override spBetConfig GetSpBetConfig() { return sp_BetConfigJ; }
		// CONFIG オッズ情報
		public spYakuOddsList GetSpYakuOddsList() { return sp_YakuOddsList; }
		// CONFIG セッション情報
		public override spSessionData GetSpSessionData() { return sp_SessionDataJ; }
		// RECOVERY リカバリ情報
		public spRecoverySelnoLix GetSpRecoverySelnoLix() { return sp_RecoverySelnoLix; }
		// NOTICE　休止情報
		public override spNoticeClose GetSpNoticeClose() { return sp_NoticeCloseJ; }
		// LOGOUT ログアウト情報
		public override spLogout GetSpLogout() { return sp_LogoutJ; }
		// FINISH 終了情報
		public override spFinishGame GetSpFinishGame() { return sp_FinishGameJ; }
		// DIST_DOWN 親断線
		public override spDistDown GetSpDistDown() { return sp_DistDownJ; }
		// SELNOLIX 配牌
		public spGameHaipai GetSpGameHaipai() { return sp_GameHaipai; }
		// SELNOLIX 打牌
		public spPlayerDahai GetSpPlayerDahai() { return sp_PlayerDahai; }
		// SELNOLIX ツモ
		public spGameTsumo GetSpGameTsumo() { return sp_GameTsumo; }
		// SELNOLIX アガリ
		public spSelnoLixResult GetSpSelnoLixResult() { return sp_SelnoLixResult; }
		// SELNOLIX 流局
		public spRyukyoku GetSpRyukyoku() { return sp_Ryukyoku; }
		// SELNOLIX 諦めました
		public spGiveup GetSpGiveup() { return sp_Giveup; }
		// SELNOLIX BET
		public spSelectBet GetSpSelectBet() { return sp_SelectBet; }
		// SELNOLIX COMMON
		public spGsCmnRes GetSpCommonObject() { return sp_CommonObject; }

		// CONFIG メニュー情報
		public override void DeleteSpBetConfig() { sp_BetConfigJ = null; }
		// CONFIG オッズ情報
		public void DeleteSpYakuOddsList() { sp_YakuOddsList = null; }
		// CONFIG セッション情報
		public override void DeleteSpSessionData() { sp_SessionDataJ = null; }
		// RECOVERY リカバリ情報
		public void DeleteSpRecoverySelnoLix() { sp_RecoverySelnoLix = null; }
		// NOTICE　休止情報
		public override void DeleteSpNoticeClose() { sp_NoticeCloseJ = null; }
		// LOGOUT ログアウト情報
		public override void DeleteSpLogout() { sp_LogoutJ = null; }
		// FINISH 終了情報
		public override void DeleteSpFinishGame() { sp_FinishGameJ = null; }
		// DIST_DOWN 親断線
		public override void DeleteSpDistDown() { sp_DistDownJ = null; }
		// SELNOLIX 配牌
		public void DeleteSpGameHaipai() { sp_GameHaipai = null; }
		// SELNOLIX ツモ
		public void DeleteSpGameTsumo() { sp_GameTsumo = null; }
		// SELNOLIX 打牌
		public void DeleteSpPlayerDahai() { sp_PlayerDahai = null; }
		// SELNOLIX アガリ
		public void DeleteSpSelnoLixResult() { sp_SelnoLixResult = null; }
		// SELNOLIX 流局
		public void DeleteSpRyukyoku() { sp_Ryukyoku = null; }
		// SELNOLIX 諦めました
		public void DeleteSpGiveup() { sp_Giveup = null; }
		// SELNOLIX BET
		public void DeleteSpSelectBet() { sp_SelectBet = null; }
		// SELNOLIX COMMON
		public void DeleteSpCommonObject() { sp_CommonObject = null; }

		// ロビーやドアからゲーム開始時
		public override void DeleteAllSpResponseOnExitCasino()
		{
			// Clears the stored responses so a new session does not see replies from the last one.
			// Per-hand fields such as nbSutehai, isRichi and the dora counts are not reset here.
			DeleteSpBetConfig();
			DeleteSpYakuOddsList();
			DeleteSpSessionData();
			DeleteSpRecoverySelnoLix();
			DeleteSpNoticeClose();
			DeleteSpLogout();
			DeleteSpFinishGame();
			DeleteSpDistDown();
			DeleteSpGameHaipai();
			DeleteSpPlayerDahai();
			DeleteSpGameTsumo();
			DeleteSpRyukyoku();
			DeleteSpGiveup();
			DeleteSpSelectBet();
			DeleteSpCommonObject();
		}

		/// <summary>
		/// Returns an empty list when no result is stored, so callers need no null check. Otherwise
		/// it returns the result's own list, not a copy.
		/// </summary>
		public List<int> GetResultTehai()
		{
			return (sp_SelnoLixResult != null)? sp_SelnoLixResult.tehai : new List<int>();
		}

		/// <summary>
		/// Both values come from the last win result and keep it until another result arrives.
		/// </summary>
		public int GetResultOmoDora() { return omoDora; }
		public int GetResultUraDora() { return uraDora; }
		public bool IsRichi() { return isRichi; }
		public bool IsWRichi() { return isWRichi; }

		// BETレート選択の送信
		public override void sendSelectBetRate(int idx, int rate)
		{
			// Sends the chosen index and rate under a fresh request key, records them as the
			// current bet in sp_CommonObject, and then drops the stored SELECT_BET reply.
			// IsEnableBetRate therefore stays false until the server answers again.
			List<int> buf = new List<int>();
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spSelectBet	sb = new RENVOFEN.ZENROTOR.Casino.SelnoLix.spSelectBet(idx, rate);
			requestKey = makeRequestKey();

			spHeader		sh = new spHeader(casinoCmd.SELECT_BET, requestKey);

			RENVOFEN.ZENROTOR.Casino.Serialize.conv(buf, sh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, sb);

			SpCasino.spwSendGameData(buf.ToArray(), buf.Count * 4, false);
			this.sp_CommonObject.bet = new RENVOFEN.ZENROTOR.Casino.SelnoLix.spSelectBet(idx, rate);
			DeleteSpSelectBet();
		}

		public bool IsEnableBetRate()
		{
			// True only while a SELECT_BET reply with a positive rate is stored. A reply with rate
			// 0, or none since the last send, gives false.
			return (sp_SelectBet != null && sp_SelectBet.Rate > 0);
		}

		// 開始ボタンを押下
		public void sendActionStart()
		{
			// Builds the message by hand as two network-order ints, a raw command value and the
			// request key, which makes 8 bytes. The haipai slot is cleared before sending, and the
			// result, draw and discard slots are cleared after it, so the next deal and its
			// follow-ups land in empty slots.
			int[] send = new int[2];

			requestKey = makeRequestKey();

			send[0] = IPAddress.HostToNetworkOrder(1038);
			send[1] = IPAddress.HostToNetworkOrder(requestKey);
			
			DeleteSpGameHaipai();
			SpCasino.spwSendGameData(send, 8, false);
			DeleteSpSelnoLixResult();
			DeleteSpGameTsumo();
			DeleteSpPlayerDahai();
		}

		// ツモアクション
		public void sendActionShot(int area)
		{
			// Sends the chosen area under a new request key. The draw slot is cleared before
			// sending, and the deal and discard slots after it.
			spShot 			ss	= new spShot(area);

			List<int>		buf = new List<int>();
			requestKey	= makeRequestKey();

			spHeader		sh  = new spHeader(casinoCmd.ACT_SHOT, requestKey);

			RENVOFEN.ZENROTOR.Casino.Serialize.conv(buf, sh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, ss);

			DeleteSpGameTsumo();
			SpCasino.spwSendGameData(buf.ToArray(), buf.Count * 4, false);
			DeleteSpGameHaipai();
			DeleteSpPlayerDahai();
		}
		
		// 打牌アクション
		public void sendActionDahai(bool richi, int pos, int pai, RENVOFEN.ZENROTOR.Casino.SelnoLix.TenpaiType tenpai, List<RENVOFEN.ZENROTOR.Casino.SelnoLix.Mentsu> mentsu)
		{
			// Packs the riichi flag, position, tile and tenpai shape into one discard message. The
			// previous discard reply is cleared first, so GetSpPlayerDahai returns null until the
			// server's ACT_DAHAI answer arrives.
			RENVOFEN.ZENROTOR.Casino.SelnoLix.TenpaiInfo		ti	= new RENVOFEN.ZENROTOR.Casino.SelnoLix.TenpaiInfo(tenpai, mentsu);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spPlayerDahai	pd	= new RENVOFEN.ZENROTOR.Casino.SelnoLix.spPlayerDahai(richi, pos, pai, ti);

			List<int>		buf	= new List<int>();

			DeleteSpPlayerDahai();

			requestKey	= makeRequestKey();

			spHeader		sh  = new spHeader(casinoCmd.ACT_DAHAI, requestKey);

			RENVOFEN.ZENROTOR.Casino.Serialize.conv(buf, sh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, pd);

			SpCasino.spwSendGameData(buf.ToArray(), buf.Count * 4, false);
			DeleteSpGameTsumo();
		}
		
		// アガリアクション
		public void sendActionAgari(int yakuman, int han, int nb_omo, int nb_ura, List<int> tehai, List<RENVOFEN.ZENROTOR.Casino.SelnoLix.Mentsu> mentsu, List<int> yaku)
		{
			List<int>		buf		= new List<int>();
			List<int>		jqyaku	= new List<int>();

			// Each yaku id is cast to YAKU and mapped through convYaku. An id with no table entry
			// is sent as YN_NULL (0), and SUANKOTANKI is sent as YN_4_ANKOU, not YN_4_ANKOU_TANKI.
			foreach(int njqy in yaku){
				int cvy	= (int)this.convYaku.ToMjYaku((YAKU)njqy);
				jqyaku.Add(cvy);
			}

			DeleteSpGameResult();
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spPlayerAgari	pa	= new RENVOFEN.ZENROTOR.Casino.SelnoLix.spPlayerAgari(yakuman, han, nb_omo, nb_ura, tehai, mentsu,jqyaku);

			requestKey	= makeRequestKey();
			spHeader		sh  = new spHeader(casinoCmd.ACT_AGARI, requestKey);

			RENVOFEN.ZENROTOR.Casino.Serialize.conv(buf, sh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, pa);

			SpCasino.spwSendGameData(buf.ToArray(), buf.Count * 4, false);
			DeleteSpGameTsumo();
		}
	
		// 流局アクション
		public void sendRyukyoku()
		{
			// Another two-int hand-built message. The stored draw-out reply is cleared before
			// sending, so GetSpRyukyoku is null until the server answers.
			int[] send = new int[2];

			requestKey = makeRequestKey();
			send[0] = IPAddress.HostToNetworkOrder(1042);
			send[1] = IPAddress.HostToNetworkOrder(requestKey);

			DeleteSpRyukyoku();
			SpCasino.spwSendGameData(send, 8, false);
		}
	
		// 諦めます
		public void sendGiveUp()
		{
			// Clears nothing, so any earlier give-up reply stays stored until the next ACT_GIVEUP
			// replaces it.
			int[] send = new int[2];

			requestKey = makeRequestKey();
			send[0] = IPAddress.HostToNetworkOrder(1043);
			send[1] = IPAddress.HostToNetworkOrder(requestKey);
			
			SpCasino.spwSendGameData(send, 8, false);
		}
	
		// ゲーム終了
		public override void sendEndGame()
		{
			// The request key is generated inline and not stored in requestKey, unlike the other
			// send methods.
			int[] send = new int[2];

			send[0] = IPAddress.HostToNetworkOrder(1034);
			send[1] = IPAddress.HostToNetworkOrder(makeRequestKey());

			SpCasino.spwSendGameData(send, 8, false);
		}

		// リカバリ要求送信
		public override void sendRecovery(uint userID, uint distKey, uint roomKey, uint weekKey, uint bootID, bool delete)
		{
			// The user id and room keys are cast to int without a check. When delete is true,
			// every stored response is dropped after the request has been sent.
			List<int>  			buf  = new List<int>();
			spRoomAttribute		attr = new spRoomAttribute((int)distKey, (int)roomKey, (int)weekKey,(int)bootID);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spRecovery			sp	 = new RENVOFEN.ZENROTOR.Casino.SelnoLix.spRecovery((int)userID, attr);
			
			requestKey	= makeRequestKey();
			spHeader	sh  = new spHeader(casinoCmd.RECOVERY,requestKey);
			
			RENVOFEN.ZENROTOR.Casino.Serialize.conv(buf, sh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, sp);
			
			SpCasino.spwSendGameData(buf.ToArray(), buf.Count * 4, false);
			if(delete){
				DeleteAllSpResponseOnExitCasino();
			}
		}

		// デバッグ手牌送信
		public void sendDebugHaipai(List<int> pais, int omo, int ura, int zandan, bool tenhou)
		{
			// Writes three parts in order: the common header, the debug sub-header that picks the
			// command, and the tile payload.
			requestKey = makeRequestKey();

			spHeader		sh	= new spHeader(casinoCmd.DBG_CMD, requestKey);
			spDebugHeader	dh	= new spDebugHeader(RENVOFEN.ZENROTOR.Casino.SelnoLix.SelnolixDbgCmd.DBGCMD_HAIPAI);
			spDebugHaipai	hi	= new spDebugHaipai(pais, omo, ura, zandan, tenhou);

			List<int>		buf = new List<int>();

			RENVOFEN.ZENROTOR.Casino.Serialize.conv(buf, sh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, dh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, hi);

			// An empty tile list sends nothing, although a request key has already been generated
			// and stored.
			if (pais.Count != 0) {
				SpCasino.spwSendGameData(buf.ToArray(), buf.Count * 4, false);
			}
		}
		
		// デバッグツモ送信
		public void sendDebugTsumo(int pai)
		{
			// Same layout as sendDebugHaipai with a single drawn tile as payload. It is sent
			// without any check.
			requestKey = makeRequestKey();

			spHeader		sh	= new spHeader(casinoCmd.DBG_CMD, requestKey);
			spDebugHeader	dh	= new spDebugHeader(RENVOFEN.ZENROTOR.Casino.SelnoLix.SelnolixDbgCmd.DBGCMD_TSUMO);
			spDebugTsumo	ts	= new spDebugTsumo(pai);

			List<int>		buf = new List<int>();

			RENVOFEN.ZENROTOR.Casino.Serialize.conv(buf, sh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, dh);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(buf, ts);

			SpCasino.spwSendGameData(buf.ToArray(), buf.Count * 4, false);
		}
		
		// CONFIG メニュー情報
		protected override void RecvConfigMenu(int[] data, int nb_data)
		{
			// Rebuilds each bet unit (border level, bet) in the type returned by GetSpBetConfig,
			// keeping the server's order.
			List<spBetUnit>		betTable	= new List<spBetUnit>();

			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			// Reading the header moves the cursor past it, so the payload reader starts at the
			// right word. Every handler below follows the same steps.
			spHeaderDeserialize.conv(cur);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spBetConfig			bc =  RENVOFEN.ZENROTOR.Casino.SelnoLix.spBetConfigDeserialize.conv(cur);
			for (int i = 0; i < bc.betTable.Count; i++) {
				spBetUnit spbu = new spBetUnit(bc.betTable[i].borderLevel, bc.betTable[i].bet);
				betTable.Add(spbu);
			}

			sp_BetConfigJ = new spBetConfig(betTable);
		}
		
		// CONFIG オッズ情報
		protected override void RecvConfigOdds(int[] data, int nb_data)
		{
			// The wire han is cast straight to YakuLevel, which is numbered by position and skips
			// some han counts. A value of 5 becomes YL_06HAN, 8 becomes YL_YAKUMAN, and a value
			// above 8 becomes an unnamed enum value without an error.
			List<YakuOdds> odds = new List<YakuOdds>();

			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spHanOddsList		hans = RENVOFEN.ZENROTOR.Casino.SelnoLix.spHanOddsListDeserialize.conv(cur);
			for (int i = 0; i < hans.oddsList.Count; i++) {
				YakuOdds y = new YakuOdds((YakuLevel)hans.oddsList[i].han, hans.oddsList[i].odds);
				odds.Add(y);
			}
			sp_YakuOddsList = new spYakuOddsList(odds);
		}
		
		// CONFIG セッション情報
		protected override void RecvConfigSession(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spClientSessionData	csd = RENVOFEN.ZENROTOR.Casino.SelnoLix.spClientSessionDataDeserialize.conv(cur);
			// 毎回ベットレートは未指定からはじまるので、この情報は無視
			sp_SessionDataJ = new spSessionData(csd.is_open, csd.user.gold, csd.user.mjchip, csd.user.cchip, csd.user.level,0,1000,500);
			spUserData		sd = new spUserData(csd.user.gold, csd.user.mjchip, csd.user.cchip, csd.user.level);
			// Starts a common object that holds only the user data; its six other parts stay null
			// until a game or recovery message replaces the whole object.
			sp_CommonObject = new spGsCmnRes(sd, null, null, null, null, null, null);
		}
		
		// リカバリモード
		protected override void RecvRecoveryMode(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spGsCmnRes	cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);
			this.sp_CommonObject = cmn;
			// A RECOVERY_MODE reply always resumes at SelnoLixMode.NONE with isRMode true. It then
			// sends a bet of index -1, rate 0, followed by an end-game request.
			sp_RecoverySelnoLix = new spRecoverySelnoLix(SelnoLixMode.NONE, (PlayStat)cmn.status.before_status, cmn.bet.betRate, true);
			// The rate kept in sp_RecoverySelnoLix was read before this call, and this call then
			// overwrites cmn.bet with index -1 and rate 0 and clears the stored SELECT_BET reply.
			sendSelectBetRate(-1, 0);
			sendEndGame();
			// Cleared here so that gamePolling does not also pass this packet to makeRecoveryMode.
			this.isRecovery = false;
		}

		/// <summary>
		/// Uses the command of a packet received while recovering to choose the scene to resume.
		/// For example, JQ_TSUMO means a tile was just drawn, so the scene is DAHAI. A discard
		/// packet is also parsed as a deal so that the hand is filled, and its scene is SHOOT.
		/// </summary>
		protected void makeRecoveryMode(int[] data, int nb_data)
		{
			SpCasino.casinoCmd cmd = (SpCasino.casinoCmd)System.Net.IPAddress.HostToNetworkOrder(data[0]);
			SelnoLixMode mode = SelnoLixMode.NONE;
			switch (cmd) {
			case SpCasino.casinoCmd.JQ_HAIPAI:	// SELNOLIX 配牌
				mode = SelnoLixMode.SHOOT;
				break;
			case SpCasino.casinoCmd.JQ_TSUMO:	// SELNOLIX ツモ
				mode = SelnoLixMode.DAHAI;
				break;
			case SpCasino.casinoCmd.ACT_AGARI:	// SELNOLIX アガリ
				mode = SelnoLixMode.RESULT;
				break;
			case SpCasino.casinoCmd.ACT_DAHAI:	// SELNOLIX 打牌
				this.RecvGameHaipai(data, nb_data);
				mode = SelnoLixMode.SHOOT;
				break;
			case SpCasino.casinoCmd.RYUKYOKU:	// SELNOLIX 流局
				mode = SelnoLixMode.RYUKYOKU;
				break;
			case SpCasino.casinoCmd.ACT_GIVEUP:	// SELNOLIX 諦めました
			case SpCasino.casinoCmd.SELECT_BET:	// SELNOLIX BET
				mode = SelnoLixMode.WAIT;
				break;
			case SpCasino.casinoCmd.FINISH_GAME:	// COMMON 終了情報
				mode = SelnoLixMode.NONE;
				break;
			// RECOVERY_MODE keeps mode NONE but still goes on to parse the packet.
			case SpCasino.casinoCmd.RECOVERY_MODE:// COMMON リカバリ情報
				break;
			default:
				// A command not listed here returns before isRecovery is cleared, so the next
				// packet gets another chance to set the scene.
				return;
			}
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			// Every command that reaches this point is parsed as a common response after the
			// header, including FINISH_GAME.
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.PlayStat stat = cmn.status.before_status;
			// The scene manager gets the bet rate only when it is positive, so a recovered rate of
			// 0 leaves its current rate as it is.
			if (cmn.bet.betRate > 0) {
				GlobalSceneManager.SetBetRate(cmn.bet.betRate);
			}

			this.sp_CommonObject = cmn;
			sp_RecoverySelnoLix = new spRecoverySelnoLix(mode, (PlayStat)stat, cmn.bet.betRate, false);
			// Cleared after the first recognised packet, so later packets do not change the
			// recovery scene.
			this.isRecovery = false;
			
		}
		
		// NOTICE　休止情報
		protected override void RecvNoticeClose(int[] data, int nb_data)
		{
			// The payload is not read. Only the presence of the object tells callers that a close
			// notice arrived.
			sp_NoticeCloseJ = new spNoticeClose();
		}
		
		// LOGOUT ログアウト情報
		protected override void RecvLogout(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spLogout		lo =  RENVOFEN.ZENROTOR.Casino.SelnoLix.spLogoutDeserialize.conv(cur);
			// The raw reason int is cast to Logoutreason, and the four params are passed on
			// unchanged.
			sp_LogoutJ = new spLogout((Logoutreason)lo.reason, lo.param1, lo.param2, lo.param3, lo.param4);
		}
		
		/// <summary>
		/// Lets local code store a logout with the given reason and zero params in the same slot
		/// the server's LOGOUT fills.
		/// </summary>
		public void MakeSpLogout(Logoutreason reason)
		{
			sp_LogoutJ = new spLogout(reason, 0, 0, 0, 0);
		}
		
		// FINISH 終了情報
		protected override void RecvFinishGame(int[] data, int nb_data)
		{
			// The payload is not read. The object carries the auth key taken from
			// CasinoGameManager at the moment the message arrives.
			sp_FinishGameJ = new spFinishGame(CasinoGameManager.GetAuthKey());
		}
		
		// DIST_DOWN 親断線
		protected override void RecvDistDown(int[] data, int nb_data)
		{
			// The payload is not read. A non-null object is the only signal.
			sp_DistDownJ = new spDistDown();
		}
		
		// SELNOLIX 配牌
		protected void RecvGameHaipai(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeader			sh	= spHeaderDeserialize.conv(cur);
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);

			// A missing draw part is stored as tile 0. With tenhou set, spGameHaipai appends this
			// value to the hand, so a 13-tile deal becomes 14 entries.
			int tsumo = (cmn.tsumo != null)? cmn.tsumo.pai : 0;
			sp_GameHaipai = new spGameHaipai(	cmn.usr.gold, cmn.usr.mjchip, cmn.usr.cchip, cmn.usr.level,
												cmn.status.omoDora, cmn.status.uraDora, cmn.status.zandan, 
												(PlayStat)cmn.status.status, cmn.status.tenhou, tsumo, cmn.tehai);
			sp_CommonObject = cmn;
		}

		// SELNOLIX ツモ
		protected void RecvGameTsumo(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);
			// The agari flag is always false here. The riichi flag is true for any richiStat other
			// than RS_NONE, and cmn.tsumo is read without a null check.
			sp_GameTsumo = new spGameTsumo(	cmn.usr.gold, cmn.usr.mjchip, cmn.usr.cchip, cmn.usr.level,
											cmn.tsumo.pai, cmn.status.zandan, (PlayStat)cmn.status.status, (cmn.status.richiStat != RichiStat.RS_NONE),
											cmn.tsumo.replay, false, cmn.tehai,cmn.status.omoDora, cmn.status.uraDora);
			this.sp_CommonObject = cmn;
			// These fields feed GetNbSutehai, IsIppatsu, IsRichi and IsWRichi until the next
			// tsumo, result or discard message.
			this.nbSutehai = cmn.status.nb_sutehai;
			this.isIppatsu = cmn.status.ippatsu;
			this.isRichi = (cmn.status.richiStat != RichiStat.RS_NONE);
			this.isWRichi = (cmn.status.richiStat == RichiStat.RS_W_RICHI);
		}
		
		// SELNOLIX アガリ
		protected void RecvSelnoLixResult(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);

			// nextMode is always NONE here. yakuLevel is the raw int cast by position, in the same
			// way as the odds table.
			sp_SelnoLixResult = new spSelnoLixResult(	cmn.usr.gold, cmn.usr.mjchip, cmn.usr.cchip, cmn.usr.level,
												SelnoLixMode.NONE, (PlayStat)cmn.status.status,
												cmn.result.yakuman, cmn.result.han, (YakuLevel)cmn.result.yakuLevel,
												cmn.result.nbOmoDora, cmn.result.nbUraDora,
												cmn.result.win, cmn.result.last_win, cmn.result.renchan,
												cmn.result.odds, cmn.tehai, cmn.result.yaku, cmn.result.yakuman_count,
												cmn.result.yakuman_renchan);

			this.sp_CommonObject = cmn;

			this.nbSutehai = cmn.status.nb_sutehai;
			this.isIppatsu = cmn.status.ippatsu;
			this.omoDora = cmn.status.omoDora;
			this.uraDora = cmn.status.uraDora;
			this.isRichi = (cmn.status.richiStat != RichiStat.RS_NONE);
			this.isWRichi = (cmn.status.richiStat == RichiStat.RS_W_RICHI);
		}
		
		// SELNOLIX 打牌
		protected void RecvActDahai(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);

			// Keeps only the riichi flag, position and discarded tile from the discard part.
			// isIppatsu is not touched, so it keeps the value from the last draw.
			sp_PlayerDahai = new spPlayerDahai(	cmn.dahai.richi, cmn.dahai.pos,cmn.dahai.sutehai);
			this.sp_CommonObject = cmn;
			this.nbSutehai = cmn.status.nb_sutehai;
			this.isRichi = (cmn.status.richiStat != RichiStat.RS_NONE);
			this.isWRichi = (cmn.status.richiStat == RichiStat.RS_W_RICHI);
		}

		// SELNOLIX 流局
		protected void RecvRyukyoku(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);

			// Keeps only the user totals in the draw-out object. Everything else stays reachable
			// through sp_CommonObject.
			sp_Ryukyoku = new spRyukyoku(cmn.usr.gold, cmn.usr.mjchip, cmn.usr.cchip, cmn.usr.level);
			sp_CommonObject = cmn;
		}

		// SELNOLIX 諦めました
		protected void RecvGiveup(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);

			// Same shape as the draw-out handler: user totals in the give-up object, with the full
			// response kept in sp_CommonObject.
			sp_Giveup = new spGiveup(cmn.usr.gold, cmn.usr.mjchip, cmn.usr.cchip, cmn.usr.level);
			sp_CommonObject = cmn;
		}

		// BET
		protected void RecvSelectBet(int[] data, int nb_data)
		{
			int bytenum = nb_data * 4;
			List<int>			dataf   = array_to_list(data, nb_data);
			DeserializeArgs 	cur = new DeserializeArgs(dataf, bytenum);
			spHeaderDeserialize.conv(cur);
			spGsCmnRes			 cmn	= RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnResDeserialize.conv(cur);

			// IsEnableBetRate reads this object. A positive betRate here enables the bet.
			this.sp_SelectBet = new spSelectBet(cmn.bet.betIdx, cmn.bet.betRate);
			this.sp_CommonObject = cmn;
		}

		//--------------------------------------------------
		// JanQがJanQライブラリと異なるのでそれを変換
		public class ConvYakuName
		{
			/// <summary>
			/// Keyed by the library's YAKU values. Several keys share one YakuName, so the table
			/// cannot be inverted one-to-one.
			/// </summary>
			private Dictionary<YAKU, YakuName> convTbl;

			public ConvYakuName()
			{
				// Dictionary.Add throws on a duplicate key, so each YAKU may appear only once.
				// SUANKO/SUANKOTANKI, KOKUSHIMUSO/KOKUSHIJUSAMMEMMACHI and
				// CHUREMPOTO/JUNSEICHUREMPOTO each map to one shared name, and KAZOE maps to
				// YN_YAKU_MAX.
				var imp = new Dictionary<YAKU, YakuName>();
				imp.Add(YAKU.None, 	YakuName.YN_NULL);
				imp.Add(YAKU.REACH, 	YakuName.YN_REACH);
				imp.Add(YAKU.DOUBLEREACH, 	YakuName.YN_W_REACH);
				imp.Add(YAKU.IPPATSU, 	YakuName.YN_IPPATSU);
				imp.Add(YAKU.MENZENTSUMO, 	YakuName.YN_TUMO);
				imp.Add(YAKU.PINFU, 	YakuName.YN_PINFU);
				imp.Add(YAKU.TANYAO, 	YakuName.YN_TANYAO);
				imp.Add(YAKU.CHANKAN, 	YakuName.YN_CHANKAN);
				imp.Add(YAKU.HAITEI, 	YakuName.YN_HAITEI);
				imp.Add(YAKU.HOTEI, 	YakuName.YN_HOUTEI);
				imp.Add(YAKU.RINSHANKAIHO, 	YakuName.YN_RINSHAN);
				imp.Add(YAKU.IPEIKO, 	YakuName.YN_IIPEIKOU);
				imp.Add(YAKU.CHITOITSU, 	YakuName.YN_CHITOI);
				imp.Add(YAKU.DORA, 	YakuName.YN_DORA);
				imp.Add(YAKU.HAKU, 	YakuName.YN_HAKU);
				imp.Add(YAKU.HATSU, 	YakuName.YN_HATSU);
				imp.Add(YAKU.CHUN, 	YakuName.YN_CHUN);
				imp.Add(YAKU.MENFUOMPAI, 	YakuName.YN_TON);
				imp.Add(YAKU.CHANFUOMPAI, 	YakuName.YN_NAN);
				imp.Add(YAKU.CHANTA, 	YakuName.YN_CHANTA);
				imp.Add(YAKU.ITTSU, 	YakuName.YN_ITTSU);
				imp.Add(YAKU.SANSHOKU, 	YakuName.YN_3_DOUJUN);
				imp.Add(YAKU.TOITOI, 	YakuName.YN_TOITOI);
				imp.Add(YAKU.SANSHOKUDOKO, 	YakuName.YN_3_DOUKOU);
				imp.Add(YAKU.HONROTO, 	YakuName.YN_HONROU);
				imp.Add(YAKU.SANANKO, 	YakuName.YN_3_ANKOU);
				imp.Add(YAKU.SANKANTSU, 	YakuName.YN_3_KANTU);
				imp.Add(YAKU.SHOSANGEN, 	YakuName.YN_SHOUSANGEN);
				imp.Add(YAKU.RYAMPEIKO, 	YakuName.YN_RYANPEIKOU);
				imp.Add(YAKU.HONITSU, 	YakuName.YN_HONITU);
				imp.Add(YAKU.JUNCHAN, 	YakuName.YN_JUNCHAN);
				imp.Add(YAKU.CHINITSU, 	YakuName.YN_CHINITU);
				imp.Add(YAKU.TSUISO, 	YakuName.YN_TUISOU);
				imp.Add(YAKU.SUANKO, 	YakuName.YN_4_ANKOU);
				imp.Add(YAKU.RYUISO, 	YakuName.YN_RYUISOU);
				imp.Add(YAKU.SUSHIHO, 	YakuName.YN_SHO_4_SHI);
				imp.Add(YAKU.DAISANGEN, 	YakuName.YN_DAI_3_GEN);
				imp.Add(YAKU.CHINROTO, 	YakuName.YN_CHIN_ROUTOU);
				imp.Add(YAKU.SUKANTSU, 	YakuName.YN_4_KANTU);
				imp.Add(YAKU.CHUREMPOTO, 	YakuName.YN_9_REN);
				imp.Add(YAKU.KOKUSHIMUSO, 	YakuName.YN_KOKUSHI);
				imp.Add(YAKU.TENHO, 	YakuName.YN_TEN_HOU);
				imp.Add(YAKU.CHIHO, 	YakuName.YN_CHI_HOU);
				imp.Add(YAKU.DAISUSHI, 	YakuName.YN_DAI_4_SHI);
				imp.Add(YAKU.SUANKOTANKI, 	YakuName.YN_4_ANKOU);
				imp.Add(YAKU.KOKUSHIJUSAMMEMMACHI, 	YakuName.YN_KOKUSHI);
				imp.Add(YAKU.JUNSEICHUREMPOTO, 	YakuName.YN_9_REN);
				imp.Add(YAKU.KAZOE, 	YakuName.YN_YAKU_MAX);
				this.convTbl = imp;
			}

			public YakuName ToMjYaku(Selnolix.Mahjong.YAKU yaku)
			{
				// A YAKU with no entry maps to YN_NULL rather than throwing.
				if (this.convTbl.ContainsKey(yaku)) {
					return this.convTbl[yaku];
				}
				return YakuName.YN_NULL;
			}

			public Selnolix.Mahjong.YAKU ToSelnolixYaku(YakuName yaku)
			{
				// Searches the table for the first key whose value matches. For a shared name such
				// as YN_4_ANKOU, the key returned depends on Dictionary enumeration order, which
				// the type does not guarantee. Names with no key, such as YN_SHA or YN_REN_HOU,
				// give YAKU.None.
				foreach (YAKU key in this.convTbl.Keys) {
					if (this.convTbl[key] == yaku) {
						return key;
					}
				}
				return YAKU.None;
			}
		}

		//--------------------------------------------------
		// SelnoLix
		public enum SelnoLixMode
		{
			NONE	= 0x00,
			WAIT	= 0x0A,
			DAHAI	= 0x14,
			SHOOT	= 0x1E,
			RESULT	= 0x28,
			RYUKYOKU= 0x32
		}

		/// <summary>
		/// DBGCMD_MAX equals the number of commands listed before it.
		/// </summary>
		public enum SelnolixDbgCmd
		{
			DBGCMD_HAIPAI	= 0x00,
			DBGCMD_TSUMO	= 0x01,
			DBGCMD_MAX		= 0x02
		}

		public enum SelnoLixRecoveryMode
		{
			None = 0,
			Wait = 1,
			Shoot = 2,
			Dahai = 3,
			Result = 4,
			Menu = 5
		}

		/// <summary>
		/// Raw status ints from the wire are cast into this enum, so a value other than 0 to 2
		/// gives an unnamed member.
		/// </summary>
		public enum PlayStat
		{
			NORMAL = 0x00,
			PARENCHAN = 0x01,
			YAKUMAN = 0x02
		}
		
		/// <summary>
		/// Numbered by position from 0 to 8. After YL_04HAN the han in each name is larger than its
		/// position, for example YL_08HAN = 6.
		/// </summary>
		public enum YakuLevel
		{
			YL_NONE,
			YL_01HAN,
			YL_02HAN,
			YL_03HAN,
			YL_04HAN,
			YL_06HAN,
			YL_08HAN,
			YL_11HAN,
			YL_YAKUMAN		// 8挿し、 ダブル役満、 トリプル役満、ローカル役満
		}

		/// <summary>
		/// Values 0 to 50 are explicit, and YN_YAKU_MAX takes 51 implicitly. That is the name
		/// ConvYakuName gives to KAZOE.
		/// </summary>
		public	enum	YakuName
		{
			YN_NULL = 0,
			YN_REACH = 	1,
			YN_W_REACH = 	2,
			YN_IPPATSU = 	3,
			YN_TUMO = 	4,
			YN_PINFU = 	5,
			YN_TANYAO = 	6,
			YN_CHANKAN = 	7,
			YN_HAITEI = 	8,
			YN_HOUTEI = 	9,
			YN_RINSHAN = 	10,
			YN_IIPEIKOU = 	11,
			YN_CHITOI = 	12,
			YN_DORA = 	13,
			YN_HAKU = 	14,
			YN_HATSU = 	15,
			YN_CHUN = 	16,
			YN_TON = 	17,
			YN_NAN = 	18,
			YN_SHA = 	19,
			YN_PEI = 	20,
			YN_CHANTA = 	21,
			YN_ITTSU = 	22,
			YN_3_DOUJUN = 	23,
			YN_TOITOI = 	24,
			YN_3_DOUKOU = 	25,
			YN_HONROU = 	26,
			YN_3_ANKOU = 	27,
			YN_3_KANTU = 	28,
			YN_SHOUSANGEN = 	29,
			YN_RYANPEIKOU = 	30,
			YN_HONITU = 	31,
			YN_JUNCHAN = 	32,
			YN_NAGASHI_MANGAN = 	33,
			YN_CHINITU = 	34,
			YN_TUISOU = 	35,
			YN_4_ANKOU = 	36,
			YN_RYUISOU = 	37,
			YN_SHO_4_SHI = 	38,
			YN_DAI_3_GEN = 	39,
			YN_CHIN_ROUTOU = 	40,
			YN_4_KANTU = 	41,
			YN_9_REN = 	42,
			YN_KOKUSHI = 	43,
			YN_TEN_HOU = 	44,
			YN_CHI_HOU = 	45,
			YN_REN_HOU = 	46,
			YN_DAI_4_SHI = 	47,
			YN_4_ANKOU_TANKI = 	48,
			YN_KOKUSHI_13_MEN = 	49,
			YN_9_REN_9_MACHI = 	50,
			YN_YAKU_MAX
		}

		//--------------------------------------------------
		// class SelnoLix
		public class YakuOdds
		{
			/// <summary>
			/// One row of the odds table: a han level and the payout odds for it, built from the
			/// CNF_ODDS message.
			/// </summary>
			public readonly YakuLevel level;
			public readonly int odds;

			public YakuOdds(YakuLevel y, int o)
			{
				this.level = y;
				this.odds = o;
			}
		}

		public class spYakuOddsList
		{
			public readonly List<YakuOdds> oddsList;

			public spYakuOddsList(List<YakuOdds> o)
			{
				// Copies the list, so later changes to the caller's list do not reach this object.
				// The YakuOdds items themselves are shared.
				this.oddsList = new List<YakuOdds>(o);
			}
		}

		public class spRecoverySelnoLix
		{
			public readonly SelnoLixMode scene;
			public readonly PlayStat stat;
			public readonly int betRate;
			public readonly bool isRMode;

			/// <summary>
			/// isRMode is true only when the object comes from a RECOVERY_MODE reply. When
			/// makeRecoveryMode builds it from the first game packet, it is false.
			/// </summary>
			public spRecoverySelnoLix(SelnoLixMode sc, PlayStat st, int b, bool rm)
			{
				this.scene = sc;
				this.stat = st;
				this.betRate = b;
				this.isRMode = rm;
			}
		}

		public class spPlayerBet
		{
			public readonly int betRate;

			public spPlayerBet(int b)
			{
				this.betRate = b;
			}
		}

		public class Mentsu
		{
			public readonly List<int> pais;

			public Mentsu(List<int> p)
			{
				// Stores the given list itself, not a copy, so later changes to that list show
				// through.
				this.pais = p;
			}
		}

		public class TenpaiInfo
		{
			public readonly int type;
			public readonly List<Mentsu> mentsu;

			public TenpaiInfo(int t, List<Mentsu> m)
			{
				this.type = t;
				// Keeps the caller's mentsu list by reference, like Mentsu.
				this.mentsu = m;
			}
		}

		public class spGameHaipai
		{
			public readonly int gold;
			public readonly int mjchip;
			public readonly int cchip;
			public readonly int level;
			public readonly int omoDora;
			public readonly int uraDora;
			public readonly int zandan;
			public readonly PlayStat status		;
			public readonly bool tenhou;
			public readonly int tsumo;
			public readonly List<int> haipai;
			
			public spGameHaipai(int g, int m, int c, int l, int od, int ud, int z, PlayStat s, bool t, int tm, List<int> h)
			{
				this.gold = g;
				this.mjchip = m;
				this.cchip = c;
				this.level = l;
				this.omoDora = od;
				this.uraDora = ud;
				this.zandan = z;
				this.status = s;
				this.tenhou = t;
				this.tsumo = tm;
				// Copies the hand so that appending the drawn tile below does not change the
				// caller's list.
				this.haipai = new List<int>(h);
				// With tenhou set, the drawn tile is appended so the hand is complete for display.
				// For example, 13 tiles plus draw 7 gives 14 entries ending in 7.
				if (this.tenhou) {
					this.haipai.Add(this.tsumo);
				}
			}
		}

		public class spPlayerDahai
		{
			public readonly bool richi;
			public readonly int pos;
			public readonly int sutehai;
			
			public spPlayerDahai(bool r, int p, int s)
			{
				this.richi = r;
				this.pos = p;
				this.sutehai = s;
			}
		}

		public class spGameTsumo
		{
			public readonly int gold;
			public readonly int mjchip;
			public readonly int cchip;
			public readonly int level;
			public readonly int pai;
			public readonly int zandan;
			public readonly PlayStat status;
			public readonly bool richi;
			public readonly bool replay;
			public readonly bool agari;
			public readonly List<int> tehai;
			public readonly int omo_dora;
			public readonly int ura_dora;
			
			public spGameTsumo(int g, int m, int c, int l, int p, int z, PlayStat s, bool ri, bool rp, bool a, List<int> t,
				int o, int u)
			{
				this.gold = g;
				this.mjchip = m;
				this.cchip = c;
				this.level = l;
				this.pai = p;
				this.zandan = z;
				this.status = s;
				this.richi = ri;
				this.replay = rp;
				this.agari = a;
				// Copies the hand, so later changes to the server object do not reach this
				// snapshot.
				this.tehai = new List<int>(t);
				this.omo_dora = o;
				this.ura_dora = u;
			}
		}

		public class spPlayerAgari
		{
			public readonly int yakuman;
			public readonly int han;
			public readonly int nbOmoDora;
			public readonly int nbUraDora;
			public readonly List<int> tehai;
			public readonly List<Mentsu> mentsu;
			public readonly List<int> yaku;
			
			/// <summary>
			/// Copies the hand and yaku lists, so later changes to the caller's lists do not reach
			/// this object.
			/// </summary>
			public spPlayerAgari(int ym, int h, int od, int ud, List<int> t, List<int> y)
			{
				this.yakuman = ym;
				this.han = h;
				this.nbOmoDora = od;
				this.nbUraDora = ud;
				this.tehai = new List<int>(t);
				this.yaku = new List<int>(y);
			}
		}

		public class spSelnoLixResult
		{
			public readonly int gold;
			public readonly int mjchip;
			public readonly int cchip;
			public readonly int level;
			public readonly SelnoLixMode nextMode;
			public readonly PlayStat status;
			public readonly int yakuman;
			public readonly int han;
			public readonly YakuLevel yakuLevel;
			public readonly int nbOmoDora;
			public readonly int nbUraDora;
			public readonly int win;
			public readonly int last_win;
			public readonly int renchan;
			public readonly int odds;
			public readonly List<int> tehai;
			public readonly List<int> yaku;
			public readonly int yakuman_count;
			public readonly int yakuman_renchan;
			
			/// <summary>
			/// Copies tehai and yaku. The other values are stored as received, and nextMode is
			/// whatever the caller passes.
			/// </summary>
			public spSelnoLixResult(int g, int m, int c, int l, SelnoLixMode nm, PlayStat s,int ym,int h, YakuLevel yl, int od, int ud, int w, int lw, int r, int o, List<int> t, List<int> y,
				int yc, int yr)
			{
				this.gold = g;
				this.mjchip = m;
				this.cchip = c;
				this.level = l;
				this.nextMode = nm;
				this.status = s;
				this.yakuman = ym;
				this.han = h;
				this.yakuLevel = yl;
				this.nbOmoDora = od;
				this.nbUraDora = ud;
				this.win = w;
				this.last_win = lw;
				this.renchan = r;
				this.odds = o;
				this.tehai = new List<int>(t);
				this.yaku = new List<int>(y);
				this.yakuman_count = yc;
				this.yakuman_renchan = yr;
			}
		}

		public class spRyukyoku
		{
			public readonly int gold;
			public readonly int mjchip;
			public readonly int cchip;
			public readonly int level;

			public spRyukyoku(int g, int m, int c, int l)
			{
				this.gold = g;
				this.mjchip = m;
				this.cchip = c;
				this.level = l;
			}
		}

		public class spGiveup
		{
			public readonly int gold;
			public readonly int mjchip;
			public readonly int cchip;
			public readonly int level;

			public spGiveup(int g, int m, int c, int l)
			{
				this.gold = g;
				this.mjchip = m;
				this.cchip = c;
				this.level = l;
			}
		}

		public class spSelectBet
		{
			/// <summary>
			/// Index and Rate as chosen or confirmed. IsEnableBetRate treats a Rate above 0 as a
			/// usable bet.
			/// </summary>
			public readonly int Index;
			public readonly int Rate;
			
			public spSelectBet(int i,int r)
			{
				this.Index = i;
				this.Rate = r;
			}
		}

		public class spDebugSelnoLix
		{
			public SelnolixDbgCmd dbg_cmd;
			public List<int> datas;
			/// <summary>
			/// Stores the debug command and the caller's data list by reference, without copying.
			/// </summary>
			public spDebugSelnoLix(SelnolixDbgCmd dbg, List<int> dat)
			{
				this.dbg_cmd = dbg;
				this.datas = dat;
			}
		}
	}
}
