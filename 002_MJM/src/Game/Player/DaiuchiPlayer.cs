/*
 * Plays a seat automatically on the player's behalf. The On* handlers react to table events: they
 * call the base class, record which actions are open in actionState or reactionState, and stamp
 * awakeTime. The process* methods then turn those states into a single action sent through
 * PlayerAction, returning false while they still have to wait and true once they have answered or
 * have nothing to do. Two shanten calculators are shared: the before-discard one drives the
 * discard choice, and the after-discard one supplies the help data sent with actions and the
 * waiting-tile display. Most handlers first bail out when bakyou or tehai is null or daiuchi_exec
 * is false.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Player
{
	public class DaiuchiPlayer : BaseCPUPlayer
	{
		/// <summary>
		/// Thinking-time tracker for this seat. It is woken when a decision starts, updated on each
		/// waiting call and slept when the decision ends or on Dispose. Its AllottedTime is saved
		/// after own discards and calls unless in recovery mode, and RemainTime travels with every
		/// discard sent.
		/// </summary>
		private PlayerTime playerTime;

		/// <summary>
		/// Stores the passed calculators and bakyou in the base fields. daiuchi_time starts at 0
		/// and the cancel timer at 1 second, the same idle values OnDahai restores after another
		/// player's discard; OnTsumo raises them to the current time and 10 seconds on this
		/// player's own draw.
		/// </summary>
		public DaiuchiPlayer(short playerID, NORLATEC.MahjongDefine.Kaze baKaze, NORLATEC.MahjongDefine.Kaze myKaze, int seat, bool cpu, PlayerTime pt, PlayerBase.NorlatecCalcShanten csBefore, PlayerBase.NorlatecCalcShanten csAfter, Bakyou bakyou)
			: base(playerID, baKaze, myKaze, seat, cpu)
		{
			daiuchi = true;
			this.playerTime = pt;
			base.norlatecCalcShantenBeforeDahai = csBefore;
			base.norlatecCalcShantenAfterDahai = csAfter;
			base.bakyou = bakyou;
			daiuchi_time = 0.0f;
			DispManager.SetDaiuchCancelTimer(1.0f);
			log_print_start();
		}

		/// <summary>
		/// Sleeps playerTime only if it is still active, so a clock left running by an unfinished
		/// decision is stopped when the player is torn down.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (playerTime.IsActive)
			{
				playerTime.Sleep();
			}
		}

		/// <summary>
		/// Runs the base draw handling. Only for this player's own draw does it start a
		/// before-discard shanten request and register a predicate that the listener keeps
		/// evaluating until it returns true. WaitDispAction stays true from registration until the
		/// listener's action clears it, and processTsumo returns false while it is set, so no
		/// decision starts before actionState exists.
		/// </summary>
		public override void OnTsumo(short tsumoPlayerID, MJM.PaiData pai, bool ReachEnable, int remain)
		{
			if (bakyou == null)
			{
				return;
			}
			if (tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			base.OnTsumo(tsumoPlayerID, pai, ReachEnable, remain);
			// Cleared before the ownership check, so another player's draw leaves this flag false.
			WaitDispAction = false;
			if (actionData.SourcePlayerID != playerID)
			{
				return;
			}
			// Own draw: records the time and extends the cancel timer to 10 seconds; OnDahai
			// resets both once someone else discards.
			daiuchi_time = UnityEngine.Time.realtimeSinceStartup;
			DispManager.SetDaiuchCancelTimer(10f);
			norlatecCalcShantenBeforeDahai.Request(bakyou, tehai, MJM.PaiData.Null, false);
			// The selection is reset so processTsumo starts with no chosen tile, index -1 and no
			// reach.
			selectPai = MJM.PaiData.Null;
			selectIdx = -1;
			selectReach = false;
			WaitDispAction = true;
			// The predicate returns false, and is tried again, while the seat's pre-draw display
			// actions are pending or the shanten request still reports Wait(); only then is
			// actionState built from the finished calculation.
			predicateListener.Add(new Game.Internal.PredicateListener.Data.Predicate(() =>
			{
				if (DispManager.checkWaitDispActionsBeforeTsumo(seat))
				{
					return false;
				}
				if (norlatecCalcShantenBeforeDahai.Wait())
				{
					return false;
				}
				actionState = new ActionState();
				actionState.IsTsumoAgariEnable = isTsumoAgariEnable_Fast(pai);
				actionState.Is99Enable = false;
				actionState.IsAnKanEnable = isAnKanEnable(actionData);
				actionState.IsKaKanEnable = isKaKanEnable(actionData);
				actionState.IsReachEnable = isReachEnable_Fast(actionData) && ReachEnable;
				// With remain 0 no kan is offered. With fewer tiles remaining than
				// Rule.GetPlayers(), reach is barred; e.g. if GetPlayers() returns 4, remain 3
				// disables reach while remain 4 keeps it.
				if (remain == 0)
				{
					actionState.IsAnKanEnable = false;
					actionState.IsKaKanEnable = false;
				}
				if (remain < Rule.GetPlayers())
				{
					actionState.IsReachEnable = false;
				}
				awakeTime = UnityEngine.Time.realtimeSinceStartup;
				// teban_daiuchi is consumed here and the draw display request is skipped;
				// awakeTime has already been set.
				if (teban_daiuchi)
				{
					teban_daiuchi = false;
					return true;
				}
				// A winnable draw is shown at the level bakyou derives from agariResult, any other
				// draw at NORMAL; vibration is off in both cases.
				if (actionState.IsTsumoAgariEnable)
				{
					ObjDisp.TSUMO_LEVEL tsumoLevel = bakyou.GetTsumoLevel(agariResult);
					DispManager.reqTsumo(seat, pai, tsumoLevel, actionState.IsTsumoAgariEnable, MJM.Device.VibrateUtil.Level.NONE);
				}
				else
				{
					DispManager.reqTsumo(seat, pai, ObjDisp.TSUMO_LEVEL.NORMAL, actionState.IsTsumoAgariEnable, MJM.Device.VibrateUtil.Level.NONE);
				}
				return true;
			}), new Game.Internal.PredicateListener.Data.Action(() =>
			{
				WaitDispAction = false;
			}));
		}

		/// <summary>
		/// For this player's own discard, starts the discard-delay measurement before the base
		/// handling runs. For another player's discard, builds reactionState with ron, pon, chi and
		/// min-kan availability and resets daiuchi_time and the cancel timer to their idle values.
		/// </summary>
		public override void OnDahai(short dahaiPlayerID, NORLATEC.MahjongDefine.Kaze dahaiPlayerKaze, MJM.PaiData pai, bool isReach, int remain)
		{
			if (bakyou == null)
			{
				return;
			}
			if (tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			if (playerID == dahaiPlayerID)
			{
				TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_DELAY);
			}
			base.OnDahai(dahaiPlayerID, dahaiPlayerKaze, pai, isReach, remain);
			// teban_daiuchi is consumed here: ai_aim_pon is recomputed by searchYakuhai, and the
			// console action selector and marker are cleared.
			if (teban_daiuchi)
			{
				searchYakuhai(ref ai_aim_pon);
				teban_daiuchi = false;
				GameConsole.clearActionSelectorWithPushAnimation();
				DispManager.eraseMarker();
			}
			if (playerID != dahaiPlayerID)
			{
				reactionState = new ReactionState();
				reactionState.IsRonEnable = isRonEnable_Fast(actionData);
				reactionState.IsPonEnable = isPonEnable(actionData);
				reactionState.IsChiEnable = isChiEnable(actionData);
				reactionState.IsMinKanEnable = isMinKanEnable(actionData);
				// On a discard with remain 0, only ron stays possible.
				if (remain == 0)
				{
					reactionState.IsPonEnable = false;
					reactionState.IsChiEnable = false;
					reactionState.IsMinKanEnable = false;
				}
				daiuchi_time = 0f;
				DispManager.SetDaiuchCancelTimer(1f);
			}
			else
			{
				// Own discard: shows actions from the after-discard shanten result that
				// processTsumo or processPon requested, ends the turn on display, and turns off
				// the debug operation that processTsumo enabled.
				DispManager.reqDispActionsOnMyDahaiShanten(norlatecCalcShantenAfterDahai.shanten_work);
				DispManager.eraseReactionEffects();
				DispManager.onMyTurnEnd();
				tehai.dbg.DbgOpeEnable = false;
				// Outside recovery mode the allotted time is saved; the same save follows this
				// player's own pon, chi and min-kan.
				if (!BribeVex.SpAPI.IsRecoveryMode())
				{
					BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
				}
			}
			// awakeTime marks the start of the minimum wait that the process methods check before
			// answering.
			awakeTime = UnityEngine.Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Only another player's closed kan builds reactionState, and only ron against that kan is
		/// considered; processAnKan reads the flag.
		/// </summary>
		public override void OnAnKan(short ankanPlayerID, MJM.PaiData pai, MJM.Tehai tehai)
		{
			if (bakyou == null)
			{
				return;
			}
			if (this.tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			base.OnAnKan(ankanPlayerID, pai, tehai);
			if (playerID != ankanPlayerID)
			{
				reactionState = new ReactionState();
				reactionState.IsRonEnable = isRonEnableForAnKan_Fast(actionData);
			}
			awakeTime = UnityEngine.Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Another player's added kan builds a ron-only reactionState for processKaKan; this
		/// player's own added kan instead requests a fresh after-discard shanten for the changed
		/// hand.
		/// </summary>
		public override void OnKaKan(short kakanPlayerID, MJM.PaiData pai, MJM.Tehai tehai)
		{
			if (bakyou == null)
			{
				return;
			}
			if (this.tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			base.OnKaKan(kakanPlayerID, pai, tehai);
			if (playerID != kakanPlayerID)
			{
				reactionState = new ReactionState();
				reactionState.IsRonEnable = isRonEnableForKaKan_Fast(actionData);
			}
			else
			{
				norlatecCalcShantenAfterDahai.Request(bakyou, this.tehai, MJM.PaiData.Null, false);
			}
			awakeTime = UnityEngine.Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Wakes playerTime for an Agari think only when the newly created reactionState reports a
		/// reaction and teban_daiuchi is not set.
		/// </summary>
		public override void OnRyuKyoku()
		{
			if (bakyou == null)
			{
				return;
			}
			if (tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			base.OnRyuKyoku();
			reactionState = new ReactionState();
			BribeVex.SpAPI.IsTochuRyukyoku();
			if (reactionState.IsReactionEnable && !teban_daiuchi)
			{
				playerTime.Awake(PlayerTime.ThinkKind.Agari);
			}
		}

		/// <summary>
		/// Clears any pending reaction flags once a pon is made. If this player called, the
		/// selection is reset and a before-discard shanten request is started for processPon. If
		/// another player called, this player's clock stops, the waiting-tile display is refreshed
		/// and remoteCancelNaki is sent to the console.
		/// </summary>
		public override void OnPon(short ponPlayerID, short tagPlayerID, MJM.PaiData pai, MJM.Tehai tehai)
		{
			if (bakyou == null)
			{
				return;
			}
			if (this.tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			base.OnPon(ponPlayerID, tagPlayerID, pai, tehai);
			// reactionState can be null here, because processDahai and the kan process methods set
			// it to null when they finish.
			if (reactionState != null)
			{
				reactionState.IsRonEnable = false;
				reactionState.IsPonEnable = false;
				reactionState.IsChiEnable = false;
				reactionState.IsMinKanEnable = false;
			}
			if (playerID == ponPlayerID)
			{
				selectPai = MJM.PaiData.Null;
				if (!teban_daiuchi)
				{
					playerTime.Awake(PlayerTime.ThinkKind.Dahai);
				}
				selectPai = MJM.PaiData.Null;
				selectIdx = -1;
				selectReach = false;
				norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, MJM.PaiData.Null, false);
				// With teban_daiuchi set, setRequestOnce, awakeTime and the time save are skipped,
				// so processPon measures its delay from the awakeTime left over from earlier.
				if (teban_daiuchi)
				{
					return;
				}
				// Pairs with checkRequestOnce and clearRequestOnce in processPon and processChi,
				// which show the post-call actions a single time once the after-discard shanten
				// completes.
				DispManager.setRequestOnce();
				awakeTime = UnityEngine.Time.realtimeSinceStartup;
				if (!BribeVex.SpAPI.IsRecoveryMode())
				{
					BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
				}
			}
			else
			{
				if (playerTime.IsActive)
				{
					playerTime.Sleep();
				}
				DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
				GameConsole.remoteCancelNaki();
			}
		}

		/// <summary>
		/// Mirrors OnPon. The difference is that when another player calls, playerTime is not slept
		/// and toggleTouchAutoAgariButton(true) is called instead of remoteCancelNaki.
		/// </summary>
		public override void OnChi(short chiPlayerID, short tagPlayerID, MJM.PaiData pai, MJM.NakiPattern pattern, MJM.Tehai tehai)
		{
			if (bakyou == null)
			{
				return;
			}
			if (this.tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			base.OnChi(chiPlayerID, tagPlayerID, pai, pattern, tehai);
			if (reactionState != null)
			{
				reactionState.IsRonEnable = false;
				reactionState.IsPonEnable = false;
				reactionState.IsChiEnable = false;
				reactionState.IsMinKanEnable = false;
			}
			if (playerID == chiPlayerID)
			{
				selectPai = MJM.PaiData.Null;
				if (!teban_daiuchi)
				{
					playerTime.Awake(PlayerTime.ThinkKind.Dahai);
				}
				selectPai = MJM.PaiData.Null;
				selectIdx = -1;
				selectReach = false;
				norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, MJM.PaiData.Null, false);
				if (teban_daiuchi)
				{
					return;
				}
				DispManager.setRequestOnce();
				awakeTime = UnityEngine.Time.realtimeSinceStartup;
				if (!BribeVex.SpAPI.IsRecoveryMode())
				{
					BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
				}
			}
			else
			{
				DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
				GameConsole.toggleTouchAutoAgariButton(true);
			}
		}

		/// <summary>
		/// Like OnPon, except that this player's own open kan neither wakes playerTime nor starts a
		/// shanten request, which matches processMinKan returning at once.
		/// </summary>
		public override void OnMinKan(short minkanPlayerID, short tagPlayerID, MJM.PaiData pai, MJM.Tehai tehai)
		{
			if (bakyou == null)
			{
				return;
			}
			if (this.tehai == null)
			{
				return;
			}
			if (!daiuchi_exec)
			{
				return;
			}
			base.OnMinKan(minkanPlayerID, tagPlayerID, pai, tehai);
			if (reactionState != null)
			{
				reactionState.IsRonEnable = false;
				reactionState.IsPonEnable = false;
				reactionState.IsChiEnable = false;
				reactionState.IsMinKanEnable = false;
			}
			if (playerID == minkanPlayerID)
			{
				selectPai = MJM.PaiData.Null;
				selectIdx = -1;
				selectReach = false;
				awakeTime = UnityEngine.Time.realtimeSinceStartup;
				if (!BribeVex.SpAPI.IsRecoveryMode())
				{
					BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
				}
			}
			else
			{
				if (playerTime.IsActive)
				{
					playerTime.Sleep();
				}
				DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
				GameConsole.remoteCancelNaki();
			}
		}

		/// <summary>
		/// Decides the action for this player's own draw over repeated calls. Step 0 chooses a
		/// tsumo win, closed kan, added kan or discard; step 1 waits for the after-discard shanten;
		/// step 10 sends the action; step 20 only reports done. Returns true immediately for
		/// others' draws, and false while OnTsumo's display predicate or a god-hand sequence is
		/// pending.
		/// </summary>
		protected override bool processTsumo(PlayerActionData actionData)
		{
			if (bakyou == null)
			{
				return true;
			}
			if (tehai == null)
			{
				return true;
			}
			if (!daiuchi_exec)
			{
				return true;
			}
			if (actionData.SourcePlayerID != playerID)
			{
				return true;
			}
			if (WaitDispAction)
			{
				return false;
			}
			if (DispManager.isGodHandSequence())
			{
				return false;
			}
			float realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
			float elapsed = realtimeSinceStartup - awakeTime;
			// For CPU_WAIT_TIME after awakeTime the method only runs the clock, waking it with
			// Agari when a win or Is99 is open and with Dahai otherwise.
			if (elapsed < PlayerBase.CPU_WAIT_TIME)
			{
				if (!playerTime.IsActive)
				{
					bool isAgari = actionState.IsTsumoAgariEnable || actionState.Is99Enable;
					playerTime.Awake(isAgari ? PlayerTime.ThinkKind.Agari : PlayerTime.ThinkKind.Dahai);
				}
				playerTime.Update();
				return false;
			}
			// processInit makes this set-up run once per decision: debug operation is enabled
			// (OnDahai disables it again) and the clock is made sure to be awake.
			if (!processInit)
			{
				tehai.dbg.DbgOpeEnable = true;
				if (!playerTime.IsActive)
				{
					bool isAgari = actionState.IsTsumoAgariEnable || actionState.Is99Enable;
					playerTime.Awake(isAgari ? PlayerTime.ThinkKind.Agari : PlayerTime.ThinkKind.Dahai);
				}
				processInit = true;
			}
			bool finished = false;
			switch (processStep)
			{
			case 0:
				// A possible tsumo win is always taken, ahead of any kan or discard.
				if (actionState.IsTsumoAgariEnable)
				{
					isDecidedLast();
					actionState.IsTsumoAgariRequested = true;
					processStep = 10;
				}
				else if (actionState.IsAnKanRequested)
				{
					// The closed kan is evaluated on copies of tehai and bakyou, leaving the real
					// hand unchanged. isNaki is set on the copy before the after-discard shanten
					// request whose result step 10 sends as help data.
					MJM.Tehai ankanTehai = new MJM.Tehai(this.tehai);
					ankanTehai.Ankan(kaze, actionState.nakiPattern);
					Bakyou ankanBakyou = new Bakyou(this.bakyou);
					ankanBakyou.isNaki = true;
					norlatecCalcShantenAfterDahai.Request(ankanBakyou, ankanTehai, MJM.PaiData.Null, false);
					processStep = 1;
				}
				else if (actionState.IsKaKanRequested)
				{
					// An added kan needs no shanten work and goes straight to sending.
					processStep = 10;
				}
				else
				{
					// The default discard is the last tile of the hand. It is kept when bakyou
					// reports this player already in reach, and when the candidate list is empty.
					selectPai = this.tehai[this.tehai.Count - 1];
					selectIdx = this.tehai.Count - 1;
					ai_aim_chi = new List<MJM.PaiNum[]>();
					ai_aim_pon = new List<MJM.PaiNum>();
					bool reachAim = false;
					if (!bakyou.AI_GetReach(playerID))
					{
						// 100 and -1 are starting values that any real shanten replaces; e.g.
						// candidates with min_shanten 2, 1 and 3 give min_shanten 1 and
						// max_shanten 3.
						int min_shanten = 100;
						int min_shanten_chitoi = 100;
						int max_shanten = -1;
						List<NorlatecNaniKiru> naniKiruList = norlatecCalcShantenBeforeDahai.GetNaniKiruList();
						List<DahaiAI> dahaiList = new List<DahaiAI>();
						for (int i = 0; i < naniKiruList.Count; i++)
						{
							dahaiList.Add(new DahaiAI(naniKiruList[i]));
							if (naniKiruList[i].min_shanten < min_shanten)
							{
								min_shanten = naniKiruList[i].min_shanten;
							}
							if (naniKiruList[i].min_shanten_chitoi < min_shanten_chitoi)
							{
								min_shanten_chitoi = naniKiruList[i].min_shanten_chitoi;
							}
							if (naniKiruList[i].min_shanten > max_shanten)
							{
								max_shanten = naniKiruList[i].min_shanten;
							}
						}
						if (dahaiList.Count == 0)
						{
							log_print_write("no nanikiru list");
						}
						else
						{
							int selected = -1;
							int tenpaiIndex = check_tenpai(dahaiList, min_shanten);
							AIAIM_MODE aimMode = check_chitoi_or_kokushi(dahaiList, min_shanten);
							int isshoku = searchIsshoku(dahaiList, max_shanten, min_shanten);
							bool yakuhaiAim = false;
							// The yakuhai search runs only in NORMAL mode and the tanyao search
							// only outside KOKUSHI; both fill the aim lists, and ai_aim_pon is
							// later read by processDahai to decide pon.
							if (aimMode == AIAIM_MODE.NORMAL)
							{
								yakuhaiAim = searchYakuhai(ref ai_aim_pon);
							}
							bool tanyaoAim = false;
							if (aimMode != AIAIM_MODE.KOKUSHI)
							{
								tanyaoAim = searchTanyao(dahaiList, min_shanten, ref ai_aim_chi, ref ai_aim_pon);
							}
							List<MJM.PaiNum> kiru_paiNumList = new List<MJM.PaiNum>();
							List<MJM.PaiNum> morau_paiNumList = new List<MJM.PaiNum>();
							AIAIM_OSHIHIKI oshihiki = get_oshi_hiki(dahaiList, min_shanten, isshoku, ref kiru_paiNumList, ref morau_paiNumList);
							// The tenpai candidate is taken with reach in mind only when pushing
							// (OSHI) with a closed hand, and only if that candidate is not furiten
							// or its tump_machi_remain is at least 10.
							if (oshihiki == AIAIM_OSHIHIKI.OSHI && tenpaiIndex != -1 && tehai.IsMenzen && (!dahaiList[tenpaiIndex].nani_kiru.furiten || dahaiList[tenpaiIndex].nani_kiru.tump_machi_remain >= 10))
							{
								selected = tenpaiIndex;
								reachAim = true;
							}
							else
							{
								// Unless the mode is OSHI, setPrioFromAnpai adjusts priorities and
								// may change oshihiki, since it is passed by ref. Unless the mode
								// is then HIKI, the four hand-building priority passes run.
								if (oshihiki != AIAIM_OSHIHIKI.OSHI)
								{
									setPrioFromAnpai(ref oshihiki, ref dahaiList, kiru_paiNumList, morau_paiNumList, min_shanten);
								}
								if (oshihiki != AIAIM_OSHIHIKI.HIKI)
								{
									setPrioFromTehaiMode(ref dahaiList, aimMode, isshoku, yakuhaiAim, tanyaoAim);
									setPrioFromYaku(ref dahaiList, aimMode, min_shanten);
									setPrioFromHaiOnly(ref dahaiList);
									setPrioFromHaiKouritsu(ref dahaiList, min_shanten_chitoi);
								}
								if (selected == -1)
								{
									selected = ((dahaiList.Count <= 0) ? 0 : (dahaiList.Count - 1));
								}
								// The lowest getPrio wins, and because of >= the later candidate
								// wins a tie; e.g. prios 5, 3, 3 select index 2. Under OSHI or
								// MAWASHI only candidates at the overall min_shanten compete. If
								// none qualifies, or every prio exceeds 100, selected keeps the
								// last index.
								float minPrio = 100f;
								for (int j = 0; j < dahaiList.Count; j++)
								{
									if ((oshihiki == AIAIM_OSHIHIKI.OSHI || oshihiki == AIAIM_OSHIHIKI.MAWASHI) && dahaiList[j].nani_kiru.min_shanten != min_shanten)
									{
										continue;
									}
									float prio = dahaiList[j].getPrio();
									if (minPrio >= prio)
									{
										minPrio = prio;
										selected = j;
									}
								}
							}
							if (selected == -1)
							{
								selected = ((dahaiList.Count <= 0) ? 0 : (dahaiList.Count - 1));
							}
							selectPai = dahaiList[selected].nani_kiru.del_pd;
							selectIdx = dahaiList[selected].nani_kiru.del_index;
						}
					}
					// Reach is declared only when the tenpai branch aimed for it, OnTsumo allowed
					// it, and isAcceptReach_Fast accepts the chosen tile.
					actionState.IsDahaiRequested = true;
					processStep = 1;
					if (reachAim && actionState.IsReachEnable && isAcceptReach_Fast(selectPai))
					{
						selectReach = true;
					}
					else
					{
						selectReach = false;
					}
					TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
					// The after-discard shanten for the chosen tile and reach flag is requested
					// here and awaited in step 1. Its shanten_work becomes the discard help data
					// and the display input in OnDahai.
					norlatecCalcShantenAfterDahai.Request(bakyou, this.tehai, selectPai, selectReach);
				}
				break;
			case 1:
				if (!norlatecCalcShantenAfterDahai.Wait())
				{
					TimeMeasurement.End(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
					processStep = 10;
				}
				break;
			case 10:
				if (actionState.IsDahaiRequested)
				{
					List<int> helpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
					// Console discards are blocked only for seat 0 before sending.
					if (seat == 0)
					{
						GameConsole.forbidConsoleDahai();
					}
					PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, helpData, playerTime.RemainTime);
					TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_WAIT_RECV);
				}
				else if (actionState.IsTsumoAgariRequested)
				{
					List<int> playerInfo = norlatec.NorlatecGsGetAgariHelpData(agariResult);
					PlayerAction.SendActionTsumoAgari(playerID, actionData.TargetPai, playerInfo);
				}
				else if (actionState.IsAnKanRequested)
				{
					List<int> ankanHelpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
					PlayerAction.SendActionAnKan(playerID, actionState.nakiPattern, ankanHelpData);
				}
				else if (actionState.IsKaKanRequested)
				{
					PlayerAction.SendActionKaKan(playerID, actionState.nakiPattern.pai[3], actionState.nakiPattern);
				}
				else
				{
					// Fallback when no request flag is set: the last tile is discarded with help
					// data holding a single 0.
					selectPai = tehai[tehai.Count - 1];
					selectIdx = tehai.Count - 1;
					List<int> defaultHelpData = new List<int>();
					defaultHelpData.Add(0);
					PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, defaultHelpData, playerTime.RemainTime);
				}
				processStep = 20;
				finished = true;
				break;
			case 20:
				finished = true;
				break;
			}
			// Finishing clears actionState, so OnTsumo must rebuild it before the next decision.
			if (finished)
			{
				actionState = null;
				if (playerTime.IsActive)
				{
					playerTime.Sleep();
				}
				return true;
			}
			playerTime.Update();
			return false;
		}

		/// <summary>
		/// Answers another player's discard. Step 0 picks one reaction in the order ron, pon, chi,
		/// min-kan, cancel, and step 10 sends it. Returns true immediately for this player's own
		/// discard, and false while the discarder's after-discard display actions are pending.
		/// </summary>
		protected override bool processDahai(PlayerActionData actionData)
		{
			if (bakyou == null)
			{
				return true;
			}
			if (tehai == null)
			{
				return true;
			}
			if (!daiuchi_exec)
			{
				return true;
			}
			if (playerID == actionData.SourcePlayerID)
			{
				return true;
			}
			if (DispManager.checkWaitDispActionsAfterDahai(seats[actionData.SourcePlayerID]))
			{
				return false;
			}
			bool finished = false;
			switch (processStep)
			{
			case 0:
				if (!reactionState.IsReactionEnable)
				{
					reactionState.IsCancelRequested = true;
					processStep = 10;
				}
				else if (reactionState.IsRonEnable)
				{
					reactionState.IsRonRequested = true;
					processStep = 10;
				}
				else if (reactionState.IsPonEnable)
				{
					// When actionButton.IsNakiNashi is set, the pon is declined.
					if (actionButton.IsNakiNashi)
					{
						processStep = 10;
						reactionState.IsCancelRequested = true;
					}
					else
					{
						// Pon is made when the tile is in ai_aim_pon or when
						// isNakiEnable(actionData, false) approves. With several patterns, the
						// first one containing an aka tile is used.
						bool ponAim = false;
						foreach (MJM.PaiNum aimPai in ai_aim_pon)
						{
							if (actionData.TargetPai.paiNum == aimPai)
							{
								ponAim = true;
							}
						}
						if (isNakiEnable(actionData, false))
						{
							ponAim = true;
						}
						if (ponAim)
						{
							reactionState.IsPonRequested = true;
							List<MJM.NakiPattern> ponPatterns = tehai.ChkPonEnable(actionData.TargetPai);
							if (ponPatterns.Count == 1)
							{
								reactionState.nakiPattern = ponPatterns.First();
							}
							else
							{
								foreach (MJM.NakiPattern pattern in ponPatterns)
								{
									if (pattern.pai.Any(p => p.aka))
									{
										reactionState.nakiPattern = pattern;
										break;
									}
								}
							}
						}
						else
						{
							reactionState.IsCancelRequested = true;
						}
						processStep = 10;
					}
				}
				else if (reactionState.IsChiEnable)
				{
					// isNakiEnable sets IsChiRequested and the chi pattern when it approves the
					// call.
					if (!isNakiEnable(actionData, true))
					{
						reactionState.IsCancelRequested = true;
					}
					processStep = 10;
				}
				else if (reactionState.IsMinKanEnable)
				{
					// An available min-kan is always declined here.
					reactionState.IsCancelRequested = true;
					processStep = 10;
				}
				else
				{
					reactionState.IsCancelRequested = true;
					processStep = 10;
				}
				break;
			case 1:
				if (!norlatecCalcShantenAfterDahai.Wait())
				{
					processStep = 10;
				}
				break;
			case 10:
				// The CPU_WAIT_TIME2 delay after awakeTime applies only to real reactions; a
				// cancel is sent at once.
				if (!reactionState.IsCancelRequested)
				{
					float realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
					float elapsed = realtimeSinceStartup - awakeTime;
					if (elapsed < PlayerBase.CPU_WAIT_TIME2)
					{
						return false;
					}
					GameConsole.clearActionSelectorWithPushAnimation();
				}
				if (reactionState.IsCancelRequested)
				{
					PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
				}
				else if (reactionState.IsRonRequested)
				{
					List<int> playerInfo = norlatec.NorlatecGsGetAgariHelpData(agariResult);
					PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, playerInfo);
				}
				else if (reactionState.IsPonRequested && reactionState.nakiPattern != null)
				{
					PlayerAction.SendReactionPon(playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern);
				}
				else if (reactionState.IsChiRequested && reactionState.nakiPattern != null)
				{
					PlayerAction.SendReactionChi(playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern);
				}
				else if (reactionState.IsMinKanRequested)
				{
					List<int> helpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
					reactionState.nakiPattern = tehai.ChkMinkanEnable(this.actionData.TargetPai);
					PlayerAction.SendReactionMinKan(playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern, helpData);
				}
				processStep = 20;
				finished = true;
				break;
			case 20:
				finished = true;
				break;
			}
			// Finishing clears reactionState and refreshes the waiting-tile display from the
			// after-discard shanten result.
			if (finished)
			{
				reactionState = null;
				if (playerTime.IsActive)
				{
					playerTime.Sleep();
				}
				DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
				return true;
			}
			playerTime.Update();
			return false;
		}

		/// <summary>
		/// Answers another player's closed kan in one call once CPU_WAIT_TIME2 has passed since
		/// OnAnKan: ron if reactionState allows it, otherwise no reaction. finished is set to true,
		/// so reactionState is cleared and the method returns true after sending.
		/// </summary>
		protected override bool processAnKan(PlayerActionData actionData)
		{
			if (bakyou == null)
			{
				return true;
			}
			if (tehai == null)
			{
				return true;
			}
			if (!daiuchi_exec)
			{
				return true;
			}
			if (playerID == actionData.SourcePlayerID)
			{
				return true;
			}
			float realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
			float elapsed = realtimeSinceStartup - awakeTime;
			if (elapsed < PlayerBase.CPU_WAIT_TIME2)
			{
				return false;
			}
			bool finished = true;
			if (reactionState.IsRonEnable)
			{
				reactionState.IsRonRequested = true;
				List<int> playerInfo = norlatec.NorlatecGsGetAgariHelpData(agariResult);
				PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, playerInfo);
			}
			else
			{
				PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
			}
			if (reactionState == null || !reactionState.IsReactionEnable || finished)
			{
				reactionState = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same as processAnKan but for an added kan, reading the ron flag set by OnKaKan.
		/// </summary>
		protected override bool processKaKan(PlayerActionData actionData)
		{
			if (bakyou == null)
			{
				return true;
			}
			if (tehai == null)
			{
				return true;
			}
			if (!daiuchi_exec)
			{
				return true;
			}
			if (playerID == actionData.SourcePlayerID)
			{
				return true;
			}
			float realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
			float elapsed = realtimeSinceStartup - awakeTime;
			if (elapsed < PlayerBase.CPU_WAIT_TIME2)
			{
				return false;
			}
			bool finished = true;
			if (reactionState.IsRonEnable)
			{
				reactionState.IsRonRequested = true;
				List<int> playerInfo = norlatec.NorlatecGsGetAgariHelpData(agariResult);
				PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, playerInfo);
			}
			else
			{
				PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
			}
			if (reactionState == null || !reactionState.IsReactionEnable || finished)
			{
				reactionState = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sends a nagashi mangan claim with this player's discards only when bakyou flags it and
		/// the wall is empty, otherwise no reaction; both are addressed to this player itself. The
		/// clock is slept unless teban_daiuchi is set.
		/// </summary>
		protected override bool processRyuKyoku(PlayerActionData actionData)
		{
			if (bakyou == null)
			{
				return true;
			}
			if (!daiuchi_exec)
			{
				return true;
			}
			if (bakyou.isNagashiMangan && bakyou.YamaRemain == 0)
			{
				PlayerAction.SendReactionNagashiMangan(playerID, playerID, bakyou.my_sutehai);
			}
			else
			{
				PlayerAction.SendReactionNone(playerID, playerID);
			}
			if (playerTime.IsActive && !teban_daiuchi)
			{
				playerTime.Sleep();
			}
			return true;
		}

		/// <summary>
		/// Chooses the discard after this player's own pon, once the before-discard shanten started
		/// in OnPon is done and CPU_WAIT_TIME has passed. Steps 1, 10 and 20 follow processTsumo's
		/// discard path, and reach is never declared.
		/// </summary>
		protected override bool processPon(PlayerActionData actionData)
		{
			if (bakyou == null)
			{
				return true;
			}
			if (tehai == null)
			{
				return true;
			}
			if (!daiuchi_exec)
			{
				return true;
			}
			if (playerID != actionData.SourcePlayerID)
			{
				return true;
			}
			if (norlatecCalcShantenBeforeDahai.Wait())
			{
				return false;
			}
			float realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
			float elapsed = realtimeSinceStartup - awakeTime;
			if (elapsed < PlayerBase.CPU_WAIT_TIME)
			{
				return false;
			}
			bool finished = false;
			switch (processStep)
			{
			case 0:
				selectPai = tehai[tehai.Count - 1];
				selectIdx = tehai.Count - 1;
				// Strict < keeps the first of tied candidates, e.g. min_shanten 1, 0, 0 picks
				// index 1; an empty list leaves the last tile of the hand selected.
				int minShanten = 100;
				List<NorlatecNaniKiru> naniKiruList = norlatecCalcShantenBeforeDahai.GetNaniKiruList();
				for (int i = 0; i < naniKiruList.Count; i++)
				{
					if (naniKiruList[i].min_shanten < minShanten)
					{
						selectPai = naniKiruList[i].del_pd;
						selectIdx = naniKiruList[i].del_index;
						minShanten = naniKiruList[i].min_shanten;
					}
				}
				processStep = 1;
				selectReach = false;
				TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
				norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, selectReach);
				break;
			case 1:
				if (!norlatecCalcShantenAfterDahai.Wait())
				{
					TimeMeasurement.End(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
					// The post-call actions are shown once, using the flag set in OnPon, and not
					// at all under teban_daiuchi.
					if (!teban_daiuchi && DispManager.checkRequestOnce())
					{
						DispManager.reqDispActionsAfterOnPonChi(seat);
						DispManager.clearRequestOnce();
					}
					processStep = 10;
				}
				break;
			case 10:
				List<int> playerInfo = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
				PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, playerInfo, playerTime.RemainTime);
				processStep = 20;
				finished = true;
				break;
			case 20:
				finished = true;
				break;
			}
			if (finished)
			{
				// The clock is slept without checking IsActive, and the sleep is skipped under
				// teban_daiuchi, where OnPon did not wake it.
				if (!teban_daiuchi)
				{
					playerTime.Sleep();
				}
				return true;
			}
			playerTime.Update();
			return false;
		}

		/// <summary>
		/// Works the same as processPon but for a chi, waiting on the shanten request started in
		/// OnChi.
		/// </summary>
		protected override bool processChi(PlayerActionData actionData)
		{
			if (bakyou == null)
			{
				return true;
			}
			if (tehai == null)
			{
				return true;
			}
			if (!daiuchi_exec)
			{
				return true;
			}
			if (playerID != actionData.SourcePlayerID)
			{
				return true;
			}
			if (norlatecCalcShantenBeforeDahai.Wait())
			{
				return false;
			}
			float realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
			float elapsed = realtimeSinceStartup - awakeTime;
			if (elapsed < PlayerBase.CPU_WAIT_TIME)
			{
				return false;
			}
			bool finished = false;
			switch (processStep)
			{
			case 0:
				selectPai = tehai[tehai.Count - 1];
				selectIdx = tehai.Count - 1;
				int minShanten = 100;
				List<NorlatecNaniKiru> naniKiruList = norlatecCalcShantenBeforeDahai.GetNaniKiruList();
				for (int i = 0; i < naniKiruList.Count; i++)
				{
					if (naniKiruList[i].min_shanten < minShanten)
					{
						selectPai = naniKiruList[i].del_pd;
						selectIdx = naniKiruList[i].del_index;
						minShanten = naniKiruList[i].min_shanten;
					}
				}
				processStep = 1;
				selectReach = false;
				TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
				norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, selectReach);
				break;
			case 1:
				if (!norlatecCalcShantenAfterDahai.Wait())
				{
					TimeMeasurement.End(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
					if (!teban_daiuchi && DispManager.checkRequestOnce())
					{
						DispManager.reqDispActionsAfterOnPonChi(seat);
						DispManager.clearRequestOnce();
					}
					processStep = 10;
				}
				break;
			case 10:
				List<int> playerInfo = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
				PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, playerInfo, playerTime.RemainTime);
				processStep = 20;
				finished = true;
				break;
			case 20:
				finished = true;
				break;
			}
			if (finished)
			{
				if (!teban_daiuchi)
				{
					playerTime.Sleep();
				}
				return true;
			}
			playerTime.Update();
			return false;
		}

		/// <summary>
		/// Reports done on every call, so nothing is decided here after a min-kan; OnMinKan has
		/// already reset the selection.
		/// </summary>
		protected override bool processMinKan(PlayerActionData actionData)
		{
			return true;
		}
	}
}
