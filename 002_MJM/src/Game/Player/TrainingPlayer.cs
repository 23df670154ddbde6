/*
 * TrainingPlayer is a PlayerBase that drives one seat of a training game, reacting to table events
 * and turning them into outgoing PlayerAction messages. The On* callbacks run first for each
 * event: they sync the base class, stamp awakeTime and build an ActionState (own tsumo) or a
 * ReactionState (another player's dahai, kan or a ryukyoku) listing what this seat may do. The
 * matching process* methods are then polled: false means "call again", true means "this event is
 * finished". They step through processStep, waiting on display actions, CPU delay timers and the
 * shanten helper requests, and end by sending one action. Choices come from three sources:
 * GameConsole buttons and onDecidePai on seat 0, OnGUI naki pattern pickers, and TrainingMode data
 * for CPU or auto steps. ActionState and ReactionState are dropped to null when a turn ends, so
 * every later read guards against null.
 */
using NORLATEC;
using MJM;
using MJM.Device;
using MJM.TrainingMode;
using Game.Console;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Kaze = NORLATEC.MahjongDefine.Kaze;

namespace Game.Player
{
    /// <summary>
    /// 自分もしくは指定したモード(kaze)で操作するプレイヤー.
    /// </summary>
    public class TrainingPlayer : PlayerBase
    {
        /// <summary>
        /// Seconds a reached hand waits after awakeTime before processTsumo discards the drawn tile
        /// by itself. For example, if awakeTime is 10.0, the tile is not cut at 10.3 but is cut at
        /// 10.5.
        /// </summary>
        private float AutoTsumogiriTime = 0.5f;
        /// <summary>
        /// Used only to build the help-data lists attached to sutehai, tsumo agari, ankan, minkan
        /// and ron messages.
        /// </summary>
        private MahjongAnalyze norlatec = new MahjongAnalyze();
        /// <summary>
        /// Time.realtimeSinceStartup at the last event this seat handled. The CPU wait and the
        /// auto-tsumogiri delay are both measured from it.
        /// </summary>
        private float awakeTime;
        /// <summary>
        /// Tile chosen for dahai, or for kakan the added tile. PaiData.Null means nothing is chosen
        /// yet, and processPon and processChi poll until it changes.
        /// </summary>
        private PaiData selectPai;
        /// <summary>
        /// When true, processTsumo treats the auto-tsumogiri delay as already elapsed. Nothing in
        /// this class sets it.
        /// </summary>
        private bool skip = false;
        /// <summary>
        /// 選択状態.
        /// </summary>
        private ActionState actionState = null;
        /// <summary>
        /// 反応状態.
        /// </summary>
        private ReactionState reactionState = null;

        /// <summary>
        /// 操作.
        /// </summary>
        /// <param name="playerID"></param>
        /// <param name="baKaze"></param>
        /// <param name="myKaze"></param>
        /// <param name="seat"></param>
        /// <param name="cpu"></param>
        public TrainingPlayer(
            short playerID, Kaze baKaze, Kaze myKaze, int seat, bool cpu)
            : base(playerID, baKaze, myKaze, seat, cpu)
        {
            // 打牌コールバック設定.
            if (this.seat == 0)
            {
                // Only seat 0 takes console dahai decisions, so only that seat's instance receives
                // onDecidePai callbacks.
                GameConsole.setOnDecidePaiFunc(this.onDecidePai);
            }
        }

        /// <summary>
        /// Withdraws pon, chi and minkan requests that were already made but leaves cancel and ron
        /// requests alone. Used when another seat's pon or minkan takes the tile away. Null is
        /// ignored.
        /// </summary>
        private void cancelRequestedNakiReactions(ReactionState in_state)
        {
            if (in_state == null)
            {
                return;
            }
            // Only the Requested flags are cleared, so the matching Enable flags still decide
            // which buttons updateReqActionSelector shows.
            in_state.IsPonRequested = false;
            in_state.IsChiRequested = false;
            in_state.IsMinKanRequested = false;
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void SetTehai(Tehai tehai)
        {
            base.SetTehai(tehai);
        }

        // ツモ.
        public override void OnTsumo(short tsumoPlayerID, PaiData pai, bool ReachEnable, int remain)
        {
            // Without bakyou or tehai the seat is not set up yet, so the event is dropped before
            // the base state changes.
            if (bakyou == null)
            {
                return;
            }
            if (tehai == null)
            {
                return;
            }

            // Runs before the playerID check, so every seat, not only the one that drew, keeps the
            // base state in step.
            base.OnTsumo(tsumoPlayerID, pai, ReachEnable, remain);

            // キャプチャ.
            WaitDispAction = false;

            // ツモったプレイヤーじゃなければ.
            if (this.playerID != tsumoPlayerID)
            {
                // 自分なら手牌ヘルプを更新する.
                if (this.seat == 0)
                {
                    // A non-drawing seat 0 redraws its wait display from the last after-dahai
                    // result, then leaves without making an ActionState.
                    DispManager.reqUpdateMachihaiDisp( norlatecCalcShantenAfterDahai.shanten_work );
                }
                return;
            }

            // 打牌ヘルプをリクエストしておく.
            norlatecCalcShantenBeforeDahai.Request(bakyou, tehai, PaiData.Null, false);

            // 選択状態作成.
            selectPai = PaiData.Null;

            // Holds processTsumo at "not finished" until the second delegate below clears this
            // flag. That delegate runs after the first one has built actionState.
            this.WaitDispAction = true;

            // 監視追加.
            predicateListener.Add(
            // 待つ条件.
            () =>
            {
                // 牌譜保留中演出があるなら待つ.
                if ( DispManager.checkWaitDispActionsBeforeTsumo(seat) ) {
                    // Returning false keeps this condition pending, so it is checked again later
                    // and actionState is built only once any pending pre-tsumo display for this
                    // seat is done.
                    return false;
                }

                // Wait() is true while the before-dahai shanten request made above is still
                // running. The tsumo options read actionData, so they are built only after it
                // finishes.
                if (norlatecCalcShantenBeforeDahai.Wait())
                {
                    return false;
                }

                // 行動選択作成.
                actionState = new ActionState()
                {
                    IsTsumoAgariEnable = this.isTsumoAgariEnable_Fast(pai),
                    Is99Enable = this.is99Enable(this.actionData),
                    IsKanEnable = this.isAnKanEnable(this.actionData) || this.isKaKanEnable(this.actionData),
                    IsReachEnable = this.isReachEnable_Fast(this.actionData) && ReachEnable,
                };

                // ツモあがりが有効なら九種九牌をしない.
                if (actionState.IsTsumoAgariEnable)
                {
                    // When tsumo agari and kyuushu are both possible, only the agari button is
                    // offered.
                    actionState.Is99Enable = false;
                }

                // 3人打ち
                if (Rule.GetPlayers() == 3)
                {
                    // With three players kyuushu is never offered, whatever is99Enable returned.
                    actionState.Is99Enable = false;
                }

                // No kan is offered on the last tile of the wall.
                if (remain == 0)
                {
                    actionState.IsKanEnable = false;
                }
                
                // Reach needs at least as many tiles left as there are players. With 4 players,
                // remain 3 disables reach and remain 4 keeps it. With 3 players the cutoff is
                // remain 2.
                if (remain < Rule.GetPlayers())
                {
                    actionState.IsReachEnable = false;
                }

                // Stamped only when the options are ready, so the CPU wait and the auto-tsumogiri
                // delay count from here and not from the moment of the draw.
                awakeTime = Time.realtimeSinceStartup;

                // ツモ演出リクエスト.
                if (actionState.IsTsumoAgariEnable)
                {
                    // An agari draw gets a tsumo level and, on seat 0 only, a vibration level from
                    // agariResult. Any other draw uses NORMAL with no vibration.
                    ObjDisp.TSUMO_LEVEL target_tsumo_level = bakyou.GetTsumoLevel(agariResult);
                    VibrateUtil.Level vibrationLevel = VibrateUtil.Level.NONE;
                    if (seat == 0)
                    {
                        vibrationLevel = VibrateUtil.GetAgariVibrationLevel(agariResult);
                    }
                    DispManager.reqTsumo(
                        seat, pai, target_tsumo_level, actionState.IsTsumoAgariEnable, vibrationLevel);
                }
                else
                {
                    DispManager.reqTsumo(
                        seat, pai, ObjDisp.TSUMO_LEVEL.NORMAL, actionState.IsTsumoAgariEnable, VibrateUtil.Level.NONE);
                }
                // true ends the waiting condition and lets the next delegate release processTsumo.
                return true;
                // 動作する条件.
            },
            () =>
            {
                // The one place that lets processTsumo past its WaitDispAction check for this
                // draw.
                this.WaitDispAction = false;
            });
        }

        // 打牌.
        public override void OnDahai(short dahaiPlayerID, Kaze dahaiPlayerKaze, PaiData pai, bool isReach, int remain)
        {
            if (bakyou == null)
            {
                return;
            }
            if (tehai == null)
            {
                return;
            }

            // 見逃し判定パッチのため処理を早めて同期させておく.
            base.OnDahai(dahaiPlayerID, dahaiPlayerKaze, pai, isReach, remain);

            // Resets the clock that processDahai uses for the CPU_WAIT_TIME2 delay before
            // reacting.
            awakeTime = Time.realtimeSinceStartup;
            // 打牌したプレイヤーじゃなければ.
            if (this.playerID != dahaiPlayerID)
            {
                // 行動反応リクエスト.
                reactionState = new ReactionState()
                {
                    IsRonEnable = isRonEnable_Fast(this.actionData),
                    IsPonEnable = this.isPonEnable(this.actionData),
                    IsChiEnable = this.isChiEnable(this.actionData),
                    IsMinKanEnable = this.isMinKanEnable(actionData),
                };

                // On the last discard of the wall, pon, chi and minkan are removed but ron stays,
                // so only a ron can answer it.
                if (remain == 0)
                {
                    reactionState.IsPonEnable = false;
                    reactionState.IsChiEnable = false;
                    reactionState.IsMinKanEnable = false;
                }

                // ロン可能なら振動
                if (seat == 0 && reactionState.IsRonEnable)
                {
                    // Seat 0 gets a vibration as soon as ron becomes possible, before any button
                    // or auto-agari handling.
                    VibrateUtil.Level vibrationLevel = VibrateUtil.GetAgariVibrationLevel(agariResult);
                    VibrateUtil.RequestVibration(vibrationLevel, 0f);
                }

                // ロンできる状況なら自動和了り.
                if (this.actionButton.IsAutoAgari
                    && reactionState.IsReactionEnable)
                {
                    // 何の反応であろうとそれがロンなら実行する。
                    if (reactionState.IsRonEnable)
                    {
                        // With auto agari on and ron possible, the naki options are stripped so
                        // only ron is left. updateReqActionSelector then requests the ron.
                        reactionState.IsPonEnable = false;
                        reactionState.IsChiEnable = false;
                        reactionState.IsMinKanEnable = false;
                    }
                        // ロン以外しかできないなら見逃す。
                    else
                    {
                        // With auto agari on but only naki possible, a cancel is requested at
                        // once, so processDahai sends a pass without waiting for input.
                        reactionState.IsCancelRequested = true;
                    }
                }
                // Own-dahai handling below is skipped for other seats.
                return;
            }
            else
            {
                // 手牌アシスト状態更新.
                if( seat == 0 ) {
                    // After its own dahai, seat 0 shows the shanten result that processTsumo
                    // requested for the chosen tile.
                    DispManager.reqDispActionsOnMyDahaiShanten( norlatecCalcShantenAfterDahai.shanten_work );
                }

                // デバッグ操作を無効にする.
                if (seat == 0)
                {
                    // Debug operations on the tiles are allowed only during seat 0's own tsumo
                    // turn. processTsumo turns them on the first time it runs.
                    tehai.dbg.DbgOpeEnable = false;
                }
            }
        }

        // 暗槓.
        public override void OnAnKan(short ankanPlayerID, PaiData pai, Tehai tehai)
        {
            if (bakyou == null)
            {
                return;
            }
            if (this.tehai == null)
            {
                return;
            }

            // 見逃し判定パッチのため処理を早めて同期させておく.
            base.OnAnKan(ankanPlayerID, pai, tehai);

            // Other seats may answer an ankan only with ron, so their ReactionState has only
            // IsRonEnable set.
            awakeTime = Time.realtimeSinceStartup;

            // 打牌したプレイヤーじゃなければ.
            if (this.playerID != ankanPlayerID)
            {
                // 行動反応リクエスト.
                reactionState = new ReactionState()
                {
                    IsRonEnable = isRonEnableForAnKan_Fast(actionData),
                };

                // ロン可能なら振動
                if (seat == 0 && reactionState.IsRonEnable)
                {
                    VibrateUtil.Level vibrationLevel = VibrateUtil.GetAgariVibrationLevel(agariResult);
                    VibrateUtil.RequestVibration(vibrationLevel, 0f);
                }

                // Shows the ron and cancel buttons on seat 0 at once, without waiting for
                // processAnKan's first poll.
                this.updateReqActionSelector();
            }
            // 自分.
            else
            {
                if (seat == 0)
                {
                    // Tells the training data that seat 0 made a kan.
                    TrainingMode.ExecNaki(TrainingMode.NakiKind.Kan);
                }
            }
        }

        // 加槓.
        public override void OnKaKan(short kakanPlayerID, PaiData pai, Tehai tehai)
        {
            if (bakyou == null)
            {
                return;
            }
            if (this.tehai == null)
            {
                return;
            }

            // 見逃し判定パッチのため処理を早めて同期させておく.
            base.OnKaKan(kakanPlayerID, pai, tehai);

            awakeTime = Time.realtimeSinceStartup;

            // 打牌したプレイヤーじゃなければ.
            if (this.playerID != kakanPlayerID)
            {
                // 行動反応リクエスト.
                reactionState = new ReactionState()
                {
                    IsRonEnable = isRonEnableForKaKan_Fast(actionData),
                };

                // ロン可能なら振動
                if (seat == 0 && reactionState.IsRonEnable)
                {
                    VibrateUtil.Level vibrationLevel = VibrateUtil.GetAgariVibrationLevel(agariResult);
                    VibrateUtil.RequestVibration(vibrationLevel, 0f);
                }

                this.updateReqActionSelector();
            }
            // 自分.
            else
            {
                // processKaKan, on the calling seat, waits on this after-dahai request before it
                // ends the event. The request is made on every seat, not only seat 0.
                norlatecCalcShantenAfterDahai.Request(bakyou, this.tehai, PaiData.Null, false);

                if (seat == 0)
                {
                    TrainingMode.ExecNaki(TrainingMode.NakiKind.Kan);
                }
            }
        }

        // 流局.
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

            base.OnRyuKyoku();

            // A new empty state replaces any earlier one, so processRyuKyoku never meets a null
            // reactionState after this point.
            reactionState = new ReactionState();

            // 途中流局の場合は空のReactionStateのままにしておく.
            if (BribeVex.SpAPI.IsTochuRyukyoku())
            {
                // With nothing enabled, processRyuKyoku ends the event at step 0 without sending a
                // reaction.
                return;
            }

            // 流し満貫可能なプレイヤーは振動させる.
            if (bakyou.isNagashiMangan)
            {
                // Enabling nagashi mangan is what makes IsReactionEnable true here, so
                // processRyuKyoku waits for a choice instead of ending straight away.
                reactionState.IsNagashiManganEnable = true;

                if (seat == 0)
                {
                    VibrateUtil.RequestVibration(VibrateUtil.Level.MIDDLE, 0f);
                }
            }
        }

