/*
 * Runs one hand from deal to settlement. The constructor builds a player for every seat,
 * OpenKyokuStartDora and Haipai deal through SpAPI and PaiManager, and Start registers the
 * PlayerAction receivers and makes a GameObject whose Updater drives PlayerAction and every
 * listener each frame. From then on play is driven by events: a discard, kan, win or draw request
 * arrives through a receiver, changes the shared tehais, is sent to every listener, and then
 * either opens a reaction window or passes the draw to a seat. The first win or draw sets
 * finished, which turns every later event into a no-op, so settlement runs once. Dispose unhooks
 * the receivers and destroys the updater.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MJM;
using NORLATEC;
using BribeVex;
using Game.Player;

namespace Game {
	/// <summary>
	/// 局の進行: one hand of play. It makes the four players, deals through SpAPI, then runs the
	/// turn order — draw, discard, the other players' reactions (ron, pon, kan, chi or pass),
	/// calls and their replacement draws — until a win or a drawn hand, keeping every hand up to
	/// date and telling every player what happened.
	/// </summary>
	public class KyokuManager : IDisposable {
		/// <summary>リーチ棒の支払い: a riichi is decided once its discard passes without a ron.</summary>
		public class ReachInfo {
			/// <summary>
			/// declared is set when Tehai accepts a riichi discard, decided once that discard has
			/// passed without a ron, and paid only by Pay; isDecide is true from the decision until
			/// payment.
			/// </summary>
			private bool declared;
			private bool decided;
			private bool paid;

			public void Declare() { declared = true; }
			/// <returns>今決まった場合 true</returns>
			public bool Decide() {
				// Without a prior Declare, or on any call after the first success, this returns
				// false, so the riichi stick goes to the pot only once.
				if (!declared || decided) { return false; }
				decided = true;
				return true;
			}
			public bool isDecide() { return decided && !paid; }
			public void Pay() { paid = true; }
		}

		/// <summary>フレームごとに局を進める</summary>
		private class Updater : MonoBehaviour {
			/// <summary>
			/// Set right after AddComponent in Start; while it is null Update does nothing, and the
			/// component goes away with updaterObject in Dispose.
			/// </summary>
			public KyokuManager owner;

			void Update() {
				if (owner != null) {
					owner.Update();
				}
			}
		}

		/// <summary>
		/// The order of these values gives no priority; resolveIfReady settles RON first, then PON
		/// or MINKAN, then CHI.
		/// </summary>
		private enum Reaction {
			NONE,
			CHI,
			PON,
			MINKAN,
			RON,
		}

		private const int PLAYERS = MahjongDefine.PlayerMax;

		/// <summary>
		/// Indexed by player id and filled in the constructor, so no entry is ever null.
		/// </summary>
		public ReachInfo[] reachInfo = new ReachInfo[PLAYERS];
		public int recoveryID { get; set; }
		public bool IsAgari { get; private set; }

		private MahjongDefine.Kaze baKaze;
		private int kyoku;
		private short oya;
		private int[] score;
		private PlayerBase[] players = new PlayerBase[PLAYERS];
		/// <summary>
		/// Null until Haipai, and stays null for a kuuseki seat; OpenKyokuStartDora reads tehais[0]
		/// == null to tell that no hand has been dealt yet.
		/// </summary>
		private Tehai[] tehais = new Tehai[PLAYERS];
		private GameObject updaterObject;
		private bool started;
		/// <summary>
		/// Set by agari or ryukyoku and never cleared, so every later draw, discard, kan or
		/// reaction returns at once.
		/// </summary>
		private bool finished;
		/// <summary>
		/// The count is passed to Tehai.Reach before it is incremented, so a riichi on a player's
		/// first discard passes 0.
		/// </summary>
		private int[] sutehaiCount = new int[PLAYERS];

		// 打牌への反応待ち
		private short dahaiPlayer = -1;
		/// <summary>
		/// dahaiPlayer is -1 while no discard awaits answers; dahaiPai outlives the window, because
		/// naki and the ron path of agari read it after resolveIfReady has set dahaiPlayer back to
		/// -1.
		/// </summary>
		private PaiData dahaiPai;
		private bool dahaiReach;
		/// <summary>
		/// waitReaction marks the seats still expected to answer the current discard; reaction and
		/// reactionPattern keep each answer until resolveIfReady finds no seat left waiting.
		/// </summary>
		private bool[] waitReaction = new bool[PLAYERS];
		private Reaction[] reaction = new Reaction[PLAYERS];
		private NakiPattern[] reactionPattern = new NakiPattern[PLAYERS];

		// 受け取り（弱参照なのでフィールドで持つ）
		private PlayerAction.ActionDahaiReceiver recvDahai;
		/// <summary>
		/// Each delegate is made once in addReceivers, and the same instance is later passed to the
		/// matching Remove call in removeReceivers.
		/// </summary>
		private PlayerAction.ActionTsumoAgariReceiver recvTsumoAgari;
		private PlayerAction.Action99Receiver recv99;
		private PlayerAction.ActionAnKanReceiver recvAnKan;
		private PlayerAction.ActionKaKanReceiver recvKaKan;
		private PlayerAction.ActionRyuKyokuReceiver recvRyuKyoku;
		private PlayerAction.ReactionNoneReceiver recvNone;
		private PlayerAction.ReactionRonReceiver recvRon;
		private PlayerAction.ReactionPonReceiver recvPon;
		private PlayerAction.ReactionChiReceiver recvChi;
		private PlayerAction.ReactionKanReceiver recvKan;

		/// <summary>
		/// Only stores the hand's parameters and creates the players; nothing is dealt or
		/// registered until OpenKyokuStartDora, Haipai and Start are called.
		/// </summary>
		public KyokuManager(MahjongDefine.Kaze baKaze, int kyoku, short oya, int[] score) {
			this.baKaze = baKaze;
			this.kyoku = kyoku;
			this.oya = oya;
			this.score = score;
			for (int i = 0; i < PLAYERS; i++) {
				reachInfo[i] = new ReachInfo();
			}
			createPlayers();
		}

		public void Dispose() {
			// Receivers go first so that no PlayerAction event reaches the manager while it is
			// being torn down; listeners() is walked before the players array is nulled, since it
			// reads that array.
			removeReceivers();
			if (updaterObject != null) {
				UnityEngine.Object.Destroy(updaterObject);
				updaterObject = null;
			}
			foreach (PlayerBase player in listeners()) {
				player.Dispose();
			}
			for (int i = 0; i < PLAYERS; i++) {
				players[i] = null;
			}
		}

		//--------------------------------------------------
		// 局の準備
		//--------------------------------------------------
		private void createPlayers() {
			// The local seat is operable unless a replay is playing; every other seat is a network
			// dummy in a network match, a replay dummy in a replay, and a CPU otherwise. The last
			// constructor argument is false only for the local seat.
			short myID = (short)SpAPI.GetMyID();
			for (short id = 0; id < PLAYERS; id++) {
				int seat = SpAPI.GetSeat(id);
				MahjongDefine.Kaze kaze = kazeOf(id);
				PlayerBase player;
				if (id == myID) {
					if (SpAPI.IsReplayGSE()) {
						player = new ReplayDummyPlayer(id, baKaze, kaze, seat, false);
					} else {
						player = new OperablePlayer(id, baKaze, kaze, seat, false);
					}
				} else if (SpAPI.IsVsNetwork()) {
					player = new VsDummyPlayer(id, baKaze, kaze, seat, false);
				} else if (SpAPI.IsReplayGSE()) {
					player = new ReplayDummyPlayer(id, baKaze, kaze, seat, true);
				} else {
					player = new StdCPUPlayer(id, baKaze, kaze, seat, true);
				}
				players[id] = player;
			}
			// Runs only after every seat has its player, so each listener, daiuchi players
			// included, learns the seat of every id, its own as well.
			foreach (PlayerBase player in listeners()) {
				for (short id = 0; id < PLAYERS; id++) {
					player.SetSeat(id, SpAPI.GetSeat(id));
				}
			}
			DispManager.setRefPlayers(players);
		}

		/// <summary>局開始のドラ: the wall is built and the first indicator opened.</summary>
		public bool OpenKyokuStartDora() {
			// A deal is requested here only outside a network match, only before Start, and only
			// while no hand is set; the dora are refreshed in every case and the result is always
			// true.
			if (!SpAPI.IsVsNetwork() && !started && tehais[0] == null) {
				SpAPI.DealKyoku(oya);
			}
			updateDora();
			return true;
		}

		/// <summary>表ドラ表示牌の一覧</summary>
		public List<PaiData> GetOmoDoraDispList() {
			return SpAPI.GetDoraDispList();
		}

		/// <summary>配牌: each player gets its thirteen tiles.</summary>
		public void Haipai() {
			// PaiManager.Haipai fills TehaiDatas and HaipaiDatas by player id; kuuseki seats are
			// skipped, so their tehais entry stays null.
			PaiManager paiManager = new PaiManager();
			paiManager.Haipai();
			for (int i = 0; i < PLAYERS; i++) {
				if (players[i].kuuseki) { continue; }
				tehais[i] = paiManager.TehaiDatas[i];
				players[i].SetTehai(tehais[i]);
				players[i].SetHaipai(paiManager.HaipaiDatas[i]);
				// The daiuchi player is handed the same Tehai instance as the seat's player,
				// together with the same haipai.
				if (players[i].daiuchi_player != null) {
					players[i].daiuchi_player.SetTehai(tehais[i]);
					players[i].daiuchi_player.SetHaipai(paiManager.HaipaiDatas[i]);
				}
			}
		}

		/// <summary>局の開始: the dealer draws first, once the deal has been shown (SpAPI.SendFirstTsumo).</summary>
		public void Start() {
			// A second call does nothing, so the receivers are registered and the updater is made
			// only once.
			if (started) {
				return;
			}
			started = true;
			addReceivers();
			updaterObject = new GameObject("(pr)KyokuManager");
			updaterObject.AddComponent<Updater>().owner = this;
			// Outside a network match, SpAPI.TakeFirstTsumo decides whether the dealer draws now;
			// in a network match no draw is made here.
			if (!SpAPI.IsVsNetwork() && SpAPI.TakeFirstTsumo()) {
				tsumo(oya, false);
			}
		}

		public int[] MakeTehaiArray(int playerID) {
			Tehai tehai = tehais[playerID];
			// A seat with no hand, such as a kuuseki seat or any seat before Haipai, gives an
			// empty array.
			return tehai != null ? tehai.MakeTehaiArray(playerID) : new int[0];
		}

		public void OnRecoveryFinish() {
			// Unlike listeners(), this walks players directly: kuuseki seats are told too, while
			// daiuchi players are not.
			foreach (PlayerBase player in players) {
				if (player != null) {
					player.OnRecoveryFinish();
				}
			}
		}

		//--------------------------------------------------
		// 更新
		//--------------------------------------------------
		private void Update() {
			// 代打ちの切り替え: the player's CPU play, switched on or off, reaches the seat's player
			if (DispManager.ReqCpuDaiuchi) {
				// The request is cleared at once so the switch is applied a single time;
				// IsCpuDaiuchi then chooses request or cancel for every seat that has a daiuchi
				// player.
				DispManager.ReqCpuDaiuchi = false;
				foreach (PlayerBase player in players) {
					if (player != null && player.daiuchi_player != null) {
						if (DispManager.IsCpuDaiuchi) { player.daiuchi_request = true; } else { player.daiuchi_cancel = true; }
					}
				}
			}
			PlayerAction.Update();
			foreach (PlayerBase player in listeners()) {
				player.Update();
			}
		}

		//--------------------------------------------------
		// 進行
		//--------------------------------------------------
		private void tsumo(short playerID, bool rinshan) {
			if (finished) {
				return;
			}
			// rinshan takes the replacement tile after a kan. A PN_NULL tile means nothing is left
			// to draw, and the hand ends as an ordinary drawn hand, settled by tenpai payments.
			PaiData pai = rinshan ? SpAPI.DrawRinshan() : SpAPI.DrawYamahai();
			if (pai.paiNum == PaiNum.PN_NULL) {
				ryukyoku(Console.WarnWindow.Type.NONE);
				return;
			}
			// A kan opens a new indicator, so the dora are refreshed before the drawn tile is
			// added and announced.
			if (rinshan) {
				updateDora();
			}
			tehais[playerID].Add(pai);
			printPlay(playerID, "ACT_TSUMO", pai, string.Empty);
			int remain = SpAPI.GetYamaNum();
			// Riichi is offered only if the hand allows it and at least one tile per active player
			// remains; e.g. with four active players and 3 tiles left in the wall, reachEnable is
			// false.
			bool reachEnable = tehais[playerID].ChkReachEnable() && remain >= activePlayers();
			foreach (PlayerBase player in listeners()) {
				player.OnTsumo(playerID, pai, reachEnable, remain);
			}
		}

		private void onDahai(short playerID, PaiData sutehai, int dahaiIndex, bool isReach) {
			if (finished) {
				return;
			}
			// The tile leaves the hand and the hand is sorted before the display receives the hand
			// array.
			tehais[playerID].Remove(sutehai);
			tehais[playerID].Sort();
			printPlay(playerID, isReach ? "ACT_RICHI" : "ACT_DAHAI", sutehai, string.Empty);
			DispManager.reqDahai(SpAPI.GetSeat(playerID), sutehai, dahaiIndex, isReach, tehaiArray(playerID));
			// Tehai.Reach is tried only for a riichi discard, and Declare follows only if it
			// accepts; the stick is taken later, by Decide in resolveIfReady.
			if (isReach && tehais[playerID].Reach(sutehaiCount[playerID])) {
				reachInfo[playerID].Declare();
			}
			sutehaiCount[playerID]++;
			dahaiPlayer = playerID;
			dahaiPai = sutehai;
			dahaiReach = isReach;
			int remain = SpAPI.GetYamaNum();
			foreach (PlayerBase player in listeners()) {
				player.OnDahai(playerID, kazeOf(playerID), sutehai, isReach, remain);
			}
			// 反応を待つのは、反応できる席だけ（反応できない席は何も送ってこない）; a replay's seats answer each discard as recorded
			for (int i = 0; i < PLAYERS; i++) {
				// Answers from the previous discard are cleared so they cannot carry over. A seat
				// waits only if it is neither the discarder nor kuuseki and passes the replay or
				// canReact test.
				reaction[i] = Reaction.NONE;
				reactionPattern[i] = null;
				waitReaction[i] = i != playerID && !players[i].kuuseki && (SpAPI.IsReplayGSE() || canReact(i, playerID, sutehai, remain));
			}
			// If no seat is waiting, this resolves at once and play moves on to the next draw.
			resolveIfReady();
		}

		private void onReaction(short sourcePlayerID, short targetPlayerID, Reaction kind, NakiPattern pattern) {
			// An answer after the hand has ended, for a discard other than the pending one, or
			// from a seat that is not waiting (one that has already answered included) changes
			// nothing.
			if (finished || targetPlayerID != dahaiPlayer || !waitReaction[sourcePlayerID]) {
				return;
			}
			waitReaction[sourcePlayerID] = false;
			reaction[sourcePlayerID] = kind;
			reactionPattern[sourcePlayerID] = pattern;
			resolveIfReady();
		}

		/// <summary>全員が反応したら、ロン＞ポン・カン＞チーの順で決める</summary>
		private void resolveIfReady() {
			// Nothing happens until every waiting seat has answered; dahaiPlayer is then set to -1
			// before any outcome, so answers that come in during the outcome are ignored.
			for (int i = 0; i < PLAYERS; i++) {
				if (waitReaction[i]) {
					return;
				}
			}
			short target = dahaiPlayer;
			dahaiPlayer = -1;
			// Ron is checked seat by seat starting after the discarder, so of two rons only the
			// nearer seat wins; e.g. with four seats and target 3, ids 0, 1, 2 are checked in that
			// order.
			for (int d = 1; d < PLAYERS; d++) {
				short id = (short)((target + d) % PLAYERS);
				if (reaction[id] == Reaction.RON) {
					agari(id, false, target);
					return;
				}
			}
			// The riichi stick is taken only once no ron has been made, so a riichi discard that
			// is ronned costs no stick.
			if (reachInfo[target].Decide()) {
				SpAPI.AddKyoutaku(target);
			}
			// Pon and open kan beat chi; among pons and kans the lowest player id is taken,
			// whatever its distance from the discarder.
			for (short id = 0; id < PLAYERS; id++) {
				if (reaction[id] == Reaction.PON || reaction[id] == Reaction.MINKAN) {
					naki(id, target, reaction[id], reactionPattern[id]);
					return;
				}
			}
			for (short id = 0; id < PLAYERS; id++) {
				if (reaction[id] == Reaction.CHI) {
					naki(id, target, Reaction.CHI, reactionPattern[id]);
					return;
				}
			}
			// With no call, the draw goes to the next seat that is not kuuseki.
			tsumo(nextPlayer(target), false);
		}

		private void naki(short playerID, short targetPlayerID, Reaction kind, NakiPattern pattern) {
			Tehai tehai = tehais[playerID];
			MahjongDefine.Kaze tagKaze = kazeOf(targetPlayerID);
			// before is copied ahead of the call so reqNaki can tell which tiles left the hand.
			// After a pon or chi the caller is due to discard; only an open kan draws a
			// replacement tile.
			var before = new List<PaiData>(tehai.GetTehai());
			switch (kind) {
			case Reaction.PON:
				tehai.Pon(tagKaze, dahaiPai, pattern);
				reqNaki(playerID, NakiType.PON, before, dahaiPai, " on p" + targetPlayerID);
				foreach (PlayerBase player in listeners()) {
					player.OnPon(playerID, targetPlayerID, dahaiPai, tehai);
				}
				break;
			case Reaction.CHI:
				tehai.Chi(tagKaze, dahaiPai, pattern);
				reqNaki(playerID, NakiType.CHI, before, dahaiPai, " on p" + targetPlayerID);
				foreach (PlayerBase player in listeners()) {
					player.OnChi(playerID, targetPlayerID, dahaiPai, pattern, tehai);
				}
				break;
			case Reaction.MINKAN:
				// The kan's tiles are looked up in the hand by the discarded tile's number;
				// pattern is not used here.
				tehai.Minkan(tagKaze, dahaiPai, tehai.GetMinkanPai(dahaiPai.paiNum), false);
				reqNaki(playerID, NakiType.MINKAN, before, dahaiPai, " on p" + targetPlayerID);
				foreach (PlayerBase player in listeners()) {
					player.OnMinKan(playerID, targetPlayerID, dahaiPai, tehai);
				}
				tsumo(playerID, true);
				break;
			}
		}

		/// <summary>
		/// A closed kan updates, shows and sends the hand, then the player draws a replacement; no
		/// reaction window is opened, and the display and listeners get the pattern's first tile.
		/// </summary>
		private void onAnKan(short playerID, NakiPattern pattern) {
			if (finished) {
				return;
			}
			Tehai tehai = tehais[playerID];
			var before = new List<PaiData>(tehai.GetTehai());
			tehai.Ankan(kazeOf(playerID), pattern);
			reqNaki(playerID, NakiType.ANKAN, before, pattern.pai[0], string.Empty);
			foreach (PlayerBase player in listeners()) {
				player.OnAnKan(playerID, pattern.pai[0], tehai);
			}
			tsumo(playerID, true);
		}

		/// <summary>
		/// kanhai, the tile added to the open set, is what the display and listeners receive; the
		/// replacement draw follows as for any kan.
		/// </summary>
		private void onKaKan(short playerID, PaiData kanhai, NakiPattern pattern) {
			if (finished) {
				return;
			}
			Tehai tehai = tehais[playerID];
			var before = new List<PaiData>(tehai.GetTehai());
			tehai.Kakan(pattern);
			reqNaki(playerID, NakiType.KAKAN, before, kanhai, string.Empty);
			foreach (PlayerBase player in listeners()) {
				player.OnKaKan(playerID, kanhai, tehai);
			}
			tsumo(playerID, true);
		}

		private void agari(short playerID, bool isTsumo, short loserID) {
			if (finished) {
				return;
			}
			// finished is set before anything else, so a second win or a draw that follows is
			// ignored. For a tsumo the winning tile is the hand's last tile and loserID is the
			// winner's own id.
			finished = true;
			IsAgari = true;
			// The han printed comes from agariResultOf and is 0 when no result has been set.
			printPlay(playerID, isTsumo ? "ACT_TSUMOAGARI" : "ACT_RON", isTsumo ? tehais[playerID][tehais[playerID].Count - 1] : dahaiPai,
				(isTsumo ? string.Empty : " on p" + loserID) + ", " + (agariResultOf(playerID) != null ? agariResultOf(playerID).han : 0) + " han");
			// Any riichi of the winner not yet decided is decided here, so its stick is in the pot
			// before settleAgari takes the deposits.
			if (reachInfo[playerID].Decide()) {
				SpAPI.AddKyoutaku(playerID);
			}
			settleAgari(playerID, isTsumo, loserID);
			sendFinKyokuPlDatas();
			SpAPI.SetKyokuFinish(true, Console.WarnWindow.Type.NONE, playerID);
		}

		/// <summary>
		/// 和了の精算: a ron is paid by the discarder; a tsumo by everyone, the dealer paying the
		/// dealer's share (with the honba, and three players' shares, as Utility counts them). The
		/// winner also takes the riichi deposits; a dealer win keeps the deal.
		/// </summary>
		private void settleAgari(short winner, bool isTsumo, short loser) {
			// before is cloned because SettleKyoku changes the scores, and the display needs both
			// the old and the new totals.
			int[] before = (int[])SpAPI.GetbaData().score.Clone();
			int[] balance = new int[PLAYERS];
			int honba = SpAPI.GetbaData().honba;
			bool oyaWin = winner == oya;
			bool sanma = Rule.GetPlayers() == 3;
			// the seat that the CPU plays for wins by its CPU player's judgement
			AgariResult ar = agariResultOf(winner);
			// With no result, or zero han, no points change hands, yet the winner still takes the
			// deposits below.
			if (ar != null && ar.han > 0) {
				if (!isTsumo) {
					// The discarder alone pays the whole amount Utility works out for this fu, han
					// and yakuman.
					int pt = Utility.GET_OTHER_PAY_RON(sanma, oyaWin, honba, ar.fu, ar.han, ar.yakuman);
					balance[loser] -= pt;
					balance[winner] += pt;
				} else {
					for (int i = 0; i < PLAYERS; i++) {
						if (i == winner || players[i].kuuseki) { continue; }
						// i == oya tells Utility whether this payer is the dealer, which changes
						// that payer's share.
						int pay = Utility.GET_OTHER_PAY_TUMO(sanma, oyaWin, i == oya, honba, ar.fu, ar.han, ar.yakuman);
						balance[i] -= pay;
						balance[winner] += pay;
					}
				}
			}
			// Each deposit counts 1000 points; e.g. two sticks on the table add 2000 to the
			// winner.
			balance[winner] += SpAPI.TakeKyoutaku() * 1000;
			// oyaWin is passed as whether the deal stays; the last argument is true for wins here
			// and false for both kinds of draw.
			SpAPI.SettleKyoku(balance, oyaWin, true);
			SpAPI.swrDebugPrint(string.Format("KYOKU END {0} {1}: {2} by player {3}{4}, {5} fu {6} han, {7:+0;-0} points; scores {8}",
				baKaze, kyoku + 1, isTsumo ? "tsumo" : "ron", winner, isTsumo ? "" : " from player " + loser,
				ar != null ? ar.fu : 0, ar != null ? ar.han : 0, balance[winner], scoresText()));
			SpAPI.SetScoreDisplayParam(makeScoreDisplayParam(before, balance, false));
			SpAPI.SetYakuDisplayParam(makeYakuDisplayParam(winner, isTsumo, ar));
		}

		/// <summary>流局の精算: the noten players pay 3000 in all to the tenpai players; a tenpai dealer keeps the deal where the rule renews it on tenpai.</summary>
		private void settleRyukyoku(bool[] tenpai) {
			int[] before = (int[])SpAPI.GetbaData().score.Clone();
			int[] balance = new int[PLAYERS];
			int nbTenpai = 0;
			int nbNoten = 0;
			for (int i = 0; i < PLAYERS; i++) {
				if (players[i].kuuseki) { continue; }
				if (tenpai[i]) { nbTenpai++; } else { nbNoten++; }
			}
			// The split uses integer division: one tenpai against three noten gives +3000 and
			// -1000 each, and two against two gives +1500 and -1500. If every seat or no seat is
			// tenpai, all balances stay 0.
			if (nbTenpai > 0 && nbNoten > 0) {
				for (int i = 0; i < PLAYERS; i++) {
					if (players[i].kuuseki) { continue; }
					balance[i] = tenpai[i] ? 3000 / nbTenpai : -3000 / nbNoten;
				}
			}
			// The deal stays only when the renchan rule is TENPAI and the dealer is tenpai.
			SpAPI.SettleKyoku(balance, Rule.GetRenchanRule() == Rule.Renchan.TENPAI && tenpai[oya], false);
			SpAPI.SetScoreDisplayParam(makeScoreDisplayParam(before, balance, true));
			SpAPI.SetYakuDisplayParam(null);
		}

		private ScoreDisplayParam makeScoreDisplayParam(int[] before, int[] balance, bool isRyukyoku) {
			// after is read from SpAPI, so this has to be called after SettleKyoku; ranks are
			// worked out separately on the old and the new scores.
			int[] after = SpAPI.GetbaData().score;
			var param = new ScoreDisplayParam();
			param.isRyukyoku = isRyukyoku;
			param.chipRate = SpAPI.chip_rate;
			for (int i = 0; i < PLAYERS; i++) {
				if (players[i].kuuseki) { continue; }
				param.playerParams.Add(new ScoreDisplayParam.PlayerParam {
					playerID = i,
					beforeKaze = kazeOf(i),
					beforeScore = before[i],
					afterScore = after[i],
					beforeRank = rankOf(before, i),
					afterRank = rankOf(after, i),
				});
			}
			var payment = new ScoreDisplayParam.PaymentInfo();
			// The balance is copied into both balance and balance2, stopping at the shorter of the
			// two arrays.
			for (int i = 0; i < payment.balance.Length && i < balance.Length; i++) {
				payment.balance[i] = balance[i];
				payment.balance2[i] = balance[i];
			}
			param.paymentInfo.Add(payment);
			return param;
		}

		private YakuDisplayParam makeYakuDisplayParam(short winner, bool isTsumo, AgariResult ar) {
			var ba = SpAPI.GetbaData();
			var param = new YakuDisplayParam();
			param.BaKaze = baKaze;
			param.Kyoku = ba.kyoku;
			param.Honba = ba.honba;
			param.KyoutakuPoint = ba.kyoutaku;
			for (int i = 0; i < PLAYERS; i++) {
				param.Seat[i] = SpAPI.GetSeat(i);
			}
			var result = new YakuDisplayParam.YakuAgariResult();
			result.PlayerID = winner;
			result.Seat = SpAPI.GetSeat(winner);
			result.IsTsumo = isTsumo;
			// Any IsReach above 0 counts as riichi, and that alone decides whether ura dora are
			// listed below.
			result.isReach = tehais[winner].IsReach > 0;
			result.myKaze = kazeOf(winner);
			result.Tehai.AddRange(tehais[winner].GetTehai());
			if (!isTsumo) {
				result.RonAgariPai = dahaiPai;
			}
			// Only the first nb_naki entries of naki are copied.
			for (int i = 0; i < tehais[winner].nb_naki; i++) {
				result.naki.Add(new TehaiNaki(tehais[winner].naki[i]));
			}
			if (ar != null) {
				result.fu = ar.fu;
				result.han = ar.han;
				result.yakuman = ar.yakuman;
				result.point = ar.point;
				result.manganNum = ar.GetManganNum();
				for (int i = 0; i < ar.nb_yaku; i++) {
					result.yaku.Add(new YakuDisplayParam.AgariYaku { yaku = ar.yaku[i].yaku, han = ar.yaku[i].han, yakuman = ar.yaku[i].yakuman });
				}
			}
			foreach (PaiData pd in SpAPI.GetDoraDispList()) {
				result.omo_dora_disp.Add(pd);
				result.omo_dora.Add(Utility.GET_DORA_FROM_DORA_DISP(pd.paiNum));
			}
			if (result.isReach) {
				foreach (PaiData pd in SpAPI.GetUraDoraDispList()) {
					result.ura_dora_disp.Add(pd);
					result.ura_dora.Add(Utility.GET_DORA_FROM_DORA_DISP(pd.paiNum));
				}
			}
			param.AgariResult.Add(result);
			return param;
		}

		/// <summary>順位（1から）: higher score first; ties go to the seat nearer the first dealer.</summary>
		private int rankOf(int[] score, int id) {
			// Distance is counted from the chicha's seat; e.g. with four seats and the chicha in
			// seat 2, seats 2, 3, 0 and 1 are at distance 0, 1, 2 and 3, so on equal scores seat 2
			// ranks above seat 3. Kuuseki seats never lower a rank.
			int chichaSeat = SpAPI.GetSeat(SpAPI.GetbaData().chicha);
			int di = (SpAPI.GetSeat(id) - chichaSeat + PLAYERS) % PLAYERS;
			int rank = 1;
			for (int j = 0; j < PLAYERS; j++) {
				if (j == id || players[j].kuuseki) { continue; }
				int dj = (SpAPI.GetSeat(j) - chichaSeat + PLAYERS) % PLAYERS;
				if (score[j] > score[id] || (score[j] == score[id] && dj < di)) { rank++; }
			}
			return rank;
		}

		private void ryukyoku(Console.WarnWindow.Type type) {
			if (finished) {
				return;
			}
			finished = true;
			bool[] tenpai = new bool[PLAYERS];
			for (int i = 0; i < PLAYERS; i++) {
				// A seat with no hand or a kuuseki seat counts as noten, and the tenpai of every
				// seat is written to SpAPI before settlement.
				tenpai[i] = tehais[i] != null && !players[i].kuuseki && isTenpai(i);
				SpAPI.SetTenpai(i, tenpai[i]);
			}
			if (type == Console.WarnWindow.Type.KYU_SYU) {
				// 途中流局: no payments and the deal stays.
				SpAPI.SettleKyoku(new int[PLAYERS], true, false);
				// The current score is passed as before with an all-zero balance, so the display
				// shows the totals unchanged.
				SpAPI.SetScoreDisplayParam(makeScoreDisplayParam(SpAPI.GetbaData().score, new int[PLAYERS], true));
				SpAPI.SetYakuDisplayParam(null);
			} else {
				settleRyukyoku(tenpai);
			}
			foreach (PlayerBase player in listeners()) {
				player.OnRyuKyoku();
			}
			string tenpaiIDs = string.Empty;
			for (int i = 0; i < PLAYERS; i++) {
				if (tenpai[i]) { tenpaiIDs += " " + i; }
			}
			SpAPI.swrDebugPrint(string.Format("KYOKU END {0} {1}: draw{2}, tenpai:{3}; scores {4}",
				baKaze, kyoku + 1, type == Console.WarnWindow.Type.KYU_SYU ? " (nine terminals)" : string.Empty, tenpaiIDs == string.Empty ? " none" : tenpaiIDs, scoresText()));
			// Listeners hear of the draw before the final hands go to the display and the finish
			// is flagged with no winner (-1).
			sendFinKyokuPlDatas();
			SpAPI.SetKyokuFinish(false, type, -1);
		}

		/// <summary>
		/// 打牌に反応できるか: a ron (a win with a yaku, not furiten), or before the last tile a pon, an
		/// open kan, or a chi from the seat before, judged as the player judges them.
		/// </summary>
		private bool canReact(int id, short dahaiPlayerID, PaiData pai, int remain) {
			PlayerBase player = players[id];
			Tehai tehai = tehais[id];
			var ar = new AgariResult();
			// A ron is checked even on the last discard; calls are refused below once remain is 0.
			new MahjongAnalyze().NorlatecChkAgariRon(player.bakyou, tehai, pai, false, ar);
			if (ar.han > 0 && !ar.furiten) {
				return true;
			}
			if (remain == 0) {
				return false;
			}
			// No open kan is offered once the bakyou's kan counter has reached 4.
			if (tehai.ChkPonEnable(pai).Count > 0 || (player.bakyou.kan_counter < 4 && tehai.ChkMinkanEnable(pai) != null)) {
				return true;
			}
			// Chi needs rules that are not three-player and the discarder in the seat just before;
			// e.g. with four seats a discard from seat 3 lets seat 0 chi, as (3 + 1) % 4 is 0.
			return Rule.GetPlayers() != 3 && (SpAPI.GetSeat(dahaiPlayerID) + 1) % PLAYERS == SpAPI.GetSeat(id) && tehai.ChkChiEnable(pai).Count > 0;
		}

		/// <summary>
		/// 終局時の各席の手牌: each player's tenpai, waits (those that win with a yaku, and those that
		/// win only by chance or dora) and concealed tiles, handed to the table display that turns the
		/// hands over.
		/// </summary>
		private void sendFinKyokuPlDatas() {
			var data = new SpAPI.FinKyokuPlData[PLAYERS];
			for (int i = 0; i < PLAYERS; i++) {
				// Every entry gets empty lists before the skip, so kuuseki seats and seats with no
				// hand still send valid, empty data.
				data[i].player_id = i;
				data[i].agari_list1 = new List<PaiNum>();
				data[i].agari_list2 = new List<PaiNum>();
				data[i].menzen_tehai = new List<PaiNum>();
				if (tehais[i] == null || players[i].kuuseki) { continue; }
				foreach (PaiData pd in tehais[i].GetTehai()) { data[i].menzen_tehai.Add(pd.paiNum); }
				var shw = new ShantenWork();
				new MahjongAnalyze().NorlatecChkShanten(players[i].bakyou, tehais[i], shw);
				// Shanten of 0 or less counts as tenpai; the waits are then split by the first
				// analysis pattern's no-yaku list, waits in it going to agari_list2 and the rest
				// to agari_list1.
				data[i].tenpai = shw.shanten <= 0 ? 1 : 0;
				List<PaiNum> machi = shw.shanten <= 0 ? shw.GetMachiPaiList() : null;
				if (machi == null) { continue; }
				List<PaiNum> yakunashi = shw.apb[0].GetYakuNashiMachiList();
				foreach (PaiNum pn in machi) { (yakunashi.Contains(pn) ? data[i].agari_list2 : data[i].agari_list1).Add(pn); }
			}
			DispManager.updateFinKyokuPlDatas(data);
		}

		/// <summary>各プレイヤーと、その席をCPUが代わりに打つときの代打ちプレイヤー (not the empty seat of three players, which has no hand)</summary>
		private IEnumerable<PlayerBase> listeners() {
			// Each seat's player is yielded, followed at once by its daiuchi player, so a
			// broadcast reaches both in player id order.
			foreach (PlayerBase player in players) {
				if (player == null || player.kuuseki) { continue; }
				yield return player;
				if (player.daiuchi_player != null) { yield return player.daiuchi_player; }
			}
		}

		private bool isTenpai(int playerID) {
			var analyze = new MahjongAnalyze();
			var shw = new ShantenWork();
			// Same shanten test as sendFinKyokuPlDatas, so settlement and the final display agree
			// on tenpai.
			analyze.NorlatecChkShanten(players[playerID].bakyou, tehais[playerID], shw);
			return shw.shanten <= 0;
		}

		//--------------------------------------------------
		// 受け取り
		//--------------------------------------------------
		private void addReceivers() {
			recvDahai = onDahai;
			// A tsumo win passes the winner as its own loser; the nine-terminals and draw requests
			// both end the hand; each reaction kind goes to onReaction with its matching value,
			// and the tile sent with pon, chi and kan is dropped because dahaiPai is used instead.
			recvTsumoAgari = (id) => agari(id, true, id);
			recv99 = (id) => ryukyoku(Console.WarnWindow.Type.KYU_SYU);
			recvAnKan = onAnKan;
			recvKaKan = onKaKan;
			recvRyuKyoku = () => ryukyoku(Console.WarnWindow.Type.NONE);
			recvNone = (src, tgt) => onReaction(src, tgt, Reaction.NONE, null);
			recvRon = (src, tgt) => onReaction(src, tgt, Reaction.RON, null);
			recvPon = (src, tgt, pai, pattern) => onReaction(src, tgt, Reaction.PON, pattern);
			recvChi = (src, tgt, pai, pattern) => onReaction(src, tgt, Reaction.CHI, pattern);
			recvKan = (src, tgt, pai, pattern) => onReaction(src, tgt, Reaction.MINKAN, pattern);
			PlayerAction.AddActionDahaiReceiver(recvDahai);
			PlayerAction.AddActionTsumoAgariReceiver(recvTsumoAgari);
			PlayerAction.AddAction99Receiver(recv99);
			PlayerAction.AddActionAnKanReceiver(recvAnKan);
			PlayerAction.AddActionKaKanReceiver(recvKaKan);
			PlayerAction.AddActionRyuKyokuReceiver(recvRyuKyoku);
			PlayerAction.AddReactionNoneReceiver(recvNone);
			PlayerAction.AddReactionRonReceiver(recvRon);
			PlayerAction.AddReactionPonReceiver(recvPon);
			PlayerAction.AddReactionChiReceiver(recvChi);
			PlayerAction.AddReactionKanReceiver(recvKan);
		}

		private void removeReceivers() {
			// Each call gets the instance added in addReceivers; when Dispose runs without Start
			// these fields are still null.
			PlayerAction.RemoveActionDahaiReceiver(recvDahai);
			PlayerAction.RemoveActionTsumoAgariReceiver(recvTsumoAgari);
			PlayerAction.RemoveAction99Receiver(recv99);
			PlayerAction.RemoveActionAnKanReceiver(recvAnKan);
			PlayerAction.RemoveActionKaKanReceiver(recvKaKan);
			PlayerAction.RemoveActionRyuKyokuReceiver(recvRyuKyoku);
			PlayerAction.RemoveReactionNoneReceiver(recvNone);
			PlayerAction.RemoveReactionRonReceiver(recvRon);
			PlayerAction.RemoveReactionPonReceiver(recvPon);
			PlayerAction.RemoveReactionChiReceiver(recvChi);
			PlayerAction.RemoveReactionKanReceiver(recvKan);
		}

		//--------------------------------------------------
		// private
		//--------------------------------------------------
		/// <summary>自風: counted from the dealer's seat.</summary>
		private MahjongDefine.Kaze kazeOf(int playerID) {
			// SpAPI.GetKaze is given the player id and the dealer, and its int result is cast
			// straight to Kaze.
			return (MahjongDefine.Kaze)SpAPI.GetKaze(playerID, oya);
		}

		/// <summary>the players' scores (not the empty seat's)</summary>
		private string scoresText() {
			var list = new List<int>();
			for (int i = 0; i < PLAYERS; i++) {
				// Scores come from SpAPI's ba data, so after settlement the updated totals are
				// printed.
				if (!players[i].kuuseki) { list.Add(SpAPI.GetbaData().score[i]); }
			}
			return string.Join(" ", list);
		}

		private short nextPlayer(short playerID) {
			// Kuuseki seats are skipped; e.g. with four seats and seat 3 kuuseki, nextPlayer(2)
			// returns 0. At d == PLAYERS the id is playerID itself, so the last return is reached
			// only when every seat is kuuseki.
			for (int d = 1; d <= PLAYERS; d++) {
				short id = (short)((playerID + d) % PLAYERS);
				if (!players[id].kuuseki) {
					return id;
				}
			}
			return playerID;
		}

		private int activePlayers() {
			int n = 0;
			foreach (PlayerBase player in players) {
				// Used as the number of tiles that must remain in the wall for riichi to be
				// offered.
				if (!player.kuuseki) { n++; }
			}
			return n;
		}

		/// <summary>和了の判定結果: that of the seat's CPU play while it plays for the seat</summary>
		private AgariResult agariResultOf(short playerID) {
			// The daiuchi player's result is used only while daiuchi_exec is set and a daiuchi
			// player exists; otherwise it is the seat player's own.
			return (players[playerID].daiuchi_exec && players[playerID].daiuchi_player != null ? players[playerID].daiuchi_player : players[playerID]).agariResult;
		}

		private PaiData[] tehaiArray(short playerID) {
			// A new list is built on every call, so the caller gets an array of its own.
			return new List<PaiData>(tehais[playerID].GetTehai()).ToArray();
		}

		/// <summary>鳴きの表示: the tiles that left the caller's hand (now sorted) go to its open sets on the table</summary>
		private void reqNaki(short playerID, NakiType type, List<PaiData> before, PaiData pai, string target) {
			// Sorting, then removing from before every tile still in the hand, leaves in before
			// only the tiles the call took out; e.g. ponning 5m while holding 5m 5m 7p leaves
			// before as [5m, 5m].
			tehais[playerID].Sort();
			foreach (PaiData pd in tehais[playerID].GetTehai()) { before.Remove(pd); }
			// PON, CHI and MINKAN have fixed names; any other type prints ACT_ followed by its
			// enum name, such as ACT_ANKAN.
			printPlay(playerID, type == NakiType.PON ? "ACT_PON" : type == NakiType.CHI ? "ACT_CHI" : type == NakiType.MINKAN ? "ACT_KAN" : "ACT_" + type, pai, target);
			int[] ids = new int[before.Count];
			// One -1 entry for each tile that left the hand.
			for (int i = 0; i < ids.Length; i++) { ids[i] = -1; }
			DispManager.reqNaki(SpAPI.GetSeat(playerID), type, tehaiArray(playerID), before.ToArray(), ids);
		}

		/// <summary>対局の記録: each draw, discard, call and win of a live game, printed as the replay prints its commands</summary>
		private void printPlay(short playerID, string cmd, PaiData pai, string rest) {
			if (!SpAPI.IsReplayGSE()) {
				// Nothing is printed during a replay; Substring(3) drops the first three
				// characters of the tile's text, and a red tile gets _A appended.
				SpAPI.swrDebugPrint("Game: p" + playerID + " " + cmd + " " + pai.ToString().Substring(3) + (pai.aka ? "_A" : string.Empty) + rest);
			}
		}

		/// <summary>全員の場況にドラを反映する</summary>
		private void updateDora() {
			List<PaiData> omote = SpAPI.GetDoraDispList();
			List<PaiData> ura = SpAPI.GetUraDoraDispList();
			foreach (PlayerBase player in players) {
				if (player == null || player.bakyou == null) {
					continue;
				}
				// Both lists are cleared before refilling, so the repeated calls after each kan
				// never leave duplicates; seats whose bakyou is null are skipped.
				player.bakyou.omo_dora.Clear();
				foreach (PaiData pd in omote) { player.bakyou.omo_dora.Add(Utility.GET_DORA_FROM_DORA_DISP(pd.paiNum)); }
				player.bakyou.ura_dora.Clear();
				foreach (PaiData pd in ura) { player.bakyou.ura_dora.Add(Utility.GET_DORA_FROM_DORA_DISP(pd.paiNum)); }
			}
		}
	}
}
