/*
 * Drives one seat of a mahjong table: it turns table events into per-frame action handling and
 * answers whether calls, riichi, kans, nine-terminal draws and wins are allowed. Each On* event
 * handler stores the action in actionData, selects the matching abstract process* handler, resets
 * processStep and processInit, and updates the shared Bakyou table state, guarded in most handlers
 * by non-null bakyou and tehai. Update() then calls that handler once per frame until it returns
 * true, and steps two NorlatecCalcShanten workers. Of those workers,
 * norlatecCalcShantenBeforeDahai analyses a hand that holds a drawn tile and
 * norlatecCalcShantenAfterDahai a hand that does not. The is*Enable checks and the commentary
 * helpers read the workers' shanten_work, so their answers depend on a calculation having been
 * requested first.
 */
using UnityEngine;
using NORLATEC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MJM;
using BribeVex;

namespace Game.Player {
	/// <summary>
	/// プレイヤー（操作クラス）の基底クラス
	/// </summary>
	public abstract class PlayerBase : IPlayerActionReceiver, IDisposable {

		public const float CPU_WAIT_TIME = 1.2f;
		public const float CPU_WAIT_TIME2 = 0.6f;

		/// <summary>
		/// When true, OnDahai skips bakyou.UpdateOnSutehai, so that discard is not recorded in this
		/// player's table state; the seat-0 lists are still built.
		/// </summary>
		public bool teban_daiuchi;

		public PlayerBase daiuchi_player;

		/// <summary>
		/// プレイヤーがCPUか
		/// </summary>
		public bool cpu { get; set; }

		/// <summary>
		/// 全ツモ切り対象か
		/// </summary>
		public bool daiuchi { get; set; }

		/// <summary>
		/// 端末交代の処理状態
		/// </summary>
		public bool daiuchi_exec { get; set; }

		/// <summary>
		/// 端末交代のリクエスト状態
		/// </summary>
		public bool daiuchi_request { get; set; }

		/// <summary>
		/// 端末交代のキャンセル状態
		/// </summary>
		public bool daiuchi_cancel { get; set; }

		/// <summary>
		/// 今回交代状態か
		/// </summary>
		public bool daiuchi_flag { get; set; }

		/// <summary>
		/// 最後が交代状態だったか
		/// </summary>
		public bool daiuchi_old { get; set; }

		/// <summary>
		/// 端末交代の待ち時間
		/// </summary>
		public float daiuchi_time { get; set; }

		/// <summary>
		/// IsAutoAgari can be set by anyone, but IsNakiNashi has a protected setter, so code
		/// outside derived types changes it only through SetNakiNashi.
		/// </summary>
		public class ActionButton {

			public bool IsAutoAgari { get; set; }
			public bool IsNakiNashi { get; protected set; }

			public void SetNakiNashi(bool flag) {
				IsNakiNashi = flag;
			}

		}

		public ActionButton actionButton;

		/// <summary>
		/// Empty hook for derived classes to override.
		/// </summary>
		public virtual void OnRecoveryFinish() {}

		/// <summary>
		/// プレイヤー操作クラスの処理を記述する
		/// </summary>
		protected PlayerActionData actionData;
		/// <summary>
		/// Pending action handler: every On* event replaces it, Update() calls it each frame with
		/// actionData and nulls it once it returns true, and Dispose nulls it too.
		/// </summary>
		private System.Func<PlayerActionData, bool> processor;

		/// <summary>
		/// Reset to 0 by every new action so a handler that spans several frames can count its own
		/// phases from a known start.
		/// </summary>
		public int processStep;

		/// <summary>
		/// Reset to false by every new action, letting a handler run its one-time setup on its
		/// first call.
		/// </summary>
		public bool processInit;

		/// <summary>
		/// Stepped once per frame from Update(), after the pending action handler has run.
		/// </summary>
		protected Game.Internal.PredicateListener predicateListener;

		/// <summary>
		/// Each handler is called repeatedly by Update() with the stored actionData; returning true
		/// marks the action finished, returning false asks to be called again next frame.
		/// </summary>
		protected abstract bool processTsumo(PlayerActionData actionData);
		protected abstract bool processDahai(PlayerActionData actionData);
		protected abstract bool processAnKan(PlayerActionData actionData);
		protected abstract bool processKaKan(PlayerActionData actionData);
		protected abstract bool processRyuKyoku(PlayerActionData actionData);
		protected abstract bool processPon(PlayerActionData actionData);
		protected abstract bool processChi(PlayerActionData actionData);
		protected abstract bool processMinKan(PlayerActionData actionData);

		/// <summary>
		/// 空席か（三人打ちの北家）
		/// </summary>
		public bool kuuseki { get; private set; }

		/// <summary>
		/// プレイヤーID
		/// </summary>
		public short playerID { get; private set; }

		/// <summary>
		/// 自風
		/// </summary>
		public MahjongDefine.Kaze kaze { get; private set; }

		/// <summary>
		///  席順
		/// </summary>
		public int seat { get { return seats[playerID]; } }

		/// <summary>
		/// IDをキーに座順を管理（起家プレイヤー以外、交代で順番が入れ替わっているため）
		/// </summary>
		protected int[] seats { get; private set; }

		/// <summary>
		/// 手牌
		/// </summary>
		public Tehai tehai { get; protected set; }

		/// <summary>
		/// 配牌
		/// </summary>
		public Tehai haipai { get; protected set; }

		public int dahai_idx { get; set; }

		/// <summary>
		/// Counts this player's own discards; OnDahai increments it only when the discarder is this
		/// player, and the constructor starts it at 0.
		/// </summary>
		public int junme { get; set; }

		/// <summary>
		/// 場の情報
		/// </summary>
		public Bakyou bakyou { get; protected set; }

		public bool WaitDispAction { get; protected set; }

		/// <summary>
		/// After this, every On* handler except OnTsumo and OnRyuKyoku, and every is*Enable check
		/// except isAcceptReach_Fast, returns early because bakyou or tehai is null; Update() still
		/// steps the listener and both calculators.
		/// </summary>
		public virtual void Dispose() {
			playerID = -1;
			tehai = null;
			processor = null;
			bakyou = null;
		}

		/// <summary>
		/// Builds the per-seat state; only this player's entry in seats is filled here, and the
		/// other players' entries stay 0 until SetSeat registers them.
		/// </summary>
		public PlayerBase(short playerID, MahjongDefine.Kaze baKaze, MahjongDefine.Kaze myKaze, int seat, bool cpu)
		{
			this.cpu = cpu;
			this.playerID = playerID;
			this.tehai = tehai;
			this.kaze = myKaze;
			// Four slots indexed by player ID, so playerID must be in 0–3 here and in SetSeat.
			this.seats = new int[4];
			seats[playerID] = seat;
			this.bakyou = new Bakyou(baKaze, myKaze, playerID);
			this.processStep = 0;
			this.processInit = false;
			// A seat is marked kuuseki only when the rule has three players and this player's own
			// wind is Pei; every other case clears it.
			if (Rule.GetPlayers() == 3 && myKaze == MahjongDefine.Kaze.Pei) {
				this.kuuseki = true;
			} else {
				this.kuuseki = false;
			}
			this.actionButton = new ActionButton();
			// The before-discard worker (after=false) expects a hand holding a drawn tile and the
			// after-discard worker (after=true) one without; Update() on either stops with a debug
			// print when the hand does not match.
			this.norlatecCalcShantenBeforeDahai = new NorlatecCalcShanten(playerID, this.cpu, false);
			this.norlatecCalcShantenAfterDahai = new NorlatecCalcShanten(playerID, this.cpu, true);
			this.agariResult = null;
			this.predicateListener = new Game.Internal.PredicateListener();
			this.WaitDispAction = false;
			this.junme = 0;
			this.isCurrentPlayer = false;
		}

		/// <summary>
		/// 座順の登録
		/// </summary>
		/// <param name="playerID">プレイヤーID</param>
		/// <param name="seat">座順</param>
		public void SetSeat(short playerID, int seat) {
			// isChiEnable reads seats[SourcePlayerID], so the discarder's seat must be registered
			// here before chi can be judged correctly.
			seats[playerID] = seat;
		}

