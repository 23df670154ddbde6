/*
 * Runs the multiplayer search stage. OnEntry starts the map, search and entry-count animations and
 * a cancel button, and OnUpdate polls SpAPI every frame through updateMatching. That routine sends
 * this player's VS data once anyone is matched and asks the application server for game info when
 * every seat has sent VS data. When the reply is OK it sends the matching-finish message, and it
 * rolls back to a rematch if the count drops. Success, failure, timeout, user cancel, pause and
 * quit all set isSearchDone, and CreateNextSequence reads isQuitRequested and isCancel to choose
 * the cancel or finish sequence.
 */
using System.Net;
using System.Diagnostics;
using DraveBex;
using MJM;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Playdata;
using BribeVex;
using Sound;
using AE;
using AEU = DraveBex;

namespace Matching
{
    // 詳しくはMatchingSequenceManager.csを見てください。
    class SearchingSequence : SequenceBase<MatchingSequenceManager>
    {
        //--------------


        bool isSearchDone = false;
        /// <summary>
        /// Both this and isQuitRequested lead to MatchingCancelSequence, with cancelReason telling
        /// the causes apart.
        /// </summary>
        bool isCancel = false;
        /// <summary>
        /// Guards SendMatchingFinish so it goes out once per matching round; it is cleared on
        /// rematch.
        /// </summary>
        bool IsSendFinish = false;
        /// <summary>
        /// Never cleared in this class, so VS data is sent to the MS at most once per sequence,
        /// even across rematches.
        /// </summary>
        bool IsSendVSP = false;
        /// <summary>
        /// Makes sure the contest info is read and the match info saved only once after matching
        /// finishes; it is reset on rematch.
        /// </summary>
        bool isWriteMI = false;
        bool isQuitRequested = false;

        PlayCancelReason cancelReason = PlayCancelReason.Unknown;

        DraveBex.AEPlayer matchingAuthPlayer;
        DraveBex.AEPlayer kensakuAuthPlayer;
        DraveBex.AEPlayer entryNumAuthPlayer;

        int mach_players = 0;
        int vspl_players = 0;
        /// <summary>
        /// disp_players is what the entry counter shows, and it can lag mach_players by one (see
        /// updateMatching).
        /// </summary>
        int disp_players = 0;

        /// <summary>
        /// Started in OnEntry and set to null once matching succeeds or fails, which switches off
        /// the timeout check.
        /// </summary>
        Stopwatch sw = null;

        MatchingCancelButton cancelButton = null;

        enum GameInfoStat
        {
            NONE,
            WAIT,
            OK,
            NG,
        }
        /// <summary>
        /// Moves from NONE to WAIT when the game info request is sent, then to OK or NG in
        /// onReceive, and back to NONE on rematch.
        /// </summary>
        GameInfoStat gameInfoStat;

        public SearchingSequence(MatchingSequenceManager parent)
            : base(parent)
        {
        }

        public override SequenceBase<MatchingSequenceManager> CreateNextSequence()
        {
            // Quit and cancel lead to the same sequence; only cancelReason differs between them.
            if (isQuitRequested)
            {
                return new MatchingCancelSequence(cancelReason, parent);
            }
            else if (isCancel)
            {
                //キャンセル処理へ
                return new MatchingCancelSequence(cancelReason, parent);
            }
            else
            {
                //通常
                return new FinishMatchingSequence(parent);
            }
        }

        public override bool IsFinish()
        {
            return isSearchDone;
        }

        /// <summary>
        /// モード開始時の動作
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();
            if(!MJM.GameModeUtil.IsEvent())
            {
                ObjDisp.ObjDispUtil.reqFullScreenBlackPlane(new UnityEngine.Color(0f, 0f, 0f, 0.5f));
            }
            // 操作ボタン作成
            cancelButton = new MatchingCancelButton();
            // The listener sets both flags, so IsFinish returns true and CreateNextSequence takes
            // the cancel path with reason USER.
            cancelButton.OnPushAnimEnded.AddOnceEventListener(delegate (object sender) { isCancel = isSearchDone = true; cancelReason = PlayCancelReason.USER; });


