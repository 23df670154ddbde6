/*
 * Drives the animated event-results screen (per-game score table, current score, running total,
 * best score and a score-distribution graph) as a small state machine. The constructor picks the
 * first step, and OnEntry starts loading the asset file sets. OnUpdate waits until those sets are
 * loaded, runs onEntry once to build the composition and fill the static values, then advances the
 * sequence manager each frame. Each step is an entry/update/exit trio: entry sets `sequence` and
 * starts a timer or effect, update returns true when the step is done, and exit queues the next
 * trio. In play-data mode the animations are skipped and the final values are shown at once.
 */
using UnityEngine;
using System;
using Sound;
using MJM;
using MJM.Design;
using MJM.Def;
using MJM.SequenceAuthController;
using MJM.Event;
using MJM.BunpuGraph;
using AEU = DraveBex;
using AEWidget.Footage;
using AEWidget;
using DraveBex;
using Result.ResultEffect;

namespace Result
{
    /// <summary>
    /// Fields read by the steps (`eventResult`, `isPlayData`, `isSkip`, `nowScoreFlag`) are set by
    /// the constructor, onEntry, onSkip or an earlier step, so the order of steps matters. Normal
    /// order is START, NOW_SCORE, TOTAL_SCORE, BEST_SCORE, or SHOW_DETAIL, NOW_SCORE, TOTAL_SCORE,
    /// BEST_SCORE when a score detail exists.
    /// </summary>
    internal class ResultEventDisplay : SequenceAuthController
    {
        #region Constants

        //1skip目 / 2 skip目 / ランキング から替わる次のコンポジションが始まるまでの時間
        private const float wait1stSec     = 1f;

        //詳細表示が有る場合の表示秒数
        private const float waitDetailSec  = 15f;

        //1試合結果が登録された時間
        private const float waitScoreInSec = 0.5f;
 
        //BEST SCOREを表示して終わる時の秒数
        private const float waitLastSec    = 15f;

        //戦績に表示する試合数(8固定だが、ここだけ変更すれば表示数が減る)
        private const int dispGameNumMax = 8;
        #endregion

        #region Enums

        //優先順位
        private enum EventPriority
        {
            /// <summary>
            /// Draw priorities passed to the composition, graph and title: Base is 2, Bunpu 3,
            /// Title 4 and PartsStart 5.
            /// </summary>
            Base = 2,
            Bunpu = Base + 1,       //FILEイベントリザルトの順位点グラフ
            Title = Bunpu + 1,      //FILE_EVENT_TITLE(横に流れるタイトル)
            /// <summary>
            /// Passed to setAuthParams in onEntry as the first priority used for the entries of
            /// partsAuthParams.
            /// </summary>
            PartsStart = Title + 1, //動的パーツ集を配置する一番上の箇所
        }

        //シーケンス
        private enum EventSequence
        {
            /// <summary>
            /// onSkip casts the `sequence` field to this enum, so each entry method must store its
            /// own value for skipping to pick the right branch.
            /// </summary>
            START = 0,      //演出開始
            SHOW_DETAIL,    //詳細表示
            NOW_SCORE,      //今回得点
            TOTAL_SCORE,    //得点確定
            BEST_SCORE,     //ベストスコア

            MAX,
        }

        /// <summary>
        /// Chooses how setScoreTextLayer renders a slot: a signed number, a dash, or an empty
        /// string.
        /// </summary>
        private enum ScoreType
        {
            SCORE,
            HYPHEN,
            BLANK,
        }
        #endregion

        #region Fields

        private GameMode                      mode;
        /// <summary>
        /// Stays null when the constructor receives a null result or a null syumokuResult; in that
        /// case IsFinish is set and OnUpdate returns before anything dereferences it.
        /// </summary>
        private EventResult                   eventResult;

        private AdvancedBunpuGraph            bunpuGraph;
        private EventTitle                    eventTitle;
        private MessageWindow                 messageWindow;

        //遊技終了時にうたわれるエフェクト
        private EffectMoveLight               moveEffect;

        //通常の演出を行わず、現成績のみの処理か
        private bool isPlayData;

        //直前の処理が現成績の表示だったか
        private bool nowScoreFlag;

        //リソース読み込み後の初期化が済んだか
        private bool isReady;

        //スキップされた場合は、いままでの行動を破棄して更新に直接移行している
        //破棄した演出→強制更新用処理を追加する
        private bool isSkip;

        //持ち越されたスコアを表示するか
        private bool isDispMochikoshiScore;