        // ポン.
        public override void OnPon(short ponPlayerID, short tagPlayerID, PaiData pai, Tehai tehai)
        {
            if (bakyou == null)
            {
                return;
            }
            if (this.tehai == null)
            {
                return;
            }

            // 見逃し判定パッチのため処理を早めて同期させておく.
            base.OnPon(ponPlayerID, tagPlayerID, pai, tehai);

            awakeTime = Time.realtimeSinceStartup;

            if (this.reactionState != null)
            {
                // Once a pon has been declared, nobody may still answer the same discard, so every
                // option is switched off on this seat.
                this.reactionState.IsRonEnable = false;
                this.reactionState.IsPonEnable = false;
                this.reactionState.IsChiEnable = false;
                this.reactionState.IsMinKanEnable = false;
            }

            // The ponning seat must now make a dahai. selectPai is reset so processPon waits for a
            // new choice.
            if (this.playerID == ponPlayerID)
            {
                // 選択状態リセット.
                selectPai = PaiData.Null;

                // アシスト情報の初期化.
                norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, PaiData.Null, false);

                if (this.seat == 0)
                {
                    // 1回だけ呼び出される保証はありません。
                    DispManager.setRequestOnce();

                    // setRequestOnce, called just before, arms processPon to run
                    // reqDispActionsAfterOnPonChi once and then clear it.
                    TrainingMode.ExecNaki(TrainingMode.NakiKind.Pon);
                }
            }
            else
            {
                // 行動反応リクエスト.
                if (this.seat == 0)
                {
                    // Another seat's pon ends this seat's chance to react. Seat 0 refreshes its
                    // wait display and closes any open naki choice on the console.
                    DispManager.reqUpdateMachihaiDisp( norlatecCalcShantenAfterDahai.shanten_work );

                    // ポン選択中なら何もせずターンを終了させる.
                    GameConsole.remoteCancelNaki();
                    // A pon or minkan request this seat had already made is dropped, so a later
                    // step cannot send it.
                    cancelRequestedNakiReactions(this.reactionState);
                }
            }
        }