		/// <summary>
		/// 配牌情報の登録
		/// </summary>
		/// <param name="tehai">配牌情報</param>
		public virtual void SetTehai(Tehai tehai)
		{
			this.tehai = tehai;
		}

		/// <summary>
		/// 配牌情報の保存（天和用）
		/// </summary>
		/// <param name="haipai">配牌情報</param>
		public virtual void SetHaipai(Tehai haipai)
		{
			this.haipai = haipai;
		}

		/// <summary>
		/// These two workers hold the cached analysis that the _Fast checks, GetShantenInfo and the
		/// reach-kan limit read instead of recomputing.
		/// </summary>
		public NorlatecCalcShanten norlatecCalcShantenBeforeDahai;
		public NorlatecCalcShanten norlatecCalcShantenAfterDahai;

		/// <summary>
		/// Overwritten by every isTsumoAgariEnable_Fast, isRonEnable_Fast_Sub and
		/// isRonEnableForAnKan_Fast call; GetPlMachiYakuTypeAgari reads whichever result was left
		/// last.
		/// </summary>
		public NORLATEC.AgariResult agariResult;

		/*===== 各アクションの共通処理 =====*/

		/// <summary>
		/// 打牌後のシャンテン数計算処理
		/// この時点ですでに打牌し終わっているのでIsTumoPaiContain()は使えないので注意
		/// </summary>
		public virtual void CalcHaipaiShantenAfterDahai(bool is_replay) {

			// Local gate flag, unrelated to the isCurrentPlayer property: the calculation runs
			// only when the hand exists and holds no drawn tile, and bakyou and the after-discard
			// worker both exist.
			bool IsCurrentPlayer = true;
			if (tehai == null) {
				IsCurrentPlayer = false;
			} else if (tehai.IsTumoPaiContain()) {
				IsCurrentPlayer = false;
			} else if (bakyou == null) {
				IsCurrentPlayer = false;
			} else if (norlatecCalcShantenAfterDahai == null) {
				IsCurrentPlayer = false;
			}

			if (IsCurrentPlayer) {
				IsCurrentPlayer = false;
				// Synchronous analysis on copies of table and hand; PaiData.Null means nothing is
				// removed, and the worker's step stays FINISHED so its Update() adds no further
				// work.
				norlatecCalcShantenAfterDahai.Request1FrmCalc(bakyou, tehai, PaiData.Null, false);

				if (!is_replay) {
					//ダメなリーチのパターンを先に計算させておく
					//アニメーションが終わるころには計算が終わっている.
					//MJAの計算都合でこの処理は相方番が担当する。
					//いじったら多分ダメだよ。
					MahjongAnalyze mjaly = new MahjongAnalyze();
					// Reads the shanten_work that the call just above filled, so the two calls
					// must stay in this order.
					List<int> dahai_help_data = mjaly.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
					// An 8-value header followed by the help values, leaving room for 248 of them
					// in the 256-slot buffer.
					int[] cmd = new int[256];
					int ln = 0;
					cmd[ln++] = 1039;
					cmd[ln++] = 0;
					cmd[ln++] = 0;
					cmd[ln++] = playerID;
					cmd[ln++] = 0;
					cmd[ln++] = 0;
					cmd[ln++] = 0;
					cmd[ln++] = 0;
					for (int i = 0; i < dahai_help_data.Count; i++) {
						cmd[ln++] = dahai_help_data[i];
					}
					// The length is passed in bytes at 4 per int; for example 10 help values give
					// ln = 18 and a length of 72.
					Sphingo.swrSendGameData(cmd, 4*ln, Sphingo.SwrTarget.ONLY_GS);
				}
			}
		}

		/// <summary>
		/// ツモ処理
		/// </summary>
		/// <param name="tsumoPlayerID">ツモったプレイヤーのID</param>
		/// <param name="pai">ツモ牌</param>
		public virtual void OnTsumo(short tsumoPlayerID, PaiData pai, bool ReachEnable, int remain)
		{
			// actionData and the processor are set before the null checks, so processTsumo runs
			// each frame even when bakyou or tehai is missing.
			actionData = new PlayerActionData {
				SourcePlayerID = tsumoPlayerID,
				TargetPlayerID = tsumoPlayerID,
				TargetPai = pai
			};
			this.processor = processTsumo;
			this.processStep = 0;
			this.processInit = false;
			if (bakyou == null) {
				return;
			}
			if (tehai == null) {
				return;
			}
			// Records the draw and the remaining wall count in the table state.
			bakyou.UpdateOnTumo(tsumoPlayerID, remain);
			// On this player's own draw, both workers' request flags are cleared so earlier
			// requests no longer count as pending.
			if (this.playerID == tsumoPlayerID) {
				norlatecCalcShantenBeforeDahai.ResetRequest();
				norlatecCalcShantenAfterDahai.ResetRequest();
			}
			// The completely safe tile list is rebuilt only for the seat-0 player on its own draw,
			// and the console is told of the new list.
			if (this.playerID == tsumoPlayerID && this.seat == 0) {
				bakyou.UpdateKanzenAnpaiList(tehai);
				GameConsole.OnAnpaiUpdated(bakyou.kanzen_anpai);
			}
			// The drawer becomes the current player and every other seat's flag is cleared.
			updateCurrentPlayer(tsumoPlayerID);
		}

		/// <summary>
		/// 打牌処理
		/// </summary>
		/// <param name="pai">打牌した牌</param>
		/// <param name="isReach">リーチフラグ</param>
		public virtual void OnDahai(short dahaiPlayerID, MahjongDefine.Kaze dahaiPlayerKaze, PaiData pai, bool isReach, int remain)
		{
			// Unlike OnTsumo, the null checks come first here, so without a hand no processDahai
			// is scheduled.
			if (bakyou == null) {
				return;
			}
			if (tehai == null) {
				return;
			}

			actionData = new PlayerActionData {
				SourcePlayerID = dahaiPlayerID,
				TargetPlayerID = dahaiPlayerID,
				TargetPai = pai
			};
			this.processor = processDahai;
			this.processStep = 0;
			this.processInit = false;
			// The seat-0 lists are built before UpdateOnSutehai, so they see the table as it was
			// before this discard was recorded.
			if (this.seat == 0) {
				bakyou.MakeLiskAnpaiSemiAnpaiKiriList(dahaiPlayerID, pai, tehai);
				bakyou.MakeOplReachToshiList(dahaiPlayerID, pai, isReach, remain);
			}
			if (!teban_daiuchi) {
				bakyou.UpdateOnSutehai(dahaiPlayerID, pai, isReach, remain);
			}
			// The completely safe tile list is recomputed after the discard is recorded; the
			// console is notified only when the discarder's wind differs from this player's own.
			if (this.seat == 0) {
				bakyou.UpdateKanzenAnpaiList(tehai);
				if (dahaiPlayerKaze != this.kaze) {
					GameConsole.OnAnpaiUpdated(bakyou.kanzen_anpai);
				}
				// Clears any kuikae restriction set by KuikaeSetPon or KuikaeSetChi, but only for
				// the seat-0 player.
				tehai.KuikaeClear();
			}

			if (dahaiPlayerID == this.playerID) {
				junme++;
			}
		}

		/// <summary>
		/// 暗槓処理
		/// </summary>
		/// <param name="ankanPlayerID">暗槓したプレイヤーのID</param>
		/// <param name="pai">暗槓した牌</param>
		/// <param name="tehai">暗槓後の手牌</param>
		public virtual void OnAnKan(short ankanPlayerID, PaiData pai, Tehai tehai)
		{
			// The null check uses the field this.tehai, while UpdateOnNaki below receives the
			// tehai parameter, the hand after the kan; isCurrentPlayer is not changed by a closed
			// kan.
			if (bakyou == null) {
				return;
			}
			if (this.tehai == null) {
				return;
			}
			actionData = new PlayerActionData {
				SourcePlayerID = ankanPlayerID,
				TargetPlayerID = ankanPlayerID,
				TargetPai = pai
			};
			this.processor = processAnKan;
			this.processStep = 0;
			this.processInit = false;

			// Source and target are both the kan player, because a closed kan takes no tile from
			// another seat.
			bakyou.UpdateOnNaki(NakiType.ANKAN, ankanPlayerID, ankanPlayerID, pai, tehai);
			if (ankanPlayerID == this.playerID) {
				norlatecCalcShantenBeforeDahai.ResetRequest();
				norlatecCalcShantenAfterDahai.ResetRequest();
			}
		}

