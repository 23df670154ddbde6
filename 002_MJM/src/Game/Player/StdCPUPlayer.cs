/*
 * Drives a computer-controlled mahjong seat: the On* handlers react to game events, and the
 * process* methods are polled until they return true, meaning the seat's answer has been sent or
 * it has nothing to do. The On* handlers reset the chosen discard, build actionState or
 * reactionState flags, start shanten calculations and stamp awakeTime. The process* methods then
 * move through processStep 0 (decide), 1 (wait for the post-discard calculation), 10 (send) and 20
 * (finish), returning false while a calculation is pending or a CPU delay has not passed.
 * processTsumo fills ai_aim_pon while choosing a discard, and processDahai reads it later to
 * decide whether to call pon on another player's discard.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static Game.Internal.PredicateListener.Data;
using NORLATEC;
using MJM;
using Game.Internal;

namespace Game.Player
{
    /// <summary>
    /// Adds discard choice, reach and call decisions on top of BaseCPUPlayer, mostly by overriding
    /// its event handlers and polled process methods.
    /// </summary>
    public class StdCPUPlayer : BaseCPUPlayer
    {
        /// <summary>
        /// Adds no state of its own; every argument goes straight to the base constructor.
        /// </summary>
        public StdCPUPlayer(short playerID, MahjongDefine.Kaze baKaze, MahjongDefine.Kaze myKaze, int seat, bool cpu) 
            : base(playerID, baKaze, myKaze, seat, cpu)
        {
        }

        // ツモ時
        public override void OnTsumo(short tsumoPlayerID, PaiData pai, bool ReachEnable, int remain) {
            // Without a board or hand the draw event is ignored entirely, including the base
            // handling.
            if(bakyou == null) { return; }
            if(tehai == null) { return; }

			base.OnTsumo(tsumoPlayerID, pai, ReachEnable, remain);

            // Start of the thinking delay that processTsumo compares against CPU_WAIT_TIME.
            awakeTime = Time.realtimeSinceStartup;

			// Cleared for every seat, so only the drawing seat is held back by the listener set up
			// below.
			WaitDispAction = false;

            // 自分以外は処理終了
            if (actionData.SourcePlayerID != playerID) {
                return;
            }

            // Starts the pre-discard calculation with no discard tile and no reach; its candidate
            // list is what processTsumo step 0 scores.
            norlatecCalcShantenBeforeDahai.Request(bakyou, tehai, PaiData.Null, false);
            // Resets the previous turn's choice so a stale tile or index is never sent.
            selectPai = PaiData.Null;
            selectIdx = -1;
            selectReach = false;
			// Holds processTsumo back until the listener's action below clears this flag.
			WaitDispAction = true;

            // Captured by the predicate so the draw animation is requested only once, even though
            // the predicate is checked again and again.
            bool is_tsumo_motion_requested = false;

            // The predicate returns false until the display and the calculation are ready, and
            // true once actionState is built; the paired action then clears WaitDispAction.
            predicateListener.Add(
                new Predicate(() => {
					// Waits for any earlier display actions on this seat to finish before the draw
					// is shown.
					if(DispManager.checkWaitDispActionsBeforeTsumo(seat)) {return false;}
                    if(!is_tsumo_motion_requested) {
						DispManager.reqTsumo(seat, pai, ObjDisp.TSUMO_LEVEL.NORMAL, false, MJM.Device.VibrateUtil.Level.NONE);
						is_tsumo_motion_requested = true;
					}
					// actionState is built only after the pre-discard calculation has stopped
					// pending.
					if(norlatecCalcShantenBeforeDahai.Wait()) {return false;}
					actionState = new ActionState
					{
						IsTsumoAgariEnable = isTsumoAgariEnable_Fast(pai),
						Is99Enable = is99Enable(actionData),
						IsAnKanEnable = isAnKanEnable(actionData),
						IsKaKanEnable = isKaKanEnable(actionData),
						IsReachEnable = isReachEnable_Fast(actionData) && ReachEnable
					};
					// When a tsumo win is possible, Is99Enable is switched off so both are never
					// offered together.
					if(actionState.IsTsumoAgariEnable) { actionState.Is99Enable = false; }
					// No kan is allowed on the last draw (remain 0).
					if(remain == 0) {
						actionState.IsAnKanEnable = false;
						actionState.IsKaKanEnable = false;
					}
					// Reach needs at least as many tiles left as there are players; with 4
					// players, remain 3 turns reach off while remain 4 keeps the computed value.
					if(remain < Rule.GetPlayers()) {
						actionState.IsReachEnable = false;
					}
					return true;}),
                new Game.Internal.PredicateListener.Data.Action(() => {
					WaitDispAction = false;
					return;})
            );
        }

        // 打牌時
        public override void OnDahai(short dahaiPlayerID, MahjongDefine.Kaze dahaiPlayerKaze, PaiData pai, bool isReach, int remain) {
			// The base handler runs first; the seat's own discard then needs no reaction.
			base.OnDahai(dahaiPlayerID, dahaiPlayerKaze, pai, isReach, remain);

			// 自分ならば処理終了
            if (actionData.SourcePlayerID == playerID)
			{
				return;
			}

            // Built for other players' discards only; processDahai reads these flags in step 0.
            reactionState = new ReactionState
            {
                IsRonEnable = isRonEnable_Fast(actionData),
                IsPonEnable = isPonEnable(actionData),
                IsChiEnable = isChiEnable(actionData),
                IsMinKanEnable = isMinKanEnable(actionData)
            };
            // On the last tile only ron stays possible; every call option is removed.
            if(remain == 0) {
                reactionState.IsPonEnable = false;
                reactionState.IsChiEnable = false;
                reactionState.IsMinKanEnable = false;
            }
            // Stamps the start of the delay that processDahai applies before sending a reaction
            // that is not a pass.
            awakeTime = Time.realtimeSinceStartup;
        }

        // 暗槓(ここには他家情報しか渡ってこない)
        public override void OnAnKan(short ankanPlayerID, PaiData pai, Tehai tehai) {
            // this.tehai is the seat's own hand, because the parameter of the same name shadows
            // the field.
            if(bakyou == null) { return; }
            if(this.tehai == null) { return; }
            // While daiuchi_exec is set the kan event is ignored, and processAnKan also returns at
            // once.
            if(this.daiuchi_exec) { return; }

            base.OnAnKan(ankanPlayerID, pai, tehai);

            // Only another player's closed kan builds a reactionState, and it holds just the ron
            // flag.
            if(playerID != ankanPlayerID) {
                reactionState = new ReactionState
                {
                    IsRonEnable = isRonEnableForAnKan_Fast(actionData)
                };
            }
            // processAnKan measures CPU_WAIT_TIME2 from here.
            awakeTime = Time.realtimeSinceStartup;
        }

        // 加槓(ここには他家情報しか渡ってこない)
        public override void OnKaKan(short kakanPlayerID, PaiData pai, Tehai tehai) {
            if(bakyou == null) { return; }
            if(this.tehai == null) { return; }
            if(this.daiuchi_exec) { return; }

            base.OnKaKan(kakanPlayerID, pai, tehai);

            // Another player's added kan offers only ron, which processKaKan answers.
            if(playerID != kakanPlayerID) {
                reactionState = new ReactionState
                {
                    IsRonEnable = isRonEnableForKaKan_Fast(actionData)
                };
            } else {
                // For its own added kan the seat starts the post-discard calculation on its own
                // hand.
                norlatecCalcShantenAfterDahai.Request(bakyou, this.tehai, PaiData.Null, false);
            }
            awakeTime = Time.realtimeSinceStartup;
		}

        // ポン
		public override void OnPon(short ponPlayerID, short tagPlayerID, PaiData pai, Tehai tehai) {
            // Same guards as the kan handlers, without the daiuchi_exec check.
            if(bakyou == null) { return; }
            if(this.tehai == null) { return; }

			base.OnPon(ponPlayerID, tagPlayerID, pai, tehai);

			// 自分以外は処理終了
            if (playerID != ponPlayerID)
			{
				return;
			}

			// Resets the choice so processPon picks a new discard from scratch.
			selectPai       = PaiData.Null;
			selectIdx       = -1;
			selectReach     = false;

            // processPon waits for this calculation before it chooses a tile.
            norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, PaiData.Null, false);
            awakeTime = Time.realtimeSinceStartup;
		}

        // チー
        public override void OnChi(short chiPlayerID, short tagPlayerID, PaiData pai, NakiPattern pattern, Tehai tehai) {
            if(bakyou == null) { return; }
            if(this.tehai == null) { return; }

            // Mirrors OnPon: the base handler runs, then only the calling player prepares a
            // discard.
            base.OnChi(chiPlayerID, tagPlayerID, pai, pattern, tehai);

			// 自分以外は処理終了
            if (playerID != chiPlayerID)
			{
				return;
			}

			selectPai       = PaiData.Null;
			selectIdx       = -1;
			selectReach     = false;

            // processChi waits for this calculation before choosing a tile.
            norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, PaiData.Null, false);
            awakeTime = Time.realtimeSinceStartup;
        }

        // 明槓
        public override void OnMinKan(short minkanPlayerID, short tagPlayerID, PaiData pai, Tehai tehai) {
			// Unlike the other call handlers, it has no board or hand guard and starts no
			// calculation; it only resets the choice and the timestamp.
			base.OnMinKan(minkanPlayerID, tagPlayerID, pai, tehai);

			// 自分以外は処理終了
            if (playerID != minkanPlayerID)
			{
				return;
			}
			
			selectPai       = PaiData.Null;
			selectIdx       = -1;
			selectReach     = false;
            awakeTime = Time.realtimeSinceStartup;
        }

        // ツモ行動処理
        protected override bool processTsumo(PlayerActionData actionData) {
            // Draws by other seats need no action, so the call finishes at once.
            if (actionData.SourcePlayerID != playerID) {
                return true;
            }
            if(bakyou == null) { return true; }
            if(tehai == null) { return true; }

			// Still waiting for the draw animation and the pre-discard calculation started in
			// OnTsumo.
			if (WaitDispAction)
			{
				return false;
			}

            // Enforces a minimum thinking time of CPU_WAIT_TIME seconds from awakeTime before the
            // seat acts.
            float time = Time.realtimeSinceStartup - awakeTime;
            if(time < CPU_WAIT_TIME) { return false; }

            bool isTumogiriTry = false;

            bool is_return = false;

			// Step 0 decides, step 1 polls the post-discard calculation, step 10 sends exactly one
			// action and step 20 finishes.
			switch(processStep)	{
			case 0:
				// A possible tsumo win takes priority over everything and goes straight to
				// sending, with no calculation.
				if(actionState.IsTsumoAgariEnable) {
                    int idx = isDecidedLast();
				    actionState.IsTsumoAgariRequested = true;
					processStep = 10;

				} else if(actionState.IsAnKanRequested) {

                    // The closed kan is applied to a new Tehai and Bakyou built from the current
                    // ones; the post-discard calculation then runs on that result.
                    Tehai tehai2 = new Tehai(tehai);
                    tehai2.Ankan(kaze, actionState.nakiPattern);

                    Bakyou bakyou2 = new Bakyou(bakyou);
                    bakyou2.isNaki = true;

                    // Step 1 waits for this calculation, and step 10 sends its shanten_work along
                    // with the kan.
                    norlatecCalcShantenAfterDahai.Request(bakyou2, tehai2, PaiData.Null, false);
                    processStep = 1;

                } else if(actionState.IsKaKanRequested) {

					// An added kan needs no calculation and goes straight to sending.
					processStep = 10;

				} else {
                    // 牌姿情報の計算を行う
                    selectPai = tehai[tehai.Count - 1];
                    selectIdx = tehai.Count - 1;

                    // Rebuilt on every own turn; searchTanyao and searchYakuhai fill them, and
                    // processDahai reads ai_aim_pon to decide on pon.
                    ai_aim_chi = new List<PaiNum[]>();
                    ai_aim_pon = new List<PaiNum>();

                    bool is_reach = false;

                    // プレーヤーがリーチしている
                    if(bakyou.AI_GetReach(playerID)) {
                        // リーチ中はツモ切り
                    } else if(!isTumogiriTry) {

                        {
                            // 100 acts as a "none yet" value for the two minimums;
                            // min_shanten_chitoi_jyuren instead starts at -1 and keeps the largest
                            // min_shanten.
                            int min_shanten               = 100;
                            int min_shanten_chitoi        = 100;
                            int min_shanten_chitoi_jyuren = -1;

                            // 切りたい牌（＝危険度が最も低い牌）を決める
                            List<NorlatecNaniKiru> naniKiruList = norlatecCalcShantenBeforeDahai.GetNaniKiruList();
                            // One DahaiAI per candidate, in the same order, so an index into
                            // ai_lst also identifies the naniKiruList entry.
                            List<DahaiAI>     ai_lst = new List<DahaiAI>();

                            for(int i = 0; i < naniKiruList.Count; i++) {
                                ai_lst.Add(new DahaiAI(naniKiruList[i]));

                                // For candidates with min_shanten 2, 1 and 3 this leaves
                                // min_shanten at 1 and min_shanten_chitoi_jyuren at 3.
                                if(naniKiruList[i].min_shanten < min_shanten) {
                                    min_shanten = naniKiruList[i].min_shanten;
                                }
                                if(naniKiruList[i].min_shanten_chitoi < min_shanten_chitoi) {
                                    min_shanten_chitoi = naniKiruList[i].min_shanten_chitoi;
                                }
                                if(naniKiruList[i].min_shanten > min_shanten_chitoi_jyuren) {
                                    min_shanten_chitoi_jyuren = naniKiruList[i].min_shanten;
                                }
                            }

                            // With no candidates only a log line is written, and the default last
                            // tile is kept.
                            if(ai_lst.Count == 0) {
                                log_print_write("no nanikiru list");
                                
                            } else {
                                int   max_sele_index = -1;
                                // Index of a candidate that reaches tenpai, or -1, which blocks
                                // the immediate-reach path below.
                                int   tempai_sele    = check_tenpai(ai_lst, min_shanten);
                                AIAIM_MODE tar_mode  = check_chitoi_or_kokushi(ai_lst, min_shanten);

                                int shanten_count  = searchIsshoku(ai_lst, min_shanten_chitoi_jyuren, min_shanten);

                                bool isYakuhaiTar  = false;
                                // Yakuhai targets are searched only in NORMAL mode, and tanyao
                                // targets in any mode except KOKUSHI.
                                if(tar_mode == AIAIM_MODE.NORMAL) {
                                    isYakuhaiTar = searchYakuhai(ref ai_aim_pon);
                                }
                                bool isTanyaoTar   = false;
                                if(tar_mode != AIAIM_MODE.KOKUSHI) {
                                    isTanyaoTar = searchTanyao(ai_lst, min_shanten, ref ai_aim_chi, ref ai_aim_pon);
                                }

                                List<PaiNum> oppAnpaiList = new List<PaiNum>();
                                List<PaiNum> oppTsumoList = new List<PaiNum>();

                                // Decides push or fold and fills the opponent tile lists that
                                // setPrioFromAnpai uses.
                                AIAIM_OSHIHIKI oshihiki  = get_oshi_hiki(ai_lst, min_shanten, shanten_count, ref oppAnpaiList, ref oppTsumoList);

                                // Immediate reach needs OSHI, a tenpai candidate and a closed
                                // hand, plus either no furiten or at least 10 waiting tiles left;
                                // it skips all priority scoring.
                                if(oshihiki == AIAIM_OSHIHIKI.OSHI  && tempai_sele != -1 && tehai.IsMenzen) {
                                    if(!ai_lst[tempai_sele].nani_kiru.furiten 
                                    || ai_lst[tempai_sele].nani_kiru.tump_machi_remain >= 10) {
                                        max_sele_index = tempai_sele;
                                        is_reach = true;

                                        goto label_setSelectPai;
                                    }
                                }
                                // Defensive scoring runs unless pushing, and hand-building scoring
                                // runs unless folding, so MAWASHI gets both.
                                if(oshihiki != AIAIM_OSHIHIKI.OSHI) {
                                    setPrioFromAnpai(ref oshihiki, ref ai_lst, oppAnpaiList, oppTsumoList, min_shanten);
                                }
                                if(oshihiki != AIAIM_OSHIHIKI.HIKI) {
                                    setPrioFromTehaiMode(ref ai_lst, 
                                            tar_mode, shanten_count, isYakuhaiTar, isTanyaoTar);

                                    setPrioFromYaku(ref ai_lst, tar_mode, min_shanten);

                                    setPrioFromHaiOnly(ref ai_lst);

                                    setPrioFromHaiKouritsu(ref ai_lst, min_shanten_chitoi);
                                }

                                // The fallback is the last candidate, used when the scan below
                                // selects nothing.
                                if(max_sele_index == -1) {
                                    if(ai_lst.Count > 0) {
                                        max_sele_index = ai_lst.Count - 1;
                                    } else {
                                        max_sele_index = 0;
                                    }
                                }

                                // 打牌の危険度
                                float selePrio = 100f;
                                for(int j = 0; j < ai_lst.Count; j++) {
                                    // When pushing or in MAWASHI, only discards that keep the best
                                    // min_shanten are eligible.
                                    if(oshihiki == AIAIM_OSHIHIKI.OSHI 
                                    || oshihiki == AIAIM_OSHIHIKI.MAWASHI) {
                                        if(ai_lst[j].nani_kiru.min_shanten != min_shanten) {
                                            continue;
                                        }
                                    }
                                    float prio = ai_lst[j].getPrio();
                                    if(selePrio >= prio) {
                                        selePrio = prio;
                                        max_sele_index = j;
                                    }
                                }

                                label_setSelectPai:

                                if(max_sele_index == -1) {
                                    if(ai_lst.Count > 0) {
                                        max_sele_index = ai_lst.Count - 1;
                                    } else {
                                        max_sele_index = 0;
                                    }
                                }
                                // The chosen candidate's tile and hand index become the discard
                                // that step 10 sends.
                                selectPai = ai_lst[max_sele_index].nani_kiru.del_pd;
                                selectIdx = ai_lst[max_sele_index].nani_kiru.del_index;
                            }
                        }
                    }
					// Every branch that is not a win or a kan ends up discarding, after the step 1
					// calculation.
					actionState.IsDahaiRequested = true;
					processStep = 1;
                    // Reach is declared only if it was chosen above, it is allowed by actionState
                    // (which already includes the caller's ReachEnable and the tiles-left rule),
                    // and isAcceptReach_Fast accepts the chosen tile.
                    if(is_reach && actionState.IsReachEnable && isAcceptReach_Fast(selectPai)) {
                        selectReach = true;
                    } else {
                        selectReach = false;
                    }
					// Its shanten_work is sent with the discard once step 1 sees that it has
					// finished.
					norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, selectReach);
				}
				break;
            case 1:
                // タイムラグ無しでは処理に影響が出た
                if(!norlatecCalcShantenAfterDahai.Wait()) {
                    processStep = 10;
                }
				break;
			case 10:
				// Checked in priority order: discard, tsumo win, closed kan, then added kan.
				if(actionState.IsDahaiRequested) {
					List<int> sendDataList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
					PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, sendDataList, 0f);

				} else if(actionState.IsTsumoAgariRequested) {
					// The win help data comes from agariResult, not from a shanten calculation.
					List<int> sendDataList = norlatec.NorlatecGsGetAgariHelpData(agariResult);
					PlayerAction.SendActionTsumoAgari(playerID, actionData.TargetPai, sendDataList);

				} else if(actionState.IsAnKanRequested) {
					List<int> sendDataList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
					PlayerAction.SendActionAnKan(playerID, actionState.nakiPattern, sendDataList);

				} else if(actionState.IsKaKanRequested) {
					// The fourth tile of the kan pattern is sent as the tile being added.
					PlayerAction.SendActionKaKan(playerID, actionState.nakiPattern.pai[3], actionState.nakiPattern);

                } else {
                    // 本来ならばありえない
                    selectPai = tehai[tehai.Count - 1];
                    selectIdx = tehai.Count - 1;
                    List<int> sendDataList = new List<int>();
                    sendDataList.Add(0);
					PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, sendDataList, 0f);
                }
				processStep = 20;
                // Jumps straight to step 20, so the call that sends the action also finishes.
                goto case 20;
			case 20:
				is_return = true;
				break;
			}

			if(is_return) {
				// Cleared on finish; the next OnTsumo builds a new actionState.
				actionState = null;
				return true;
			}
			return false;
        }

        // 打牌行動処理
        protected override bool processDahai(PlayerActionData actionData) {
            // The seat never reacts to its own discard.
            if(playerID == actionData.SourcePlayerID) {
                return true;
            }
            if(bakyou == null) { return true; }
            if(tehai == null) { return true; }
            bool is_return = false;
			switch(processStep)	{
			case 0:
				// With no reaction possible, the seat passes.
				if(!reactionState.IsReactionEnable) {
					reactionState.IsCancelRequested = true;
					processStep = 10;

				} else if(reactionState.IsRonEnable) {
					reactionState.IsRonRequested = true;
					processStep = 10;

                } else if(reactionState.IsPonEnable) {

                    // Pon is chosen when the discarded tile is one of this seat's yakuhai or
                    // tanyao targets, or when isNakiEnable allows it.
                    bool sele = false;
                    foreach(PaiNum chkPai in ai_aim_pon) {
                        if(actionData.TargetPai.paiNum == chkPai) {
                            sele = true;
                        }
                    }
                    if(isNakiEnable(actionData, false)) {
                        sele = true;
                    }
                    if(sele) {
					    reactionState.IsPonRequested = true;
                        // A single pattern is taken as is; with several, the first one holding an
                        // aka tile is taken, and the goto leaves both loops at that match.
                        List<NakiPattern> lst = tehai.ChkPonEnable(actionData.TargetPai);
                        if(lst.Count == 1) {
                            reactionState.nakiPattern = lst.First();
                        } else {
                            foreach(NakiPattern naki_p in lst) {
                                foreach(PaiData naki_pd in naki_p.pai) {
                                    if(naki_pd.aka) {
                                        reactionState.nakiPattern = naki_p;
                                        goto label_chkAka;
                                    }
                                }
                            }
                        label_chkAka:;
                        }
                    } else {
                        reactionState.IsCancelRequested = true;
                    }
					processStep = 10;

				} else if(reactionState.IsChiEnable) {
                    // Chi is declined whenever isNakiEnable(actionData, true) is false.
                    if(!isNakiEnable(actionData, true)) {
                        reactionState.IsCancelRequested = true;
                    }
					processStep = 10;

				} else if(reactionState.IsMinKanEnable) {
                    // Open kan on a discard is always declined.
                    reactionState.IsCancelRequested = true;
					processStep = 10;

				} else {
					reactionState.IsCancelRequested = true;
					processStep = 10;
				}
				break;
            case 1:
                // タイムラグ無しでは処理に影響が出た
                if(!norlatecCalcShantenAfterDahai.Wait()) {
                    processStep = 10;
                }
				break;
			case 10:
                // Passing is sent without delay; any other reaction waits CPU_WAIT_TIME2 seconds
                // from awakeTime.
                if(!reactionState.IsCancelRequested) {
                    float time = Time.realtimeSinceStartup - awakeTime;
                    if(time < CPU_WAIT_TIME2) { return false; }
                }

				if(reactionState.IsCancelRequested) {
					PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);

				} else if(reactionState.IsRonRequested) {
					List<int> sendDataList = norlatec.NorlatecGsGetAgariHelpData(agariResult);
					PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, sendDataList);

				} else if(reactionState.IsPonRequested && reactionState.nakiPattern != null) {
					PlayerAction.SendReactionPon(playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern);

				} else if(reactionState.IsChiRequested && reactionState.nakiPattern != null) {
					PlayerAction.SendReactionChi(playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern);

				} else if(reactionState.IsMinKanRequested) {
					List<int> sendDataList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
					// The open kan pattern is computed from the hand right before it is sent.
					reactionState.nakiPattern = tehai.ChkMinkanEnable(this.actionData.TargetPai);
					PlayerAction.SendReactionMinKan(playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern, sendDataList);

                } else {
                    // ありえない
				}
				processStep = 20;
                goto case 20;
			case 20:
				is_return = true;
				break;
			}

			if(is_return) {
				// Cleared on finish; the next discard event builds a new reactionState.
				reactionState = null;
				return true;
			}
			return false;
        }

        // 暗槓行動処理
        protected override bool processAnKan(PlayerActionData actionData) {
            // Reacts to another player's closed kan: after the delay it sends ron if allowed,
            // otherwise a pass, and finishes in that same call.
            if(bakyou == null) { return true; }
            if(tehai == null) { return true; }
            if(daiuchi_exec) { return true; }
            // The seat's own closed kan needs no reaction here.
            if (playerID == actionData.SourcePlayerID) {
                return true;
            }

            float time = Time.realtimeSinceStartup - awakeTime;
            if(time < CPU_WAIT_TIME2) { return false; }

            bool is_return = true;

                if(reactionState.IsRonEnable) {
					reactionState.IsRonRequested = true;
					List<int> sendDataList = norlatec.NorlatecGsGetAgariHelpData(agariResult);
					PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, sendDataList);
                } else {
                    PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
                }
			if(reactionState == null || !reactionState.IsReactionEnable || is_return) {
				reactionState = null;
				return true;
			}
			return false;
        }

        // 加槓行動処理
        protected override bool processKaKan(PlayerActionData actionData) {
            // Same ron-or-pass reaction as processAnKan for another player's added kan, without
            // the board, hand or daiuchi_exec guards.
            if(playerID == actionData.SourcePlayerID) {
                return true;
            }

            float time = Time.realtimeSinceStartup - awakeTime;
            if(time < CPU_WAIT_TIME2) { return false; }

            bool is_return = true;
                if(reactionState.IsRonEnable) {
					reactionState.IsRonRequested = true;
					List<int> sendDataList = norlatec.NorlatecGsGetAgariHelpData(agariResult);
					PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, sendDataList);
                } else {
                    PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
                }
			if(reactionState == null || !reactionState.IsReactionEnable || is_return) {
				reactionState = null;
				return true;
			}
			return false;
        }

        // 流局行動処理
        protected override bool processRyuKyoku(PlayerActionData actionData) {
            if(bakyou == null) { return true; }

            // Nagashi mangan is claimed with the seat's own discards only when the flag is set and
            // the wall is empty; otherwise the seat passes. The call always finishes at once.
            if(bakyou.isNagashiMangan && bakyou.YamaRemain == 0) {
                PlayerAction.SendReactionNagashiMangan(playerID, playerID, bakyou.my_sutehai);
            } else {
                PlayerAction.SendReactionNone(playerID, playerID);
            }
            return true;
        }

        // ポン行動処理
        protected override bool processPon(PlayerActionData actionData) {
            // Only the player who called pon discards; it waits for OnPon's calculation and then
            // for CPU_WAIT_TIME.
            if (playerID != actionData.SourcePlayerID) {
                return true;
            }
            if(bakyou == null) { return true; }
            if(tehai == null) { return true; }

			if (norlatecCalcShantenBeforeDahai.Wait())
			{
				return false;
			}

            float time = Time.realtimeSinceStartup - awakeTime;
            if(time < CPU_WAIT_TIME) { return false; }
            
            bool is_return = false;

            switch (processStep)
            {
            case 0:
				// The default is the last tile, kept if the list is empty or every min_shanten is
				// 100 or more.
				selectPai   = tehai[tehai.Count - 1];
				selectIdx   = tehai.Count - 1;

				int tmpMinShanten = 100;
				List<NorlatecNaniKiru> naniKiruList = norlatecCalcShantenBeforeDahai.GetNaniKiruList();
                // The first candidate with the strictly lowest min_shanten wins, so values 2, 1, 1
                // pick index 1; no defensive scoring is done here.
                for(int i = 0; i < naniKiruList.Count; i++) {
                    if(naniKiruList[i].min_shanten < tmpMinShanten) {
						selectPai   = naniKiruList[i].del_pd;
						selectIdx   = naniKiruList[i].del_index;
						tmpMinShanten = naniKiruList[i].min_shanten;
                    }
                }
				processStep = 1;
                // Reach is never declared right after a call.
                selectReach     = false;
                norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, selectReach);
                break;

            case 1:
                // タイムラグ無しでは処理に影響が出た
                if(!norlatecCalcShantenAfterDahai.Wait()) {
                    processStep = 10;
                }
                break;

            case 10:
				// Sends the discard with help data from the post-discard calculation awaited in
				// step 1.
				List<int> sendDataList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
				PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, sendDataList, 0f);
                processStep = 20;
                goto case 20;
            case 20:
				is_return = true;
				break;
            }
            if (is_return)
            {
            	return true;
            }
			return false;
        }

        // チー行動処理
        protected override bool processChi(PlayerActionData actionData) {
            // Same flow as processPon: wait for OnChi's calculation and the delay, discard the
            // lowest-shanten candidate, then send it.
            if (playerID != actionData.SourcePlayerID) {
                return true;
            }
            if(bakyou == null) { return true; }
            if(tehai == null) { return true; }

			if (norlatecCalcShantenBeforeDahai.Wait())
			{
				return false;
			}

            float time = Time.realtimeSinceStartup - awakeTime;
            if(time < CPU_WAIT_TIME) { return false; }
            
            bool is_return = false;

            switch (processStep)
            {
            case 0:
				selectPai   = tehai[tehai.Count - 1];
				selectIdx   = tehai.Count - 1;

				int tmpMinShanten = 100;
				List<NorlatecNaniKiru> naniKiruList = norlatecCalcShantenBeforeDahai.GetNaniKiruList();
                for(int i = 0; i < naniKiruList.Count; i++) {
                    if(naniKiruList[i].min_shanten < tmpMinShanten) {
						selectPai   = naniKiruList[i].del_pd;
						selectIdx   = naniKiruList[i].del_index;
						tmpMinShanten = naniKiruList[i].min_shanten;
                    }
                }
				processStep = 1;
                selectReach     = false;
                norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, selectReach);
                break;

            case 1:
                // タイムラグ無しでは処理に影響が出た
                if(!norlatecCalcShantenAfterDahai.Wait()) {
                    processStep = 10;
                }
                break;

            case 10:
				List<int> sendDataList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
				PlayerAction.SendActionSutehai(playerID, selectPai, selectReach, selectIdx, sendDataList, 0f);
                processStep = 20;
                goto case 20;
            case 20:
				is_return = true;
				break;
            }
            if (is_return)
            {
            	return true;
            }
			return false;
        }

        // 明槓行動処理
        protected override bool processMinKan(PlayerActionData actionData) {
            // 自分には反応を返されるわけがない
            return true;
        }
    }
}