            //AEの読み込みは終わってる前提
            matchingAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar("JAPAN_OPENING", DraveBex.FileSets.MATCHING.JAPANMAP.FileSet, MatchingAEManager.Instance.UserScreenManager);
            // OnUpdate treats this player reaching Paused under ClampForever as the end of the
            // intro, and then swaps in the looping map.
            matchingAuthPlayer.wrapMode = AEU.WrapMode.ClampForever;
            matchingAuthPlayer.priority = (int)MatchingAEManager.Priority.JapanOpening;
            matchingAuthPlayer.Play();

            kensakuAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar("KENSAKU", DraveBex.FileSets.MATCHING.JAPANMAP.FileSet, MatchingAEManager.Instance.UserScreenManager);
            kensakuAuthPlayer.wrapMode = AEU.WrapMode.Loop;
            kensakuAuthPlayer.priority = (int)MatchingAEManager.Priority.Kensaku;
            kensakuAuthPlayer.Play();

            entryNumAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar("ENTRY_COUNT", DraveBex.FileSets.MATCHING.JAPANMAP.FileSet, MatchingAEManager.Instance.UserScreenManager);
            entryNumAuthPlayer.wrapMode = AEU.WrapMode.Once;
            entryNumAuthPlayer.priority = (int)MatchingAEManager.Priority.EntryWaku;
            // Starts the counter at 1 of 4 and paused; updateMatching overwrites both digits every
            // frame.
            setNumberLayerStatus(entryNumAuthPlayer.composition, 1, 4);
            entryNumAuthPlayer.Pause();
            parent.Banner.Start(MatchingAEManager.Instance.UserScreenManager, (int)MatchingAEManager.Priority.Banner);

            SoundManager.requestSceneBGM_IntroLoop(SoundDefines.MATCHING_MAP_BGM, SoundManager.SourceCategory.BGM, 0, null, SoundDefines.MATCHING_MAP_BGM_LOOP_SIZE);
            //マッチング地図背景AE開始時に鳴らすSE
            SoundManager.requestSceneSE(SoundDefines.MATCHING_SE_MAP_STOP, SoundManager.SourceCategory.SE_2D);


            // Measures total search time for the timeout in updateMatching.
            sw = new Stopwatch();
            sw.Start();
            gameInfoStat = GameInfoStat.NONE;
            isWriteMI = false;
        }

