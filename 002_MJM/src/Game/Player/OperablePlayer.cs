/*
 * Runs one seat that a person controls. The On* handlers react to game events. For this player's
 * own draw they build an ActionState listing the allowed actions; for another seat's discard, kan
 * or exhaustive draw they build a ReactionState. The polled process* callbacks then turn the
 * request flags in that state into an action sent through PlayerAction, and they return true once
 * nothing is left to do. Button delegates, the tile-pick callback, timer expiry, auto play and
 * recovery data set those request flags, and OnGUI resolves which call pattern to use. Most
 * process* paths move processStep through 0 (decide), 1 (wait for the shanten calculation), 10
 * (send) and 20 (done). When daiuchi_request or daiuchi_exec is set, the handlers step aside and
 * the saved daiuchi* fields are replayed into daiuchi_player.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;
using System.Linq;

using NORLATEC;
using MJM;

namespace Game.Player
{
    /// <summary>
    /// 操作可能なプレイヤー
    /// </summary>
    public class OperablePlayer : PlayerBase
    {
        /// <summary>オートツモ切りまでの時間</summary>
        private float AutoTsumogiriTime = 0.5f;

        /// <summary>
        /// ツモ時のオートツモ切り有効
        /// </summary>
        private bool isAutoActiveForTsumo = false;

        /// <summary>
        /// オートツモ切り状態キャッシュ
        /// </summary>
        private bool isAutoCheck = false;

        /// <summary>
        /// ツモ時間計測
        /// </summary>
        private float awakeTime;

        /// <summary>
        /// マージャンクラスインスタンス
        /// </summary>
        private MahjongAnalyze norlatec = new MahjongAnalyze();

        /// <summary>
        /// 選択中牌(まだ捨ててない牌)
        /// </summary>
        private PaiData selectPai;

        /// <summary>
        /// 行動決定までのプレイヤー持ち時間
        /// </summary>
        private PlayerTime playerTime;

        /// <summary>
        /// ツモ時のアクション状態
        /// </summary>
        private ActionState actionState;

        /// <summary>
        /// 　打牌・他家の副露反応等のプレイヤー操作内部状態
        /// </summary>
        private ReactionState reactionState;

        /// <summary>
        /// 第一ツモ　代打動作時、代打するプレイヤーの風
        /// </summary>
        private NORLATEC.MahjongDefine.Kaze daiuchiKaze;

        /// <summary>
        /// 第一ツモ　代打動作時、代打するプレイヤーに渡す手牌
        /// </summary>
        private MJM.Tehai daiuchiTehai;

        /// <summary>
        ///  第一ツモ　代打動作時、代打するプレイヤーに渡す牌任意の情報
        /// </summary>
        private PaiData daiuchiPai;

        /// <summary>
        /// 第一ツモ　代打動作時、代打するプレイヤーに渡すポン・チ・カン情報
        /// </summary>
        private NakiPattern daiuchiPattern;

        /// <summary>
        /// 第一ツモ　代打動作時、代打するプレイヤーに渡すプレイヤーID
        /// </summary>
        private short daiuchiPlayerID;

        /// <summary>
        /// 第一ツモ　代打動作時、代打するプレイヤーに渡すターゲットプレイヤーID
        /// </summary>
        private short daiuchiTargetID;

        /// <summary>
        ///  第一ツモ　代打動作時、代打するプレイヤーに渡すリーチ許可判定
        /// </summary>
        private bool daiuchiReach;

        /// <summary>
        ///  第一ツモ　代打動作時、代打するプレイヤーに渡すの残り枚数
        /// </summary>
        private int daiuchiRemain;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="playerID"></param>
        /// <param name="baKaze"></param>
        /// <param name="myKaze"></param>
        /// <param name="seat"></param>
        /// <param name="cpu"></param>
        public OperablePlayer(short playerID, NORLATEC.MahjongDefine.Kaze baKaze, NORLATEC.MahjongDefine.Kaze myKaze, int seat, bool cpu)
            : base(playerID, baKaze, myKaze, seat, cpu)
        {
            // Registers onDecidePai as the callback for a tile the user picks from the hand. That
            // callback records selectPai and dahai_idx, which processTsumo, processPon and
            // processChi later send as the discard.
            GameConsole.setOnDecidePaiFunc(onDecidePai);

            // Reads back the allotted thinking time stored for this player ID. OnDahai, OnPon,
            // OnChi and OnMinKan store it again with SavePlayerTime outside recovery, so the
            // remaining time carries over from one turn to the next.
            float playerTimeOld = BribeVex.SpAPI.GetPlayerTime(playerID);
            playerTime = new PlayerTime(playerTimeOld);
            // Expiry of the limit time and running out of allotted time both go to
            // OnLimitTimeEnd_ActionSelect. Depending on the console mode, it picks a default
            // discard, cancels a reaction or settles a pending call choice. Dispose removes these
            // same three subscriptions.
            playerTime.QualifyTimeEnd += QualifyTimeEndEventHandler;
            playerTime.LimitTimeEnd += LimitTimeEndEventHandler;
            playerTime.AllottedTimeEmpty += LimitTimeEndEventHandler;   // 持ち時間が無くてもLimitTimeEndと同様の処理
			daiuchi_player = new DaiuchiPlayer( playerID, baKaze, myKaze, seat, true, playerTime,
				norlatecCalcShantenBeforeDahai,
				norlatecCalcShantenAfterDahai,
				bakyou );
				
			if( BribeVex.SpAPI.IsRecoveryMode() ) {
				// do nothing.
			}else {
	            if( DispManager.IsCpuDaiuchi ) {
	            	daiuchi_exec = daiuchi_player.daiuchi_exec = true;
	            }
            }

        }

        /// <summary>
        /// 他家の鳴きが成立した場合、自分が要求していた鳴きリアクションをリセットする
        /// </summary>
        /// <param name="in_state">リセット対象の状態</param>
        void cancelRequestedNakiReactions(ReactionState in_state)
        {
            // A null state means no reaction is pending, as after a process* method has finished
            // and cleared reactionState.
            if (in_state == null) { return; }

            // Only the request flags are cleared here. The enable flags, nakiPattern and
            // IsCancelRequested keep their values, which is why OnPon and OnMinKan clear the
            // enable flags themselves before calling this.
            in_state.IsPonRequested = false;
            in_state.IsChiRequested = false;
            in_state.IsMinKanRequested = false;
        }

        public override void SetTehai(MJM.Tehai tehai)
        {
            // Only forwards to the base class; the override adds nothing of its own.
            base.SetTehai(tehai);
        }

        #region OnBaseFunc

        /// <summary>
        /// ツモ
        /// </summary>
        /// <param name="tsumoPlayerID"></param>
        /// <param name="pai"></param>
        public override void OnTsumo(short tsumoPlayerID, MJM.PaiData pai, bool ReachEnable, int remain)
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if( kaze == NORLATEC.MahjongDefine.Kaze.Ton && junme == 0 ) {
            	SyncDaiuchiFlag();
            }

			if( daiuchi_exec ) {
				//	自身の回は何もしない。
				return;
			}

            // Base handling runs before anything below, and the enable checks in the predicate
            // read actionData and agariResult afterwards.
            base.OnTsumo(tsumoPlayerID, pai, ReachEnable, remain);

            // Cleared on every draw event so that another seat's draw cannot leave processTsumo
            // blocked. It is set again further down only for this player's own draw.
            WaitDispAction = false;

            // Every draw, whether own or another seat's, is logged with AddInvestigationAction.
            // The other handlers log their own action kinds the same way.
            BribeVex.SpAPI.AddInvestigationAction(tsumoPlayerID, BribeVex.Cmd.ACT_TSUMO, pai);

            // Another seat drew. Only the waiting-tile display is refreshed from the last
            // after-discard calculation, and the auto-agari toggle is turned back on, because
            // nothing can be chosen on another seat's draw.
            if (playerID != tsumoPlayerID)
            {
                DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
                GameConsole.toggleTouchAutoAgariButton(true);
                return;
            }
            // Starts the shanten calculation for the hand including the drawn tile. The predicate
            // below builds actionState only after Wait() reports that this calculation is done.
            norlatecCalcShantenBeforeDahai.Request(bakyou, tehai, PaiData.Null, false);

            // No tile chosen yet. Later, onDecidePai, the auto-discard path, the timer fallback or
            // recovery data fill this in.
            selectPai = PaiData.Null;
            // Saved so that processTsumo can replay this exact draw into daiuchi_player.OnTsumo if
            // a hand-over is asked for during the turn.
            daiuchiPlayerID = tsumoPlayerID;
            daiuchiPai = pai;
            daiuchiReach = ReachEnable;
            daiuchiRemain = remain;
            // Makes processTsumo return false until the predicate has built actionState and the
            // action part below clears this flag again.
            WaitDispAction = true;
            // Registers a condition and an action. The condition returns false while display
            // effects or the shanten calculation are pending. On the pass where it returns true,
            // it has already built actionState, so the action only has to release WaitDispAction.
            predicateListener.Add
                (
                //	条件部
                new Game.Internal.PredicateListener.Data.Predicate
                 (
                  () =>
                  {
                      // Returning false keeps waiting while this seat's display actions before the
                      // draw are still in progress.
                      if (DispManager.checkWaitDispActionsBeforeTsumo(seat))
                      {
                          return false;
                      }
                      if (norlatecCalcShantenBeforeDahai.Wait())
                      {
                          return false;
                      }
                      // Each flag starts from a rule check on the drawn tile or on actionData, and
                      // the tests below then narrow it. Reach also needs the ReachEnable argument
                      // that came with the draw.
                      actionState = new ActionState()
                      {
                          IsTsumoAgariEnable = isTsumoAgariEnable_Fast(pai),
                          Is99Enable = is99Enable(actionData), //-- OnTsumoで実施している時点(リーチ宣言時)で判定できる
                          IsKanEnable = isAnKanEnable(actionData) || isKaKanEnable(actionData),
                          IsReachEnable = isReachEnable_Fast(actionData) && ReachEnable,
                      };
                      //-- 上がりには9種は不要
                      if (actionState.IsTsumoAgariEnable)
                      {
                          actionState.Is99Enable = false;
                      }
                      // Nine-terminals is never offered when Rule.GetPlayers() reports three
                      // players.
                      if (Rule.GetPlayers() == 3)
                      {
                          actionState.Is99Enable = false;
                      }
                      //  最終ツモで"リーチ" "カン" は無効
                      if (remain == 0)
                      {
                          actionState.IsKanEnable = false;
                          actionState.IsReachEnable = false;
                      }
                      //  最終ツモ-1で"リーチ"は無効
                      if (remain < Rule.GetPlayers() && !(GameModeUtil.IsMLeagueRule()))
                      {
                          // With fewer tiles left than players, reach is refused unless
                          // IsMLeagueRule() holds. For example, remain 3 in a four-player game
                          // refuses it, while remain 4 keeps it. With remain 0 it is already off
                          // from the check above.
                          actionState.IsReachEnable = false;
                      }

                      // Auto-discard is allowed on this draw only when no kan is possible and the
                      // tile is not a rinshan tile. processTsumo combines this with the auto-agari
                      // button.
                      isAutoActiveForTsumo = false;
                      if (actionState.IsKanEnable)
                      {
                          // 槓可能な場合はオートツモ切り対象外
                      }
                      else if (pai.rinshan == false)
                      {
                          // 嶺上牌以外のツモ
                          isAutoActiveForTsumo = true;
                      }

                      // Worked example: when not in reach, a random 0.25 gives a 0.75 s wait, and
                      // 0.4 gives 0.9 s, which the clamp keeps at most 0.9. In reach the wait
                      // stays exactly 0.5 s.
                      AutoTsumogiriTime = 0.5f;

                      if (tehai.IsReach == 0)
                      {
                          float rand = Random.Range(0.0f, 0.4f);
                          AutoTsumogiriTime += rand;
                          if (AutoTsumogiriTime > 0.9f)
                          {
                              AutoTsumogiriTime = 0.9f;
                          }
                      }

                      // Start of the auto-discard timer. processTsumo measures the elapsed time
                      // from here with the same realtime clock.
                      awakeTime = Time.realtimeSinceStartup;

                      if (actionState.IsTsumoAgariEnable)
                      {
                          // A winning draw is shown with the level and vibration strength taken
                          // from agariResult. The other branch uses NORMAL and no vibration.
                          ObjDisp.TSUMO_LEVEL level = bakyou.GetTsumoLevel(agariResult);
                          MJM.Device.VibrateUtil.Level effectLevel = MJM.Device.VibrateUtil.GetAgariVibrationLevel(agariResult);
                          DispManager.reqTsumo(seat, pai, level, actionState.IsTsumoAgariEnable, effectLevel);
                      }
                      else
                      {
                          DispManager.reqTsumo(seat, pai, ObjDisp.TSUMO_LEVEL.NORMAL, actionState.IsTsumoAgariEnable, MJM.Device.VibrateUtil.Level.NONE);
                          // Outside recovery, a draw that offers neither kan nor nine-terminals
                          // calls FreeDaiuchDialog. When either option is on offer, that call is
                          // skipped.
                          if (BribeVex.SpAPI.IsRecoveryMode() == false
                              && actionState.IsKanEnable == false
                              && actionState.Is99Enable == false
                              )
                          {
                              DispManager.FreeDaiuchDialog();
                          }
                      }

                      // Returning true ends the waiting, and the action part below runs.
                      return true;

                  }
                 ),
                //	条件が"true"になった後に実行される本体部
                new Game.Internal.PredicateListener.Data.Action
                 (
                  () =>
                  {
                      // Releases processTsumo, which now finds actionState ready.
                      WaitDispAction = false;
                  }
                 )
            );
        }

        /// <summary>
        /// 打牌
        /// </summary>
        /// <param name="dahaiPlayerID"></param>
        /// <param name="dahaiPlayerKaze"></param>
        /// <param name="pai"></param>
        /// <param name="isReach"></param>
        public override void OnDahai(short dahaiPlayerID, NORLATEC.MahjongDefine.Kaze dahaiPlayerKaze, MJM.PaiData pai, bool isReach, int remain)
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            // Starts the JI_DAHAI_DELAY measurement only when the discard is this player's own.
            if (playerID == dahaiPlayerID)
            {
                TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_DELAY);
            }

			//　地和　第一ツモで他家の打牌ハンドラが呼ばれる可能性あり、
			//  ツモハンドラが呼ばれる前に手牌の打牌処理やられると面倒。。
			SyncDaiuchiFlag();
			if( daiuchi_exec ) {
				//	自身が代打実行中の場合は、何もしない。
				if( dahaiPlayerID == playerID ) junme++;
				return;
			}

            base.OnDahai(dahaiPlayerID, dahaiPlayerKaze, pai, isReach, remain);

            //地和以降の処理のため、ここ(↑)に入れる 
            if( dahaiPlayerID == playerID ) {
	            if( daiuchi_player != null ) {
	            	daiuchi_player.junme ++;
	            }
            }
            
            // A reach declaration is logged as ACT_RICHI instead of ACT_DAHAI, with the same tile.
            BribeVex.Cmd action = isReach ? BribeVex.Cmd.ACT_RICHI : BribeVex.Cmd.ACT_DAHAI;
            BribeVex.SpAPI.AddInvestigationAction(dahaiPlayerID, action, pai);

            if (playerID != dahaiPlayerID)
            {
                // All reactions are turned off, so another seat's discard replayed during recovery
                // never shows buttons. Kuikae limits are cleared because no call follows.
                if (BribeVex.SpAPI.IsRecoveryMode())
                {
                    //  復帰中は他席の行動に追従しない
                    reactionState = new ReactionState()
                    {
                        IsRonEnable = false,
                        IsPonEnable = false,
                        IsChiEnable = false,
                        IsMinKanEnable = false,
                    };
                    tehai.KuikaeClear(); // 鳴き不可の牌はここでクリア
                    return;
                }

                // Saved so that processDahai can replay this discard into daiuchi_player.OnDahai
                // if a hand-over happens while the reaction is open.
                daiuchiPlayerID = dahaiPlayerID;
                daiuchiKaze = dahaiPlayerKaze;
                daiuchiPai = pai;
                daiuchiReach = isReach;
                daiuchiRemain = remain;

                bool exceptionalBehavior = false;
                if (exceptionalBehavior)
                {
                    reactionState = new ReactionState()
                    {
                        IsRonEnable = false,
                        IsPonEnable = false,
                        IsChiEnable = false,
                        IsMinKanEnable = false,
                    };
                }
                else
                {
                    // The enable flags come from rule checks on actionData for the discarded tile.
                    // The steps after this only turn flags off or set IsCancelRequested.
                    reactionState = new ReactionState()
                    {
                        IsRonEnable = isRonEnable_Fast(actionData),
                        IsPonEnable = isPonEnable(actionData),
                        IsChiEnable = isChiEnable(actionData),
                        IsMinKanEnable = isMinKanEnable(actionData),
                    };
                    // On the last tile only ron is left. For example, remain 0 with both pon and
                    // ron possible keeps IsRonEnable and drops pon.
                    if (remain == 0)
                    {
                        //  最終牌で"ポン" "チー" "大明槓" の何れも無効
                        reactionState.IsPonEnable = false;
                        reactionState.IsChiEnable = false;
                        reactionState.IsMinKanEnable = false;
                    }
                    // Vibrates only on seat 0 and only when ron is possible, at the strength given
                    // by agariResult.
                    if (seat == 0 && reactionState.IsRonEnable)
                    {
                        MJM.Device.VibrateUtil.Level effectLevel = MJM.Device.VibrateUtil.GetAgariVibrationLevel(agariResult);
                        MJM.Device.VibrateUtil.RequestVibration(effectLevel, 0.0f);
                    }

                    //  オート「和了」中は「鳴き」をしない(和了できなければリアクションをキャンセル)
                    if (actionButton.IsAutoAgari
                        && reactionState.IsReactionEnable
                        )
                    {
                        // With auto-agari on, a possible ron keeps only ron. Without a ron the
                        // reaction is cancelled outright, so processDahai sends the no-reaction
                        // reply without waiting for input.
                        if (reactionState.IsRonEnable)
                        {
                            reactionState.IsPonEnable = false;
                            reactionState.IsChiEnable = false;
                            reactionState.IsMinKanEnable = false;
                        }
                        else
                        {
                            reactionState.IsCancelRequested = true;
                        }
                    }
                }

                // Thinking time starts only if some reaction is still enabled. Ron uses the Agari
                // think kind and calls use Naki.
                if (reactionState.IsReactionEnable)
                {
                    // Turns off the auto-agari touch toggle while a reaction is pending. The
                    // cancel button turns it back on, and so do OnTsumo and OnChi for other seats'
                    // events.
                    GameConsole.toggleTouchAutoAgariButton(false);
                    if (reactionState.IsRonEnable)
                    {
                        playerTime.Awake(PlayerTime.ThinkKind.Agari);
                    }
                    else
                    {
                        if (actionButton.IsAutoAgari && reactionState.IsCancelRequested)
                        {
                            // オート和了が効いていて、オート和了で和了出来ない場合は、
                            // オートで行動中のため「かんがえちゅう」Wait時間は不必要
                        }
                        else
                        {
                            playerTime.Awake(PlayerTime.ThinkKind.Naki);
                        }
                    }
                }
            }
            else
            {
                // Own discard: shows the after-discard analysis, turns off debug operation on the
                // hand and calls SealDaiuchDialog. On the next draw, OnTsumo may call
                // FreeDaiuchDialog.
                DispManager.reqDispActionsOnMyDahaiShanten(norlatecCalcShantenAfterDahai.shanten_work);
                tehai.dbg.DbgOpeEnable = false;
                DispManager.SealDaiuchDialog();
                if (BribeVex.SpAPI.IsRecoveryMode() == false)
                {
                    // Stores playerTime.AllottedTime under playerID after each own discard, except
                    // in recovery.
                    BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
                }
            }
        }

        /// <summary>
        /// 暗槓
        /// </summary>
        /// <param name="ankanPlayerID"></param>
        /// <param name="pai"></param>
        public override void OnAnKan(short ankanPlayerID, PaiData pai, Tehai tehai)
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (this.tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
			//　地和　第一ツモで他家の槓ハンドラが呼ばれる可能性あり
			SyncDaiuchiFlag();
			if( daiuchi_exec ) {
				//	自身が代打実行中の場合は、何もしない。
				return;
			}

            base.OnAnKan(ankanPlayerID, pai, tehai);

            BribeVex.SpAPI.AddInvestigationAction(ankanPlayerID, BribeVex.Cmd.ACT_ANKAN, pai);

            // Against another seat's closed kan only ron is checked. Every other reaction flag
            // stays false, so nothing is offered unless isRonEnableForAnKan_Fast allows it.
            if (playerID != ankanPlayerID)
            {
                reactionState = new ReactionState()
                {
                    IsRonEnable = isRonEnableForAnKan_Fast(actionData),
                };
                // The thinking timer and vibration start only for a possible ron.
                if (reactionState.IsRonEnable)
                {
                    playerTime.Awake(PlayerTime.ThinkKind.Agari);
                    MJM.Device.VibrateUtil.Level effectLevel = MJM.Device.VibrateUtil.GetAgariVibrationLevel(agariResult);
                    MJM.Device.VibrateUtil.RequestVibration(effectLevel, 0.0f);
                }
                // Requests the buttons right away, whether or not ron was enabled.
                updateReqActionSelector();
            }
        }

        /// <summary>
        /// 加槓
        /// </summary>
        /// <param name="kakanPlayerID"></param>
        /// <param name="pai"></param>
        public override void OnKaKan(short kakanPlayerID, PaiData pai, Tehai tehai)
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (this.tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
			SyncDaiuchiFlag();
			if( daiuchi_exec ) {
				//	自身が代打実行中の場合は、何もしない。
				return;
			}

            base.OnKaKan(kakanPlayerID, pai, tehai);

            BribeVex.SpAPI.AddInvestigationAction(kakanPlayerID, BribeVex.Cmd.ACT_KAKAN, pai);

            if (playerID != kakanPlayerID)
            {
                // Another seat's added kan can only be answered with ron, checked by
                // isRonEnableForKaKan_Fast.
                reactionState = new ReactionState()
                {
                    IsRonEnable = isRonEnableForKaKan_Fast(actionData),
                };
                if (reactionState.IsRonEnable)
                {
                    playerTime.Awake(PlayerTime.ThinkKind.Agari);
                    MJM.Device.VibrateUtil.Level effectLevel = MJM.Device.VibrateUtil.GetAgariVibrationLevel(agariResult);
                    MJM.Device.VibrateUtil.RequestVibration(effectLevel, 0.0f);
                }
                updateReqActionSelector();
            }
            else
            {
                // Own added kan: the shanten after the kan is requested now, and processKaKan
                // keeps returning false for this player until that calculation is done.
                norlatecCalcShantenAfterDahai.Request(bakyou, this.tehai, PaiData.Null, false);
            }
        }

        /// <summary>
        /// 流局
        /// </summary>
        public override void OnRyuKyoku()
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
			if( daiuchi_exec ) {
				//	何もしない。
				//	流局をハンドルするのはPlayerManagerの唯一プレイヤーだから。
				return;
			}
			
            base.OnRyuKyoku();

            // Starts from an empty state, so IsReactionEnable is false unless nagashi mangan is
            // granted below.
            reactionState = new ReactionState();

            if (BribeVex.SpAPI.IsTochuRyukyoku())
            {
                //  途中流局時は選択肢不要
            }
            else if(bakyou.isNagashiMangan)
            {
                // Nagashi mangan is the only choice at an exhaustive draw. processRyuKyoku then
                // waits for the button or the timer.
                reactionState.IsNagashiManganEnable = true;
                MJM.Device.VibrateUtil.RequestVibration(MJM.Device.VibrateUtil.Level.MIDDLE, 0.0f);
            }

            if (reactionState.IsReactionEnable)
            {
                playerTime.Awake(PlayerTime.ThinkKind.Agari);
            }
        }

        /// <summary>
        /// ポン
        /// </summary>
        /// <param name="ponPlayerID"></param>
        /// <param name="tagPlayerID"></param>
        /// <param name="pai"></param>
        public override void OnPon(short ponPlayerID, short tagPlayerID, PaiData pai, Tehai tehai)
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (this.tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (daiuchi_exec)
            {
                //	何もしない。
                return;
            }

            base.OnPon(ponPlayerID, tagPlayerID, pai, tehai);

            BribeVex.SpAPI.AddInvestigationAction(ponPlayerID, BribeVex.Cmd.ACT_PON, pai);

            //  他家から捨て牌が無くなる場合もあるのでそれに併せて反応要求はクリアしておく
            //  (他家がオート設定中でそれを処理したプレイヤーがいた際に発生するケースあり)
            if (reactionState != null)
            {
                // Ron and every call on the taken tile no longer apply, so their buttons stop
                // being offered.
                reactionState.IsRonEnable = false;
                reactionState.IsPonEnable = false;
                reactionState.IsChiEnable = false;
                reactionState.IsMinKanEnable = false;
            }

            // This player called, so a discard must follow. The Dahai timer starts, and the
            // shanten for the hand after the call is calculated before processPon lets the discard
            // go.
            if (playerID == ponPlayerID)
            {
                // Clears any earlier pick, so processPon waits for a fresh tile from onDecidePai
                // or the timer fallback.
                selectPai = PaiData.Null;

                playerTime.Awake(PlayerTime.ThinkKind.Dahai);
                norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, PaiData.Null, false);

                // Saved so that processPon can replay this pon into daiuchi_player.OnPon on a
                // hand-over.
                daiuchiPlayerID = ponPlayerID;
                daiuchiTargetID = tagPlayerID;
                daiuchiPai = pai;
                daiuchiTehai = tehai;

                // Marks a one-shot display request. processPon shows the after-call actions once
                // and then clears it.
                DispManager.setRequestOnce();

                //  復帰中は再度ポン成立した際に持ち時間計算しない
                if (BribeVex.SpAPI.IsRecoveryMode() == false)
                {
                    BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
                }
            }
            else
            {
                // Another seat's pon ends any reaction timer this player had running. AS_LOST is
                // logged only if the timer was active.
                if (playerTime.IsActive)
                {
                    playerTime.Sleep();
                    GameConsole.writePlayLog(GameConsole.LogCommand.AS_LOST);
                }
                
                DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
                // Withdraws any call this player had asked for on the same discard, both on the
                // console and in reactionState.
                GameConsole.remoteCancelNaki();
                cancelRequestedNakiReactions(reactionState);
            }
        }

        /// <summary>
        /// チー
        /// </summary>
        /// <param name="chiPlayerID">鳴いたプレイヤー</param>
        /// <param name="tagPlayerID">鳴かれたプレイヤー</param>
        /// <param name="pai">相手が捨てた牌</param>
        /// <param name="pattern">チ－の牌の組み合わせ</param>
        public override void OnChi(short chiPlayerID, short tagPlayerID, PaiData pai, NakiPattern pattern,Tehai tehai)
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (this.tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
			if( daiuchi_exec ) {
				//	何もしない。
				return;
			}

            base.OnChi(chiPlayerID, tagPlayerID, pai, pattern,tehai);

            BribeVex.SpAPI.AddInvestigationAction(chiPlayerID, BribeVex.Cmd.ACT_CHI, pai);

            //  他家から捨て牌が無くなる場合もあるのでそれに併せて反応要求はクリアしておく
            //  (他家がオート設定中でそれを処理したプレイヤーがいた際に発生するケースあり)
            if (reactionState != null)
            {
                reactionState.IsRonEnable = false;
                reactionState.IsPonEnable = false;
                reactionState.IsChiEnable = false;
                reactionState.IsMinKanEnable = false;
            }

            // Same flow as own pon: the Dahai timer starts and the post-call shanten is requested
            // before processChi lets the discard go.
            if (playerID == chiPlayerID)
            {
                selectPai = PaiData.Null;

                playerTime.Awake(PlayerTime.ThinkKind.Dahai);
                norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, PaiData.Null, false);

				// Saved with the chi pattern so that processChi can replay the call into
				// daiuchi_player.OnChi.
				daiuchiPlayerID = chiPlayerID;
                daiuchiTargetID = tagPlayerID;
                daiuchiPai = pai;
                daiuchiPattern = pattern;
                daiuchiTehai = tehai;

                DispManager.setRequestOnce();

                //  復帰中は再度チー成立した際に持ち時間計算しない
                if (BribeVex.SpAPI.IsRecoveryMode() == false)
                {
                    BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
                }
            }
            else
            {
                // For another seat's chi, only the display is refreshed and the auto-agari toggle
                // is turned back on. Unlike pon and open kan, the timer and the requested calls
                // are left as they are here.
                DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
                GameConsole.toggleTouchAutoAgariButton(true);
            }
        }

        /// <summary>
        /// 大明槓
        /// </summary>
        /// <param name="minkanPlayerID">鳴いたプレイヤー</param>
        /// <param name="tagPlayerID">鳴かれたプレイヤー</param>
        /// <param name="pai">相手が捨てた牌</param>
        public override void OnMinKan(short minkanPlayerID, short tagPlayerID, PaiData pai, Tehai tehai)
        {
            //  ********************************************************************
            //  Bakyouクラスのデリゲート管理やPlayerコンポーネントの初期化状態が
            //  安定せず、Update()に処理を集約し直そうとすると、他家プレイヤーが鳴いた
            //  際にはOnTsumo()する前にOnPon()等の処理が行われるケースも出てくるため
            //  OnTsumo内で部屋情報 / 手牌情報のコピー処理(SetBakyou / SetTehai)を
            //  個別のOn〇〇で実施される現状の処理はコミットしていること
            //  ********************************************************************
            if (bakyou == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
            if (this.tehai == null)
            {
                return; //  Init中はデリゲート処理対象外
            }
			if( daiuchi_exec ) {
				//	何もしない。
				return;
			}

            base.OnMinKan(minkanPlayerID, tagPlayerID, pai, tehai);

            BribeVex.SpAPI.AddInvestigationAction(minkanPlayerID, BribeVex.Cmd.ACT_KAN, pai);

            //  他家から捨て牌が無くなる場合もあるのでそれに併せて反応要求はクリアしておく
            //  (他家がオート設定中でそれを処理したプレイヤーがいた際に発生するケースあり)
            if (reactionState != null)
            {
                reactionState.IsRonEnable = false;
                reactionState.IsPonEnable = false;
                reactionState.IsChiEnable = false;
                reactionState.IsMinKanEnable = false;
            }

            if (playerID == minkanPlayerID)
            {
                //  復帰中に槓成立を受けた場合は持ち時間開始しない
                if (BribeVex.SpAPI.IsRecoveryMode() == false)
                {
                    //  大明槓成立により次に1枚ツモが発生し操作が必要になる場合に備えて持ち時間の再計算だけ実施しておく
                    BribeVex.SpAPI.SavePlayerTime(playerID, playerTime.AllottedTime);
                }
            }
            else
            {
                // Another seat's open kan is handled like another seat's pon: the timer sleeps,
                // the console call is cancelled and the requested calls are cleared.
                if (playerTime.IsActive)
                {
                    playerTime.Sleep();
                    GameConsole.writePlayLog(GameConsole.LogCommand.AS_LOST);
                }
                
                DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);
                GameConsole.remoteCancelNaki();
                cancelRequestedNakiReactions(reactionState);
            }
        }
        #endregion

        #region DeligateProcFunc
        /// <summary>
        /// ツモ時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processTsumo(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (tehai == null) { return true; }
            if (daiuchi_exec) { return true; }
            if (actionData.SourcePlayerID != playerID) { return true; }
            // Waits while the OnTsumo predicate has not yet built actionState.
            if (WaitDispAction) { return false;}
            // Also waits while the god-hand sequence is running.
            if (DispManager.isGodHandSequence())
            {
                return false;
            }
            // One-time setup for each draw, guarded by processInit: start the timer, request the
            // buttons and, in recovery, load the next command to replay.
            if (processInit == false)
            {
                tehai.dbg.DbgOpeEnable = true;
                // Uses the Agari think kind when a winning draw or nine-terminals is possible,
                // otherwise Dahai. A timer that is already running is left as it is.
                if (playerTime.IsActive == false)
                {
                    bool extendFlg = actionState.IsTsumoAgariEnable
                                    || actionState.Is99Enable;
                    playerTime.Awake(extendFlg ? PlayerTime.ThinkKind.Agari : PlayerTime.ThinkKind.Dahai);
                }

                //-- ClickEventを確実に拾うために、ツモ時間よりも先に実施 
                GameConsole.toggleTouchAutoAgariButton(false);
                isAutoCheck = actionButton.IsAutoAgari;
                if (isAutoActiveForTsumo && actionButton.IsAutoAgari)
                {
                    //--オートツモ切りで、オートリーチ操作した場合に(自動操作で)リーチ扱いとしない
                    actionState.IsReachEnable = false;
                }
                // Requests buttons for the enabled options. With auto-agari on, this may also set
                // IsTsumoAgariRequested directly.
                updateReqActionSelector();

				// In recovery, the next command comes from saved data instead of waiting for the
				// user.
				if( BribeVex.SpAPI.IsRecoveryMode() ) {
					CalcRecoveryNextCommand();
				}
                processInit = true;

            }
            // Checks that every enabled option has an active button; the check does nothing during
            // recovery.
            debugCheckActionButtonState_OnProcessTsumo();

            bool isFinish = false;
            bool isAutoTsumogiri = false;


            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                //  復帰中はダミーの捨て牌命令だけ送ってから終了する
                //
            }
            else
            {
                // Auto-discard fires once the elapsed time reaches AutoTsumogiriTime with no win,
                // no kan and nothing requested. For example, in reach with a 0.5 s wait, the last
                // tile goes 0.6 s after the draw. A hand not in reach is discarded only if
                // auto-agari is on and this draw allowed auto-discard.
                float nowTime = Time.realtimeSinceStartup;
                float shinkoJikan = nowTime - awakeTime;

                //  手代わり / 和了 / 槓 / いずれもなく待ち時間を過ぎている
                if (shinkoJikan >= AutoTsumogiriTime &&
                    actionState.IsTsumoAgariEnable == false &&
                    actionState.IsKanEnable == false &&
                    actionState.IsActionRequested == false)
                {
                    if (tehai.IsReach != 0 ||
                        (isAutoActiveForTsumo && actionButton.IsAutoAgari))
                    {
                        isAutoTsumogiri = true;
                        actionState.IsDahaiRequested = true;
                        // The drawn tile is taken as the last slot of the hand, index Count - 1.
                        selectPai = tehai[tehai.Count - 1];
                        dahai_idx = tehai.Count - 1;
                    }
                }
            }

            // Each call runs exactly one case, so the path from deciding to sending spans several
            // polls.
            switch (processStep)
            {
                case 0:
                    // A discard first starts the after-discard shanten calculation (step 1),
                    // because the help list sent at step 10 is built from its result.
                    if (actionState.IsDahaiRequested)
                    {
                        // Reach is sent only if it was requested and isAcceptReach_Fast accepts
                        // the chosen tile.
                        bool IsReachRequested = actionState.IsReachRequested && isAcceptReach_Fast(selectPai);
                        // An automatic discard is logged as AUTO_SUTE and also pushed to the
                        // console display.
                        if (isAutoTsumogiri)
                        {
                            GameConsole.writePlayLog(GameConsole.LogCommand.AUTO_SUTE, selectPai);
                            GameConsole.remoteDiscardTehai2D(dahai_idx, selectPai);
                        }

                        TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
                        norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, IsReachRequested);
                        processStep = 1;

                    }
                    else if (actionState.IsTsumoAgariRequested)
                    {
                        // A winning draw, nine-terminals and added kan need no calculation and go
                        // straight to sending.
                        processStep = 10;
                    }
                    else if (actionState.Is99Requested)
                    {
                        processStep = 10;
                    }
                    else if (actionState.IsAnKanRequested && actionState.nakiPattern != null)
                    {
                        //  カン成立後の向聴数はカンの実施と同時に手牌情報に加算されるため /
                        //  既に加算している分の向聴数を加算しないよう / 暗刻分加味した手牌情報で
                        //  向聴数を求める
                        Tehai tmpTehai = new Tehai(tehai);
                        // The closed kan is applied to copies of the hand and the room state
                        // (marked isNaki), so the real tehai and bakyou stay unchanged until the
                        // kan is confirmed.
                        tmpTehai.Ankan(kaze, actionState.nakiPattern);
                        Bakyou tmpBakyou = new Bakyou(bakyou);
                        tmpBakyou.isNaki = true;
                        norlatecCalcShantenAfterDahai.Request(tmpBakyou, tmpTehai, PaiData.Null, false);
                        processStep = 1;
                    }
                    else if (actionState.IsKaKanRequested && actionState.nakiPattern != null)
                    {
                        processStep = 10;
                    }
                    break;
                case 1:
                    // Step 1 repeats until Wait() reports false. In recovery it then finishes
                    // without sending, since step 10 is skipped.
                    if (norlatecCalcShantenAfterDahai.Wait() == false)
                    {
                        TimeMeasurement.End(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN);
                        processStep = 10;

                        if (BribeVex.SpAPI.IsRecoveryMode())
                        {
                            //  復帰中はダミーの捨て牌命令だけ送ってから終了する
                            processStep = 20;
                            isFinish = true;
                        }
                    }
                    break;
                case 10:
                    if (actionState.IsDahaiRequested)
                    {
                        // Sends the chosen tile, the reach flag, the hand index, the help list
                        // from the after-discard calculation and the remaining time.
                        List<int> DahaiHelpList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
                        bool IsReachRequested = actionState.IsReachRequested && isAcceptReach_Fast(selectPai);
                        PlayerAction.SendActionSutehai(playerID, selectPai, IsReachRequested, dahai_idx, DahaiHelpList, playerTime.RemainTime);
                        TimeMeasurement.Begin(TimeMeasurement.PeriodID.JI_DAHAI_WAIT_RECV);
                    }
                    else if (actionState.IsTsumoAgariRequested)
                    {
                        // A winning draw is logged and sent with help data from agariResult. The
                        // tile sent is actionData.TargetPai.
                        BribeVex.SpAPI.AddInvestigationAction(playerID, BribeVex.Cmd.ACT_TSUMOAGARI, actionData.TargetPai);
                        List<int> godHandHelpList = norlatec.NorlatecGsGetAgariHelpData(agariResult);

                        PlayerAction.SendActionTsumoAgari(playerID, actionData.TargetPai, godHandHelpList);
                    }
                    else if (actionState.Is99Requested)
                    {
                        PlayerAction.SendAction99(playerID);
                    }
                    else if (actionState.IsAnKanRequested && actionState.nakiPattern != null)
                    {
                        List<int> DahaiHelpList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
                        PlayerAction.SendActionAnKan(playerID, actionState.nakiPattern, DahaiHelpList);
                    }
                    else if (actionState.IsKaKanRequested && actionState.nakiPattern != null)
                    {
                        // Added kan sends selectPai, which was set from the chosen kan pattern
                        // when the kan was picked.
                        PlayerAction.SendActionKaKan(playerID, selectPai, actionState.nakiPattern);
                    }
                    // Step 10 always finishes, even if none of its branches matched.
                    processStep = 20;
                    isFinish = true;
                    break;
                case 20:
                    isFinish = true;
                    break;
            }

            // In recovery, finishing returns at once, without touching the timer or actionState.
            if (BribeVex.SpAPI.IsRecoveryMode()
                && isFinish)
            {
                return true;
            }

            // A hand-over request is honoured only at step 0, before anything is sent. In
            // naki-select mode the pending choice is settled first by the time-out handler, and
            // the hand-over waits for a later poll.
            if (processStep == 0
                && daiuchi_request
                )
            {
                if (GameConsole.getSelectionMode() == GameConsole.SelectionMode.NAKI_SELECT)
                {
                    OnLimitTimeEnd_ActionSelect();
                }
                else
                {
                    actionState = null;
                    daiuchi_exec = daiuchi_player.daiuchi_exec = true;
                    daiuchi_request = false;
                    daiuchi_player.teban_daiuchi = true;
                    daiuchi_player.OnTsumo(daiuchiPlayerID, daiuchiPai, daiuchiReach, daiuchiRemain);
                    return true;
                }
            }

            // The timer stops once a final choice is made. A bare IsKanRequested with no closed or
            // added kan pattern chosen keeps it running while the pattern is still being picked.
            if (playerTime.IsActive)
            {
                if (actionState.IsActionRequested
                    && (!actionState.IsKanRequested
                        || (actionState.nakiPattern != null
                            && (actionState.IsAnKanRequested || actionState.IsKaKanRequested))))
                {
                    playerTime.Sleep();
                }
            }

            // Finished: actionState is cleared, so OnGUI and the button logic see no pending draw.
            if (isFinish)
            {
                actionState = null;
                if (playerTime.IsActive)
                {
                    playerTime.Sleep();
                }
                return true;
            }

            // Not finished yet: the timer advances, and its expiry events can still force a
            // default choice.
            playerTime.Update();
            return false;
        }

        /// <summary>
        /// rinit / 復帰フロー後の初回ツモにて根拠なくリーチされるケースがあるため
        /// 復帰コマンドデータから次に送信すべきコマンドを計算する
        /// </summary>
        private void CalcRecoveryNextCommand()
        {
            //  rinit / 復帰データから計算された次に送信するべきコマンド情報を取得
            int[] nextCommandData = BribeVex.SpAPI.GetBeforeDahaiCmd();
            // Null means no command was computed, so the normal flow stays in effect.
            if (nextCommandData == null)
            {
                return;
            }
            // The command code is read at offset OFS_CMD. The other fields used below sit at
            // OFS_INDEX and OFS_NAKI.
            BribeVex.Cmd nextCommand = (BribeVex.Cmd)nextCommandData[BribeVex.GSEmu.OFS_CMD];
            switch (nextCommand)
            {
                case BribeVex.Cmd.ACT_RICHI:      // fall through.
                case BribeVex.Cmd.ACT_DAHAI:
                    {
                        int tehaiIdx = nextCommandData[BribeVex.GSEmu.OFS_INDEX];
                        // A hand index outside 0..Count-1 leaves the request flags unset. For
                        // example, index 14 with 14 tiles is rejected.
                        if (tehaiIdx < 0 || tehai.Count <= tehaiIdx)
                        {
                            //  不正データ
                            processStep = 0;
                            return;
                        }
                        // Discard and reach both ask for a discard of the indexed tile, and reach
                        // also sets IsReachRequested. Step 0 then runs the normal discard path,
                        // including the shanten calculation.
                        actionState.IsDahaiRequested = true;
                        if (nextCommand == BribeVex.Cmd.ACT_RICHI)
                        {
                            actionState.IsReachRequested = true;
                        }
                        selectPai = tehai[tehaiIdx];
                        dahai_idx = tehaiIdx;
                        processStep = 0;
                    }
                    break;
                // Closed kan rebuilds the pattern from the saved tile codes and goes through step
                // 0, so the after-kan shanten is calculated before sending.
                case BribeVex.Cmd.ACT_ANKAN:
                    {
                        actionState.nakiPattern = new NakiPattern();
                        SetNakiPattern(actionState.nakiPattern, nextCommandData);
                        actionState.IsAnKanRequested = true;
                        processStep = 0;
                    }
                    break;
                // These commands set their request flags and jump to step 20, so processTsumo
                // finishes on the next pass without sending anything.
                case BribeVex.Cmd.ACT_KAKAN:
                    {
                        actionState.nakiPattern = new NakiPattern();
                        SetNakiPattern(actionState.nakiPattern, nextCommandData);
                        actionState.IsAnKanRequested = true;
                        processStep = 20;
                    }
                    break;
                case BribeVex.Cmd.ACT_99HAI:
                    {
                        actionState.Is99Requested = true;
                        processStep = 20;
                    }
                    break;
                case BribeVex.Cmd.ACT_TSUMOAGARI:
                    {
                        actionState.IsTsumoAgariRequested = true;
                        processStep = 20;
                    }
                    break;
                default:
                    //  何もしない
                    break;
            }
        }

        /// <summary>
        /// rinit / 復帰データから計算された次に送信するべきコマンドからNakiPattern作成する
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="data"></param>
        private void SetNakiPattern(NakiPattern pattern, int[] data)
        {
            {
                int tmp;
                // Decodes four tile codes starting at OFS_NAKI. The low six bits (mask 0x3F)
                // become paiNum, bit 0x80 sets aka, and rinshan is always cleared. For example,
                // code 0x85 gives paiNum 5 with aka true. pattern.pai must hold at least four
                // entries.
                for (int i = 0; i < 4; i++)
                {
                    tmp = data[BribeVex.GSEmu.OFS_NAKI + i];
                    pattern.pai[i].paiNum = (PaiNum)(tmp & 0x3F);
                    pattern.pai[i].aka = (((tmp & 0x80) == 0x80) ? true : false);
                    pattern.pai[i].rinshan = false;
                }
            }
        }

        /// <summary>
        /// 復帰完了時の処理
        /// </summary>
        public override void recoveryFinish()
        {
            base.recoveryFinish();
        }

        /// <summary>
        /// 打牌時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processDahai(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (tehai == null) { return true; }
            if (daiuchi_exec) { return true; }
            if (playerID == actionData.SourcePlayerID) { return true; }
            // Waits while the display actions after that seat's discard are running. seats maps
            // the source player ID to a seat.
            if (DispManager.checkWaitDispActionsAfterDahai(seats[actionData.SourcePlayerID]))
            {
                return false;
            }

            bool isFinish = false;

            switch (processStep)
            {
                case 0:
                    // No reaction is possible, so this finishes at once without sending anything.
                    if (reactionState.IsReactionEnable == false)
                    {
                        isFinish = true;
                        processStep = 20;

                    }
                    else if (reactionState.IsCancelRequested)
                    {
                        // Cancel, ron, and pon or chi with a chosen pattern go to sending. Pon or
                        // chi without a pattern falls through to the final branch and keeps
                        // waiting.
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
                        //  カン成立後の向聴数はカンの実施と同時に手牌情報に加算されるため /
                        //  既に加算している分の向聴数を加算しないよう / 明槓分加味した手牌情報で
                        //  向聴数を求める
                        Tehai tmpTehai = new Tehai(tehai);
                        // The open kan is formed on a copy of the hand from the called tile and
                        // its matching tiles, so the calculation sees the hand after the kan while
                        // the real hand stays unchanged.
                        PaiData[] pais = tmpTehai.GetMinkanPai(actionData.TargetPai.paiNum);
                        tmpTehai.Minkan(kaze, actionData.TargetPai, pais, true);
                        norlatecCalcShantenAfterDahai.Request(bakyou, tmpTehai, PaiData.Null, false);
                        processStep = 1;
                    }
                    else
                    {
                        if (daiuchi_request)
                        {
                            // リアクションはいつ代打ちイベントが発生するか不明
                            // 行動を起こしたプレイヤに対して先に鳴き発生させない為の対処
                            // (他家より中途半端に早く鳴き処理されると送信タイミングの問題発生する
                            // ※一人で何もしなくても制限時間過ぎたら次ツモに行くので外から強制停止処理が始まらない)
							if( GameConsole.getSelectionMode() == GameConsole.SelectionMode.NAKI_SELECT ) {
								OnLimitTimeEnd_ActionSelect();
								break;
							}

                            reactionState = null;
                            daiuchi_exec = daiuchi_player.daiuchi_exec = true;
                            daiuchi_request = false;
                            daiuchi_player.teban_daiuchi = true;
                            daiuchi_player.OnDahai(daiuchiPlayerID, daiuchiKaze, daiuchiPai, daiuchiReach, daiuchiRemain);
                            GameConsole.clearActionSelectorWithPushAnimation();
                            DispManager.eraseMarker();
                            processStep = 20;
                            isFinish = true;
                            break;
                        }
                        // With the no-calls setting on, a pending reaction without ron is
                        // cancelled automatically. The next poll sends the no-reaction reply.
                        if (reactionState.IsReactionEnable
                            && actionButton.IsNakiNashi
                            && reactionState.IsRonEnable == false
                            )
                        {
                            reactionState.IsCancelRequested = true;
                        }
                    }
                    break;
                case 1:
                    if (norlatecCalcShantenAfterDahai.Wait() == false)
                    {
                        processStep = 10;
                    }
                    break;
                case 10:
                    if (reactionState.IsCancelRequested)
                    {
                        // A cancel is sent as an explicit no-reaction reply to the discarding
                        // player.
                        PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
                    }
                    else if (reactionState.IsRonRequested)
                    {
                        BribeVex.SpAPI.AddInvestigationAction(playerID, BribeVex.Cmd.ACT_RON, actionData.TargetPai);
                        List<int> godHandHelpList = norlatec.NorlatecGsGetAgariHelpData(agariResult);

                        PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, godHandHelpList);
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
                        // Open kan also sends the help list from the after-kan calculation started
                        // at step 0.
                        List<int> DahaiHelpList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
                        PlayerAction.SendReactionMinKan(playerID, actionData.TargetPlayerID, actionData.TargetPai, reactionState.nakiPattern, DahaiHelpList);
                    }
                    processStep = 20;
                    isFinish = true;
                    break;
                case 20:
                    isFinish = true;
                    break;
            }

            if (isFinish)
            {
                // reactionState is cleared so OnGUI and the buttons stop offering calls. The
                // waiting-tile display is refreshed from the latest calculation.
                reactionState = null;
                if (playerTime.IsActive)
                {
                    playerTime.Sleep();
                }

                DispManager.reqUpdateMachihaiDisp(norlatecCalcShantenAfterDahai.shanten_work);

                return true;
            }
            else
            {
                // Requests the buttons again on every pending poll, so flags changed since the
                // last pass are reflected.
                updateReqActionSelector();
            }

            playerTime.Update();
            return false;
        }

        /// <summary>
        /// 暗槓時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processAnKan(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (tehai == null) { return true; }
            if (daiuchi_exec) { return true; }
            // The player who made the closed kan has nothing to answer.
            if (playerID == actionData.SourcePlayerID) { return true; }
            //復帰時は他者リーチ状態に影響を受けず処理しない▼
            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                return true;
            }
            // Decided in a single pass. It finishes if no reaction was possible or once a cancel
            // or ron has been sent; otherwise it keeps waiting for the ron button or the timer.
            bool isFinish = true;
            if (reactionState.IsReactionEnable == false)
            {
            }
            else if (reactionState.IsCancelRequested)
            {
                PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
            }
            else if (reactionState.IsRonRequested)
            {
                List<int> godHandHelpList = norlatec.NorlatecGsGetAgariHelpData(agariResult);

                PlayerAction.SendReactionRon(playerID, actionData.TargetPlayerID, godHandHelpList);
            }
            else
            {
                isFinish = false;
            }
            if (reactionState == null
                || reactionState.IsReactionEnable == false
                || isFinish
                )
            {
                reactionState = null;
                if (playerTime.IsActive)
                {
                    playerTime.Sleep();
                }

                return true;
            }
            else
            {
                updateReqActionSelector();
            }

            playerTime.Update();
            return false;
        }

        /// <summary>
        /// 加槓時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processKaKan(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (tehai == null) { return true; }
            if (daiuchi_exec) { return true; }
            // For this player's own added kan, the only wait is for the after-kan shanten
            // calculation requested in OnKaKan.
            if (playerID == actionData.SourcePlayerID)
            {
                if (norlatecCalcShantenAfterDahai.Wait())
                {
                    return false;
                }
                return true;
            }
            //復帰時は他者リーチ状態に影響を受けず処理しない▼
            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                return true;
            }

            // Same single-pass decision as processAnKan: only ron or cancel can be sent against an
            // added kan.
            bool isFinish = true;

            if (reactionState.IsReactionEnable == false)
            {
            }
            else if (reactionState.IsCancelRequested)
            {
                PlayerAction.SendReactionNone(playerID, actionData.TargetPlayerID);
            }
            else if (reactionState.IsRonRequested)
            {
                List<int> godHandHelpList
                    = norlatec.NorlatecGsGetAgariHelpData(agariResult);

                PlayerAction.SendReactionRon
                    (playerID
                        , actionData.TargetPlayerID
                        , godHandHelpList);
            }
            else
            {
                //--まだ応答が決まっていないので処理を継続する
                isFinish = false;
            }

            if (reactionState == null
                || reactionState.IsReactionEnable == false
                || isFinish
                )
            {
                reactionState = null;
                if (playerTime.IsActive)
                {
                    playerTime.Sleep();
                }

                return true;
            }
            else
            {
                updateReqActionSelector();
            }

            playerTime.Update();
            return false;
        }

        /// <summary>
        /// 流局時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processRyuKyoku(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (daiuchi_exec) { return true; }
            //復帰時は他者リーチ状態に影響を受けず処理しない▼
            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                return true;
            }

            bool isFinish = false;

            switch (processStep)
            {
                case 0:
                    // With no nagashi mangan offered, the reaction set is empty and this finishes
                    // on the first pass.
                    if (reactionState.IsReactionEnable == false)
                    {
                        isFinish = true;
                        processStep = 20;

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
                        // Both replies name this player as the target, because an exhaustive draw
                        // has no discarding seat.
                        PlayerAction.SendReactionNone(playerID, playerID);
                    }
                    else if (reactionState.IsNagashiManganRequested)
                    {
                        // Nagashi mangan is claimed with this player's discards from
                        // bakyou.my_sutehai.
                        PlayerAction.SendReactionNagashiMangan(playerID, playerID, bakyou.my_sutehai);
                    }

                    processStep = 20;
                    isFinish = true;
                    break;
                case 20:
                    isFinish = true;
                    break;
            }

            if (isFinish)
            {
                reactionState = null;

                if (playerTime.IsActive)
                {
                    playerTime.Sleep();
                }

                return true;
            }
            else
            {
                updateReqActionSelector();
            }

            if (daiuchi_request)
            {
                reactionState = null;
            	daiuchi_exec = daiuchi_player.daiuchi_exec = true;
            	daiuchi_request = false;
            	daiuchi_player.teban_daiuchi = true;
                daiuchi_player.OnRyuKyoku();
                return true;
            }

            playerTime.Update();
            return false;
        }
        /// <summary>
        /// ポン時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processPon(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (tehai == null) { return true; }
            if (daiuchi_exec) { return true; }
            // Only the player who called has work to do, which is choosing the discard after the
            // call.
            if (playerID != actionData.SourcePlayerID) { return true; }
            // Waits for the calculation OnPon started on the hand after the call.
            if (norlatecCalcShantenBeforeDahai.Wait())
            {
                return false;
            }
            // Once a tile is picked, the after-discard calculation is requested a single time.
            // CheckRequest stops it from being requested again on later polls.
            if (!selectPai.Equals(PaiData.Null) && !norlatecCalcShantenAfterDahai.CheckRequest())
            {
                norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, false);
            }

            if (norlatecCalcShantenAfterDahai.Wait())
            {
                return false;
            }

            // Shows the after-call actions a single time, using the flag that OnPon set with
            // setRequestOnce.
            if (DispManager.checkRequestOnce())
            {
                DispManager.reqDispActionsAfterOnPonChi(seat);
                DispManager.clearRequestOnce();
            }

            //  復帰中はポン成立したプレイヤー行動を停止しない
            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                return true;
            }

            if (daiuchi_request)
            {
                daiuchi_exec = daiuchi_player.daiuchi_exec = true;
                daiuchi_request = false;
                daiuchi_player.teban_daiuchi = true;
                daiuchi_player.OnPon(daiuchiPlayerID, daiuchiTargetID, daiuchiPai, daiuchiTehai);
                return true;
            }

            // The picked tile is sent as a normal discard without reach, and the timer stops.
            if (!selectPai.Equals(PaiData.Null))
            {
                List<int> DahaiHelpList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
                PlayerAction.SendActionSutehai(playerID, selectPai, false, dahai_idx, DahaiHelpList, playerTime.RemainTime);
                playerTime.Sleep();
                return true;
            }

            playerTime.Update();
            return false;
        }

        /// <summary>
        /// チー時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processChi(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (tehai == null) { return true; }
            if (daiuchi_exec) { return true; }
            // Same flow as processPon, except that a hand-over replays the saved chi, including
            // its pattern.
            if (playerID != actionData.SourcePlayerID) { return true; }
            if (norlatecCalcShantenBeforeDahai.Wait())
            {
                return false;
            }
            if (!selectPai.Equals(PaiData.Null) && !norlatecCalcShantenAfterDahai.CheckRequest())
            {
                norlatecCalcShantenAfterDahai.Request(bakyou, tehai, selectPai, false);
            }

            if (norlatecCalcShantenAfterDahai.Wait())
            {
                return false;
            }

            if (DispManager.checkRequestOnce())
            {
                DispManager.reqDispActionsAfterOnPonChi(seat);
                DispManager.clearRequestOnce();
            }

            //  復帰中はチー成立したプレイヤー行動を停止しない
            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                return true;
            }

            if (daiuchi_request)
            {
                daiuchi_exec = daiuchi_player.daiuchi_exec = true;
                daiuchi_request = false;
                daiuchi_player.teban_daiuchi = true;
                daiuchi_player.OnChi(daiuchiPlayerID, daiuchiTargetID, daiuchiPai, daiuchiPattern, daiuchiTehai);
                return true;
            }

            if (!selectPai.Equals(PaiData.Null))
            {
                List<int> DahaiHelpList = norlatec.NorlatecGsGetDahaiHelpData_Fast(bakyou, norlatecCalcShantenAfterDahai.shanten_work);
                PlayerAction.SendActionSutehai(playerID, selectPai, false, dahai_idx, DahaiHelpList, playerTime.RemainTime);
                playerTime.Sleep();
                return true;
            }

            playerTime.Update();
            return false;
        }

        /// <summary>
        /// 大明槓時のアプリ中心コールバック
        /// </summary>
        /// <param name="actionData"></param>
        protected override bool processMinKan(PlayerActionData actionData)
        {
            if (bakyou == null) { return true; }
            if (tehai == null) { return true; }
            if (daiuchi_exec) { return true; }
            // Nothing is sent after an open kan; every path returns true, so an open kan never
            // holds this player's processing.
            if (playerID != actionData.SourcePlayerID) { return true; }
            //復帰中に完了しない▼
            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                return true;
            }

            return true;
        }
        #endregion

        #region UI Logic
        /// <summary>
        /// ユーザが選択した牌
        /// </summary>
        /// <param name="index"></param>
        /// <param name="pai"></param>
        private void onDecidePai(int index, PaiData pai)
        {
            if( this == null ) return;
            if( tehai == null ) return;
            // Accepts the pick only if index is inside the hand and the tile there has the same
            // paiNum. Otherwise ArgumentOutOfRangeException is thrown, for example for index 13
            // with 13 tiles or a tile that does not match.
            if (0 <= index && index < tehai.Count)
            {
                if (tehai[index].paiNum == pai.paiNum)
                {
                    selectPai = pai;
                    // actionState may be null outside this player's draw, such as after a pon. The
                    // pick is still recorded in selectPai and dahai_idx for processPon and
                    // processChi.
                    if (actionState != null)
                    {
                        actionState.IsDahaiRequested = true;
                    }
                    tehai.KuikaeClear(); // 選択した際に同牌鳴き制限クリアしておく
                    dahai_idx = index;
                    return;
                }
            }
            throw new System.ArgumentOutOfRangeException();
        }
        #endregion

        #region QualifyTimeEndEventHandler
        private void QualifyTimeEndEventHandler(object sender)
        {
            // 現状では特に対処なし
        }
        #endregion

        #region LimitTimeEndEventHandler
        private void LimitTimeEndEventHandler(object sender)
        {
            // Limit expiry and running out of allotted time both end up here.
            OnLimitTimeEnd_ActionSelect();
        }
        #endregion

        #region Heap Memory Freeding func
        /// <summary>
        /// ゲーム終了時に持ち時間イベントを破棄する
        /// </summary>
        public override void Dispose()
        {
            // Stops a running timer and then removes exactly the three handlers added in the
            // constructor.
            base.Dispose();
            if (playerTime.IsActive)
            {
                playerTime.Sleep();
            }
            playerTime.QualifyTimeEnd -= QualifyTimeEndEventHandler;
            playerTime.LimitTimeEnd -= LimitTimeEndEventHandler;
            playerTime.AllottedTimeEmpty -= LimitTimeEndEventHandler;   // 持ち時間が無くてもLimitTimeEndと同様の処理
        }
        #endregion

        #region Player状態/麻雀情報表示OnGUIデバッグ用
        private void DebugDispPlayerInfo()
        {
            // Drawn only for seat 0, and only once both the hand and the room state exist.
            if (seat != 0)
            {
                return;
            }

            if (tehai == null)
            {
                return;
            }

            if (bakyou == null)
            {
                return;
            }

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("面前か？:");
            if (tehai.IsMenzen)
            {
                strBuilder.Append("Yes\n");
            }
            else
            {
                strBuilder.Append("No\n");
            }

            // When the hand holds the drawn tile, the before-discard calculation applies;
            // otherwise the after-discard one does. A null result prints question marks for
            // shanten and furiten.
            ShantenWork work = null;
            if (tehai.IsTumoPaiContain())
            {
                work = norlatecCalcShantenBeforeDahai.shanten_work;
            }
            else
            {
                work = norlatecCalcShantenAfterDahai.shanten_work;
            }

            if (work == null)
            {
                strBuilder.Append("向聴数:?\n");
                strBuilder.Append("フリテンか？:?\n");
            }
            else
            {
                strBuilder.Append("向聴数:");
                strBuilder.Append(work.shanten.ToString());
                strBuilder.Append("\n");

                strBuilder.Append("フリテンか？:");
                if (work.isFuriten(bakyou))
                {
                    strBuilder.Append("Yes\n");
                }
                else
                {
                    strBuilder.Append("No\n");
                }
            }

            strBuilder.Append("リーチ状態:");
            if (bakyou.isWReach)
            {
                strBuilder.Append("W");
            }
            if (bakyou.isReach)
            {
                strBuilder.Append("リーチ");
            }
            if (bakyou.isReachIppatu > 0)
            {
                strBuilder.Append("一発");
            }
            strBuilder.Append("\n");

            strBuilder.Append("槓成立回数:" + bakyou.kan_counter.ToString() + "\n");
            strBuilder.Append("残り山牌数:" + bakyou.YamaRemain.ToString() + "\n");

            // The box and the label share one fixed rectangle, so the label is drawn over the box.
            GUI.Box(new Rect(0, 40, 160, 100), string.Empty);
            GUI.Label(new Rect(0, 40, 160, 100), strBuilder.ToString());
        }
        #endregion

        #region ゴッドハンド判定情報関連
        private void DebugDispGyakutenInfo()
        {
            if (seat != 0)
            {
                return;
            }

            if (bakyou == null)
            {
                return;
            }

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("＜逆転条件＞\n");

            GyakutenInfo GInfo = bakyou.GetGyakutenInfo(playerID);
            // Goes through every GyakutenType from TUMO up to but not including MAX. A type
            // without a label case still gets its condition text.
            for (GyakutenType get = GyakutenType.TUMO; get < GyakutenType.MAX; get += 1)
            {
                switch (get)
                {
                    case GyakutenType.TUMO:
                        strBuilder.Append("ツモ条件:");
                        break;
                    case GyakutenType.SHIMOCHA_RON:
                        strBuilder.Append("下家ロン条件:");
                        break;
                    case GyakutenType.TOIMEN_RON:
                        strBuilder.Append("対面ロン条件:");
                        break;
                    case GyakutenType.KAMICHA_RON:
                        strBuilder.Append("上家ロン条件:");
                        break;
                    default:
                        break;
                }
                if (GInfo.IsPossible(get) == false)
                {
                    strBuilder.Append("なし\n");
                }
                else
                {
                    // Mangan and above print the tier, with the count for yakuman. Below mangan
                    // (MN_NULL), han and fu are printed.
                    switch (GInfo.GetGyakutenManganNum(get))
                    {
                        case ManganNum.MN_YAKUMAN:
                            strBuilder.Append("役満x" + GInfo.GetGyakutenYakuman(get).ToString() );
                            break;
                        case ManganNum.MN_SANBAIMAN: 
                            strBuilder.Append("三倍満"); 
                            break;
                        case ManganNum.MN_BAIMAN: 
                            strBuilder.Append("倍満"); 
                            break;
                        case ManganNum.MN_HANEMAN: 
                            strBuilder.Append("跳満"); 
                            break;
                        case ManganNum.MN_MANGAN:
                            strBuilder.Append("満貫"); 
                            break;
                        case ManganNum.MN_NULL:
                            strBuilder.Append(GInfo.GetGyakutenHan(get).ToString() + "翻" + GInfo.GetGyakutenFu(get).ToString() + "符"); 
                            break;
                        default:
                            break;
                    }
                    strBuilder.Append("\n");
                }
            }

            GUI.Box(new Rect(0, 40, 160, 100), string.Empty);
            GUI.Label(new Rect(0, 40, 160, 100), strBuilder.ToString());
        }

        private void DebugDispKanzenAnpaiInfo()
        {
            if (seat != 0)
            {
                return;
            }

            if (bakyou == null)
            {
                return;
            }

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("＜完全安全牌＞\n");
            strBuilder.Append("※対象は自分の面前手牌の牌のみ\n");

            for (int i = 0; i < bakyou.kanzen_anpai.Count; i++)
            {
                PaiNum paiNum = bakyou.kanzen_anpai[i];
                // Column 0 prints the number with m, column 1 subtracts 10 and prints s, column 2
                // subtracts 20 and prints p, and column 3 prints honour names. For example, a
                // value of 25 in column 2 prints 5p-.
                switch (NORLATEC.Utility.GET_COL(paiNum))
                {
                    case 0:
                        strBuilder.Append((int)paiNum + "m-");
                        break;
                    case 1:
                        strBuilder.Append((int)paiNum - 10 + "s-");
                        break;
                    case 2:
                        strBuilder.Append((int)paiNum - 20 + "p-");
                        break;
                    case 3:
                        if (paiNum == PaiNum.PN_TON)
                        {
                            strBuilder.Append("ton-");
                        }
                        if (paiNum == PaiNum.PN_NAN)
                        {
                            strBuilder.Append("nan-");
                        }
                        if (paiNum == PaiNum.PN_SHA)
                        {
                            strBuilder.Append("sha-");
                        }
                        if (paiNum == PaiNum.PN_PEI)
                        {
                            strBuilder.Append("pei-");
                        }
                        if (paiNum == PaiNum.PN_HAKU)
                        {
                            strBuilder.Append("haku-");
                        }
                        if (paiNum == PaiNum.PN_HATSU)
                        {
                            strBuilder.Append("hatu-");
                        }
                        if (paiNum == PaiNum.PN_CHUN)
                        {
                            strBuilder.Append("chun-");
                        }
                        break;
                    default:
                        strBuilder.Append((int)paiNum + "?-");
                        break;
                }
                // A line break follows i = 5, 10, 15 and so on, so the first line holds six
                // entries and later lines hold five.
                if ((i % 5) == 0 && i != 0)
                {
                    strBuilder.Append("\n");
                }
            }

            GUI.Box(new Rect(0, 40, 200, 100), string.Empty);
            GUI.Label(new Rect(0, 40, 200, 100), strBuilder.ToString());
        }

        private void DebugDispGodHandJudgeInfo()
        {
            if (seat != 0)
            {
                return;
            }

            if (bakyou == null)
            {
                return;
            }

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("＜ゴッドハンド判定情報＞\n");

            int line = 1;

            // line counts text rows to size the box. It starts at 1 for the header and adds one
            // per record, two for lottery records (which also print the random value and ratio)
            // and none for unknown statuses.
            foreach(Bakyou.GodhandCheckInfo info in bakyou.GodhandCheckRecord)
            {
                int addRate = 1;
                switch (info.stat)
                {
                    case NORLATEC.GhStat.NONE:
                        strBuilder.Append("なし" + "\n");
                        break;
                    case NORLATEC.GhStat.NG_Rasukaku:
                        strBuilder.Append("NG:ラス確定和了(裏ドラ含めず)" + "\n");
                        break;
                    case NORLATEC.GhStat.OK_Guuzen:
                        strBuilder.Append("OK:偶然役(一発/嶺上/ハイテイ)" + "\n");
                        break;
                    case NORLATEC.GhStat.OK_Orasu1st:
                        strBuilder.Append("OK:オーラス1位確定和了(裏ドラ含めず)" + "\n");
                        break;
                    case NORLATEC.GhStat.NG_Yasume:
                        strBuilder.Append("NG:安め和了" + "\n");
                        break;
                    case NORLATEC.GhStat.OK_BaimanIjou:
                        strBuilder.Append("OK:倍満以上" + "\n");
                        break;
                    case NORLATEC.GhStat.OK_Haneman:
                        strBuilder.Append("OK:跳満" + "\n");
                        break;
                    case NORLATEC.GhStat.OK_Mangan:
                        strBuilder.Append("OK:満貫" + "\n");
                        break;
                    case NORLATEC.GhStat.OK_3_4_Han:
                        strBuilder.Append("OK:3翻か4翻" + "\n");
                        break;
                    case NORLATEC.GhStat.NG_3HanMiman:
                        strBuilder.Append("NG:3翻未満" + "\n");
                        break;
                    case NORLATEC.GhStat.NG_Chusen:
                        strBuilder.Append("抽選ハズレ" + "\n");
                        strBuilder.Append("(乱数:" + info.random_value + "(当選確率:" + info.ratio + "))" + "\n");
                        addRate = 2;
                        break;
                    case NORLATEC.GhStat.OK_Chusen:
                        strBuilder.Append("抽選アタリ" + "\n");
                        strBuilder.Append("(乱数:" + info.random_value + "(当選確率:" + info.ratio + "))" + "\n");
                        addRate = 2;
                        break;
                    case NORLATEC.GhStat.OK_YakumanTsumo:
                        strBuilder.Append("OK:役満ツモ" + "\n");
                        break;
                    default:
                        addRate = 0;
                        break;
                }
                line += addRate;
            }
            //   画面サイズに応じて描画サイズを変える
            float screenRate = Mathf.Min(Screen.height / 640f, Screen.width / 960f);
            // Scale is the smaller of height/640 and width/960. For example, 1280x720 gives
            // min(1.125, 1.333) = 1.125, a font size of ceil(18.0) = 18, and a box height of
            // 20*(line+1)*1.125.
            int fontSize = Mathf.CeilToInt(16 * screenRate);

            // The skin's box font size is shared, so it is saved here and restored after drawing.
            int backupFontSize = GUI.skin.box.fontSize;
            GUI.skin.box.fontSize = fontSize;

            GUI.Box(new Rect(0, 40 * screenRate, 300 * screenRate, 20 * (line + 1) * screenRate), strBuilder.ToString());

            GUI.skin.box.fontSize = backupFontSize;
        }
        #endregion

        #region OnGUI
        public override void OnGUI()
        {
            // Nothing is drawn or erased during recovery.
            if (BribeVex.SpAPI.IsRecoveryMode())
            {
                return;
            }

            // On every GUI pass, buttons for options no longer on offer are erased first.
            updateEraseActionSelector();

            // Settles which pon or chi pattern to use once the call was asked for but no pattern
            // is set. enablePonButton and enableChiButton set the pattern only when exactly one
            // exists.
            if (reactionState != null
                && reactionState.nakiPattern == null)
            {
                bool isNakiDecided = false;
                List<GameConsole.NakiSelection> selections = new List<GameConsole.NakiSelection>();
                Rect r = new Rect(0.9031f * Screen.width,
                                    0.6453f * Screen.height,
                                    0.175f * Screen.width,
                                    0.140625f * Screen.height);

                if (reactionState.IsPonRequested)
                {
                    foreach (NakiPattern naki in tehai.ChkPonEnable(actionData.TargetPai))
                    {
                        selections.Add(new GameConsole.NakiSelection(NakiType.PON, naki));
                        // Each candidate moves the rectangle left by its width plus 10, so debug
                        // buttons line up from right to left.
                        r.x -= r.width + 10;
                        // Debug buttons labelled with the tile numbers of the pattern appear only
                        // when checkUseGUI_NakiSelector allows it, and a click picks that pattern.
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            if (GUI.Button(r, naki.pai.ToList<PaiData>().
                                Aggregate("|", (res, x) => res + (x.paiNum == PaiNum.PN_NULL ? "" : ((int)x.paiNum).ToString() + "|"))))
                            {
                                reactionState.nakiPattern = naki;
                                isNakiDecided = true;
                                break;
                            }
                        }
                    }
                }
                else if (reactionState.IsChiRequested)
                {
                    foreach (NakiPattern naki in tehai.ChkChiEnable(actionData.TargetPai))
                    {
                        selections.Add(new GameConsole.NakiSelection(NakiType.CHI, naki));
                        r.x -= r.width + 10;
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            if (GUI.Button(r, naki.pai.ToList<PaiData>().
                                Aggregate("|", (res, x) => res + (x.paiNum == PaiNum.PN_NULL ? "" : ((int)x.paiNum).ToString() + "|"))))
                            {
                                reactionState.nakiPattern = naki;
                                isNakiDecided = true;
                                break;
                            }
                        }
                    }
                }

                // With two or more candidates, the console selection mode opens. A returned
                // selection sets the pattern and closes the mode; null leaves it open for a later
                // pass.
                if (!isNakiDecided && 1 < selections.Count)
                {
                    GameConsole.beginNakiSelectMode(selections);
                    GameConsole.NakiSelection selection = GameConsole.getFinalNakiSelection(false);
                    if (selection != null)
                    {
                        reactionState.nakiPattern = selection.m_pattern;
                        GameConsole.endNakiSelectMode();
                    }
                }
            }

            // Same settling for the draw, with closed and added kan candidates pooled together. An
            // added kan also sets selectPai to the fourth tile of its pattern, which is the tile
            // processTsumo sends.
            if (actionState != null
                && actionState.nakiPattern == null)
            {
                var isNakiDecided = false;
                List<GameConsole.NakiSelection> selections = new List<GameConsole.NakiSelection>();
                Rect r = new Rect(0.9031f * Screen.width,
                                    0.6453f * Screen.height,
                                    0.175f * Screen.width,
                                    0.140625f * Screen.height);

                if (actionState.IsKanRequested)
                {
                    List<NakiPattern> list = ChkAnkanEnable();
                    foreach (NakiPattern naki in list)
                    {
                        selections.Add(new GameConsole.NakiSelection(NakiType.ANKAN, naki));
                        r.x -= r.width + 10;
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            if (GUI.Button(r, naki.pai.ToList<PaiData>().
                                Aggregate("|", (res, x) => res + (x.paiNum == PaiNum.PN_NULL ? "" : ((int)x.paiNum).ToString() + "|"))))
                            {
                                actionState.nakiPattern = naki;
                                actionState.IsAnKanRequested = true;
                                isNakiDecided = true;
                                break;
                            }
                        }
                    }

                    list = tehai.ChkKakanEnable();
                    foreach (NakiPattern naki in list)
                    {
                        selections.Add(new GameConsole.NakiSelection(NakiType.KAKAN, naki));
                        r.x -= r.width + 10;
                        if (DispConfig.checkUseGUI_NakiSelector())
                        {
                            if (GUI.Button(r, naki.pai.ToList<PaiData>().
                                Aggregate("|", (res, x) => res + (x.paiNum == PaiNum.PN_NULL ? "" : ((int)x.paiNum).ToString() + "|"))))
                            {
                                actionState.nakiPattern = naki;
                                selectPai = naki.pai[3];
                                actionState.IsKaKanRequested = true;
                                isNakiDecided = true;
                                break;
                            }
                        }
                    }
                }

                // With a single candidate this block does nothing, because the kan button delegate
                // already fixed the pattern when only one kan existed.
                if (!isNakiDecided && 1 < selections.Count)
                {
                    GameConsole.beginNakiSelectMode(selections);
                    GameConsole.NakiSelection selection = GameConsole.getFinalNakiSelection(false);
                    if (selection != null)
                    {
                        if (selection.m_naki_type == NakiType.ANKAN)
                        {
                            actionState.nakiPattern = selection.m_pattern;
                            actionState.IsAnKanRequested = true;
                        }
                        else
                        {
                            actionState.nakiPattern = selection.m_pattern;
                            selectPai = selection.m_pattern.pai[3];
                            actionState.IsKaKanRequested = true;
                        }
                        GameConsole.endNakiSelectMode();
                    }
                }
            }
        }
        #endregion

        #region 復帰 / 代打ち
        public override void OnRecoveryFinish()
        {
            //	復帰先牌譜に代打ち後局所の切れ目があると失敗するかもしれないので、
            //	CPU機器を復帰先局面に進めるのは完了次第即終了する。
            if( DispManager.IsCpuDaiuchi ) {
            	daiuchi_exec = true;
            	daiuchi_player.daiuchi_exec = true;
            	daiuchi_player.teban_daiuchi = true;
                daiuchi_player.OnTsumo(daiuchiPlayerID, daiuchiPai, daiuchiReach, daiuchiRemain);
            }
        }

		//	代打ち要求 / 解除要求を代打ち実行フラグへ反映する
		public void SyncDaiuchiFlag() {
			bool flag;
			// The request is applied first and the cancel second, so if both are pending the
			// result is off. Both one-shot flags are used up.
			if (daiuchi_request) {
				flag = true;
				daiuchi_player.daiuchi_exec = flag;
				daiuchi_exec = flag;
				daiuchi_request = false;
			}
			if (daiuchi_cancel) {
				flag = false;
				daiuchi_player.daiuchi_exec = flag;
				daiuchi_exec = flag;
				daiuchi_cancel = false;
			}
		}
		#endregion

		#region Action Selector Logic

		/// <summary>
		/// リクエスト済みの行動をアクションボタンにセットし
		/// 選択可能な状況にする
		/// </summary>
		private void updateReqActionSelector()
		{
			//  オート「和了」操作されている場合、
			//  アプリ通知された和了に関してリクエスト送信
			if (actionButton.IsAutoAgari)
			{
				// With auto-agari on, an available ron is requested directly, and so is a tsumo
				// win on a draw that allows auto play. The auto-agari event starts only if the
				// agari button is not already active.
				if (reactionState != null)
				{
					if (reactionState.IsRonEnable
						&& !reactionState.IsReactionRequested)
					{
						if (!GameConsole.isAgariButtonActive())
						{
                            DispManager.startAutoAgariEvent(false);
						}
						reactionState.IsRonRequested = true;
					}
				}

				if (actionState != null)
				{
					if (actionState.IsTsumoAgariEnable
						&& !actionState.IsActionRequested
						&& isAutoActiveForTsumo
						)
					{
						if (!GameConsole.isAgariButtonActive())
						{
                            DispManager.startAutoAgariEvent(true);
						}
						actionState.IsTsumoAgariRequested = true;
					}
				}
			}
			#region ポン / チー / カンの成立可能なアクション選択ボタンの活性化
			// Reaction buttons appear only while nothing has been requested. The no-calls setting
			// hides pon, chi and open kan, but not ron or nagashi mangan.
			bool is_eligible_pon = false;
			bool is_eligible_chi = false;
			bool is_eligible_kan = false;
			bool is_eligible_agari = false;
			bool is_eligible_nagashi = false;
			if (reactionState != null
				&& !reactionState.IsReactionRequested)
			{
				if (!actionButton.IsNakiNashi)
				{
					if (reactionState.IsPonEnable)
					{
						enablePonButton();
						is_eligible_pon = true;
					}

					if (reactionState.IsChiEnable)
					{
						enableChiButton();
						is_eligible_chi = true;
					}

					if (reactionState.IsMinKanEnable)
					{
						enableKanButton(true);
						is_eligible_kan = true;
					}
				}

				if (reactionState.IsRonEnable)
				{
					enableAgariButton(true);
					is_eligible_agari = true;
				}

				if (reactionState.IsNagashiManganEnable)
				{
					enableNagashiManganButton();
					is_eligible_nagashi = true;
				}

				// A cancel button comes with any reaction button.
				if (is_eligible_pon
					|| is_eligible_chi
					|| is_eligible_kan
					|| is_eligible_agari
					|| is_eligible_nagashi
					)
				{
					enableCancelButton();
				}
			}

			// Draw-time buttons likewise appear only before any action is requested. The kan
			// button here covers closed and added kan (argument false).
			if (actionState != null
				&& !actionState.IsActionRequested)
			{
				if (actionState.IsKanEnable)
				{
					enableKanButton(false);
				}

				if (actionState.IsTsumoAgariEnable)
				{
					enableAgariButton(false);
				}

				if (actionState.Is99Enable)
				{
					enable99Button();
				}

				if (actionState.IsReachEnable)
				{
					enableReachButton();
				}
			}
			#endregion
		}

		/// <summary>
		/// 発生可能なリアクション、アクション選択肢をすべて消して、
		/// 手牌をクリックして打牌する動作に戻す
		/// </summary>
		private void updateEraseActionSelector()
		{
			// Every button starts marked for erasing, and options still on offer and not yet
			// answered are then unmarked.
			bool is_eligible_pon = true;
			bool is_eligible_chi = true;
			bool is_eligible_kan = true;
			bool is_eligible_ankan = true;
			bool is_eligible_agari = true;
			bool is_eligible_nagashi = true;
			bool is_eligible_reach = true;
			bool is_eligible_99 = true;
			bool is_eligible_reachCancel = true;

			//　リアクション未リクエストの場合、
			//　選択可能なボタンは消去対象外とする
			if (reactionState != null
				&& !reactionState.IsReactionRequested)
			{
				//　ロンする待機中の場合は無効にしない
				if (reactionState.IsRonEnable)
				{
					is_eligible_agari = false;
				}

				if (reactionState.IsPonEnable)
				{
					is_eligible_pon = false;
				}

				if (reactionState.IsChiEnable)
				{
					is_eligible_chi = false;
				}

				if (reactionState.IsMinKanEnable)
				{
					is_eligible_kan = false;
				}

				if (reactionState.IsNagashiManganEnable)
				{
					is_eligible_nagashi = false;
				}
			}

			if (actionState != null
				&& !actionState.IsActionRequested)
			{
				if (actionState.IsTsumoAgariEnable)
				{
					is_eligible_agari = false;
				}

				if (actionState.IsReachEnable)
				{
					is_eligible_reach = false;
				}

				if (actionState.IsKanEnable)
				{
					is_eligible_ankan = false;
				}

				if (actionState.Is99Enable)
				{
					is_eligible_99 = false;
				}
			}

			//  全アクションボタンを一度に消す場合は、
			//  打牌前のボタン表示状態と同等とするため、
			//  一定時間を掛けて消すようにする
			bool needTweenEffect = false;

			// When everything is to be erased at once (reach cancel aside), the selector is
			// cleared with the push animation and the marker is erased. Otherwise buttons are
			// erased one by one.
			if (is_eligible_pon
				&& is_eligible_chi
				&& is_eligible_kan
				&& is_eligible_ankan
				&& is_eligible_agari
				&& is_eligible_reach
				&& is_eligible_99
				&& is_eligible_nagashi
				)
			{
				needTweenEffect = true;
			}

			if (needTweenEffect)
			{
				GameConsole.clearActionSelectorWithPushAnimation();
				DispManager.eraseMarker();
			}
			else
			{
				// The agari button serves ron, tsumo win and nagashi mangan, so it is erased only
				// when neither the agari use nor the nagashi use remains.
				if (is_eligible_agari
					&& is_eligible_nagashi)
				{
					GameConsole.reqEraseAgariButton();
				}

				if (is_eligible_99)
				{
					GameConsole.reqErase99Button();
				}

				if (is_eligible_pon)
				{
					GameConsole.reqEraseButton(Game.Console.ActionSelector2D.ButtonID.PON);
				}

				if (is_eligible_chi)
				{
					GameConsole.reqEraseButton(Game.Console.ActionSelector2D.ButtonID.CHI);
				}

				if (is_eligible_kan)
				{
					GameConsole.reqEraseButton(Game.Console.ActionSelector2D.ButtonID.MINKAN);
				}

				if (is_eligible_ankan)
				{
					GameConsole.reqEraseButton(Game.Console.ActionSelector2D.ButtonID.ANKAN);
				}

				if (is_eligible_reach)
				{
					GameConsole.reqEraseButton(Game.Console.ActionSelector2D.ButtonID.REACH);
				}

				//  リーチ要求中(リーチ未成立)はリーチキャンセルボタンを消さない
				if ((actionState != null)
                    && (!bakyou.isReach)
					&& actionState.IsReachRequested
					)
				{
					is_eligible_reachCancel = false;
				}
				if (is_eligible_reachCancel)
				{
					GameConsole.reqEraseButton(Game.Console.ActionSelector2D.ButtonID.REACH_CANCEL);
				}
			}
		}

		/// <summary>
		/// debug用確認
		/// </summary>
		private void debugCheckActionButtonState_OnProcessTsumo()
		{
			if (actionState != null
				&& !actionState.IsActionRequested)
			{
				// Each check fails the assertion when an offered option has no active button,
				// except during recovery.
				if (actionState.IsKanEnable
					&& !GameConsole.isButtonActive(Game.Console.ActionSelector2D.ButtonID.ANKAN))
				{
					if (!BribeVex.SpAPI.IsRecoveryMode())
					{
						Assert.IsTrue(false);
					}
				}

				if (actionState.IsTsumoAgariEnable
					&& !GameConsole.isAgariButtonActive())
				{
					if (!BribeVex.SpAPI.IsRecoveryMode())
					{
						Assert.IsTrue(false);
					}
				}
				if (actionState.Is99Enable
					&& !GameConsole.is99ButtonActive())
				{
					if (!BribeVex.SpAPI.IsRecoveryMode())
					{
						Assert.IsTrue(false);
					}
				}

				if (actionState.IsReachEnable
					&& !GameConsole.isButtonActive(Game.Console.ActionSelector2D.ButtonID.REACH))
				{
					if (!BribeVex.SpAPI.IsRecoveryMode())
					{
						Assert.IsTrue(false);
					}
				}
			}
		}

		/// <summary>
		/// キャンセルアクション有効化
		/// </summary>
		private void enableCancelButton()
		{
			// When pressed, this sets IsCancelRequested for the process* methods to send, clears
			// the reaction effects and turns the auto-agari toggle back on.
			GameConsole.ButtonFeedbackDelegate cancel = (flag, is_touched) =>
			{
				GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "CANCEL", playerTime.ThinkTime);
				if( this == null ) return;
				if( tehai == null ) return;
				if (reactionState != null)
				{
					reactionState.IsCancelRequested = true;
				}
                DispManager.eraseReactionEffects();
                GameConsole.toggleTouchAutoAgariButton(true);
                // Commentary is told that the agari menu closed when ron was possible, and
                // otherwise that a call was cancelled.
                if (reactionState != null && reactionState.IsRonEnable)
                {
                    Commentary.Manager.onAgariMenuClosed();
                }
                else
                {
                    Commentary.Manager.onNakiCancel(is_touched);
                }
            };
			GameConsole.requestButton(Game.Console.ActionSelector2D.ButtonID.CANCEL, cancel);
		}

		/// <summary>
		/// リーチキャンセルアクション有効化
		/// </summary>
		private void enableReachCancelButton()
		{
			// Deactivates any earlier reach-cancel button before requesting it again. Pressing it
			// withdraws the reach request and resets the reach button.
			GameConsole.deactivateButton(Game.Console.ActionSelector2D.ButtonID.REACH_CANCEL);
			GameConsole.ButtonFeedbackDelegate reachCancel = (flag, is_touched) =>
			{
				GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "REACH_CANCEL");
				if( this == null ) return;
				if( tehai == null ) return;
				if (actionState != null)
				{
					actionState.IsReachRequested = false;
				}
				GameConsole.resetButton(Game.Console.ActionSelector2D.ButtonID.REACH);
			};
			GameConsole.requestButton(Game.Console.ActionSelector2D.ButtonID.REACH_CANCEL, reachCancel);
		}

		/// <summary>
		///ポンアクション有効化
		/// </summary>
		private void enablePonButton()
		{
			GameConsole.ButtonFeedbackDelegate pon = (flag, is_touched) =>
			{
				GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "PON", playerTime.ThinkTime);
				if( this == null ) return;
				if( tehai == null ) return;
				// The candidate list is built when the button is pressed. With exactly one pattern
				// it is chosen at once; with several, OnGUI opens the selection.
				List<NakiPattern> pon_list = tehai.ChkPonEnable(actionData.TargetPai);
				if (reactionState != null)
				{
					reactionState.IsPonRequested = true;
					if (pon_list.Count == 1)
					{
						reactionState.nakiPattern = pon_list.First<NakiPattern>();
					}
				}
			};
			GameConsole.requestButton(Game.Console.ActionSelector2D.ButtonID.PON, pon);

			DispManager.reqNakiMarker();
		}

		/// <summary>
		/// チーアクション有効化
		/// </summary>
		private void enableChiButton()
		{
			GameConsole.ButtonFeedbackDelegate chi = (flag, is_touched) =>
			{
				GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "CHI", playerTime.ThinkTime);
				if( this == null ) return;
				if( tehai == null ) return;
				// Same as pon: a single chi pattern is chosen at once, and several are left for
				// OnGUI to offer.
				List<NakiPattern> chi_list = tehai.ChkChiEnable(actionData.TargetPai);
				if (reactionState != null)
				{
					reactionState.IsChiRequested = true;
					if (chi_list.Count == 1)
					{
						reactionState.nakiPattern = chi_list.First<NakiPattern>();
					}
				}
			};
			GameConsole.requestButton(Game.Console.ActionSelector2D.ButtonID.CHI, chi);

			DispManager.reqNakiMarker();
		}

		/// <summary>
		/// カンアクション有効化
		/// </summary>
		/// <param name="in_is_reaction">false = ツモ時カン(暗槓/加槓); true = 他家の打牌に対するカン(大明槓)</param>
		private void enableKanButton(bool in_is_reaction)
		{
			if (in_is_reaction)
			{
				GameConsole.ButtonFeedbackDelegate kan = (flag, is_touched) =>
				{
					GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "KAN", playerTime.ThinkTime);
					if( this == null ) return;
					if( tehai == null ) return;
					if (reactionState != null)
					{
						// Open kan takes the pattern from ChkMinkanEnable straight away, with no
						// selection step.
						reactionState.IsMinKanRequested = true;
						reactionState.nakiPattern
							= tehai.ChkMinkanEnable(actionData.TargetPai);

					}
				};
				GameConsole.requestButton(Game.Console.ActionSelector2D.ButtonID.MINKAN, kan);

				DispManager.reqNakiMarker();
			}
			else
			{
				GameConsole.ButtonFeedbackDelegate kan = (flag, is_touched) =>
				{
					GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "KAN", playerTime.ThinkTime);
					if( this == null ) return;
					if( tehai == null ) return;
					// Closed and added candidates are counted together. Exactly one is picked at
					// once, and an added kan also sets selectPai to its fourth tile. One closed
					// plus one added kan gives 2, which leaves the choice to OnGUI.
					List<NakiPattern> anKan = ChkAnkanEnable();
					List<NakiPattern> kaKan = tehai.ChkKakanEnable();

					if(actionState != null )
					{
						actionState.IsKanRequested = true;
					}

					if (anKan.Count + kaKan.Count == 1)
					{
						if (anKan.Count == 1)
						{
							if(actionState != null )
							{
								actionState.IsAnKanRequested = true;
								actionState.nakiPattern = anKan.First<NakiPattern>();
							}
						}
						else
						{
							if(actionState != null )
							{
								actionState.IsKaKanRequested = true;
								actionState.nakiPattern = kaKan.First<NakiPattern>();
							}
							selectPai = kaKan.First<NakiPattern>().pai[3];
						}
					}
				};
				GameConsole.requestButton(Game.Console.ActionSelector2D.ButtonID.ANKAN, kan);
			}
		}

		/// <summary>
		/// 上がりアクション有効化
		/// </summary>
		/// <param name="in_is_reaction">false = ツモ和了; true = ロン(他家が打牌した牌で和了)</param>
		private void enableAgariButton(bool in_is_reaction)
		{
			if (in_is_reaction)
			{
				GameConsole.ButtonFeedbackDelegate agari = (flag, is_touched) =>
				{
					GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "RON", playerTime.ThinkTime);
					if( this == null ) return;
					if( tehai == null ) return;
					if (reactionState != null)
					{
						// The request follows the flag passed by the console, so a false flag
						// clears it again.
						reactionState.IsRonRequested = flag;
					}
				};
				// Ron uses the agari button with false and shows the ron marker. A tsumo win
				// passes true and shows no marker.
				GameConsole.reqAgariButton(agari, false);

				DispManager.reqRonMarker(true);
			}
			else
			{
				GameConsole.ButtonFeedbackDelegate agari = (flag, is_touched) =>
				{
					GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "TSUMOAGARI", playerTime.ThinkTime);
					if( this == null ) return;
					if( tehai == null ) return;
					if (actionState != null)
					{
						actionState.IsTsumoAgariRequested = flag;
					}
				};
				GameConsole.reqAgariButton(agari, true);
			}
		}

		private void enableNagashiManganButton()
		{
			// Nagashi mangan shares the agari button, passing true, and sets its own request flag
			// from the console flag.
			GameConsole.ButtonFeedbackDelegate nagashiMangan = (flag, is_touched) =>
			{
				GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "NAGASHI", playerTime.ThinkTime);
				if( this == null ) return;
				if( tehai == null ) return;
				if (reactionState != null)
				{
					reactionState.IsNagashiManganRequested = flag;
				}
			};
			GameConsole.reqAgariButton(nagashiMangan, true);
		}

		/// <summary>
		/// 立直アクション有効化
		/// </summary>
		private void enableReachButton()
		{
			GameConsole.ButtonFeedbackDelegate reach = (flag, is_touched) =>
			{
				GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "REACH", playerTime.ThinkTime);
				if( this == null ) return;
				if( tehai == null ) return;
				if (actionState != null)
				{
					actionState.IsReachRequested = flag;
					// Asking for reach also installs the reach-cancel button. Reach itself is sent
					// with the following discard.
					if (flag)
					{
						enableReachCancelButton();
					}
				}
			};
			GameConsole.requestButton(Game.Console.ActionSelector2D.ButtonID.REACH, reach);
		}

		/// <summary>
		/// 九種九牌アクション有効化
		/// </summary>
		private void enable99Button()
		{
			GameConsole.ButtonFeedbackDelegate icon99 = (flag, is_touched) =>
			{
				GameConsole.writePlayLog(GameConsole.LogCommand.AS_PUSH, "9SHU", playerTime.ThinkTime);
				if( this == null ) return;
				if( tehai == null ) return;
				if (actionState != null)
				{
					// The console flag sets or clears the nine-terminals request, which
					// processTsumo then sends.
					actionState.Is99Requested = flag;
				}
			};
			GameConsole.req99Button(icon99);
		}

		/// <summary>
		/// 持ち時間終了時の処理
		/// </summary>
		private void OnLimitTimeEnd_ActionSelect()
		{
			// The fallback depends on what the console is asking for at the moment of expiry.
			switch (GameConsole.getSelectionMode())
			{
				case GameConsole.SelectionMode.ACTION:
					{
						// In action mode the console supplies the index to discard.
						// TEHAI_SELECT_ID_NONE means there is none, and nothing happens.
						int sutehaiIndex = GameConsole.getSuteIndexOnLimitTimeEnd();
						if (sutehaiIndex != Game.Console.TehaiArea2D.TEHAI_SELECT_ID_NONE)
						{
							selectPai = tehai[sutehaiIndex];
							if( actionState != null )
							{
	                            actionState.IsDahaiRequested = true;
							}
                            GameConsole.remoteDiscardTehai2D(sutehaiIndex, selectPai);
                            GameConsole.writePlayLog(GameConsole.LogCommand.TIMEOUT);
						}
					}
					break;

				case GameConsole.SelectionMode.REACTION:
					{
						if (reactionState != null)
						{
							//- ロンできる場合、available判定で多面待ちの処理が裏手に回るケースあり
							reactionState.IsCancelRequested = true;
							// A time-out on a reaction always cancels, even when ron was possible.
							// Reaction effects are erased and the end of the turn is signalled.
							DispManager.eraseReactionEffects();
							DispManager.onMyTurnEnd();
							GameConsole.writePlayLog(GameConsole.LogCommand.TIMEOUT);
						}
					}
					break;
				case GameConsole.SelectionMode.NAKI_SELECT:
					// Asks the console for its choice on time-out. Closed and added kan write into
					// actionState, while open kan, pon and chi write into reactionState. Added kan
					// takes selectPai from the first tile of the pattern here.
					GameConsole.NakiSelection selection = GameConsole.getFinalNakiSelection(true);
					if (selection != null)
					{

						switch (selection.m_naki_type)
						{
							case NakiType.ANKAN:
								if (actionState != null)
								{
									actionState.nakiPattern = selection.m_pattern;
									actionState.IsAnKanRequested = true;
								}
								break;
							case NakiType.KAKAN:
								if (actionState != null)
								{
									actionState.nakiPattern = selection.m_pattern;
									selectPai = selection.m_pattern.pai[0];
									actionState.IsKaKanRequested = true;
								}
								break;
							case NakiType.MINKAN:
								if (reactionState != null)
								{
									reactionState.nakiPattern = selection.m_pattern;
									reactionState.IsMinKanRequested = true;
								}
								break;
							case NakiType.PON:
								if (reactionState != null)
								{
									reactionState.nakiPattern = selection.m_pattern;
									reactionState.IsPonRequested = true;
								}
								break;
							case NakiType.CHI:
								if (reactionState != null)
								{
									reactionState.nakiPattern = selection.m_pattern;
									reactionState.IsChiRequested = true;
								}
								break;
							default:
								break;
						}
						GameConsole.endNakiSelectMode();
					}

					// The time-out is logged in naki-select mode even when no selection came back.
					GameConsole.writePlayLog(GameConsole.LogCommand.TIMEOUT, "NAKISEL");

					break;
				default:
					break;
			}
		}
		#endregion





		/// <summary>
		/// ツモ時用のアクション状態クラス
		/// </summary>
		private class ActionState
		{
			/// <summary>
			/// 打牌処理要求状態
			/// </summary>
			public bool IsDahaiRequested
			{
				get;
				set;
			}

			/// <summary>
			/// 和了処理要求状態
			/// </summary>
			public bool IsTsumoAgariRequested
			{
				get;
				set;
			}

			/// <summary>
			/// 九種九牌処理要求状態
			/// </summary>
			public bool Is99Requested
			{
				get;
				set;
			}

			/// <summary>
			/// 槓処理要求状態
			/// </summary>
			public bool IsKanRequested
			{
				get;
				set;
			}

			/// <summary>
			/// 暗槓処理要求状態
			/// </summary>
			public bool IsAnKanRequested
			{
				get;
				set;
			}

			/// <summary>
			/// 加槓処理要求状態
			/// </summary>
			public bool IsKaKanRequested
			{
				get;
				set;
			}

			/// <summary>
			/// リーチ処理要求状態
			/// </summary>
			public bool IsReachRequested
			{
				get;
				set;
			}

			/// <summary>
			/// いずれかの処理を要求している状態
			/// </summary>
			public bool IsActionRequested
			{
				get
				{
					// True once any final choice is made. Reach is not included, so asking for
					// reach alone keeps the timer running and the draw buttons shown.
					return IsDahaiRequested
						|| IsTsumoAgariRequested
						|| Is99Requested
						|| IsKanRequested
						|| IsAnKanRequested
						|| IsKaKanRequested;
				}
			}

			//---ここまでリクエスト状態---

			/// <summary>
			/// 和了処理許可状態
			/// </summary>
			public bool IsTsumoAgariEnable
			{
				get;
				set;
			}

			/// <summary>
			/// 九種九牌処理許可状態
			/// </summary>
			public bool Is99Enable
			{
				get;
				set;
			}

			/// <summary>
			/// カン処理許可状態
			/// </summary>
			public bool IsKanEnable
			{
				get;
				set;
			}

			/// <summary>
			/// リーチ処理許可状態
			/// </summary>
			public bool IsReachEnable
			{
				get;
				set;
			}

			/// <summary>
			/// いずれかの処理を許可している状態
			/// </summary>
			public bool IsActionEnable
			{
				get
				{
					// True when any option besides a plain discard is offered on this draw.
					return IsTsumoAgariEnable
					|| Is99Enable
					|| IsKanEnable
					|| IsReachEnable;
				}
			}
			
			public NakiPattern nakiPattern
			{
				// Kan pattern chosen for this draw; it is null while a kan is requested but not
				// yet chosen.
				get;
				set;
			}

		}

		/// <summary>
		/// 他家の打牌等へのリアクション状態クラス
		/// </summary>
		private class ReactionState
		{

			/// <summary>
			/// リアクションをキャンセルした
			/// </summary>
			public bool IsCancelRequested
			{
				get;
				set;
			}

			/// <summary>
			/// ロン
			/// </summary>
			public bool IsRonRequested
			{
				get;
				set;
			}

			/// <summary>
			/// ポン
			/// </summary>
			public bool IsPonRequested
			{
				get;
				set;
			}

			/// <summary>
			/// チー
			/// </summary>
			public bool IsChiRequested
			{
				get;
				set;
			}

			/// <summary>
			/// 大明槓
			/// </summary>
			public bool IsMinKanRequested
			{
				get;
				set;
			}

			/// <summary>
			/// 流し満貫
			/// </summary>
			public bool IsNagashiManganRequested
			{
				get;
				set;
			}

			/// <summary>
			/// リアクションを要求している状態
			/// </summary>
			public bool IsReactionRequested
			{
				get
				{
					// Includes cancel, so after a cancel the reaction buttons are neither
					// requested again nor kept from being erased.
					return IsCancelRequested
						|| IsRonRequested
						|| IsPonRequested
						|| IsChiRequested
						|| IsMinKanRequested
						|| IsNagashiManganRequested;
				}
			}

			//---ここまでリクエスト状態---

			/// <summary>
			/// ロン
			/// </summary>
			public bool IsRonEnable
			{
				get;
				set;
			}

			/// <summary>
			/// ポン
			/// </summary>
			public bool IsPonEnable
			{
				get;
				set;
			}

			/// <summary>
			/// チー
			/// </summary>
			public bool IsChiEnable
			{
				get;
				set;
			}

			/// <summary>
			/// 大明槓
			/// </summary>
			public bool IsMinKanEnable
			{
				get;
				set;
			}

			/// <summary>
			/// 流し満貫
			/// </summary>
			public bool IsNagashiManganEnable
			{
				get;
				set;
			}

			/// <summary>
			/// リアクションを許可している状態
			/// </summary>
			public bool IsReactionEnable
			{
				get
				{
					// Any reaction still on offer. The process* methods finish at once when this
					// is false.
					return IsRonEnable
						|| IsPonEnable
						|| IsChiEnable
						|| IsMinKanEnable
						|| IsNagashiManganEnable;
				}
			}

			/// <summary>
			/// 選択された鳴きパターン
			/// </summary>
			public NakiPattern nakiPattern
			{
				// Call pattern chosen for pon, chi or open kan; it is null until the button
				// delegate, OnGUI or the time-out handler picks one.
				set;
				get;
			}
		}
	}
}