		/// <summary>
		/// 加槓処理
		/// </summary>
		/// <param name="kakanPlayerID">加槓したプレイヤーのID</param>
		/// <param name="pai">加槓した牌</param>
		/// <param name="tehai">加槓後の手牌</param>
		public virtual void OnKaKan(short kakanPlayerID, PaiData pai, Tehai tehai)
		{
			// Same shape as OnAnKan: the field is null-checked and the post-kan hand parameter
			// goes to UpdateOnNaki, with no change to isCurrentPlayer.
			if (bakyou == null) {
				return;
			}
			if (this.tehai == null) {
				return;
			}

			actionData = new PlayerActionData {
				SourcePlayerID = kakanPlayerID,
				TargetPlayerID = kakanPlayerID,
				TargetPai = pai
			};
			this.processor = processKaKan;
			this.processStep = 0;
			this.processInit = false;
			bakyou.UpdateOnNaki(NakiType.KAKAN, kakanPlayerID, kakanPlayerID, pai, tehai);
			if (kakanPlayerID == this.playerID) {
				norlatecCalcShantenBeforeDahai.ResetRequest();
				norlatecCalcShantenAfterDahai.ResetRequest();
			}
		}

		/// <summary>
		/// 流局処理
		/// </summary>
		public virtual void OnRyuKyoku()
		{
			// actionData carries only default IDs and tile, and no bakyou or tehai check is made,
			// so processRyuKyoku is always scheduled.
			actionData = new PlayerActionData {
			};
			this.processor = processRyuKyoku;
			this.processStep = 0;
			this.processInit = false;
		}

		/// <summary>
		/// ポン処理
		/// </summary>
		/// <param name="ponPlayerID">ポンしたプレイヤーのID</param>
		/// <param name="pai">ポンした牌</param>
		/// <param name="tehai">ポン後の手牌</param>
		public virtual void OnPon(short ponPlayerID, short tagPlayerID, PaiData pai, Tehai tehai)
		{
			if (bakyou == null) {
				return;
			}
			if (this.tehai == null) {
				return;
			}
			actionData = new PlayerActionData {
				SourcePlayerID = ponPlayerID,
				TargetPlayerID = ponPlayerID,
				TargetPai = pai
			};
			this.processor = processPon;
			this.processStep = 0;
			this.processInit = false;

			// tagPlayerID is the seat whose discard was called and is passed as the target to
			// UpdateOnNaki.
			bakyou.UpdateOnNaki(NakiType.PON, ponPlayerID, tagPlayerID, pai, tehai);
			if (ponPlayerID == this.playerID) {
				// For the calling player, records the swap-call restriction for this tile and
				// checks for pao liability against the seat that discarded it.
				this.tehai.KuikaeSetPon(pai);
				bakyou.CheckPao(NakiType.PON, this.tehai, tagPlayerID, pai);
				norlatecCalcShantenBeforeDahai.ResetRequest();
				norlatecCalcShantenAfterDahai.ResetRequest();
			}
			// The calling player becomes the current player, since they discard next.
			updateCurrentPlayer(ponPlayerID);
		}

		/// <summary>
		/// チー処理
		/// </summary>
		/// <param name="chiPlayerID">チーしたプレイヤーのID</param>
		/// <param name="pai">チーした牌</param>
		/// <param name="pattern">鳴きパターン</param>
		/// <param name="tehai">チー後の手牌</param>
		public virtual void OnChi(short chiPlayerID, short tagPlayerID, PaiData pai, NakiPattern pattern, Tehai tehai)
		{
			if (bakyou == null) {
				return;
			}
			if (this.tehai == null) {
				return;
			}
			actionData = new PlayerActionData {
				SourcePlayerID = chiPlayerID,
				TargetPlayerID = chiPlayerID,
				TargetPai = pai
			};
			this.processor = processChi;
			this.processStep = 0;
			this.processInit = false;

			// As with pon, the discarder is the target; only the kuikae restriction is recorded,
			// with no pao check for chi.
			bakyou.UpdateOnNaki(NakiType.CHI, chiPlayerID, tagPlayerID, pai, tehai);
			if (chiPlayerID == this.playerID) {
				this.tehai.KuikaeSetChi(pai, pattern);
				norlatecCalcShantenBeforeDahai.ResetRequest();
				norlatecCalcShantenAfterDahai.ResetRequest();
			}
			updateCurrentPlayer(chiPlayerID);
		}

		/// <summary>
		/// 明槓処理
		/// </summary>
		/// <param name="minkanPlayerID">明槓したプレイヤーのID</param>
		/// <param name="pai">明槓した牌</param>
		/// <param name="tehai">明槓後の手牌</param>
		public virtual void OnMinKan(short minkanPlayerID, short tagPlayerID, PaiData pai, Tehai tehai)
		{
			if (bakyou == null) {
				return;
			}
			if (this.tehai == null) {
				return;
			}
			actionData = new PlayerActionData {
				SourcePlayerID = minkanPlayerID,
				TargetPlayerID = minkanPlayerID,
				TargetPai = pai
			};
			this.processor = processMinKan;
			this.processStep = 0;
			this.processInit = false;

			// For the calling player a pao check is made, but no kuikae restriction is recorded
			// for an open kan.
			bakyou.UpdateOnNaki(NakiType.MINKAN, minkanPlayerID, tagPlayerID, pai, tehai);
			if (minkanPlayerID == this.playerID) {
				bakyou.CheckPao(NakiType.MINKAN, this.tehai, tagPlayerID, pai);
				norlatecCalcShantenBeforeDahai.ResetRequest();
				norlatecCalcShantenAfterDahai.ResetRequest();
			}
			updateCurrentPlayer(minkanPlayerID);
		}
		
		/*===== アクションの内容 =====*/

		/// <summary>
		/// ツモ牌で上がるか判定.
		/// </summary>
		/// <param name="pai">ツモ牌</param>
		/// <returns>上がる場合は true</returns>
		public bool isTsumoAgariEnable_Fast(PaiData pai) {
			// Has the side effect of replacing agariResult; a win means han > 0, and no furiten
			// test is applied to a self-draw.
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			bool IsEnable = false;
			MahjongAnalyze mjaly = new MahjongAnalyze();
			agariResult = new NORLATEC.AgariResult();
			// With no cached after-discard analysis, the full check runs; otherwise the fast check
			// reuses the cached work together with the drawn tile.
			if (norlatecCalcShantenAfterDahai.shanten_work == null) {
				mjaly.NorlatecChkAgariTumo(bakyou, tehai, agariResult);
			} else {
				mjaly.NorlatecChkAgariTumo_Fast(bakyou, tehai, pai, norlatecCalcShantenAfterDahai.shanten_work, agariResult);
			}
			if (agariResult.han > 0) {
				IsEnable = true;
			}

			return IsEnable;
		}

