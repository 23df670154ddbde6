/*
 * Plays the ranking animation of the result screen as a chain of steps, each an entry/update/exit
 * triple on the base controller's manager. The title step plays the main animation, starts the
 * caller's second load 3 s in, and waits for both its time and the load. Face-in shows avatars one
 * rank at a time from last to first. The wait step adds the win parts when rankPlayers[0] is first
 * and holds for a set time and the greeting voice. Under a chip rule with any non-zero chip total,
 * a chip step drains the chip plates into scores. Each exit that calls SetNext returns false;
 * exitWait and exitChipDisp return true when no step follows.
 */
using System.Linq;
using UnityEngine;
using AEU = DraveBex;

namespace Result
{
    /// <summary>
    /// リザルトランキング表示
    /// </summary>
    class ResultRankDisplay : MJM.SequenceAuthController.SequenceAuthController
    {
        const float waitTitleSec = 4.5333333f; //4.5333333f 演出シーケンスを再生している全ての時間。タイトルロゴロール後に表示の本ステップへ移行。
        /// <summary>
        /// Compared with MainAuth.currentTime, so with a 4.53 s title the load starts about 1.53 s
        /// before the title time runs out.
        /// </summary>
        const float titleLoasStartSec = 3f; //3.0f タイトル開始後何秒で画像読み込みをリクエストするか。
        const float titleAuthEndSec = 14f; //タイトルロゴロール演出を終了する(これ以外のパーツを残して強制的に終了させる)時間
        const float waitFaceIn1stSec = 0.066666666f; //0.06666666f 顔アバター表示アニメーションをスタートするまでの時間。
        const float intervalFaceInSec = 0.33333334f; //0.33333333f 顔アバター表示アニメーションのスタートの間隔。
        const float waitLastAddSec = 2.0f;
        const float waitLastSec = 3.0f;
        /// <summary>YOU WIN時専用タイマー</summary>
        const float waitLastWinSec = 6.1f;
        /// <summary>
        /// How long the final chip scores are held before the END phase reports done.
        /// </summary>
        const float waitChipDispSec = 3f;

        /// <summary>
        /// Used only when rankPlayers[0] is first; updateWait counts popBoxTimer down from this
        /// value.
        /// </summary>
        const float delayPopBoxSec = 2f;    // ポップアップを開始するまでの時間

        /// <summary>
        /// RATE drains the plates, WAIT_SCORE pauses, SCORE counts the chip value into the scores,
        /// and END holds.
        /// </summary>
        enum ChipSequence
        {
            RATE,
            WAIT_SCORE,
            SCORE,
            END
        }

        /// <summary>
        /// Each entry writes one of these to the base field sequence.
        /// </summary>
        enum RankSequence
        {
            TITLE,
            FACE_IN,
            WAIT
        }

        /// <summary>読み込み開始</summary>
        public delegate void LoadFunc();

        /// <summary>読み込み完了判定</summary>
        public delegate bool IsLoadedFunc();

        ResultParam resultParam;
        /// <summary>
        /// Indexed by seat, in step with resultParam.rankPlayers. Entries may be null, and
        /// setAvatarAuth and snapAvatar skip those.
        /// </summary>
        ResultAvatarDisplay[] avatars;
        LoadFunc loadFunc;
        /// <summary>
        /// Makes loadFunc run only once in the title step.
        /// </summary>
        bool loadStartFlag;

        IsLoadedFunc isLoadedFunc;

        /// <summary>次に顔アバターを表示する順位。</summary>
        int faceInRank = -1;

        /// <summary>SequenceAuthController用のメイン演出Param。</summary>
        MJM.SequenceAuthController.AuthParam mainAuthParam = new MJM.SequenceAuthController.AuthParam(
            "MAIN_SEQUENCE",
            AEU.WrapMode.Loop, false, false);

