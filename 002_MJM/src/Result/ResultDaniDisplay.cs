/*
 * Plays the rank (dani) portion of the result screen as a chain of states. Each state is a trio of
 * entry, update and exit methods queued with manager.SetNext: entry builds the visuals, update
 * returns true once its work is done, and exit queues the next trio and returns false, or returns
 * true with nothing queued to end the chain. The flow is START, EXP_RANK, EXP_TOTAL and
 * GAUGE_MOVE, then a loop between GAUGE_MOVE and DANI_ACT while the rank changes, then END. When
 * the resulting level is UPPER, the flow branches into the UP_HIGH_* states before END. DaniEvent
 * supplies the borders and per-placement experience, and DaniGaugeMove computes the animated
 * experience and level. The helpers below seek animation parts so their time matches those values,
 * and onSkip jumps the chain forward from whichever state is current.
 */
using AEU = DraveBex;
using DraveBex;
using MJM.SequenceAuthController;
using Result.ResultDani;
using Sound;
using UnityEngine;

namespace Result
{
    /// <summary>
    /// 段位演出クラス
    /// </summary>
    internal class ResultDaniDisplay : MJM.SequenceAuthController.SequenceAuthController
    {
        /// <summary>
        /// 保持データ
        /// </summary>
        private UpdatePlayerInfoDani updateDani = null;
        /// <summary>
        /// Source data for the whole sequence: the after-level checked in the constructor, the
        /// promotion and demotion borders in daniList indexed by level, the per-placement
        /// experience in daniExp.rank, the noChangeExp and isCap flags, and the rankUpHigh
        /// conversion values.
        /// </summary>
        private DaniEvent daniEvent = null;
        /// <summary>
        /// Chooses between the 3MA (sanma) and 4MA variants of every table, gauge and base part,
        /// and decides which cap message entryEnd shows.
        /// </summary>
        private MJM.GameMode mode;
        /// <summary>
        /// The integer value plus one picks the position layer for the placement light in
        /// entryExpRank; a value of 0 snaps to "1EXP_WAKU_COLOR__POS".
        /// </summary>
        private ResultRankType rank = ResultRankType.RANK_NON;
        /// <summary>
        /// Only decides whether entryStart adds the BONUS_GET part.
        /// </summary>
        private bool isNextGetDaniBonus = false;

        // 演出定数
        private readonly int lightPointNum = 4;
        /// <summary>
        /// Rest time used by START or END in place of their normal 1 s or 3 s whenever a message
        /// window is shown, so the player has time to read it.
        /// </summary>
        public const float WaitMessageSec = 15;
        public const string MessageNoChangeExp = "段位上限のため、経験値変動しません";
        private const string messageCapFree = "Free対戦では、初段より上に\n昇格しません";
        public const string MessageCapDani = "段位上限に達しました";
        /// <summary>
        /// Rest time of the EXP_RANK and EXP_TOTAL steps; entryUpHighChange also passes it to
        /// SekibanDisplay.SetScale.
        /// </summary>
        public const float StepWaitTime = 0.8f;

        /// <summary>
        /// 段位演出優先度
        /// </summary>
        private enum DaniPriority
        {
            DispBase = 2,   // 後ろに出す
            /// <summary>
            /// Sekiban is passed to SekibanDisplay in entryUpHighChange and GetBall to
            /// GetBallDisplay in entryUpHighConv2Gen, so the sekiban gets the larger number of the
            /// two.
            /// </summary>
            Sekiban = 2002,
            GetBall = 1002,
        }

        /// <summary>
        /// 演出中の表示ステート
        /// </summary>
        private enum DaniSequence
        {
            /// <summary>
            /// The current value is stored in the base class's sequence field. onSkip treats START
            /// through DANI_ACT as a numeric range, so the gauge states must stay before the
            /// UP_HIGH_* states in this order.
            /// </summary>
            START,
            EXP_RANK,
            EXP_TOTAL,
            GAUGE_MOVE,
            DANI_ACT,
            /// <summary>
            /// The four UP_HIGH_* states are reached only when the level after the gauge move has
            /// DaniType UPPER, either from exitDaniAct or from onSkip.
            /// </summary>
            UP_HIGH_CONV2GEN,
            UP_HIGH_CHANGE,
            UP_HIGH_SEKIBAN,
            UP_HIGH_ADDBALL,
            END,
            MAX,
        }

        /// <summary>
        /// 毎局上げ下げフラグのモーション状態
        /// 　STOP：止める
        /// 　MOVE：上げ下げ
        /// 　CLEAR：消す
        /// </summary>
        private enum FlagStat
        {
            /// <summary>
            /// Interpreted by setFlagStatus: STOP seeks to 0 and pauses, MOVE plays, and CLEAR
            /// destroys the part and returns null.
            /// </summary>
            STOP,
            MOVE,
            CLEAR,
            MAX,
        }