        /// <summary>
        /// モード終了時の動作
        /// </summary>
        public override void OnExit()
        {
            // Only this sequence's own players are released here; the looping map stored on
            // parent.matchingAuthPlayer is left to the parent.
            base.OnExit();

            // 操作ボタンを削除する
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (matchingAuthPlayer != null)
            {
                matchingAuthPlayer.Stop();
                matchingAuthPlayer.Dispose();
                matchingAuthPlayer = null;
            }

            if (kensakuAuthPlayer != null)
            {
                kensakuAuthPlayer.Stop();
                kensakuAuthPlayer.Dispose();
                kensakuAuthPlayer = null;
            }
            
            if (entryNumAuthPlayer != null)
            {
                entryNumAuthPlayer.Stop();
                entryNumAuthPlayer.Dispose();
                entryNumAuthPlayer = null;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            updateMatching();
            // When the intro ends, its player is destroyed and replaced by the looping map on the
            // parent. The field is then cleared, so this check does not fire a second time.
            if (matchingAuthPlayer != null && matchingAuthPlayer.wrapMode == AEU.WrapMode.ClampForever && matchingAuthPlayer.playState == AEU.PlayState.Paused)
            {
                matchingAuthPlayer.Stop();
                DraveBex.AEItemCreator.DestroyAEPlayer(matchingAuthPlayer);
                matchingAuthPlayer = null;
                // The loop is stored on the parent rather than here, so it keeps playing after
                // OnExit disposes this sequence's players.
                parent.matchingAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar("JAPAN_LOOP", DraveBex.FileSets.MATCHING.JAPANMAP.FileSet, MatchingAEManager.Instance.UserScreenManager);
                parent.matchingAuthPlayer.wrapMode = AEU.WrapMode.Loop;
                parent.matchingAuthPlayer.priority = (int)MatchingAEManager.Priority.Main;
                parent.matchingAuthPlayer.Play();
            }
        }

        public override void OnApplicationPause(bool pause)
        {
            base.OnApplicationPause(pause);
            // Acts when the app is paused (pause is true), the opposite of the start sequence. It
            // ends the network session and finishes the search with reason SLEEP.
            if (pause && SpAPI.IsVsNetwork() && !SpAPI.IsMatchingFinish())
            {
                SpAPI.Finish(false);
                SpAPI.ClrVsPlayerData();
                SpAPI.SetVsNetwork(false);
                isCancel = isSearchDone = true;
                cancelReason = PlayCancelReason.SLEEP;
                SpAPI.reason_of_interruption = SpAPI.ROI.SUSPENDED;
            }
        }

        public override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            // Checks only that matching is unfinished, not that network play is active; the quit
            // flag sends CreateNextSequence down the cancel path with reason QUIT.
            if (!SpAPI.IsMatchingFinish())
            {
                SpAPI.Finish(false);
                SpAPI.ClrVsPlayerData();
                SpAPI.SetVsNetwork(false);
                isSearchDone = true;
                isQuitRequested = true;
                cancelReason = PlayCancelReason.QUIT;
            }
        }

        private void WriteMatchInfo()
        {
            // A false result from SaveMatchingInfo clears isCancel. A true result sets a cancel
            // with ERROR_FILE_IO and records a failed save. Either way the earlier value of
            // isCancel is overwritten.
            if (SpAPI.SaveMatchingInfo() == false)
            {
                isCancel = false;
            }
            else
            {
                isCancel = true;
                cancelReason = PlayCancelReason.ERROR_FILE_IO;
                SpAPI.reason_of_interruption = SpAPI.ROI.SAVE_FAILED;
            }
        }

        /// <summary>
        /// サーバーから受け取った結果
        /// </summary>
        private void onReceive(bool success, HttpStatusCode statusCode, SoudatuInfo? soudatuInfo, TreasureChanceInfo? tcInfo)
        {
            if (success)
            {
                gameInfoStat = GameInfoStat.OK;
                // The contest info is first reset to null, so a value from an earlier round does
                // not survive when the server sends none; the treasure chance info is copied as
                // given, null included.
                parent.soudatuInfo = default(SoudatuInfo?);
                if (soudatuInfo != null)
                {
                    parent.soudatuInfo = soudatuInfo.Value;
                }
				parent.treasureChanceInfo = tcInfo;
            }
            else
            {
                gameInfoStat = GameInfoStat.NG;
            }
            SpAPI.swrDebugPrint(string.Format("GameInfo {0} {1}", success, statusCode));
        }

        //--------------

