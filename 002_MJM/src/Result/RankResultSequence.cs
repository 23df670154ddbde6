/*
 * Runs the ranking part of the result scene as a three-step state machine. OnEntry picks RECOVERY
 * when a result is being recovered and ENTRY otherwise, clears recovery mode and starts the first
 * load set. RECOVERY waits for versus player data, requests a recovery upload, then waits for the
 * result button. ENTRY waits for the first load, builds a ResultRankDisplay and a fresh sequence
 * queue, then falls into UPDATE. UPDATE ticks the display and applies the upload result once it
 * succeeds. When the display ends, UPDATE either finishes normally or replaces the queue with an
 * error dialog that exits to Login.
 */
using UnityEngine;
using MJM;
using MJM.Sequence;
using MJM.SystemUI;
using MJM.CardItem;
using BribeVex;

namespace Result
{
    class RankResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>
        /// Created once in ENTRY and reused if ENTRY runs again. While it is null, OnUpdate's
        /// UPDATE step, OnGUI and OnExit return early.
        /// </summary>
        ResultRankDisplay resultRankDisplay;
        /// <summary>
        /// Created only after the display has finished while the upload is still pending, and
        /// disposed in OnExit.
        /// </summary>
        BusyAuth busyAuth;
        /// <summary>
        /// Returned by IsFinish; it is set only inside the UPDATE step.
        /// </summary>
        bool isFinish;
        /// <summary>
        /// Whether the recovery upload has been requested; OnEntry resets it.
        /// </summary>
        bool exist_vs_player;

        enum Step
        {
            RECOVERY,
            ENTRY,
            UPDATE,
        }
        Step step;
        /// <summary>
        /// Guards setNetworkParam so the upload result is applied once, even though the success
        /// check stays true on later frames.
        /// </summary>
        bool isSetParam;

        /// <summary>
        /// Set by loadFunc when the memory check flags the result scene. It sends the next sequence
        /// to MemoryWarnSequence and makes isLoadedFunc report loaded, so the display does not wait
        /// on a load that was never started.
        /// </summary>
        bool warnFlag;

        /// <summary>初期化</summary>
        public RankResultSequence(ResultSequenceManager parent)
            : base(parent)
        {
        }

        /// <summary>次シーケンスの生成</summary>
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            if (warnFlag)
            {
                return new MemoryWarnSequence(parent);
            }