        /// <summary>表示優先度</summary>
        public enum RankPriority
        {
            /// <summary>
            /// PartsStart is passed to setAuthParams for the parts, and snapAvatar gives the
            /// avatars the Avatar value.
            /// </summary>
            Base = 2,
            PartsStart = 3,
            Avatar = 4,
            CardIcon = 5
        }
        /// <summary>SequenceAuthController用の演出Param【スポットライト、顔アバターを追加】</summary>
        MJM.SequenceAuthController.AuthParam[] partsAuthParams = new MJM.SequenceAuthController.AuthParam[]
        {
            new MJM.SequenceAuthController.AuthParam("SPOTLIGHT", AEU.WrapMode.Loop, false, false),
            new MJM.SequenceAuthController.AuthParam("YOUWIN", AEU.WrapMode.Loop, false, false),
            new MJM.SequenceAuthController.AuthParam("AVATAR_P0", AEU.WrapMode.Loop, false, false),
            new MJM.SequenceAuthController.AuthParam("AVATAR_P1", AEU.WrapMode.Loop, false, false),
            new MJM.SequenceAuthController.AuthParam("AVATAR_P2", AEU.WrapMode.Loop, false, false),
            new MJM.SequenceAuthController.AuthParam("AVATAR_P3", AEU.WrapMode.Loop, false, false),
            new MJM.SequenceAuthController.AuthParam("AVATAR_DUMMY"),
            new MJM.SequenceAuthController.AuthParam("YOUWIN_BG", AEU.WrapMode.Loop, false, false),
        };

        /// <summary>初期化</summary>
        public ResultRankDisplay( ResultParam resultParam, ResultAvatarDisplay[] avatars,
            LoadFunc loadFunc, IsLoadedFunc isLoadedFunc, bool skipEnable )
            : base(skipEnable)
        {
            debugRecord.StartRecord("Constructor");

            this.resultParam = resultParam;
            this.avatars = avatars;
            this.loadFunc = loadFunc;
            this.isLoadedFunc = isLoadedFunc;

            // 対象演出を指定
            authController.setAuthParams(
                DraveBex.FileSets.RESULT.RANKING.FileSet,
                mainAuthParam, partsAuthParams, (int)RankPriority.PartsStart);
            // The title triple is the first step; the 0.033 s passed next is the manager's first
            // wait.
            manager.SetNext(entryTitle, updateTitle, exitTitle);
            manager.SetWait1stSec(0.033333335f);

            debugRecord.EndRecord("Constructor");

            //音声ロード

            //順位ごとの席リストを作成する
            int[] rankList = new int[MJM.Consts.PLAYER_MAX_COUNT];

            // Builds a rank-to-seat list with rankList[rank] = seat index. For seats 0 to 3 with
            // ranks 2, 0, 1, 3 it becomes {1, 2, 0, 3}. Unranked seats are skipped and leave 0 in
            // unfilled slots, and a MAX rank stores seat 0.
            for(int i=0; i<this.resultParam.rankPlayers.Length; ++i)
            {
                //順位が取れていないのは無視する
                if(this.resultParam.rankPlayers[i].rank == ResultRankType.RANK_NON) { continue; }

                if(this.resultParam.rankPlayers[i].rank != ResultRankType.MAX)
                {
                    rankList[(int)this.resultParam.rankPlayers[i].rank] = i;
                }
                else
                {
                    rankList[(int)this.resultParam.rankPlayers[i].rank] = 0;
                }
            }

            // Greeting voices are loaded in rank order here and played later in exitFaceIn.
            Sound.CharaVoiceInfo.requestLoadOrderGreetingVoice(rankList);
        }

        public override void Dispose() { base.Dispose(); }
        /// <summary>
        /// The main animation is paused and its video turned off until entryTitle plays it.
        /// </summary>
        public override void OnEntry() { debugRecord.StartRecord("OnEntry"); base.OnEntry(); MainAuth.Pause(); MainAuth.videoActive = false; debugRecord.EndRecord("OnEntry"); }
        public override void OnExit() { debugRecord.StartRecord("OnExit"); base.OnExit(); debugRecord.EndRecord("OnExit"); writeLog(debugRecord.WriteLogRecord()); }
        /// <summary>
        /// All per-frame work goes through the manager's current entry/update/exit triple.
        /// </summary>
        public override void OnUpdate() { onUpdateSequenceManager(); }

        /// <summary>
        /// A skip is accepted only once isLoadedFunc reports done; it then finishes the display
        /// directly.
        /// </summary>
        protected override void onSkip(object sender) {
            if (!isLoadedFunc.Invoke()) { return; }
            IsFinish = true;
        }