        // チー.
        public override void OnChi(short chiPlayerID, short tagPlayerID, PaiData pai, NakiPattern pattern, Tehai tehai)
        {
            if (bakyou == null)
            {
                return;
            }
            if (this.tehai == null)
            {
                return;
            }

            // 見逃し判定パッチのため処理を早めて同期させておく.
            base.OnChi(chiPlayerID, tagPlayerID, pai, pattern, tehai);

            awakeTime = Time.realtimeSinceStartup;

            if (reactionState != null)
            {
                // Same as OnPon: a chi closes every remaining reaction to the discard.
                this.reactionState.IsRonEnable = false;
                this.reactionState.IsPonEnable = false;
                this.reactionState.IsChiEnable = false;
                this.reactionState.IsMinKanEnable = false;
            }

            if (this.playerID == chiPlayerID)
            {
                // 選択状態リセット.
                selectPai = PaiData.Null;

                // アシスト情報の初期化.
                norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, PaiData.Null, false);

                if (this.seat == 0)
                {
                    // 1回だけ呼び出される保証はありません。
                    DispManager.setRequestOnce();

                    TrainingMode.ExecNaki(TrainingMode.NakiKind.Chi);
                }
            }
            else
            {
                // 行動反応リクエスト.
                if (this.seat == 0)
                {
                    // Unlike OnPon and OnMinKan, another seat's chi does not cancel naki on the
                    // console here.
                    DispManager.reqUpdateMachihaiDisp( norlatecCalcShantenAfterDahai.shanten_work );
                }
            }
        }

        // 大明槓.
        public override void OnMinKan(short minkanPlayerID, short tagPlayerID, PaiData pai, Tehai tehai)
        {
            if (bakyou == null)
            {
                return;
            }
            if (this.tehai == null)
            {
                return;
            }

            // 見逃し判定パッチのため処理を早めて同期させておく.
            base.OnMinKan(minkanPlayerID, tagPlayerID, pai, tehai);

            awakeTime = Time.realtimeSinceStartup;

            // A minkan also closes every remaining reaction to the discard.
            if (this.reactionState != null)
            {
                this.reactionState.IsRonEnable = false;
                this.reactionState.IsPonEnable = false;
                this.reactionState.IsChiEnable = false;
                this.reactionState.IsMinKanEnable = false;
            }

            if (this.playerID == minkanPlayerID)
            {
                if (this.seat == 0)
                {
                    // Only seat 0 reports the minkan to the training data. Nothing else is reset
                    // for the kanning seat here.
                    TrainingMode.ExecNaki(TrainingMode.NakiKind.Kan);
                }
            }
            else
            {
                // 行動反応リクエスト.
                if (this.seat == 0)
                {
                    DispManager.reqUpdateMachihaiDisp( norlatecCalcShantenAfterDahai.shanten_work );

                    // ミンカン選択中なら何もせずターンを終了させる.
                    GameConsole.remoteCancelNaki();
                    // Withdraws this seat's pending pon, chi or minkan requests, as in OnPon.
                    this.cancelRequestedNakiReactions(this.reactionState);
                }
            }
        }

        // ツモ.
        protected override bool processTsumo(PlayerActionData actionData)
        {
            if (bakyou == null)
            {
                // true from a process method ends the event for this seat. Without bakyou or tehai
                // there is nothing to do.
                return true;
            }
            if (tehai == null)
            {
                return true;
            }

            // 自分がツモったのでなければ何もしない.
            if (actionData.SourcePlayerID != playerID)
            {
                // Another seat's tsumo needs nothing from this seat, so the event ends here.
                return true;
            }

            // Wait until OnTsumo's delegates have built actionState and cleared this flag.
            // actionState is read from here on.
            if (this.WaitDispAction)
            {
                return false;
            }

            // 特別な演出シーケンスなら、何もせずターンを終了させる。
            if (DispManager.isGodHandSequence()
                && this.seat == 0)
            {
                // During the isGodHandSequence display, seat 0 keeps returning false and does
                // nothing until it ends.
                return false;
            }

            // processInit is not cleared in this method. Once it is true, later polls skip the
            // debug and button setup.
            if (!processInit)
            {
                if (seat == 0)
                {
                    tehai.dbg.DbgOpeEnable = true;
                }

                this.updateReqActionSelector();

                processInit = true;
            }

            // CPUだと間を置いては思考を始める.
            if (cpu)
            {
                if (!TrainingMode.IsSkipNow())
                {
                    // CPU seats pause CPU_WAIT_TIME after awakeTime before acting, unless
                    // TrainingMode is skipping.
                    float elapsedTime = Time.realtimeSinceStartup - awakeTime;
                    if (elapsedTime < CPU_WAIT_TIME)
                    {
                        return false;
                    }
                }
            }

            // ターン終了フラグ.
            bool isTurnEnd = false;
            // 自動ツモ切りフラグ.
            bool isAutoTsumogiri = false;
            // 自動打牌フラグ.
            bool isAutoDahai = false;
            // アクション未選択ならトレーニングデータの自動打牌をチェックする.
            if (actionState.IsActionRequested == false)
            {
                // When nothing is requested yet, an auto Dahai entry in the training data is taken
                // at once. Its kaze is not compared with this seat here.
                TrainingAction action = TrainingMode.GetTrainingAction();
                if (action != null)
                {
                    // execDahai turns the entry's tile index into selectPai and dahai_idx and sets
                    // IsDahaiRequested.
                    if (action.auto && action.action == TrainingMode.Action.Dahai)
                    {
                        TrainingMode.ForwardData(true);
                        this.execDahai(action.pai);
                        if (seat == 0)
                        {
                            GameConsole.forbidConsoleDahai();
                        }
                        // Marks the dahai as data-driven so the auto-tsumogiri check below is
                        // skipped for this poll.
                        isAutoDahai = true;
                    }
                }
            }

            if (isAutoDahai == false)
            {
                // Time since awakeTime decides when a reached hand cuts its drawn tile.
                float elapsed = Time.realtimeSinceStartup - this.awakeTime;
                // スキップの場合は待ち時間を経過済みとする
                if (skip) 
                    elapsed = AutoTsumogiriTime;

                // 待ち時間経過後、他に選べる行動がなくリーチしてたらツモってきた牌を切る
                if (elapsed >= AutoTsumogiriTime
                    && actionState.IsTsumoAgariEnable == false
                    && actionState.IsKanEnable == false
                    && actionState.IsActionRequested == false
                    && tehai.IsReach != 0)
                {
                    // Auto tsumogiri applies only after reach, only when tsumo agari and kan are
                    // both unavailable, and only when nothing else is requested.
                    isAutoTsumogiri = true;
                    actionState.IsDahaiRequested = true;
                    // The drawn tile is taken to be the last one. With 14 tiles that is index 13.
                    this.selectPai = this.tehai[this.tehai.Count - 1];
                    this.dahai_idx = this.tehai.Count - 1;
                }
            }

            // アクションリクエスト中じゃない場合にのみ
            // 自動行動リクエストを開始する
            if (actionState.IsActionRequested == false)
            {
                // Runs on every poll while nothing is requested. A CPU seat without matching data
                // discards its rightmost tile here. A human seat without auto data waits for
                // buttons or onDecidePai.
                this.execActionByData();
            }


            // 流れに沿って処理.
            switch (processStep)
            {
                // Step 0 picks what to send; step 1 waits for the shanten helper; step 10 sends;
                // step 20 only ends the event.
                case 0:
                    // IsReachRequested counts only if isAcceptReach_Fast accepts the chosen tile,
                    // so reach cannot be declared with a discard it rejects.
                    if (actionState.IsDahaiRequested)
                    {
                        // リーチ宣言可能なら試す.
                        bool isReachRequested = (actionState.IsReachRequested && isAcceptReach_Fast(selectPai));

                        // 自動ツモ切りの場合はログに打牌を記録する
                        if (isAutoTsumogiri && seat == 0)
                        {
                            // Seat 0 logs the automatic tsumogiri and shows it on the 2D tiles,
                            // because no console input made this dahai.
                            GameConsole.writePlayLog(GameConsole.LogCommand.AUTO_SUTE, selectPai);
                            GameConsole.remoteDiscardTehai2D(this.dahai_idx, this.selectPai);
                        }
                        // The after-dahai shanten is worked out for the tiles left once selectPai
                        // is removed. Step 1 waits for it, and step 10 uses the result for help
                        // data.
                        norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, isReachRequested);

                        processStep = 1;
                    }
                    else if (actionState.IsTsumoAgariRequested)
                    {
                        // Tsumo agari and kyuushu need no shanten calculation, so they go straight
                        // to sending.
                        processStep = 10;
                    }
                    else if (actionState.Is99Requested)
                    {
                        processStep = 10;
                    }
                    else if (actionState.IsAnKanRequested && actionState.nakiPattern != null)
                    {
                        // A copy of tehai and of bakyou is made, the ankan is applied to the
                        // copies with isNaki set, and the help request runs on them, so the live
                        // state is left unchanged before the ankan is sent.
                        Tehai future_tehai = new Tehai(tehai);
                        future_tehai.Ankan(kaze, actionState.nakiPattern);
                        Bakyou future_bakyou = new Bakyou(bakyou);
                        future_bakyou.isNaki = true;
                        norlatecCalcShantenAfterDahai.Request(future_bakyou, future_tehai, PaiData.Null, false);
                        processStep = 1;
                    }
                    else if (actionState.IsKaKanRequested && actionState.nakiPattern != null)
                    {
                        // Kakan also goes straight to sending; the added tile is already in
                        // selectPai.
                        processStep = 10;
                    }
                    break;

                // Stays on step 1 until Wait() reports the request is done. Only then are the help
                // data in shanten_work read.
                case 1:
                    // 手牌アシスト状態更新.
                    if (norlatecCalcShantenAfterDahai.Wait() == false)
                    {
                        processStep = 10;
                    }
                    break;

                // Each branch sends at most one action, then the event moves to step 20.
                case 10:
                    if (actionState.IsDahaiRequested)
                    {
                        // 役なし警告アシスト用のデータ取得.(超過▲2以上/2以下、残り1巡以下/以上、河が12枚以上/未満、11巡目以上/以下)
                        List<int> dahaiHelpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);

                        // リーチ宣言可能なら試す.
                        bool isReachRequested = (actionState.IsReachRequested && isAcceptReach_Fast(this.selectPai));

                        // アクションを送る.
                        PlayerAction.SendActionSutehai(
                            playerID, this.selectPai, isReachRequested, this.dahai_idx, dahaiHelpData, 0);
                    }
                    else if (actionState.IsTsumoAgariRequested)
                    {
                        // The agari help data come from agariResult, not from the shanten helper.
                        List<int> agariHelpData = norlatec.NorlatecGsGetAgariHelpData(agariResult);

                        PlayerAction.SendActionTsumoAgari(playerID, actionData.TargetPai, agariHelpData);
                    }
                    else if (actionState.Is99Requested)
                    {
                        PlayerAction.SendAction99(playerID);
                    }
                    else if (actionState.IsAnKanRequested && actionState.nakiPattern != null)
                    {
                        List<int> dahaiHelpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
                        PlayerAction.SendActionAnKan(playerID, actionState.nakiPattern, dahaiHelpData);
                    }
                    else if (actionState.IsKaKanRequested && actionState.nakiPattern != null)
                    {
                        // Unlike ankan, the kakan message takes the added tile in selectPai and
                        // carries no help data.
                        PlayerAction.SendActionKaKan(playerID, this.selectPai, actionState.nakiPattern);
                    }
                    // If no branch matched, step 10 still moves to 20 and ends the turn without
                    // sending.
                    processStep = 20;
                    isTurnEnd = true;
                    break;

                    // ↓送信済みならターン終了.
                case 20:
                    isTurnEnd = true;
                    break;
            }

            // ターン終了.
            if (isTurnEnd)
            {
                // Dropping actionState hides its buttons on the next updateEraseActionSelector and
                // makes onDecidePai skip the request flag.
                actionState = null;
                return true;
            }

            return false;
        }

        // 他プレイヤーの打牌.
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

            // 他プレイヤーの打牌でなければ何もしない.
            if (playerID == actionData.SourcePlayerID)
            {
                // This seat's own dahai is handled by processTsumo, so here it ends at once.
                return true;
            }

            // 牌・カンドラ・点数移動演出があるなら待つ.
            if (DispManager.checkWaitDispActionsAfterDahai(seats[actionData.SourcePlayerID])) {
                // Waits while tile, kan-dora or score-transfer displays for the discarding seat
                // are still playing. Seats are looked up through the seats table by player ID.
                return false;
            }

            // CPUだと間を置いては思考を始める.
            if (cpu)
            {
                if (!TrainingMode.IsSkipNow())
                {
                    // CPU seats pause CPU_WAIT_TIME2 from awakeTime, which OnDahai stamped, unless
                    // TrainingMode is skipping.
                    float elapsedTime = Time.realtimeSinceStartup - awakeTime;
                    if (elapsedTime < CPU_WAIT_TIME2)
                    {
                        return false;
                    }
                }
            }

            // ターン終了フラグ.
            bool isTurnEnd = false;

            // 流れに沿って処理.
            switch (processStep)
            {
                case 0:
                    // Nothing can answer this discard, so the event ends without sending anything.
                    if (reactionState.IsReactionEnable == false)
                    {
                        isTurnEnd = true;
                        processStep = 20;
                        break;
                    }
                    else if (reactionState.IsCancelRequested)
                    {
                        // Pon and chi move on only once a nakiPattern is set. While more than one
                        // pattern fits, OnGUI must pick one first, and until then the final else
                        // branch runs.
                        processStep = 10;
                    }
                    else if (reactionState.IsRonRequested)
                    {
                        processStep = 10;
                    }
                    else if (reactionState.IsPonRequested && reactionState.nakiPattern != null)
                    {
                        processStep = 10;
                    }
                    else if (reactionState.IsChiRequested && reactionState.nakiPattern != null)
                    {
                        processStep = 10;
                    }
                    else if (reactionState.IsMinKanRequested)
                    {
                        // As with ankan, the minkan is applied to a copy of tehai so the
                        // after-minkan shanten help can be worked out before sending.
                        Tehai future_tehai = new Tehai(tehai);
                        PaiData[] akaPais = future_tehai.GetMinkanPai(actionData.TargetPai.paiNum);
                        future_tehai.Minkan(kaze, actionData.TargetPai, akaPais, true);
                        norlatecCalcShantenAfterDahai.Request(bakyou, future_tehai, PaiData.Null, false);
                        processStep = 1;
                    }
                    else
                    {
                        // With no request yet, a CPU seat or an auto training step answers from
                        // the training data. execReaction sets step 10 itself.
                        TrainingAction action = TrainingMode.GetTrainingAction();
                        if (action != null)
                        {
                            // A human seat with a non-auto entry falls through and waits for
                            // buttons.
                            if (cpu || action.auto)
                            {
                                this.execReaction(actionData);
                                break;
                            }
                        }
                        else if (cpu)
                        {
                            // A CPU seat with no training data left always passes.
                            reactionState.IsCancelRequested = true;
                            break;
                        }

                        // 伝統コード.
                        // ロン可能なら和了る.最優先.バグにも対応済み見逃し制御により無効化コード削除.
                        if (reactionState.IsReactionEnable)
                        {
                            // 鳴きなしボタンが押された場合鳴けるのに強制見逃し.
                            if (this.actionButton.IsNakiNashi)
                            {
                                // With the naki-nashi button on, a discard that offers only naki
                                // is passed at once. Ron still waits for a choice.
                                if (reactionState.IsRonEnable == false)
                                {
                                    reactionState.IsCancelRequested = true;
                                    break;
                                }
                            }
                        }
                    }
                    break;

                case 1:
                    // 手牌アシスト状態更新.
                    if (norlatecCalcShantenAfterDahai.Wait() == false)
                    {
                        processStep = 10;
                    }
                    break;

                case 10:
                    if (reactionState.IsCancelRequested)
                    {
                        // Cancel answers the discard with a none reaction aimed at TargetPlayerID.
                        PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
                    }
                    else if (reactionState.IsRonRequested)
                    {
                        List<int> agariHelpData = norlatec.NorlatecGsGetAgariHelpData(agariResult);
                        PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, agariHelpData);
                    }
                    else if (reactionState.IsPonRequested && reactionState.nakiPattern != null)
                    {
                        PlayerAction.SendReactionPon(
                            playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern);
                    }
                    else if (reactionState.IsChiRequested && reactionState.nakiPattern != null)
                    {
                        PlayerAction.SendReactionChi(
                            playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern);
                    }
                    else if (reactionState.IsMinKanRequested)
                    {
                        // Minkan help data come from the future-tehai request made in step 0 and
                        // finished in step 1.
                        List<int> dahaiHelpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
                        PlayerAction.SendReactionMinKan(
                            playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern, dahaiHelpData);
                    }
                    processStep = 20;
                    isTurnEnd = true;
                    break;

                    // ↓送信済みならターン終了.
                case 20:
                    isTurnEnd = true;
                    break;
            }

            // ターン終了.
            if (isTurnEnd)
            {
                // The reaction is done. Seat 0's wait display is refreshed from the last
                // after-dahai result.
                reactionState = null;
                // 打牌アシストを手牌に反映.
                if( seat == 0 ) {
                    DispManager.reqUpdateMachihaiDisp( norlatecCalcShantenAfterDahai.shanten_work );
                }
                return true;
            }

            // 自分の行動選択があるなら必ず更新する.
            this.updateReqActionSelector();

            // While still waiting, buttons are refreshed on every poll so they match
            // reactionState.
            return false;
        }

        // 他プレイヤーの暗槓.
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

            // 他プレイヤーの打牌でなければ何もしない.
            if (playerID == actionData.SourcePlayerID)
            {
                // An ankan can be answered only by other seats, so the kanning seat ends here.
                return true;
            }

            // CPUだと間を置いては思考を始める.
            if (cpu)
            {
                if (!TrainingMode.IsSkipNow())
                {
                    float elapsedTime = Time.realtimeSinceStartup - awakeTime;
                    if (elapsedTime < CPU_WAIT_TIME2)
                    {
                        return false;
                    }
                }
            }

            // ターン終了フラグ.
            bool isTurnEnd = true;

            // 反応可能でないならターン終了.
            if (reactionState.IsReactionEnable == false)
            {
            }
            else if (reactionState.IsCancelRequested)
            {
                // Only cancel or ron can answer an ankan, and either one is sent and ends the
                // event in a single poll.
                PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
            }
            else if (reactionState.IsRonRequested)
            {
                List<int> agariHelpData = norlatec.NorlatecGsGetAgariHelpData(agariResult);
                PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, agariHelpData);
            }
            else
            {
                // No answer chosen yet. This is the only case that keeps the event open.
                isTurnEnd = false;
            }

            // ターン終了.
            if (reactionState == null || reactionState.IsReactionEnable == false || isTurnEnd)
            {
                // Any outcome other than "still waiting" clears reactionState, whether a reaction
                // was sent or not.
                reactionState = null;
                return true;
            }

            // 自分の行動選択があるなら必ず更新する.
            this.updateReqActionSelector();

            return false;
        }

        // 他プレイヤーの加槓.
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

            // 自分の加槓なら手牌アシスト完了後にターン終了.
            if (playerID == actionData.SourcePlayerID)
            {
                // 手牌アシスト状態を確認する.
                if (norlatecCalcShantenAfterDahai.Wait())
                {
                    // The kakan seat waits for the after-dahai request made in OnKaKan before
                    // ending its part.
                    return false;
                }

                // Its kakan was already sent from processTsumo, so nothing more is sent here.
                return true;
            }

            // CPUだと間を置いては思考を始める.
            if (cpu)
            {
                if (!TrainingMode.IsSkipNow())
                {
                    float elapsedTime = Time.realtimeSinceStartup - awakeTime;
                    if (elapsedTime < CPU_WAIT_TIME2)
                    {
                        return false;
                    }
                }
            }

            // ターン終了フラグ.
            bool isTurnEnd = true;

            // 反応可能でないならターン終了.
            if (reactionState.IsReactionEnable == false)
            {
            }
            else if (reactionState.IsCancelRequested)
            {
                PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
            }
            else if (reactionState.IsRonRequested)
            {
                List<int> agariHelpData = norlatec.NorlatecGsGetAgariHelpData(agariResult);
                PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, agariHelpData);
            }
            else
            {
                isTurnEnd = false;
            }

            // ターン終了.
            if (reactionState == null || reactionState.IsReactionEnable == false || isTurnEnd)
            {
                reactionState = null;
                return true;
            }

            // 自分の行動選択があるなら必ず更新する.
            this.updateReqActionSelector();

            return false;
        }

        // 他プレイヤーの流局.
        protected override bool processRyuKyoku(PlayerActionData actionData)
        {
            if (bakyou == null)
            {
                // Unlike the other process methods, this one does not check tehai.
                return true;
            }

            // ターン終了フラグ.
            bool isTurnEnd = false;

            // 流れに沿って処理.
            switch (processStep)
            {
                case 0:
                    // Mid-game ryukyoku, or no nagashi mangan, leaves nothing enabled, so the
                    // event ends with no message.
                    if (reactionState.IsReactionEnable == false)
                    {
                        isTurnEnd = true;
                        processStep = 20;
                        break;
                    }
                    else if (reactionState.IsCancelRequested)
                    {
                        processStep = 10;
                    }
                    else if (reactionState.IsNagashiManganRequested)
                    {
                        processStep = 10;
                    }
                    break;

                case 10:
                    if (reactionState.IsCancelRequested)
                    {
                        // A ryukyoku has no discarding seat, so both player IDs are this seat's
                        // own.
                        PlayerAction.SendReactionNone(playerID, playerID);
                    }
                    else if (reactionState.IsNagashiManganRequested)
                    {
                        // Sends this seat's own river, bakyou.my_sutehai, with the nagashi mangan
                        // claim.
                        PlayerAction.SendReactionNagashiMangan(
                            playerID, playerID, bakyou.my_sutehai);
                    }
                    processStep = 20;
                    isTurnEnd = true;
                    break;

                    // ↓送信済みならターン終了.
                case 20:
                    isTurnEnd = true;
                    break;
            }

            // ターン終了.
            if (isTurnEnd)
            {
                reactionState = null;
                return true;
            }

            // 自分の行動選択があるなら必ず更新する.
            this.updateReqActionSelector();

            return false;
        }

        // 他プレイヤーのポン.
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

            // 自分のポンでなければ何もしない.
            if (playerID != actionData.SourcePlayerID)
            {
                // Only the ponning seat has a follow-up dahai, so every other seat ends at once.
                return true;
            }

            // 手牌アシスト状態を確認する.
            if (norlatecCalcShantenBeforeDahai.Wait())
            {
                // Waits for the before-dahai request that OnPon made for the tiles after the pon.
                return false;
            }
            if ( cpu ) {
                if( !TrainingMode.IsSkipNow() ) {
                    float elapsedTime = Time.realtimeSinceStartup - awakeTime;
                    if( elapsedTime < CPU_WAIT_TIME2 ) {
                        return false;
                    }
                }
            }

            // Until a tile is chosen, training data (or, for a CPU, the rightmost tile) are tried
            // on each poll. For seat 0 the console can also fill selectPai through onDecidePai.
            if (selectPai.Equals(PaiData.Null))
            {
                // The entry is read before execActionByData, which may move TrainingMode forward
                // and so change what GetTrainingAction returns.
                TrainingAction action2 = TrainingMode.GetTrainingAction();
                execActionByData();
                if (seat == 0)
                {
                    // When the data discarded for seat 0, console dahai is blocked so a second
                    // dahai cannot be chosen.
                    if (action2 != null && action2.kaze == (MahjongDefine.Kaze)playerID && action2.auto)
                    {
                        GameConsole.forbidConsoleDahai();
                    }
                }
            }

            // 手牌アシスト情報の算出.
            if (selectPai.Equals(PaiData.Null) == false)
            {
                // CheckRequest keeps the after-dahai request to one per chosen tile, even though
                // this method is polled many times.
                if (norlatecCalcShantenAfterDahai.CheckRequest() == false)
                {
                    norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, false);
                }
            }

            // 手牌アシスト状態を確認する.
            if (norlatecCalcShantenAfterDahai.Wait())
            {
                return false;
            }

            // setRequestOnce was armed in OnPon. Seat 0 plays the post-pon display once and clears
            // the flag, even while later polls come in.
            if (DispManager.checkRequestOnce() && seat == 0)
            {
                DispManager.reqDispActionsAfterOnPonChi(seat);

                // 1回分消費する
                DispManager.clearRequestOnce();
            }

            // アクションを送る.
            if (selectPai.Equals(PaiData.Null) == false)
            {
                // 役なし警告アシスト用のデータ取得.(超過▲2以上/2以下、残り1巡以下/以上、河が12枚以上/未満、11巡目以上/以下)
                List<int> dahaiHelpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);

                // No reach is possible right after a pon, so the reach flag is always false.
                PlayerAction.SendActionSutehai(playerID, selectPai, false, this.dahai_idx, dahaiHelpData, 0);
                return true;
            }
            return false;
        }

        // 他プレイヤーのチー.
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

            // 自分のチーでなければ何もしない.
            if (playerID != actionData.SourcePlayerID)
            {
                // Mirrors processPon for a chi: only the seat that made the chi goes on to its
                // dahai.
                return true;
            }

            // 手牌アシスト状態を確認する.
            if (norlatecCalcShantenBeforeDahai.Wait())
            {
                return false;
            }
            if ( cpu ) {
                if( !TrainingMode.IsSkipNow() ) {
                    float elapsedTime = Time.realtimeSinceStartup - awakeTime;
                    if( elapsedTime < CPU_WAIT_TIME2 ) {
                        return false;
                    }
                }
            }

            // Same tile selection as processPon. OnChi reset selectPai to PaiData.Null, so this
            // runs until something picks a tile.
            if (selectPai.Equals(PaiData.Null))
            {
                TrainingAction action2 = TrainingMode.GetTrainingAction();
                execActionByData();
                if (seat == 0)
                {
                    if (action2 != null && action2.kaze == (MahjongDefine.Kaze)playerID && action2.auto)
                    {
                        GameConsole.forbidConsoleDahai();
                    }
                }
            }

            // 手牌アシスト情報の算出.
            if (selectPai.Equals(PaiData.Null) == false)
            {
                if (norlatecCalcShantenAfterDahai.CheckRequest() == false)
                {
                    norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, false);
                }
            }

            // 手牌アシスト状態を確認する.
            if (norlatecCalcShantenAfterDahai.Wait())
            {
                return false;
            }

            if (DispManager.checkRequestOnce() && seat == 0)
            {
                DispManager.reqDispActionsAfterOnPonChi(seat);

                // 1回分消費する
                DispManager.clearRequestOnce();
            }

            // アクションを送る.
            if (selectPai.Equals(PaiData.Null) == false)
            {
                // 役なし警告アシスト用のデータ取得.(超過▲2以上/2以下、残り1巡以下/以上、河が12枚以上/未満、11巡目以上/以下)
                List<int> dahaiHelpData = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);

                // Sent once a tile is chosen and the after-dahai help is ready. Reach is always
                // false after a chi.
                PlayerAction.SendActionSutehai(playerID, selectPai, false, this.dahai_idx, dahaiHelpData, 0);
                return true;
            }
            return false;
        }

        // 他プレイヤーの大明槓.
        protected override bool processMinKan(PlayerActionData actionData)
        {
            if (bakyou == null)
            {
                return true;
            }
            if (tehai == null)
            {
                return true;
            }

            // 自分のカンでなければ何もしない.
            if (playerID != actionData.SourcePlayerID)
            {
                return true;
            }

            // Both branches end the event at once, and nothing is sent from here for a minkan.
            return true;
        }

        /// <summary>
        /// 打牌決定時.
        /// </summary>
        /// <param name="pai"></param>
        private void onDecidePai(int index, PaiData pai)
        {
            if (this == null)
            {
                return;
            }
            if (tehai == null)
            {
                return;
            }

            // Only seat 0 registers this callback. The index must be inside tehai, otherwise
            // ArgumentOutOfRangeException is thrown.
            if (0 <= index && index < tehai.Count)
            {
                // Only paiNum is compared, not aka. For example, index 3 with a matching paiNum is
                // accepted and dahai_idx becomes 3.
                if (tehai[index].paiNum == pai.paiNum)
                {
                    // selectPai is set even when actionState is null, which is the case after a
                    // pon or chi. processPon and processChi read only selectPai.
                    selectPai = pai;
                    if (actionState != null)
                    {
                        actionState.IsDahaiRequested = true;
                    }
                    // Clears any kuikae state held by tehai once a dahai is chosen.
                    tehai.KuikaeClear();

                    // 教育用.
                    this.dahai_idx = index;
                }
                else
                {
                    // A tile whose paiNum differs from tehai[index] is also rejected with
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        private void execReaction(PlayerActionData actionData)
        {
            // アクション自動実行中なので処理飛ばし.
            this.processStep = 10;
            // processStep is already set to 10, so processDahai sends whatever flag this method
            // sets on its next poll.
            TrainingAction action = TrainingMode.GetTrainingAction();
            TrainingMode.Action system_action = TrainingMode.Action.Dahai;
            if (action != null)
            {
                system_action = action.action;
            }

            // An entry for another kaze, or one that is a turn action rather than a reaction,
            // means pass. This return skips ForwardData, so the entry is kept for later.
            if (action.kaze != (MahjongDefine.Kaze)this.playerID
                || system_action == TrainingMode.Action.Dahai
                || system_action == TrainingMode.Action.Ankan
                || system_action == TrainingMode.Action.Kakan
                || system_action == TrainingMode.Action.Tsumoagari)
            {
                this.reactionState.IsCancelRequested = true;
                return;
            }

            // The data can only pick an option that is enabled. If it names one that is not, this
            // seat passes.
            if (reactionState.IsReactionEnable == false)
            {
                reactionState.IsCancelRequested = true;
            }
            else if (system_action == TrainingMode.Action.Ron
                && reactionState.IsRonEnable)
            {
                reactionState.IsRonRequested = true;
            }
            else if (system_action == TrainingMode.Action.Pon
                 && reactionState.IsPonEnable)
            {
                // Pon always takes the first matching pattern, and passes if there is none.
                List<NakiPattern> pon_selection = this.tehai.ChkPonEnable(actionData.TargetPai);
                // 鳴く組み合わせが存在しない場合見逃し
                if (pon_selection.Count > 0)
                {
                    reactionState.IsPonRequested = true;
                    reactionState.nakiPattern = pon_selection.First();
                }
                else
                {
                    reactionState.IsCancelRequested = true;
                }
            }
            else if (system_action == TrainingMode.Action.Chi
                  && reactionState.IsChiEnable)
            {
                // Chi must match the exact three tiles listed in the data, because several chi
                // patterns can fit one discard.
                List<NakiPattern> chi_selection = this.tehai.ChkChiEnable(actionData.TargetPai);
                NakiPattern check_pattern = this.checkNakiPattern(action, chi_selection);
                // 鳴く組み合わせが存在しない場合見逃し
                if (check_pattern != null)
                {
                    reactionState.IsChiRequested = true;
                    reactionState.nakiPattern = check_pattern;
                }
                else
                {
                    reactionState.IsCancelRequested = true;
                }
            }
            else if (system_action == TrainingMode.Action.Kan
                  && reactionState.IsMinKanEnable)
            {
                // Minkan gets its pattern directly from ChkMinkanEnable on the target tile.
                reactionState.IsMinKanRequested = true;
                reactionState.nakiPattern = this.tehai.ChkMinkanEnable(this.actionData.TargetPai);
            }
            else
            {
                reactionState.IsCancelRequested = true;
            }

            // The entry is used up once it names this seat and a reaction, even if the result was
            // a pass.
            TrainingMode.ForwardData(true);
        }

        /// <summary>
        /// Returns the first pattern whose first three tiles, turned into indices with Paidata2Idx,
        /// equal action.naki[0..2] in order. Returns null for an empty list or when nothing
        /// matches.
        /// </summary>
        private NakiPattern checkNakiPattern(TrainingAction action, List<NakiPattern> patterns)
        {
            NakiPattern res = null;
            foreach (var p in patterns)
            {
                var t1 = BribeVex.SpAPI.Paidata2Idx(p.pai[0]);
                var t2 = BribeVex.SpAPI.Paidata2Idx(p.pai[1]);
                var t3 = BribeVex.SpAPI.Paidata2Idx(p.pai[2]);
                // Order matters. Pattern indices 3, 4, 5 do not match naki 4, 3, 5.
                if (t1 == action.naki[0]
                    && t2 == action.naki[1]
                    && t3 == action.naki[2])
                {
                    res = p;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Turns a training tile index into PaiData and finds where it sits in tehai.
        /// IsDahaiRequested is set only when actionState exists.
        /// </summary>
        private void execDahai(int pai)
        {
            if (this.actionState != null)
            {
                actionState.IsDahaiRequested = true;
            }
            selectPai = BribeVex.SpAPI.Idx2PaiData(pai);
            this.dahai_idx = getTehaiIndex(selectPai);
        }

        /// <summary>
        /// Applies the current training entry when it names this seat's kaze. Other seats' entries
        /// go through only the CPU fallback below.
        /// </summary>
        private void execActionByData()
        {
            TrainingAction action = TrainingMode.GetTrainingAction();
            if (action != null
                && action.kaze == (Kaze)this.playerID)
            {
                // The entry is marked done as soon as it belongs to this seat, even when it is
                // neither CPU nor auto and nothing is done with it here.
                TrainingMode.ForwardData(true);
                if (cpu || action.auto)
                {
                    if (action.action == TrainingMode.Action.Dahai)
                    {
                        this.execDahai(action.pai);
                    }
                    else if (action.action == TrainingMode.Action.Tsumoagari)
                    {
                        if (this.actionState.IsTsumoAgariEnable)
                        {
                            this.actionState.IsTsumoAgariRequested = true;
                        }
                    }
                    else if (action.action == TrainingMode.Action.Ankan)
                    {
                        // Ankan and kakan each take the first pattern found. If none exists,
                        // nothing is requested, and a CPU seat then waits with no flag set.
                        List<NakiPattern> ankan_selection = ChkAnkanEnable();
                        if (ankan_selection.Count > 0)
                        {
                            this.actionState.IsAnKanRequested = true;
                            this.actionState.nakiPattern = ankan_selection.First();
                        }
                    }
                    else if (action.action == TrainingMode.Action.Kakan)
                    {
                        List<NakiPattern> kakan_selection = this.tehai.ChkKakanEnable();
                        if (kakan_selection.Count > 0)
                        {
                            this.actionState.IsKaKanRequested = true;
                            this.actionState.nakiPattern = kakan_selection.First();
                            // For kakan the tile to add comes from the data, because step 10 of
                            // processTsumo sends selectPai together with the pattern.
                            this.selectPai = BribeVex.SpAPI.Idx2PaiData(action.pai);
                        }
                    }
                }
            }
            else if (cpu)
            {
                // A CPU seat with no matching data moves TrainingMode forward with false and
                // discards its rightmost tile.
                TrainingMode.ForwardData(false);
                execDahaiRight();
            }
        }

        /// <summary>
        /// Picks the first tile, index 0, as the dahai.
        /// </summary>
        private void execDahaiLeft()
        {
            if (actionState != null)
            {
                this.actionState.IsDahaiRequested = true;
            }
            this.selectPai = this.tehai[0];
            this.dahai_idx = 0;
        }

        /// <summary>
        /// Picks the last tile, which processTsumo also treats as the drawn one, as the dahai.
        /// </summary>
        private void execDahaiRight()
        {
            if (actionState != null)
            {
                this.actionState.IsDahaiRequested = true;
            }
            this.selectPai = this.tehai[this.tehai.Count - 1];
            this.dahai_idx = this.tehai.Count - 1;
        }

        /// <summary>
        /// Returns the first index whose paiNum and aka both match. For example, a non-aka tile is
        /// not matched by an aka tile of the same paiNum.
        /// </summary>
        private int getTehaiIndex(PaiData pai)
        {
            for (int x = 0; x < this.tehai.Count; x++)
            {
                if (pai.paiNum == tehai[x].paiNum
                    && pai.aka == tehai[x].aka)
                {
                    return x;
                }
            }

            // When no tile matches, the last tile is used and selectPai is changed to it, so
            // dahai_idx and selectPai still point at the same tile.
            var last = this.tehai.Count - 1;
            this.selectPai = this.tehai[last];
            return last;
        }

        /// <summary>
        /// Runs only for seat 0. It first erases stale buttons, then fills in a nakiPattern when a
        /// pon, chi or kan was requested with more than one possible pattern.
        /// </summary>
        public override void OnGUI()
        {
            if (this.seat != 0)
            {
                return;
            }

            // Erasing runs on every GUI pass, so buttons disappear as soon as an option is
            // requested or taken away.
            this.updateEraseActionSelector();

            // Auto-resolve naki pattern selection for reaction
            // when multiple patterns are available.
            if (this.reactionState != null && this.reactionState.nakiPattern == null)
            {
                // processed becomes true when a debug button set the pattern, which skips the
                // console selection mode below.
                bool processed = false;
                var selectionData = new List<GameConsole.NakiSelection>();
                // Debug buttons are laid out from fractions of the screen size. For example, at
                // 1000 px wide the first button sits at x 903.1 - 185 = 718.1 and the next at
                // 533.1.
                var position = new Rect
                {
                    x = 0.9031f * Screen.width,
                    y = 0.6453f * Screen.height,
                    width = 0.1750f * Screen.width,
                    height = 0.1406250f * Screen.height,
                };
                if (this.reactionState.IsPonRequested)
                {
                    var selection = this.tehai.ChkPonEnable(this.actionData.TargetPai);
                    foreach (var s in selection)
                    {
                        selectionData.Add(new GameConsole.NakiSelection(NakiType.PON, s));
                        // Each candidate moves the button one width plus 10 px to the left before
                        // it is drawn, so buttons run from right to left.
                        position.x -= position.width + 10.0f;
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            // The label starts with "|" and adds each non-null paiNum as an
                            // integer followed by "|". Three values 3, 3, 3 with a null fourth
                            // give "|3|3|3|".
                            string label = s.pai.ToList().Aggregate("|", (res, x) => res + (x.paiNum != PaiNum.PN_NULL ? (int)x.paiNum + "|" : string.Empty));
                            if (GUI.Button(position, label))
                            {
                                this.reactionState.nakiPattern = s;
                                processed = true;
                                break;
                            }
                        }
                    }
                }
                else if (this.reactionState.IsChiRequested)
                {
                    var selection = this.tehai.ChkChiEnable(this.actionData.TargetPai);
                    foreach (var s in selection)
                    {
                        selectionData.Add(new GameConsole.NakiSelection(NakiType.CHI, s));
                        position.x -= position.width + 10.0f;
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            string label = s.pai.ToList().Aggregate("|", (res, x) => res + (x.paiNum != PaiNum.PN_NULL ? (int)x.paiNum + "|" : string.Empty));
                            if (GUI.Button(position, label))
                            {
                                this.reactionState.nakiPattern = s;
                                processed = true;
                                break;
                            }
                        }
                    }
                }

                if (processed == false)
                {
                    // The console chooser is used only for two or more candidates. With exactly
                    // one, the pon or chi button callback has already set the pattern.
                    if (selectionData.Count > 1)
                    {
                        GameConsole.beginNakiSelectMode(selectionData);
                        var f = GameConsole.getFinalNakiSelection(false);
                        if (f != null)
                        {
                            this.reactionState.nakiPattern = f.m_pattern;
                            GameConsole.endNakiSelectMode();
                        }
                    }
                }
            }

            // Auto-resolve naki pattern selection for action
            // when multiple patterns are available.
            if (actionState != null && this.actionState.nakiPattern == null)
            {
                bool processed = false;
                var selectionData = new List<GameConsole.NakiSelection>();
                var position = new Rect
                {
                    x = 0.9031f * Screen.width,
                    y = 0.6453f * Screen.height,
                    width = 0.1750f * Screen.width,
                    height = 0.1406250f * Screen.height,
                };
                // A kan request offers ankan candidates followed by kakan candidates in one list.
                if (this.actionState.IsKanRequested)
                {
                    List<NakiPattern> ankanSelection = this.ChkAnkanEnable();
                    foreach (var s in ankanSelection)
                    {
                        selectionData.Add(new GameConsole.NakiSelection(NakiType.ANKAN, s));
                        position.x -= position.width + 10.0f;
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            string label = s.pai.ToList().Aggregate("|", (res, x) => res + (x.paiNum != PaiNum.PN_NULL ? (int)x.paiNum + "|" : string.Empty));
                            if (GUI.Button(position, label))
                            {
                                this.actionState.nakiPattern = s;
                                this.actionState.IsAnKanRequested = true;
                                processed = true;
                                break;
                            }
                        }
                    }
                    // The same variable is reused for the kakan list, so both kinds land in
                    // selectionData.
                    ankanSelection = this.tehai.ChkKakanEnable();
                    foreach (var s in ankanSelection)
                    {
                        selectionData.Add(new GameConsole.NakiSelection(NakiType.KAKAN, s));
                        position.x -= position.width + 10.0f;
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            string label = s.pai.ToList().Aggregate("|", (res, x) => res + (x.paiNum != PaiNum.PN_NULL ? (int)x.paiNum + "|" : string.Empty));
                            if (GUI.Button(position, label))
                            {
                                this.actionState.nakiPattern = s;
                                // For kakan, pai[3] is the tile being added, and step 10 of
                                // processTsumo sends it.
                                this.selectPai = s.pai[3];
                                this.actionState.IsKaKanRequested = true;
                                processed = true;
                                break;
                            }
                        }
                    }
                }

                if (processed == false)
                {
                    if (selectionData.Count > 1)
                    {
                        GameConsole.beginNakiSelectMode(selectionData);
                        var f = GameConsole.getFinalNakiSelection(false);
                        if (f != null)
                        {
                            // Only the naki type tells the two apart. Anything not ANKAN is
                            // handled as kakan and sets selectPai from pai[3].
                            if (f.m_naki_type == NakiType.ANKAN)
                            {
                                this.actionState.nakiPattern = f.m_pattern;
                                this.actionState.IsAnKanRequested = true;
                            }
                            else
                            {
                                this.actionState.nakiPattern = f.m_pattern;
                                this.selectPai = f.m_pattern.pai[3];
                                this.actionState.IsKaKanRequested = true;
                            }
                            
                            GameConsole.endNakiSelectMode();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 行動制御のボタンを表示・非表示します。
        /// </summary>
        private void updateReqActionSelector()
        {
            // 人間でないならボタンを表示状態にしない.
            if (this.seat != 0)
            {
                // Only seat 0 shows buttons. CPU seats act through training data and default
                // choices instead.
                return;
            }

            // トレーニングモード、スキップ中のもの
            if (TrainingMode.IsTrainingMode() && TrainingMode.IsSkipNow())
            {
                // While training is skipping, no buttons are shown, and auto agari is not handled
                // here either.
                return;
            }

            // 自動和了る場合は演出を強制で再生する.
            if (this.actionButton.IsAutoAgari)
            {
                // With auto agari on, an available ron or tsumo agari is requested as soon as
                // nothing else is. The auto-agari display starts only if the agari button is not
                // already active.
                if (this.reactionState != null)
                {
                    if (this.reactionState.IsRonEnable)
                    {
                        if (this.reactionState.IsReactionRequested == false)
                        {
                            if (GameConsole.isAgariButtonActive() == false)
                            {
                                DispManager.startAutoAgariEvent(false);
                            }
                            this.reactionState.IsRonRequested = true;
                        }
                    }
                }

                if (this.actionState != null)
                {
                    if (this.actionState.IsTsumoAgariEnable)
                    {
                        if (this.actionState.IsActionRequested == false)
                        {
                            if (GameConsole.isAgariButtonActive() == false)
                            {
                                DispManager.startAutoAgariEvent(true);
                            }
                            this.actionState.IsTsumoAgariRequested = true;
                        }
                    }
                }
            }

            // ボタンリクエスト.
            bool isPonButtonRequested = false;
            // These flags record which reaction buttons were shown, so the cancel button appears
            // only when at least one of them is on screen.
            bool isChiButtonRequested = false;
            bool isMinKanButtonRequested = false;
            bool isRonButtonRequested = false;
            bool isNagashiManganButtonRequested = false;

            if (this.reactionState != null)
            {
                if (this.reactionState.IsReactionRequested == false)
                {
                    // 伝統コード.
                    // 鳴きなしボタンが押されているなら非活性にして反応不可とする.
                    // バグにも対応済み見逃し制御のため無効化コードは不要.
                    if (this.actionButton.IsNakiNashi == false)
                    {
                        // Naki buttons are hidden while the naki-nashi button is on, but ron and
                        // nagashi mangan are still offered.
                        if (this.reactionState.IsPonEnable)
                        {
                            this.enablePonButton();
                            isPonButtonRequested = true;
                        }
                        if (this.reactionState.IsChiEnable)
                        {
                            this.enableChiButton();
                            isChiButtonRequested = true;
                        }
                        if (this.reactionState.IsMinKanEnable)
                        {
                            this.enableKanButton(true);
                            isMinKanButtonRequested = true;
                        }
                    }
                    // Both ron and tsumo use the agari button; the argument to enableAgariButton
                    // says which one.
                    if (this.reactionState.IsRonEnable)
                    {
                        this.enableAgariButton(true);
                        isRonButtonRequested = true;
                    }
                    if (this.reactionState.IsNagashiManganEnable)
                    {
                        this.enableNagashiManganButton();
                        isNagashiManganButtonRequested = true;
                    }

                    // 反応ボタンがある場合は見逃しボタンを表示する.
                    if (isPonButtonRequested
                        || isChiButtonRequested
                        || isMinKanButtonRequested
                        || isRonButtonRequested
                        || isNagashiManganButtonRequested)
                    {
                        // Cancel is offered only next to another reaction button, never on its
                        // own.
                        this.enableCancelButton();
                    }
                }
            }

            // Reach is not part of IsActionRequested, so requesting reach alone keeps these
            // buttons up until a dahai or another action is requested.
            if (this.actionState != null)
            {
                if (this.actionState.IsActionRequested == false)
                {
                    if (this.actionState.IsKanEnable)
                    {
                        this.enableKanButton(false);
                    }
                    if (this.actionState.IsTsumoAgariEnable)
                    {
                        this.enableAgariButton(false);
                    }
                    if (this.actionState.Is99Enable)
                    {
                        this.enable99Button();
                    }
                    if (this.actionState.IsReachEnable)
                    {
                        this.enableReachButton();
                    }
                }
            }
        }

        /// <summary>
        /// 行動制御のボタンを表示・非表示します。
        /// </summary>
        private void updateEraseActionSelector()
        {
            // 人間でないならボタンを表示状態にしない.
            if (this.seat != 0)
            {
                return;
            }

            // 消去リクエスト.
            var isPonButtonRequested = true;
            // Each flag starts as "erase". It is cleared only for an option that is still enabled
            // and not yet answered.
            var isChiButtonRequested = true;
            var isMinKanButtonRequested = true;
            var isAnKanButtonRequested = true;
            var isReachButtonRequested = true;
            var isRonButtonRequested = true;
            var isNagashiManganButtonRequested = true;
            var is99ButtonRequested = true;

            // 反応リクエストボタン解除.
            if (this.reactionState != null)
            {
                // Once any reaction is requested, every reaction flag stays true, so all reaction
                // buttons are erased.
                if (this.reactionState.IsReactionRequested == false)
                {
                    // ロン時.
                    if (this.reactionState.IsRonEnable)
                    {
                        isRonButtonRequested = false;
                    }
                    // ポン時.
                    if (this.reactionState.IsPonEnable)
                    {
                        isPonButtonRequested = false;
                    }
                    // チー時.
                    if (this.reactionState.IsChiEnable)
                    {
                        isChiButtonRequested = false;
                    }
                    // ミンカン時.
                    if (this.reactionState.IsMinKanEnable)
                    {
                        isMinKanButtonRequested = false;
                    }
                    // 流し満貫時.
                    if (this.reactionState.IsNagashiManganEnable)
                    {
                        isNagashiManganButtonRequested = false;
                    }
                }
            }

            // ツモ時行動選択リクエストボタン解除.
            if (this.actionState != null)
            {
                if (this.actionState.IsActionRequested == false)
                {
                    // ツモ和時.
                    if (this.actionState.IsTsumoAgariEnable)
                    {
                        // Tsumo agari shares the agari button with ron, so either one keeps it on
                        // screen.
                        isRonButtonRequested = false;
                    }
                    // リーチ時.
                    if (this.actionState.IsReachEnable)
                    {
                        isReachButtonRequested = false;
                    }
                    // 暗槓時.
                    if (this.actionState.IsKanEnable)
                    {
                        isAnKanButtonRequested = false;
                    }
                    // 九種九牌時.
                    if (this.actionState.Is99Enable)
                    {
                        is99ButtonRequested = false;
                    }
                }
            }

            // 一括消去フラグ.
            bool isEraseBatch = false;

            // 全リクエストをクリアしているなら一括消去.
            if (isRonButtonRequested
                && is99ButtonRequested
                && isNagashiManganButtonRequested
                && isPonButtonRequested
                && isChiButtonRequested
                && isMinKanButtonRequested
                && isAnKanButtonRequested
                && isReachButtonRequested)
            {
                // Nothing is left to show, so the whole selector goes away with its push animation
                // and the marker is erased.
                isEraseBatch = true;
            }

            // 一括消去.
            if (isEraseBatch == true)
            {
                GameConsole.clearActionSelectorWithPushAnimation();
                DispManager.eraseMarker();
            }
            else
            {
                // Ron, tsumo agari and nagashi mangan share one agari button, so it is erased only
                // when none of them keeps it.
                if (isRonButtonRequested && isNagashiManganButtonRequested)
                {
                    GameConsole.reqEraseAgariButton();
                }
                if (is99ButtonRequested)
                {
                    GameConsole.reqErase99Button();
                }
                if (isPonButtonRequested)
                {
                    GameConsole.reqEraseButton(ActionSelector2D.ButtonID.PON);
                }
                if (isChiButtonRequested)
                {
                    GameConsole.reqEraseButton(ActionSelector2D.ButtonID.CHI);
                }
                if (isMinKanButtonRequested)
                {
                    GameConsole.reqEraseButton(ActionSelector2D.ButtonID.MINKAN);
                }
                if (isAnKanButtonRequested)
                {
                    GameConsole.reqEraseButton(ActionSelector2D.ButtonID.ANKAN);
                }
                if (isReachButtonRequested)
                {
                    GameConsole.reqEraseButton(ActionSelector2D.ButtonID.REACH);
                }
                // Reach cancel stays only while a reach is requested and bakyou.isReach is false.
                // In every other case it is erased.
                var eraseReachCancel = true;
                if (this.actionState != null)
                {
                    if (this.bakyou.isReach == false)
                    {
                        if (this.actionState.IsReachRequested)
                        {
                            eraseReachCancel = false;
                        }
                    }
                }
                if (eraseReachCancel)
                {
                    GameConsole.reqEraseButton(ActionSelector2D.ButtonID.REACH_CANCEL);
                }
            }
        }

        /// <summary>
        /// 見逃しボタンを有効化させます。
        /// </summary>
        private void enableCancelButton()
        {
            // The delegate sets the cancel request, clears reaction effects, and tells Commentary
            // whether an agari chance or a naki chance was passed.
            GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
            {
                if (this == null)
                {
                    return;
                }
                if (tehai == null)
                {
                    return;
                }

                // リクエストを反映.
                if (this.reactionState != null)
                {
                    this.reactionState.IsCancelRequested = true;
                }

                // 演出を消す.
                DispManager.eraseReactionEffects();

                // When ron was possible, the agari-menu close notice is sent, even if naki were
                // possible too.
                if (this.reactionState != null && this.reactionState.IsRonEnable)
                {
                    // コメント管理に反応キャンセル通知.
                    Commentary.Manager.onAgariMenuClosed();
                }
                else
                {
                    // コメント管理に反応キャンセル通知.
                    Commentary.Manager.onNakiCancel(is_touched);
                }
            };
            GameConsole.requestButton(ActionSelector2D.ButtonID.CANCEL
                , feedbackDelegate);
        }

        /// <summary>
        /// Shown only after reach is requested. Pressing it withdraws the reach request and resets
        /// the reach button.
        /// </summary>
        private void enableReachCancelButton()
        {
            // The old reach cancel button is deactivated before a new one is registered, so only
            // one callback is active at a time.
            GameConsole.deactivateButton(ActionSelector2D.ButtonID.REACH_CANCEL);

            GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
            {
                GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "REACH_CANCEL");
                if (this == null)
                {
                    return;
                }
                if (tehai == null)
                {
                    return;
                }

                // リクエストを反映.
                if (this.actionState != null)
                {
                    this.actionState.IsReachRequested = false;
                }

                // Resetting REACH lets the player press reach again for the same dahai.
                GameConsole.resetButton(ActionSelector2D.ButtonID.REACH);
            };
            GameConsole.requestButton(ActionSelector2D.ButtonID.REACH_CANCEL
                , feedbackDelegate);
        }

        /// <summary>
        /// ポンボタンを有効化させます。
        /// </summary>
        private void enablePonButton()
        {
            GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
            {
                if (this == null)
                {
                    return;
                }
                if (tehai == null)
                {
                    return;
                }

                // Candidates are fetched when the button is pressed, so the count reflects the
                // tiles at that moment.
                var ponSelection = this.tehai.ChkPonEnable(this.actionData.TargetPai);

                // リクエストを反映.
                if (this.reactionState != null)
                {
                    this.reactionState.IsPonRequested = true;
                    // Exactly one candidate sets the pattern here. With more than one, nakiPattern
                    // stays null and OnGUI has the player choose.
                    if (ponSelection.Count == 1)
                    {
                        reactionState.nakiPattern = ponSelection.First();
                    }
                }
            };
            GameConsole.requestButton(ActionSelector2D.ButtonID.PON
                , feedbackDelegate);
            DispManager.reqNakiMarker();
        }

        /// <summary>
        /// チーボタンを有効化させます。
        /// </summary>
        private void enableChiButton()
        {
            GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
            {
                if (this == null)
                {
                    return;
                }
                if (tehai == null)
                {
                    return;
                }

                var chiSelection = this.tehai.ChkChiEnable(this.actionData.TargetPai);

                // リクエストを反映.
                if (this.reactionState != null)
                {
                    this.reactionState.IsChiRequested = true;
                    // Like pon: one candidate is used at once, and more than one is left for OnGUI
                    // to resolve.
                    if (chiSelection.Count == 1)
                    {
                        reactionState.nakiPattern = chiSelection.First();
                    }
                }
            };
            GameConsole.requestButton(ActionSelector2D.ButtonID.CHI
                , feedbackDelegate);
            DispManager.reqNakiMarker();
        }

        /// <summary>
        /// カンボタンを有効化させます。
        /// </summary>
        private void enableKanButton(bool in_is_reaction)
        {
            // true means a minkan reaction to a discard; false means a kan on this seat's own
            // turn, which may be ankan or kakan.
            if (in_is_reaction)
            {
                GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
                {
                    if (this == null)
                    {
                        return;
                    }
                    if (tehai == null)
                    {
                        return;
                    }

                    // リクエストを反映.
                    if (this.reactionState != null)
                    {
                        this.reactionState.IsMinKanRequested = true;
                        // Minkan has a single pattern, so it is set here directly.
                        reactionState.nakiPattern = this.tehai.ChkMinkanEnable(this.actionData.TargetPai);
                    }
                };
                GameConsole.requestButton(ActionSelector2D.ButtonID.MINKAN
                    , feedbackDelegate);
                DispManager.reqNakiMarker();
            }
            else
            {
                GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
                {
                    if (this == null)
                    {
                        return;
                    }
                    if (tehai == null)
                    {
                        return;
                    }

                    // リクエストを反映.
                    var ankan = this.ChkAnkanEnable();
                    var kakan = this.tehai.ChkKakanEnable();
                    if (this.actionState != null)
                    {
                        this.actionState.IsKanRequested = true;
                    }

                    // Only when ankan and kakan together give one candidate is it picked here. For
                    // example, one ankan plus one kakan leaves the pattern null for OnGUI.
                    if (ankan.Count + kakan.Count == 1)
                    {
                        if (ankan.Count == 1)
                        {
                            if (this.actionState != null)
                            {
                                this.actionState.IsAnKanRequested = true;
                                this.actionState.nakiPattern = ankan.First();
                            }
                        }
                        else
                        {
                            if (this.actionState != null)
                            {
                                this.actionState.IsKaKanRequested = true;
                                this.actionState.nakiPattern = kakan.First();
                            }
                            // selectPai is set to the added tile even when actionState is null.
                            this.selectPai = kakan.First().pai[3];
                        }
                    }
                };
                GameConsole.requestButton(ActionSelector2D.ButtonID.ANKAN
                    , feedbackDelegate);
            }
        }

        /// <summary>
        /// ロン・ツモボタンを有効化させます。
        /// </summary>
        private void enableAgariButton(bool in_is_reaction)
        {
            if (in_is_reaction)
            {
                GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
                {
                    if (this == null)
                    {
                        return;
                    }
                    if (tehai == null)
                    {
                        return;
                    }

                    // リクエストを反映.
                    if (this.reactionState != null)
                    {
                        // The flag is assigned rather than only set, so the button can also
                        // withdraw a ron request.
                        this.reactionState.IsRonRequested = flag;
                    }
                };
                GameConsole.reqAgariButton(feedbackDelegate, false);
                DispManager.reqRonMarker(true);
            }
            else
            {
                GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
                {
                    if (this == null)
                    {
                        return;
                    }
                    if (tehai == null)
                    {
                        return;
                    }

                    // リクエストを反映.
                    if (this.actionState != null)
                    {
                        // Like ron, this toggles the tsumo agari request.
                        this.actionState.IsTsumoAgariRequested = flag;
                    }
                };
                GameConsole.reqAgariButton(feedbackDelegate, true);
            }
        }

        /// <summary>
        /// 流し満貫ボタンを有効化させます。
        /// </summary>
        private void enableNagashiManganButton()
        {
            GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
            {
                if (this == null)
                {
                    return;
                }
                if (tehai == null)
                {
                    return;
                }

                // リクエストを反映.
                if (this.reactionState != null)
                {
                    this.reactionState.IsNagashiManganRequested = flag;
                }
            };
            // Nagashi mangan uses the agari button with the same true argument as tsumo agari.
            GameConsole.reqAgariButton(feedbackDelegate, true);
        }

        /// <summary>
        /// リーチボタンを有効化させます。
        /// </summary>
        private void enableReachButton()
        {
            GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
            {
                if (this == null)
                {
                    return;
                }
                if (tehai == null)
                {
                    return;
                }

                // リクエストを反映.
                if (this.actionState != null)
                {
                    this.actionState.IsReachRequested = flag;
                    // Turning reach on also shows the reach cancel button, so the player can go
                    // back before choosing the dahai.
                    if (flag)
                    {
                        this.enableReachCancelButton();
                    }
                }
            };
            GameConsole.requestButton(ActionSelector2D.ButtonID.REACH
                , feedbackDelegate);
        }

        private void enable99Button()
        {
            GameConsole.ButtonFeedbackDelegate feedbackDelegate = (flag, is_touched) =>
            {
                if (this == null)
                {
                    return;
                }
                if (tehai == null)
                {
                    return;
                }

                // リクエストを反映.
                if (this.actionState != null)
                {
                    this.actionState.Is99Requested = flag;
                }
            };
            // Kyuushu has its own console button, and the delegate toggles Is99Requested.
            GameConsole.req99Button(
                feedbackDelegate);
        }

        /// <summary>
        /// プレイヤーの行動状態を表現するクラスです.
        /// </summary>
        private class ActionState
        {
            /// <summary>
            /// Built in OnTsumo for the seat that drew, and cleared when processTsumo ends the
            /// turn. All flags start false and nakiPattern starts null.
            /// </summary>
            public ActionState()
            {
            }

            /// <summary>
            /// 打牌をリクエストするか.
            /// </summary>
            public bool IsDahaiRequested { get; set; }
            /// <summary>
            /// ツモ演出をリクエストするか.
            /// </summary>
            public bool IsTsumoAgariRequested { get; set; }
            /// <summary>
            /// 九種九牌をリクエストするか.
            /// </summary>
            public bool Is99Requested { get; set; }
            /// <summary>
            /// カンをリクエストするか.
            /// </summary>
            public bool IsKanRequested { get; set; }
            /// <summary>
            /// 暗槓リクエストするか.
            /// </summary>
            public bool IsAnKanRequested { get; set; }
            /// <summary>
            /// 加槓リクエストするか.
            /// </summary>
            public bool IsKaKanRequested { get; set; }
            /// <summary>
            /// リーチをリクエストするか.
            /// </summary>
            public bool IsReachRequested { get; set; }

            /// <summary>
            /// アクションリクエスト中かどうか.
            /// </summary>
            public bool IsActionRequested
            {
                get
                {
                    // Reach is left out on purpose, since reach is sent together with a dahai. A
                    // reach request alone does not stop auto tsumogiri or training data from
                    // acting.
                    return this.IsDahaiRequested
                        || this.IsTsumoAgariRequested
                        || this.Is99Requested
                        || this.IsKanRequested
                        || this.IsAnKanRequested
                        || this.IsKaKanRequested;
                }
            }

            /// <summary>
            /// ツモ演出をリクエスト可能かどうか.
            /// </summary>
            public bool IsTsumoAgariEnable { get; set; }
            /// <summary>
            /// 九種九牌リクエストが可能か.
            /// </summary>
            public bool Is99Enable { get; set; }
            /// <summary>
            /// カンをリクエスト可能かどうか.
            /// </summary>
            public bool IsKanEnable { get; set; }
            /// <summary>
            /// リーチをリクエスト可能かどうか.
            /// </summary>
            public bool IsReachEnable { get; set; }

            /// <summary>
            /// 行動をリクエスト可能かどうか.
            /// </summary>
            public bool IsActionEnable
            {
                get
                {
                    // True if any turn option is offered.
                    return this.IsTsumoAgariEnable
                        || this.Is99Enable
                        || this.IsKanEnable
                        || this.IsReachEnable;
                }
            }

            /// <summary>
            /// Null until a candidate is chosen. processTsumo sends ankan or kakan only when it is
            /// set.
            /// </summary>
            public NakiPattern nakiPattern { get; set; }
        }

        /// <summary>
        /// プレイヤーの反応状態を表現するクラスです.
        /// </summary>
        private class ReactionState
        {
            /// <summary>
            /// Created by OnDahai, OnAnKan, OnKaKan and OnRyuKyoku for the seats that may answer.
            /// The process methods drop it when the event ends.
            /// </summary>
            public ReactionState()
            {
            }

            /// <summary>
            /// 見逃しをリクエストするか.
            /// </summary>
            public bool IsCancelRequested { get; set; }
            /// <summary>
            /// ロンをリクエストするか.
            /// </summary>
            public bool IsRonRequested { get; set; }
            /// <summary>
            /// ポンをリクエストするか.
            /// </summary>
            public bool IsPonRequested { get; set; }
            /// <summary>
            /// チーをリクエストするか.
            /// </summary>
            public bool IsChiRequested { get; set; }
            /// <summary>
            /// ミンカンをリクエストするか.
            /// </summary>
            public bool IsMinKanRequested { get; set; }
            /// <summary>
            /// 流し満貫をリクエストするか.
            /// </summary>
            public bool IsNagashiManganRequested { get; set; }

            /// <summary>
            /// 反応リクエスト中かどうか.
            /// </summary>
            public bool IsReactionRequested
            {
                get
                {
                    // Cancel and nagashi mangan both count as answers, so after either one no more
                    // reaction buttons are shown.
                    return this.IsCancelRequested
                        || this.IsRonRequested
                        || this.IsPonRequested
                        || this.IsChiRequested
                        || this.IsMinKanRequested
                        || this.IsNagashiManganRequested;
                }
            }

            /// <summary>
            /// ロンをリクエスト可能かどうか.
            /// </summary>
            public bool IsRonEnable { get; set; }
            /// <summary>
            /// ポンをリクエスト可能かどうか.
            /// </summary>
            public bool IsPonEnable { get; set; }
            /// <summary>
            /// チーをリクエスト可能かどうか.
            /// </summary>
            public bool IsChiEnable { get; set; }
            /// <summary>
            /// ミンカンをリクエスト可能かどうか.
            /// </summary>
            public bool IsMinKanEnable { get; set; }
            /// <summary>
            /// 流し満貫をリクエスト可能かどうか.
            /// </summary>
            public bool IsNagashiManganEnable { get; set; }

            /// <summary>
            /// 反応をリクエスト可能かどうか.
            /// </summary>
            public bool IsReactionEnable
            {
                get
                {
                    // Cancel does not count. A state with no enabled option ends the event at step
                    // 0, whatever was requested.
                    return this.IsRonEnable
                        || this.IsPonEnable
                        || this.IsChiEnable
                        || this.IsMinKanEnable
                        || this.IsNagashiManganEnable;
                }
            }

            /// <summary>
            /// Used by pon, chi and minkan. processDahai waits while pon or chi is requested and
            /// this is still null.
            /// </summary>
            public NakiPattern nakiPattern { get; set; }
        }
    }
}
