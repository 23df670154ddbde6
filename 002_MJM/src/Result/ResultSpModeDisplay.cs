/*
 * Plays the special-mode result screen as one chain of coroutine steps started from the
 * constructor. It loads any AE file sets that are not yet loaded and builds the score table, title
 * and optional distribution graph. It then reveals the table before the newest game, the table
 * after it, the running total and the best score, with timed waits between. The steps share state
 * through fields: the base table player every later step draws into, the list of items freed at
 * the end, and the skip flag that shortens waits and effects. Skip and Dispose only raise flags
 * that the chain reads; IsFinish and LastException are set when the chain completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using AEU = DraveBex;

namespace Result
{
    using SeisekiSet = DraveBex.FileSets.SPECIALMODE.SPECIALMODE_SEISEKI;
    using TitleSet = DraveBex.FileSets.SPECIALMODE.SPECIALMODE_TITLE;
    using EffSet = DraveBex.FileSets.RESULT.RESULT_EFF;
    using Coroutine = Prj.Coroutine;
    using Debug = UnityEngine.Debug;
    using Design = MJM.Design;
    using Event = MJM.Event;
    using GameMode = MJM.GameMode;
    using Network = MJM.Network;

    /// <summary>特殊モード結果画面</summary>
    internal class ResultSpModeDisplay : IDisposable
    {
        #region Priority

        /// <summary>
        /// Draw priorities given to each AE player created here, one value per screen element, from
        /// the table base at 2 up to the flowing light effect at 8.
        /// </summary>
        private enum Priority
        {
            TableBase = 2,
            BunpuGraph = 3,
            Title = 4,
            ScoreWaku = 5,
            TotalWaku = 6,
            FixedEffect = 7,
            FlowEffect = 8,
        }

        #endregion

        #region BunpuPositionData

        /// <summary>
        /// Where the "you" marker sits on the distribution graph; IsProvisionalScore picks the
        /// Expect marker instead of You in the SetYouPos calls.
        /// </summary>
        private class BunpuPositionData
        {
            public readonly bool IsProvisionalScore;
            public readonly int PositionScore;

            public BunpuPositionData(int score, bool isProvisionalScore)
            {
                this.PositionScore = score;
                this.IsProvisionalScore = isProvisionalScore;
            }
        }

        #endregion

        #region ScoreTableData

        /// <summary>
        /// One row of the score table: dispScoreTable writes GameNum to the SIAIxx layer and Score
        /// with Color to the SCORExx layer.
        /// </summary>
        private class ScoreTableData
        {
            public readonly int GameNum;
            public readonly string Score;
            public readonly UnityEngine.Color Color;

            private ScoreTableData(int gameNum, string score, UnityEngine.Color color)
            {
                this.GameNum = gameNum;
                this.Score = score;
                this.Color = color;
            }

            /// <summary>
            /// Builds RegulationGameNum rows with the newest game's score left blank, so it can be
            /// revealed later. Example with regulation 4 and 6 total games: startGameNum 2 and
            /// count 4 give games 3 to 5 with ScoreHistory[0..2], then game 6 blank. With
            /// regulation 4 and 2 games: game 1 with ScoreHistory[0], game 2 blank, then games 3
            /// and 4 as dashes. Scores of zero or more use ScorePlus, and negative scores use
            /// ScoreMinus.
            /// </summary>
            public static ScoreTableData[] CreateScoreTableDataBeforeGame(SpecialModeData spModeData)
            {
                int startGameNum = Mathf.Max(spModeData.UserScore.TotalGames - spModeData.RegulationGameNum, 0);
                int negotiateCount = Mathf.Min(spModeData.UserScore.TotalGames, spModeData.RegulationGameNum);

                return Enumerable.Range(0, negotiateCount)
                    .Select(i => new ScoreTableData(startGameNum + i + 1, toScoreString(spModeData.UserScore.ScoreHistory[i]), spModeData.UserScore.ScoreHistory[i] >= 0 ? Design.ColorDefines.ScorePlus : Design.ColorDefines.ScoreMinus))
                    .Take(Mathf.Max(negotiateCount - 1, 0))
                    .Concat(Enumerable.Range(Mathf.Max(negotiateCount - 1, 0), 1).Select(i => new ScoreTableData(startGameNum + i + 1, string.Empty, UnityEngine.Color.white)))
                    .Concat(Enumerable.Range(negotiateCount, spModeData.RegulationGameNum - negotiateCount).Select(i => new ScoreTableData(startGameNum + i + 1, "—", UnityEngine.Color.white))).ToArray();
            }

            /// <summary>
            /// Same window and numbering as the before-game table, but every played row shows its
            /// score. Example with regulation 4 and 2 games: games 1 and 2 are scored, and games 3
            /// and 4 show dashes.
            /// </summary>
            public static ScoreTableData[] CreateScoreTableDataAfterGame(SpecialModeData spModeData)
            {
                int startGameNum = Mathf.Max(spModeData.UserScore.TotalGames - spModeData.RegulationGameNum, 0);
                int negotiateCount = Mathf.Min(spModeData.UserScore.TotalGames, spModeData.RegulationGameNum);

                return Enumerable.Range(0, negotiateCount).Select(i => new ScoreTableData(startGameNum + i + 1, toScoreString(spModeData.UserScore.ScoreHistory[i]), spModeData.UserScore.ScoreHistory[i] >= 0 ? Design.ColorDefines.ScorePlus : Design.ColorDefines.ScoreMinus))
                    .Concat(Enumerable.Range(negotiateCount, spModeData.RegulationGameNum - negotiateCount).Select(i => new ScoreTableData(startGameNum + i + 1, "—", UnityEngine.Color.white))).ToArray();
            }
        }

        #endregion

        /// <summary>
        /// The sequence starts here, so the display begins as soon as the object is constructed;
        /// the task created here is the one the private dispose later hands to StopGlobalCoroutine.
        /// </summary>
        public ResultSpModeDisplay(SpecialModeData spModeData, Network.Playdata.SpecialModeSetting setting, GameMode mode)
        {
            Coroutine.Task task = Coroutine.Task.Create();
            GlobalSceneManager.StartGlobalCoroutine(createSequence(spModeData, setting, mode, task));
        }

        /// <summary>表示が完了したか</summary>
        public bool IsFinish { get; private set; }

        /// <summary>表示中に発生した例外を取得</summary>
        public Exception LastException { get; private set; }

        /// <summary>
        /// Frees nothing directly. It sets the flag that the chain's InterruptOn polls, and release
        /// happens in the private dispose, which is called from the chain's OnComplete.
        /// </summary>
        public void Dispose()
        {
            this.isInterruptRequested = true;
        }

        /// <summary>
        /// The isDisposed guard makes repeated calls harmless. Players and effects are disposed
        /// first, then the graph and the base table. Only file-set managers that this screen loaded
        /// itself are unloaded.
        /// </summary>
        private void dispose(Coroutine.Task task)
        {
            if (!this.isDisposed)
            {
                this.isDisposed = true;
                this.itemsToDisposeOnExit.ForEach(item => item.Dispose());
                this.itemsToDisposeOnExit.Clear();

                if (this.bunpu != null)
                {
                    this.bunpu.Dispose();
                    this.bunpu = null;
                }

                if (this.baseTablePlayer != null)
                {
                    this.baseTablePlayer.Dispose();
                    this.baseTablePlayer = null;
                }

                this.managers.ForEach(manager => manager.Unload());
                this.managers.Clear();

                GlobalSceneManager.StopGlobalCoroutine(task);
            }
        }

        /// <summary>
        /// このリザルト画面表示をスキップする
        /// </summary>
        public void Skip()
        {
            // waitSecTask and the after-game effect loop poll this flag. The before-game, total
            // and best steps clear it, so one press carries through the waits until the next of
            // those steps.
            this.skipRequested = true;
        }

        /// <summary>
        /// Has no yield, so it is not an iterator. It computes all display data up front and
        /// returns the task chain itself as the enumerator the global coroutine runs.
        /// </summary>
        private IEnumerator createSequence(SpecialModeData spModeData, Network.Playdata.SpecialModeSetting setting, GameMode mode, Coroutine.Task task)
        {
            // Managers that were already loaded are left out, so dispose never unloads file sets
            // that something else had loaded.
            this.managers = new[] { SeisekiSet.Manager, TitleSet.Manager, EffSet.Manager }.Where(manager => !manager.IsLoaded).ToList();

            // Uses <= because before this game only TotalGames-1 games had been played. Example:
            // with regulation 4 and 4 games, the marker is provisional at CurrentScore minus
            // ScoreVariation. With 5 games it is the final best minus BestScoreVariation.
            var beforePositionData = spModeData.UserScore.TotalGames <= spModeData.RegulationGameNum ?
                new BunpuPositionData(spModeData.UserScore.CurrentScore - spModeData.ScoreVariation, true) :
                new BunpuPositionData(spModeData.UserScore.BestScore - spModeData.BestScoreVariation, false);
            // Uses < because after this game TotalGames games count. Reaching the regulation count
            // switches the marker to the final BestScore.
            var afterPositionData = spModeData.UserScore.TotalGames < spModeData.RegulationGameNum ?
                new BunpuPositionData(spModeData.UserScore.CurrentScore, true) :
                new BunpuPositionData(spModeData.UserScore.BestScore, false);
            var beforeScoreTableData = ScoreTableData.CreateScoreTableDataBeforeGame(spModeData);
            var afterScoreTableData = ScoreTableData.CreateScoreTableDataAfterGame(spModeData);
            // The title composition is TITLE_ plus the one-based index of the entry matching mode.
            // The last match wins, and the name stays empty when no entry matches.
            string titleCompName = string.Empty;
            for (int i = 0; i < setting.ModeDataList.Length; i++)
            {
                if (setting.ModeDataList[i].Mode == mode)
                {
                    titleCompName = "TITLE_" + (i + 1);
                }
            }

            // Steps run strictly in this order. Each display step reads baseTablePlayer, which
            // requestAuthTask creates, so loading and the opening step must come first. The final
            // 15-second wait keeps the finished screen up until it ends or is skipped.
            return Coroutine.Task.Create(() => this.loadAEFilesTask(this.managers))
                .ContinueWith(() => this.requestAuthTask(spModeData, titleCompName))
                .ContinueWith(() => this.dispScoreBeforeGameTask(beforeScoreTableData, spModeData, beforePositionData))
                .ContinueWith(() => this.waitSecTask(new TimeSpan(0, 0, 1)))
                .ContinueWith(() => this.dispScoreAfterGameTask(afterScoreTableData, spModeData))
                .ContinueWith(() => this.waitSecTask(new TimeSpan(0, 0, 1)))
                .ContinueWith(() => this.dispTotalScoreTask(spModeData.UserScore, spModeData.ScoreVariation))
                .ContinueWith(() => this.waitSecTask(new TimeSpan(0, 0, 0, 0, 500)))
                .ContinueWith(() => this.dispBestScoreTask(spModeData, afterPositionData))
                .ContinueWith(() => this.waitSecTask(new TimeSpan(0, 0, 15)))
                .InterruptOn(() => this.isInterruptRequested)
                .OnComplete(t =>
                {
                    // IsFinish is set before cleanup, and t.Error is recorded as LastException.
                    // dispose then frees everything this screen created.
                    this.IsFinish = true;
                    this.LastException = t.Error;
                    this.dispose(task);
                });
        }

        #region Task

        /// <summary>指定した時間だけ描画を遅延させるタスクを返す</summary>
        private IEnumerator waitSecTask(TimeSpan waitSpan)
        {
            // Measured with wall-clock time rather than frame count. A pending skip ends the wait
            // at once, and because the flag is not cleared here, it also ends any later wait until
            // a step resets it.
            var entry = DateTime.Now;
            while ((DateTime.Now - entry) < waitSpan)
            {
                if (this.skipRequested)
                {
                    break;
                }

                yield return null;
            }
        }

        /// <summary>演出で使用する各ファイルをロードするタスクを返す</summary>
        private IEnumerator loadAEFilesTask(IEnumerable<DraveBex.FileManage.AEFileSetManager> managers)
        {
            // Loads each manager in turn and waits while IsLoading is true. A failed load shows a
            // Yes/No retry dialog.
            foreach (var manager in managers)
            {
                bool retry;
                do
                {
                    retry = false;

                    manager.Load(true);
                    while (manager.IsLoading)
                    {
                        yield return null;
                    }

                    if (!manager.IsLoaded)
                    {
                        using (MJM.SystemUI.MessageDialog dialog = new MJM.SystemUI.MessageDialog("データの読み込みに失敗しました。\nリトライしますか？", MJM.SystemUI.MessageDialog.ButtonType.Yes, MJM.SystemUI.MessageDialog.ButtonType.No))
                        {
                            // busy stays true until a button is pushed. The listener records
                            // whether Yes was chosen, and the loop yields frames until then.
                            bool busy = true;
                            dialog.OnPush.AddEventListener(btn =>
                            {
                                retry = btn == MJM.SystemUI.MessageDialog.ButtonType.Yes;
                                busy = false;
                            });
                            while (busy)
                            {
                                yield return null;
                            }
                        }

                        // Yes unloads the manager and waits one frame before loading again. No
                        // throws, ending the sequence with the manager's name in the message.
                        if (retry)
                        {
                            manager.Unload();
                            yield return null;
                        }
                        else
                        {
                            throw new ApplicationException("Failed to load " + manager.Name);
                        }
                    }
                } while (retry);
            }
        }

        /// <summary>開幕演出をキックする</summary>
        private IEnumerator requestAuthTask(SpecialModeData spModeData, string titleCompName)
        {
            // Table window size is chosen from the regulation count: up to 4 gives WINDOW_4, up to
            // 8 gives WINDOW_8, and anything larger gives WINDOW_16. Example: 6 games use
            // WINDOW_8.
            string surfaceName = spModeData.RegulationGameNum <= 4 ? "WINDOW_4" : spModeData.RegulationGameNum <= 8 ? "WINDOW_8" : "WINDOW_16";
            // Kept in a field rather than the dispose list, because every later step finds text
            // and position layers in it; dispose frees it separately.
            this.baseTablePlayer = DraveBex.AEItemCreator.CreateAEPlayar(surfaceName, SeisekiSet.FileSet, DraveBex.AEScreens.User);
            this.baseTablePlayer.wrapMode = AEU.WrapMode.Loop;
            this.baseTablePlayer.priority = (int)Priority.TableBase;
            this.baseTablePlayer.Play();

            var titlePlayer = DraveBex.AEItemCreator.CreateAEPlayar(titleCompName, TitleSet.FileSet, DraveBex.AEScreens.User);
            titlePlayer.wrapMode = AEU.WrapMode.Loop;
            titlePlayer.priority = (int)Priority.Title;
            titlePlayer.Play();
            // The title plays until the screen is disposed.
            this.itemsToDisposeOnExit.Add(titlePlayer);

            // テーブルの表記を一括で初期化する
            this.clearScoreTable();
            // NEW_RECORD is hidden here and shown again only by dispBestScoreTask when the best
            // score improved.
            DraveBex.AEFunctions.FindLayer(this.baseTablePlayer, "NEW_RECORD").videoActive = false;
            this.baseTablePlayer.FindTextLayers(new Regex(@"^DATE__TEXT$")).ForEach(layer => layer.Text = string.Empty);
            this.baseTablePlayer.FindTextLayer("SCORE_GOKEI__TEXT").Text = string.Empty;
            this.baseTablePlayer.FindTextLayer("SCORE_BEST__TEXT").Text = string.Empty;

            // 文蒲グラフを付ける
            if (spModeData.Bunpu != null)
            {
                // The graph is built from the distribution data, with each border's name and score
                // turned into an EventBorder. It starts with no you marker, which the before-game
                // step places. DateTime.Parse throws if UpdateTime is not a parsable date.
                this.bunpu = new MJM.BunpuGraph.BunpuGraph(new Event.EventScoreDistribution(spModeData.Bunpu.MinScore, spModeData.Bunpu.MaxScore, spModeData.Bunpu.Distribution, spModeData.Bunpu.SplitScores, DateTime.Parse(spModeData.Bunpu.UpdateTime)), System.Array.ConvertAll(spModeData.Bunpu.Borders, b => (object)b).Select(b => new Event.EventBorder(0, ((SpecialModeBunpuData.BorderData)b).Name, ((SpecialModeBunpuData.BorderData)b).Score, null)).ToArray(), 0, MJM.BunpuGraph.YouType.None, (int)Priority.BunpuGraph, SeisekiSet.FileSet);
                this.bunpu.Start();

                // 文蒲グラフの座標をベースプレーヤーから取る
                DraveBex.AEFunctions.SnapToAELayer(this.baseTablePlayer, "BUNPU__POS", this.bunpu.Player);
            }

            yield break;
        }

        /// <summary>対局前までのスコアを表示するタスクを返す</summary>
        private IEnumerator dispScoreBeforeGameTask(ScoreTableData[] beforeScoreTableData, SpecialModeData spModeData, BunpuPositionData beforePositionData)
        {
            this.skipRequested = false; // スキップ要求をリセット
            // Shows the rows from CreateScoreTableDataBeforeGame, with the newest game's score
            // cell blank.
            this.dispScoreTable(beforeScoreTableData);

            // 文蒲グラフの座標を対局前のものと入れ替える
            if (spModeData.Bunpu != null && this.bunpu != null)
            {
                // Places the marker at the pre-game position: provisional scores use the Expect
                // marker, and final best scores use You.
                this.bunpu.SetYouPos(beforePositionData.PositionScore, beforePositionData.IsProvisionalScore ? MJM.BunpuGraph.YouType.Expect : MJM.BunpuGraph.YouType.You);
            }

            var scoreBestLayer = this.baseTablePlayer.FindTextLayer("SCORE_BEST__TEXT");
            scoreBestLayer.Layer.videoActive = true;
            scoreBestLayer.FontColor = UnityEngine.Color.white;
            // True exactly when beforePositionData is provisional. Example: with regulation 4 and
            // 4 games, 3 games had been played before, so there is no best yet. Otherwise the
            // position score is the previous best.
            if (spModeData.UserScore.TotalGames - 1 < spModeData.RegulationGameNum)
            {
                scoreBestLayer.Text = "—"; // もし、このモードの最初の半荘なら、ベストスコアだけは—にすること
            }
            else
            {
                scoreBestLayer.Text = toScoreString(beforePositionData.PositionScore);
                scoreBestLayer.FontColor = beforePositionData.PositionScore < 0 ? Design.ColorDefines.ScoreMinus : Design.ColorDefines.ScorePlus;
            }

            yield break;
        }

        /// <summary>対局後スコアを表示するタスクを返す</summary>
        private IEnumerator dispScoreAfterGameTask(ScoreTableData[] afterScoreTableData, SpecialModeData spModeData)
        {
            // Runs the moving-light effect until Update reports it finished or a skip is pending.
            // The using block frees the effect when the loop ends.
            using (var eff = new Result.ResultEffect.EffectMoveLight(spModeData.RegulationGameNum))
            {
                eff.Prepare(spModeData.UserScore.TotalGames, 8, DraveBex.AEScreens.User);
                eff.Start();
                this.itemsToDisposeOnExit.Add(eff);

                while (!eff.Update() && !this.skipRequested) // 演出終了、もしくはスキップ要求があったら次へ
                {
                    yield return null;
                }
            }

            // The highlight frame goes on the newest row, which is the last filled one. Example:
            // with regulation 4 and 6 games the index is 4, so it snaps to SIAI_LIGHT04__POS; with
            // 2 games it snaps to SIAI_LIGHT02__POS.
            int wakuIndex = Mathf.Min(spModeData.UserScore.TotalGames, spModeData.RegulationGameNum);
            // The same size thresholds as the table window, so the frame matches the table layout.
            DraveBex.FileManage.CompData wakuCompName = spModeData.RegulationGameNum <= 4 ? SeisekiSet.CompList.SIAI_LIGHT_4 : spModeData.RegulationGameNum <= 8 ? SeisekiSet.CompList.SIAI_LIGHT_8 : SeisekiSet.CompList.SIAI_LIGHT_16;
            var waku = DraveBex.AEItemCreator.CreateAEPlayar(wakuCompName, SeisekiSet.FileSet, DraveBex.AEScreens.User);
            waku.wrapMode = AEU.WrapMode.Loop;
            waku.priority = (int)Priority.ScoreWaku;
            DraveBex.AEFunctions.SnapToAELayer(this.baseTablePlayer, $"SIAI_LIGHT{wakuIndex:00}__POS", waku);
            waku.Play();
            this.itemsToDisposeOnExit.Add(waku);

            // Fills in the newest score only after the effect and frame have appeared.
            this.dispScoreTable(afterScoreTableData);
            yield break;
        }

        /// <summary>対局後総合を表示するタスクを返す</summary>
        private IEnumerator dispTotalScoreTask(SpecialModeUserScoreData userScoreData, int scoreVariation)
        {
            this.skipRequested = false; // スキップ要求をリセット

            var scoreGokeiLayer = this.baseTablePlayer.FindTextLayer("SCORE_GOKEI__TEXT");
            // A zero total is shown as +0.0 in the plus colour, matching toScoreString's sign
            // rule.
            scoreGokeiLayer.Text = toScoreString(userScoreData.CurrentScore);
            scoreGokeiLayer.FontColor = userScoreData.CurrentScore < 0 ? Design.ColorDefines.ScoreMinus : Design.ColorDefines.ScorePlus;

            // ClampForever holds the last frame of the glow over the total text instead of looping
            // it.
            var hikariAe = DraveBex.AEItemCreator.CreateAEPlayar(SeisekiSet.CompList.HIKARI, SeisekiSet.FileSet, DraveBex.AEScreens.User);
            hikariAe.wrapMode = AEU.WrapMode.ClampForever;
            hikariAe.priority = (int)Priority.FlowEffect;
            DraveBex.AEFunctions.SnapToAELayer(this.baseTablePlayer, "SCORE_GOKEI__TEXT", hikariAe.transform);
            hikariAe.Play();
            this.itemsToDisposeOnExit.Add(hikariAe);

            var light = DraveBex.AEItemCreator.CreateAEPlayar(SeisekiSet.CompList.GOKEI_LIGHT, SeisekiSet.FileSet, DraveBex.AEScreens.User);
            light.wrapMode = AEU.WrapMode.Loop;
            light.priority = (int)Priority.TotalWaku;
            // Its position layer is named after the composition with a __POS suffix.
            DraveBex.AEFunctions.SnapToAELayer(this.baseTablePlayer, SeisekiSet.CompList.GOKEI_LIGHT + "__POS", light.transform);
            light.Play();
            this.itemsToDisposeOnExit.Add(light);

            // The arrow follows the sign of this game's score change: down when negative, up when
            // positive, even when zero.
            var arrowCompname = scoreVariation < 0 ? SeisekiSet.CompList.ARROW_DOWN : (scoreVariation > 0 ? SeisekiSet.CompList.ARROW_UP : SeisekiSet.CompList.ARROW_EVEN);
            var arrowAe = DraveBex.AEItemCreator.CreateAEPlayar(arrowCompname, SeisekiSet.FileSet, DraveBex.AEScreens.User);
            arrowAe.wrapMode = AEU.WrapMode.Loop;
            arrowAe.priority = (int)Priority.FixedEffect;
            DraveBex.AEFunctions.SnapToAELayer(this.baseTablePlayer, "ARROW__POS", arrowAe.transform);
            arrowAe.Play();
            this.itemsToDisposeOnExit.Add(arrowAe);

            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_EFFECT_PIKI, SoundManager.SourceCategory.SE_2D);

            yield break;
        }

        /// <summary>ベストスコアを表示するタスクを返す</summary>
        private IEnumerator dispBestScoreTask(SpecialModeData spModeData, BunpuPositionData afterPositionData)
        {
            this.skipRequested = false; // スキップ要求をリセット

            var scoreBestLayer = this.baseTablePlayer.FindTextLayer("SCORE_BEST__TEXT");
            scoreBestLayer.FontColor = UnityEngine.Color.white;

            // Fewer games than the regulation count means there is no final best yet, so a dash is
            // shown. In that case no glow, arrow or sound plays, and NEW_RECORD stays hidden.
            if (spModeData.UserScore.TotalGames < spModeData.RegulationGameNum)
            {
                scoreBestLayer.Text = "—"; // もし、このモードの最初の半荘なら、ベストスコアだけは—にすること
            }
            else
            {
                scoreBestLayer.Text = toScoreString(spModeData.UserScore.BestScore);
                scoreBestLayer.FontColor = spModeData.UserScore.BestScore < 0 ? Design.ColorDefines.ScoreMinus : Design.ColorDefines.ScorePlus;

                // Same glow and arrow pattern as the total, but placed on the best-score text and
                // BEST_ARROW__POS and driven by BestScoreVariation.
                var hikariAe = DraveBex.AEItemCreator.CreateAEPlayar(SeisekiSet.CompList.HIKARI, SeisekiSet.FileSet, DraveBex.AEScreens.User);
                hikariAe.wrapMode = AEU.WrapMode.ClampForever;
                hikariAe.priority = (int)Priority.FlowEffect;
                DraveBex.AEFunctions.SnapToAELayer(this.baseTablePlayer, "SCORE_BEST__TEXT", hikariAe.transform);
                hikariAe.Play();
                this.itemsToDisposeOnExit.Add(hikariAe);

                var arrowCompname = spModeData.BestScoreVariation < 0 ? SeisekiSet.CompList.ARROW_DOWN : (spModeData.BestScoreVariation > 0 ? SeisekiSet.CompList.ARROW_UP : SeisekiSet.CompList.ARROW_EVEN);
                var arrowAe = DraveBex.AEItemCreator.CreateAEPlayar(arrowCompname, SeisekiSet.FileSet, DraveBex.AEScreens.User);
                arrowAe.wrapMode = AEU.WrapMode.Loop;
                arrowAe.priority = (int)Priority.FixedEffect;
                DraveBex.AEFunctions.SnapToAELayer(this.baseTablePlayer, "BEST_ARROW__POS", arrowAe.transform);
                arrowAe.Play();
                this.itemsToDisposeOnExit.Add(arrowAe);

                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_EFFECT_PIKI, SoundManager.SourceCategory.SE_2D);

                DraveBex.AEFunctions.FindLayer(this.baseTablePlayer, "NEW_RECORD").videoActive = spModeData.BestScoreVariation > 0; // 自己ベストを更新してたらNEW_RECORD!!を出す
            }

            // 文蒲グラフの座標を対局後のものと入れ替える
            if (spModeData.Bunpu != null && this.bunpu != null)
            {
                // Moves the marker to the post-game position. It becomes final (You) once the
                // regulation count is reached.
                this.bunpu.SetYouPos(afterPositionData.PositionScore, afterPositionData.IsProvisionalScore ? MJM.BunpuGraph.YouType.Expect : MJM.BunpuGraph.YouType.You);
            }

            yield break;
        }

        #endregion Task

        #region private methods

        private static string toScoreString(int score)
        {
            // The score is stored in tenths, and the last digit becomes the decimal. Examples:
            // 1234 gives +123.4, -5 gives -0.5, 0 gives +0.0. A single digit gets an integer part
            // of 0.
            string absString = Mathf.Abs(score).ToString();
            string intString = absString.Length > 1 ? absString.Substring(0, absString.Length - 1) : "0";
            string decString = absString.Substring(absString.Length - 1, 1);

            return $"{(score >= 0 ? "+" : "-")}{intString}.{decString}";
        }

        /// <summary>スコアテーブルを初期化する</summary>
        private void clearScoreTable()
        {
            // Clears every two-digit numbered game and score cell, whatever the table size.
            this.baseTablePlayer.FindTextLayers(new Regex(@"^SIAI\d\d__TEXT$")).ForEach(layer => layer.Text = string.Empty);
            this.baseTablePlayer.FindTextLayers(new Regex(@"^SCORE\d\d__TEXT$")).ForEach(layer => layer.Text = string.Empty);
        }

        /// <summary>スコアテーブルにスコアを表示する</summary>
        private void dispScoreTable(ScoreTableData[] scores)
        {
            // Row i writes to the layers numbered i+1 in two digits. For example, row 0 goes to
            // SIAI01__TEXT and SCORE01__TEXT, so the row count must not exceed the cells in the
            // chosen window.
            for (int i = 0; i < scores.Length; i++)
            {
                var gameNumLayer = this.baseTablePlayer.OverrideTextLayer($"SIAI{i + 1:00}__TEXT", scores[i].GameNum.ToString());
                // The variable is reused for the score layer. Only the score cell gets the row
                // colour, and the game-number cell keeps its own.
                gameNumLayer = this.baseTablePlayer.OverrideTextLayer($"SCORE{i + 1:00}__TEXT", scores[i].Score);
                if (gameNumLayer != null)
                {
                    gameNumLayer.FontColor = scores[i].Color;
                }
                else
                {
                    // A missing score layer is logged by name, and the remaining rows are still
                    // written.
                    Debug.LogError($"SCORE{i + 1:00}__TEXT");
                }
            }
        }

        #endregion

        #region GUI

        /// <summary>
        /// Calls to this method are compiled only when the SANDBOX symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("SANDBOX")]
        public void OnGUI(SpecialModeData spModeData)
        {
            if (GUILayout.Button("GUI", GUILayout.Height(80)))
            {
                this.dispGUI = !this.dispGUI;
            }

            if (this.dispGUI)
            {
                // The JSON text is formatted once, on the first frame the panel is shown with
                // data, then reused.
                if (spModeData != null && this.jsonText == null)
                {
                    this.jsonText = MJM.JSONUtil.MakeIndentFormattedJSONString(spModeData.ToString());
                }

                int fontSize = Mathf.CeilToInt(24 * MJM.ScreenUtil.getResolutionScale());
                GUIStyle scrollStyle = new GUIStyle(GUI.skin.textArea) { font = FontRender.FontRenderStyle.GetDefaultFont(), fontSize = fontSize };
                var rectSize = new UnityEngine.Vector2(700f, 500f) * MJM.ScreenUtil.getResolutionScale();
                // The panel is scaled by resolution and centred on the target screen size.
                var rect = new UnityEngine.Rect((MJM.ScreenUtil.TARGET_WIDTH - rectSize.x) * 0.5f, (MJM.ScreenUtil.TARGET_HEIGHT - rectSize.y) * 0.5f, rectSize.x, rectSize.y);
                GUIContent content = new GUIContent(this.jsonText ?? "special_table_event is null");
                UnityEngine.Vector2 textSize = scrollStyle.CalcSize(content);
                // The content is at least the panel width minus a scaled 20 for the vertical
                // scrollbar, and as tall as the text.
                var view = new UnityEngine.Rect(0, 0, Mathf.Max(textSize.x, rectSize.x - 20 * MJM.ScreenUtil.getResolutionScale()), textSize.y);
                this.scrollPos = GUI.BeginScrollView(rect, this.scrollPos, view, false, true);
                GUI.TextArea(view, this.jsonText ?? "special_table_event is null.", scrollStyle);
                GUI.EndScrollView();
            }
        }

        #endregion

        #region private member

        /// <summary>
        /// Players and effects released by dispose, in the order they were added.
        /// </summary>
        private List<IDisposable> itemsToDisposeOnExit = new List<IDisposable>();
        /// <summary>
        /// Only the managers this screen loads itself; createSequence fills this list.
        /// </summary>
        private List<DraveBex.FileManage.AEFileSetManager> managers = new List<DraveBex.FileManage.AEFileSetManager>();
        private AEWidget.AEWidgetPlayer baseTablePlayer;
        private MJM.BunpuGraph.BunpuGraph bunpu;
        /// <summary>
        /// Set by Skip and polled by waits and the after-game effect; see Skip for when it is
        /// cleared.
        /// </summary>
        private bool skipRequested = false;
        private bool isInterruptRequested = false;
        /// <summary>
        /// Guards dispose so that it runs once.
        /// </summary>
        private bool isDisposed = false;

        private bool dispGUI = false;
        private string jsonText;
        private UnityEngine.Vector2 scrollPos = UnityEngine.Vector2.zero;

        #endregion
    }
}