		/// <summary>
		/// 九種九牌で流局できるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>流局できる場合は true</returns>
		protected bool is99Enable(PlayerActionData data)
		{
			// Allowed only when the rule permits an abortive draw, no call has been made on the
			// table, this player has no discards yet, and the hand holds a drawn tile; the data
			// argument is not read.
			bool isEnable = false;
			if (bakyou == null) {
				return isEnable;
			}
			if (tehai == null) {
				return isEnable;
			}
			if (!SpAPI.IsTochuRyukyokuEnable()) {
				return isEnable;
			}
			if (bakyou.isNaki == true) {
				return isEnable;
			}
			if (bakyou.my_sutehai.Count > 0) {
				return isEnable;
			}
			if (!tehai.IsTumoPaiContain()) {
				return isEnable;
			}
			Hmap hmap = new Hmap(tehai, false);
			int ytcount = 0;
			// Counts distinct terminal and honor kinds across index values 0–36, so a pair counts
			// once; for example 1m 9m 1p 9p 1s 9s plus East, South and West gives 9 and enables
			// the draw.
			for (int i = 0; i < 37; i++) {
				PaiNum pn = (PaiNum)i;
				if (Utility.IS_YAOCHU_HAI(pn)) {
					if (hmap.GetHave(pn) > 0) {
						ytcount++;
					}
				}
			}
			if (ytcount >= 9) {
				isEnable = true;
			}
			return isEnable;
		}

		/// <summary>
		/// 暗槓できるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>暗槓できる場合は true</returns>
		protected bool isAnKanEnable(PlayerActionData data)
		{
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			// A fifth kan is refused once the table's kan counter reaches 4.
			if (bakyou.kan_counter >= 4) {
				return false;
			}
			return (ChkAnkanEnable().Count > 0);
		}

		/// <summary>
		/// Returns one NakiPattern per kind held four times, built from the actual tiles in the
		/// hand; in riichi, the candidates are narrowed to the reach-kan list computed by the
		/// after-discard worker.
		/// </summary>
		protected List<NakiPattern> ChkAnkanEnable() {
			List<NakiPattern> pnlist = new List<NakiPattern>();
			List<PaiNum> ankan_list = new List<PaiNum>();
			Hmap hmap = new Hmap(tehai, false);
			for (int i = 0; i < 37; i++) {
				PaiNum pn = (PaiNum)i;
				if (hmap.GetHave(pn) == 4) {
					ankan_list.Add(pn);
				}
			}
			if (ankan_list.Count == 0) {
				return pnlist;
			}

			//リーチの場合はこの制限を調べる
			if (tehai.IsReach != 0) {
				if (norlatecCalcShantenAfterDahai != null) {
					if (norlatecCalcShantenAfterDahai.reach_ankan != null) {
						if (norlatecCalcShantenAfterDahai.reach_ankan.ankan != null) {
							ReachAnkanWork raw = norlatecCalcShantenAfterDahai.reach_ankan;
							ankan_list.Clear();
							for (int i = 0; i < raw.ankan.Count; i++) {
								PaiNum pn = raw.ankan[i].paiNum;
								// Entries from the reach-kan list that are no longer held four
								// times are dropped.
								if (hmap.GetHave(pn) != 4) continue;
								ankan_list.Add(pn);
							}
						}
					}
				}
			}

			for (int i = 0; i < ankan_list.Count;i++) {
				PaiNum pn = ankan_list[i];
				List<PaiData> anpais = new List<PaiData>();
				// The hand's own tiles are collected rather than freshly made ones, so the
				// attributes of each held tile carry into the pattern.
				for (int j = 0; j < tehai.Count; j++) {
					if (pn == tehai[j].paiNum) {
						anpais.Add(tehai[j]);
					}
				}
				if (anpais.Count != 4) {
					//あり得ない
					continue;
				}
				NakiPattern pattern = new NakiPattern();
				for (int j = 0; j < 4; j++) {
					pattern.pai[j] = anpais[j];
				}
				pnlist.Add(pattern);
			}
			return pnlist;
		}

		/// <summary>
		/// 加槓できるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>加槓できる場合は true</returns>
		protected bool isKaKanEnable(PlayerActionData data)
		{
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			if (bakyou.kan_counter >= 4) {
				return false;
			}
			// Candidate tiles come from Tehai.ChkKakanEnable, after the same four-kan limit that
			// applies to the closed and open kan checks.
			return (tehai.ChkKakanEnable().Count > 0);
		}
		
		/// <summary>
		/// リーチできるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>リーチできる場合は true</returns>
		protected bool isReachEnable_Fast(PlayerActionData data)
		{
			// Uses the before-discard worker: it returns false until that worker has shanten_work,
			// and also when the hand is not at shanten 0 or below or tehai.ChkReachEnable refuses.
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			bool result = false;

			ShantenWork shw = norlatecCalcShantenBeforeDahai.shanten_work;
			if (shw == null) return result;
			if (shw.shanten > 0) return result;
			if (!tehai.ChkReachEnable()) return result;
			result = true;
			return result;
		}

