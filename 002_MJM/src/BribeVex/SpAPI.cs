/*
 * Keeps the whole state of a mahjong match in static fields: mode and connection flags, the
 * matched players' data, the table, per-player stats, a client-built wall, replay playback and
 * recovery flags. Game sequences poll the Is… getters and call the Send…/Set… methods. When
 * isVsNetwork is false, most readiness getters return true and sends loop back locally, so a local
 * game runs on this class alone. A match starts with Init. Each hand is dealt by DealKyoku (or
 * from replay records), closed by SetKyokuFinish and SettleKyoku, and moved on by SendReady or
 * SendFinishKyoku.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MJM;

namespace BribeVex
{
	/// <summary>
	/// 対局APIの窓口: holds the state of the current match (mode, network flags, recovery,
	/// replay, the table data and each player's play data) that the game sequences read and
	/// set. With no game server connected, every send is kept locally and the state answers
	/// from what the client itself has set.
	/// </summary>
	public static class SpAPI
	{
		//--------------------------------------------------
		// enums
		//--------------------------------------------------
		public enum ErrorType
		{
			None = 0,
		}

		/// <summary>中断理由</summary>
		public enum ROI
		{
			NONE = 0,
			SUSPENDED,
			TIMEUP,
			SERVER_ERROR,
			SAVE_FAILED,
		}

		public enum ReplayRule
		{
			NORMAL = 0,
			MJ,
			DORA2,
			AKA2,
			AKA2DORA2,
			IKKYOKU,
			CHIP,
			WAREME,
			ZOUSHOKU,
			KUITAN_NASHI,
			INFLATION,
			DEFLATION,
			M_LEAGUE,
		}

		public enum RecoveryMode
		{
			None = 0,
			Start,
			Receive,
			Error,
		}

		public enum MjSequence
		{
			Init = 0,
			Haipai,
			Agari,
			Ryukyoku,
			YakuDisp,
			ScoreDisp,
			FinishKyoku,
			Result,
		}

		public enum Destnation
		{
			ToMs = 0,
			ToGs,
		}

		//--------------------------------------------------
		// data
		//--------------------------------------------------
		/// <summary>対戦相手の情報（マッチングで交換する）</summary>
		public struct VsPlayerData
		{
			public uint user_id;
			public int player_id;
			public int dani;
			public int rating;
			public int seed1;
			public int seed2;
			public int chara_type;
			public uint chara_item_id;
			public uint voice_item_id;
			public uint bg_item_id;
			public uint waku_item_id;
			public uint surface_item_id;
			public int league;
			public int user_account_type;
			public int call_id;
			public string name;
			public string shop;
			public string city;
			public string town;
			public string degree1;
			public string degree2;
			public int straight_victories_doubleup;
			public uint group_id;
			public int tournament_stage_id;

			/// <summary>
			/// degree1 and degree2 are not parameters and always start empty; every other field
			/// takes the argument of the same name.
			/// </summary>
			public VsPlayerData(uint user_id, int player_id, int dani, int rating, int seed1, int seed2,
				int chara_type, uint chara_item_id, uint voice_item_id, uint bg_item_id, uint waku_item_id,
				uint surface_item_id, int league, int user_account_type, int call_id,
				string name, string shop, string city, string town,
				int straight_victories_doubleup, uint group_id, int tournament_stage_id)
			{
				this.user_id = user_id;
				this.player_id = player_id;
				this.dani = dani;
				this.rating = rating;
				this.seed1 = seed1;
				this.seed2 = seed2;
				this.chara_type = chara_type;
				this.chara_item_id = chara_item_id;
				this.voice_item_id = voice_item_id;
				this.bg_item_id = bg_item_id;
				this.waku_item_id = waku_item_id;
				this.surface_item_id = surface_item_id;
				this.league = league;
				this.user_account_type = user_account_type;
				this.call_id = call_id;
				this.name = name;
				this.shop = shop;
				this.city = city;
				this.town = town;
				this.degree1 = string.Empty;
				this.degree2 = string.Empty;
				this.straight_victories_doubleup = straight_victories_doubleup;
				this.group_id = group_id;
				this.tournament_stage_id = tournament_stage_id;
			}
		}

		/// <summary>プレイヤーごとの対局データ</summary>
		public class PDplayer
		{
			/// <summary>
			/// Init creates one per player with seat equal to its index and rank 1 to 4 by index;
			/// MakeAbsoluteRank later rewrites score, rank and abs_rank.
			/// </summary>
			public int player_id;
			public int seat;
			public int score;
			public int rank;
			public int abs_rank;
			public int kyoutaku_ten;
			public int nb_agari;
			public int nb_furikomi;
			public int max_han;
			public int max_mangan_num;
			public int agari_junme;
			public int agari_han;
			public int nb_tsumoagari;
			public int nb_agari_dora;
			public int nb_agari_shuntsu;
			public int furikomi_han;
			public int nb_richi;
			public int nb_naki;
			public int nb_tenpai;
			public int nb_yakuman;
			public string seed = string.Empty;
		}

		/// <summary>場のデータ</summary>
		public class BaData
		{
			public int ba_kaze;
			public int kyoku;
			public int honba;
			public int kyoutaku;
			public int chicha;
			/// <summary>
			/// Index is the player id and value is the seat, so by default player i sits at seat i.
			/// GetSeat reads it directly, and GetPlayerIdBySeat searches it, returning -1 for a
			/// seat no player holds.
			/// </summary>
			public int[] seat = new int[] { 0, 1, 2, 3 };
			/// <summary>
			/// Indexed by player id. Init fills it with the rule's start point, SettleKyoku and
			/// AddKyoutaku change it, and MakeAbsoluteRank copies it into the PDplayer entries.
			/// </summary>
			public int[] score = new int[PLAYER_MAX];
		}

		/// <summary>局終了時のプレイヤーデータ（アガリ牌と手牌）</summary>
		public struct FinKyokuPlData
		{
			public int player_id;
			public int tenpai;
			public List<PaiNum> agari_list1;
			public List<PaiNum> agari_list2;
			public List<PaiNum> menzen_tehai;
		}

		public class PaoInfo
		{
			/// <summary>
			/// One entry per player, -1 meaning no pao player. A new array holds 0, which
			/// IsPaoPlayer counts as set, so InitInfo has to run first; Init does this for paoInfo.
			/// </summary>
			private int[] paoPlayer = new int[PLAYER_MAX];

			public void InitInfo()
			{
				for (int i = 0; i < paoPlayer.Length; i++) { paoPlayer[i] = -1; }
			}

			public bool IsPaoPlayer()
			{
				foreach (int p in paoPlayer) { if (p >= 0) { return true; } }
				return false;
			}

			public int GetPaoPlayer(int player_id)
			{
				return paoPlayer[player_id];
			}

			public void SetPaoPlayer(int player_id, int pao_player_id)
			{
				paoPlayer[player_id] = pao_player_id;
			}
		}

		public static class SendDummyPacket
		{
			public static int sendInterval;

			public static void SetSendInterval(int interval)
			{
				sendInterval = interval;
			}
		}

		//--------------------------------------------------
		// public fields
		//--------------------------------------------------
		public static ROI reason_of_interruption = ROI.NONE;
		public static int select_table_id;
		public static int select_bet_rate;
		public static bool rule_server;
		public static int start_point = 25000;
		public static int return_point = 30000;
		public static int chip_rate;
		/// <summary>
		/// Uma per final rank, first to fourth; the four defaults sum to zero.
		/// </summary>
		public static int[] uma = new int[] { 20, 10, -10, -20 };
		public static PaoInfo paoInfo = new PaoInfo();

		//--------------------------------------------------
		// state
		//--------------------------------------------------
		public const int PLAYER_MAX = 4;

		/// <summary>
		/// False means play without a game server. Many Is… getters then return true whatever their
		/// flag holds, and SendAction, SendReady and SendFinishKyoku act locally.
		/// </summary>
		private static bool isVsNetwork;
		private static bool isReplayGSE;
		/// <summary>
		/// None outside recovery. RecoveryStart sets Start and SendRecoverReplay sets Receive;
		/// IsRecoveryMode is true for any value but None.
		/// </summary>
		private static RecoveryMode recoveryMode = RecoveryMode.None;

		// ゲーム開始パラメータ
		private static uint playCount;
		private static uint userID;
		private static uint tableID;
		private static uint gameMode;
		private static int randID;
		private static uint pvGroupID;
		private static string matchingServerName = string.Empty;
		private static uint msID;
		private static uint matchNo;
		private static DateTime startTime = DateTime.Now;
		/// <summary>
		/// Only get_arg_no advances this counter.
		/// </summary>
		private static int argNo;

		// 対戦プレイヤー
		private static int myID;
		/// <summary>
		/// One nullable entry per player id, where null means no data for that player yet. Network
		/// play counts as ready only once all four are filled.
		/// </summary>
		private static VsPlayerData?[] vsPlayers = new VsPlayerData?[PLAYER_MAX];
		private static bool isMatchingFinish;
		private static bool isGameStart;
		private static bool isConnect;
		private static bool isFinish;
		private static bool isErrorHappened;
		private static bool isPreconnectMode;
		private static bool isBusyAuth;
		private static bool isPushDisconnectErrButton;
		private static bool isPushResultButton;
		private static bool matchingInfoSaved;
		/// <summary>
		/// Only SendReady sets an entry, and only the local player's; Init clears them all.
		/// </summary>
		private static bool[] isReady = new bool[PLAYER_MAX];
		private static MJM.Network.Playdata.SoudatuInfo? soudatuInfo;

		// 局の状態
		private static BaData baData = new BaData();
		/// <summary>
		/// Null until Init runs; isExistPDplayer reports this, and MakeAbsoluteRank returns early
		/// while it is null.
		/// </summary>
		private static PDplayer[] pdPlayers;
		/// <summary>
		/// Player id of the dealer, set by DealKyoku, advanceBa, loadReplay and
		/// SetKyokuDataForTrainingMode.
		/// </summary>
		private static int oyaID;
		private static int actID;
		/// <summary>
		/// All three hand counters rise together in SendFinishKyoku and return to 0 in Init;
		/// totalKyokuCount also feeds DealKyoku's shuffle seed.
		/// </summary>
		private static int kyokuCount;
		private static int gsKyokuCount;
		private static int totalKyokuCount;
		private static bool isKyokuInit;
		private static bool isKyokuReady;
		private static bool isHaipaiReady;
		private static bool isKyokuFinish;
		private static bool isAgariFinish;
		private static bool isGameFinish;
		private static bool isRyukyoku;
		private static bool isTochuRyukyoku;
		private static bool isTochuRyukyokuEnable = true;
		private static Game.Console.WarnWindow.Type ryukyokuType = Game.Console.WarnWindow.Type.NONE;
		private static bool isRecvKyokuPlayData;
		private static bool[] isTenpai = new bool[PLAYER_MAX];
		/// <summary>
		/// Starting hand per player id, each tile stored as its PaiNum with 0x80 set for a red
		/// tile. A player not dealt in keeps null; with three players that is player 3.
		/// </summary>
		private static int[][] haipai = new int[PLAYER_MAX][];
		private static int yamaNum;
		private static uint[] yamaIndef = new uint[0];	// 曖昧ビット: the game server's; none with no server
		private static int haipaiDoraMax;
		/// <summary>
		/// Consecutive wins by the local player, kept by SetKyokuFinish; renzokuAgariMax keeps the
		/// longest streak since Init.
		/// </summary>
		private static int renzokuAgari;
		private static int renzokuAgariMax;
		private static int[] tobashi = new int[PLAYER_MAX];
		private static List<PaiNum> kyokuAgariPai = new List<PaiNum>();
		private static Game.ScoreDisplayParam scoreDisplayParam;
		private static Game.YakuDisplayParam yakuDisplayParam;
		private static float[] playerTime = new float[PLAYER_MAX];
		private static List<PaiNum>[] nagashiManganSutehai = new List<PaiNum>[PLAYER_MAX];
		private static MjSequence disconnectSequence = MjSequence.Init;
		private static int kyokuDisconnect = -1;
		private static bool actionProcessWait;
		private static int waremePlayerID = -1;
		private static int[] daiuchiSeat = new int[0];

		// リプレイ
		private static string replayFileName;
		private static bool replayRaw;
		private static bool replayWait;
		private static bool replayActionOK;
		private static ReplayRule replayRule = ReplayRule.NORMAL;

		// 復帰
		private static byte[] recoveryData;
		private static MJM.Network.Login.RecoveryData recoveryStartData;
		private static bool isRecoveryResult;
		private static bool isFinishRecovery;
		private static bool isRecoveryFailed;
		private static int recoveryErrorCount;
		private static int recoverFinishID;
		private static int recoveryInfoAri;
		private static int recoveryInfoNasi;
		private static int connectCtr;

		// 調査
		private static List<int[]> investigationAction = new List<int[]>();
		private static int investigationTehai = -1;
		private static Hashtable investigationRecovery;

		//--------------------------------------------------
		// log
		//--------------------------------------------------
		public static void swrDebugPrint(string message)
		{
			// Writes through Unity's Debug.Log; replay playback traces each command it plays with
			// it.
			UnityEngine.Debug.Log(message);
		}

		public static void swrErrorPrint(string message)
		{
			UnityEngine.Debug.LogError(message);
		}

		/// <summary>
		/// Pre-increments, so the first call returns 1 and each later call a new number. get_arg_id
		/// returns the last number issued without advancing.
		/// </summary>
		public static int get_arg_no()
		{
			return ++argNo;
		}

		public static int get_arg_id()
		{
			return argNo;
		}

		//--------------------------------------------------
		// mode
		//--------------------------------------------------
		public static bool IsVsNetwork() { return isVsNetwork; }
		public static void SetVsNetwork(bool flag) { isVsNetwork = flag; }
		public static bool IsReplayGSE() { return isReplayGSE; }
		public static void SetGSEReplay(bool flag) { isReplayGSE = flag; }
		public static bool IsRecoveryMode() { return recoveryMode != RecoveryMode.None; }
		public static RecoveryMode GetRecoveryMode() { return recoveryMode; }
		public static void SetRecoveryMode(RecoveryMode mode) { recoveryMode = mode; }
		public static bool IsPreconnectMode() { return isPreconnectMode; }
		public static int GetGameMode() { return (int)gameMode; }
		public static void SetPvGroupID(uint id) { pvGroupID = id; }

		public static void SetGameStartParam(uint playCount, uint user_id, uint table_id, uint Class, int rand_id)
		{
			SpAPI.playCount = playCount;
			SpAPI.userID = user_id;
			SpAPI.tableID = table_id;
			// The Class argument becomes gameMode, which GetGameMode returns as an int.
			SpAPI.gameMode = Class;
			SpAPI.randID = rand_id;
		}

		/// <summary>
		/// 対局の初期化: the local player's data takes the first seat; the table starts at East 1
		/// with every player on the start score.
		/// </summary>
		public static void Init(VsPlayerData myData, bool isMiore)
		{
			// myID must be set before ClrVsPlayerData, which keeps only the myID slot. The local
			// data therefore ends up alone in slot 0.
			myID = 0;
			myData.player_id = myID;
			ClrVsPlayerData();
			vsPlayers[myID] = myData;
			startTime = DateTime.Now;
			isFinish = false;
			isErrorHappened = false;
			isGameFinish = false;
			isBusyAuth = false;
			// a network game connects the game link to the matching server that the play's authorization named
			isConnect = !isVsNetwork || Sphingo.swrConnect(matchingServerName);
			reason_of_interruption = ROI.NONE;
			baData = new BaData();
			baData.kyoku = 1;
			pdPlayers = new PDplayer[PLAYER_MAX];
			for (int i = 0; i < PLAYER_MAX; i++) {
				baData.score[i] = Game.Rule.GetStartPoint();
				// Ranks start as 1 to 4 by player id until MakeAbsoluteRank recomputes them from
				// scores.
				pdPlayers[i] = new PDplayer() { player_id = i, seat = i, score = baData.score[i], rank = i + 1, abs_rank = i + 1 };
				isReady[i] = false;
				isTenpai[i] = false;
				tobashi[i] = 0;
				playerTime[i] = 0f;
			}
			oyaID = 0;
			kyokuCount = 0;
			gsKyokuCount = 0;
			totalKyokuCount = 0;
			renzokuAgari = 0;
			renzokuAgariMax = 0;
			paoInfo.InitInfo();
			// loadReplay runs last because its INIT_KYOKU record overwrites the round, dealer,
			// honba, deposits and scores set above.
			if (isReplayGSE) { loadReplay(); }
		}

		/// <summary>
		/// Marks the match finished, drops the connection flag and calls Sphingo.swrDisconnect, in
		/// local play as well.
		/// </summary>
		public static void Finish(bool epfFlag = false)
		{
			isFinish = true;
			isConnect = false;
			Sphingo.swrDisconnect();
		}

		public static void DebugFinish() { Finish(false); }
		public static bool IsFinish() { return isFinish; }
		/// <summary>
		/// Always true in local play. In network play it holds what Sphingo.swrConnect returned in
		/// Init or ReconnectMS, until Finish or FinishCommandManager clears it.
		/// </summary>
		public static bool IsConnect() { return isConnect || !isVsNetwork; }
		public static bool IsErrorHappened() { return isErrorHappened; }
		public static void ClearConnectCtr() { connectCtr = 0; }
		public static void ClrBusyAuth() { isBusyAuth = false; }
		public static void FinishCommandManager() { isConnect = false; }

		/// <summary>
		/// Each attempt is counted in connectCtr, which ClearConnectCtr resets, and connects with
		/// the stored matchingServerName.
		/// </summary>
		public static void ReconnectMS(string name)
		{
			connectCtr++;
			isConnect = !isVsNetwork || Sphingo.swrConnect(matchingServerName);
		}

		//--------------------------------------------------
		// matching
		//--------------------------------------------------
		public static void SetMatchingServerName(string name) { matchingServerName = name; }
		public static uint GetMSID() { return msID; }
		public static uint GetMatchNo() { return matchNo; }
		/// <summary>
		/// Year first with a 24-hour clock, taken from startTime, which Init resets to the current
		/// time.
		/// </summary>
		public static string GetStartTimeString() { return startTime.ToString("yyyy/MM/dd HH:mm:ss"); }
		public static bool IsMatchingFinish() { return isMatchingFinish || !isVsNetwork; }
		public static bool IsGameStart() { return isGameStart || !isVsNetwork; }
		public static void ClrGameStart() { isGameStart = false; }
		public static void SendMatchingFinish() { isMatchingFinish = true; }
		/// <summary>
		/// Resets matching for a new round: both progress flags are cleared and any stored
		/// soudatuInfo is forgotten.
		/// </summary>
		public static void InitMatchingInfo() { isMatchingFinish = false; isGameStart = false; soudatuInfo = null; }
		/// <summary>
		/// Only records a flag and always returns true; ExistMatchingInfo and DeleteMatchingInfo
		/// read and clear that flag.
		/// </summary>
		public static bool SaveMatchingInfo() { matchingInfoSaved = true; return true; }
		public static bool ExistMatchingInfo() { return matchingInfoSaved; }
		public static void DeleteMatchingInfo() { matchingInfoSaved = false; }
		public static MJM.Network.Playdata.SoudatuInfo? GetSoudatuInfo() { return soudatuInfo; }

		/// <summary>総打ち情報のレベルを小さい順に並べたもの</summary>
		public static MJM.Network.Playdata.SoudatuInfo SortSoudatuInfo()
		{
			// With no info yet, the struct's default comes back, all fields zero.
			if (soudatuInfo == null) { return default(MJM.Network.Playdata.SoudatuInfo); }
			var info = soudatuInfo.Value;
			int[] lv = new int[] { info.lv1, info.lv2, info.lv3, info.lv4 };
			// Sorting ascending means levels 3, 1, 4, 2 come back as lv1 to lv4 = 1, 2, 3, 4,
			// while flag and gen_num are kept as they were.
			Array.Sort(lv);
			return new MJM.Network.Playdata.SoudatuInfo(info.flag, info.gen_num, lv[0], lv[1], lv[2], lv[3]);
		}

		/// <summary>
		/// The data becomes the local player's own entry with player_id forced to myID; nothing
		/// here sends it anywhere.
		/// </summary>
		public static void SendVsPlayerData(VsPlayerData data, Destnation dest)
		{
			data.player_id = myID;
			vsPlayers[myID] = data;
		}

		public static void ClrVsPlayerData()
		{
			// Opponent entries become null, while the local entry stays.
			for (int i = 0; i < PLAYER_MAX; i++) {
				if (i != myID) { vsPlayers[i] = null; }
			}
		}

		public static bool GetVsPlayerData(int player_id, out VsPlayerData data)
		{
			// Ids outside 0 to 3 and empty slots give a default struct and false. GetUserID and
			// GetCallID then return 0, and GetAccountType returns the default account type.
			if (player_id < 0 || player_id >= PLAYER_MAX || vsPlayers[player_id] == null) {
				data = default(VsPlayerData);
				return false;
			}
			data = vsPlayers[player_id].Value;
			return true;
		}

		public static bool IsVsPlayerDataReady()
		{
			if (!isVsNetwork) { return true; }
			// In network play all four slots must be filled, whatever player count the rule sets.
			foreach (var p in vsPlayers) { if (p == null) { return false; } }
			return true;
		}

		public static int GetVsPlayers()
		{
			int n = 0;
			foreach (var p in vsPlayers) { if (p != null) { n++; } }
			return n;
		}

		public static int GetMatchingPlayers() { return GetVsPlayers(); }

		public static int GetMyDaniFromVSPL()
		{
			// Returns 0 when the local player's own entry is empty.
			return vsPlayers[myID] != null ? vsPlayers[myID].Value.dani : 0;
		}

		public static uint GetMyUserID() { return GetUserID(myID); }

		public static uint GetUserID(int player_id)
		{
			VsPlayerData data;
			return GetVsPlayerData(player_id, out data) ? data.user_id : 0;
		}

		public static UserAccountType GetAccountType(NORLATEC.MahjongDefine.SeatType seat)
		{
			VsPlayerData data;
			// The seat is turned into a player id first. A seat nobody holds gives -1, which
			// GetVsPlayerData rejects.
			return GetVsPlayerData(GetPlayerIdBySeat((int)seat), out data) ? (UserAccountType)data.user_account_type : default(UserAccountType);
		}

		public static int GetCallID(NORLATEC.MahjongDefine.SeatType seat)
		{
			VsPlayerData data;
			return GetVsPlayerData(GetPlayerIdBySeat((int)seat), out data) ? data.call_id : 0;
		}

		//--------------------------------------------------
		// players / seats
		//--------------------------------------------------
		public static int GetMyID() { return myID; }
		/// <summary>
		/// Direct array read, so player_id must be 0 to 3.
		/// </summary>
		public static int GetSeat(int player_id) { return baData.seat[player_id]; }
		public static int GetPlayerID(int seat) { return GetPlayerIdBySeat(seat); }

		public static int GetPlayerIdBySeat(int seat)
		{
			for (int i = 0; i < PLAYER_MAX; i++) {
				if (baData.seat[i] == seat) { return i; }
			}
			return -1;
		}

		public static int GetOyaID() { return oyaID; }
		public static bool IsChicha() { return baData.chicha == myID; }

		/// <summary>自風: 親から数えた席の位置</summary>
		public static int GetKaze(int player_id)
		{
			return GetKaze(player_id, oyaID);
		}

		/// <summary>自風 (親 oya_id): three players count their seats past the empty one, player 3's, whose wind is North</summary>
		public static int GetKaze(int player_id, int oya_id)
		{
			// Counts seats forward from the dealer's seat. With default seating and dealer player
			// 1, player 0 gets (0 − 1 + 4) % 4 = 3.
			int kaze = (GetSeat(player_id) - GetSeat(oya_id) + PLAYER_MAX) % PLAYER_MAX;
			if (Game.Rule.GetPlayers() != 3) {
				return kaze;
			}
			// With three players, winds past the empty seat shift down one. Example with dealer
			// player 1: the empty seat sits at (3 − 1 + 4) % 4 = 2, so player 0's raw 3 becomes 2.
			// Players 1, 2 and 0 thus get winds 0, 1 and 2.
			int empty = (GetSeat(3) - GetSeat(oya_id) + PLAYER_MAX) % PLAYER_MAX;
			return player_id == 3 ? (int)NORLATEC.MahjongDefine.Kaze.Pei : kaze > empty ? kaze - 1 : kaze;
		}

		public static int GetMyKaze() { return GetKaze(myID); }
		public static bool IsActionPlayer() { return actID == myID; }
		public static int GetActID() { return actID; }
		/// <summary>準備完了: with no game server, a hand that has ended moves the table on to the next (see SendFinishKyoku)</summary>
		public static void SendReady()
		{
			isReady[myID] = true;
			// A second call after the table has moved on does nothing more, because
			// SendFinishKyoku clears isKyokuFinish.
			if (!isVsNetwork && isKyokuFinish) {
				SendFinishKyoku();
			}
		}
		/// <summary>
		/// Every player reads as ready in local play.
		/// </summary>
		public static bool IsReady(int player_id) { return isReady[player_id] || !isVsNetwork; }

		public static bool IsDaiuchiSeat(int seat)
		{
			return Array.IndexOf(daiuchiSeat, seat) >= 0;
		}

		/// <summary>代打ち表示の開始: each other seat that the CPU plays for shows the CPU-play plate</summary>
		public static void DaiuchiDispStart()
		{
			// The loop starts at seat 1, so seat 0's plate is never touched here.
			for (int seat = 1; seat < PLAYER_MAX; seat++) {
				if (IsDaiuchiSeat(seat)) { global::GameConsole.reqDaisouPlate(seat); } else { global::GameConsole.eraseDaisouPlate(seat); }
			}
		}

		public static bool isExistPDplayer() { return pdPlayers != null; }
		public static PDplayer getPDplayer(int player_id) { return pdPlayers[player_id]; }
		public static PDplayer getPDplayerBySeat(int seat) { return pdPlayers[GetPlayerIdBySeat(seat)]; }
		public static PDplayer GetKyokuPlayData() { return pdPlayers[myID]; }
		public static BaData GetbaData() { return baData; }

		/// <summary>順位をつける（点数の高い順、同点は起家に近い方が上）: the rule's players (three leave the empty seat out)</summary>
		public static void MakeAbsoluteRank()
		{
			// Returns early before Init has created pdPlayers.
			if (pdPlayers == null) { return; }
			// Only the rule's player count is ranked; with three players, player 3's entry keeps
			// its old score and rank.
			for (int i = 0; i < Game.Rule.GetPlayers(); i++) {
				int rank = 1;
				// di is the player's seat distance from baData.chicha; on equal scores the nearer
				// seat ranks higher.
				int di = (GetSeat(i) - baData.chicha + PLAYER_MAX) % PLAYER_MAX;
				for (int j = 0; j < Game.Rule.GetPlayers(); j++) {
					if (i == j) { continue; }
					int dj = (GetSeat(j) - baData.chicha + PLAYER_MAX) % PLAYER_MAX;
					// Example with chicha 0 and default seats: scores 30000, 30000, 25000 and
					// 15000 give ranks 1, 2, 3 and 4. Player 1 loses the tie by sitting one seat
					// further on.
					if (baData.score[j] > baData.score[i] || (baData.score[j] == baData.score[i] && dj < di)) { rank++; }
				}
				pdPlayers[i].score = baData.score[i];
				pdPlayers[i].rank = rank;
				pdPlayers[i].abs_rank = rank;
			}
		}

		public static int GetTobashiPlayers(int player_id, bool isPoint)
		{
			return tobashi[player_id];
		}

		public static bool IsExistTobisho()
		{
			// All four score entries are checked, and SettleKyoku ends the game when any is below
			// zero.
			foreach (int s in baData.score) { if (s < 0) { return true; } }
			return false;
		}

		public static void SavePlayerTime(int player_id, float time) { playerTime[player_id] = time; }
		public static float GetPlayerTime(int player_id) { return playerTime[player_id]; }

		//--------------------------------------------------
		// kyoku
		//--------------------------------------------------
		public static int getKyokuCount() { return kyokuCount; }
		public static int getGsKyokuCount() { return gsKyokuCount; }
		public static int getTotalKyokuCount() { return totalKyokuCount; }
		/// <summary>
		/// These three readiness getters are always true in local play, while the finish and draw
		/// getters report their flags as set.
		/// </summary>
		public static bool IsKyokuInit() { return isKyokuInit || !isVsNetwork; }
		public static bool IsKyokuReady() { return isKyokuReady || !isVsNetwork; }
		public static bool IsHaipaiReady() { return isHaipaiReady || !isVsNetwork; }
		public static bool IsKyokuFinish() { return isKyokuFinish; }
		public static bool IsAgariFinish() { return isAgariFinish; }
		public static bool IsGameFinish() { return isGameFinish; }
		public static bool IsRyukyoku() { return isRyukyoku; }
		public static void ClrRyukyoku() { isRyukyoku = false; }
		public static bool IsRyukyokuSync() { return isRyukyoku; }
		public static bool IsTochuRyukyoku() { return isTochuRyukyoku; }
		public static void ClrTochuRyukyoku() { isTochuRyukyoku = false; }
		public static bool IsTochuRyukyokuEnable() { return isTochuRyukyokuEnable; }
		public static Game.Console.WarnWindow.Type GetRyukyokuType() { return ryukyokuType; }
		public static bool IsRecvKyokuPlayData() { return isRecvKyokuPlayData; }
		public static void ClrRecvKyokuPlayData() { isRecvKyokuPlayData = false; }
		public static bool IsTenpai() { return isTenpai[myID]; }
		public static bool IsTenpai(int player_id) { return isTenpai[player_id]; }
		public static int GetYamaNum() { return yamaNum; }
		public static bool HasNextYamahai() { return yamaNum > 0; }
		public static int GetHaipaiDoraMax() { return haipaiDoraMax; }
		public static int GetRenzokuAgari() { return renzokuAgari; }
		public static int GetRenzokuAgariMax() { return renzokuAgariMax; }
		public static List<PaiNum> GetKyokuAgariPai() { return kyokuAgariPai; }
		public static Game.ScoreDisplayParam GetScoreDisplayParam() { return scoreDisplayParam; }
		public static Game.YakuDisplayParam GetYakuDisplayParam() { return yakuDisplayParam; }
		public static int GetWaremePlayerID() { return waremePlayerID; }
		public static int GetWaremePlayerSeat() { return waremePlayerID < 0 ? -1 : GetSeat(waremePlayerID); }

		public static uint getYamaIndef(int index)
		{
			// Out-of-range indexes return 0xffffffff. With yamaIndef holding no entries, every
			// index does.
			return (index >= 0 && index < yamaIndef.Length) ? yamaIndef[index] : 0xffffffff;
		}

		/// <summary>ドラ倍率の番号（1～4）: grows by one each hand of the game.</summary>
		public static int GetAkahaiNum(NORLATEC.MahjongDefine.Kaze baKaze, int kyoku)
		{
			// Capped at 4 by Math.Min. For example, ba kaze value 1 and kyoku 2 give 4 + 2 + 1 =
			// 7, which reads as 4.
			return Math.Min(4, (int)baKaze * PLAYER_MAX + kyoku + 1);
		}

		public static bool IsAllLast()
		{
			return IsAllLast(baData.kyoku, (NORLATEC.MahjongDefine.Kaze)baData.ba_kaze);
		}

		/// <summary>オーラス判定: the last hand of the last wind of the game.</summary>
		public static bool IsAllLast(int kyoku, NORLATEC.MahjongDefine.Kaze kaze)
		{
			// The last wind is 0 in a TONPUU game and 1 otherwise. A four-player TONPUU game is
			// thus at its last hand from kaze 0, kyoku 4 on, including renchan hands there.
			int lastKaze = Game.Rule.GetLength() == Game.Rule.Length.TONPUU ? 0 : 1;
			return (int)kaze >= lastKaze && kyoku >= Game.Rule.GetPlayers();
		}

		public static void GetHaipai(int player_id, int[] tarr)
		{
			// Values keep the 0x80 red flag as stored. A missing or short hand pads tarr with
			// PN_NULL.
			int[] src = haipai[player_id];
			for (int i = 0; i < tarr.Length; i++) {
				tarr[i] = (src != null && i < src.Length) ? src[i] : (int)PaiNum.PN_NULL;
			}
		}

		/// <summary>手牌の上書き: each seat's hand on the table becomes the hand that its player holds (the closing hands)</summary>
		public static void OverWriteTehai()
		{
			for (int seat = 0; seat < PLAYER_MAX; seat++) {
				Game.Player.PlayerBase player = DispManager.getRefPlayerBySeat(seat);
				if (player != null && player.tehai != null) {
					// The held tiles are copied into a new array before the display takes them.
					DispManager.setTehaiArrayDirect(seat, new List<PaiData>(player.tehai.GetTehai()).ToArray());
				}
			}
		}

		/// <summary>親のツモ合図: the deal has been shown; with no game server the table then lets the dealer draw</summary>
		public static void SendFirstTsumo()
		{
			isFirstTsumoSent = true;
		}

		/// <summary>親のツモ合図を受け取る（一度だけ true）</summary>
		public static bool TakeFirstTsumo()
		{
			// Read and clear: the first call after SendFirstTsumo returns true, and later calls
			// return false until it is sent again.
			bool sent = isFirstTsumoSent;
			isFirstTsumoSent = false;
			return sent;
		}

		private static bool isFirstTsumoSent;

		public static void SendFinishKyoku()
		{
			// Clearing the finish flags first makes IsKyokuFinish false, so a repeated SendReady
			// cannot advance the table twice.
			isKyokuFinish = false;
			isAgariFinish = false;
			kyokuCount++;
			gsKyokuCount++;
			totalKyokuCount++;
			// Only local play moves the table here; network play only counts the hand.
			if (!isVsNetwork) {
				advanceBa();
			}
		}

		/// <summary>
		/// 次の局へ: the dealer keeps the seat on a renchan (one more honba); otherwise the deal
		/// moves on, the honba resetting after a win.
		/// </summary>
		private static void advanceBa()
		{
			int players = Game.Rule.GetPlayers();
			// pendingRenchan and pendingAgari come from the latest SettleKyoku, which must run
			// before this. A renchan adds a honba, a win without renchan resets honba to 0, and a
			// draw without renchan still adds one.
			if (pendingRenchan) {
				baData.honba++;
			} else {
				baData.honba = pendingAgari ? 0 : baData.honba + 1;
			}
			// The out arguments are baData's own fields, so the round and hand number change in
			// place.
			nextKyoku(out baData.ba_kaze, out baData.kyoku);
			int chichaSeat = GetSeat(baData.chicha);
			// The dealer is the player kyoku − 1 seats past the chicha's seat, modulo the rule's
			// player count. Chicha at seat 0 with kyoku 3 gives seat 2.
			oyaID = GetPlayerIdBySeat((chichaSeat + baData.kyoku - 1) % players);
		}

		/// <summary>次の局の場風と局: the same on a renchan, else the next hand (past the last, the next wind)</summary>
		private static void nextKyoku(out int ba_kaze, out int kyoku)
		{
			ba_kaze = baData.ba_kaze;
			kyoku = baData.kyoku;
			// On a renchan nothing changes. Otherwise the hand number rises and wraps past the
			// player count, so with four players kyoku 4 becomes kyoku 1 of the next wind.
			if (!pendingRenchan && ++kyoku > Game.Rule.GetPlayers()) {
				kyoku = 1;
				ba_kaze++;
			}
		}

		private static bool pendingRenchan;
		private static bool pendingAgari;

		/// <summary>局の精算: each player's balance is added to the scores.</summary>
		public static void SettleKyoku(int[] balance, bool renchan, bool agari)
		{
			// Entries past the fourth are ignored, and a shorter array leaves the remaining scores
			// unchanged.
			for (int i = 0; i < PLAYER_MAX && i < balance.Length; i++) {
				baData.score[i] += balance[i];
			}
			pendingRenchan = renchan;
			pendingAgari = agari;
			MakeAbsoluteRank();
			// 終局か（局の結果と共に分かる）: the game ends past the last wind or when a player goes below zero
			int ba_kaze, kyoku;
			// The next hand is only computed here into locals, using the flags just stored. In a
			// non-TONPUU game, the last hand of wind 1 without renchan leads to wind 2 > 1 and
			// ends the game; with renchan play goes on unless a score is below zero.
			nextKyoku(out ba_kaze, out kyoku);
			int lastKaze = Game.Rule.GetLength() == Game.Rule.Length.TONPUU ? 0 : 1;
			isGameFinish = ba_kaze > lastKaze || IsExistTobisho();
		}

		/// <summary>リーチ棒を供託に出す</summary>
		public static void AddKyoutaku(int player_id)
		{
			// Takes 1000 points from the player and adds one stick; TakeKyoutaku returns the stick
			// count, not points, and empties the deposit.
			baData.score[player_id] -= 1000;
			baData.kyoutaku++;
		}

		/// <summary>供託を取る（本数を返す）</summary>
		public static int TakeKyoutaku()
		{
			int k = baData.kyoutaku;
			baData.kyoutaku = 0;
			return k;
		}

		public static void SetScoreDisplayParam(Game.ScoreDisplayParam param) { scoreDisplayParam = param; }
		public static void SetYakuDisplayParam(Game.YakuDisplayParam param) { yakuDisplayParam = param; }

		public static void SendIsFinish() { isGameFinish = true; }
		public static void SetSequenceDisconnect(MjSequence seq) { disconnectSequence = seq; }
		public static void SetKyokuDisconnect(int kyoku_count) { kyokuDisconnect = kyoku_count; }
		public static void SetActionProcessWait(bool flag) { actionProcessWait = flag; }

		public static void SetKyokuDataForTrainingMode(int ba_kaze, int kyoku, int honba, int ji_kaze)
		{
			baData.ba_kaze = ba_kaze;
			baData.kyoku = kyoku;
			baData.honba = honba;
			// The dealer is the player ji_kaze seats before the local seat. Local seat 0 with
			// ji_kaze 1 makes seat 3 the dealer, and GetKaze then gives the local player 1.
			oyaID = GetPlayerIdBySeat((GetSeat(myID) - ji_kaze + PLAYER_MAX) % PLAYER_MAX);
		}

		public static void SetNagashiManganSutehai(int player_id, List<PaiNum> sutehai)
		{
			// A copy is kept, so later changes to the caller's list do not reach it.
			nagashiManganSutehai[player_id] = new List<PaiNum>(sutehai);
		}

		/// <summary>
		/// アクション送信: with no game server the action comes straight back to this client's
		/// receivers, as a single-play server would echo it.
		/// </summary>
		public static void SendAction(Game.PlayerAction.ActionData action)
		{
			// In network play nothing is done here.
			if (!isVsNetwork) {
				Game.PlayerAction.ActionReceiver.Recv(action);
			}
		}

		/// <summary>牌データを牌番号（赤は別番号）に変換</summary>
		public static int Paidata2Idx(PaiData pai)
		{
			// Only red fives and the red North get numbers of their own; a red flag on any other
			// tile is dropped and the plain number returned.
			if (pai.aka) {
				switch (pai.paiNum) {
				case PaiNum.PN_MAN_5: return (int)PaiNum.PN_MAN_5R;
				case PaiNum.PN_SOU_5: return (int)PaiNum.PN_SOU_5R;
				case PaiNum.PN_PIN_5: return (int)PaiNum.PN_PIN_5R;
				case PaiNum.PN_PEI: return (int)PaiNum.PN_PEI_R;
				}
			}
			return (int)pai.paiNum;
		}

		public static PaiData Idx2PaiData(int idx)
		{
			return new PaiData((PaiNum)idx);
		}

		//--------------------------------------------------
		// 局の山（通信なしのとき、クライアントで積む）
		//--------------------------------------------------
		private const int WANPAI_NUM = 14;
		/// <summary>
		/// The live wall, drawn from the front; DrawRinshan moves its last tile over to wanpai.
		/// </summary>
		private static List<PaiData> yama = new List<PaiData>();
		/// <summary>
		/// The dead wall. Indices 0, 1 and so on supply kan replacement tiles in order, 4, 6, 8 and
		/// so on hold dora indicators, and 5, 7, 9 and so on hold the matching ura indicators.
		/// </summary>
		private static List<PaiData> wanpai = new List<PaiData>();
		/// <summary>
		/// Counts the kan draws taken this hand; doraOpenCount is 1 after a shuffled deal and 0
		/// after a replay deal, until its OPEN_DORA records arrive.
		/// </summary>
		private static int rinshanCount;
		private static int doraOpenCount;

		/// <summary>
		/// 山を積んで配る: 136 tiles (one red five of each suit; three players drop the 2-8 of
		/// characters), shuffled from the players' seeds and the hand count so a game repeats.
		/// </summary>
		public static void DealKyoku(int oya_id)
		{
			oyaID = oya_id;
			// A replay deals from its records and skips the shuffle entirely.
			if (isReplayGSE) { dealReplay(); return; }
			int seed = totalKyokuCount;
			if (vsPlayers[myID] != null) {
				// The same seeds and the same totalKyokuCount give the same System.Random
				// sequence, so the wall is repeatable, and each new hand's higher count changes
				// it.
				seed += vsPlayers[myID].Value.seed1 * 7919 + vsPlayers[myID].Value.seed2;
			}
			var rand = new Random(seed);
			bool sanma = Game.Rule.GetPlayers() == 3;
			var all = new List<PaiData>();
			for (int n = (int)PaiNum.PN_MAN_1; n <= (int)PaiNum.PN_CHUN; n++) {
				PaiNum pn = (PaiNum)n;
				if (!NORLATEC.Utility.CHK_PN(pn)) { continue; }
				// Three players keep only the 1 and 9 of characters.
				if (sanma && n >= (int)PaiNum.PN_MAN_2 && n <= (int)PaiNum.PN_MAN_8) { continue; }
				for (int k = 0; k < 4; k++) {
					// The first copy (k = 0) of each suit's five is the red one, so each suit
					// holds exactly one red five.
					bool aka = k == 0 && (pn == PaiNum.PN_MAN_5 || pn == PaiNum.PN_PIN_5 || pn == PaiNum.PN_SOU_5);
					all.Add(new PaiData { paiNum = pn, aka = aka });
				}
			}
			// Fisher–Yates shuffle: each position swaps with a random position at or below it.
			for (int i = all.Count - 1; i > 0; i--) {
				int j = rand.Next(i + 1);
				PaiData t = all[i]; all[i] = all[j]; all[j] = t;
			}
			// The last 14 shuffled tiles form the dead wall, so four players' 136 tiles leave 122
			// in the live wall before the deal.
			wanpai = all.GetRange(all.Count - WANPAI_NUM, WANPAI_NUM);
			yama = all.GetRange(0, all.Count - WANPAI_NUM);
			for (int p = 0; p < PLAYER_MAX; p++) {
				haipai[p] = null;
			}
			// Tiles go out one per player per round, starting from the dealer. With three players,
			// player 3 is passed over and its haipai stays null.
			for (int k = 0; k < GSEmu.NB_HAIPAI; k++) {
				for (int p = 0; p < PLAYER_MAX; p++) {
					int pid = (oya_id + p) % PLAYER_MAX;
					if (sanma && pid == 3) { continue; } // three players: player 3's seat is empty
					if (haipai[pid] == null) { haipai[pid] = new int[GSEmu.NB_HAIPAI]; }
					PaiData pd = DrawYamahai();
					haipai[pid][k] = (int)pd.paiNum | (pd.aka ? 0x80 : 0);
				}
			}
			rinshanCount = 0;
			// One dora indicator, wanpai[4], is open from the start.
			doraOpenCount = 1;
			yamaNum = yama.Count;
			isKyokuFinish = false;
			isAgariFinish = false;
			isRyukyoku = false;
			// Marks the hand ready and clears the last hand's finish flags, win tiles and tenpai
			// marks.
			isHaipaiReady = true;
			kyokuAgariPai.Clear();
			for (int p = 0; p < PLAYER_MAX; p++) { isTenpai[p] = false; }
			haipaiDoraMax = 0;
		}

		/// <summary>山から一枚引く（なければPN_NULL）</summary>
		public static PaiData DrawYamahai()
		{
			if (isReplayGSE) { return drawReplay(false); }
			if (yama.Count == 0) {
				// An empty wall returns PaiData.Null instead of failing, and yamaNum of 0 makes
				// HasNextYamahai false.
				return PaiData.Null;
			}
			PaiData pd = yama[0];
			yama.RemoveAt(0);
			yamaNum = yama.Count;
			return pd;
		}

		/// <summary>嶺上牌を引き、槓ドラを一枚めくる（海底が一枚減る）</summary>
		public static PaiData DrawRinshan()
		{
			if (isReplayGSE) { return drawReplay(true); }
			// Replacement tiles come from wanpai[0], [1] and so on in kan order, and the tile is
			// marked rinshan for the caller.
			PaiData pd = wanpai[rinshanCount];
			pd.rinshan = true;
			rinshanCount++;
			doraOpenCount++;
			// The live wall's last tile is appended to wanpai, so the wall is one shorter and its
			// final draw comes one earlier.
			if (yama.Count > 0) {
				wanpai.Add(yama[yama.Count - 1]);
				yama.RemoveAt(yama.Count - 1);
				yamaNum = yama.Count;
			}
			return pd;
		}

		/// <summary>表ドラ表示牌（王牌の5枚目から）</summary>
		public static List<PaiData> GetDoraDispList()
		{
			var list = new List<PaiData>();
			// Stops at doraOpenCount indicators or at the end of wanpai, whichever comes first;
			// one kan after a deal gives wanpai[4] and [6].
			for (int i = 0; i < doraOpenCount && 4 + i * 2 < wanpai.Count; i++) {
				list.Add(wanpai[4 + i * 2]);
			}
			return list;
		}

		/// <summary>裏ドラ表示牌</summary>
		public static List<PaiData> GetUraDoraDispList()
		{
			var list = new List<PaiData>();
			// Each open indicator at 4 + 2i has its ura indicator at 5 + 2i.
			for (int i = 0; i < doraOpenCount && 5 + i * 2 < wanpai.Count; i++) {
				list.Add(wanpai[5 + i * 2]);
			}
			return list;
		}

		/// <summary>局の終わり（和了または流局）</summary>
		public static void SetKyokuFinish(bool isAgari, Game.Console.WarnWindow.Type type, int act_id)
		{
			// actID becomes the player who ended the hand, which IsActionPlayer compares with
			// myID.
			actID = act_id;
			isAgariFinish = isAgari;
			isRyukyoku = !isAgari;
			ryukyokuType = type;
			isKyokuFinish = true;
			// The next deal has to set isHaipaiReady again.
			isHaipaiReady = false;
			if (isAgari) {
				// Only the local player's wins extend the streak. Two own wins followed by another
				// player's win give renzokuAgari 0 with renzokuAgariMax still 2, and a draw leaves
				// both unchanged.
				renzokuAgari = act_id == myID ? renzokuAgari + 1 : 0;
				renzokuAgariMax = Math.Max(renzokuAgari, renzokuAgariMax);
			}
		}

		public static void SetTenpai(int player_id, bool tenpai)
		{
			isTenpai[player_id] = tenpai;
		}

		//--------------------------------------------------
		// disconnect button
		//--------------------------------------------------
		public static bool IsPushDisconnectErrButton() { return isPushDisconnectErrButton; }
		public static void DelPushDisconnectErrButton(bool flag) { isPushDisconnectErrButton = flag; }

		public static bool ClrPushDisconnectErrButton()
		{
			// Read and clear: returns whether the button had been pushed.
			bool was = isPushDisconnectErrButton;
			isPushDisconnectErrButton = false;
			return was;
		}

		public static bool IsPushResultButton() { return isPushResultButton; }

		//--------------------------------------------------
		// replay
		//--------------------------------------------------
		public static void SetReplayFileName(string file, bool isRaw)
		{
			replayFileName = file;
			replayRaw = isRaw;
		}

		/// <summary>リプレイのプレイヤー数: the players dealt a hand in the replay.</summary>
		public static int GetReplayNbPlayers()
		{
			// Before a replay is loaded this reports four; after that it counts the HAIPAI
			// records, so a three-player replay gives 3.
			return replayCmds == null ? PLAYER_MAX : replayCmds.FindAll(c => c[0] == "HAIPAI").Count;
		}

		/// <summary>リプレイの長さ: a hand past the East round is from a half game.</summary>
		public static int GetReplayLength()
		{
			// An unloaded replay always reads as TONPUU.
			return (int)(replayCmds != null && baData.ba_kaze > 0 ? Game.Rule.Length.HANCHAN : Game.Rule.Length.TONPUU);
		}

		public static ReplayRule GetReplayRule() { return replayRule; }
		public static bool IsReplayChipRule() { return replayRule == ReplayRule.CHIP; }
		public static bool IsWaremeReplay() { return replayRule == ReplayRule.WAREME; }
		public static bool IsDoraZoushokuReplay() { return replayRule == ReplayRule.ZOUSHOKU; }

		/// <summary>The seat on turn holds the replay while it shows its draw or discard; released, the replay moves on.</summary>
		public static void SetReplayWait(bool flag)
		{
			replayWait = flag;
			// In GSE replay mode each release plays exactly one step, so the display paces
			// playback by holding and releasing.
			if (!flag && isReplayGSE) {
				playReplay();
			}
		}

		public static void ReplayActionOK(bool flag) { replayActionOK = flag; }

		/// <summary>もう一度再生: the replay starts again from its first command.</summary>
		public static void OnRestartReplay() { replayActionOK = false; replayWait = false; loadReplay(); }

		public static PaiData GetReplayNextDahai()
		{
			string[] c = replayFront();
			// Peeks without advancing; the replay's discard records carry the tile name in c[6].
			return c != null && (c[0] == "ACT_DAHAI" || c[0] == "ACT_RICHI") ? replayPai(c[6]) : PaiData.Null;
		}

		public static bool GetReplayNextRichi()
		{
			string[] c = replayFront();
			return c != null && c[0] == "ACT_RICHI";
		}

		public static int GetReplayNextPlayer()
		{
			string[] c = replayFront();
			// Only a fourth field starting with 'p' names a player; anything else gives -1.
			return c != null && c.Length > 3 && c[3][0] == 'p' ? replayPlayer(c[3]) : -1;
		}

		public static Cmd GetReplayNextCmd()
		{
			string[] c = replayFront();
			Cmd cmd;
			// A command name that is no Cmd value gives Cmd.NONE.
			return c != null && Enum.TryParse(c[0], out cmd) ? cmd : Cmd.NONE;
		}

		public static int[] GetBeforeDahaiCmd() { return null; }

		public static string GetReplayNicknameBySeat(int seat)
		{
			if (isReplayGSE) {
				return GSEmu.GetReplayNickName(GetPlayerIdBySeat(seat));
			}
			VsPlayerData data;
			return GetVsPlayerData(GetPlayerIdBySeat(seat), out data) ? data.name : string.Empty;
		}

		// リプレイの進行: the command list that ReplayUtil.DecodeFromUrl wrote, the next command to play,
		// the seat whose discard awaits the others' answers (-1: none) and the seat that drew last
		private const string ReplayCmdFile = "decode_replay.txt";
		private static List<string[]> replayCmds;
		private static int replayPos;
		private static short replayDahai = -1;
		/// <summary>
		/// When a turn record names no player, playReplayTurn uses replayActor, the seat that drew
		/// last.
		/// </summary>
		private static short replayActor = -1;

		/// <summary>
		/// リプレイの読み込み: the decoded commands in step order. INIT_KYOKU sets the table (round,
		/// dealer, honba, deposits, scores), the replay's players p0.. sitting at seats 0.. from the
		/// first dealer.
		/// </summary>
		private static void loadReplay()
		{
			var steps = new List<HashSort>();
			// Each entry's key is a step number as text and its value a command line, and the
			// pairs are then sorted into step order.
			foreach (DictionaryEntry e in LocalStorage.Read(ReplayCmdFile)) {
				steps.Add(new HashSort(int.Parse((string)e.Key), (string)e.Value));
			}
			steps.Sort();
			replayCmds = new List<string[]>();
			foreach (HashSort step in steps) {
				// Entries with a negative key are left out of the command list.
				if (step.getKey() >= 0) { replayCmds.Add(step.SplitValue()); }
			}
			replayPos = 0;
			replayDahai = -1;
			// Only the first INIT_KYOKU record sets the table; with none, the table keeps what
			// Init set.
			string[] init = replayCmds.Find(c => c[0] == "INIT_KYOKU");
			if (init != null) {
				baData.ba_kaze = int.Parse(init[GSEmu.OFS_BA_KAZE]);
				baData.kyoku = int.Parse(init[GSEmu.OFS_KYOKU]);
				baData.honba = int.Parse(init[GSEmu.OFS_HONBA]);
				baData.kyoutaku = int.Parse(init[GSEmu.OFS_KYOUTAKU]);
				// The recorded dealer seat becomes a player id through baData.seat.
				oyaID = GetPlayerIdBySeat(int.Parse(init[GSEmu.OFS_OYA]));
				for (int i = 0; i < PLAYER_MAX; i++) {
					baData.score[i] = int.Parse(init[GSEmu.OFS_SCORE + i]);
				}
				MakeAbsoluteRank();
			}
			GSEmu.SetReplayPlayers(myID);
		}

		/// <summary>リプレイの配牌: each player's thirteen tiles and the dora indicators, up to START_KYOKU.</summary>
		private static void dealReplay()
		{
			wanpai = new List<PaiData>();
			// The dead wall starts as 14 empty tiles that OPEN_DORA and win records fill, with no
			// dora open yet.
			for (int i = 0; i < WANPAI_NUM; i++) { wanpai.Add(PaiData.Null); }
			doraOpenCount = 0;
			for (int p = 0; p < PLAYER_MAX; p++) { haipai[p] = null; }
			// Reads every record before START_KYOKU, taking hands from HAIPAI and indicators from
			// OPEN_DORA. The loop stops on START_KYOKU, and the increment after it steps past that
			// record.
			for (replayPos = 0; replayPos < replayCmds.Count && replayCmds[replayPos][0] != "START_KYOKU"; replayPos++) {
				string[] c = replayCmds[replayPos];
				if (c[0] == "HAIPAI") {
					int[] tiles = new int[GSEmu.NB_HAIPAI];
					for (int k = 0; k < tiles.Length; k++) {
						PaiData pd = replayPai(c[GSEmu.OFS_HAIPAI_PAI + k]);
						tiles[k] = (int)pd.paiNum | (pd.aka ? 0x80 : 0);
					}
					haipai[replayPlayer(c[GSEmu.OFS_SRC_PLY])] = tiles;
				} else if (c[0] == "OPEN_DORA") {
					openReplayDora(c[GSEmu.OFS_DORA]);
				}
			}
			replayPos++;
			replayDahai = -1;
			string[] first = replayCmds.Find(c => c[0] == "ACT_TSUMO");
			// A draw record's c[7] is the wall count after that draw, so the first draw's count
			// plus one is the count before any draw. With no draw record the count is 0.
			yamaNum = first != null ? int.Parse(first[7]) + 1 : 0;
			isKyokuFinish = false;
			isAgariFinish = false;
			isRyukyoku = false;
			isHaipaiReady = true;
			kyokuAgariPai.Clear();
			for (int p = 0; p < PLAYER_MAX; p++) { isTenpai[p] = false; }
			haipaiDoraMax = 0;
		}

		/// <summary>リプレイのツモ: the recorded draw, or PN_NULL where the record draws no more (the wall is out).</summary>
		private static PaiData drawReplay(bool rinshan)
		{
			string[] c = replayFront();
			// Any other front record, or the end of the list, means no draw: the caller gets
			// PaiData.Null and replayPos stays where it was.
			if (c == null || c[0] != "ACT_TSUMO") {
				return PaiData.Null;
			}
			replayPos++;
			replayDahai = -1; // the table draws once the last discard has been answered
			replayActor = (short)replayPlayer(c[3]);
			// The wall count follows the record instead of being counted down here.
			yamaNum = int.Parse(c[7]);
			PaiData pd = replayPai(c[6]);
			pd.rinshan = rinshan;
			swrDebugPrint("Replay: p" + replayActor + " ACT_TSUMO " + c[6]);
			return pd;
		}

		/// <summary>
		/// リプレイを進める: after a draw, the seat's recorded move (discard, riichi, win, kan, nine
		/// terminals); after a discard, each other seat's answer (the recorded calls or ron, a pass from
		/// the rest) and a caller's discard. The moves go out through PlayerAction as the seats would
		/// send them; the draws are the table's.
		/// </summary>
		private static void playReplay()
		{
			string[] c = replayFront();
			if (c == null) {
				return;
			}
			// With no discard waiting, the front record is the drawing seat's own move.
			if (replayDahai < 0) {
				playReplayTurn(c);
				return;
			}
			short target = replayDahai;
			replayDahai = -1;
			bool[] answered = new bool[PLAYER_MAX];
			// The discarder counts as answered, so it never gets a pass for its own tile.
			answered[target] = true;
			bool called = false;
			// Every consecutive answer record is taken in one step, so two rons on one discard
			// both play here; replayFront opens any OPEN_DORA records between them.
			while ((c = replayFront()) != null && (c[0] == "ACT_RON" || c[0] == "ACT_PON" || c[0] == "ACT_CHI" || c[0] == "ACT_KAN")) {
				replayPos++;
				short p = (short)replayPlayer(c[3]);
				answered[p] = true;
				swrDebugPrint("Replay: p" + p + " " + c[0] + " on p" + target + (c[0] == "ACT_RON" ? ", " + c[8] + " han" : string.Empty));
				switch (c[0]) {
				case "ACT_RON":
					// A ron record carries its ura count at field 23, whereas a tsumo win carries
					// it at field 22.
					setReplayUraDora(c, 23);
					Game.PlayerAction.SendReactionRon(p, target, null);
					break;
				case "ACT_PON":
					Game.PlayerAction.SendReactionPon(p, target, replayPai(c[6]), replayPattern(c[8], c[9], c[6]));
					called = true;
					break;
				case "ACT_CHI":
					Game.PlayerAction.SendReactionChi(p, target, replayPai(c[6]), replayPattern(c[7], c[8], c[9]));
					called = true;
					break;
				default:
					Game.PlayerAction.SendReactionMinKan(p, target, replayPai(c[6]), replayPattern(c[6], c[8], c[9], c[10]), null);
					break;
				}
			}
			// Every seat not named in an answer record gets a pass, up to PLAYER_MAX, including a
			// seat no player uses.
			for (short p = 0; p < PLAYER_MAX; p++) {
				if (!answered[p]) { Game.PlayerAction.SendReactionNone(p, target); }
			}
			// After a pon or chi, the caller's discard record plays at once. A ron or open kan
			// does not set called, so its next record waits for a later release or draw.
			if (called && c != null) {
				playReplayTurn(c);
			}
		}

		/// <summary>The move of the seat on turn (the one that drew, or called).</summary>
		private static void playReplayTurn(string[] c)
		{
			Cmd cmd;
			Enum.TryParse(c[0], out cmd);
			// Falls back to replayActor when the record names no player.
			short p = c.Length > 3 && c[3][0] == 'p' ? (short)replayPlayer(c[3]) : replayActor;
			switch (cmd) {
			case Cmd.ACT_DAHAI:
			case Cmd.ACT_RICHI:
				// Marking the discarder makes the next playReplay collect the other seats' answers
				// to this tile.
				replayDahai = p;
				Game.PlayerAction.SendActionSutehai(p, replayPai(c[6]), cmd == Cmd.ACT_RICHI, int.Parse(c[7]), null, 0f);
				break;
			case Cmd.ACT_TSUMOAGARI:
				setReplayUraDora(c, 22);
				Game.PlayerAction.SendActionTsumoAgari(p, replayPai(c[6]), null);
				break;
			case Cmd.ACT_ANKAN:
				Game.PlayerAction.SendActionAnKan(p, replayPattern(c[7], c[8], c[9], c[10]), null);
				break;
			case Cmd.ACT_KAKAN:
				Game.PlayerAction.SendActionKaKan(p, replayPai(c[6]), replayPattern(c[7], c[8], c[9], c[10]));
				break;
			case Cmd._99HAI:
				Game.PlayerAction.SendAction99(p);
				break;
			// Any other record, a draw among them, stays in place for drawReplay or a later step.
			default:
				return;
			}
			// The position only advances for a move that was actually sent.
			replayPos++;
			swrDebugPrint("Replay: p" + p + " " + c[0] + (cmd == Cmd._99HAI ? string.Empty : " " + c[6])
				+ (cmd == Cmd.ACT_TSUMOAGARI ? ", " + c[c.Length - 1] + " han" : string.Empty));
		}

		/// <summary>The next recorded command; a kan's dora indicator on the way is opened first.</summary>
		private static string[] replayFront()
		{
			// Opening OPEN_DORA records as they come means callers only ever see other commands,
			// and indicators appear in record order.
			while (replayCmds != null && replayPos < replayCmds.Count && replayCmds[replayPos][0] == "OPEN_DORA") {
				openReplayDora(replayCmds[replayPos++][GSEmu.OFS_DORA]);
			}
			return replayCmds != null && replayPos < replayCmds.Count ? replayCmds[replayPos] : null;
		}

		/// <summary>表ドラ表示牌を一枚めくる (the 5th, 7th … tile of the dead wall, as GetDoraDispList reads them)</summary>
		private static void openReplayDora(string pai)
		{
			// doraOpenCount 0 writes wanpai[4], 1 writes wanpai[6], and so on.
			wanpai[4 + doraOpenCount * 2] = replayPai(pai);
			doraOpenCount++;
		}

		/// <summary>裏ドラ: the count at index i of a win record, then the indicators.</summary>
		private static void setReplayUraDora(string[] c, int i)
		{
			// c[i] is parsed again on each pass; the k-th ura indicator goes to wanpai[5 + 2k],
			// beside the k-th dora indicator.
			for (int k = 0; k < int.Parse(c[i]); k++) {
				wanpai[5 + k * 2] = replayPai(c[i + 1 + k]);
			}
		}

		/// <summary>"p2" -> player 2</summary>
		private static int replayPlayer(string p)
		{
			return int.Parse(p.Substring(1));
		}

		/// <summary>The replay's tile names ("MAN_1", "PIN_5_A" for the red five, "CHUN" …); PN_NULL for any other.</summary>
		private static PaiData replayPai(string name)
		{
			PaiNum pn;
			// "PIN_5_A" becomes "PN_PIN_5R". A name that parses to no PaiNum gives PaiData.Null
			// instead of an exception.
			return Enum.TryParse("PN_" + name.Replace("_A", "R"), out pn) ? new PaiData(pn) : PaiData.Null;
		}

		private static NakiPattern replayPattern(params string[] pais)
		{
			var pattern = new NakiPattern();
			// Tiles fill pattern.pai from index 0 in argument order; callers here pass three or
			// four names.
			for (int i = 0; i < pais.Length; i++) { pattern.pai[i] = replayPai(pais[i]); }
			return pattern;
		}

		//--------------------------------------------------
		// recovery
		//--------------------------------------------------
		public static void RecoveryStart(MJM.Network.Login.RecoveryData data)
		{
			recoveryStartData = data;
			recoveryMode = RecoveryMode.Start;
		}

		public static void SetRecoveryData(byte[] data)
		{
			recoveryData = data;
			// isRecoveryResult is true exactly when data is given, and null clears it.
			isRecoveryResult = data != null;
		}

		public static bool IsRecoveryResult() { return isRecoveryResult; }
		public static void ClrRecoveryResult() { isRecoveryResult = false; }
		public static bool IsFinishRecovery() { return isFinishRecovery; }
		public static void ClrFinishRecovery() { isFinishRecovery = false; }
		public static bool IsRecoveryFailed() { return isRecoveryFailed; }
		/// <summary>
		/// True only once SendRecoverReplay has moved the mode to Receive.
		/// </summary>
		public static bool IsRecoveryContinue() { return recoveryMode == RecoveryMode.Receive; }
		public static int GetRecoverFinishID() { return recoverFinishID; }
		public static void SendRecoverReplay() { recoveryMode = RecoveryMode.Receive; }
		/// <summary>
		/// Returns the count after the increment, so the first error reads 1.
		/// </summary>
		public static int AddRecoveryErrorCount() { return ++recoveryErrorCount; }
		public static void ClearRecoveryErrorCount() { recoveryErrorCount = 0; }
		/// <summary>復旧中の表示: while the game is being recovered the console says so</summary>
		public static void ReqRecoveryNowWindow()
		{
			// Outside recovery nothing is shown.
			if (IsRecoveryMode()) {
				global::GameConsole.reqWarnWindow(Game.Console.WarnWindow.Type.RECOVERY_NOW);
			}
		}

		/// <summary>復旧結果の表示: the result of a recovered game waits for the player's OK (IsPushResultButton)</summary>
		public static void ReqRecoveryResultWindow()
		{
			// Any dialog still open is disposed first, so only one exists at a time.
			CancelRecoveryResultWindow();
			isPushResultButton = false;
			recoveryResultWindow = new MJM.SystemUI.MessageDialog("復旧が完了しました", new MJM.SystemUI.MessageDialog.ButtonType[] { MJM.SystemUI.MessageDialog.ButtonType.OK });
			recoveryResultWindow.OnPush.AddOnceEventListener((MJM.SystemUI.MessageDialog.ButtonType btn) => {
				// The listener runs once: it records the press, then disposes the dialog and
				// clears the field.
				isPushResultButton = true;
				CancelRecoveryResultWindow();
			});
		}

		public static void CancelRecoveryResultWindow()
		{
			if (recoveryResultWindow != null) {
				recoveryResultWindow.Dispose();
				recoveryResultWindow = null;
			}
		}

		private static MJM.SystemUI.MessageDialog recoveryResultWindow;

		public static void CountRecoveryInfo(bool isAri)
		{
			if (isAri) { recoveryInfoAri++; } else { recoveryInfoNasi++; }
		}

		public static int GetRecoveryInfoAri() { return recoveryInfoAri; }
		public static int GetRecoveryInfoNasi() { return recoveryInfoNasi; }
		public static void DeleteRecoveryInfoCount() { recoveryInfoAri = 0; recoveryInfoNasi = 0; }

		//--------------------------------------------------
		// investigation
		//--------------------------------------------------
		public static void AddInvestigationAction(int player_id, Cmd action, PaiData pai)
		{
			// Each entry is {player_id, (int)action, tile index}; the tile goes through
			// Paidata2Idx, so a red five keeps its own number.
			investigationAction.Add(new int[] { player_id, (int)action, Paidata2Idx(pai) });
		}

		public static void ClrInvestigationAction() { investigationAction.Clear(); }
		public static bool CheckInvestigation() { return investigationAction.Count > 0; }
		public static int CheckInvestigationTehai() { return investigationTehai; }
		/// <summary>
		/// Sending only empties the list here, which turns CheckInvestigation false.
		/// </summary>
		public static void SendInvestigationAction() { investigationAction.Clear(); }
		/// <summary>調査への手牌報告: the hand (Tehai.MakeTehaiArray's packet) goes to the game server</summary>
		public static void SendInvestigationTehai(int[] tehai)
		{
			// The length argument is 4 bytes per int of tehai, and investigationTehai returns to
			// -1 afterwards.
			Sphingo.swrSendGameData(tehai, 4 * tehai.Length, Sphingo.SwrTarget.ONLY_GS);
			investigationTehai = -1;
		}
		public static Hashtable GetInvestigationRecovery() { return investigationRecovery; }
		public static void DeleteInvestigationRecovery() { investigationRecovery = null; }
	}
}
