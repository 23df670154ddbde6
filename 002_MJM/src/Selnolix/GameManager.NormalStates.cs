/*
 * Runs the normal-mode part of the game's state machine. GameNormalChangeState maps each GameState
 * to a coroutine. Each coroutine records its state, drives buttons, animations and server calls,
 * and finishes by requesting the state it was given as next. The coroutines pass data through
 * shared fields. mPais is the 14-slot hand, mSubFlowController is the current sub-flow that
 * SubFlowCoroutine steps, and mMainButtonPushType, mResignButtonPushType and mSutePaiId carry
 * player input. The tile buttons run a second small state machine: SetPaiButton only stores a
 * request, and PaiButtonFlow switches to that flow when the running one ends.
 */
using Api;
using Api.Container;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Menu;
using UnityEngine.UI;
using Selnolix.Mahjong;
using System.Linq;
using RENVOFEN.ZENROTOR.Casino.SelnoLix;
using BribeVex;
using MJM.SystemUI;
using ApiClient = Api.ApiClient;

namespace Selnolix
{
    public partial class GameManager : SingletonMonoBehaviour<GameManager>
    {
        /// <summary>
        /// ゲーム稼働ステート、通常通過
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private IEnumerator GameNormalChangeState(GameState state)
        {
            // Each branch only builds the coroutine and returns it; the caller steps it. The
            // second argument is the state that handler requests when it finishes, so the order of
            // the round is set by these arguments and not inside the handlers.
            if (state == GameState.BetWait)
            {
                return GameStateNormalBetWait(state, GameState.BetRun);
            }
            else if (state == GameState.BetRun)
            {
                return GameStateBetRun(state);
            }
            else if (state == GameState.StartEffect)
            {
                return GameNormalStateStartEffect(state, GameState.YakuCheck); ;
            }
            else if (state == GameState.YakuCheck)
            {
                return GameStateYakuCheck(state);
            }
            else if (state == GameState.UserWait)
            {
                return GameNormalStateUserWait(state); ;
            }
            else if (state == GameState.SuteRun)
            {
                return GameNormalStateSuteRun(state, GameState.ShootWait);
            }
            else if (state == GameState.AgariRun)
            {
                return GameNormalStateAgariRun(state, GameState.Result);
            }
            else if (state == GameState.TouryoRun)
            {
                return GameNormalStateTouryoRun(state, GameState.BetWait);
            }
            else if (state == GameState.RyukyokuRun)
            {
                return GameNormalStateRyukyokuRun(state, GameState.BetWait);
            }
            else if (state == GameState.ShootWait)
            {
                return GameStateShootWait(state, GameState.ShootRun);
            }
            else if (state == GameState.ShootRun)
            {
                return GameStateShootRun(state, GameState.BallEnter);
            }
            else if (state == GameState.BallEnter)
            {
                return GameStateBallEnter(state);
            }
            else if (state == GameState.RetryRun)
            {
                return GameStateRetryRun(state, GameState.ShootWait);
            }
            else if (state == GameState.ShootCheck)
            {
                // ShootCheck is served by GameStateMP, which then goes on to UserWait.
                return GameStateMP(state, GameState.UserWait);
            }
            else if (state == GameState.Result)
            {
                return GameNormalStateResult(state, GameState.BetWait);
            }
            else if (state == GameState.ModeChange)
            {
                // mGameModeNext is set by the Agari and Ryukyoku server callbacks. Any mode other
                // than the two bonus modes falls back to dealing a new hand.
                switch (mGameModeNext)
                {
                    case GameMode.YakumanBonus:
                        return GameStateModeChange_YakumanBonus(state);
                    case GameMode.ParenChallenge:
                        return GameStateModeChange_ParenChallenge(state);
                    default:
                        return GameNormalStateStartEffect(state, GameState.YakuCheck);
                }
            } else if (state == GameState.CheckInterrupt) {
                return GameStateCheckInterrupt();
            }
            //
            return GameNormalStateNone(state);
        }

        /// <summary>
        /// Any state not handled above ends up here. It records the state and idles until some
        /// other code requests a different one. If the request already differs, it ends at once.
        /// </summary>
        private IEnumerator GameNormalStateNone(GameState state)
        {
            //制御ステートに状態を記録
            mGameStateNormal = state;
            while (mGameStateNormal == mGameStateNormalRequest)
            {
                yield return null;
            }
        }

        /// <summary>
        /// コイン投入ステート初回の通過ステート
        /// </summary>
        /// <param name="state">現在のステート</param>
        /// <param name="next">次のステート</param>
        /// <returns></returns>
        private IEnumerator GameStateNormalBetWait(GameState state, GameState next)
        {

            //制御ステートに状態を記録
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));
            // This state records itself through setModeState, while most later states assign
            // mGameStateNormal directly.
            setModeState(state);

            //ボタンの制御
            SetReachButton(ReachButtonType.None);
            // The Bet button is shown here. The loop below waits until button handling elsewhere
            // sets mMainButtonPushType to Bet.
            SetMainButton(MainButtonType.Bet);
            SetExitButton(ExitButtonType.Exit);
            //１フレーム待つ
            yield return null;

