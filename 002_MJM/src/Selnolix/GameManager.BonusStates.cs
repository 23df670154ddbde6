/*
 * Runs the yakuman-bonus and challenge modes of the mahjong ball game as frame-by-frame coroutine
 * state machines, and also holds small helpers for the draw-game screen and tile areas.
 * GameFlowBonus and GameFlowChallenge each step one state enumerator per frame. When that
 * enumerator finishes, they build the next one from the pending request field via
 * GameBonusChangeState or GameChallengeChangeState. Every state handler must post its successor
 * with SetBonusRequest or SetChallengeRequest before it ends, because the dispatcher reads only
 * that field. Handlers share GameManager fields such as mPais, mBalls, the dora ids and the coin
 * counts with the server callbacks from ApiClient. Server calls are bracketed by
 * StartLoading/ExitLoading and run through mSubFlowController and SubFlowCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Api;
using Api.Container;
using Trajectory;
using Selnolix.Mahjong;
using Selnolix.Mahjong.Image;

namespace Selnolix
{
    public partial class GameManager : SingletonMonoBehaviour<GameManager>
    {
        /// <summary>
        /// Returns TrajectoryManager.sAreaMax for ids below 13, for TON and NAN, and for ids of 31
        /// or more. Every other id is at least 13, so the else branch always gives 1. For example,
        /// id 5 or id 31 gives sAreaMax, while an id of 20 that is neither TON nor NAN gives 1.
        /// </summary>
        private int GetRecoveryArea(PaiId pid)
        {
            int ret = 0;
            int id = (int)pid;
            if (id < 13 || pid == PaiId.TON || pid == PaiId.NAN || id >= 31)
            {
                ret = TrajectoryManager.sAreaMax;
            }
            else if (id >= 13)
            {
                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// Copies the draw-game snapshot from the server's common response into the dora, ball
        /// count and hand display. The server sends tile ids one higher than PaiId, so each value
        /// is cast and then reduced by 1; for example, omoDora 1 becomes PaiId value 0. mPais must
        /// hold at least cmn.tehai.Count tiles, because each index of tehai is written into mPais.
        /// </summary>
        public void SetRyukyokuParam(RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnRes cmn)
        {
            mDraPaiId.Set((PaiId)cmn.status.omoDora - 1);
            DraOpen(EntryId.WS_dora, mDraPaiId.mPaiId, PaiGrafic.Normal);

            // The remaining ball count is stored before SetBallCount so that later states read the
            // same value the UI shows.
            mBalls = cmn.status.zandan;
            SetBallCount(mBalls);

            for (int i = 0; i < cmn.tehai.Count; i++)
            {
                mPais[i].mPaiId = (PaiId)cmn.tehai[i] - 1;
            }
            // Redraws the hand only after every tile id has been replaced, so one refresh covers
            // all the changes.
            UpdatePaiImage(false,PaiGrafic.Normal);
        }

        // ------------ ボーナスゲーム ------------------------------ //

        public void SetBonusRequest(GameState state)
        {
            // Posts the bonus state the driver should start next; it takes effect only when the
            // current bonus enumerator ends.
            mGameStateBonusRequest = state;
        }

        public void SetBonusState(GameState state)
        {
            // Records the bonus state that is actually running; the idle and wait loops compare it
            // with the request to detect a change.
            mGameStateBonus = state;
        }

        /// <summary>
        /// Driver for the yakuman-bonus mode; it keeps running only while mGameMode equals
        /// mGameModeRequest. mGames is reset to mMaxGamees on entry.
        /// </summary>
        IEnumerator GameFlowBonus()
        {
            mGameMode = GameMode.YakumanBonus;
            mGamaModeBetNext = GameMode.YakumanBonus;
            mGames = mMaxGamees;

            // Seeds the first handler from whatever bonus request is pending at mode entry.
            mGameBonusController = GameBonusChangeState(mGameStateBonusRequest);
            while (mGameMode == mGameModeRequest)
            {
                // mGameStateRequestが予約されていないなら、更新を行わない。
                if (mGameBonusController != null)
                {
                    // A finished handler is replaced at once by the handler for the request it
                    // posted. If it posted nothing new, the same state starts again.
                    if ( mGameBonusController.MoveNext() == false)
                    {
                        mGameBonusController = GameBonusChangeState(mGameStateBonusRequest);
                    }
                }
                yield return null;
            }
            // Once the mode request differs, the mode is torn down with GameNormalUnload, run step
            // by step through SubFlowCoroutine.
            mSubFlowController = GameNormalUnload();
            while ( SubFlowCoroutine() ) { yield return null; }
        }

        /// <summary>
        /// Maps each bonus-mode state to its handler and fixes the successor passed as next.
        /// Calling these only creates the enumerator; iterator bodies start on the driver's first
        /// MoveNext. ModeChange picks its handler by mGameModeNext, and any unlisted mode falls
        /// into the Normal case. States that are not listed get GameBonusStateNone, which idles
        /// until the request changes.
        /// </summary>
        IEnumerator GameBonusChangeState( GameState state )
        {
            if (state == GameState.BetWait        ) { return GameStateBonusBetWait( state, GameState.BetRun );}
            if (state == GameState.BetRun         ) { return GameStateBetRun( state );}
            if (state == GameState.StartEffect    ) { return GameBonusStateStartEffect( state, GameState.YakuCheck );}
            if (state == GameState.YakuCheck      ) { return GameStateYakuCheck( state );}
            if (state == GameState.UserWait       ) { return GameBonusStateUserWait( state );}
            if (state == GameState.SuteRun        ) { return GameBonusStateSuteRun( state, GameState.ShootWait ); }
            if (state == GameState.AgariRun       ) { return GameBonusStateAgariRun( state, GameState.Result ); }
            if (state == GameState.TouryoRun      ) { return GameBonusStateTouryoRun( state, GameState.BetWait ); }
            if (state == GameState.RyukyokuRun    ) { return GameBonusStateRyukyokuRun( state, GameState.BetWait ); }
            if (state == GameState.ShootWait      ) { return GameStateShootWait( state, GameState.ShootRun );}
            if (state == GameState.ShootRun       ) { return GameStateShootRun( state, GameState.BallEnter );}
            if (state == GameState.BallEnter      ) { return GameStateBallEnter( state );}
            if (state == GameState.RetryRun       ) { return GameStateRetryRun( state, GameState.ShootWait ); }
            if (state == GameState.ShootCheck     ) { return GameBonusStateShootCheck( state, GameState.UserWait );}
            if (state == GameState.Result         ) { return GameBonusStateResult( state, GameState.BetWait );}
            if (state == GameState.ModeChange     )
            {
                switch( mGameModeNext )
                {
                    default:
                    case GameMode.Normal        :   return GameStateModeChange_Normal( state );
                    case GameMode.YakumanBonus  :   return GameStateModeChange_YakumanBonus( state );
                    case GameMode.ParenChallenge:   return GameStateModeChange_ParenChallenge( state );
                }
            }
            if (state == GameState.CheckInterrupt) { return GameStateCheckInterrupt(); }
            return GameBonusStateNone( state );
        }

        /// <summary>
        /// Shows the bonus count, first from mGetTotalCoins and one frame later as an effect from
        /// mBonusCount. It then enables the Free main button and waits until that button has been
        /// pushed. The successor goes through setModeRequest rather than SetBonusRequest.
        /// </summary>
        IEnumerator GameStateBonusBetWait( GameState state, GameState next )
        {
            SetBonusCount( mGetTotalCoins );
            yield return null;

            SetBonusCountEffect( mBonusCount );

            setModeState( state );
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            SetReachButton( ReachButtonType.None );
            SetMainButton(MainButtonType.Free);

            // One frame passes after the button is enabled and before mMainButtonPushType is
            // polled.
            yield return null;
            while ( mMainButtonPushType != MainButtonType.Free ) 
            {
                yield return null;
            }

            SetMainButton( MainButtonType.None );

            yield return null;
            setModeRequest( next );
        }

        /// <summary>
        /// Idle handler for unmapped states: it marks the state as running and yields until someone
        /// posts a different bonus request. Then it ends, so the driver switches.
        /// </summary>
        IEnumerator GameBonusStateNone( GameState state )
        {
            mGameStateBonus = state;
            while ( mGameStateBonus == mGameStateBonusRequest ) 
            {
                yield return null;
            }
        }

        /// <summary>
        /// Deals a bonus hand from the server, forces reach, plays the hand-in and dora effects,
        /// builds the result data and then requests YakuCheck.
        /// </summary>
        IEnumerator GameBonusStateStartEffect( GameState state, GameState next )
        {
            mGameStateBonus = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));
            SetAnimeTrigger( EntryId.UI_Right,   -899110164 );//bet
            StartLoading();

            var client = new ApiClient();
            // The callback fills the hand and both ball counters from the deal; the loop below
            // keeps the state paused until the request has finished.
            mSubFlowController = client.SetHaipai(
                delegate(BetData bet)
                {
                    SetHaipai(bet.haipai_data);
                    mMaxBalls = bet.ball_max;
                    mBalls = bet.ball_count;
                    SetBallCount(mBalls);
                }, GameMode.YakumanBonus );
            while ( SubFlowCoroutine() ) { yield return null; }

            ExitLoading();

            // The tile at index 13 is the one to discard; its id is captured before sorting,
            // because sorting moves it.
            var pai = mPais[13].mPaiId;
            // The hand is reordered by tile id into a new array. Then the first tile with the
            // captured id gives the discard and reach indices. For example, if the captured id
            // also sits at sorted index 4, both indices become 4. If no tile matches, both stay at
            // 13.
            mPais = mPais.OrderBy( n => (int)n.mPaiId ).ToArray() ;

            mReachSuteIndex = 13; mPaiSuteIndex = 13;
            for ( int i=0;i<mPais.Length;i++)
            {
                if (mPais[i].mPaiId == pai)
                {
                    mReachSuteIndex = i; mPaiSuteIndex = i;
                    break;
                }
            }

            ResultClose();
            while (!AnimePaiButtonEnd()) {yield return null;}

            resetPaiColor();

            // Bonus play always runs in reach; reach is forced only when it is not already on,
            // with the reach turn set to 1.
            if ( mIsReach == false)
            {
                ForcedReach();
                mReachTurn = 1;
                mIsReach = true;
            }

            mSubFlowController = TehaiBonusIn();
            while ( SubFlowCoroutine() ) { yield return null; }

            // The winning-tile list is rebuilt after the hand has entered, because it depends on
            // the sorted hand.
            makeAgariPaiList();

            DraOpen(EntryId.WS_dora,mDraPaiId.mPaiId, PaiGrafic.Normal);
            UpdatePaiImage(true,PaiGrafic.Normal);
            mSubFlowController = SetDoraEffectAll(false);
            while ( SubFlowCoroutine() ) { yield return null; }

            // MakeResult runs before YakuCheck is requested, so the yaku check starts with the
            // result prepared here.
            MakeResult();
            SetBonusRequest( next );
        }

        /// <summary>
        /// Waits for the player to either declare agari or pick a discard, after saving a play-log
        /// entry for the turn. Tile guidance appears only when the hand is tenpai and not already
        /// in the mIsHuoLiao state. If mIsHuoLiao is set, only the winning-tile list is rebuilt.
        /// </summary>
        IEnumerator GameBonusStateUserWait( GameState state )
        {
            setModeState( state );
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            // The leading 3 is the value this bonus mode passes, where the challenge mode passes
            // 2. mShotEntry is logged one lower than stored.
            var play_log = new SelnolixPlayLog(3, -1,mPais,mBalls,-1, (int)mDraPaiId.mPaiId,(int)mUraDraPaiId.mPaiId,mShotArea,mShotEntry - 1,(int)mSutePaiId.mPaiId,1,0,0,0);
            savePlayLog(play_log);

            // guide records whether SetPaiButtonGuide ran, so that the guide and AgariNaviObj are
            // torn down only in that case.
            bool guide = false;

            if (JudgeHuoLiao.isTenpai() || mIsHuoLiao)
            {
                if (mIsHuoLiao)
                {
                    makeAgariPaiList();
                }
                else
                {
                    SetPaiButtonGuide();
                    guide = true;
                }
            }

            SetBallCount(mBalls);
            SetAnimeTrigger( EntryId.Tehai_Bg,   -1674441366 );

            mSutePaiId.SetBlank();
            SetPaiButton(PaiButtonType.Sute);

            GameState next = GameState.None;
            // Agari takes priority over a discard chosen in the same frame. Choosing a discard
            // caps the main button before SuteRun is requested.
            while ( mGameStateBonus == mGameStateBonusRequest ) 
            {
                // 上がる
                if (mMainButtonPushType == MainButtonType.Agari)
                {
                    next = GameState.AgariRun;
                    break;
                }

                // 捨てる
                if (mSutePaiId.IsBlank() == false)
                {
                    MainButtonCap();
                    next = GameState.SuteRun;
                    break;
                }
                yield return null;
                // After each frame next takes the current request. If the loop stops because the
                // request was changed elsewhere, that request is posted again rather than
                // overwritten. If the loop stops before any frame passes, next stays None.
                next = mGameStateBonusRequest;
            }

            if (guide)
            {
                ResetPaiButtonGuide();
                Destroy(AgariNaviObj);
                AgariNaviObj = null;
            }
            // The pai, main and resign buttons are all cleared on every exit path before the
            // successor is posted.
            SetPaiButton( PaiButtonType.None );
            SetMainButton( MainButtonType.None );
            SetResignButton(ResignButtonType.None);

            SetBonusRequest( next );
        }

        /// <summary>
        /// Sends the chosen discard to the server with the reach flag, slot index and tile id. It
        /// waits for the tile animation to finish and then requests ShootWait.
        /// </summary>
        IEnumerator GameBonusStateSuteRun( GameState state, GameState next )
        {
            mGameStateBonus = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            // The discard index for reach goes back to 13, the slot that the next drawn tile
            // takes.
            mSubFlowController = null;
            mReachSuteIndex = 13;

            if ( mIsHuoLiao )
            {
                SetAnimeTrigger(EntryId.Tumo_Effect, 2100644650);
            }

            StartLoading();
            var client = new ApiClient();

            // Dahai is stepped directly with MoveNext rather than through mSubFlowController, and
            // its callback does nothing.
            IEnumerator dahaiController = client.Dahai(delegate() {}, mIsReach, mSutePaiId.mIndex, (int)mSutePaiId.mPaiId);
            while(dahaiController.MoveNext()) { yield return null; }
            ExitLoading();

            SetAnimeTrigger( EntryId.Tehai_Bg,   334568355);

            SetPaiButton(PaiButtonType.Wait);
            // mWaitPaiAnime must drop to 0 before the wait/agari effect is destroyed, so the
            // effect is not removed mid-animation.
            while (mWaitPaiAnime != 0) { yield return null; }
            DestoryTehaiWaitAgariEffect();

            // Clearing mShotRetry makes the coming shot a fresh one.
            mShotRetry = false;
            SetBonusRequest( next );
        }

        /// <summary>
        /// Handles a win. It stops the music, waits until the main button type is None, then
        /// fetches the win data from the server, logs the result and plays the win telop before
        /// requesting Result.
        /// </summary>
        IEnumerator GameBonusStateAgariRun( GameState state, GameState next )
        {
            BgmChange("BGM_ALL_STOP", "Selnolix/Main");

            mGameStateBonus = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            SetPaiBack();
            SetSyantenCount( 99 );
            SetAnimeTrigger(EntryId.Tumo_Effect, 2100644650);

            while( mMainButtonType != MainButtonType.None ){ yield return null;}
            StartLoading();

            var client = new ApiClient();
            mSubFlowController = client.Agari(
                delegate(AgariData agari) 
                {
                    // The next mode and all coin figures come from the server; the Result state
                    // later compares mGameModeNext with mGameMode to decide on ModeChange.
                    mGameModeNext = (GameMode)agari.next_mode;
                    mBonusCount = agari.yakuman_renchan;
                    mGetCoins = agari.get_coin;
                    mGetTotalCoins = agari.get_total_coin;
                    mGetCoinOdds = agari.coin_odds;
                    mYakumanCount = agari.yakuman_count;
                }, GameMode.Normal );

            while ( SubFlowCoroutine() ) { yield return null; }
            ExitLoading();

            int han, point;
            // With mIsBonus set, the log stores (mResultScore + 1) × 100 as han and mGetCoins ×
            // (mResultScore + 1) as points. For example, a score of 2 with 50 coins logs 300 and
            // 150. Otherwise the raw han and coins are logged.
            if (mIsBonus)
            {
                han = (mResultScore + 1) * 100;
                point = mGetCoins * (mResultScore + 1);
            }
            else
            {
                han = mResultHan;
                point = mGetCoins;
            }

            var play_log = new SelnolixPlayLog(3, -1,mPais,mBalls,-1, (int)mDraPaiId.mPaiId,(int)mUraDraPaiId.mPaiId,mShotArea,mShotEntry - 1,(int)mSutePaiId.mPaiId,1,1,point,han);
            savePlayLog(play_log);

            SetPaiButton( PaiButtonType.None );
            UpdatePaiImage(false,PaiGrafic.Normal);
            // Reach is left and the reach button hidden before the telop, so no reach UI remains
            // during the win effect.
            ExitReach();
            SetReachButton(ReachButtonType.None);
            SetAnimeTrigger( EntryId.Tehai_Bg,   334568355 );

            mSubFlowController = TelopWin();
            while ( SubFlowCoroutine() ) { yield return null; }

            // 打牌演出にて、Waitのエフェクトが再生中なので、破棄しておく
            DestoryTehaiWaitAgariEffect();
            DestoryTehaiAgariPushEffect();


            SetBonusRequest( next );
        }

        /// <summary>
        /// Logs the state name and returns after one frame without posting a request, so the
        /// driver's next handler comes from whatever bonus request is already pending.
        /// </summary>
        IEnumerator GameBonusStateTouryoRun( GameState state, GameState next )
        {
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));
            yield return null;
        }

        /// <summary>
        /// Ends the bonus run on a draw. It logs the final hand, clears the hand UI, asks the
        /// server for the next mode and plays the draw telop. It then shows the end screen with the
        /// total coins won and waits for the ending jingle. mNyukyu is blacked out first.
        /// </summary>
        IEnumerator GameBonusStateRyukyokuRun( GameState state, GameState next )
        {
            mGameStateBonus = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            SetNyukyuBlack();

            var play_log = new SelnolixPlayLog(3, -1,mPais,mBalls,-1, (int)mDraPaiId.mPaiId,(int)mUraDraPaiId.mPaiId,mShotArea,mShotEntry - 1,(int)mSutePaiId.mPaiId,1,1,0,0);
            savePlayLog(play_log);

            SetPaiButton( PaiButtonType.None );
            UpdatePaiImage(false,PaiGrafic.Normal);
            ExitReach();

            SetReachButton(ReachButtonType.None);

            SetAnimeTrigger( EntryId.Tehai_Bg,   334568355 );

            BgmChange("BGM_ALL_STOP", "Selnolix/Main");

            StartLoading();
            var client = new ApiClient();
            mSubFlowController = client.Ryukyoku(
                delegate(RyukyokuData ryu )
                {
                    mGameModeNext = (GameMode)ryu.next_mode;
                }
            );
            while ( SubFlowCoroutine() ) { yield return null; }
            ExitLoading();

            // The telop is told whether the hand is tenpai at the moment of the draw.
            mSubFlowController = TelopDown(JudgeHuoLiao.isTenpai(),false);
            while ( SubFlowCoroutine() ) { yield return null; }


            BribeVex.JanQAPI api = GlobalSceneManager.GetJanQAPI();
            var cmn = api.GetSpCommonObject();
            // The displayed total comes from the JanQAPI common object's result.win, not from the
            // Agari callback values.
            mGetTotalCoins = cmn.result.win;


            // 終了画面
            AssetBundle commonAsset = GetAssetBundle(AssetBundlePath.E000Common);
            // mResultLoad records which prefab the result window was built from; the entries set
            // here are children found by path under Result_Window.
            mResultLoad = DataLoadId.ResultEnd;
            InstantiatePrefab(commonAsset,DataLoadId.ResultEnd,EntryId.MainCanvas);
            SetEntry(EntryId.Result_Window,"ResultEnd");
            SetEntry(EntryId.Result_Yaku,"LayerMiddle/Count",EntryId.Result_Window);
            SetEntry(EntryId.Result_Score,"LayerMiddle/Total/Num",EntryId.Result_Window);

            NumImage numImage = new NumImage(commonAsset, "ResultTotal", "ResultTotal_Num", "D1", 0, 9);
            // One node name for each digit position, up to six places, which SetPoint uses
            // together with numImage to draw mGetTotalCoins.
            string[] nums = new string[]{"Num_X","Num_X0","Num_X00","Num_X000","Num_X0000","Num_X00000"};
            SetPoint(GetEntry(EntryId.Result_Score),nums, numImage, mGetTotalCoins);

            SetAnimeTrigger(EntryId.Result_Window, 1582911614 );


            BgmChange("JG_YAKUMAN_END", "Selnolix/Main");

            yield return null;

            // The jingle can be cut short by mEffectSkip; otherwise the state holds until it ends.
            while ( isJingle() && mEffectSkip == false)
            {
                yield return null;
            }

            DestoryTehaiWaitAgariEffect();

            // If the server keeps the same mode, the flow returns to BetWait; otherwise it goes to
            // ModeChange, which dispatches on mGameModeNext.
            if (mGameModeNext == mGameMode)
            {
                SetBonusRequest( next );
            }
            else
            {
                SetBonusRequest( GameState.ModeChange );
            }
        }


        /// <summary>
        /// This method is not an iterator, so the state update and log run as soon as the
        /// dispatcher calls it. The returned GameStateMP enumerator then does the work and is given
        /// UserWait as its successor.
        /// </summary>
        IEnumerator GameBonusStateShootCheck(GameState state, GameState next)
        {
            mGameStateBonus = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));
            return GameStateMP( state, GameState.UserWait );
        }


        /// <summary>
        /// Opens the result window with the collected yaku and score, then starts the yakuman
        /// music. When the mode continues, it waits for the jingle (or a skip) and requests
        /// BetWait. When the mode changes, it requests ModeChange at once without waiting. One last
        /// frame is yielded in both cases before the driver switches.
        /// </summary>
        IEnumerator GameBonusStateResult( GameState state, GameState next )
        {
            mGameStateBonus = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            mSubFlowController =  ResultOpen( mYakuLists.ToArray() ,mResultScore );
            while ( SubFlowCoroutine() ) { yield return null; }

            BgmChange("BGM_YAKUMAN", "Selnolix/Main");

            if ( mGameModeNext == mGameMode )
            {
                while ( isJingle() && mEffectSkip == false)
                {
                    yield return null;
                }

                SetBonusRequest( next );
            }
            else
            {
                SetBonusRequest( GameState.ModeChange );
            }

            yield return null;
        }


        /// <summary>
        /// Makes the dora set visible, posts the given bonus state and starts the yakuman music,
        /// finishing after one frame.
        /// </summary>
        IEnumerator GameBonusLoad( GameState next )
        {
            SetActive( EntryId.WS_doras, true) ;

            SetBonusRequest( next );

            BgmChange("BGM_YAKUMAN", "Selnolix/Main");
            yield return null;
        }

        /// <summary>
        /// チャレンジゲーム
        /// </summary>
        public void SetChallengeRequest(GameState state)
        {
            // Challenge-mode counterpart of SetBonusRequest; the challenge driver reads it when
            // its current enumerator ends.
            mGameStateChallengeRequest = state;
        }

        public void SetChallengeState(GameState state)
        {
            // Records the challenge state that is running, which the idle and wait loops compare
            // with the request.
            mGameStateChallenge = state;
        }

        /// <summary>
        /// Challenge-mode driver that mirrors GameFlowBonus over the challenge request and
        /// controller fields; it stops when mGameModeRequest no longer equals mGameMode.
        /// </summary>
        IEnumerator GameFlowChallenge()
        {
            mGameMode = GameMode.ParenChallenge;
            mGamaModeBetNext = GameMode.ParenChallenge;
            mGames = mMaxGamees;

            mGameChallengeController = GameChallengeChangeState(mGameStateChallengeRequest);
            while (mGameMode == mGameModeRequest)
            {
                // mGameStateRequestが予約されていないなら、更新を行わない。
                if (mGameChallengeController != null)
                {
                    if ( mGameChallengeController.MoveNext() == false)
                    {
                        mGameChallengeController = GameChallengeChangeState(mGameStateChallengeRequest);
                    }
                }
                yield return null;
            }
            mSubFlowController = GameNormalUnload();
            while ( SubFlowCoroutine() ) { yield return null; }
        }

        /// <summary>
        /// Maps challenge states to handlers the same way the bonus dispatcher does. The difference
        /// is that ModeChange with ParenChallenge as the next mode goes straight into a fresh
        /// challenge deal instead of a mode-change handler.
        /// </summary>
        IEnumerator GameChallengeChangeState( GameState state )
        {
            if (state == GameState.BetWait        ) { return GameStateChallengeBetWait( state, GameState.BetRun );}
            if (state == GameState.BetRun         ) { return GameStateBetRun( state );}
            if (state == GameState.StartEffect    ) { return GameChallengeStateStartEffect( state, GameState.YakuCheck );}
            if (state == GameState.YakuCheck      ) { return GameStateYakuCheck( state );}
            if (state == GameState.UserWait       ) { return GameChallengeStateUserWait( state );}
            if (state == GameState.SuteRun        ) { return GameChallengeStateSuteRun( state, GameState.ShootWait ); }
            if (state == GameState.AgariRun       ) { return GameChallengeStateAgariRun( state, GameState.Result ); }
            if (state == GameState.TouryoRun      ) { return GameChallengeStateTouryoRun( state, GameState.BetWait ); }
            if (state == GameState.RyukyokuRun    ) { return GameChallengeStateRyukyokuRun( state, GameState.BetWait ); }
            if (state == GameState.ShootWait      ) { return GameStateShootWait( state, GameState.ShootRun );}
            if (state == GameState.ShootRun       ) { return GameStateShootRun( state, GameState.BallEnter );}
            if (state == GameState.BallEnter      ) { return GameStateBallEnter( state );}
            if (state == GameState.RetryRun       ) { return GameStateRetryRun( state, GameState.ShootWait ); }
            if (state == GameState.ShootCheck     ) { return GameChallengeStateShootCheck( state, GameState.UserWait );}
            if (state == GameState.Result         ) { return GameChallengeStateResult( state, GameState.BetWait );}
            if (state == GameState.ModeChange     )
            {
                switch( mGameModeNext )
                {
                    default:
                    case GameMode.Normal        :   return GameStateModeChange_Normal( state );
                    case GameMode.YakumanBonus  :   return GameStateModeChange_YakumanBonus( state );
                    case GameMode.ParenChallenge:   return GameChallengeStateStartEffect( state, GameState.YakuCheck );
                }
            }
            if (state == GameState.CheckInterrupt) { return GameStateCheckInterrupt(); }

            return GameChallengeStateNone(state);
        }

        /// <summary>
        /// Idles in an unmapped challenge state until a different challenge request is posted.
        /// </summary>
        IEnumerator GameChallengeStateNone( GameState state )
        {
            mGameStateChallenge = state;
            while ( mGameStateChallenge == mGameStateChallengeRequest ) { yield return null;}
        }

        /// <summary>
        /// Unlike the bonus BetWait, this clears mIsReach and mIsReachOld, so StartEffect's forced
        /// reach runs again for every challenge hand. No bonus count is shown.
        /// </summary>
        IEnumerator GameStateChallengeBetWait( GameState state, GameState next )
        {
            setModeState( state );
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            SetReachButton( ReachButtonType.None );
            mIsReach = false;
            mIsReachOld = false;
            SetMainButton(MainButtonType.Free);

            yield return null;
            while ( mMainButtonPushType != MainButtonType.Free ) 
            {
                yield return null;
            }

            SetMainButton( MainButtonType.None );

            yield return null;
            setModeRequest( next );
        }


        /// <summary>
        /// Same deal sequence as the bonus StartEffect, but the server is asked for a
        /// ParenChallenge deal and the hand enters through TehaiParenIn.
        /// </summary>
        IEnumerator GameChallengeStateStartEffect( GameState state, GameState next )
        {
            mGameStateChallenge = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));
            SetAnimeTrigger( EntryId.UI_Right,   -899110164 );//bet
            StartLoading();
            var client = new ApiClient();
            mSubFlowController = client.SetHaipai(
                delegate(BetData bet)
                {
                    SetHaipai(bet.haipai_data);
                    mMaxBalls = bet.ball_max;
                    mBalls = bet.ball_count;
                    SetBallCount(mBalls);
                }, GameMode.ParenChallenge );
            while ( SubFlowCoroutine() ) { yield return null; }

            ExitLoading();

            // Captures the drawn tile's id before sorting; the first sorted tile with that id sets
            // both discard indices, which stay at 13 when nothing matches.
            var pai = mPais[13].mPaiId;
            mPais = mPais.OrderBy( n => (int)n.mPaiId ).ToArray() ;

            mReachSuteIndex = 13; mPaiSuteIndex = 13;
            for ( int i=0;i<mPais.Length;i++)
            {
                if (mPais[i].mPaiId == pai)
                {
                    mReachSuteIndex = i; mPaiSuteIndex = i;
                    break;
                }
            }

            ResultClose();
            while (!AnimePaiButtonEnd()) {yield return null;}

            resetPaiColor();

            if ( mIsReach == false)
            {
                ForcedReach();
                mReachTurn = 1;
                mIsReach = true;
            }

            mSubFlowController = TehaiParenIn();
            while ( SubFlowCoroutine() ) { yield return null; }

            makeAgariPaiList();

            DraOpen(EntryId.WS_dora,mDraPaiId.mPaiId, PaiGrafic.Normal);
            UpdatePaiImage(true, PaiGrafic.Normal);
            mSubFlowController = SetDoraEffectAll(false);
            while ( SubFlowCoroutine() ) { yield return null; }

            MakeResult();
            SetChallengeRequest( next );
        }

        /// <summary>
        /// Challenge turn wait: it logs the turn with mode value 2, then waits for agari or a
        /// discard as in the bonus version, but without tile guidance. The request is re-posted the
        /// same way if it was changed elsewhere.
        /// </summary>
        IEnumerator GameChallengeStateUserWait( GameState state )
        {
            setModeState( state );
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));
            var play_log = new SelnolixPlayLog(2, -1,mPais,mBalls,-1, (int)mDraPaiId.mPaiId,(int)mUraDraPaiId.mPaiId,mShotArea,mShotEntry - 1,(int)mSutePaiId.mPaiId,1,0,0,0);
            savePlayLog(play_log);

            SetBallCount(mBalls);
            SetAnimeTrigger( EntryId.Tehai_Bg,   -1674441366 );
            mSutePaiId.SetBlank();
            SetPaiButton(PaiButtonType.Sute);

            GameState next = GameState.None;
            while ( mGameStateChallenge == mGameStateChallengeRequest ) 
            {
                // 上がる
                if (mMainButtonPushType == MainButtonType.Agari)
                {
                    next = GameState.AgariRun;
                    break;
                }

                // 捨てる
                if (mSutePaiId.IsBlank() == false)
                {
                    MainButtonCap();
                    next = GameState.SuteRun;
                    break;
                }
                yield return null;
                next = mGameStateChallengeRequest;
            }

            SetPaiButton( PaiButtonType.None );
            SetMainButton( MainButtonType.None );
            SetResignButton(ResignButtonType.None);

            SetChallengeRequest( next );
        }

        /// <summary>
        /// Same discard flow as the bonus SuteRun: send the discard, wait for mWaitPaiAnime to
        /// reach 0, clear mShotRetry and request ShootWait.
        /// </summary>
        IEnumerator GameChallengeStateSuteRun( GameState state, GameState next )
        {
            mGameStateChallenge = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            mSubFlowController = null;
            mReachSuteIndex = 13;

            if ( mIsHuoLiao )
            {
                SetAnimeTrigger(EntryId.Tumo_Effect, 2100644650);
            }

            StartLoading();
            var client = new ApiClient();

            IEnumerator dahaiController = client.Dahai(delegate() {}, mIsReach, mSutePaiId.mIndex, (int)mSutePaiId.mPaiId);
            while(dahaiController.MoveNext()) { yield return null; }
            ExitLoading();

            SetAnimeTrigger( EntryId.Tehai_Bg,   334568355);

            // 出牌演出待ち(重なってたのでボタン消しておく
            SetPaiButton(PaiButtonType.Wait);
            while (mWaitPaiAnime != 0) { yield return null; }
            DestoryTehaiWaitAgariEffect();

            mShotRetry = false;
            SetChallengeRequest( next );
        }

        /// <summary>
        /// Challenge win handling. It follows the bonus AgariRun apart from the counter the
        /// server's next mode selects.
        /// </summary>
        IEnumerator GameChallengeStateAgariRun( GameState state, GameState next )
        {
            BgmChange("BGM_ALL_STOP", "Selnolix/Main");

            mGameStateChallenge = state;
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));

            SetPaiBack();
            SetSyantenCount( 99 );
            SetAnimeTrigger(EntryId.Tumo_Effect, 2100644650);


            while( mMainButtonType != MainButtonType.None ){ yield return null;}
            StartLoading();

            var client = new ApiClient();
            mSubFlowController = client.Agari(
                delegate(AgariData agari) 
                {
                    mGameModeNext = (GameMode)agari.next_mode;
                    // Moving on to yakuman bonus stores the bonus streak in mBonusCount. Any other
                    // next mode stores agari_count in mParenCount instead.
                    if (mGameModeNext == GameMode.YakumanBonus)
                    {
                        mBonusCount = agari.yakuman_renchan;
                    }
                    else
                    {
                        mParenCount = agari.agari_count;
                    }
                    mGetCoins = agari.get_coin;
                    mGetTotalCoins = agari.get_total_coin;
                    mGetCoinOdds = agari.coin_odds;
                    mYakumanCount = agari.yakuman_count;
                }, GameMode.Normal );

            while ( SubFlowCoroutine() ) { yield return null; }
            ExitLoading();

            int han, point;

            // The same scoring rule as in the bonus win: with mIsBonus, a score of 1 and 40 coins
            // logs han 200 and 80 points.
            if (mIsBonus)
            {
                han = (mResultScore + 1) * 100;
                point = mGetCoins * (mResultScore + 1);
            }
            else
            {
                han = mResultHan;
                point = mGetCoins;
            }

            var play_log = new SelnolixPlayLog(2, -1,mPais,mBalls,-1, (int)mDraPaiId.mPaiId,(int)mUraDraPaiId.mPaiId,mShotArea,mShotEntry - 1,(int)mSutePaiId.mPaiId,1,1,point,han);
            savePlayLog(play_log);



            SetPaiButton( PaiButtonType.None );
            UpdatePaiImage(false,PaiGrafic.Normal);
            ExitReach();
            SetReachButton(ReachButtonType.None);

            SetAnimeTrigger( EntryId.Tehai_Bg,   334568355 );

            mSubFlowController = TelopWin();
            while ( SubFlowCoroutine() ) { yield return null; }

            // 打牌演出にて、Waitのエフェクトが再生中なので、破棄しておく
            DestoryTehaiWaitAgariEffect();
            DestoryTehaiAgariPushEffect();


            SetChallengeRequest( next );
        }


        /// <summary>
        /// Logs the state name and finishes after one frame without posting a new challenge
        /// request.
        /// </summary>
        IEnumerator GameChallengeStateTouryoRun( GameState state, GameState next )
        {
            Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}",state));
            yield return null;
        }

    }
}