        //得点詳細ウィンドウ
        private ScoreDetailWindow scoreDetailWindow;

        //資源
        private AuthParam mainAuthParam = new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.WINDOW_8, (int)EventPriority.Base, AEU.WrapMode.Once, false, false);
        /// <summary>
        /// Sub-compositions registered with the main composition in onEntry; setNowScore,
        /// setTotalScore and setBestScore later request the HIKARI, ARROW, GOKEI_LIGHT and
        /// SIAI_LIGHT entries by name at position layers. The dummy entries are placeholder
        /// positions, not effects.
        /// </summary>
        private AuthParam[] partsAuthParams = new AuthParam[]
        {
            //移動エフェクト
            new AuthParam("MESSAGE_DUMMY"),
            new AuthParam("NOW_SCORE_EFFECT_DUMMY"),    //移動エフェクトを配置する場所"TEXT12_DUMMY"から動かしたいが、移動先の情報は、あとから取得するので、ダミーを間に挿す
            //今回得点のヒカリ
            new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.HIKARI,  AEU.WrapMode.Loop, false, true),
            //今回の合計得点のヒカリ
            new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.HIKARI,  AEU.WrapMode.Loop, false, true),
            //ベストスコアのヒカリ
            new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.HIKARI,  AEU.WrapMode.Loop, false, true),
            //今回の合計得点の上/下矢印
            new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.ARROW,   AEU.WrapMode.Once, false, true),
            //ベストスコアの上/下矢印
            new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.ARROW,   AEU.WrapMode.Once, false, true),
            //今回の合計得点のアタリライト
            new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.GOKEI_LIGHT, AEU.WrapMode.Once, false, true),
            //今回の得点のアタリライト
            new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.SIAI_LIGHT, AEU.WrapMode.Once, false, true),
 
        };
        #endregion

        #region Properties

        /// <summary>
        /// Unwraps the nullable result so callers get null rather than an exception when no result
        /// exists.
        /// </summary>
        private EventSyumokuResult? syumokuResult
        {
            get
            {
                if (eventResult.syumokuResult == null)
                {
                    return null;
                }
                return eventResult.syumokuResult.Value;
            }
        }

        /// <summary>
        /// Returns null when syumokuResult is null; callers that use `.Value` (onEntry, the steps)
        /// depend on the constructor having already rejected that case.
        /// </summary>
        private PlayerData? playerData
        {
            get
            {
                if (eventResult.syumokuResult == null)
                {
                    return null;
                }
                return eventResult.syumokuResult.Value.playerData;
            }
        }

        /// <summary>
        /// Null when either the result or its nested resultData is missing; makeBunpuGraph returns
        /// no graph in that case.
        /// </summary>
        private ResultData? resultData
        {
            get
            {
                if (eventResult.syumokuResult == null || eventResult.syumokuResult.Value.resultData == null)
                {
                    return null;
                }
                return eventResult.syumokuResult.Value.resultData.Value;
            }
        }
        #endregion

        /// <summary>
        /// Creates the detail window only when the result has a scoreDetail, and only once: a
        /// second call while a window exists keeps the existing one.
        /// </summary>
        private void createScoreDetailWindow()
        {
            if (eventResult.syumokuResult == null)
            {
                return;
            }

            var scoreDetail = eventResult.syumokuResult.Value.scoreDetail;
            if (scoreDetail == null)
            {
                return;
            }

            if (scoreDetailWindow == null)
            {
                scoreDetailWindow = new ScoreDetailWindow(scoreDetail.Value);
            }
        }

        /// <summary>
        /// Nulls the field after disposing so the window can be recreated, and so the repeated
        /// calls from exitShowDetail, onSkip and Dispose are harmless.
        /// </summary>
        private void disposeScoreDetailWindow()
        {
            if (scoreDetailWindow != null)
            {
                scoreDetailWindow.Dispose();
                scoreDetailWindow = null;
            }
        }

        #region Public Methods
        /// <summary>
        /// A null result or a null syumokuResult finishes the display at once, before any field or
        /// sequence is set. Otherwise the first step is BEST_SCORE in play-data mode, SHOW_DETAIL
        /// when a score detail exists, and START in any other case. SHOW_DETAIL then goes straight
        /// to NOW_SCORE, so START's one-second wait runs only when there is no detail.
        /// </summary>
        public ResultEventDisplay(GameMode mode, EventResult eventResult, bool skipEnable, bool isPlayData = false) : base(skipEnable)
        {
            this.mode = mode;
            if (eventResult == null)
            {
                IsFinish = true;
                return;
            }
            if (eventResult.syumokuResult == null)
            {
                IsFinish = true;
                return;
            }

            debugRecord.StartRecord("Constructor");

            this.eventResult = eventResult;
            this.isPlayData = isPlayData;

            //移動エフェクトの準備(通常の終了処理のみなので、試合終了時にやる必要は無い)
            if (!this.isPlayData)
            {
                moveEffect = new EffectMoveLight(dispGameNumMax);
            }

            if (!this.isPlayData)
            {
                if (isDetailExist())
                {
                    manager.SetNext(entryShowDetail, updateShowDetail, exitShowDetail);
                }
                else
                {
                    manager.SetNext(entryStart, updateStart, exitStart);
                }
            }
            else
            {
                manager.SetNext(entryBestScore, updateBestScore, exitBestScore);
            }

            debugRecord.EndRecord("Constructor");
        }

        /// <summary>
        /// Releases every owned widget after the base cleanup. Each is null-checked because onEntry
        /// may never have run (resources not yet loaded or an early finish), and moveEffect exists
        /// only outside play-data mode.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (messageWindow != null)
            {
                messageWindow.Dispose();
            }

            if (bunpuGraph != null)
            {
                bunpuGraph.Dispose();
            }

            if (eventTitle != null)
            {
                eventTitle.Dispose();
            }

            if (moveEffect != null)
            {
                moveEffect.Dispose();
            }


            disposeScoreDetailWindow();
        }

        #endregion

        #region SequenceAuth override Methods

        /// <summary>
        /// Only requests the loads; the composition cannot be built here because the file sets are
        /// not loaded yet. That is why OnUpdate polls IsLoaded and calls onEntry later.
        /// </summary>
        public override void OnEntry()
        {
            //FILE指定分をavaiable_filesに追加させます
            DraveBex.FileSets.EVENT.EVENT_SEISEKI.Load(true);
            DraveBex.FileSets.EVENT.EVENT_TITLE.Load(true);

            if (!isPlayData)
            {
                DraveBex.FileSets.RESULT.RESULT_EFF.Load(true);
            }
        }

        /// <summary>
        /// Stops all sound effects before unloading so no effect keeps playing from the file sets
        /// being released.
        /// </summary>
        public override void OnExit()
        {
            debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);

            base.OnExit();

            //SE
            SoundManager.stopAllSE();

            //FILE指定分をavaiable_filesから除外させます
            DraveBex.FileSets.EVENT.EVENT_SEISEKI.Unload();
            DraveBex.FileSets.EVENT.EVENT_TITLE.Unload();

            callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);

            debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);

            if (!this.isPlayData)
            {
                //常駐スコープを書く
                writeLog(debugRecord.WriteLogRecord(), false);
            }
        }

        /// <summary>
        /// Every frame is a no-op until the display is unfinished and each needed file set reports
        /// loaded. RESULT_EFF is needed only outside play-data mode, which matches the condition
        /// used in OnEntry. The isReady guard makes onEntry run exactly once, on the first frame
        /// after loading completes.
        /// </summary>
        public override void OnUpdate()
        {
            if (IsFinish)
            {
                return;
            }

            //リソース待機
            if (!DraveBex.FileSets.EVENT.EVENT_SEISEKI.IsLoaded ||
                !DraveBex.FileSets.EVENT.EVENT_TITLE.IsLoaded)
            {
                return;
            }
            if (!isPlayData && !DraveBex.FileSets.RESULT.RESULT_EFF.IsLoaded)
            {
                return;
            }

            //リソースが読み込み終わってから初期化
            if (!isReady)
            {
                onEntry();
                isReady = true;
            }

            onUpdateSequenceManager();
        }


        protected override void debugDisp()
        {
            base.debugDisp();
        }

        /// <summary>
        /// A skip is ignored before onEntry has run (isReady false), while the manager reports it
        /// is waiting for its first update, or after the display has finished.
        /// </summary>
        protected override void onSkip(object sender)
        {
            if (IsFinish || manager.Wait1stUpdate() || !isReady)
            {
                return;
            }

            switch ((EventSequence)sequence)
            {
                // Calling the exit method directly both closes the detail window and queues
                // NOW_SCORE, so a skip during the detail moves to the normal animation instead of
                // the final state.
                case EventSequence.SHOW_DETAIL:
                    exitShowDetail();
                    break;

                case EventSequence.START:
                case EventSequence.NOW_SCORE:
                case EventSequence.TOTAL_SCORE:
                    //移動エフェクトの消し忘れ
                    if (moveEffect != null)
                    {
                        moveEffect.Dispose();
                    }

                    //isSkipをtrueにすると、一個前のsequenceのexitが呼ばれずにいきなり飛ぶ
                    isSkip = true;

                    // Jumps straight to the final step; entryBestScore sees isSkip and fills in
                    // the current and total scores that the skipped steps would have shown.
                    manager.SetNext(entryBestScore, updateBestScore, exitBestScore);
                    break;

                // A skip on the final step, or on any unknown value, ends the display.
                case EventSequence.BEST_SCORE:
                default:
                    IsFinish = true;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// True only when both the result and its scoreDetail are present; the constructor uses
        /// this to decide whether SHOW_DETAIL runs first.
        /// </summary>
        private bool isDetailExist()
        {
            if (syumokuResult == null)
            {
                return false;
            }
            if (syumokuResult.Value.scoreDetail == null)
            {
                return false;
            }
            return true;
        }

        #region Sequence
        /// <summary>
        /// Called once from OnUpdate after the file sets load. The part parameters must be
        /// registered before base.OnEntry, and the composition must exist before any text layer is
        /// looked up. It then places the graph and title and fills the static table. In play-data
        /// mode it also writes the current and total scores at once. Outside play-data mode it
        /// writes the best score as it was before this game, for the later steps to update.
        /// </summary>
        private void onEntry()
        {
            authController.setAuthParams(DraveBex.FileSets.EVENT.EVENT_SEISEKI.FileSet,
                                         mainAuthParam,
                                         partsAuthParams,
                                         (int)EventPriority.PartsStart);

            //タイトル配置
            eventTitle = new EventTitle(mode, (int)EventPriority.Title);

            base.OnEntry();

            MainAuth.videoActive = true;

            var yearLayer = authController.authPlayer.FindTextLayer("DATE__TEXT");

            // makeBunpuGraph returns null when resultData is null, so the `resultData.Value` read
            // in the non-null branch below cannot fail.
            bunpuGraph = makeBunpuGraph(syumokuResult, resultData, playerData, eventResult.openEventInfo);
            if (bunpuGraph != null)
            {
                bunpuGraph.Start();

                DraveBex.AEFunctions.SnapToAELayer(authController.authPlayer,
                                                 "BUNPU__POS",
                                                 bunpuGraph.Player);
                if (yearLayer != null)
                {
                    DateTime year = resultData.Value.eventScoreDistribution.updateTime;
                    yearLayer.Text = bunpuGraph.GetBunpuDateDispStr(year);
                }
            }
            else
            {
                if (yearLayer != null)
                {
                    // Without a graph the date text is cleared so no stale date from the
                    // composition stays visible.
                    yearLayer.Text = string.Empty;
                }
            }

            //タイトルスタート
            if (eventTitle != null)
            {
                eventTitle.Start();
            }

            //NEW RECORD! 表示しない
            setNewRecordVisible(false);

            //戦績
            setScoreTable(playerData.Value);

            //総計を設定する
            clearGokeiScores();
            isDispMochikoshiScore = setupMochikoshiScore(playerData.Value.mochikoshiScore);

            bool isNewRecord = false;

            //現成績時なら、始めから今までの数を表示しておく
            if (isPlayData)
            {
                setNowScore(playerData.Value);
                setTotalScore(eventResult.syumokuResult.Value.playerData.currentScore,
                              eventResult.syumokuResult.Value.scoreVariation,
                              isDispMochikoshiScore);
                // In play-data mode there is no BEST_SCORE animation beforehand, so the best score
                // is shown with this game already included.
                isNewRecord = true;
            }
            setBestScore(playerData.Value,
                         syumokuResult.Value.bestScoreVariation,
                         isNewRecord);
        
            if (syumokuResult.Value.scoreType == EventSyumokuResult.ScoreAggregateType.NewEvent)
            {
                var kiteishiaiTextLayer = this.authController.authPlayer.FindTextLayer("KITEISHIAI__TEXT");
                if (kiteishiaiTextLayer != null)
                {
                    kiteishiaiTextLayer.Text = string.Format("連続した8試合");   //isPlayDataの判定処理を入れてないので、いまのところ、この文字が表示される場合は固定
                }
            }
        }

        /// <summary>
        /// Starting step when there is no detail: it only waits wait1stSec before the move effect
        /// begins.
        /// </summary>
        private void entryStart()
        {
            sequence = (int)EventSequence.START;

            manager.StartRestTime(wait1stSec);
        }
        private bool updateStart()
        {
            if (manager.IsFinishRestTime())
            {
                return true;
            }

            return false;
        }
        private bool exitStart()
        {
            manager.SetNext(entryNowScore, updateNowScore, exitNowScore);
            return false;
        }

        /// <summary>
        /// Shows the detail window for waitDetailSec; the exit method closes it and continues to
        /// NOW_SCORE.
        /// </summary>
        private void entryShowDetail()
        {
            sequence =  (int)EventSequence.SHOW_DETAIL;

            createScoreDetailWindow();
            manager.StartRestTime(waitDetailSec);
        }
        private bool updateShowDetail()
        {
            if (manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }
        private bool exitShowDetail()
        {
            disposeScoreDetailWindow();

            manager.SetNext(entryNowScore, updateNowScore, exitNowScore);
            return false;
        }
        /// <summary>
        /// Places the move effect at the position of the NOW_SCORE_EFFECT_DUMMY part, with the
        /// total game count, and starts it. When moveEffect is null nothing is started and
        /// updateNowScore finishes at once.
        /// </summary>
        private void entryNowScore()
        {
            sequence =  (int)EventSequence.NOW_SCORE;

            //準備 NOW_SCORE_EFFECT_DUMMYの場所にコピーをつくります
            if (moveEffect != null)
            {
                moveEffect.Prepare(eventResult.syumokuResult.Value.playerData.totalGames,
                                   authController.getAuthPartsPriority("NOW_SCORE_EFFECT_DUMMY", string.Empty),
                                   AEScreens.User);
                moveEffect.Start();
            }
        }
        /// <summary>
        /// Three stages: return false while the move effect still runs; then, once, write the
        /// current-game score and start a one-second wait; then return true when that wait ends.
        /// Without a move effect the step ends at once, without writing the current score.
        /// </summary>
        private bool updateNowScore()
        {
            if (moveEffect == null)
            {
                return true;
            }

            if (!moveEffect.Update())
            {
                return false;
            }

            //この終わったときに得点を表示させる
            if (!nowScoreFlag)
            {
                setNowScore(playerData.Value);

                manager.StartRestTime(wait1stSec);

                nowScoreFlag = true;
            }
            if (manager.IsFinishRestTime())
            {
                return true;
            }

            return false;
        }

        private bool exitNowScore()
        {
            //エフェクト終わり
            if (moveEffect != null)
            {
                moveEffect.Dispose();
            }
            manager.SetNext(entryTotalScore, updateTotalScore, exitTotalScore);
            return false;
        }

        /// <summary>
        /// Writes the running total and requests its highlight and arrow, then waits waitScoreInSec
        /// before moving on.
        /// </summary>
        private void entryTotalScore()
        {
            sequence =  (int)EventSequence.TOTAL_SCORE;

            //今回の得点を累積させて表示する
            setTotalScore(eventResult.syumokuResult.Value.playerData.currentScore, 
                          eventResult.syumokuResult.Value.scoreVariation,
                          isDispMochikoshiScore);

            manager.StartRestTime(waitScoreInSec);
        }

        private bool updateTotalScore()
        {
            if (manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }
        private bool exitTotalScore()
        {
            manager.SetNext(entryBestScore, updateBestScore, exitBestScore);
            return false;
        }

        /// <summary>
        /// Final step for every path: normal flow, skip and play data. On skip the current and
        /// total scores are written here because their steps were cut short. It then rewrites the
        /// best score with this game included, may show NEW RECORD, and moves the graph marker to
        /// the post-game score. It holds for waitLastSec.
        /// </summary>
        private void entryBestScore()
        {
            sequence =  (int)EventSequence.BEST_SCORE;

            //Skipした場合は、光演出が行われていないので、ここで表示する
            if (isSkip)
            {
                setNowScore(playerData.Value);
                setTotalScore(eventResult.syumokuResult.Value.playerData.currentScore,
                              eventResult.syumokuResult.Value.scoreVariation,
                              isDispMochikoshiScore);
            }

            //新たな結果を代入する
            setBestScore(playerData.Value,
                         syumokuResult.Value.bestScoreVariation,
                         true);

            //NEW RECORD!
            if (!isPlayData)
            {
                setNewRecord(syumokuResult.Value.bestScoreVariation);
            }

            if (bunpuGraph != null)
            {
                int youScore = getYouScore(syumokuResult, playerData, false);
                YouType youType = getYouType(playerData, eventResult.openEventInfo, false);
                bunpuGraph.SetYouPos(youScore, youType);
            }

            manager.StartRestTime(waitLastSec);
        }
        private bool updateBestScore()
        {
            if (manager.IsFinishRestTime())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Unlike the other exit methods it queues no next step and returns true.
        /// </summary>
        private bool exitBestScore()
        {
            return true;
        }

        #endregion

        #region Display Methods
        /// <summary>
        /// Fills the eight game-number and score slots. The numbering starts at max(totalGames - 8,
        /// 0) + 1, and slot i reads currentSeries[i]. Example with 10 games: numbers 3 to 10; slots
        /// 1 to 7 show scores and slot 8 (game 10) is left blank for setNowScore to fill. Example
        /// with 3 games: numbers 1 to 8; slots 1 and 2 show scores, slot 3 is blank and slots 4 to
        /// 8 show dashes.
        /// </summary>
        private void setScoreTable(PlayerData playData)
        {
            //毎試合結果なので、playData.totalGamesが試合数
            //8試合目 8(今回の番号) - 8(番号補正) <= 0  ならば0
            //9試合目 9(今回の番号) - 8(番号補正) <= 0  ならば1
            //10試合目 10(今回の番号) - 8(番号補正) <= 0 ならば2

            int dispNum = playData.totalGames - dispGameNumMax;
            if (dispNum < 0)
            {
                dispNum = 0;    //0番目から
            }
            for (int i = 0; i < dispGameNumMax; i++)
            {
                var siaiTextLayerName = string.Format("SIAI{0:00}__TEXT", i + 1);
                var siaiTextLayer = authController.authPlayer.FindTextLayer(siaiTextLayerName);
                if (siaiTextLayer != null)
                {
                    siaiTextLayer.Text = (dispNum + 1).ToString();
                    siaiTextLayer.Layer.videoActive = true;
                }
                else
                {
                    Log.err("not found layer " + siaiTextLayerName);
                }
                var scoreTextLayerName = string.Format("SCORE{0:00}__TEXT", i + 1);
                ScoreType type = ScoreType.SCORE;
                int score = 0;

                //8試合目 8(今回の番号) - 8(番号補正) == 0  同じ番号だったら空白
                //4試合目 8(今回の番号) - 8(番号補正) <= 0  戦績数以下だったらハイフン
                if (dispNum + 1 == playData.totalGames)
                {
                    type = ScoreType.BLANK;
                }
                else if (i + 1 > playData.totalGames)
                {
                    type = ScoreType.HYPHEN;
                }
                else
                {
                    type = ScoreType.SCORE;
                    score = playData.currentSeries[i];
                }
                setScoreTextLayer(scoreTextLayerName, score, type);
                
                dispNum++;
            }
        }

        /// <summary>
        /// Scores are stored in tenths: 125 is shown as "+12.5" in the plus colour, -30 as "-3.0"
        /// in the minus colour, and 0 as "+0.0" in the plus colour. Dashes and blanks keep white. A
        /// missing layer is skipped silently here, unlike in setScoreTable.
        /// </summary>
        private void setScoreTextLayer(string layerName, int score, ScoreType type)
        {
            string dispStr = string.Empty;
            UnityEngine.Color color = UnityEngine.Color.white; //文字色設定しない

            switch (type)
            {
                case ScoreType.SCORE:
                    color = ColorDefines.ScoreMinus;
                    dispStr = string.Format("{0:F1}", score / 10f); //小数点一桁で表示
                    if (score >= 0)
                    {
                        dispStr = "+" + dispStr;
                        color = ColorDefines.ScorePlus;
                    }
                    break;

                case ScoreType.HYPHEN:
                    dispStr = "—";
                    break;

                case ScoreType.BLANK:
                    dispStr = string.Empty;
                    break;

                default:
                    break;
            }

            var layer = authController.authPlayer.FindTextLayer(layerName);
            if (layer != null)
            {
                layer.Text = dispStr;
                layer.FontColor = color;
                layer.Layer.videoActive = true;
            }
        }

        /// <summary>
        /// Writes the current game's score into the slot setScoreTable left blank. The slot is
        /// min(totalGames, 8): 3 games use SCORE03 and currentSeries[2]; 10 games use SCORE08 and
        /// currentSeries[7]. Nothing is written when the slot is 0 or beyond the series length. The
        /// slot highlight is requested only outside play-data mode.
        /// </summary>
        private void setNowScore(PlayerData playData)
        {
            int dispSiaiNumber = playData.totalGames;
            if (dispSiaiNumber >= dispGameNumMax)
            {
                dispSiaiNumber = dispGameNumMax;
            }

            if (dispSiaiNumber <= 0)
            {
                return;
            }
            if (dispSiaiNumber > playData.currentSeries.Length)  //8以上になっている場合は戦績の最後を表示する
            {
                return;
            }

            var scoreTextLayerName = string.Format("SCORE{0:00}__TEXT", dispSiaiNumber);
            setScoreTextLayer(scoreTextLayerName, playData.currentSeries[dispSiaiNumber - 1], ScoreType.SCORE);

            //光演出
            if (!isPlayData)
            {
                var lightPosName = string.Format("SIAI_LIGHT{0:00}__POS", dispSiaiNumber);
                authController.requestAuthParts(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.SIAI_LIGHT,
                                                lightPosName);
            }
        }

        //合計点の総計を表示する
        private bool setupMochikoshiScore(int? mochikoshiScore)
        {
            if (mochikoshiScore == null)
            {
                return false;
            }

            //上のレイヤー
            DraveBex.AEFunctions.SetVisibleLayerSwitch(authController.authPlayer.composition,
                                                     "GOUKEI2",
                                                     true);

            setScoreTextLayer("SCORE_GOKEI__TEXT", mochikoshiScore.Value, ScoreType.SCORE);
            return true;
        }

        private void clearGokeiScores()
        {
            setScoreTextLayer("SCORE_GOKEI__TEXT", 0, ScoreType.BLANK);
            setScoreTextLayer("SCORE_GOKEI2__TEXT", 0, ScoreType.BLANK);
        }

        //合計得点
        private void setTotalScore(int totalScore, int? scoreVariation, bool isDispMochikoshi)
        {
            //合計点の点数を表示する
            string kekkaLayerName = "SCORE_GOKEI__TEXT";
            string lightPosName =   "GOKEI_LIGHT__POS";
            string arrowPosName =   "ARROW__POS";
            if (isDispMochikoshiScore)
            {
                kekkaLayerName = "SCORE_GOKEI2__TEXT";
                lightPosName   = "GOKEI_LIGHT2__POS";
                arrowPosName   = "ARROW2__POS";
            }
            setScoreTextLayer(kekkaLayerName, totalScore, ScoreType.SCORE);

            if (!isPlayData)
            {
                //光演出
                authController.requestAuthParts(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.HIKARI,
                                                kekkaLayerName);
                authController.requestAuthParts(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.GOKEI_LIGHT,
                                                lightPosName);

                //UP/DOWN矢印エフェクト
                ArrowType arrowType = getArrowType(scoreVariation);
                var arrowPlayer = authController.requestAuthParts(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.ARROW,
                                                                  arrowPosName);
                if (arrowPlayer != null)
                {
                    DraveBex.AEFunctions.SetVisibleLayer(arrowPlayer.composition, arrowType.ToString(), true);

                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_EFFECT_PIKI, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                }

            }
        }

        /// <summary>
        /// Member names are used through ToString() as sub-layer names inside the ARROW
        /// composition, so they must match those layer names exactly.
        /// </summary>
        private enum ArrowType
        {
            ARROW_EVEN = 0,
            ARROW_UP = 1,
            ARROW_DOWN = 2,
        }

        //ベスト得点
        private void setBestScore(PlayerData playData, int? bestScoreVariation, bool isAfter)
        {
            int bestScore = playData.bestScore;

            int totalGames = playData.totalGames;
            if (!isAfter)
            {
                if (bestScoreVariation != null)
                {
                   bestScore -= bestScoreVariation.Value;  //変化させる前の点数にする
                }

                totalGames--;   //最高得点変更前の対局数を計算する
            }
            
            //最高得点
            ScoreType bestType = ScoreType.SCORE;
            //最高点の累積なら、8試合以下でも表示する
            if ((syumokuResult != null) && 
                (syumokuResult.Value.scoreType == EventSyumokuResult.ScoreAggregateType.NewEvent))
            {
            }
            else if (totalGames < dispGameNumMax)    //8試合未満だったらハイフン
            {
                bestType = ScoreType.HYPHEN;
            }
            setScoreTextLayer("SCORE_BEST__TEXT", bestScore, bestType);

            //ハイフンじゃなかったら
            if (!isPlayData && isAfter &&
                bestType != ScoreType.HYPHEN)
            {
                //光演出
                authController.requestAuthParts(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.HIKARI,
                                                "SCORE_BEST__TEXT");

                //UP/DOWN矢印エフェクト
                ArrowType arrowType = getArrowType(bestScoreVariation);
                var arrowPlayer = authController.requestAuthParts(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.ARROW,
                                                                  "BEST_ARROW__POS");
                if (arrowPlayer != null)
                {
                    DraveBex.AEFunctions.SetVisibleLayer(arrowPlayer.composition, arrowType.ToString(), true);

                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_EFFECT_PIKI, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                }
            }
        }

        /// <summary>
        /// Does nothing if the composition has no NEW_RECORD layer.
        /// </summary>
        private void setNewRecordVisible(bool visible)
        {
            var composition = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "NEW_RECORD");
            if (composition != null)
            {
                authController.setVisibleLayer(composition, visible);
            }
        }

        /// <summary>
        /// Only a strictly positive best-score change shows NEW RECORD; null, zero or negative
        /// leaves it hidden, as set in onEntry.
        /// </summary>
        private void setNewRecord(int? bestScoreVariation)
        {
            if (!bestScoreVariation.HasValue)
            {
                return;
            }
            if (bestScoreVariation.Value > 0)
            {
                setNewRecordVisible(true);
            }
        }

        /// <summary>
        /// Null and zero both give the even arrow; only the sign of the value matters.
        /// </summary>
        private ArrowType getArrowType(int? variation)
        {
            if (variation == null)
            {
                return ArrowType.ARROW_EVEN; //イーブン
            }
            if (variation.Value > 0)
            {
                return ArrowType.ARROW_UP; //上
            }
            else if (variation.Value < 0)
            {
                return ArrowType.ARROW_DOWN; //下
            }
            return ArrowType.ARROW_EVEN;
        }
        #endregion

        /// <summary>
        /// Builds the graph with the player's marker at the pre-game position (before = true);
        /// entryBestScore later moves it with the post-game values. It returns null without a
        /// result or without resultData, and callers treat null as "no graph".
        /// </summary>
        private AdvancedBunpuGraph makeBunpuGraph(EventSyumokuResult? syumokuResult, ResultData? resultData, PlayerData? playerData, EventInfo? eventInfo)
        {
            if (syumokuResult == null)
            {
                return null;
            }
            if (resultData == null)
            {
                return null;
            }

            YouType youType = getYouType(playerData, eventInfo, true);
            int youScore = getYouScore(syumokuResult, playerData, true);

            return new AdvancedBunpuGraph(resultData.Value.eventScoreDistribution,
                                          resultData.Value.eventBorder,
                                          youScore,
                                          youType,
                                          (int)EventPriority.Bunpu,
                                          DraveBex.FileSets.EVENT.EVENT_SEISEKI.FileSet);
        }

        /// <summary>
        /// Before eight games the marker uses currentScore, from eight on it uses bestScore. With
        /// before set, the count drops by one and this game's variation is removed. Example: 8
        /// games, before true gives a count of 7, so the value is currentScore minus
        /// scoreVariation; before false gives 8, so it is bestScore. Missing data gives 0.
        /// </summary>
        private int getYouScore(EventSyumokuResult? syumokuResult, PlayerData? playerData, bool before)
        {
            if ((playerData == null) || (syumokuResult == null))
            {
                return 0;
            }

            int totalGames = playerData.Value.totalGames;
            if (before)
            {
                totalGames--;
            }

            int youScore = 0;
            if (totalGames < dispGameNumMax)
            {
                youScore = playerData.Value.currentScore;
                if (syumokuResult.Value.scoreVariation != null && before)
                {
                    youScore -= syumokuResult.Value.scoreVariation.Value;
                }
            }
            else
            {
                youScore = playerData.Value.bestScore;
                if (syumokuResult.Value.bestScoreVariation != null && before)
                {
                    youScore -= syumokuResult.Value.bestScoreVariation.Value;
                }
            }

            return youScore;
        }

        /// <summary>
        /// Returns You when the game count reaches the event's MinimumGameCount and Expect below
        /// it, with before reducing the count by one. Missing event info or player data gives None.
        /// </summary>
        private YouType getYouType(PlayerData? playerData, EventInfo? eventInfo, bool before)
        {
            if ((eventInfo == null) || (playerData == null))
            {
                return YouType.None;
            }

            var totalGames = playerData.Value.totalGames;
            if (before)
            {
                totalGames--;
            }

            if (totalGames >= eventInfo.Value.MinimumGameCount)
            {
                return YouType.You;
            }

            return YouType.Expect;
        }
    }
}