		/// <summary>
		/// Requires the before-discard worker's shanten_work to exist; returns true when any
		/// pattern's leftover tile has the same kind as reachPai.
		/// </summary>
		protected bool isAcceptReach_Fast(PaiData reachPai) {
			bool result = false;

			ShantenWork shw = norlatecCalcShantenBeforeDahai.shanten_work;
			for (int i = 0; i < shw.apb.Count; i++) {
				if (shw.apb[i].amari_pai.paiNum == reachPai.paiNum) {
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// リーチできるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>リーチできる場合は true</returns>
		protected bool isReachEnable(PlayerActionData data)
		{
			// Slower counterpart of isReachEnable_Fast that runs a full shanten calculation
			// immediately instead of reading cached work.
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			return Tehai_ChkReachEnable(bakyou, tehai);
		}

		/// <summary>
		/// リーチができる状態でreachPaiを捨てて鳴けるかどうか。
		/// チーリーチの見逃し関連で仕方なく処理を分けて実装
		/// </summary>
		/// <param name="reachPai">捨てる牌</param>
		/// <returns>リーチできる場合は true</returns>
		protected bool isAcceptReach(PaiData reachPai)
		{
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			// Works on a copy so the player's real hand is not changed by removing the candidate
			// tile.
			Tehai tmp = new Tehai(tehai);
			tmp.Remove(reachPai);
			return Tehai_ChkReachEnable(bakyou, tmp);
		}

		/// <summary>
		/// Uses a fresh ShantenWork on each call, so no cached state is read or written.
		/// </summary>
		private static bool Tehai_ChkReachEnable(Bakyou bakyou, Tehai tehai) {
			MahjongAnalyze mjaly = new MahjongAnalyze();
			ShantenWork shw = new ShantenWork();
			mjaly.NorlatecChkShanten(bakyou, tehai, shw);
			if (shw.shanten > 0) {
				return false;
			} else {
				return tehai.ChkReachEnable();
			}
		}

		/// <summary>
		/// ロンで上がる場合の手牌に変更して和了形か判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>上がる場合は true</returns>
		protected bool isRonEnable_Fast(PlayerActionData data)
		{
			return isRonEnable_Fast_Sub(data, false);
		}

		/// <summary>
		/// ロンで上がる場合の手牌に変更して和了形か判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <param name="chankan">槍槓の場合=true</param>
		/// <returns>上がる場合は true</returns>
		protected bool isRonEnable_Fast_Sub(PlayerActionData data, bool chankan) {
			// Shared by the plain ron check and both robbing-the-kan checks; chankan is passed to
			// the analysis, and the result replaces agariResult.
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			bool IsEnable = false;
			MahjongAnalyze mjaly = new MahjongAnalyze();
			agariResult = new NORLATEC.AgariResult();
			if (norlatecCalcShantenAfterDahai.shanten_work == null) {
				mjaly.NorlatecChkAgariRon(bakyou, tehai, data.TargetPai, chankan, agariResult);
			} else {
				mjaly.NorlatecChkAgariRon_Fast(bakyou, tehai, data.TargetPai, chankan, norlatecCalcShantenAfterDahai.shanten_work, agariResult);
			}			
			// Unlike the self-draw check, a ron also needs the result to be free of furiten.
			if (agariResult.han > 0 && !agariResult.furiten) {
				IsEnable = true;
			}
			return IsEnable;
		}

		/// <summary>
		/// 加槓に対して槍槓でロンできるか判定.
		/// </summary>
		protected bool isRonEnableForKaKan_Fast(PlayerActionData data) {
			return isRonEnable_Fast_Sub(data, true);
		}


		/// <summary>
		/// 暗槓に対して槍槓でロンできるか判定.
		/// </summary>
		protected bool isRonEnableForAnKan_Fast(PlayerActionData data) {
			// Resetting agariResult first means that an early return from the sub-check, on a null
			// bakyou or tehai, leaves an empty result instead of a stale one.
			agariResult = new AgariResult();
			if (isRonEnable_Fast_Sub(data, true)) {
				// Any win that lacks both kokushi yaku is cleared; under the rule mode tested by
				// GameModeUtil just below, every win is cleared.
				if (!agariResult.ChkYaku(YakuName.YN_KOKUSHI_13_MEN) && !agariResult.ChkYaku(YakuName.YN_KOKUSHI)) {
					agariResult.Clear();
					//暗槓に対するロンは国士無双のみ
				}
				if (GameModeUtil.IsMLeagueRule()) {
					agariResult.Clear();
				}
			}
			// The verdict is read from agariResult after those Clear calls, not from the
			// sub-check's return value.
			if (agariResult.han > 0 && !agariResult.furiten) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// ポンできるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>ポンできる場合は true</returns>
		protected bool isPonEnable(PlayerActionData data)
		{
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			// Candidate patterns come from Tehai.ChkPonEnable on the discarded tile; any pattern
			// at all allows the call.
			return tehai.ChkPonEnable(data.TargetPai).Count > 0;
		}

		/// <summary>
		/// チーできるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>チーできる場合は true</returns>
		protected bool isChiEnable(PlayerActionData data)
		{
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			// Chi is never offered in three-player games.
			if (Rule.GetPlayers() == 3) {
				return false;
			}
			// Only the seat directly after the discarder may chi; for example a discard from seat
			// 3 gives (3 + 1) % 4 = 0, so only the seat-0 player qualifies.
			int sourceseat = (seats[data.SourcePlayerID] + 1) % 4;
			return this.seat == sourceseat && tehai.ChkChiEnable(data.TargetPai).Count > 0;
		}

		/// <summary>
		/// 明槓できるか判定.
		/// </summary>
		/// <param name="data">アクションの情報</param>
		/// <returns>明槓できる場合は true</returns>
		protected bool isMinKanEnable(PlayerActionData data)
		{
			if (bakyou == null) {
				return false;
			}
			if (tehai == null) {
				return false;
			}
			if (bakyou.kan_counter >= 4) {
				return false;
			}
			// An open kan is allowed when Tehai.ChkMinkanEnable finds a pattern for the discarded
			// tile, under the same four-kan limit.
			return tehai.ChkMinkanEnable(data.TargetPai) != null;
		}

		/*===== 更新 =====*/

		public void Update()
		{
			// The pending handler runs before the workers step, so within one frame it sees the
			// analysis state left by the previous frame.
			if (processor != null &&
				processor(actionData)) {
				processor = null;
			}
			// Tells SpAPI whether an action is still in progress after this frame's call.
			SpAPI.SetActionProcessWait(processor != null);

			predicateListener.Update();
			norlatecCalcShantenBeforeDahai.Update();
			norlatecCalcShantenAfterDahai.Update();
		}

		public virtual void OnGUI() {}
		public virtual void recoveryFinish() {}

		/// <summary>
		/// Set only through updateCurrentPlayer, which OnTsumo, OnPon, OnChi and OnMinKan call;
		/// discards and closed or added kans leave it unchanged.
		/// </summary>
		public bool isCurrentPlayer {
			get;
			private set;
		}

		public void updateCurrentPlayer(int ActionPlayerID) {

			if (playerID == ActionPlayerID) {
				isCurrentPlayer = true;
			} else {
				isCurrentPlayer = false;
			}

		}


		/*===== 実況用のデータ構造と処理 =====*/

		public struct ShantenInfo {

			/// <summary>
			/// Overall best shanten followed by the standard-hand, seven-pairs and kokushi shanten,
			/// as copied from ShantenWork by GetShantenInfo.
			/// </summary>
			public int shanten;
			public int shanten_m;
			public int shanten_7;
			public int shanten_k;

			/// <summary>
			/// Winning tiles with their han, fu and points for a self-draw and for a ron, filled
			/// only when the hand is tenpai.
			/// </summary>
			public List<AgariInfo> tsumo;
			public List<AgariInfo> ron;

			/// <summary>
			/// Use this constructor rather than default(ShantenInfo), which would leave both lists
			/// null; GetShantenInfo passes 99 so every shanten field starts far above any real
			/// value.
			/// </summary>
			public ShantenInfo(int val) {
				this.shanten = val;
				this.shanten_m = val;
				this.shanten_7 = val;
				this.shanten_k = val;

				this.tsumo = new List<AgariInfo>();
				this.ron = new List<AgariInfo>();
			}

		}

		public struct AgariInfo {

			public MJM.PaiNum pai;
			public int han;
			public int fu;
			public int point;

			public AgariInfo(MJM.PaiNum pn, int h, int f, int p) {
				this.pai = pn;
				this.han = h;
				this.fu = f;
				this.point = p;
			}

		}

		/// <summary>
		/// Reads the before-discard worker's shanten_work, which must already exist, and reports
		/// the shanten and waits that follow from discarding a tile of kind pai.
		/// </summary>
		public ShantenInfo GetShantenInfo(MJM.PaiNum pai) {
			ShantenWork shantenWork = norlatecCalcShantenBeforeDahai.shanten_work;

			ShantenInfo shanten_info = new ShantenInfo(99);
			// One flag per tile index keeps each winning tile once per list, so the first
			// pattern's han, fu and points win; if two self-draw patterns both wait on the same
			// tile, only the first is recorded.
			bool[] added_t = new bool[37];
			bool[] added_r = new bool[37];

			shanten_info.shanten = shantenWork.shanten;
			shanten_info.shanten_m = shantenWork.shanten_normal;
			shanten_info.shanten_7 = shantenWork.shanten_chitoi;
			shanten_info.shanten_k = shantenWork.shanten_kokushi;
			if (shantenWork.shanten == 0) {
				//テンパイのとき
				for (int i = 0; i < shantenWork.apb.Count; i++) {
					AgariPatternBase apb = shantenWork.apb[i];
					// Only patterns whose leftover tile matches the candidate discard describe the
					// hand after that discard.
					if (apb.amari_pai.paiNum == pai) {
						//ツモ
						foreach (var tumo in apb.tumo) {
							foreach (MJM.PaiNum machi in tumo.machi_pai) {
								if (added_t[(int)machi]) continue;
								added_t[(int)machi] = true;
								AgariInfo agari_info = new AgariInfo(machi, tumo.result.han, tumo.result.fu, tumo.result.point);
								shanten_info.tsumo.Add(agari_info);
							}
						}
						//ロン
						foreach (var ron in apb.ron) {
							foreach (MJM.PaiNum machi in ron.machi_pai) {
								if (added_r[(int)machi]) continue;
								added_r[(int)machi] = true;
								AgariInfo agari_info = new AgariInfo(machi, ron.result.han, ron.result.fu, ron.result.point);
								shanten_info.ron.Add(agari_info);
							}
						}
					}
				}
			}
			return shanten_info;
		}

		/// <summary>
		/// Prints commentary debug lines for every tile in the hand; a tenpai discard is printed
		/// with its waits only when it has self-draw waits.
		/// </summary>
		public void PrintShantenInfo() {
			ReadOnlyCollection<PaiData> haipais = tehai.GetTehai();
			if (haipais == null) {
				return;
			}

			// last_print changes only when a non-tenpai line is printed, and print_dat limits
			// those lines to one per call, so later non-tenpai discards are silent.
			PaiNum last_print = PaiNum.PN_NULL;
			bool print_dat = true;

			foreach (PaiData dahai in haipais) {
				if (last_print == dahai.paiNum) {
					continue;
				}
				ShantenInfo shantenInfo = GetShantenInfo(dahai.paiNum);

				if (shantenInfo.shanten > 0 && print_dat) {
					SpAPI.swrDebugPrint(
						String.Format("JIKKYOU> DAHAI {0} SHANTEN {1}/{2}/{3}",
						dahai.paiNum.ToString(),
						shantenInfo.shanten_m, shantenInfo.shanten_7, shantenInfo.shanten_k));
					last_print = dahai.paiNum;
					print_dat = false;
				} else if (shantenInfo.tsumo.Count > 0) {
					SpAPI.swrDebugPrint(
						String.Format("JIKKYOU> DAHAI {0} [{1}/{2}]",
						dahai.paiNum.ToString(), shantenInfo.shanten, shantenInfo.tsumo.Count));

					SpAPI.swrDebugPrint("JIKKYOU>   TSUMO");
					foreach (AgariInfo tumo in shantenInfo.tsumo) {
						SpAPI.swrDebugPrint(
							String.Format("JIKKYOU>   {0}: han:{1} fu:{2} point:{3}",
							tumo.pai.ToString(), tumo.han, tumo.fu, tumo.point));
					}

					SpAPI.swrDebugPrint("JIKKYOU>   RON");
					foreach (AgariInfo ron in shantenInfo.ron) {
						SpAPI.swrDebugPrint(
							String.Format("JIKKYOU>   {0}: han:{1} fu:{2} point:{3}",
							ron.pai.ToString(), ron.han, ron.fu, ron.point));
					}
				}
			}
		}

		/// <summary>
		/// One discard candidate produced by GetNaniKiruList; the shanten fields start at 8 and
		/// del_index at -1 until filled from the analysis.
		/// </summary>
		public class NorlatecNaniKiru {

			public MJM.PaiData del_pd = new MJM.PaiData();
			public int del_index = -1;
			public MJM.Tehai tehai;
			public int min_shanten = 8;
			public int min_shanten_normal = 8;
			public int min_shanten_chitoi = 8;
			public int min_shanten_kokushi = 8;
			public NORLATEC.DivType min_shanten_type;

			public List<MJM.PaiNum> tumo_machi_pn = new List<MJM.PaiNum>();
			public int max_point;
			/// <summary>
			/// Sum of unseen copies over the listed waits, as counted in GetNaniKiruList.
			/// </summary>
			public int tump_machi_remain;

			/// <summary>
			/// Set in GetNaniKiruList only for tenpai candidates, when the analysis reports furiten
			/// on the table copy.
			/// </summary>
			public bool furiten;

			public NorlatecNaniKiru()
			{
			}
		}

		/// <summary>
		/// Runs one shanten analysis on private copies of table and hand, either at once through
		/// Request1FrmCalc or in phases across frames after Request; the constructor's after flag
		/// chooses which phase sequence Update() follows.
		/// </summary>
		public class NorlatecCalcShanten {

			/// <summary>
			/// INIT leads to one of two paths: CALC_SHANTEN_BEFORE, which for non-CPU players
			/// continues to MAKE_AP_FOR_ASSIST, or CALC_SHANTEN_AFTER, which may continue to
			/// MAKE_REACH_ANKAN_LIST; FINISHED, set to -1, is also the idle state.
			/// </summary>
			public enum Step {
				INIT,
				CALC_SHANTEN_BEFORE,
				CALC_SHANTEN_AFTER,
				MAKE_AP_FOR_ASSIST,
				MAKE_REACH_ANKAN_LIST,
				FINISHED = -1,
			}

			private Bakyou bakyou;
			private MJM.Tehai tehai;
			/// <summary>
			/// Starts at FINISHED, so Update() does no phase work until Request sets INIT.
			/// </summary>
			private Step step = Step.FINISHED;

			public bool cpu { get; set; }
			/// <summary>
			/// Set true only by Request and cleared by ResetRequest, which PlayerBase calls on this
			/// player's own draws and calls; Request1FrmCalc leaves it alone.
			/// </summary>
			public bool request;
			private short playerID { get; set; }
			private bool after { get; set; }
			public NORLATEC.ShantenWork shanten_work { get; set; }
			public NORLATEC.ReachAnkanWork reach_ankan { get; set; }

			public int uradora_max;

			/// <summary>
			/// Cached label computed when the after-discard calculation finishes for a non-CPU
			/// player, and returned by GetPlMachiYakuTypeTenpai.
			/// </summary>
			private NORLATEC.PlMachiYakuType tenpai_myt;

			/// <summary>
			/// The discarded tile kind from the last request, handed to the analysis at INIT.
			/// </summary>
			private MJM.PaiNum sute_pai;

			public NorlatecCalcShanten(short playerID, bool cpu, bool after) {
				this.playerID = playerID;
				this.cpu = cpu;
				this.after = after;
				this.step = Step.FINISHED;
				this.bakyou = null;
				this.tehai = null;
				this.shanten_work = null;
				this.reach_ankan = null;
				this.request = false;
				this.tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_NONE;
				this.sute_pai = MJM.PaiNum.PN_NULL;
			}

			/// <summary>
			/// 裏ドラ期待値計算
			/// 計算に失敗した場合は0を返す
			/// </summary>
			public int GetUraDoraMax(MJM.PaiNum agari_pn) {
				// Returns 0 unless a request has produced tenpai work and the table copy shows
				// riichi or double riichi; the estimate then assumes each indicator falls on the
				// hand's most-held kind that still has unseen copies of its indicator tile.
				int ret = 0;
				if (shanten_work == null) {
					return ret;
				} else if (shanten_work.shanten > 0) {
					return ret;
				}
				if (bakyou.isReach || bakyou.isWReach) {
					// One indicator, plus one for each kan.
					int ura_dora_num = (1 + bakyou.kan_counter);
					Hmap h_map = new Hmap(tehai, true);
					List<MJM.PaiNum> ura_dora_w = new List<MJM.PaiNum>();
					// Orders held kinds by count from 4 down to 1, so the largest gains are tried
					// first.
					for (int n = 4; n > 0; n--) {
						for (MJM.PaiNum i = MJM.PaiNum.PN_NULL; i < MJM.PaiNum.PN_PAI_MAX; i++) {
							if (h_map.GetHave(i) == n) {
								ura_dora_w.Add(i);
							}
						}
					}
					Hmap OpenPai = bakyou.GetOpenPai(tehai);
					// The winning tile, when given, counts as seen so it cannot also be assumed to
					// be an indicator.
					if (agari_pn != MJM.PaiNum.PN_NULL) {
						OpenPai.Add(agari_pn);
					}
					for (int i = 0; i < ura_dora_num; i++) {
						foreach (MJM.PaiNum pn in ura_dora_w) {
							MJM.PaiNum paiNum_d = Utility.GET_DORA_DISP_FROM_DORA(pn);
							// A kind can be picked again while indicator copies remain; for
							// example, holding 3 of one kind with one kan gives 2 indicators, both
							// landing on that kind if its indicator tile is unseen, for 3 + 3 = 6.
							if (4 - OpenPai.GetHave(paiNum_d) <= 0) {
								continue;
							}
							ret += h_map.GetHave(pn);
							// Marks the used indicator copy as seen, so a kind whose indicator has
							// only one unseen copy left is skipped on the next pass.
							OpenPai.Add(paiNum_d);
							break;
						}
					}

				}
				return ret;
			}

			/// <summary>
			/// アガリ時の点数最高値
			/// 役はないがロンアガリできないアガリは0点
			/// 計算に失敗した場合はnullを返す
			/// </summary>
			public NORLATEC.AgariResult GetMaxAgari() {
				// Examines only the first pattern base's full pattern list; a pattern that has no
				// yaku left after DelGuzenYakuDoraYaku is skipped.
				NORLATEC.AgariResult ret = null;
				if (shanten_work == null) {
					return ret;
				} else if (shanten_work.shanten > 0) {
					return ret;
				} else if (shanten_work.apb == null) {
					return ret;
				} else if (shanten_work.apb[0].all == null) {
					return ret;
				}

				List<NORLATEC.AgariPattern> ap = shanten_work.apb[0].all;

				int p = 0;

				for (int i = 0; i < ap.Count; i++) {
					NORLATEC.AgariResult ar = new NORLATEC.AgariResult();
					ar.Copy(ap[i].result);
					ar.DelGuzenYakuDoraYaku();

					if (ar.nb_yaku == 0) {
						continue;
					}

					// Replaces the best only on a strictly higher score starting from 0, so when
					// every remaining pattern scores 0 the result is null.
					if (ar.point > p) {
						p = ar.point;
						ret = ar;
					}
				}					
				return ret;
			}

			/// <summary>
			/// アガリ時の点数最低値
			/// 役はないがロンアガリできないアガリは0点
			/// 計算に失敗した場合はnullを返す
			/// </summary>
			public NORLATEC.AgariResult GetMinAgari() {
				NORLATEC.AgariResult ret = null;

				if (shanten_work == null) {
					return ret;
				} else if (shanten_work.shanten > 0) {
					return ret;
				} else if (shanten_work.apb == null) {
					return ret;
				} else if (shanten_work.apb[0].all == null) {
					return ret;
				}

				List<NORLATEC.AgariPattern> ap = shanten_work.apb[0].all;

				int p = 0;
				for (int i = 0; i < ap.Count; i++) {
					NORLATEC.AgariResult ar = new NORLATEC.AgariResult();
					ar.Copy(ap[i].result);
					ar.DelGuzenYakuDoraYaku();

					if (ar.nb_yaku == 0) {
						continue;
					}

					// The first eligible pattern is always taken because ret is still null; after
					// that only strictly lower scores replace it.
					if (ar.point < p || ret == null) {
						p = ar.point;
						ret = ar;
					}
				}
				return ret;
			}

			/// <summary>
			/// IFで枚数表示する鳴きの見逃し役種類
			/// </summary>
			public NORLATEC.PlMachiYakuType GetPlMachiYakuTypeAgari(PlayerBase pl) {
				// Classifies the latest win check's result, held in pl.agariResult, by limit tier;
				// the MORE_ labels mean the estimated uradora would raise the tier, for example a
				// mangan that becomes a haneman with uradora gives MORE_MANGAN.
				NORLATEC.PlMachiYakuType tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_NONE;
				if (pl == null) {
					return tenpai_myt;
				} else if (pl.agariResult == null) {
					return tenpai_myt;
				} else if (pl.agariResult.info == null) {
					return tenpai_myt;
				}

				int tmp_addUraDora = GetUraDoraMax(pl.agariResult.info.a_pai);
				bool deflaion = GameModeUtil.IsDeflationRule();
				ManganNum tmp_mn = Utility.GET_MANGAN_NUM(pl.agariResult.han, pl.agariResult.fu, deflaion, Utility.IS_KAZOE_YAKUMAN(pl.agariResult.han, pl.agariResult.yakuman));
				ManganNum tmp_mn2 = Utility.GET_MANGAN_NUM(pl.agariResult.han + tmp_addUraDora, pl.agariResult.fu, deflaion, Utility.IS_KAZOE_YAKUMAN(pl.agariResult.han + tmp_addUraDora, pl.agariResult.yakuman));
				bool tmp_bGokakukan = false;
				if (tmp_mn2 > tmp_mn) {
					tmp_bGokakukan = true;
				}
				// Tiers not listed in the switch, those below mangan, keep NONE; yakuman has no
				// MORE_ label because no higher tier exists.
				switch (tmp_mn) {
				case ManganNum.MN_MANGAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_MANGAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_MANGAN;
					break;
				case ManganNum.MN_HANEMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_HANEMAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_HANEMAN;
					break;
				case ManganNum.MN_BAIMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_BAIMAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_BAIMAN;
					break;
				case ManganNum.MN_SANBAIMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_3BAIMAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_3BAIMAN;
					break;
				case ManganNum.MN_YAKUMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_YAKUMAN;
					break;
				}
				return tenpai_myt;
			}

			/// <summary>
			/// IFで枚数表示する見逃し役種類
			/// </summary>
			public NORLATEC.PlMachiYakuType GetPlMachiYakuTypeTenpai() {
				return tenpai_myt;
			}

			/// <summary>
			/// The tier comes from the highest-scoring wait; CHANCE_ means the lowest-scoring wait
			/// falls in a lower tier, and MORE_ means the estimated uradora would lift the highest
			/// one.
			/// </summary>
			private NORLATEC.PlMachiYakuType getPlMachiYakuTypeTenpai() {
				NORLATEC.PlMachiYakuType tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_NONE;

				NORLATEC.AgariResult min_ar = GetMinAgari();
				NORLATEC.AgariResult max_ar = GetMaxAgari();

				if (min_ar == null) {
					return tenpai_myt;
				} else if (max_ar == null) {
					return tenpai_myt;
				}

				int tmp_addUraDora = GetUraDoraMax(PaiNum.PN_NULL);
				bool tmp_chance_mangan = false;
				bool tmp_bGokakukan = false;
				bool deflaion = GameModeUtil.IsDeflationRule();
				ManganNum tmp_mn1 = Utility.GET_MANGAN_NUM(min_ar.han, min_ar.fu, deflaion, Utility.IS_KAZOE_YAKUMAN(min_ar.han, min_ar.yakuman));
				ManganNum tmp_mn2 = Utility.GET_MANGAN_NUM(max_ar.han, max_ar.fu, deflaion, Utility.IS_KAZOE_YAKUMAN(max_ar.han, max_ar.yakuman));
				ManganNum tmp_mn3 = Utility.GET_MANGAN_NUM(max_ar.han + tmp_addUraDora, max_ar.fu, deflaion, Utility.IS_KAZOE_YAKUMAN(max_ar.han + tmp_addUraDora, max_ar.yakuman));

				// The else-if makes CHANCE_ take priority: the uradora test is made only when the
				// lowest and highest waits share a tier.
				if (tmp_mn1 < tmp_mn2) {
					tmp_chance_mangan = true;
				} else if (tmp_mn3 > tmp_mn2) {
					tmp_bGokakukan = true;
				}

				switch (tmp_mn2) {
				case ManganNum.MN_MANGAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_MANGAN;
					if (tmp_chance_mangan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_MANGAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_MANGAN;
					break;
				case ManganNum.MN_HANEMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_HANEMAN;
					if (tmp_chance_mangan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_HANEMAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_HANEMAN;
					break;
				case ManganNum.MN_BAIMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_BAIMAN;
					if (tmp_chance_mangan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_BAIMAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_BAIMAN;
					break;
				case ManganNum.MN_SANBAIMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_3BAIMAN;
					if (tmp_chance_mangan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_3BAIMAN;
					if (tmp_bGokakukan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_3BAIMAN;
					break;
				case ManganNum.MN_YAKUMAN:
					tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_YAKUMAN;
					if (tmp_chance_mangan) tenpai_myt = NORLATEC.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_YAKUMAN;
					break;
				}
				return tenpai_myt;
			}


			/// <summary>
			/// ステップ実行
			/// </summary>
			public void Update() {
				// Does nothing until a request has stored the table and hand copies.
				if (bakyou == null) {
					return;
				}
				if (tehai == null) {
					return;
				}
				MahjongAnalyze mjaly = new MahjongAnalyze();

				// Each phase call below receives the time taken here and returns true when its
				// phase is done; the step moves on only then, so one phase can span many frames.
				float time_prev = Time.realtimeSinceStartup;

				//初期化後は同じフレームで計算を開始する
				if (step == Step.INIT) {
					mjaly.NorlatecChkShantenStepExeInit(bakyou, tehai, shanten_work, sute_pai, cpu);
					// The after path needs a hand without a drawn tile and the before path one
					// with it; on a mismatch the step ends at FINISHED with a debug print instead
					// of calculating.
					if (after) {
						if (tehai.IsTumoPaiContain()) {
							BribeVex.SpAPI.swrDebugPrint("after Error!!");
							step = Step.FINISHED;
						} else {
							step = Step.CALC_SHANTEN_AFTER;
						}
					} else {
						if (!tehai.IsTumoPaiContain()) {
							BribeVex.SpAPI.swrDebugPrint("before Error!!");
							step = Step.FINISHED;
						} else {
							step = Step.CALC_SHANTEN_BEFORE;
						}
					}
				}

				switch (step) {
				case Step.CALC_SHANTEN_BEFORE:
					// A CPU worker finishes after this single phase, while a player's worker goes
					// on to build the assist patterns.
					if (cpu) {
						if (mjaly.NorlatecChkShantenStepExeCT_CPU(time_prev, bakyou, tehai, shanten_work)) {
							step = Step.FINISHED;
						}
					} else {
						if (mjaly.NorlatecChkShantenStepExeCT(time_prev, bakyou, tehai, shanten_work)) {
							mjaly.NorlatecChkShantenStepExeCT_ASSIST_Init(bakyou, tehai, shanten_work);
							step = Step.MAKE_AP_FOR_ASSIST;
						}
					}
					break;
				case Step.CALC_SHANTEN_AFTER:
					if (mjaly.NorlatecChkShantenStepExeNCT(time_prev, bakyou, tehai, shanten_work, cpu)) {
						// The tenpai label is computed only for non-CPU players, once the
						// after-discard analysis is complete.
						if (!cpu) {
							tenpai_myt = getPlMachiYakuTypeTenpai();
						}
						if (bakyou.isReach || bakyou.isWReach) {
							// In riichi, the reach-kan list gets its own phase unless its init
							// call already reports that the work is done.
							if (mjaly.NorlatecMakeReachAnkanStepExeInit(tehai, reach_ankan)) {
								step = Step.FINISHED;
							} else {
								step = Step.MAKE_REACH_ANKAN_LIST;
							}
						} else {
							step = Step.FINISHED;
						}
					}
					break;
				case Step.MAKE_AP_FOR_ASSIST:
					if (mjaly.NorlatecChkShantenStepExeCT_ASSIST(time_prev, bakyou, tehai, shanten_work)) {
						step = Step.FINISHED;
					}
					break;
				case Step.MAKE_REACH_ANKAN_LIST:
					if (mjaly.NorlatecMakeReachAnkanStepExe(time_prev, bakyou, tehai, shanten_work, reach_ankan)) {
						step = Step.FINISHED;
					}
					break;
				}
			}

			/// <summary>
			/// 一発で計算依頼
			/// </summary>
			public void Request1FrmCalc(Bakyou bakyou, MJM.Tehai tehai, MJM.PaiData selectPai, bool isReach) {
				// Computes everything before returning and leaves step at FINISHED; reach_ankan
				// and the request flag are left as they were.
				this.step = Step.FINISHED;

				this.bakyou = new Bakyou(bakyou);
				this.tehai = new MJM.Tehai(tehai);
				shanten_work = new ShantenWork();

				sute_pai = selectPai.paiNum;

				// A selected discard is removed from the hand copy and recorded as a discard on
				// the table copy only, so the real hand and table are untouched.
				if (selectPai.paiNum != MJM.PaiNum.PN_NULL) {
					this.tehai.Remove(selectPai);
					this.bakyou.UpdateOnSutehai(this.playerID, selectPai, isReach, 100);
				}

				MahjongAnalyze mjaly = new MahjongAnalyze();
				mjaly.NorlatecChkShanten(this.bakyou, this.tehai, shanten_work);
				return;
			}

			/// <summary>
			/// 依頼
			/// </summary>
			public void Request(Bakyou bakyou, MJM.Tehai tehai, MJM.PaiData selectPai, bool isReach) {
				// Only prepares the work; the calculation runs over later frames through Update(),
				// and reach_ankan is recreated so a previous riichi kan list is not reused.
				this.step = Step.INIT;

				this.bakyou = new Bakyou(bakyou);
				this.tehai = new MJM.Tehai(tehai);
				shanten_work = new ShantenWork();
				reach_ankan = new ReachAnkanWork();

				sute_pai = selectPai.paiNum;

				request = true;

				if (selectPai.paiNum != MJM.PaiNum.PN_NULL) {
					this.tehai.Remove(selectPai);
					this.bakyou.UpdateOnSutehai(this.playerID, selectPai, isReach, 100);
				}
			}

			/// <summary>
			/// 依頼と別スレッドのクラスの相性からステップ数を一気に実行できないためフラグを使用してコンソールのループで実行する
			/// </summary>
			public bool Wait() {
				// Reports whether callers should keep waiting: false once FINISHED or in either
				// follow-up phase, and for a non-CPU after-discard worker also once the
				// per-discard shanten is finished.
				bool IsWait = true;

				if (step == Step.FINISHED || step == Step.MAKE_AP_FOR_ASSIST || step == Step.MAKE_REACH_ANKAN_LIST) {
					IsWait = false;
				}

				if (cpu) {
				} else if (after) {
					if (shanten_work != null) {
						if (shanten_work.IsDahaiShantenCalcFinished) {
							IsWait = false;
						}
					}
				}
				return IsWait;
			}

			public void ResetRequest() {
				request = false;
			}

			/// <summary>
			/// True between a Request and the next ResetRequest.
			/// </summary>
			public bool CheckRequest() {
				return request;
			}

			/// <summary>
			/// Returns an empty list unless a request has stored copies whose hand holds a drawn
			/// tile; otherwise it lists one entry per discard candidate in the analysis.
			/// </summary>
			public List<NorlatecNaniKiru> GetNaniKiruList() {
				List<NorlatecNaniKiru> nanikiru_list = new List<NorlatecNaniKiru>();
				ShantenWork shw = shanten_work;
				if (bakyou == null) {
					return nanikiru_list;
				}
				if (tehai == null) {
					return nanikiru_list;
				} else if (!tehai.IsTumoPaiContain()) {
					return nanikiru_list;
				}
				for (int i = 0; i < shw.sp_ctrl.dat.Count; i++) {
					NorlatecNaniKiru mki = new NorlatecNaniKiru();
					mki.del_index = shw.sp_ctrl.dat[i].del_index;
					mki.del_pd.paiNum = shw.sp_ctrl.dat[i].del_pd.paiNum;
					mki.del_pd.aka = shw.sp_ctrl.dat[i].del_pd.aka;
					mki.del_pd.rinshan = shw.sp_ctrl.dat[i].del_pd.rinshan;
					// The candidate's hand is copied, so later edits to the list do not touch the
					// analysis data.
					mki.tehai = new MJM.Tehai(shw.sp_ctrl.dat[i].tehai);
					mki.min_shanten = shw.sp_ctrl.dat[i].div.min_shanten;
					mki.min_shanten_normal = shw.sp_ctrl.dat[i].div.min_shanten_normal;
					mki.min_shanten_chitoi = shw.sp_ctrl.dat[i].div.min_shanten_chitoi;
					mki.min_shanten_kokushi = shw.sp_ctrl.dat[i].div.min_shanten_kokushi;
					mki.min_shanten_type = shw.sp_ctrl.dat[i].div.min_shanten_type;
					if (shw.sp_ctrl.dat[i].div.min_shanten > 0) {
						//聴牌ではないので以下の処理はいらない
					} else if (shw.sp_ctrl.dat[i].apb != null) {
						AgariPatternBase apb = shw.sp_ctrl.dat[i].apb;
						for (int j = 0; j < apb.tumo.Count; j++) {
							AgariPattern ap = apb.tumo[j];
							for (int k = 0; k < ap.machi_pai.Count; k++) {
								MJM.PaiNum machi = ap.machi_pai[k];
								mki.tumo_machi_pn.Add(machi);
								// Each wait adds its unseen copies, 4 minus the copies visible to
								// this player, never below 0; for example waits with 1 and 2
								// copies visible add 3 + 2 = 5.
								int t_paicnt = bakyou.AI_GetPaiCntFromSarashi(machi, tehai);
								int t_remain = (4 - t_paicnt);
								if (t_remain < 0) {
									t_remain = 0;
								}
								mki.tump_machi_remain += t_remain;
								if (ap.result.point > mki.max_point) {
									mki.max_point = ap.result.point;
								}
							}
						}
						if (shw.isFuriten(bakyou)) {
							mki.furiten = true;
						}
					}
					nanikiru_list.Add(mki);
				}
				return nanikiru_list;
			}
		}
	}
}