        //=====================================================================
        // 順位表示
        //=====================================================================
        /// <summary>タイトル演出開始</summary>
        private void entryTitle()
        {
            sequence = (int)RankSequence.TITLE;
            // The title step length and the main animation's end time are both 4.53 s.
            manager.StartRestTime(waitTitleSec);
            MainAuth.endTime = waitTitleSec;

            MainAuth.videoActive = true;
            MainAuth.Play();
            SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_RANK_TELOP);
        }

        /// <summary>
        /// タイトル演出中。
        /// 一定時間後に顔アバター画像などの読み込みを開始し、演出終了と読み込み完了を待つ。
        /// </summary>
        /// <returns>true:次へ</returns>
        private bool updateTitle()
        {
            if (!loadStartFlag && MainAuth.currentTime >= titleLoasStartSec)
            {
                loadFunc();
                loadStartFlag = true;
            }
            // Polled every frame, even before the load starts. RankResultSequence's version can
            // report true early when warnFlag is set or there is no load manager.
            bool isLoaded = isLoadedFunc();

            if (manager.IsFinishRestTime() && isLoaded)
            {
                return true;
            }
            return false;
        }

        /// <summary>タイトルが終わり、次の演出開始</summary>
        private bool exitTitle()
        {
            // Moves the animation end to 14 s and jumps to the FADEOUT marker, so the title roll
            // keeps playing while the later steps run.
            MainAuth.endTime = titleAuthEndSec;
            MainAuth.Seek(authController.getMarkerTime("FADEOUT"));
            MainAuth.Play();

            Game.GameCardItemDisplay.DispIconResult(true);

            //移動SE
            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_CMN_MOVE);