        private void updateMatching()
        {
            if (SpAPI.IsVsNetwork())
            {
                bool isInterruption = false;
                mach_players = SpAPI.GetMatchingPlayers();  // うまくマッチング出来て招待状を発行している人数
                vspl_players = SpAPI.GetVsPlayers();  // 正しくVSパケットをMSに送信した人数
                // Example: with a four-player rule and all four matched but matching not yet
                // finished, the counter shows 3. It becomes 4 only once IsMatchingFinish is true.
                disp_players = mach_players;
                if (!SpAPI.IsMatchingFinish())
                {
                    if (disp_players == Game.Rule.GetPlayers())
                    {
                        disp_players -= 1;
                    }
                }
                else
                {
                    disp_players = Game.Rule.GetPlayers();
                }

                if (mach_players > 0)
                {// マッチングMJC-2166
                    // IsSendVSP stops the VS data from being resent on later frames.
                    if (!IsSendVSP)
                    {
                        SpAPI.VsPlayerData player_data;
                        Matching.MatchingAEManager.GetVsPlayerData(out player_data);
                        SpAPI.SendVsPlayerData(player_data, SpAPI.Destnation.ToMs);
                        IsSendVSP = true;
                    }
                }

                if (vspl_players == Game.Rule.GetPlayers())  // vsp送信済み
                {
                    // The request is built only while none is pending. If seat lookup fails, the
                    // state stays NONE but isInterruption is set, which ends the search further
                    // down.
                    if (gameInfoStat == GameInfoStat.NONE)
                    {
                        bool isFailed = false;
                        // Indexed by seat ID, which must be from 1 to 4, and slot 0 is never
                        // written. For example, a player whose seat maps to ID 3 goes into
                        // user_ids[3], while an ID of 0 or 5 marks the round failed.
                        int[] user_ids = new int[5];
                        for (int i = 0; i < Game.Rule.GetPlayers(); i++)
                        {// 各座席に座るプレーヤーのuserIDを取得する
                            SpAPI.VsPlayerData data;
                            if (SpAPI.GetVsPlayerData(i, out data))
                            {
                                int seat = SpAPI.GetSeat(i);
                                int seat_id = MJM.Network.NetworkUtil.SeatToID(seat);
                                if (seat_id > 0 && seat_id < user_ids.Length)
                                {
                                    user_ids[seat_id] = (int)data.user_id;
                                }
                                else
                                {
                                    isFailed = true;
                                }
                            }
                            else
                            {
                                isFailed = true;
                            }
                        }
                        if (!isFailed)
                        {
                            // The cancel button is removed once the request is sent, so the user
                            // cannot cancel while the reply is pending; a rematch creates the
                            // button again.
                            ApplicationServerAPI.RequestGameInfo(user_ids, onReceive);
                            gameInfoStat = GameInfoStat.WAIT;

                            // 操作ボタンを削除する
                            if (cancelButton != null)
                            {
                                cancelButton.Dispose();
                                cancelButton = null;
                            }
                        }
                        else
                        {
                            isInterruption = true;  // サーバーが不調な時の挙動
                        }
                    }

                    if (gameInfoStat == GameInfoStat.OK && !IsSendFinish)
                    {
                        SpAPI.SendMatchingFinish();
                        IsSendFinish = true;
                    }

                    if (gameInfoStat == GameInfoStat.NG)
                    {
                        isInterruption = true;  // サーバーが不調な時の挙動
                    }
                }
                else
                {
                    // Fewer than all players have sent VS data. If this round had already
                    // progressed, it is rolled back so matching starts again: VS data is cleared,
                    // the cancel button is restored and the per-round flags are reset.
                    if (IsSendFinish || gameInfoStat != GameInfoStat.NONE)
                    {
                        SpAPI.ClrVsPlayerData();

                        // 操作ボタン作成
                        if (cancelButton == null)
                        {
                            cancelButton = new MatchingCancelButton(); ;
                            cancelButton.OnPushAnimEnded.AddOnceEventListener(delegate (object sender) { isCancel = isSearchDone = true; cancelReason = PlayCancelReason.USER; });
                        }

                        IsSendFinish = false;
                        isWriteMI = false;
                        gameInfoStat = GameInfoStat.NONE;
                        SpAPI.swrDebugPrint("Rematching....");
                    }
                }

                // Runs once per round when matching finishes. It takes contest info from SpAPI
                // when there is any and saves the match info; a failed save sets the cancel flags.
                if (SpAPI.IsMatchingFinish() && isWriteMI == false)
                {
                    SoudatuInfo? soudatu_info = SpAPI.GetSoudatuInfo();
                    if (soudatu_info != null)
                    {
                        parent.soudatuInfo = soudatu_info.Value;
                    }
                    isWriteMI = true;
                    WriteMatchInfo();
                }

                // Success is tested before the failure checks, so an error reported in the same
                // frame as game start does not cancel.
                if (SpAPI.IsGameStart() && SpAPI.IsMatchingFinish())  // マッチング成功
                {
                    WriteMatchInfo();
                    sw = null;
                    isSearchDone = true;
                    setNumberLayerStatus(entryNumAuthPlayer.composition, disp_players, disp_players);
                    SpAPI.ClearRecoveryErrorCount();
                }
                else if (SpAPI.IsErrorHappened() || SpAPI.IsFinish() || (SpAPI.IsConnect() == false) || isInterruption)  // マッチング失敗
                {
                    // If matching had already finished, the error is not treated as a cancel: the
                    // search ends normally and the MS connection is re-established.
                    if (SpAPI.IsMatchingFinish())
                    {
                        sw = null;
                        isSearchDone = true;
                        SpAPI.ReconnectMS("matching");
                        SpAPI.swrDebugPrint("Error but matching complete.");
                    }
                    else
                    {
                        isCancel = isSearchDone = true;
                        // isInterruption means the seat lookup or the game info request failed;
                        // any other cause is reported as a matching timeout.
                        cancelReason = isInterruption ? PlayCancelReason.ERROR_SPHINGO : PlayCancelReason.MATCHING_TIMEOUT;
                        SpAPI.reason_of_interruption = SpAPI.ROI.SERVER_ERROR;
                        SpAPI.DelPushDisconnectErrButton(false);
                    }
                }
                else if (sw != null && sw.ElapsedMilliseconds > 600000)  // マッチング失敗(タイムアウト10分)
                {
                    // The timeout tears the session down the same way a pause does and records
                    // TIMEUP.
                    SpAPI.Finish(false);
                    SpAPI.ClrVsPlayerData();
                    SpAPI.SetVsNetwork(false);
                    sw = null;
                    isCancel = isSearchDone = true;
                    cancelReason = PlayCancelReason.MATCHING_TIMEOUT;
                    SpAPI.reason_of_interruption = SpAPI.ROI.TIMEUP;
                }
            }
            else  // マルチ以外(PVなど)
            {
                // Without network play there is nothing to search for, so the full player count is
                // shown and the stage ends on its first update.
                disp_players = Game.Rule.GetPlayers();
                isSearchDone = true;
            }
            // Refreshed every frame, with the rule's player count as the denominator.
            setNumberLayerStatus(entryNumAuthPlayer.composition, disp_players, Game.Rule.GetPlayers());
        }