            while (true)
            {
                if (mMainButtonPushType == MainButtonType.Bet)
                {
                    JanQAPI api = GlobalSceneManager.GetJanQAPI();
                    spGsCmnRes cmn = api.GetSpCommonObject();
                    // Funds are checked against the player's mjchip, gold and cchip at the current
                    // bet rate, all read from the common server response.
                    if (!Casino.Functions.CheckFundageEnough(cmn.usr.mjchip, cmn.usr.gold, cmn.usr.cchip, cmn.bet.betRate))
                    {
                        RequestFundageCheckFailureDialog();
                        // Clearing the press means a fresh check happens only when the player
                        // presses Bet again. Without it, every frame would retry the check.
                        mMainButtonPushType = MainButtonType.None;
                        yield return null;
                        continue;
                    }
                    // Only a Bet press that passes the funds check leaves the loop.
                    break;
                }
                yield return null;
            }
            //
            SetMainButton(MainButtonType.None);
            yield return null;

            //次のステートへ移行
            setModeRequest(next);

            // This closes a failure dialog that is still open once a bet goes through. dialogTask
            // then sees the field null, leaves its loop and clears m_dialog_task.
            disposeDialog();
        }
        /// <summary>
        /// m_dialog_task guards against a second dialog. It stays set until dialogTask finishes.
        /// </summary>
        public void RequestFundageCheckFailureDialog()
        {
            if (m_dialog_task == null)
            {
                m_dialog_task = CoroutineBeh.StartCoroutine(dialogTask());
            }
        }
        private IEnumerator dialogTask()
        {
            bool is_waiting = true;

            // The dialog gets a one-element ButtonType array of its default value. The listener
            // fires once on any push and releases the wait below.
            m_message_dialog = new MessageDialog_IgnoreBackKey(MJM.MjWords.CASINO_FUNDAGE_CHECK_IS_FAILED, new MJM.SystemUI.MessageDialog.ButtonType[1]);
            m_message_dialog.OnPush.AddOnceEventListener(
                (MJM.SystemUI.MessageDialog.ButtonType btn) => { is_waiting = false; }
            );

            // The wait ends on a button push or when disposeDialog elsewhere nulls
            // m_message_dialog.
            while (is_waiting && m_message_dialog != null)
                yield return new WaitForEndOfFrame();
            disposeDialog();

            m_dialog_task = null;
        }
        /// <summary>
        /// Safe to call repeatedly: after the first call the field is null and nothing happens.
        /// </summary>
        private void disposeDialog()
        {
            if (m_message_dialog != null)
            {
                m_message_dialog.Dispose();
                m_message_dialog = null;
            }
        }

        /// <summary>
        /// 配牌
        /// </summary>
        private IEnumerator GameNormalStateStartEffect(GameState state, GameState next)
        {
            // The deal state. It fetches the hand from the server, plays the deal animations,
            // applies the dora and then requests next (YakuCheck).
            mGameStateNormal = state;
            //制御ステートに状態を記録
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));

            //ショット位置リセット
            SetAnimeTrigger(EntryId.UI_Right, -899110164, true, true);

            //配牌、表ドラ抽選待ち
            StartLoading();
            ApiClient client = new ApiClient();
            // SetHaipai returns an enumerator kept in mSubFlowController. Its callback loads the
            // hand and sets the ball maximum and the current ball count.
            mSubFlowController = client.SetHaipai(bet =>
            {
                SetHaipai(bet.haipai_data);
                this.mMaxBalls = bet.ball_max;
                this.mBalls = bet.ball_count;
                this.SetBallCount(this.mBalls);
            }, GameMode.Normal);
            // This yields one frame per step until SubFlowCoroutine returns false. The same
            // pattern is used for every sub-flow in this file.
            while (SubFlowCoroutine())
            {
                yield return null;
            }
            ExitLoading();
            ResultClose();

            //ボタン配牌演出待ち
            while (AnimePaiButtonEnd() == false)
            {
                yield return null;
            }
            // Clears the dora tint on every button before the new dora is applied by
            // UpdatePaiImage below.
            resetPaiColor();

            //配牌演出
            mSubFlowController = TehaiNormalIn();

            // long-timeoutのトラブル対策。ゲームマネージャ生成後に、リーチフラグが立ったら反映する
            GameManager gameManager = GameManager.Instance;
            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            JanQAPI.spPlayerDahai dahai = api.GetSpPlayerDahai();
            // If the server's stored discard record already has richi set, reach is forced back on
            // before the deal animation finishes.
            if (dahai != null && dahai.richi == true)
            {
                gameManager.ForcedReach();
                gameManager.SetRichi(true);
            }

            while (SubFlowCoroutine())
            {
                yield return null;
            }

            //ドラ表示更新
            DraOpen(EntryId.WS_dora, mDraPaiId.mPaiId, PaiGrafic.Normal);

            //牌画像表示更新
            UpdatePaiImage();

            //ドラエフェクト
            mSubFlowController = SetDoraEffectAll();
            while (SubFlowCoroutine())
            {
                yield return null;
            }

            MakeResult();

            //次のステートへ移行
            SetNormalRequest(next);
        }

        /// <summary>
        /// 配牌後からツモ捨てと選択の３手順をループ
        /// </summary>
        private IEnumerator GameNormalStateUserWait(GameState state)
        {
            //保存用
            SelnolixPlayLog play_log = new SelnolixPlayLog(1, -1, mPais, mBalls, -1, (int)mDraPaiId.mPaiId, (int)mUraDraPaiId.mPaiId, mShotArea, mShotEntry - 1, (int)mSutePaiId.mPaiId, mIsReach ? 1 : 0, 0, 0, 0);
            // Saves a snapshot at the start of every turn. The twelfth argument is 0 here, and it
            // is 1 in AgariRun and RyukyokuRun, which also pass points and han in the last two.
            savePlayLog(play_log);

            //制御ステートに状態を記録
            setModeState(state);
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));

            //アガリ候補が存在すれば、表示アニメ制御を開始する
            bool guide = false;
            // With a tenpai hand, a new guide overlay is built and guide is set so it is destroyed
            // after the loop. When mIsHuoLiao is already true, only the per-slot wait table is
            // rebuilt and no overlay is created.
            if (Mahjong.JudgeHuoLiao.isTenpai() || this.mIsHuoLiao)
            {
                if (this.mIsHuoLiao)
                {
                    makeAgariPaiList();
                }
                else
                {
                    SetPaiButtonGuide();
                    guide = true;
                }
            }
            SetBallCount(this.mBalls);
            SetAnimeTrigger(EntryId.Tehai_Bg, -1674441366, true, true);

            // The loop treats a non-blank mSutePaiId as the player's discard. Without this reset,
            // the previous turn's discard would end the turn at once.
            mSutePaiId.SetBlank();
            SetPaiButton(PaiButtonType.Sute);

            // Setting -1 forces a highlight refresh for the first tile the player raises.
            mSelectOld = -1;

            GameState next = GameState.None;
            // This loop exits on Agari, on a confirmed resign, on a discard, or when another state
            // is requested from outside.
            while (mGameStateNormal == mGameStateNormalRequest)
            {
                if (mMainButtonPushType == MainButtonType.Agari)
                {
                    //上がり演出へ
                    next = GameState.AgariRun;
                    break;
                }
                else if (mSelectOld != mPaiUpSelectIndex && mPaiUpSelectIndex >= 0)
                {
                    // Runs only when the raised tile changes. In reach, it darkens the waits of
                    // slot 13 from AgariPaiList. Otherwise it shows the mShantenUPList entry for
                    // the raised tile's id, or clears the marks if there is none.
                    if (mIsReachOld == true)
                    {
                        //Yaku_index13
                        SetNyukyuBlack(GetMachiPaiList(13).ToArray());
                    }
                    else if (mShantenUPList.ContainsKey((int)mPais[mPaiUpSelectIndex].mPaiId))
                    {
                        SetNyukyuBlack(mShantenUPList[(int)mPais[mPaiUpSelectIndex].mPaiId].ToArray());
                    }
                    else
                    {
                        SetNyukyuBlack(null);
                    }

                    mSelectOld = mPaiUpSelectIndex;
                }
                // ResignSelect runs inline while this loop waits. Only ResignOk sends the give-up
                // and leaves; any other answer keeps the turn going.
                if (mResignButtonPushType == ResignButtonType.Resign)
                {
                    //リザインの演出を呼ぶ
                    mSubFlowController = ResignSelect();
                    while (SubFlowCoroutine())
                    {
                        yield return null;
                    }
                    if (mResignButtonSelect == ResignButtonType.ResignOk)
                    {
                        JanQAPI jApi = GlobalSceneManager.GetJanQAPI();
                        jApi.sendGiveUp();
                        //送信をキャッチしてOKとする
                        GameManager gm = GameManager.Instance;
                        gm.isSendStart = false;
                        next = GameState.TouryoRun;
                        break;
                    }
                }
                // A discard is recorded into mSutePaiId by the tile-button flow. Seeing it here
                // ends the turn and moves to SuteRun.
                if (mSutePaiId.IsBlank() == false)
                {
                    //捨てる
                    MainButtonCap();
                    next = GameState.SuteRun;
                    break;
                }
                yield return null;
                // next follows the current request, so an exit caused by an outside request
                // re-requests that same state. If the request differs before the first pass, next
                // stays None.
                next = mGameStateNormalRequest;
            }
            // The overlay is destroyed only if this turn created it.
            if (guide)
            {
                ResetPaiButtonGuide();
                UnityEngine.Object.Destroy(AgariNaviObj);
                AgariNaviObj = null;
            }
            // All input is disabled on every exit path before the next state starts.
            SetPaiButton(PaiButtonType.None);
            SetMainButton(MainButtonType.None);

            SetResignButton(ResignButtonType.Disable);

            //次のステートへ移行
            SetNormalRequest(next);
        }

        /// <summary>
        /// ユーザーが捨てたあと、通信と演出
        /// </summary>
        private IEnumerator GameNormalStateSuteRun(GameState state, GameState next)
        {

            //制御ステートに状態を記録
            mGameStateNormal = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));

            //何かエントリが残っていたら破壊処理を行う
            ResetEntryWithDestroy(EntryId.Shanten_ef);

            // Cleared so the wait on SubFlowCoroutine below ends at once, unless the reach telop
            // is assigned in the switch.
            mSubFlowController = null;
            //確定残り枚数
            if (this.mIsHuoLiao)
            {
                SetAnimeTrigger(EntryId.Tumo_Effect, 2100644650, true, true); //found Tumo_Effect/Yaku_Tumo成立
            }

            //リーチ処理
            switch (mReachButtonType)
            {
                // Reach means reach is already declared, so nothing changes. ReachOn means the
                // player armed reach: it is declared only if isSutePai accepts the discarded tile,
                // and otherwise it is disarmed. Any other state resets the button unless reach is
                // already active.
                case ReachButtonType.Reach:
                    break;
                case ReachButtonType.ReachOn:
                    if (Selnolix.Mahjong.JudgeHuoLiao.isSutePai((int)this.mSutePaiId.mPaiId, this.mIsHuoLiao) == true)
                    {
                        SetReachButton(ReachButtonType.Reach);
                        mIsReach = true;
                        JanQAPI janqkAPI = GlobalSceneManager.GetJanQAPI();
                        // The reach counts as a double reach when GetNbSutehai() returns 0 at the
                        // moment reach is declared.
                        if (janqkAPI.GetNbSutehai() == 0)
                        {
                            mIsDoubleReach = true;
                        }

                        BgmChange("BGM_REACH", "Selnolix/Main", 400, 400, 0);
                        // The reach telop is only assigned to mSubFlowController here. It is
                        // waited on after the discard request and the tile animation.
                        mSubFlowController = TelopReach(mSutePaiId.mIndex);
                    }
                    else
                    {
                        SetReachButton(ReachButtonType.None);
                    }
                    break;
                default:
                    if (mIsReach == false)
                    {
                        SetReachButton(ReachButtonType.None);
                    }

                    break;
            }

            //捨て牌
            StartLoading();

            ApiClient client = new ApiClient();
            // The discard request sends the reach flag, the slot index and the tile id. Its
            // enumerator is stepped directly, not through mSubFlowController, which may already
            // hold the reach telop.
            IEnumerator controller = client.Dahai(() => {}, mIsReach, mSutePaiId.mIndex, (int)mSutePaiId.mPaiId);
            while (controller.MoveNext())
            {
                yield return null;
            }
            ExitLoading();

            //ぼかし処理
            if (mIsReachOld == false)
            {
                // This is skipped when reach was already active before this discard. The shanten
                // counter is refreshed when the value changes or is 0, but is not shown once reach
                // is declared. For example, 2→1 shows 1, 2→2 shows nothing, and 0 is shown every
                // time.
                mIsHuoLiao = Mahjong.JudgeHuoLiao.isHuoLiao(mPais);
                int syanten = Mahjong.JudgeHuoLiao.minSyantenNum();
                if (mShantenNum != syanten || syanten == 0)
                {
                    if (mIsReach == false)
                    {
                        SetSyantenCount(syanten);
                    }
                    mShantenNum = syanten;
                }

                // If the discarded tile had an entry in mShantenUPList, the darkened set is
                // rebuilt by CreatePaiBlack for the new shanten and the discarded slot.
                if (mShantenUPList.ContainsKey((int)mSutePaiId.mPaiId))
                {
                    List<int> miss = mShantenUPList[(int)mSutePaiId.mPaiId];
                    List<int> match = CreatePaiBlack(syanten, mSutePaiId.mIndex);
                    SetNyukyuBlack(match.ToArray());
                }
            }
            //捨て牌演出
            SetAnimeTrigger(EntryId.Tehai_Bg, 334568355, true, true); //found Tehai_Bg/Storap_30

            //ツモ
            SetPaiButton(PaiButtonType.Wait);

            //捨て、ツモ画像入力
            //捨て演出とツモ演出は別処理としているが、両方ともキャンセルされることはない
            //演出完了を待つ
            while (mWaitPaiAnime != 0)
            {
                yield return null;
            }

            while (SubFlowCoroutine())
            {
                yield return null;
            }

            DestoryTehaiWaitAgariEffect();

            // Cleared so the coming shoot phase starts without a retry.
            mShotRetry = false;

            //次のステートへ移行
            SetNormalRequest(next);
            yield break;
        }

        /// <summary>
        /// ユーザーがアガリを催促した直後の制御
        /// </summary>
        private IEnumerator GameNormalStateAgariRun(GameState state, GameState next)
        {
            // Resign is hidden and the music stops before the win sequence begins.
            SetResignButton(ResignButtonType.None);
            BgmChange("BGM_ALL_STOP", "Selnolix/Main", 400, 400, 0);
            SetPaiBack();

            //制御ステートに状態を記録
            mGameStateNormal = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));

            SetSyantenCount(99);
            //アガリ演出開始
            //Yaku_Agari_Tsumo_Effect_in
            SetAnimeTrigger(EntryId.Tumo_Effect, 2100644650, true, true);
            // Waits for the main button to settle at None, which UserWait requested when it ended.
            while (mMainButtonType != MainButtonType.None)
            {
                yield return null;
            }

            StartLoading();

            ApiClient client = new ApiClient();
            // The server result stores the next mode, coin amounts and counters.
            // GameNormalStateResult compares mGameModeNext with mGameMode to decide whether a mode
            // change follows.
            mSubFlowController = client.Agari(agari =>
            {
                this.mGameModeNext = (GameMode)agari.next_mode;
                this.mGetCoins = agari.get_coin;
                this.mGetTotalCoins = agari.get_total_coin;
                this.mGetCoinOdds = agari.coin_odds;
                this.mBonusCount = agari.yakuman_renchan;
                this.mParenCount = agari.agari_count;
                this.mYakumanCount = agari.yakuman_count;
            }, GameMode.Normal);
            while (SubFlowCoroutine())
            {
                yield return null;
            }
            ExitLoading();

            int _han;
            int _point;
            // Normal play logs mResultHan and mGetCoins as they are. In bonus play the multiplier
            // is mResultScore+1. For example, with mResultScore 2 and mGetCoins 50, the log gets
            // han 300 and points 150.
            if (this.mIsBonus == false)
            {
                _han = mResultHan;
                _point = mGetCoins;
            }
            else
            {
                //面前チャレンジで１，２，３倍ならレートを倍にしてそのだけ獲得コインを減らす
                _han = (mResultScore + 1) * 100;
                _point = mGetCoins * (mResultScore + 1);
            }

            SelnolixPlayLog play_log = new SelnolixPlayLog(1, -1, mPais, mBalls, -1, (int)mDraPaiId.mPaiId, (int)mUraDraPaiId.mPaiId, mShotArea, mShotEntry - 1, (int)mSutePaiId.mPaiId, mIsReach ? 1 : 0, 1, _point, _han);
            // Logs the finished hand with flag 1 plus the points and han worked out above.
            savePlayLog(play_log);

            //ほか牌使用不可
            SetPaiButton(PaiButtonType.None);
            // Passing false redraws the hand without sorting, so the tiles keep their positions
            // for the win display.
            UpdatePaiImage(false);

            //演出
            ExitReach();
            SetReachButton(ReachButtonType.None);
            SetAnimeTrigger(EntryId.Tehai_Bg, 334568355, true, true); //found Tehai_Bg/Storap_30

            // The win telop runs to the end before the effects are removed and next (Result) is
            // requested.
            mSubFlowController = TelopWin();
            while (SubFlowCoroutine())
            {
                yield return null;
            }

            DestoryTehaiWaitAgariEffect();

            DestoryTehaiAgariPushEffect();

            SetNormalRequest(next);
        }

        /// <summary>
        /// ユーザーが全ツッパを催促した直後の制御
        /// </summary>
        private IEnumerator GameNormalStateTouryoRun(GameState state, GameState next)
        {
            //制御ステートに状態を記録
            mGameStateNormal = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));

            // Clears the darkened marks left by UserWait.
            SetNyukyuBlack(null);

            // Waits until the resign button reaches Disable, as UserWait requested when it ended.
            while (mResignButtonType != ResignButtonType.Disable)
            {
                yield return null;
            }

            // Polls for the give-up response that sendGiveUp started in UserWait. Once
            // CheckTimeout reports a timeout, a logout is requested on each frame while the loop
            // keeps waiting for the response.
            CasinoAPI.CheckTimeout checkTimeout = new CasinoAPI.CheckTimeout();
            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            StartLoading();
            while (api.GetSpGiveup() == null)
            {
                if (checkTimeout.IsTimeout())
                {
                    api.MakeSpLogout(CasinoAPI.Logoutreason.LO_REASON_TIMEOUT);
                }
                yield return null;
            }
            // The stored response is deleted so a later give-up waits for a new one.
            api.DeleteSpGiveup();
            ExitLoading();

            //残り牌の表示を元に戻す
            SetPaiBack();
            yield return null;

            //ほか牌使用不可
            SetPaiButton(PaiButtonType.None);
            // Redraws without sorting so the final hand stays in place.
            UpdatePaiImage(false);

            SetReachButton(ReachButtonType.None);
            SetAnimeTrigger(EntryId.Tehai_Bg, 334568355, true, true); //found Tehai_Bg/Storap_30


            BgmChange("BGM_NORMAL", "Selnolix/Main", 400, 400, 0);
            // The resign telop finishes before next (BetWait) is requested.
            mSubFlowController = TelopResign();

            while (SubFlowCoroutine())
            {
                yield return null;
            }

            DestoryTehaiWaitAgariEffect();

            //次のステートへ移行
            SetNormalRequest(next);
            yield return null;
        }

        /// <summary>
        /// ユーザーが全ツッパ後の流局制御
        /// </summary>
        private IEnumerator GameNormalStateRyukyokuRun(GameState state, GameState next)
        {
            //制御ステートに状態を記録
            mGameStateNormal = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));

            SetNyukyuBlack(null);

            // Logs the drawn hand with flag 1 and zero points and han.
            SelnolixPlayLog play_log = new SelnolixPlayLog(1, -1, mPais, mBalls, -1, (int)mDraPaiId.mPaiId, (int)mUraDraPaiId.mPaiId, mShotArea, mShotEntry - 1, (int)mSutePaiId.mPaiId, mIsReach ? 1 : 0, 1, 0, 0);
            savePlayLog(play_log);

            //ほか牌使用不可
            SetPaiButton(PaiButtonType.None);
            UpdatePaiImage(false);
            ExitReach();

            SetReachButton(ReachButtonType.None);
            SetAnimeTrigger(EntryId.Tehai_Bg, 334568355, true, true); //found Tehai_Bg/Storap_30

            //ダウン演出
            BgmChange("BGM_NORMAL", "Selnolix/Main", 400, 400, 0);
            StartLoading();
            //送信
            ApiClient client = new ApiClient();
            // Only the next mode is taken from the draw result. It is used when a later state
            // leads into ModeChange.
            mSubFlowController = client.Ryukyoku(ryu =>
            {
                mGameModeNext = (GameMode)ryu.next_mode;
            });
            while (SubFlowCoroutine())
            {
                yield return null;
            }
            ExitLoading();
            // TelopDown is told whether the hand was tenpai, judged again at this point.
            mSubFlowController = TelopDown(Mahjong.JudgeHuoLiao.isTenpai());
            while (SubFlowCoroutine())
            {
                yield return null;
            }
            DestoryTehaiWaitAgariEffect();

            //次のステートへ移行
            SetNormalRequest(next);

        }

        /// <summary>
        /// ユーザーのアガリ後、連莊や清算といった処理
        /// </summary>
        private IEnumerator GameNormalStateResult(GameState state, GameState next)
        {
            //制御ステートに状態を記録
            mGameStateNormal = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));

            //ボーナスリザルト開始
            mSubFlowController = ResultOpen(mYakuLists.ToArray(), mResultScore);
            // The result screen shows the yaku list and mResultScore, and the music switches after
            // it closes.
            while (SubFlowCoroutine())
            {
                yield return null;
            }

            //コイン表示更新
            BgmChange("BGM_NORMAL", "Selnolix/Main", 400, 400, 0);
            // If the mode is unchanged, play returns to next (BetWait). Otherwise ModeChange is
            // requested, and the dispatcher routes it by mGameModeNext.
            if (mGameModeNext == mGameMode)
            {
                SetNormalRequest(next);
            }
            else
            {
                SetNormalRequest(GameState.ModeChange);
            }

            yield return null;
        }

        /// <summary>
        /// 通常出目ロード
        /// </summary>
        /// <returns></returns>
        private IEnumerator GameNormalLoad(GameState next)
        {
            // The state request is made first, and the music choice below does not affect it.
            SetNormalRequest(next);

            bool isReachByRecovery = false;
            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            // Every step is null-checked, so missing recovery data falls back to the normal music.
            // The reach music is chosen only when a recovery response exists and its discard
            // record has richi set.
            if (api != null && api.GetSpRecoverySelnoLix() != null)
            {
                spGsCmnRes cmn = api.GetSpCommonObject();
                if (cmn != null)
                {
                    spPlayerDahai dahai = cmn.dahai;
                    if (dahai != null)
                    {
                        isReachByRecovery = dahai.richi;
                    }
                }
            }

            if (isReachByRecovery)
            {
                BgmChange("BGM_REACH", "Selnolix/Main", 400, 400, 0);
            }
            else
            {
                BgmChange("BGM_NORMAL", "Selnolix/Main", 400, 400, 0);
            }

            yield return null;
        }

        /// <summary>
        /// 通常出目アンロード
        /// </summary>
        /// <returns></returns>
        private IEnumerator GameNormalUnload()
        {
            // Two frames pass before the forced collection and the unloading of unused Unity
            // assets.
            yield return null;
            yield return null;

            //メモリ関連のガーべジコレクションを強制実行
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }


        //牌ボタン
        public void SetPaiButton(PaiButtonType button)
        {
            // This only stores the request. PaiButtonFlow starts the matching flow once the
            // current one finishes.
            mPaiButtonRequest = button;
        }

        public void UpdatePaiImage(bool isOrder = true, PaiGrafic pai_type = PaiGrafic.Normal)
        {
            // Sorting reorders mPais by tile id, so slot positions change. Pass false to keep the
            // current positions, as the end-of-hand states do.
            if (isOrder == true)
            {
                //ソートしてテーブルを入れ替え
                mPais = mPais.OrderBy(n => (int)n.mPaiId).ToArray();
            }
            // Always visits 14 slots, so mButtons and mPais must each hold at least 14 entries.
            for (int tehaiCount = 0; tehaiCount < 14; tehaiCount++)
            {
                MyPaiButton button = UpdatePaiImageDirect(tehaiCount, pai_type);

                // A hidden (blank) slot returns null and gets no animation, and neither does a
                // button whose animator is not initialized yet.
                if (button != null && button.mAnimater.isInitialized == true)
                {
                    button.SetAnime(-787456948, -1560621085); //Series Pai_Hai/Series
                }
            }
        }
        public void SetSuteHaiDirect(int index)
        {
            // Discards the tile in the given slot through the same flow a tap would use.
            MyPaiButton button = mButtons[index];
            PaiButtonFlowSuteClick(button.mAnimater, 446219949, index);
        }

        public void SetTsumoHai(int index, int tsumo = -1528503911)
        {
            // A nonzero mWaitPaiAnime makes SuteRun wait until the draw animation clears it.
            mWaitPaiTusmoIndex = index;
            mWaitPaiAnime = tsumo;
            mWaitPaiAnimeState = -787456948;
            mPaiAnime = null;
        }

        //アガリ専用特殊ボタンを生成
        public void SetPaiButtonGuide()
        {
            // The overlay is built once and reused until UserWait destroys it and nulls
            // AgariNaviObj.
            if (AgariNaviObj == null)
            {
                AssetBundle bundle = GetAssetBundle(AssetBundlePath.E000Common);


                AgariNaviObj = InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common), DataLoadId.AgariNavi, EntryId.UnderCanvas);
                // Index 0 places the overlay before every other child of UnderCanvas.
                AgariNaviObj.transform.SetSiblingIndex(0);
                SetEntry(EntryId.AgariNave, "AgariNavi", EntryId.UnderCanvas);

                //Common/UnderCanvas/Hai/Null//D000    ：    手牌の上に表示されるNull牌
                GameObject pai = bundle.LoadAsset<GameObject>(mLoadNames.mNames[17]);
                // Fills the overlay with 14 "Null" tile copies named with two-digit indexes,
                // matching the hand slots.
                SetChilds(AgariNaviObj.transform, pai, "LayerMiddle/Hai/Null", "D2", 0, 14);

                makeAgariPaiList();

                mReachViewIndex = -1;

            }

            // A slot gets a guide mark only when isSutePai accepts its tile. In reach, only slot
            // 13 is considered.
            for (int i = 0; i < 14; i++)
            {
                if (mIsReach && i != 13)
                {
                    continue;
                }
                //D001    ：    上がり牌候補の２以上の数
                //D002    ：    上がり牌候補の赤ドラ
                if (Mahjong.JudgeHuoLiao.isSutePai((int)mPais[i].mPaiId, this.mIsHuoLiao))
                {
                    mButtons[i].SetGuide(true);
                }

            }
        }

        private void makeAgariPaiList()
        {
            //アガリ牌の網羅情報

            //13枚分塗り絵を作る
            AgariPaiList = new bool[14][];

            //13枚分のアガリ牌が予測済みかどうかを、PAIID番目で管理
            for (int i = 0; i < 14; i++)
            {
                // For each slot whose tile isSutePai accepts, that tile is blanked, SearchAgari
                // runs on the 13 that remain, and the 34-entry result (one per tile kind) is
                // copied into the slot's row. Rows for other slots stay null.
                if (Mahjong.JudgeHuoLiao.isSutePai((int)mPais[i].mPaiId, this.mIsHuoLiao) && AgariPaiList[i] == null)
                {
                    AgariPaiList[i] = new bool[34];
                    PaiId memo = mPais[i].mPaiId;
                    mPais[i].SetBlank();
                    bool[] machi_work = SearchAgariPai.SearchAgari(mPais);
                    for (int j = 0; j < 34; j++)
                    {
                        AgariPaiList[i][j] = machi_work[j];
                    }
                    // The removed tile is put back, so mPais is unchanged when the method returns.
                    mPais[i].Set(memo);
                }
            }
        }

        /// <summary>
        /// After this, GetMachiPaiList returns an empty list for every slot.
        /// </summary>
        private void ReleaseAgariList()
        {
            //アガリ牌網羅情報をクリア
            AgariPaiList = null;
        }

        /// <summary>
        /// Returns the tile-kind indexes marked true in the slot's row. For example, a row true at
        /// 1 and 3 gives [1, 3]. The list is empty when there is no table or the slot has no row.
        /// </summary>
        public List<int> GetMachiPaiList(int idx)
        {
            List<int> machi_list = new List<int>();
            if (AgariPaiList == null)
            {
                return machi_list;
            }
            bool[] agari = AgariPaiList[idx];
            if (agari != null)
            {
                for (int j = 0; j < agari.Length; j++)
                {
                    if (agari[j] == true)
                    {
                        machi_list.Add(j);
                    }
                }
            }
            return machi_list;
        }
        /// <summary>
        /// Builds the hand's groups with tile ids shifted to start at 1. With sute_idx &gt;= 0, the
        /// wait table is rebuilt and the first waiting tile is placed into that slot to complete
        /// the hand. If that slot has no waits, an empty list is returned.
        /// </summary>
        public List<Mentsu> GetMentsu(int sute_idx)
        {

            GameManager ins = GameManager.Instance;

            List<int> machi = null;
            List<Mentsu> res = new List<Mentsu>();

            if (sute_idx >= 0)
            {
                makeAgariPaiList();
                machi = GetMachiPaiList(sute_idx);
                if (machi.Count == 0)
                {
                    return res;
                }
                ins.mPais[sute_idx].mPaiId = (PaiId)machi[0];
            }

            Mentsu work = null;
            AgariPattern pattern;
            List<int> array = new List<int>();
            // The dora list always has the dora, and the ura dora is added only in richi.
            array.Add((int)ins.GetDoraId().mPaiId);
            if (ins.IsRichi())
            {
                array.Add((int)ins.GetUraDoraId().mPaiId);
            }
            // checkYaku fills pattern with the grouping that the branches below read.
            JudgeYaku.checkYaku(ins.mYakuDatas, ins.mPais, array.ToArray(), false, out pattern, PaiId.TON, PaiId.TON);
            // For a thirteen-orphans hand, the substituted slot is blanked again and each
            // remaining tile becomes its own one-tile group.
            if (pattern.type == AGARI.KOKUSI)
            {
                if (sute_idx >= 0)
                {
                    ins.mPais[sute_idx].mPaiId = PaiId.BLANK_ID;
                }
                for (int i = 0; i < ins.mPais.Length; i++)
                {
                    if (ins.mPais[i].mPaiId != PaiId.BLANK_ID)
                    {   
                        List<int> temp = new List<int>();
                        //spに送る牌は1からなのでこうしてあります。。。
                        temp.Add((int)ins.mPais[i].mPaiId + 1);
                        work = new Mentsu(temp);
                        res.Add(work);
                    }
                }
            }
            else if (pattern.type == AGARI.THITOI)
            {
                // For seven pairs, consecutive pattern entries are paired. For example, ids
                // 0,0,4,4 become groups [1,1] and [5,5].
                int count = 0;
                List<int> temp = new List<int>();
                foreach (int id in pattern.pattern)
                {
                    temp.Add(id + 1);
                    count++;
                    if (count == 2)
                    {
                        work = new Mentsu(temp);
                        res.Add(work);
                        count = 0;
                        temp = new List<int>();
                    }
                }
            }
            else
            {
                // A standard hand is read as four groups of three pattern entries followed by a
                // two-entry pair.
                int index = 0;
                for (int i = 0; i < 4; i++)
                {
                    List<int> temp = new List<int>();
                    for (int j = 0; j < 3; j++)
                    {
                        temp.Add(pattern.pattern[index++] + 1);
                    }
                    work = new Mentsu(temp);
                    res.Add(work);
                }
                List<int> temp2 = new List<int>();
                temp2.Add(pattern.pattern[index++] + 1);
                temp2.Add(pattern.pattern[index++] + 1);
                work = new Mentsu(temp2);
                res.Add(work);
            }
            // The substituted slot is left as BLANK_ID, not restored to the tile that was there
            // before.
            if (machi != null)
            {
                ins.mPais[sute_idx].mPaiId = PaiId.BLANK_ID;
                // With fewer than 13 groups, the first occurrence of the substituted winning tile
                // is removed and the method returns. For example, with machi[0] = 4, find is 5,
                // and a group [4,5,6] becomes [4,6].
                if (res.Count < 13)
                {
                    int find = machi[0] + 1;
                    for (int i = 0; i < res.Count; i++)
                    {
                        work = res[i];
                        for (int j = 0; j < work.pais.Count; j++)
                        {
                            if (work.pais[j] == find)
                            {
                                work.pais.RemoveAt(j);
                                return res;
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// ユーザーの手牌にかかる上がり予想の演出を終了させる
        /// </summary>
        public void ResetPaiButtonGuide()
        {
            // Clears the guide mark on every button and hides the overlay entry. The overlay
            // object itself is not destroyed here.
            foreach (MyPaiButton button in mButtons)
            {
                button.SetGuide(false);
            }
            SetActive(EntryId.AgariNave, false);
        }

        private MyPaiButton UpdatePaiImageDirect(int index, PaiGrafic pai_type = PaiGrafic.Normal)
        {
            // The button's parent object is what gets hidden or shown for the slot.
            MyPaiButton button = this.mButtons[index];

            GameObject dflt = button.transform.parent.gameObject;
            // Keeps each tile's stored index equal to its slot, which matters after sorting.
            this.mPais[index].SetIndex(index);
            // A blank slot is hidden and untinted, and null tells the caller to skip its
            // animation.
            if (this.mPais[index].IsBlank())
            {
                dflt.SetActive(false);
                button.SetDoraColor(false);
                return null;
            }
            dflt.SetActive(true);

            //表示画像
            PaiId _id = this.mPais[index].mPaiId;
            // The red-five ids are used only to pick the image. mPaiId stays the plain five, so
            // the dora comparison below ignores red status.
            if (_id == PaiId.MANZU_5 && this.mPais[index].mAkaDora == true)
            {
                _id = PaiId.MANZU_5_AKA;
            }
            else if (_id == PaiId.SOZU_5 && this.mPais[index].mAkaDora == true)
            {
                _id = PaiId.SOZU_5_AKA;
            }
            else if (_id == PaiId.PINZU_5 && this.mPais[index].mAkaDora == true)
            {
                _id = PaiId.PINZU_5_AKA;
            }

            // Both the normal image and the zoomed image get the same tile picture.
            this.mPaiImages[(int)pai_type].SetImage(button.gameObject, _id, "Zugara_XX");
            this.mPaiImages[(int)pai_type].SetImage(button.mZoomObject, _id, "Zugara_XX");

            if (mPais[index].mPaiId == mDraPaiId.mPaiId)
            {
                button.SetDoraColor(true);
            }
            else
            {
                button.SetDoraColor(false);
            }
            return button;
        }


        /// 牌ボタン制御

        private void PaiButtonInit(GameObject root)
        {
            // Looks up "null_00/Tehai/Tile" through "null_13/Tehai/Tile" under root and adds
            // MyPaiButton where it is missing. Paths that are not found are skipped.
            this.mButtons.Clear();
            for (int i = 0; i < 14; i++)
            {
                //牌ボタンを取得
                var path = "null_" + i.ToString("D2") + "/Tehai/Tile";
                Transform button_root = root.transform.Find(path);
                if (button_root != null)
                {
                    MyPaiButton mpb = button_root.gameObject.GetComponent<MyPaiButton>();
                    if (mpb == null)
                    {
                        mpb = button_root.gameObject.AddComponent<MyPaiButton>();
                    }
                    mpb.InitButton(this, i);
                    mButtons.Add(mpb);
                }
            }
            // Type and request both start at End, so the first controller is the End flow.
            this.mPaiButtonType = PaiButtonType.End;
            this.mPaiButtonRequest = PaiButtonType.End;
            this.mPaiButtonController = PaiButtonChange(mPaiButtonRequest);
        }

        private void PaiButtonClear()
        {
            this.mButtons.Clear();
        }


        private void resetPaiColor()
        {
            foreach (MyPaiButton btn in mButtons)
            {
                btn.SetDoraColor(false);
            }
        }


        /// <summary>
        /// 牌ボタンの監視をする
        /// </summary>
        private void PaiButtonFlow()
        {
            // Each call advances the current tile-button flow one step. When it finishes, a new
            // flow is built from mPaiButtonRequest, so a SetPaiButton request takes effect only
            // after the running flow ends.
            if (mPaiButtonController != null)
            {
                //次のモードが来たから、管理を変更する
                if (mPaiButtonController.MoveNext() == false)
                {
                    mPaiButtonController = PaiButtonChange(mPaiButtonRequest);
                }
            }

            //定数後にウインドウを消す
            if (mPaiZoomObject != null)
            {
                // mPaiEnterFrame counts down in seconds, because Time.deltaTime is in seconds. At
                // zero, the zoom window is shown and the reference is dropped so this runs once.
                mPaiEnterFrame -= Time.deltaTime;
                if (mPaiEnterFrame <= 0.0f)
                {
                    mPaiZoomObject.SetZoomWindow(true);
                    mPaiZoomObject = null;
                }
            }
        }

        /// <summary>
        /// 牌ボタンの処理
        /// </summary>
        /// <param name="mode">現在の処理</param>
        /// <returns></returns>
        private IEnumerator PaiButtonChange(PaiButtonType mode)
        {

            //流れを呼ぶ
            if (mode == PaiButtonType.Sute)
            {
                // Sute, Shoot, Wait and End each have their own flow. Any other value, including
                // None, gets the idle flow.
                return PaiButtonFlowSute(mode);
            }
            else if (mode == PaiButtonType.Shoot)
            {
                return PaiButtonFlowSet(mode);
            }
            else if (mode == PaiButtonType.Wait)
            {
                return PaiButtonFlowWaitAnime(mode);
            }
            //待機牌でもタイマーを更新する
            else if (mode == PaiButtonType.End)
            {
                return PaiButtonFlowEnd(mode);
            }
            else
            {
                return PaiButtonFlowNone(mode);
            }
        }

    }
}