            // ENTRY rebuilds this queue, and UPDATE may have cleared it and left a single error
            // dialog in it.
            return parent.sequenceQueue.Dequeue();
        }

        /// <summary>終了判定</summary>
        /// <returns>true:終了</returns>
        public override bool IsFinish()
        {
            return isFinish;
        }

        /// <summary>ｼｰｹﾝｽ開始時の処理</summary>
        public override void OnEntry()
        {
            base.OnEntry();

            exist_vs_player = false;
            // The recovery window is requested and the versus network flag set before the
            // recovered result params are restored.
            if (SpAPI.IsRecoveryMode() || SpAPI.IsRecoveryResult())
            {
                step = Step.RECOVERY;
                SpAPI.ReqRecoveryResultWindow();
                SpAPI.SetVsNetwork(true);
                ResultParam.SetRecoveryResultParam();
            }
            else
            {
                step = Step.ENTRY;
            }

            isSetParam = false;
            // Both paths clear recovery mode and turn the versus network flag off again. Within
            // this method, the flag set to true above is only true while SetRecoveryResultParam
            // runs.
            SpAPI.SetRecoveryMode(SpAPI.RecoveryMode.None);
            
            SpAPI.Finish(false);
            SpAPI.SetVsNetwork(false);
            
            // The ENTRY step waits on this first load set; the second set is started later by
            // loadFunc.
            parent.loadManager.LoadFirst.Load();
        }
        
        /// <summary>ｼｰｹﾝｽ終了時の処理</summary>
        public override void OnExit()
        {
            base.OnExit();
            // If ENTRY was never reached, for example when leaving from RECOVERY, nothing runs
            // beyond the base exit.
            if (resultRankDisplay == null)
                return;
            resultRankDisplay.OnExit();

            if (busyAuth != null)
            {
                busyAuth.Dispose();
                busyAuth = null;
            }
            SpAPI.CancelRecoveryResultWindow();
            
            parent.resultParam.SetDebugDispFunc();
        }

        /// <summary>
        /// Seconds the UPDATE step waits for the upload, measured from ENTRY. It uses real time
        /// since startup, so Unity's time scale does not stretch it.
        /// </summary>
        const float TIME_LIMIT = 180;
        float timeout_timer;

        public override void OnUpdate()
        {
            switch (step)
            {
                case Step.RECOVERY:
                    //プレイヤーデータを取得が終わってたら、結果に載せられるとおもうので、スタートする。
                    if (!exist_vs_player)
                    {
                        if (SpAPI.IsVsPlayerDataReady())
                        {
                            // Setting exist_vs_player right after the request stops it from being
                            // repeated on later frames.
                            Game.UploadGameResultSequence.Request_recovery();
                            exist_vs_player = true;
                        }
                    }
                    else
                    {
                        // The sequence stays in RECOVERY until the result button is pressed;
                        // ClrRecoveryResult runs on that frame only.
                        if (!SpAPI.IsPushResultButton())
                            break;

                        SpAPI.ClrRecoveryResult();

                        //エントリに遷移させて、試合を進行できるようにする
                        step = Step.ENTRY;
                    }
                    break;
                case Step.ENTRY:
                    if (!parent.loadManager.LoadFirst.IsLoaded())
                    {
                        break;
                    }
                    // Only outside versus network, the before level comes from the stored player
                    // profile, or from guest data when none is stored. Dani3nin is used when
                    // IsSanma is true and Dani4nin otherwise.
                    if (!SpAPI.IsVsNetwork())
                    {
                        PlayerProfileData playerData;
                        if (!UserDataManager.GetData(UserDataType.PlayerProfile, out playerData))
                        {
                            playerData = PlayerProfileData.GuestData;
                        }

                        if (GameModeUtil.IsSanma())
                        {
                            ResultParam.SetBeforeDaniLevel(playerData.Dani3nin.daniLevel);
                        }
                        else
                        {
                            ResultParam.SetBeforeDaniLevel(playerData.Dani4nin.daniLevel);
                        }
                    }
                    parent.avatarManager.SetAvatars(parent.resultParam.ClientParamAccessor.beforePlayerDaniLevel);
                    //エントリー
                    if (resultRankDisplay == null)
                    {
                        bool skipEnable = false;
                        // loadFunc and isLoadedFunc are handed to the display, which calls them
                        // during its title step to start and poll the second load set.
                        resultRankDisplay = new ResultRankDisplay(parent.resultParam, parent.avatarManager.AvatarDisplay
                            , loadFunc, isLoadedFunc, skipEnable);
                        parent.RequestRankingBG();
                    }
                    resultRankDisplay.OnEntry();
                    // Starts the upload timeout clock; it is compared with TIME_LIMIT only after
                    // the display finishes.
                    timeout_timer = Time.realtimeSinceStartup;
                    // The queue is rebuilt here so that the error branches in UPDATE can clear it
                    // and enqueue a dialog instead.
                    parent.sequenceQueue = ResultSequenceManager.MakeSequenceQueue(parent);
                    step = Step.UPDATE;
                    // Falls through to UPDATE on the same frame, so the display gets its first
                    // update right away.
                    goto case Step.UPDATE;
                case Step.UPDATE://更新
                    base.OnUpdate();
                    if (resultRankDisplay == null)
                    {
                        return;
                    }
                    resultRankDisplay.OnUpdate();
                    // Checked every frame rather than only after the display ends, so the upload
                    // result is applied as soon as it succeeds; setNetworkParam returns early
                    // after the first time.
                    if (Game.UploadGameResultSequence.isSucceed())
                    {
                        setNetworkParam();
                    }

                    if (resultRankDisplay.IsFinish)
                    {
                        // 通信有りでなければ終了
                        if (!ResultParam.clientParam.isNetwork)
                        {
                            isFinish = true;
                            return;
                        }

                        // Success finishes normally. Given-up and no-count outcomes replace the
                        // queue with a message dialog leading to FinishResultSequence and set the
                        // exit scene to Login. Otherwise the first waiting frame only creates
                        // BusyAuth, and later frames keep waiting until more than 180 s have
                        // passed since ENTRY, then show the failure dialog.
                        if (Game.UploadGameResultSequence.isSucceed())
                        {
                            isFinish = true;
                        }
                        else if (Game.UploadGameResultSequence.isGivenUp())
                        {
                            //結局、失敗したので強制的にログイン画へ落とす
                            isFinish = true;
                            parent.sequenceQueue.Clear();
                            MessageDialogSequence<ResultSequenceManager> msgSeq
                                = new MessageDialogSequence<ResultSequenceManager>("試合結果の通信が完了していません", new FinishResultSequence(parent), parent);
                            parent.sequenceQueue.Enqueue(msgSeq);
                            parent.exitSceneName = MJM.SceneName.Login;
                        }
                        else if (Game.UploadGameResultSequence.isNoCount())
                        {
                            // The server's forced message is used when present; the fixed text is
                            // used when it is null.
                            string resultMessage = Game.UploadGameResultSequence.getForceResultMessage();
                            if (resultMessage == null)
                            {
                                resultMessage = "試合結果のデータが取得できませんでした";
                            }
                            parent.sequenceQueue.Clear();
                            MessageDialogSequence<ResultSequenceManager> msgSeq
                                = new MessageDialogSequence<ResultSequenceManager>(resultMessage, new FinishResultSequence(parent), parent);
                            parent.sequenceQueue.Enqueue(msgSeq);
                            parent.exitSceneName = MJM.SceneName.Login;
                            isFinish = true;
                        }
                        else if (busyAuth == null)
                        {
                            // Because the branches are exclusive, the timeout check starts only on
                            // the frame after this one.
                            busyAuth = new BusyAuth("Result.RankResultsequence");
                        }
                        else if (Time.realtimeSinceStartup - timeout_timer > TIME_LIMIT)
                        {
                            string resultMessage = "試合結果データの取得に失敗しました";
                            parent.sequenceQueue.Clear();
                            MessageDialogSequence<ResultSequenceManager> msgSeq
                                = new MessageDialogSequence<ResultSequenceManager>(resultMessage, new FinishResultSequence(parent), parent);
                            parent.sequenceQueue.Enqueue(msgSeq);
                            parent.exitSceneName = MJM.SceneName.Login;
                            isFinish = true;
                        }
                    }
                    break;
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();

            if (resultRankDisplay == null)
            {
                return;
            }
            resultRankDisplay.OnGUI();
        }

        /// <summary>
        /// Copies PlayCertify's result into resultParam. It schedules a card item renewal when the
        /// card event has an item and builds the treasure chance result display when there is an
        /// event result.
        /// </summary>
        void setNetworkParam()
        {
            if (isSetParam)
            {
                return;
            }

            parent.resultParam.SetNetworkParam(MJM.PlayCertify.Data.result);

            if (parent.resultParam.cardEvent != null && parent.resultParam.cardEvent.cardItem != null)
            {
                // *.データ取得完了→ポップアップ状態へ
                Game.GameCardItemDisplay.SetRenewAction(parent.resultParam.cardEvent.cardItem, MJM.CardItem.CardItemIcon.PopScene.Result);
            }

            if (parent.resultParam.eventResult != null)
            {
                parent.tcResultDisplay = TreasureChanceResultSequence.CreateTreasureChanceResult(parent.resultParam.eventResult);
            }

            isSetParam = true;
        }

        /// <summary>
        /// Called by the display during its title step. When the memory check flags the result
        /// scene, the second load set is skipped and warnFlag is set instead.
        /// </summary>
        void loadFunc()
        {
            if (Global.MemCheck.MemoryCheck(Global.MemCheck.CheckType.Result))
            {
                warnFlag = true;
            }
            else if (parent.loadManager != null)
            {
                parent.loadManager.LoadSec.Load();
            }

        }

        /// <summary>
        /// Reports loaded on the warning path or when there is no load manager, since no second
        /// load was started then.
        /// </summary>
        bool isLoadedFunc()
        {
            if (warnFlag)
            {
                return true;
            }

            if (parent.loadManager == null)
            {
                return true;
            }

            return parent.loadManager.LoadSec.IsLoaded();
        }
    }
}