        /// <summary>
        /// 人数表示用のAE表示状態を変更する
        /// </summary>
        static private void setNumberLayerStatus(IComposition comp, int numerator, int denominator)
        {
            // Each group holds child layers named 1 to 4. Only the child whose name equals the
            // value is enabled and the rest are hidden, so numerator 3 and denominator 4 show "3"
            // and "4". A value outside 1 to 4 hides every child in that group, and a missing child
            // is skipped.
            ILayer layerNumerator = comp.FindLayerByName("NUM_NUMERATOR");
            ILayer layerDenominator = comp.FindLayerByName("NUM_DENOMINATOR");
            for (int i = 1; i <= 4; i++)
            {
                ILayer tmp_layer = layerNumerator.FindLayerByName(i.ToString());
                if (tmp_layer != null)
                {
                    if (i == numerator)
                    {
                        tmp_layer.videoActive = true;
                        tmp_layer.audioActive = true;
                    }
                    else
                    {
                        tmp_layer.videoActive = false;
                        tmp_layer.audioActive = false;
                    }
                }
                tmp_layer = layerDenominator.FindLayerByName(i.ToString());
                if (tmp_layer != null)
                {
                    if (i == denominator)
                    {
                        tmp_layer.videoActive = true;
                        tmp_layer.audioActive = true;
                    }
                    else
                    {
                        tmp_layer.videoActive = false;
                        tmp_layer.audioActive = false;
                    }
                }
            }
        }
    }
}