            //顔アバター表示開始
            manager.SetNext(entryFaceIn, updateFaceIn, exitFaceIn);
            // Returns false because SetNext has already queued face-in.
            return false;
        }
        /// <summary>顔アバター表示開始</summary>
        private void entryFaceIn()
        {
            sequence = (int)RankSequence.FACE_IN;

            //最後から始める
            faceInRank = MJM.Consts.PLAYER_MAX_COUNT - 1;
            if(MJM.GameModeUtil.IsSanma(this.resultParam.ClientParamAccessor.mode))
            {
                faceInRank--;
            }
            manager.StartRestTime(waitFaceIn1stSec);
        }
        /// <summary>顔アバター表示</summary>
        /// <returns></returns>
        private bool updateFaceIn()
        {
            // The first avatar appears after 0.067 s and each next one 0.33 s later as faceInRank
            // counts down. After rank 0 one more interval passes before the step ends, so four
            // ranks take about 0.067 + 4 × 0.33 ≈ 1.4 s.
            if (manager.IsFinishRestTime())
            {
                if (faceInRank <= -1)
                {
                    return true;
                }
                setAvatarAuth(faceInRank);
                manager.StartRestTime(intervalFaceInSec);
                faceInRank--;
            }
            
            return false;
        }

        /// <summary>顔アバター表示終了、挨拶ボイスとyouWin等の表示を行い待機へ</summary>
        /// <returns>false:次の演出へ</returns>
        private bool exitFaceIn()
        {
            // Plays the greeting voices loaded in the constructor.
            Sound.CharaVoiceInfo.requestResultGreetingVoice();
            
            //youWin等指定されている場合はアニメーションします
            setWinAuth();

            manager.SetNext(entryWait, updateWait, exitWait);
            return false;
        }

        /// <summary>顔アバター表示終了</summary>
        private void entryWait()
        {
            sequence = (int)RankSequence.WAIT;
            // rankPlayers[0] decides the win timing, the same check setWinAuth uses.
            ResultRankType rank = resultParam.rankPlayers[0].rank;
            manager.StartRestTime(waitLastSec);

            // A popBoxTimer of 0 starts the card popup on the first wait frame. When
            // rankPlayers[0] is first, it starts 2 s in and the hold becomes 6.1 s instead of 3 s.
            popBoxTimer = 0;

            bool isYouWin = false;
            
            if (rank == ResultRankType.RANK_1ST)
                isYouWin = true;

            if (isYouWin)
            {
                manager.StartRestTime(waitLastWinSec);
                // YOU WIN 時はポップアップ開始タイミングを少し遅らせる。
                popBoxTimer = delayPopBoxSec;
            }
        }
        /// <summary>
        /// Counted down by deltaTime in updateWait; StartPopBox is called on each frame the value
        /// is at or below 0.
        /// </summary>
        private float popBoxTimer = -1;

        /// <summary>指定時間表示して終了</summary>
        private bool updateWait()
        {
            if (popBoxTimer <= 0)
            {
                Game.GameCardItemDisplay.StartPopBox(MJM.CardItem.CardItemIcon.PopScene.Result);
            }
            popBoxTimer -= Time.deltaTime;
            
            //指定時間演出を行う
            if (!manager.IsFinishRestTime())
            {
                return false;
            }

            // Once the hold time is over, the step also waits for the greeting voice to stop when
            // isEnableAnyResult is false.
            if (!resultParam.ClientParamAccessor.isEnableAnyResult)
            {
                //挨拶ボイスが終わるまではお待ち頂く
                if (Sound.CharaVoiceInfo.IsGreetingVoiceActive)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>順位Displayの終了</summary>
        private bool exitWait()
        {
            // The chip step runs only under a chip rule when at least one player has a non-zero
            // chip total; otherwise the chain ends at the wait step.
            if (resultParam.rankPlayers.Any(rankPlayer => rankPlayer.totalChip != 0) && IsChipRule())
            {
                manager.SetNext(entryChipDisp, UpdateChipDisp, exitChipDisp);
                return false;
            }
            return true;
        }

        //---------------------------------
        // チップ加算演出
        //---------------------------------

        /// <summary>チップルールかどうか</summary>
        bool IsChipRule()
        {
            bool normalChipFlag = MJM.GameModeUtil.IsChipRule();
            // A replay also counts as a chip rule when the replay reports a chip rule.
            bool replayChipFlag = (BribeVex.SpAPI.IsReplayGSE() && BribeVex.SpAPI.IsReplayChipRule());
            
            return normalChipFlag || replayChipFlag;
        }

        /// <summary>チップ加算演出開始</summary>
        void entryChipDisp()
        {
            // RATE runs for the mid duration, even though the field starts at the long one; the
            // long duration is used for the WAIT_SCORE pause.
            chipMoveRestTime = moveChipSec_mid;
            chipSequence = ChipSequence.RATE;

            // The handle is kept so the count SE can be stopped when its phase time runs out.
            chipCountSE = SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SCORE_COUNT, SoundManager.SourceCategory.SE_2D, true);
        }

        const float moveChipSec_long = 1.3333334f; //1.3333334f
        const float moveChipSec_mid = 0.6666667f; //0.6666667f
        ChipSequence chipSequence = ChipSequence.RATE;
        float chipMoveRestTime = moveChipSec_long;
        int chipCountSE;

        /// <summary>チップ加算演出中</summary>
        private bool UpdateChipDisp()
        {
            // The chip rule is checked again each frame; if it no longer holds, the step ends at
            // once.
            if (!IsChipRule())
            {
                return true;
            }

            switch (chipSequence)
            {
                case ChipSequence.RATE:
                    if (chipMoveRestTime > 0f)
                    {
                        chipMoveRestTime -= Time.deltaTime;
                        if (chipMoveRestTime < 0f)
                            chipMoveRestTime = 0f;

                        // Visits players in rank order by comparing rankPlayer.rank with each
                        // index, so a player whose rank is outside 0 to PLAYER_MAX_COUNT-1 is not
                        // updated.
                        for (int rank = 0; rank < MJM.Consts.PLAYER_MAX_COUNT; ++rank)
                        {
                            for (int s = 0; s < resultParam.rankPlayers.Length; ++s)
                            {
                                RankPlayer rankPlayer = resultParam.rankPlayers[s];
                                
                                if ((int)rankPlayer.rank != rank)
                                    continue;

                                // Progress p = (0.667 - rest) / 0.667 rises from 0 to 1. The plate
                                // shows totalChip minus the truncated totalChip × p, and the
                                // modifier is the chips already moved times chipRate. For example,
                                // totalChip 10, chipRate 1000 and rest 0.333 give p 0.5, plate 5
                                // and modifier 5000.
                                int movedChip = rankPlayer.totalChip - (int)(rankPlayer.totalChip * ((float)(moveChipSec_mid - chipMoveRestTime) / moveChipSec_mid));
                                float modifierScore = ((rankPlayer.totalChip - movedChip) * rankPlayer.chipRate);

                                avatars[s].setChipScorePlate(movedChip);
                                avatars[s].SetChipScore(rankPlayer.score, modifierScore != 0f, modifierScore);
                            }
                        }
                    }
                    else
                    {
                        // Once RATE's time is used up, the count SE is stopped and the long pause
                        // before the score count begins.
                        if (SoundManager.isPlayingSE(chipCountSE))
                        {
                            SoundManager.stopSE(chipCountSE);
                        }

                        chipSequence = ChipSequence.WAIT_SCORE;
                        chipMoveRestTime = moveChipSec_long;
                    }

                    return false;

                case ChipSequence.WAIT_SCORE:
                    if (chipMoveRestTime > 0f)
                    {
                        chipMoveRestTime -= Time.deltaTime;
                    }
                    else
                    {
                        //チップ数演出
                        chipCountSE = SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SCORE_COUNT, SoundManager.SourceCategory.SE_2D, true);

                        chipSequence = ChipSequence.SCORE;
                        chipMoveRestTime = moveChipSec_mid;
                    }

                    return false;

                case ChipSequence.SCORE:
                    if (chipMoveRestTime > 0f)
                    {
                        chipMoveRestTime -= Time.deltaTime;
                        if (chipMoveRestTime < 0f)
                            chipMoveRestTime = 0f;

                        for (int rank = 0; rank < MJM.Consts.PLAYER_MAX_COUNT; ++rank)
                        {
                            for (int s = 0; s < resultParam.rankPlayers.Length; ++s)
                            {
                                RankPlayer rankPlayer = resultParam.rankPlayers[s];
                                
                                if ((int)rankPlayer.rank != rank)
                                    continue;

                                // Uses the same progress p. The shown score rises by
                                // (int)(totalChip × chipRate × p) and the modifier shows the rest;
                                // totalChip 10, chipRate 1000 and p 0.5 give +5000 with 5000 left,
                                // and the modifier reaches 0 when rest is 0.
                                int movedScore = (int)(rankPlayer.totalChip * rankPlayer.chipRate * ((float)(moveChipSec_mid - chipMoveRestTime) / moveChipSec_mid));
                                float modifierScore = ((rankPlayer.totalChip * rankPlayer.chipRate) - movedScore); ;

                                avatars[s].SetChipScore(rankPlayer.score + movedScore, modifierScore != 0f, modifierScore);
                                avatars[s].setChipScorePlate(0);
                            }
                        }
                    }
                    else
                    {
                        if (SoundManager.isPlayingSE(chipCountSE))
                        {
                            SoundManager.stopSE(chipCountSE);
                        }

                        chipSequence = ChipSequence.END;
                        // Holds the final scores for 3 s before END reports done.
                        manager.StartRestTime(waitChipDispSec);
                    }

                    return false;

                case ChipSequence.END:
                    if (manager.IsFinishRestTime())
                    {
                        return true;
                    }

                    return false;

                default:
                    return true;
            }
        }

        /// <summary>チッププレートを非表示にしてスコアへチップ分を加算</summary>
        private bool exitChipDisp()
        {
            if (!IsChipRule())
            {
                return true;
            }
            // The SCORE phase only changed what was shown. Here the plates are hidden and the chip
            // value is added for good to each ranked player's score.
            avatars.ToList().ForEach(itr => itr.ChipPlateDisable());

            for (int rank = 0; rank < MJM.Consts.PLAYER_MAX_COUNT; ++rank)
            {
                // Looks up the player for each rank index; ranks with no player are skipped.
                RankPlayer data = resultParam.rankPlayers.FirstOrDefault(itr => (int)itr.rank == rank);
                if (data == null)
                    continue;

                data.score = data.score + (int)(data.totalChip * data.chipRate);
            }

            return true;
        }

        //=====================================================================
        // 顔を表示する。
        //=====================================================================
        /// <summary>次の順位の顔アバターを表示する</summary>
        /// <param name="rankInt">RankType[int]</param>
        private void setAvatarAuth(int rankInt)
        {
            // Uses the first seat whose rank matches. If there is no match, the avatar is null, or
            // the player's vail is false, nothing is shown.
            ResultRankType rank = (ResultRankType)rankInt;
            
            int seatToJoint = 0;
            for( ; seatToJoint < resultParam.rankPlayers.Length ; seatToJoint++ )
            {
                if(resultParam.rankPlayers[seatToJoint].rank == rank)
                {
                    break;
                }
            }

            if(seatToJoint == resultParam.rankPlayers.Length) { return; }
            if(avatars[seatToJoint] == null) { return; }

            if(!resultParam.rankPlayers[seatToJoint].vail) { return; }
            avatars[seatToJoint].Disp(true);

            // The part name is built from the seat index to match the AVATAR_P0 to AVATAR_P3
            // entries in partsAuthParams.
            string authSetName = string.Format("AVATAR_P{0}", seatToJoint);
            DraveBex.AEPlayer parts = authController.requestAuthParts(authSetName);
            if(parts == null) { return; }

            avatars[seatToJoint].SetRank(rank);
            avatars[seatToJoint].SetScore(resultParam.rankPlayers[seatToJoint].score);

            // The chip plate starts at the full chip total, which the chip step later drains.
            if (IsChipRule())
            {
                avatars[seatToJoint].setChipScorePlate(resultParam.rankPlayers[seatToJoint].totalChip);
            }

            snapAvatar(seatToJoint);

            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_CHARA_PLATE_APPEAR2);
        }

        /// <summary>表示優先度の設定とアバターのアンカーポイントを中央設定</summary>
        /// <param name="seat">操作対象の席</param>
        private void snapAvatar(int seat )
        {
            if(avatars[seat] == null) { return; }

            string authSetName = string.Format( "AVATAR_P{0}", seat );
            DraveBex.AEPlayer source = authController.getAuthPartsPlayer(authSetName);
            if(source == null) { return; }

            // The avatar and its rank plate get a centre anchor and are snapped to the part's
            // AVATAR__POS layer.
            avatars[seat].SetPriority((int)RankPriority.Avatar);
            DraveBex.AEFunctions.SetAnchorPoint(avatars[seat].AeItem, AEU.LayoutPivot.MiddleCenter);
            DraveBex.AEFunctions.SnapToAELayerPermanent(source, "AVATAR__POS", avatars[seat].AeItem, false);
            DraveBex.AEFunctions.SnapToAELayerPermanent(source, "AVATAR__POS", avatars[seat].RankPlayer, false);
        }

        /// <summary>youWin等の表示</summary>
        private void setWinAuth()
        {
            ResultRankType rank = resultParam.rankPlayers[0].rank;
            // Runs only when rankPlayers[0] is first; behindWin switches the YOUWIN layers to the
            // GYAKUTEN ones.
            if (rank != ResultRankType.RANK_1ST) { return; }

            string layerName = "YOUWIN";
            if (resultParam.ClientParamAccessor.behindWin) { layerName = "GYAKUTEN"; }

            // SPOTLIGHT is requested for display, and its return value is overwritten at once
            // because only YOUWIN and YOUWIN_BG need their layers changed.
            DraveBex.AEPlayer parts = authController.requestAuthParts("SPOTLIGHT");
            parts = authController.requestAuthParts("YOUWIN");
            DraveBex.AEFunctions.SetVisibleLayer(parts, layerName, true);

            parts = authController.requestAuthParts("YOUWIN_BG");
            DraveBex.AEFunctions.SetVisibleLayer(parts, layerName + "_WING", true);

            //かんせー
            SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_RANK_KANSEI, SoundManager.SourceCategory.SE_2D, false, intervalFaceInSec);
            SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_RANK_YOU_WIN, SoundManager.SourceCategory.SE_2D, false);

            //共通
            SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_RANK_SPOT, SoundManager.SourceCategory.SE_2D, false);
        }
    }
}
