/*
 * Defines each step of the post-game result screen as a sequence object run by
 * ResultSequenceManager. Nearly every step returns its successor by dequeuing from the parent's
 * sequenceQueue, so the manager's enqueue order sets the running order. MemoryWarnSequence instead
 * goes straight to FinishResultSequence, which hands off to a scene load of parent.exitSceneName.
 * A typical step builds a display in OnEntry, forwards OnUpdate, OnGUI and OnExit to it, and takes
 * IsFinish from it; several steps set a force-exit or done flag when their data is absent so they
 * end at once. Steps share state through the parent: resultParam as input, avatarManager for
 * avatars, loadManager for staged loading, and the global SkipManager handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MJM.Event;
using MJM.Event.TreasureChance;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Sequence;
using MJM.SystemUI;
using MJM.SequenceAuthController;
using Result.ResultCardItem;


namespace Result
{
    #region 牌帝戦用シーケンス

    /// <summary>
    /// Runs the GenkyuResult presentation only when resultParam.highDaniEvent reports Soudatu or
    /// SoudatuSp; any other case is marked as force-exited in OnEntry.
    /// </summary>
    class GenkyuResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Stays null on the skip path, which is why every forwarding method below checks it before
        /// calling through.
        /// </summary>
        GenkyuResult genkyuResult;
        private bool isForceExit = false;
        public GenkyuResultSequence(ResultSequenceManager parent) : base(parent) { }

        public override MJM.Sequence.SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            // Queue.Dequeue throws when the queue is empty, so the manager must have enqueued a
            // following step before this one finishes; the same holds for every step that
            // dequeues.
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            // Checked first because genkyuResult is never created on the skip path, and without
            // this the step would report unfinished forever and the screen would stall.
            if (this.isForceExit) 
            {
                return true;
            }
            if (this.genkyuResult != null) 
            {
                return this.genkyuResult.IsFinish;
            }
            // Only reachable before OnEntry has run; after it, either the flag or the display is
            // set.
            return false;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // On the skip path nothing is built and no avatar work is done; OnExit, OnUpdate and
            // OnGUI all tolerate the null field.
            if (!isSoudatuResult(this.parent.resultParam)) 
            {
                this.isForceExit = true;
                return;
            }
            
            // Receives the avatar displays the manager already holds, so the presentation works on
            // the same avatars the other steps set up.
            this.genkyuResult = new GenkyuResult(this.parent.resultParam, this.parent.avatarManager.AvatarDisplay, true);
            // OnEntry follows construction at once so the display is never updated before it has
            // entered.
            this.genkyuResult.OnEntry();
        }
        
        public override void OnExit()
        {
            base.OnExit();
            if (this.genkyuResult != null) 
            {
                this.genkyuResult.OnExit();
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (this.genkyuResult != null) 
            {
                this.genkyuResult.OnUpdate();
                
            }
        }
        
        public override void OnGUI()
        {
            base.OnGUI();
            if (this.genkyuResult != null) 
            {
                this.genkyuResult.OnGUI();
            }
        }

        /// <summary>
        /// Decides whether the Genkyu presentation applies to this result.
        /// </summary>
        bool isSoudatuResult(ResultParam resultParam) 
        {
            // A null resultParam or a missing highDaniEvent counts as not Soudatu, so the step
            // skips instead of throwing.
            if(resultParam != null && resultParam.highDaniEvent != null) 
            {
                if (resultParam.highDaniEvent.resultType == HighDaniEvent.ResultType.Soudatu || resultParam.highDaniEvent.resultType == HighDaniEvent.ResultType.SoudatuSp)
                    return true;
            }
            return false;
        }
    }

    #endregion

    /// <summary>
    /// ダブルアップシーケンス
    /// </summary>
    class DoubleUpResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Null until OnEntry finds doubleupData; kept across entries so a repeated OnEntry reuses
        /// it.
        /// </summary>
        private ResultDoubleUpDisplay doubleUpDisplay;
        /// <summary>
        /// Set in OnEntry when there is no doubleupData, letting IsFinish report done without a
        /// display.
        /// </summary>
        private bool isForceExit = false;
        
        public DoubleUpResultSequence(ResultSequenceManager parent) : base(parent)
        {
        }

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            if (this.isForceExit) 
            {
                return true;
            }
            if (doubleUpDisplay == null) 
            {
                return false;
            }
            return this.doubleUpDisplay.IsFinish;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // Without doubleupData there is nothing to show, and the step ends before touching the
            // avatars.
            if (parent.resultParam.doubleupData == null)
            {
                this.isForceExit = true;
                return;
            }
            //retryアニメーションにてランクが変わるのでここで請求アバター
            parent.avatarManager.SetAvatars(parent.resultParam.ClientParamAccessor.beforePlayerDaniLevel);

            // A second OnEntry on the same object re-enters the existing display instead of
            // building a new one.
            if (doubleUpDisplay == null)
            {
                doubleUpDisplay = new ResultDoubleUpDisplay(parent.resultParam.doubleupData);


            }
            // Entered on every OnEntry, including one that reuses the display.
            doubleUpDisplay.OnEntry();

        }

        public override void OnExit()
        {
            base.OnExit();
            if (doubleUpDisplay == null)
            {
                return;
            }

            doubleUpDisplay.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (doubleUpDisplay == null)
                return;
            doubleUpDisplay.OnUpdate();
        }

        public override void OnGUI()
        {
            base.OnGUI();
            if (doubleUpDisplay == null)
                return;
            doubleUpDisplay.OnGUI();
        }
    }

    /// <summary>
    /// 一局戦演出
    /// </summary>
    class IkkyokuResultSequence : SequenceBase<ResultSequenceManager> 
    {
        /// <summary>
        /// Null until OnEntry finds ikkyokuData; reused on any later entry.
        /// </summary>
        private ResultIkkyokusenDisplay ikkyokusenDisplay;
        private bool isForceExit = false;

        public IkkyokuResultSequence(ResultSequenceManager parent) : base(parent) 
        {
        }

        public override SequenceBase<ResultSequenceManager> CreateNextSequence() 
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override Boolean IsFinish() 
        {
            if (this.isForceExit) 
            {
                return true;
            }
            if (ikkyokusenDisplay == null) 
            {
                return false;
            }
            return this.ikkyokusenDisplay.IsFinish;
        }

        public override void OnEntry() 
        {
            base.OnEntry();
            // Same skip rule as the double-up step, keyed on ikkyokuData; avatars are left
            // untouched when it skips.
            if (parent.resultParam.ikkyokuData == null) {
                this.isForceExit = true;
                return;
            }
            //リトライアニメーションでランクが変わるのでここで請求アバター
            parent.avatarManager.SetAvatars(parent.resultParam.ClientParamAccessor.beforePlayerDaniLevel);

            if (ikkyokusenDisplay == null) 
            {
                // Built once from ikkyokuData; the avatar request above has already been made by
                // this point.
                ikkyokusenDisplay = new ResultIkkyokusenDisplay(parent.resultParam.ikkyokuData);

            }
            ikkyokusenDisplay.OnEntry();
        }

        public override void OnExit() 
        {
            base.OnExit();
            if (ikkyokusenDisplay == null) 
            {
                return;
            }

            ikkyokusenDisplay.OnExit();
        }

        public override void OnUpdate() 
        {
            base.OnUpdate();
            if (ikkyokusenDisplay == null)
                return;
            ikkyokusenDisplay.OnUpdate();
        }

        public override void OnGUI() 
        {
            base.OnGUI();
            if (ikkyokusenDisplay == null)
                return;
            ikkyokusenDisplay.OnGUI();
        }
    }

    /// <summary>
    /// チップ演出シーケンス
    /// </summary>
    class ChipResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// This step has no skip path: IsFinish stays false until the display exists and reports
        /// finished.
        /// </summary>
        private ResultChipDisplay resultChipDisplay;

        public ChipResultSequence(ResultSequenceManager parent) : base(parent)
        {
        }

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            // Only true before OnEntry, since OnEntry always creates the display.
            if (this.resultChipDisplay == null)
                return false;
            return this.resultChipDisplay.IsFinish;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            //ポイント数の最終更新前のポイント合計に該当する段位レベルでアバター請求
            parent.avatarManager.SetAvatars(parent.resultParam.ClientParamAccessor.beforePlayerDaniLevel);

            if (resultChipDisplay == null)
            {
                // Gets the whole resultParam and the shared avatar displays, so it works on the
                // avatars just requested above.
                resultChipDisplay = new ResultChipDisplay(parent.resultParam, parent.avatarManager.AvatarDisplay, true);
            }
            this.resultChipDisplay.OnEntry();
        }

        public override void OnExit()
        {
            base.OnExit();
            if (this.resultChipDisplay == null)
                return;
            this.resultChipDisplay.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (this.resultChipDisplay == null)
                return;
            this.resultChipDisplay.OnUpdate();
        }

        public override void OnGUI()
        {
            base.OnGUI();
            if (this.resultChipDisplay == null)
                return;
            this.resultChipDisplay.OnGUI();
        }
    }

    /// <summary>
    /// Plays the reward effect of a display the parent already holds in tcResultDisplay, then waits
    /// in a coroutine for it to end plus a two-second hold; the static CreateTreasureChanceResult
    /// builds such a display from an EventResult.
    /// </summary>
    class TreasureChanceResultSequence : SequenceBase<ResultSequenceManager>
    {
        public TreasureChanceResultSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish
        /// <summary>
        /// Set only at the end of task() or at once in OnEntry when there is no display, so
        /// IsFinish cannot turn true while the coroutine is still running.
        /// </summary>
        bool isDone = false;
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            return this.isDone;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            // With no display held by the parent the step finishes immediately and no coroutine is
            // started.
            if (parent.tcResultDisplay != null)
            {
                parent.tcResultDisplay.PlayReceiveRewardEffect();
                // While the effect plays, a skip press is forwarded to the display; task() removes
                // this handler with SkipEnd once the display reports IsDone.
                SkipManager.SetSkip(
                    delegate(object sender) {
                        parent.tcResultDisplay.Skip();
                    }
                );

                // The coroutine runs on the parent through StartCoroutine, since the sequence
                // object itself cannot start one.
                parent.StartCoroutine(task());
            }
            else
                isDone = true;
        }

        public override void OnExit()
        {
            // If the step exits while the display still exists it is disposed here; task() nulls
            // the field after its own Dispose, so the normal path does not dispose it twice.
            if (parent.tcResultDisplay != null)
            {
                parent.tcResultDisplay.Dispose();
                parent.tcResultDisplay = null;
            }
            base.OnExit();
        }
        #endregion //OnEntry, OnExit

        /// <summary>
        /// Static factory used to build the display this step later plays.
        /// </summary>
        public static TreasureChanceDisplay CreateTreasureChanceResult(EventResult result)
        {
            // Returns null unless result, its syumokuResult and that value's treasureChanceResult
            // are all present; each layer is checked so a partial result cannot throw.
            if(result != null && result.syumokuResult.HasValue && result.syumokuResult.Value.treasureChanceResult.HasValue)
            {
                // Unwraps the nullable value checked above to reach the reward kind and reward
                // data.
                var result2 = result.syumokuResult.Value.treasureChanceResult.Value;
                return TreasureChanceDisplay.CreateResult(result2.RewardKind, result2.RewardData, 6);
            }
            return null;
        }

        /// <summary>
        /// Coroutine body: wait for the effect, dispose the display, hold briefly, then mark the
        /// step done.
        /// </summary>
        IEnumerator task()
        {
            // Re-checked here so the coroutine still finishes the step if the display was cleared
            // before it began.
            if (parent.tcResultDisplay != null)
            {
                // Polls once per frame until the display reports its effect is done.
                while (!parent.tcResultDisplay.IsDone)
                    yield return null;
                // Removes the effect's skip handler before the hold-period handler is installed.
                SkipManager.SkipEnd();

                // The display is released as soon as its effect ends, before the hold, and the
                // field is nulled so OnExit skips it.
                parent.tcResultDisplay.Dispose();
                parent.tcResultDisplay = null;
                //演出が終わってもすぐに遷移しないように2秒待つ
                bool skip = false;
                // Wall-clock DateTime.Now is used, so the hold is measured in real time and is not
                // affected by Unity's time scale.
                DateTime start = System.DateTime.Now;
                TimeSpan span = new TimeSpan(0, 0, 2);
                // A skip press during the hold sets the captured local flag, which the loop below
                // reads on the next frame.
                SkipManager.SetSkip(
                    delegate(object sender) {
                        skip = true;
                    }
                );
                // Example: with no skip, the loop yields every frame until two seconds have passed
                // since start; a skip press ends it on the following frame.
                while (System.DateTime.Now - start < span && !skip)
                    yield return null;
                // Clears the hold-period handler so it does not linger into the next step.
                SkipManager.SkipEnd();
            }
            // Also reached when the display was null at the start, so the step always ends once
            // the coroutine completes.
            isDone = true;
        }
    }
    /// <summary>
    /// Single-update step: OnEntry asks the parent to dispose the ranking background and marks the
    /// step finished at once.
    /// </summary>
    class EraseRankingBGSequence : SequenceBase<ResultSequenceManager>
    {
        public EraseRankingBGSequence(ResultSequenceManager parent) : base(parent) { }
        #region IsFinish
        /// <summary>
        /// Set true in OnEntry right after the background is disposed.
        /// </summary>
        bool m_is_finish = false;
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            return m_is_finish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            parent.DisposeRankingBG();
            m_is_finish = true;
        }

        public override void OnExit()
        {
            base.OnExit();
        }
        #endregion //OnEntry, OnExit
    }
    /// <summary>
    /// Shows the display that ResultDaniDisplayCreator builds from resultParam and keeps the
    /// player's avatar plate in step with it through the updateAvatarDani callback.
    /// </summary>
    class DaniResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Null when the creator returns null, which also sets isForceExit.
        /// </summary>
        private MJM.SequenceAuthController.SequenceAuthController resultDaniDisplay;
        private bool isForceExit = false;

        public DaniResultSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        /// <summary>
        /// The display is read without a null check; this relies on OnEntry having either created
        /// it or set isForceExit, so IsFinish must not be polled before OnEntry.
        /// </summary>
        public override bool IsFinish()
        {
            if (this.isForceExit) 
            {
                return true;
            }
            return this.resultDaniDisplay.IsFinish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            // updateAvatarDani is passed as a callback taking a DaniData, so the display can push
            // a new level onto the avatar plate while it plays.
            this.resultDaniDisplay = Result.ResultDaniDisplayCreator.Create(parent.resultParam, true, updateAvatarDani);
            // A null from the creator means this step has nothing to show; it ends before any
            // avatar is set.
            if (this.resultDaniDisplay == null) 
            {
                this.isForceExit = true;
                return;
            }
            this.resultDaniDisplay.OnEntry();

            // rankPlayers[0] is treated as the local player here and in later steps, so the list
            // must have at least one entry.
            var myPlayer = parent.resultParam.ClientParamAccessor.rankPlayers[0];
            // The avatar starts from the level before this game; the callback later moves it to
            // the new level.
            var beforeDani = Result.ResultDaniDisplayCreator.GetBeforeDani(parent.resultParam);
            parent.avatarManager.SetPlayerAvatar(myPlayer.rank, myPlayer.score, 1, beforeDani);
        }

        public override void OnExit()
        {
            base.OnExit();
            if (this.resultDaniDisplay == null) 
            {
                return;
            }

            this.resultDaniDisplay.OnExit();
        }
        #endregion //OnEntry, OnExit

        #region OnUpdate, OnGUI

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Called every frame before the null check, so CancelIcon runs even when no display
            // exists.
            parent.CancelIcon();
            if (this.resultDaniDisplay == null)
                return;
            this.resultDaniDisplay.OnUpdate();
        }

        public override void OnGUI()
        {
            base.OnGUI();
            if (resultDaniDisplay == null)
                return;
            this.resultDaniDisplay.OnGUI();
        }
        #endregion //OnUpdate, OnGUI

        /// <summary>
        /// Callback target for the dani display; it writes only the level onto avatar slot 0.
        /// </summary>
        private void updateAvatarDani(MJM.DaniData newDani)
        {
            // Slot 0 is the same index used for the local player elsewhere in this document.
            var avatar = parent.avatarManager.AvatarDisplay[0];
            // Returns quietly when slot 0 or its plate is missing instead of throwing.
            if (avatar == null)
                return;
            if (avatar.AvatarPlate == null)
                return;
            avatar.AvatarPlate.DaniLevel = newDani.daniLevel;
        }
    }

    /// <summary>
    /// Partly unloads the first two load stages, starts LoadSecMiddle, and finishes once that stage
    /// reports it is loaded.
    /// </summary>
    class LoadDataMiddleSequence : MJM.Sequence.SequenceBase<ResultSequenceManager>
    {
        public LoadDataMiddleSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            // Polled each frame; the step never ends if the middle stage fails to load.
            if (parent.loadManager.LoadSecMiddle.IsLoaded())
                return true;
            return false;
        }
        #endregion

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            // The two partial unloads are issued before the middle load request.
            parent.loadManager.LoadFirst.UnloadPart();
            parent.loadManager.LoadSec.UnloadPart();
            parent.loadManager.LoadSecMiddle.Load();
        }

        public override void OnExit()
        {
            base.OnExit();
        }
        #endregion

    }



    #region リーグフリー用シーケンス

    /// <summary>
    /// Shows FreeScoreDisplay only when resultParam.borderEvent is valid, and sets the player's
    /// avatar either way.
    /// </summary>
    class ScoreResultSequence : SequenceBase<ResultSequenceManager> 
    {
        FreeScoreDisplay freeScoreDisplay;
        private bool isForceExit = false;

        public ScoreResultSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish

        public override SequenceBase<ResultSequenceManager> CreateNextSequence() 
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish() 
        {
            if (this.isForceExit) 
            {
                return true;
            }
            if (freeScoreDisplay == null) 
            {
                return false;
            }
            return this.freeScoreDisplay.IsFinish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry() 
        {
            base.OnEntry();
            // Only the first OnEntry decides whether to skip or build; a repeated entry keeps that
            // earlier decision.
            if (freeScoreDisplay == null) 
            {
                //ボーダー出してないならスキップ
                if (!parent.resultParam.borderEvent.vail) 
                {
                    // No border event means the step ends at once, yet the avatar below is still
                    // set.
                    isForceExit = true;
                }
                else 
                {
                    // Built and entered together so the display never receives an update before
                    // OnEntry.
                    freeScoreDisplay = new FreeScoreDisplay(parent.resultParam, true);
                    freeScoreDisplay.OnEntry();
                }
            }

            // Reached on both paths, so the avatar is set even when the step skips.
            var myPlayer = parent.resultParam.ClientParamAccessor.rankPlayers[0];
            // MJM.DaniLevel.NULL is passed in place of a level, unlike the dani step, which passes
            // the earlier level.
            parent.avatarManager.SetPlayerAvatar(myPlayer.rank, myPlayer.score, 1, MJM.DaniLevel.NULL);
        }

        public override void OnExit() 
        {
            base.OnExit();
            if (freeScoreDisplay == null) 
            {
                return;
            }

            freeScoreDisplay.OnExit();
        }
        #endregion //OnEntry, OnExit

        #region OnUpdate, OnGUI

        public override void OnUpdate() 
        {
            base.OnUpdate();
            // CancelIcon runs every frame before the null check, matching the other steps that
            // call it.
            parent.CancelIcon();
            if (freeScoreDisplay == null) 
            {
                return;
            }
            freeScoreDisplay.OnUpdate();
        }

        public override void OnGUI() 
        {
            base.OnGUI();
            if (freeScoreDisplay == null) 
            {
                return;
            }
            freeScoreDisplay.OnGUI();
        }
        #endregion //OnUpdate, OnGUI
    }
    #endregion

    #region リーグ用シーケンス

    /// <summary>
    /// リーグ用のスコア演出シーケンス
    /// </summary>
    class LeagueResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Typed as the IScoreDisplay interface; only LeagueScoreDisplay is assigned in this step.
        /// </summary>
        IScoreDisplay leagueScoreDisplay;

        /// <summary>
        /// Set when league data is missing so IsFinish can report done without a display.
        /// </summary>
        private bool isForceExit = false;

        public LeagueResultSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            if (this.isForceExit)
            {
                return true;
            }
            if (leagueScoreDisplay == null)
            {
                return false;
            }
            return leagueScoreDisplay.IsFinish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            // Both leagueData and its GoodOrderScore must be present; if either is missing the
            // step ends at once.
            if (parent.resultParam.leagueData == null || parent.resultParam.leagueData.GoodOrderScore == null)
            {
                isForceExit = true;
            }
            else
            {
                // Args carry the league data, the local user id from SpAPI and whether the ranking
                // is shown first.
                LeagueScoreDisplay.Args args
                    = new LeagueScoreDisplay.Args(
                        parent.resultParam.leagueData,
                        BribeVex.SpAPI.GetMyUserID(),
                        parent.resultParam.leagueData.IsShowRankingFirst
                    );

                leagueScoreDisplay = new LeagueScoreDisplay(args);
                leagueScoreDisplay.OnEntry();
            }
        }

        /// <summary>
        /// This step forwards OnEntry, OnUpdate and OnExit to the display but has no OnGUI
        /// override.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (leagueScoreDisplay != null)
            {
                leagueScoreDisplay.OnUpdate();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (leagueScoreDisplay == null)
            {
                return;
            }

            leagueScoreDisplay.OnExit();
        }
        #endregion //OnEntry, OnExit
    }

    /// <summary>
    /// トーナメント用のスコア演出シーケンス
    /// </summary>
    class TournamentResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Holds the tournament display as an IScoreDisplay; null when tournamentV2Data is absent.
        /// </summary>
        IScoreDisplay scoreDisplay;

        private bool isForceExit = false;

        public TournamentResultSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            if (this.isForceExit)
            {
                return true;
            }
            if (scoreDisplay == null)
            {
                return false;
            }
            return scoreDisplay.IsFinish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();

            // Without tournamentV2Data the step ends at once and the avatar score flag is left
            // untouched.
            if (parent.resultParam.tournamentV2Data == null)
            {
                isForceExit = true;
            }
            else
            {
                // Whether the current mode is sanma, from GameModeUtil, is passed on to the
                // display.
                bool isSanma = MJM.GameModeUtil.IsSanma();
                scoreDisplay = new Tournament.TournamentV2ScoreDisplay(parent.resultParam.tournamentV2Data, BribeVex.SpAPI.GetMyUserID(), isSanma);
                scoreDisplay.OnEntry();

                // Avatar scores are hidden while the tournament score is shown and shown again in
                // OnExit.
                parent.SetAvatarScoreDispFlag(false);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (scoreDisplay != null)
            {
                scoreDisplay.OnUpdate();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (scoreDisplay == null)
            {
                return;
            }

            scoreDisplay.OnExit();
            // Restored only when a display was created, which is the only path that switched it
            // off.
            parent.SetAvatarScoreDispFlag(true);
        }
        #endregion //OnEntry, OnExit
    }

    #endregion

    /// <summary>
    /// Shows the card item result built from resultParam.cardEvent and sets the player's avatar
    /// whether or not a display is built.
    /// </summary>
    class CardResultSequence : SequenceBase<ResultSequenceManager>
    {
        private MJM.SequenceAuthController.SequenceAuthController cardItemDisplay;
        private bool isForceExit = false;

        public CardResultSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        /// <summary>
        /// Same skip pattern as the score steps: isForceExit first, then false until a display
        /// exists.
        /// </summary>
        public override bool IsFinish()
        {
            if (this.isForceExit)
            {
                return true;
            }
            if (cardItemDisplay == null)
            {
                return false;
            }
            return this.cardItemDisplay.IsFinish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            if (cardItemDisplay == null)
            {
                // A null return from the factory is treated as nothing to show and skips the step.
                this.cardItemDisplay = ResultCardItem.ResultCardItem.CreateResultCardItem(parent.resultParam.cardEvent);
                if (this.cardItemDisplay == null)
                {
                    this.isForceExit = true;
                }
                else
                {
                    this.cardItemDisplay.OnEntry();
                }
            }

            // Runs on both paths, so the avatar is set even when no card display is shown.
            var myPlayer = parent.resultParam.ClientParamAccessor.rankPlayers[0];
            parent.avatarManager.SetPlayerAvatar(myPlayer.rank, myPlayer.score, 1, MJM.DaniLevel.NULL);
        }

        public override void OnExit()
        {
            base.OnExit();
            if (this.cardItemDisplay == null)
            {
                return;
            }

            this.cardItemDisplay.OnExit();
        }
        #endregion //OnEntry, OnExit

        #region OnUpdate, OnGUI

        public override void OnUpdate()
        {
            base.OnUpdate();
            parent.CancelIcon();
            if (this.cardItemDisplay == null)
                return;
            this.cardItemDisplay.OnUpdate();
        }

        public override void OnGUI()
        {
            base.OnGUI();
            if (cardItemDisplay == null)
                return;
            this.cardItemDisplay.OnGUI();
        }
        #endregion //OnUpdate, OnGUI
    }

    /// <summary>
    /// Runs the Mileage display; this step has no skip flag, so IsFinish depends only on
    /// DemoController.
    /// </summary>
    class MileageResultSequence : SequenceBase<ResultSequenceManager>
    {
        private MJM.SequenceAuthController.SequenceAuthController DemoController;

        public MileageResultSequence(ResultSequenceManager parent) : base(parent) { }

        #region IsFinish
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            // Only true before OnEntry has run.
            if (DemoController == null)
            {
                return false;
            }
            return this.DemoController.IsFinish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            // The display and the avatar are set up only on the first entry; a repeated OnEntry
            // changes neither.
            if (DemoController == null)
            {
                DemoController = new Result.Mileage.Display(parent.resultParam, true);

                if (DemoController != null)
                {
                    DemoController.OnEntry();
                    // The avatar is set inside this block, after the controller has entered.
                    var myPlayer = parent.resultParam.ClientParamAccessor.rankPlayers[0];
                    parent.avatarManager.SetPlayerAvatar(myPlayer.rank, myPlayer.score, 1, MJM.DaniLevel.NULL);
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (this.DemoController == null)
            {
                return;
            }

            this.DemoController.OnExit();
        }
        #endregion //OnEntry, OnExit

        #region OnUpdate, OnGUI

        /// <summary>
        /// No OnGUI override here, so the controller gets no OnGUI calls from this step.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            parent.CancelIcon();
            if (this.DemoController == null)
                return;
            this.DemoController.OnUpdate();
        }
        #endregion //OnUpdate, OnGUI
    }

    /// <summary>
    /// イベント演出を行うシーケンスオブジェクト
    /// </summary>
    class EventResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Built on the first OnEntry and reused if the step is entered again.
        /// </summary>
        ResultEventDisplay resultEventDisplay;
        public EventResultSequence(ResultSequenceManager parent) : base(parent) { }
        #region IsFinish
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        /// <summary>
        /// This step has no skip path; it waits until the display exists and reports finished.
        /// </summary>
        public override bool IsFinish()
        {
            if (resultEventDisplay == null)
                return false;
            return resultEventDisplay.IsFinish;
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            if (this.resultEventDisplay == null)
            {
                // Built from the client mode and the event result, with two fixed flags.
                this.resultEventDisplay = new ResultEventDisplay(
                    parent.resultParam.ClientParamAccessor.mode,
                    parent.resultParam.eventResult,
                    true,
                    false);
                resultEventDisplay.OnEntry();
            }
            var myPlayer = parent.resultParam.ClientParamAccessor.rankPlayers[0];
            parent.avatarManager.SetPlayerAvatar(myPlayer.rank, myPlayer.score, 1, MJM.DaniLevel.NULL);
            // syumokuResult is nullable; when it is present and its score type is NewEvent, the
            // player's own avatar score is hidden.
            if(parent.resultParam.eventResult.syumokuResult != null && parent.resultParam.eventResult.syumokuResult.Value.scoreType == EventSyumokuResult.ScoreAggregateType.NewEvent)
            {
                //イベントスコアの変化が存在するシーンでは個人スコア表示は消す
                parent.SetAvatarScoreDispFlag(false);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (resultEventDisplay == null)
                return;
            this.resultEventDisplay.OnExit();
        }
        #endregion //OnEntry, OnExit

        #region OnUpdate, OnGUI

        public override void OnUpdate()
        {
            base.OnUpdate();
            // CancelIcon runs every frame before the null check, as in the other event-style
            // steps.
            parent.CancelIcon();
            if (this.resultEventDisplay == null)
                return;
            this.resultEventDisplay.OnUpdate();
        }

        public override void OnGUI()
        {
            base.OnGUI();
            if (this.resultEventDisplay != null)
                this.resultEventDisplay.OnGUI();
        }
        #endregion //OnUpdate, OnGUI
    }

    /// <summary>
    /// スペシャルモードリザルト
    /// </summary>
    class SpecialModeResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Stays null when there is no spModeData, and IsFinish then reports finished at once.
        /// </summary>
        ResultSpModeDisplay display;
        public SpecialModeResultSequence(ResultSequenceManager parent) : base(parent) { }
        #region IsFinish
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            // A null display counts as finished, so no separate skip flag is needed.
            return (display == null || display.IsFinish);
        }
        #endregion //IsFinish

        #region OnEntry, OnExit

        public override void OnEntry()
        {
            base.OnEntry();
            if(parent.resultParam.spModeData != null)
            {
                // The special mode settings are read from UserDataManager and passed to the
                // display with the client mode.
                var setting = MJM.UserDataManager.GetData<SpecialModeSetting>(MJM.UserDataType.SpecialModeSettings);
                display = new ResultSpModeDisplay(parent.resultParam.spModeData, setting, parent.resultParam.ClientParamAccessor.mode);
                // The skip handler is installed only when a display exists, and OnExit clears it
                // under the same condition.
                SkipManager.SetSkip(
                    delegate(object sender)
                    {
                        display.Skip();
                    }
                 );
            }
        }

        public override void OnExit()
        {
            // SkipEnd and Dispose run before base.OnExit, and the field is nulled so a later
            // IsFinish still reports finished.
            if(display != null)
            {
                SkipManager.SkipEnd();
                display.Dispose();
                display = null;
            }
            base.OnExit();
        }
        #endregion //OnEntry, OnExit

        #region OnUpdate, OnGUI

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
        #endregion //OnUpdate, OnGUI
    }

    /// <summary>
    /// レビュー誘導シーケンス
    /// </summary>
    class ReviewInductionSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Holds whichever dialog is open: first the prompt built in OnEntry, later possibly an
        /// error dialog from onReceive.
        /// </summary>
        MessageDialog dialog = null;
        /// <summary>
        /// Exists only between the WriteReview choice and the server reply in onReceive.
        /// </summary>
        BusyAuth busyAuth;

        /// <summary>
        /// Records which button was pressed; onReceive ignores the reply when it is false.
        /// </summary>
        bool isSelectWrite = false;
        /// <summary>
        /// Set by the skip path, by an exception, by the refuse choice, by a successful reply, or
        /// when an error dialog is closed.
        /// </summary>
        bool isDone = false;
        public ReviewInductionSequence(ResultSequenceManager parent) : base(parent) { }

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            return isDone;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // The step is skipped when there is no dialog data, when it is not flagged to show, or
            // when its message is null or empty.
            if (
                parent.resultParam.reviewDialogData == null
                || !parent.resultParam.reviewDialogData.ShowDialog 
                || string.IsNullOrEmpty(parent.resultParam.reviewDialogData.DialogMessage)
            )
            {
                isDone = true;
            }
            else
            {
                // If building the dialog or hooking its listener throws, the step ends instead of
                // waiting on a dialog that never answers.
                try
                {
                    dialog = new MessageDialog(
                        parent.resultParam.reviewDialogData.DialogMessage,
                        MessageDialog.ButtonType.RefuseReview,
                        MessageDialog.ButtonType.WriteReview
                    );

                    // Registered as a once-only listener, so only the first button press is acted
                    // on.
                    dialog.OnPush.AddOnceEventListener((MessageDialog.ButtonType btn) =>
                    {
                        // The prompt is disposed and the field cleared first, so onReceive can
                        // reuse the field for an error dialog.
                        dialog.Dispose();
                        dialog = null;
                        isSelectWrite = btn == MessageDialog.ButtonType.WriteReview;
                        if (isSelectWrite)
                        {
                            // Choosing WriteReview creates a BusyAuth that onReceive disposes; any
                            // other button ends the step immediately.
                            busyAuth = new BusyAuth("ReviewInductionSequence", true);
                        }
                        else
                        {
                            isDone = true;
                        }
                        // The request is sent for either choice with the choice as its flag; only
                        // the WriteReview path waits for onReceive.
                        ApplicationServerAPI.RequestGetReview(isSelectWrite, onReceive);
                    });
                }catch(System.Exception)
                {
                    isDone = true;
                }
            }
        }

        public override void OnExit()
        {
            // Disposes any dialog or BusyAuth still alive, covering an exit while the request is
            // in flight.
            if(dialog != null)
            {
                dialog.Dispose();
                dialog = null;
            }
            if (busyAuth != null)
            {
                busyAuth.Dispose();
                busyAuth = null;
            }
            base.OnExit();
        }

        /// <summary>
        /// Handles the server reply to the request sent from the dialog handler.
        /// </summary>
        private void onReceive(bool success, System.Net.HttpStatusCode stat, bool isRewardReceivable, string reviewURL)
        {
            // For the refuse choice the step is already done, so the reply is not acted on.
            if (!isSelectWrite)
            {
                return;
            }
            if (busyAuth != null)
            {
                busyAuth.Dispose();
                busyAuth = null;
            }
            // Three outcomes: success with isRewardReceivable ends the step and opens reviewURL;
            // success without it shows an error dialog; a failed call shows a communication error
            // dialog.
            if (success)
            {
                if (isRewardReceivable)
                {
                    isDone = true;
                    NetworkUtil.OpenBrowser(reviewURL);
                }
                else
                {
                    dialog = new MessageDialog("エラーが発生しました。", MessageDialog.ButtonType.OK);
                }
            }
            else
            {
                dialog = new MessageDialog("サーバーと通信できません。", MessageDialog.ButtonType.OK);
            }
            // Only the two error paths have a dialog here; the step finishes when the user presses
            // its button.
            if (dialog != null)
            {
                dialog.OnPush.AddEventListener((MessageDialog.ButtonType btn) =>
                {
                    // Guarded because OnExit may already have disposed the dialog before the
                    // button handler runs.
                    if (dialog != null)
                    {
                        dialog.Dispose();
                        dialog = null;
                    }
                    isDone = true;
                });
            }
        }
    }

    /// <summary>
    /// Shows a memory warning window for three seconds and then goes straight to
    /// FinishResultSequence, bypassing the queue.
    /// </summary>
    class MemoryWarnSequence : MJM.Sequence.SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Display time of the warning in seconds, compared against messageTimeSec.
        /// </summary>
        const float warnTimeSec = 3f;

        const string upperMessage = "メモリが不足しています";
        const string underMessage = "リザルト画面を表示できません";

        MJM.SystemUI.WarnMessageWindow messageWindow = null;

        /// <summary>
        /// Accumulates Time.deltaTime, so this wait follows Unity's scaled time, unlike the
        /// wall-clock hold in the treasure step.
        /// </summary>
        float messageTimeSec = 0f;

        public MemoryWarnSequence(ResultSequenceManager parent) : base(parent) { }

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            // A new FinishResultSequence is returned instead of dequeuing, so any queued steps are
            // skipped.
            return new FinishResultSequence(parent);
        }

        public override bool IsFinish()
        {
            // Example: at 60 frames per second each update adds about 0.0167 s, so the step
            // finishes after roughly 180 updates.
            if (messageTimeSec >= warnTimeSec)
                return true;
            return false;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            messageWindow = new MJM.SystemUI.WarnMessageWindow(upperMessage, underMessage, 12);
        }

        public override void OnExit()
        {
            base.OnExit();

            if (messageWindow != null)
            {
                messageWindow.Dispose();
                messageWindow = null;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            messageTimeSec += UnityEngine.Time.deltaTime;
        }
    }


    /// <summary>
    /// リザルト中にゲーム側から受け取るメッセージを表示する
    /// </summary>
    class ResultMessageSequence : SequenceBase<ResultSequenceManager>
    {
        MessageDialog dialog = null;

        /// <summary>
        /// Filled once in OnEntry and drained one message per dialog in OnUpdate.
        /// </summary>
        Queue<string> messages = new Queue<string>();

        /// <summary>
        /// Only messages tagged with this value are shown, so several instances can sit at
        /// different places in the queue, each showing its own subset.
        /// </summary>
        readonly MJM.Network.Playdata.GameResultReceiveData.MessageData.Sequence sequence;

        public ResultMessageSequence(MJM.Network.Playdata.GameResultReceiveData.MessageData.Sequence seq, ResultSequenceManager parent) : base(parent)
        {
            this.sequence = seq;
        }

        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return parent.sequenceQueue.Dequeue();
        }

        public override bool IsFinish()
        {
            // True once every queued message has been shown and the last dialog closed; with no
            // matching messages it is true right after OnEntry.
            return messages.Count == 0 && dialog == null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // A null message data object or a null Messages list leaves the queue empty, so the
            // step ends at once.
            if (parent.resultParam.genericMessageData != null && parent.resultParam.genericMessageData.Messages != null)
            {
                foreach(var p in parent.resultParam.genericMessageData.Messages)
                {
                    // Each entry pairs a sequence tag in Item1 with the text in Item2, and entries
                    // keep their list order.
                    if(p.Item1 == sequence)
                    {
                        messages.Enqueue(p.Item2);
                    }
                }
            }
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();

            // At most one dialog is open; the next message is dequeued only after the previous
            // dialog's button handler has cleared the field.
            if (messages.Count > 0 && dialog == null)
            {
                // Example: with three matching messages, three dialogs appear one after another,
                // each after the last is closed.
                dialog = new MessageDialog(messages.Dequeue(), MessageDialog.ButtonType.OK);

                dialog.OnPush.AddEventListener((MessageDialog.ButtonType btn) =>
                {
                    dialog.Dispose();
                    dialog = null;
                });
            }
        }

        public override void OnExit()
        {
            // Disposes a dialog still open when the step is left.
            if (dialog != null)
            {
                dialog.Dispose();
                dialog = null;
            }

            base.OnExit();
        }
    }

    /// <summary>
    /// Tears down result screen state, starts loading the back-menu stage, and once it is loaded
    /// hands off to a LoadLevelSequence for parent.exitSceneName.
    /// </summary>
    class FinishResultSequence : SequenceBase<ResultSequenceManager>
    {
        public FinishResultSequence(ResultSequenceManager parent) : base(parent) { }

        public override SequenceBase<ResultSequenceManager> CreateNextSequence() 
        {
            // The only step here that builds a scene load; it is reached through the queue or from
            // MemoryWarnSequence.
            return new LoadLevelSequence<ResultSequenceManager>(parent.exitSceneName, parent);
        }

        public override bool IsFinish() 
        {
            // Polled each frame; the scene change waits until the back-menu stage reports it is
            // loaded.
            if (parent.loadManager.LoadBackMenu.IsLoaded()) 
            {
                return true;
            }
            return false;
        }

        public override void OnEntry() 
        {
            base.OnEntry();
            // Avatars are destroyed before the avatar manager itself is disposed further down.
            parent.avatarManager.DestroyAvatar();
            MJM.NpcManager.freeCharacters();
            SoundManager.stopBGM();
            //ここでパフォーマンスメーターを消さないと毎回index out範囲外が７〜８回出る
            DebugMenu.RemoveDebugDispFuncAll();


            //期限切れ or 達成済みアイテムはここで消去する
            if (MJM.CardItem.CardItemManager.IsExpired || MJM.CardItem.CardItemManager.IsAccomplished)
            {
                // Clearing happens before ResultEnd so the card item manager ends the result with
                // the item already removed.
                MJM.CardItem.CardItemManager.SetCardItem(null);
            }
            MJM.CardItem.CardItemManager.ResultEnd();

            // Disposes the card item display shared with the game scene.
            Game.GameCardItemDisplay.Dispose();

            ObjDisp.ObjDispUtil.eraseFullScreenBlackPlane();
            // Clears any skip handler an earlier step may have left behind.
            SkipManager.SkipEnd();
            
            // From here on the avatar manager is disposed; no later step touches it.
            this.parent.avatarManager.Dispose();
            // All earlier load stages are fully unloaded before the back-menu stage is requested,
            // and IsFinish waits on that stage.
            this.parent.loadManager.LoadFirst.Unload();
            this.parent.loadManager.LoadSec.Unload();
            this.parent.loadManager.LoadSecMiddle.Unload();
            this.parent.loadManager.LoadBackMenu.Load();
        }

        public override void OnExit()
        {
            base.OnExit();
            // DispManager is notified and the load log written only when leaving this step, after
            // the back-menu stage has loaded.
            DispManager.OnResultEnd();
            this.parent.loadManager.WriteLog();
        }
    }
}