        /// <summary>
        /// 共通Auth情報
        /// </summary>
        private AuthParam mainAuthParam = new AuthParam("WINDOW_GAUGE", 2, AEU.WrapMode.ClampForever, false, false);
        /// <summary>
        /// Every part name requested in this class must appear here, because the list is registered
        /// by setAuthParams in the constructor. The four EXP2OIL entries match the four light
        /// points startLightPoint requests with kinds "0" to "3". The four EXP_WAKU_COLOR entries
        /// match the frames requested with kinds "RANK1" to "RANK4".
        /// </summary>
        private AuthParam[] partsAuthParams = new AuthParam[]
        {
            // OBJ名 = 同じOBJバリエーション, 再生タイプ, リピート状態 
            // ダミー（止めるためだけに使う
            new AuthParam("DANI_DUMMY"),
            // 虹OBJ
            new AuthParam("RAINBOW", AEU.WrapMode.Loop, false, false),
            // 輝きポイント
            new AuthParam("EXP2OIL", AEU.WrapMode.Loop, false, false),
            new AuthParam("EXP2OIL", AEU.WrapMode.Loop, false, false),
            new AuthParam("EXP2OIL", AEU.WrapMode.Loop, false, false),
            new AuthParam("EXP2OIL", AEU.WrapMode.Loop, false, false),
            // 順位ライト
            new AuthParam("JUNNI_LIGHT", AEU.WrapMode.Loop, false, false),
            // 増加カウンタ
            new AuthParam("HENDOEXP_COUNT", AEU.WrapMode.ClampForever, true, false),
            // 経験値テーブル
            new AuthParam("4MA_EXPTABLE", AEU.WrapMode.ClampForever, false, false),
            new AuthParam("3MA_EXPTABLE", AEU.WrapMode.ClampForever, false, false),
            // 枠ON
            new AuthParam("EXP_WAKU_COLOR", AEU.WrapMode.ClampForever, false, false),
            new AuthParam("EXP_WAKU_COLOR", AEU.WrapMode.ClampForever, false, false),
            new AuthParam("EXP_WAKU_COLOR", AEU.WrapMode.ClampForever, false, false),
            new AuthParam("EXP_WAKU_COLOR", AEU.WrapMode.ClampForever, false, false),
            // ゲージ矢印
            new AuthParam("ARROW", AEU.WrapMode.ClampForever, true, false),
            // 毎局上げ下げ表示
            new AuthParam("FLAG_UP", AEU.WrapMode.Loop, true, false),
            new AuthParam("FLAG_ZERO", AEU.WrapMode.Loop, true, false),
            new AuthParam("FLAG_DOWN", AEU.WrapMode.Loop, true, false),
            // 変動カウント
            new AuthParam("EXP_COUNT", AEU.WrapMode.ClampForever, true, false),
            // ゲージ
            new AuthParam("4MA_GAUGE_L", AEU.WrapMode.ClampForever, false, false),
            new AuthParam("3MA_GAUGE_L", AEU.WrapMode.ClampForever, false, false),
            // 波OBJ
            new AuthParam("AWA", AEU.WrapMode.Loop, false, false),
            // ゲージマスク
            new AuthParam("GAUGE_MASK", AEU.WrapMode.ClampForever, true, false),
            // 水ゲージ
            new AuthParam("WATER_MOV", AEU.WrapMode.Loop, false, false),
            // 段位認定
            new AuthParam("4MA_DAI", AEU.WrapMode.ClampForever, false, false),
            new AuthParam("3MA_DAI", AEU.WrapMode.ClampForever, false, false),
            // ボーナス
            new AuthParam("BONUS_GET", AEU.WrapMode.ClampForever, true, false),
        };
        /// <summary>
        /// SEの再生と停止が分かれているもの（ゲージ移動中のSEに使用）
        /// </summary>
        private int seIDExpMove = -1;
        /// <summary>
        /// Holds the ids of the two looping sounds started in entryGaugeMove. Both are stopped
        /// together in updateGaugeMove and stopGaugeMove, and both start at -1 until the first
        /// gauge move with nonzero experience.
        /// </summary>
        private int seIDGauge = -1;
        /// <summary>
        /// 段位アクションの共通経由
        /// </summary>
        private DaniActSeTbl[] daniActCommon = new DaniActSeTbl[]
        {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_SYOKAKU_START,   0f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_SYOKAKU_MASK,    0.4f),
        };
        /// <summary>
        /// 6級昇級アクションSE
        /// </summary>
        private DaniActSeTbl[] daniActKyu6 = new DaniActSeTbl[]
        {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_6KYU,     1.433f),
        };
        /// <summary>
        /// 1級昇級アクションSE
        /// </summary>
        private DaniActSeTbl[] daniActKyu1 = new DaniActSeTbl[]
        {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_1KYU_MOJI,     1.000f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_1KYU_WAKU,     2.060f),
        };
        /// <summary>
        /// 5段昇級アクションSE
        /// </summary>
        private DaniActSeTbl[] daniActDan5 = new DaniActSeTbl[]
        {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_10DAN_MOJI,     0.900f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_10DAN_WAKU,     2.700f),
        };
        /// <summary>
        /// 10段昇級アクションSE
        /// </summary>
        private DaniActSeTbl[] daniActDan10 = new DaniActSeTbl[]
        {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_10DAN_MOJI,     0.960f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_FLOWER,         2.830f),
        };
        /// <summary>
        /// 通常昇級アクションSE
        /// </summary>
        private DaniActSeTbl[] daniActUpper = new DaniActSeTbl[]
        {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_TUWA_OU_WAKU,     1.560f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_UPPER_MOJI,       2.100f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKUP_FLOWER,           2.430f),
        };
        /// <summary>
        /// 降級アクションSE
        /// </summary>
        private DaniActSeTbl[] daniActDown = new DaniActSeTbl[]
        {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKDOWN_ROLL,     0.000f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_DANI_RANKDOWN_FALL,     1.700f),
        };

        /// <summary>
        /// ゲージ移動計算クラス
        /// </summary>
        private DaniGaugeMove daniGaugeMove = new DaniGaugeMove();

        /// <summary>
        /// Rank-change animation made by makeShokakuAuthPlayer from shokakuFileSet; updateDaniAct
        /// waits for it to leave the Playing state, and destroyShokakuAuthPlayer stops and frees
        /// it.
        /// </summary>
        private AEPlayer shokakuAuthPlayer = null;

        /// <summary>
        /// 認定索
        /// </summary>
        private SekibanDisplay sekibanDisplay = null;
        /// <summary>
        /// Experience left on the gauge when the last DANI_ACT began; it is the starting amount for
        /// the conversion in entryUpHighConv2Gen and the base of the remainder shown in
        /// entryUpHighChange.
        /// </summary>
        private int exp2GenStartExp = 0;
        /// <summary>
        /// Assigned in OnEntry, so makeShokakuAuthPlayer depends on OnEntry having run first.
        /// </summary>
        private AEAuthFileSet shokakuFileSet;
        /// <summary>
        /// Created in entryUpHighConv2Gen and updated every frame by OnUpdate once it exists;
        /// SekibanDisplay.RequestAdd also receives it.
        /// </summary>
        private GetBallDisplay getBallDisplay = null;
        /// <summary>
        /// Drives the step-by-step conversion in UP_HIGH_CONV2GEN; updateUpHighConv2Gen reads Exp,
        /// IsPause and IsFinish from it.
        /// </summary>
        private ExpToGenControl exp2GenControl = null;

        /// <summary>
        /// Replacement base for high ranks, created at most once by setNormal2HighDani and freed by
        /// cancelNormal2HighDani from Dispose.
        /// </summary>
        private AEPlayer highDaniDaiPlayer = null;

        /// <summary>
        /// Shared by START (no-exp-change message) and END (cap message); each exit method disposes
        /// it.
        /// </summary>
        private MessageWindow messageWindow = null;
        /// <summary>
        /// Set only at the end of entryStart, so onSkip ignores a skip until the gauge parts it
        /// depends on exist.
        /// </summary>
        private bool entryStartFlag = false;

        /// <summary>
        /// コンストラクタ(①)
        /// </summary>
        public ResultDaniDisplay(DaniEvent daniEvent, MJM.GameMode mode, ResultRankType rank, bool isNextGetDaniBonus, bool skipEnable, UpdatePlayerInfoDani updateDani = null) : base(skipEnable)
        {
            // Stores the inputs first, then ends before queuing any state when the needed
            // resources are not loaded. In that case IsFinish is already true and nothing is
            // drawn.
            debugRecord.StartRecord("Constructor");
            this.daniEvent = daniEvent;
            this.mode = mode;
            this.rank = rank;
            this.isNextGetDaniBonus = isNextGetDaniBonus;
            this.updateDani = updateDani;

            // Without the rank resources no part can be requested, so the display ends at once.
            if (ResultLoadManager.ResultLoadSequence.IsDaniLoaded() == false)
            {
                IsFinish = true;
                debugRecord.EndRecord("Constructor");
                return;
            }

            // An UPPER after-level leads into the UP_HIGH_* states, which also need the high-rank
            // resources, so those must be loaded as well.
            if ((MJM.DaniData.GetDaniType(daniEvent.afterDani.daniLevel) == MJM.DaniType.UPPER) && (ResultLoadManager.ResultLoadSequence.IsHighDaniLoaded() == false))
            {
                IsFinish = true;
                debugRecord.EndRecord("Constructor");
                return;
            }

            // Registers the GAUGE file set with the main and parts parameters; every
            // requestAuthParts and getAuthPartsPlayer call below relies on this registration.
            base.authController.setAuthParams(DraveBex.FileSets.RESULT.GAUGE.FileSet, this.mainAuthParam, this.partsAuthParams, 2, null, false, null);

            // START is the first state queued; every later state is queued from an exit method or
            // from onSkip.
            this.manager.SetNext(this.entryStart, this.updateStart, this.exitStart);
            debugRecord.EndRecord("Constructor");
        }

        public override void Dispose()
        {
            // Frees the objects this class created itself (rank animation, message window,
            // sekiban, ball display, high-rank base) before base.Dispose releases the controller's
            // parts.
            this.destroyShokakuAuthPlayer();
            if (this.messageWindow != null)
            {
                this.messageWindow.Dispose();
                this.messageWindow = null;
            }
            if (this.sekibanDisplay != null)
            {
                this.sekibanDisplay.Dispose();
                this.sekibanDisplay = null;
            }
            if (this.getBallDisplay != null)
            {
                this.getBallDisplay.Dispose();
                this.getBallDisplay = null;
            }
            this.cancelNormal2HighDani();

            base.Dispose();
        }

        public override void OnEntry()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            base.OnEntry();

            // Keeps the main player hidden until entryStart turns it back on.
            if (base.authController.authPlayer != null)
            {
                base.authController.authPlayer.videoActive = false;
            }

            // Loads the event into the gauge calculator; StartCountUp in entryStart and
            // exitDaniAct works from this data.
            this.daniGaugeMove.SetActData(this.daniEvent);

            this.shokakuFileSet = DraveBex.FileSets.RESULT.SHOKAKU.FileSet;

            callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);
            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        public override void OnExit()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            base.OnExit();
            // Stops every sound effect, including any looped gauge sounds still running when the
            // sequence is left.
            SoundManager.stopAllSE(false);

            callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);
            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // 所要時間記録ログ出力
            writeLog(debugRecord.WriteLogRecord(), false);
        }

        public override void OnUpdate()
        {
            // Runs the current state's entry, update or exit through the manager.
            this.onUpdateSequenceManager();

            // Refreshes skipStatus every frame so that onSkip acts on the calculator's current
            // phase.
            this.daniGaugeMove.UpdateSkipStatus();

            if (this.getBallDisplay != null)
            {
                this.getBallDisplay.Update();
            }
        }

        protected override void onSkip(object sender)
        {
            // A skip is ignored after the sequence has finished, before the manager's first
            // update, or before entryStart has completed.
            if (this.IsFinish || this.manager.Wait1stUpdate() || !this.entryStartFlag)
            {
                writeLog("skip ignore", false);
                return;
            }

            var now = (ResultDaniDisplay.DaniSequence)sequence;
            this.writeLog(string.Format("*skip before seq {0}", now.ToString()), false);
            // During the gauge states the calculator decides where to jump: SetActSkip moves it
            // forward, and the switch below routes on its new skipStatus.
            if (sequence >= (int)DaniSequence.START && sequence <= (int)DaniSequence.DANI_ACT)
            {
                var before = this.daniGaugeMove.skipStatus;
                this.daniGaugeMove.SetActSkip();
                var after = this.daniGaugeMove.skipStatus;
                this.writeLog(string.Format("*skip status {0} -> {1}", before.ToString(), after.ToString()), false);
                switch (this.daniGaugeMove.skipStatus)
                {
                    // BEFORE is treated as an error state and simply finishes the sequence.
                    case DaniSkipStatus.BEFORE:
                        this.IsFinish = true;
                        this.writeLog("Error! never skip in BEFORE.", false);
                        break;
                    // Jumps to the final rank-change animation, whose entry syncs the counters,
                    // gauge and borders to the calculator's level.
                    case DaniSkipStatus.LAST_DANI_ACT:
                        this.manager.SetNext(this.entryDaniAct, this.updateDaniAct, this.exitDaniAct);
                        this.writeLog("skip in LAST_DANI_ACT", false);
                        break;
                    case DaniSkipStatus.LAST:
                        this.manager.SetNext(this.entryEnd, this.updateEnd, this.exitEnd);
                        this.writeLog("skip in LAST", false);
                        break;
                    // When the gauge has nothing left to animate, an UPPER level continues into
                    // the experience conversion and any other level finishes.
                    case DaniSkipStatus.END:
                    case DaniSkipStatus.NO_CHANGE_EXP:
                    default:
                        if (MJM.DaniData.GetDaniType(this.daniGaugeMove.dani.daniLevel) == MJM.DaniType.UPPER)
                        {
                            this.manager.SetNext(this.entryUpHighConv2Gen, this.updateUpHighConv2Gen, this.exitUpHighConv2Gen);
                            writeLog("to UP_HIGH_DANI", false);
                            writeLog(string.Format("(EXP2GEN: exp2GenStartExp is {0})", this.exp2GenStartExp.ToString()), false);
                            writeLog("skip in END to UP_HIGH_CONV2GEN", false);
                        }
                        else
                        {
                            this.IsFinish = true;
                            writeLog("skip in END finish", false);
                        }
                        break;
                }
            }
            else
            {
                // In the UP_HIGH states the skip calls the exit and entry methods directly.
                // Because each exit queues its successor, the last SetNext call made here names
                // the state after the one being skipped. For UP_HIGH_CONV2GEN, the calls prepare
                // the sekiban and create the high-rank base, and they leave UP_HIGH_SEKIBAN
                // queued.
                switch (now)
                {
                    case DaniSequence.UP_HIGH_CONV2GEN:
                        this.exitUpHighConv2Gen();
                        this.entryUpHighChange();
                        this.exitUpHighChange();
                        writeLog("UpHighDani skip in UP_HIGH_CONV2GEN", false);
                        break;
                    // Creates the high-rank base, shows the sekiban with RequestAppear, and leaves
                    // UP_HIGH_ADDBALL queued.
                    case DaniSequence.UP_HIGH_CHANGE:
                        this.exitUpHighChange();
                        this.entryUpHighSekiban();
                        this.exitUpHighSekiban();
                        writeLog("UpHighDani skip : UP_HIGH_CHANGE", false);
                        break;
                    // Requests the add first so that SkipAdd in the next case has an add to
                    // complete.
                    case DaniSequence.UP_HIGH_SEKIBAN:
                        this.entryUpHighAddBall();
                        writeLog("UpHighDani skip : UP_HIGH_SEKIBAN", false);
                        goto case DaniSequence.UP_HIGH_ADDBALL;
                    case DaniSequence.UP_HIGH_ADDBALL:
                        // Completes the add at once and goes straight to END.
                        this.sekibanDisplay.SkipAdd();
                        this.manager.SetNext(this.entryEnd, this.updateEnd, this.exitEnd);
                        writeLog("UpHighDani skip : UP_HIGH_ADDBALL", false);
                        break;
                    // END or later has nothing left to fast-forward, so the sequence finishes.
                    default:
                        this.IsFinish = true;
                        writeLog("UpHighDani skip in finish", false);
                        break;
                }
            }
        }

        /// <summary>
        /// スタートステート
        /// </summary>
        private void entryStart()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            sequence = (int)DaniSequence.START;

            if (base.authController.authPlayer)
            {
                this.authController.authPlayer.videoActive = true;
            }

            // Rest time is 1 s by default, or WaitMessageSec when experience will not change so
            // the message stays readable.
            float restSec = 1;
            if (this.daniEvent.noChangeExp)
            {
                restSec = ResultDaniDisplay.WaitMessageSec;
                // The message window takes its priority from the DANI_DUMMY part.
                this.messageWindow = new MessageWindow(MessageNoChangeExp, this.authController.getAuthPartsPriority("DANI_DUMMY", string.Empty));
            }
            this.manager.StartRestTime(restSec);

            DraveBex.AEPlayer gaugeOBJ;
            // Requests the base, gauge and experience table for the current player count; gaugeOBJ
            // is assigned in both branches.
            if (MJM.GameModeUtil.IsSanma(mode))
            {
                this.authController.requestAuthParts("3MA_DAI", string.Empty, SnapMode.None);
                gaugeOBJ = this.authController.requestAuthParts("3MA_GAUGE_L", string.Empty, SnapMode.None);
                this.authController.requestAuthParts("3MA_EXPTABLE", string.Empty, SnapMode.None);
            }
            else
            {
                this.authController.requestAuthParts("4MA_DAI", string.Empty, SnapMode.None);
                gaugeOBJ = this.authController.requestAuthParts("4MA_GAUGE_L", string.Empty, SnapMode.None);
                this.authController.requestAuthParts("4MA_EXPTABLE", string.Empty, SnapMode.None);
            }

            // The gauge composition must contain an EXP2GEN_EFF layer, since the result is used
            // without a null check; the layer starts hidden.
            AE.ILayer eff = DraveBex.AEFunctions.FindLayer(gaugeOBJ, "EXP2GEN_EFF");
            eff.videoActive = false;

            // Clears the experience name text only when the layer is found.
            AEWidget.Footage.FontFootage VictoryNameTextLayer = gaugeOBJ.FindTextLayer("EXP__TEXT");
            if (VictoryNameTextLayer != null)
            {
                VictoryNameTextLayer.Text = string.Empty;
            }

            Result.ResultDani.GaugeDisplayUtil.SetTitle(gaugeOBJ, Result.ResultDani.GaugeStatus.Type.Exp);

            // Creates the colour frames for ranks 1 to 4; in sanma the loop stops at i == 3,
            // leaving RANK1 to RANK3.
            for (int i = 0; i < 4; ++i)
            {              
                if (MJM.GameModeUtil.IsSanma(this.mode))
                {
                    if (i == 3)
                    {
                        break;
                    }
                }
                string kind = "RANK" + (i + 1);
                DraveBex.AEPlayer wakuOBJ = this.authController.requestAuthParts("EXP_WAKU_COLOR", kind, SnapMode.None);
                // Frame n is placed on "{n}EXP_WAKU_COLOR__POS", the same layers entryExpRank uses
                // for the placement light.
                this.authController.snapToAELayer(wakuOBJ, string.Format("{0}EXP_WAKU_COLOR__POS", i + 1));
            }

            if (this.isNextGetDaniBonus)
            {
                DraveBex.AEPlayer bonusOBJ = this.authController.requestAuthParts("BONUS_GET", string.Empty, SnapMode.None);
                this.authController.snapToAELayer(bonusOBJ, "BONUS_GET__POS");
            }

            // ゲージカウンター開始
            this.daniGaugeMove.StartCountUp();
            // Must come before setDaniGuage, which returns without drawing when GAUGE_MASK or
            // ARROW do not exist yet.
            this.initDaniGuage();
            // Fills the table, the border flags and the gauge with the calculator's starting level
            // and experience.
            this.setExpTableParam(this.daniGaugeMove.dani);
            this.setDaniBorder(this.daniGaugeMove.dani);
            this.setDaniGuage(this.daniGaugeMove.dani, this.daniGaugeMove.Exp);

            callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);
            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // From here on onSkip is allowed to act.
            this.entryStartFlag = true;
        }

        /// <summary>
        /// スタート更新ステート
        /// </summary>
        private bool updateStart()
        {
            // Finishes once the 1 s or 15 s rest time set in entryStart runs out.
            if (this.manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// スタート終了ステート
        /// </summary>
        private bool exitStart()
        {
            // The window is disposed but the field is kept; Dispose disposes it again only if it
            // is still set.
            if (this.messageWindow != null)
            {
                this.messageWindow.Dispose();
            }

            // With no experience change, the sequence ends after the message, without the rank,
            // total or gauge steps.
            if (this.daniEvent.noChangeExp)
            {
                return true;
            }
            this.manager.SetNext(this.entryExpRank, this.updateExpRank, this.exitExpRank);
            return false;
        }

        /// <summary>
        /// ランキング順位表示ステート(②)
        /// </summary>
        private void entryExpRank()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            sequence = (int)DaniSequence.EXP_RANK;
            this.manager.StartRestTime(ResultDaniDisplay.StepWaitTime);

            // Shows the placement light on the frame of this player's rank, using rank's integer
            // value plus one to pick the position layer.
            DraveBex.AEPlayer player = base.authController.requestAuthParts("JUNNI_LIGHT", string.Empty, SnapMode.None);
            int index = (int)this.rank;
            // Uses the same position layer names as the frames in entryStart.
            base.authController.snapToAELayer(player, string.Format("{0}EXP_WAKU_COLOR__POS", index + 1));
            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SELECT_OK, SoundManager.SourceCategory.SE_2D, false, 0f, null);

            callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);
            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// 順位表示更新ステート
        /// </summary>
        private bool updateExpRank()
        {
            if (this.manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 順位表示終了ステート
        /// </summary>
        private bool exitExpRank()
        {
            this.manager.SetNext(this.entryTotal, this.updateTotal, this.exitTotal);
            return false;
        }

        /// <summary>
        /// 合計＆経験値テーブル表示(③)
        /// </summary>
        private void entryTotal()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            sequence = (int)DaniSequence.EXP_TOTAL;
            this.manager.StartRestTime(ResultDaniDisplay.StepWaitTime);

            // The HENDOEXP counter shows the experience change of this game, with its sign chosen
            // inside setExpCount.
            base.authController.requestAuthParts("HENDOEXP_COUNT", string.Empty, SnapMode.None);
            this.setExpCount(this.daniGaugeMove.AddExp, "HENDOEXP");
            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SELECT_OK, SoundManager.SourceCategory.SE_2D, false, 0f, null);

            callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);
            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// 合計＆経験値テーブル更新ステート
        /// </summary>
        private bool updateTotal()
        {
            if (this.manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 合計＆経験値テーブル終了ステート
        /// </summary>
        private bool exitTotal()
        {
            this.manager.SetNext(this.entryGaugeMove, this.updateGaugeMove, this.exitGaugeMove);
            return false;
        }

        /// <summary>
        /// ゲージ移動表示(④)
        /// </summary>
        private void entryGaugeMove()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.sequence = (int)DaniSequence.GAUGE_MOVE;

            // Any water animation left from a previous pass is removed, so it runs only on passes
            // where experience is gained.
            this.authController.destroyAuthParts("WATER_MOV", string.Empty);
            // With zero change, no animation or sound starts and updateGaugeMove ends as soon as
            // the calculator reports isFinish.
            if (this.daniGaugeMove.AddExp != 0)
            {
                // Starts with the down sound and switches to the up sound only when experience is
                // gained.
                string gaugeSE = Sound.SoundDefines.RESULT_SE_DANI_GAUGE_DOWN;
                if (this.daniGaugeMove.AddExp > 0)
                {
                    // 水アニメの再生開始
                    this.authController.requestAuthParts("WATER_MOV", string.Empty, SnapMode.None);
                    this.startLightPoint();
                    gaugeSE = Sound.SoundDefines.RESULT_SE_DANI_GAUGE_UP;
                }
                if (this.daniGaugeMove.AddExp != 0)
                {
                    // Both sounds loop, so their ids are kept for stopSE in updateGaugeMove and
                    // stopGaugeMove.
                    this.seIDExpMove = SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_DANI_EXP_MOVE, SoundManager.SourceCategory.SE_2D, true, 0f, null);
                    this.seIDGauge = SoundManager.requestSceneSE(gaugeSE, SoundManager.SourceCategory.SE_2D, true, 0f, null);
                }
            }
            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// ゲージ移動更新ステート
        /// </summary>
        private bool updateGaugeMove()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // When CountUp returns true, the change counter and gauge are redrawn from the
            // calculator's current values.
            if (this.daniGaugeMove.CountUp())
            {
                this.setExpCount(this.daniGaugeMove.AddExp, "HENDOEXP");
                this.setDaniGuage(this.daniGaugeMove.dani, this.daniGaugeMove.Exp);
            }

            // The counter tick sound is played once per request, and the flag is cleared so it
            // does not repeat on the next frame.
            if (this.daniGaugeMove.RequestSeFlag)
            {
                SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_DANI_GAUGE_COUNTER, SoundManager.SourceCategory.SE_2D, false, 0f, null);

                this.daniGaugeMove.RequestSeFlag = false;
            }

            bool result = false;
            // The gauge step ends either at a rank boundary (IsUpDown) or when counting is
            // finished. The full sound plays only on the upward case, and the looped sounds stop
            // in both.
            if (this.daniGaugeMove.IsUpDown || this.daniGaugeMove.isFinish)
            {
                if (this.daniGaugeMove.isUp)
                {
                    SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_DANI_GAUGE_FULL, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                }

                SoundManager.stopSE(this.seIDExpMove);
                SoundManager.stopSE(this.seIDGauge);

                result = true;
            }

            debugRecord.EndRecord("updateGaugeMove");
            return result;
        }

        /// <summary>
        /// ゲージ移動終了ステート
        /// </summary>
        private bool exitGaugeMove()
        {
            // A rank boundary leads to the rank-change animation; otherwise the counting is
            // complete and END follows.
            this.stopLightPoint();
            if (this.daniGaugeMove.IsUpDown)
            {
                this.manager.SetNext(this.entryDaniAct, this.updateDaniAct, this.exitDaniAct);
            }
            else
            {
                this.manager.SetNext(this.entryEnd, this.updateEnd, this.exitEnd);
            }
            return false;
        }

        /// <summary>
        /// 段位演出(⑤)
        /// </summary>
        private void entryDaniAct()
        {
            debugRecord.StartRecord("entryDaniAct");
            this.sequence = (int)DaniSequence.DANI_ACT;

            // Stops the looped sounds and light points, then redraws every display for the new
            // level before its animation plays.
            this.stopGaugeMove();
            this.setExpCount(this.daniGaugeMove.AddExp, "HENDOEXP");
            this.setDaniGuage(this.daniGaugeMove.dani, this.daniGaugeMove.Exp);
            this.setDaniBorder(this.daniGaugeMove.dani);
            // The experience at this point becomes the starting amount for the high-rank
            // conversion if the new level is UPPER.
            this.exp2GenStartExp = (int)this.daniGaugeMove.Exp;

            // 現局段位用のAuth演出
            int daniUpDown = this.daniGaugeMove.DaniUpDown();
            MJM.DaniLevel daniLevel = this.daniGaugeMove.dani.daniLevel;
            if (daniUpDown > 0)
            {
                this.authController.getAuthPartsPlayer("RAINBOW", string.Empty);
                this.setFlagStatus("FLAG_UP", FlagStat.MOVE);
                this.requestDaniUpSe(this.daniGaugeMove.dani);
            }
            else if (daniUpDown < 0)
            {
                this.setFlagStatus("FLAG_DOWN", FlagStat.MOVE);
                this.requestDaniDownSe();
            }
            // No animation player is created when daniUpDown is 0, so updateDaniAct returns true
            // on its first call.
            this.makeShokakuAuthPlayer(daniLevel, daniUpDown);

            // Passes the new level to the optional callback at the moment the rank changes on
            // screen.
            if (this.updateDani != null)
            {
                this.updateDani(new MJM.DaniData(daniLevel));
            }
            debugRecord.EndRecord("entryDaniAct");
        }

        /// <summary>
        /// 段位演出更新ステート
        /// </summary>
        private bool updateDaniAct()
        {
            // With no animation there is nothing to wait for.
            if (this.shokakuAuthPlayer == null)
            {
                return true;
            }

            // Finishes once the animation leaves the Playing state; it is set to ClampForever in
            // makeShokakuAuthPlayer.
            if (this.shokakuAuthPlayer.playState != AEU.PlayState.Playing)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 段位演出終了ステート
        /// </summary>
        private bool exitDaniAct()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Removes the rank animation, rainbow and water, resets all three flags and stops all
            // sound before the next state.
            this.daniActEndCommon();

            // An UPPER level leaves the normal gauge for the conversion states; any other level
            // restarts counting so the rest of the experience is shown on the new gauge.
            if (MJM.DaniData.GetDaniType(this.daniGaugeMove.dani.daniLevel) == MJM.DaniType.UPPER)
            {
                this.manager.SetNext(this.entryUpHighConv2Gen, this.updateUpHighConv2Gen, this.exitUpHighConv2Gen);
            }
            else
            {
                // ゲージカウンター開始
                this.daniGaugeMove.StartCountUp();
                this.setExpCount(this.daniGaugeMove.AddExp, "HENDOEXP");
                this.setDaniGuage(this.daniGaugeMove.dani, this.daniGaugeMove.Exp);
                this.setDaniBorder(this.daniGaugeMove.dani);
                this.manager.SetNext(this.entryGaugeMove, this.updateGaugeMove, this.exitGaugeMove);
            }

            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return false;
        }

        /// <summary>
        /// 完了ステート
        /// </summary>
        private void entryEnd()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            sequence = (int)DaniSequence.END;
            // END waits 3 s, or WaitMessageSec when the rank is capped, with the free-play message
            // replacing the general cap message in free modes.
            float restSec = 3;
            if (this.daniEvent.isCap)
            {
                restSec = ResultDaniDisplay.WaitMessageSec;
                var mode = this.mode;
                var msg = ResultDaniDisplay.MessageCapDani;
                if (this.isFreeMultiPlay(mode))
                {
                    msg = ResultDaniDisplay.messageCapFree;
                }
                this.messageWindow = new MessageWindow(msg, this.authController.getAuthPartsPriority("DANI_DUMMY", string.Empty));
            }
            this.manager.StartRestTime(restSec);

            // Called here as well because END can be entered from onSkip without passing through
            // exitGaugeMove or exitDaniAct.
            this.stopGaugeMove();
            this.daniActEndCommon();

            // Draws the final counters, gauge and borders from the calculator, including after a
            // skip.
            this.setExpCount(this.daniGaugeMove.AddExp, "HENDOEXP");
            this.setDaniGuage(this.daniGaugeMove.dani, this.daniGaugeMove.Exp);
            this.setDaniBorder(this.daniGaugeMove.dani);
            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// 完了更新ステート
        /// </summary>
        private bool updateEnd()
        {
            if (this.manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 完了終了ステート
        /// </summary>
        private bool exitEnd()
        {
            if (this.messageWindow != null)
            {
                this.messageWindow.Dispose();
            }
            // END is the terminal state, so it returns true and queues nothing.
            return true;
        }

        /// <summary>
        /// 経験値余剰上手演出開始ステート
        /// </summary>
        private void entryUpHighConv2Gen()
        {
            this.sequence = (int)DaniSequence.UP_HIGH_CONV2GEN;

            // The last rank-change animation is removed before the conversion display begins.
            this.destroyShokakuAuthPlayer();

            // Converts the leftover experience in steps, using the ratio and starting count from
            // the event.
            this.exp2GenControl = new ExpToGenControl(this.exp2GenStartExp, this.daniEvent.rankUpHigh.GenToExpRatio, this.daniEvent.rankUpHigh.StartGenkyuNum);

            // The ball display starts at zero balls with the GetBall priority.
            uint priority = (uint)ResultDaniDisplay.DaniPriority.GetBall;
            getBallDisplay = new GetBallDisplay((int)priority, null);
            getBallDisplay.SetGetBall(0);

            exp2GenControl.Start();
        }

        /// <summary>
        /// 経験値余剰上手演出更新ステート
        /// </summary>
        private bool updateUpHighConv2Gen()
        {
            // The controller advances only while no rest time is pending; each pause below starts
            // a new 1 s rest.
            if (this.manager.IsFinishRestTime() == false)
            {
                return false;
            }

            this.exp2GenControl.Update();
            // During conversion the gauge is drawn with DAN_10 borders and the controller's
            // current experience.
            this.setDaniGuage(new MJM.DaniData(MJM.DaniLevel.DAN_10), this.exp2GenControl.Exp);
            // At each pause the ball display is updated; the state ends if the controller is
            // finished, otherwise it rests for 1 s and starts the next step.
            if (this.exp2GenControl.IsPause)
            {
                this.getBallDisplay.AddGetBall(0);
                if (this.exp2GenControl.IsFinish)
                {
                    return true;
                }
                this.manager.StartRestTime(1);
                this.exp2GenControl.Start();
            }

            return false;
        }

        /// <summary>
        /// 経験値余剰上手演出終了ステート
        /// </summary>
        private bool exitUpHighConv2Gen()
        {
            // Delays the first update of the next state by 1 s.
            this.manager.SetWait1stSec(1);
            this.manager.SetNext(this.entryUpHighChange, this.updateUpHighChange, this.exitUpHighChange);
            return false;
        }

        /// <summary>
        /// スコア演出開始ステート
        /// </summary>
        private void entryUpHighChange()
        {
            this.sequence = (int)DaniSequence.UP_HIGH_CHANGE;

            // Sets the final ball count and the leftover gauge directly. For example, a start of
            // 1200 with ratio 500 and 2 balls leaves 1200 - 500 * 2 = 200 on the gauge.
            this.getBallDisplay.SetGetBall(this.daniEvent.rankUpHigh.StartGenkyuNum);
            this.setDaniGuage(new MJM.DaniData(MJM.DaniLevel.DAN_10), this.exp2GenStartExp - this.daniEvent.rankUpHigh.GenToExpRatio * this.daniEvent.rankUpHigh.StartGenkyuNum);

            // The sekiban status uses MONO_TSUWAMONO with a value of 0 and the event's border.
            SekibanStatus status = SekibanStatusUtill.MakeStatus(new MJM.DaniData(MJM.DaniLevel.MONO_TSUWAMONO), 0, this.daniEvent.rankUpHigh.Border, string.Empty);

            uint priority = (uint)ResultDaniDisplay.DaniPriority.Sekiban;
            this.sekibanDisplay = new SekibanDisplay(status, (int)priority, null);
            // The sekiban is prepared, started, scaled and offset while hidden; entryUpHighSekiban
            // shows it.
            this.sekibanDisplay.Prepare();
            this.sekibanDisplay.Start(true);
            this.sekibanDisplay.SetScale(ResultDaniDisplay.StepWaitTime);
            this.sekibanDisplay.SetOffset(274, 0);

            this.sekibanDisplay.Disp(false);

            // Waits 1 s before switching to the high-rank base.
            this.manager.StartRestTime(1);
        }

        /// <summary>
        /// スコア演出更新ステート
        /// </summary>
        private bool updateUpHighChange()
        {
            if (this.manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// スコア演出終了ステート
        /// </summary>
        private bool exitUpHighChange()
        {
            // Hides the normal gauge parts and shows the high-rank base before the sekiban
            // appears.
            this.setNormal2HighDani();
            this.manager.SetNext(this.entryUpHighSekiban, this.updateUpHighSekiban, this.exitUpHighSekiban);
            return false;
        }

        /// <summary>
        /// 認定索ダッシュ演出開始ステート
        /// </summary>
        private void entryUpHighSekiban()
        {
            this.sequence = (int)DaniSequence.UP_HIGH_SEKIBAN;
            // Called again after exitUpHighChange; the null check inside means the base is created
            // only once.
            this.setNormal2HighDani();

            this.sekibanDisplay.Disp(true);
            this.sekibanDisplay.RequestAppear();

            // Gives the sekiban's appearance 5 s before the balls are added.
            this.manager.StartRestTime(5);
        }

        /// <summary>
        /// 認定索ダッシュ演出更新ステート
        /// </summary>
        private bool updateUpHighSekiban()
        {
            if (this.manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 認定索ダッシュ演出終了ステート
        /// </summary>
        private bool exitUpHighSekiban()
        {
            this.manager.SetNext(this.entryUpHighAddBall, this.updateUpHighAddBall, this.exitUpHighAddBall);
            return false;
        }

        /// <summary>
        /// シールエフェクト演出開始ステート
        /// </summary>
        private void entryUpHighAddBall()
        {
            this.sequence = (int)DaniSequence.UP_HIGH_ADDBALL;
            // Hands the ball display to the sekiban so the added balls can be reflected there.
            this.sekibanDisplay.RequestAdd(this.daniEvent.rankUpHigh.StartGenkyuNum, this.getBallDisplay);
        }

        /// <summary>
        /// シールエフェクト演出更新ステート
        /// </summary>
        private bool updateUpHighAddBall()
        {
            // Advances the add animation; the state finishes when the sekiban reports the add is
            // finished.
            this.sekibanDisplay.Update();

            if (this.sekibanDisplay.IsAddFinish)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// シールエフェクト演出終了ステート
        /// </summary>
        private bool exitUpHighAddBall()
        {
            this.manager.SetNext(this.entryEnd, this.updateEnd, this.exitEnd);
            return false;
        }

        /// <summary>
        /// 昇級降級ゲージ（合わせゲージ）の値設定
        /// </summary>
        private void setDaniBorder(MJM.DaniData dani)
        {
            DraveBex.AEPlayer upDisp = null;
            string border = string.Empty;

            // Reads the promotion border for this level; a border of 0 shows a dash instead of a
            // number.
            int up = this.daniEvent.daniList[(int)dani.daniLevel].promotion;
            border = up.ToString();
            if (up == 0)
            {
                border = "—";
            }
            // STOP recreates the flag if needed and returns it, so the text layer can be set
            // without a null check.
            upDisp = this.setFlagStatus("FLAG_UP", FlagStat.STOP);
            upDisp.FindTextLayer("UP_LEVEL__TEXT").Text = border;


            // At the lowest rank there is no demotion, so the down flag is removed rather than
            // labelled.
            if (dani.IsMinCap())
            {
                this.setFlagStatus("FLAG_DOWN", FlagStat.CLEAR);
            }
            else
            {
                int down = this.daniEvent.daniList[(int)dani.daniLevel].demotion;
                border = down.ToString();
                if (down == 0)
                {
                    border = "—";
                }
                upDisp = this.setFlagStatus("FLAG_DOWN", FlagStat.STOP);
                upDisp.FindTextLayer("DOWN_LEVEL__TEXT").Text = border;
            }
        }

        /// <summary>
        /// 段位認定＆増減値＆矢印の状態
        /// </summary>
        private DraveBex.AEPlayer setFlagStatus(string name, FlagStat flagStat)
        {
            DraveBex.AEPlayer result = null;
            // Reuses an existing flag when there is one, so repeated calls do not stack copies.
            result = this.authController.getAuthPartsPlayer(name, string.Empty);
            if (flagStat == FlagStat.CLEAR)
            {
                this.authController.destroyAuthParts(name, string.Empty);
                result = null;
            }
            else
            {
                if (result == null)
                {
                    // A missing flag is created unless it is being cleared.
                    result = this.authController.requestAuthParts(name, string.Empty, SnapMode.None);
                }
                if (result != null)
                {
                    if (flagStat == FlagStat.STOP)
                    {
                        result.Seek(0);
                        result.Pause();
                    }
                    else
                    {
                        result.Play();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// ゲージ初期化
        /// </summary>
        private void initDaniGuage()
        {
            this.authController.requestAuthParts("FLAG_ZERO", string.Empty, SnapMode.None);
            this.authController.requestAuthParts("ARROW", string.Empty, SnapMode.None);
            this.authController.requestAuthParts("EXP_COUNT", string.Empty, SnapMode.None);
            this.authController.requestAuthParts("GAUGE_MASK", string.Empty, SnapMode.None);
            DraveBex.AEPlayer waveOBJ = this.authController.requestAuthParts("AWA", string.Empty, SnapMode.None);
            // Permanently ties the wave part to the main animation's AWA__POS layer, so it follows
            // the gauge level.
            DraveBex.AEFunctions.SnapToAELayerPermanent(base.MainAuth, "AWA__POS", waveOBJ, false);
            base.MainAuth.videoActive = false;
        }

        /// <summary>
        /// 経験値ゲージの設定
        /// </summary>
        private void setDaniGuage(MJM.DaniData dani, float exp)
        {
            DraveBex.AEPlayer gaugeOBJ = this.authController.getAuthPartsPlayer("GAUGE_MASK", string.Empty);
            DraveBex.AEPlayer arrowOBJ = this.authController.getAuthPartsPlayer("ARROW", string.Empty);
            // Does nothing until initDaniGuage has created the mask and arrow parts and the main
            // animation exists.
            if ((gaugeOBJ == null) || (arrowOBJ == null) || (base.MainAuth == null))
            {
                return;
            }
            this.setExpCount(exp, "EXP");

            // The time comes from this level's borders, so the same experience places the gauge
            // differently at different levels.
            float setTime = this.calcAuthGaugeTime(this.daniEvent.daniList[(int)dani.daniLevel].promotion, this.daniEvent.daniList[(int)dani.daniLevel].demotion, exp);

            // Mask, arrow and main animation are seeked to the same time and paused, so the gauge
            // level, arrow and surface stay aligned.
            gaugeOBJ.Seek(setTime);
            gaugeOBJ.Pause();
            arrowOBJ.Seek(setTime);
            arrowOBJ.Pause();
            base.MainAuth.Seek(setTime);
            base.MainAuth.Pause();
        }

        /// <summary>
        /// 増減カウントの設定
        /// </summary>
        private void setExpCount(float exp, string compNameHead)
        {
            string direction;
            float compTime;
            // The sign chooses the _DOWN or _UP layer, and the magnitude sets the time.
            if (exp < 0)
            {
                direction = compNameHead + "_DOWN";
                compTime = -exp;
            }
            else
            {
                direction = compNameHead + "_UP";
                compTime = exp;
            }

            // Seeks to the magnitude divided by 30 plus 0.0001; a change of -45 shows the _DOWN
            // layer at 1.5001.
            compTime = compTime / 30f + 0.0001f;
            // compNameHead "HENDOEXP" uses HENDOEXP_COUNT, and "EXP" uses EXP_COUNT, both of which
            // are in the parts list.
            DraveBex.AEPlayer expCountOBJ = this.authController.getAuthPartsPlayer(compNameHead + "_COUNT", string.Empty);
            if (expCountOBJ == null)
            {
                // 表示時にはメソッドが呼ばれているはずなので保険
                expCountOBJ = this.authController.requestAuthParts(compNameHead + "_COUNT", string.Empty, SnapMode.None);
            }
            DraveBex.AEFunctions.SetVisibleLayer(expCountOBJ, direction, true);
            expCountOBJ.Seek(compTime);
        }

        /// <summary>
        /// ゲージ時間計算
        /// </summary>
        private float calcAuthGaugeTime(int up, int down, float exp)
        {
            // Zero experience maps to 500, the middle of a 0 to 1000 range; reaching the promotion
            // border maps to 1000.
            float setDaniGauge = 500;
            float upHigh = up;
            float downHigh = down;
            // A border of 0 becomes 0.1 to avoid dividing by zero; any positive experience then
            // goes past 1000 and is clamped to the top.
            if (up == 0)
            {
                upHigh = 0.1f;
            }
            if (down == 0)
            {
                downHigh = 0.1f;
            }
            if (exp >= 0f)
            {
                setDaniGauge = 500f + (exp / upHigh) * 500f;
            }
            else
            {
                // Negative exp fills the lower half. For example, exp -20 with a demotion border
                // of 40 gives 500 + (-0.5)*500 = 250 frames, mirrored below the midpoint.
                setDaniGauge = 500f + (exp / downHigh) * 500f;
            }
            // Clamping keeps the time inside the gauge animation; experience beyond either border
            // pins the gauge to its end.
            if (setDaniGauge > 1000f)
            {
                setDaniGauge = 1000f;
            }
            if (setDaniGauge < 0f)
            {
                setDaniGauge = 0f;
            }
            // Divided by 30 like the counter times. For example, a border of 100 and experience 50
            // gives 750, returned as 25.
            return setDaniGauge / 30f;
        }

        /// <summary>
        /// Authの経験値テーブルを段位に合わせて設定
        /// </summary>
        private void setExpTableParam(MJM.DaniData dani)
        {
            string expMA = "4MA_EXPTABLE";
            if (MJM.GameModeUtil.IsSanma(this.mode))
            {
                expMA = "3MA_EXPTABLE";
            }
            // Gets the table created in entryStart for the current player count; its text layers
            // are written without null checks.
            DraveBex.AEPlayer tableOBJ = this.authController.getAuthPartsPlayer(expMA, string.Empty);
            for (int index = 0; index < 4; ++index)
            {
                // Sanma has three placements, so the fourth text is blanked and the loop stops.
                if (MJM.GameModeUtil.IsSanma(this.mode))
                {
                    if (index == 3)
                    {
                        tableOBJ.FindTextLayer("EXP04__TEXT").Text = string.Empty;
                        break;
                    }
                }
                string kind = "RANK" + (index + 1);
                DraveBex.AEPlayer wakuOBJ = this.authController.getAuthPartsPlayer("EXP_WAKU_COLOR", kind);
                string head = "GRAY";
                // Positive experience shows a red frame, negative a blue frame, and zero a gray
                // frame.
                int exp = this.daniEvent.daniExp.rank[index];
                if (exp > 0)
                {
                    head = "RED";
                }
                else if (exp < 0)
                {
                    head = "BLUE";
                }
                DraveBex.AEFunctions.SetVisibleLayer(wakuOBJ, head, true);
                string expStr = exp.ToString();
                // Positive values get an explicit "+" prefix; negative values already carry "-"
                // from ToString.
                if (exp > 0)
                {
                    expStr = "+" + expStr;
                }
                tableOBJ.FindTextLayer(string.Format("EXP0{0}__TEXT", index + 1)).Text = expStr;
            }
        }

        /// <summary>
        /// 輝きポイントのAuth設定
        /// </summary>
        private void startLightPoint()
        {
            // Starts the four light points with staggered offsets of 0, -0.25, -0.5 and -0.75 so
            // they loop out of step.
            for (int index = 0; index < this.lightPointNum; ++index)
            {
                DraveBex.AEPlayer player = this.authController.getAuthPartsPlayer("EXP2OIL", index.ToString());
                if (player == null)
                {
                    player = this.authController.requestAuthParts("EXP2OIL", index.ToString(), SnapMode.None);
                }
                player.wrapMode = AEU.WrapMode.Loop;
                player.Seek(-index / (float)this.lightPointNum);
                player.Play();
            }
        }

        private void stopLightPoint()
        {
            for (int index = 0; index < this.lightPointNum; ++index)
            {
                DraveBex.AEPlayer player = this.authController.getAuthPartsPlayer("EXP2OIL", index.ToString());
                if (player == null)
                {
                    return;
                }
                // Instead of pausing, each point switches to ClampForever and keeps playing. The
                // loop returns at the first missing point, as when no gain ever started them.
                player.wrapMode = AEU.WrapMode.ClampForever;
                player.Play();
            }
        }

        /// <summary>
        /// 段位アクションSEリクエスト
        /// </summary>
        private void requestDaniUpSe(MJM.DaniData dani)
        {
            // Plays the common sounds and then one tier table, checked from the lowest tier up. A
            // level not above KYU_6 gets the 6-kyu table, one not above KYU_1 the 1-kyu table, one
            // not above DAN_5 the 5-dan table, one not above DAN_10 the 10-dan table, and anything
            // higher the upper table.
            MJM.DaniData.DaniCompare comp = new MJM.DaniData.DaniCompare();
            this.requestSeTable(this.daniActCommon);
            if (comp.Compare(dani, new MJM.DaniData(MJM.DaniLevel.KYU_6)) <= 0)
            {
                this.requestSeTable(this.daniActKyu6);
            }
            else if (comp.Compare(dani, new MJM.DaniData(MJM.DaniLevel.KYU_1)) <= 0)
            {
                this.requestSeTable(this.daniActKyu1);
            }
            else if (comp.Compare(dani, new MJM.DaniData(MJM.DaniLevel.DAN_5)) <= 0)
            {
                this.requestSeTable(this.daniActDan5);
            }
            else if (comp.Compare(dani, new MJM.DaniData(MJM.DaniLevel.DAN_10)) <= 0)
            {
                this.requestSeTable(this.daniActDan10);
            }
            else
            {
                this.requestSeTable(this.daniActUpper);
            }
        }

        private void requestDaniDownSe()
        {
            // Demotions use one table regardless of level.
            this.requestSeTable(this.daniActDown);
        }

        private void makeShokakuAuthPlayer(MJM.DaniLevel daniLevel, int daniUpDown)
        {
            string compName = string.Empty;
            if (daniUpDown > 0)
            {
                // The composition name is "UP_" or "DOWN_" followed by the level's enum name, so
                // the SHOKAKU file set needs one composition per level and direction.
                compName = "UP_" + daniLevel.ToString();
            }
            else if (daniUpDown < 0)
            {
                compName = "DOWN_" + daniLevel.ToString();
            }
            else
            {
                return;
            }

            // 認定販Auth演出開始
            // 一応入れとく
            this.destroyShokakuAuthPlayer();

            // プレイヤー生成
            this.shokakuAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar(compName, this.shokakuFileSet, DraveBex.AEScreens.User);
            // Uses the DANI_DUMMY priority, the same one the message windows use.
            this.shokakuAuthPlayer.priority = this.authController.getAuthPartsPriority("DANI_DUMMY", string.Empty);
            this.shokakuAuthPlayer.wrapMode = AEU.WrapMode.ClampForever;
            this.shokakuAuthPlayer.Play();
        }

        private void destroyShokakuAuthPlayer()
        {
            if (this.shokakuAuthPlayer != null)
            {
                this.shokakuAuthPlayer.Stop();
                DraveBex.AEItemCreator.DestroyAEPlayer(this.shokakuAuthPlayer);
                this.shokakuAuthPlayer = null;
            }
        }

        /// <summary>
        /// Shared cleanup for the end of a rank-change animation and for END; it leaves the three
        /// flags stopped at frame 0.
        /// </summary>
        private void daniActEndCommon()
        {
            this.destroyShokakuAuthPlayer();
            this.authController.destroyAuthParts("RAINBOW", string.Empty);
            this.authController.destroyAuthParts("WATER_MOV", string.Empty);
            this.setFlagStatus("FLAG_UP", FlagStat.STOP);
            this.setFlagStatus("FLAG_DOWN", FlagStat.STOP);
            this.setFlagStatus("FLAG_ZERO", FlagStat.STOP);
            SoundManager.stopAllSE(false);
        }

        private void requestSeTable(DaniActSeTbl[] seTables)
        {
            if (seTables == null)
            {
                return;
            }

            // Every sound in the table is requested at once, and each entry's delay sets when it
            // is heard.
            foreach (DaniActSeTbl currentSeTbl in seTables)
            {
                SoundManager.requestSceneSE(currentSeTbl.seName, SoundManager.SourceCategory.SE_2D, false, currentSeTbl.delay, null);
            }
        }

        private bool isFreeMultiPlay(MJM.GameMode mode)
        {
            // These four free modes get the free-play cap message; all other modes get the general
            // one.
            switch (mode)
            {
                case MJM.GameMode.FreeMulti4NinTonpu:
                case MJM.GameMode.FreeMulti3NinHanchan:
                case MJM.GameMode.FreePV4NinTonpu:
                case MJM.GameMode.FreePV3NinHanchan:
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Stops the light points and both looped gauge sounds; entryDaniAct and entryEnd call it
        /// before redrawing.
        /// </summary>
        private void stopGaugeMove()
        {
            this.stopLightPoint();
            SoundManager.stopSE(this.seIDExpMove);
            SoundManager.stopSE(this.seIDGauge);
        }

        /// <summary>
        /// Returns the 4MA gauge if it exists, otherwise the 3MA gauge, or null when neither has
        /// been requested.
        /// </summary>
        private DraveBex.AEPlayer getGaugePlayer()
        {
            DraveBex.AEPlayer result = this.authController.getAuthPartsPlayer("4MA_GAUGE_L", string.Empty);
            if (result == null)
            {
                result = this.authController.getAuthPartsPlayer("3MA_GAUGE_L", string.Empty);
            }
            return result;
        }

        private void setNormal2HighDani()
        {
            // Hides all controller parts on every call, then creates the 3MA or 4MA high-rank base
            // once, with priority 0 and ClampForever.
            this.authController.Disp(false);
            if (highDaniDaiPlayer == null)
            {
                DraveBex.FileManage.CompData daiCompData = DraveBex.FileSets.RESULT.GAUGE.CompList.GEN4MA_DAI;
                if (MJM.GameModeUtil.IsSanma(mode))
                {
                    daiCompData = DraveBex.FileSets.RESULT.GAUGE.CompList.GEN3MA_DAI;
                }
                highDaniDaiPlayer = DraveBex.AEItemCreator.CreateAEPlayar(daiCompData, DraveBex.AEScreens.User);
                highDaniDaiPlayer.wrapMode = AEU.WrapMode.ClampForever;
                highDaniDaiPlayer.priority = 0;
                highDaniDaiPlayer.Play();

                AEWidget.Footage.FontFootage VictoryNameTextLayer = highDaniDaiPlayer.FindTextLayer("EXP__TEXT");
                // The base must have an EXP__TEXT layer, since it is cleared without a null check
                // before the water title is set.
                VictoryNameTextLayer.Text = string.Empty;

                Result.ResultDani.GaugeDisplayUtil.SetHendExpName(highDaniDaiPlayer, Result.ResultDani.GaugeStatus.Type.Water);
            }
        }

        private void cancelNormal2HighDani()
        {
            // Frees the base created by setNormal2HighDani; Dispose calls it whether or not the
            // high-rank states were reached.
            if (highDaniDaiPlayer != null)
            {
                DraveBex.AEItemCreator.DestroyAEPlayer(highDaniDaiPlayer);
                highDaniDaiPlayer = null;
            }
        }
    }
}
