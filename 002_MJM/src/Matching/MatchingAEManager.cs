/*
 * Manages the AE file sets the matching screens need and one shared instance that holds the user
 * screen manager. Start loads two fixed sets plus others chosen by game mode and dan rank.
 * IsLoaded repeats the same checks, so callers can poll until every requested set is ready. Reset
 * unloads every set regardless of mode and drops the instance, so the next Instance access loads
 * again. The side mask is a single static AE player: CreateSideMask replaces it, DisposeSideMask
 * releases it, and Reset disposes it too.
 */
using DraveBex;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Matching
{
    partial class MatchingAEManager
    {
        /// <summary>
        /// アルファ値を使ったマスク用AE
        /// </summary>
        private static AEPlayer sideMask = null;

        /// <summary>
        /// AEUtilの各機能を表示優先順で定義した列挙体
        /// </summary>
        public enum Priority
        {
            /// <summary>
            /// Values run consecutively from 0 and are cast to int for AEPlayer.priority, so
            /// inserting or reordering a member shifts the priority of every later member and of
            /// every animation that uses it.
            /// </summary>
            BG = 0,
            JapanOpening,
            Main,
            Opening,
            ProAvatar,
            Unused1,
            Unused2,
            Kensaku,
            EntryWaku,
            Banner,
            Kaishi,
            Avatar,
            SoudatuInazuma,
            SoudatuTitle,
            Title,
            LeaguePlate,
            TournamentPlate,
            TreasureChancePlate,
            SideMask,
        }

        /// <summary>
        /// Set by Start and cleared by Reset. While it is non-null, Start skips all loading, so a
        /// second Start without a Reset does nothing.
        /// </summary>
        static MatchingAEManager theInstance = null;

        /// <summary>
        /// Filled once in Start from AEFunctions for the user screen; the AE players created in
        /// these files are attached to it.
        /// </summary>
        public AEAuthScreenManager UserScreenManager
        {
            get;
            private set;
        }

        /// <summary>
        /// 必要なAEデータを開始します。
        /// </summary>
        public static void Start()
        {
            if (null == theInstance)
            {
                theInstance = new MatchingAEManager();
                theInstance.UserScreenManager = AEFunctions.GetAEManager(AEScreens.User);
                FileSets.MATCHING.COMPLETE.Load(true);
                FileSets.MATCHING.WIDE_FADE.Load(true);
                // IsLoaded evaluates these same mode conditions in the same way, so a set added
                // here needs a matching check there.
                if (MJM.GameModeUtil.IsMultiPlay())
                {
                    FileSets.MATCHING.JAPANMAP.Load(true);
                }
                if (MJM.GameModeUtil.IsEvent())
                {
                    FileSets.EVENT.EVENT_MATCH.Load(true);
                    FileSets.GAME.TREASURE.Load(true);
                }
                if (MJM.GameModeUtil.IsSpecialMode())
                {
                    FileSets.SPECIALMODE.SPECIALMODE_MATCH.Load(true);
                }
                if (MJM.GameModeUtil.IsEventC())
                {
                    // In event C mode only one of the two sets is loaded: the double-up set when
                    // that game is active, otherwise the ordinary event C set.
                    if (MJM.DispUtil.IsDoubleUpGame())
                    {
                        FileSets.MATCHING.WUP_MATCH.Load(true);
                    }
                    else
                    {
                        FileSets.MATCHING.EVENTC_MATCH.Load(true);
                    }
                }
                if (isSoudatuDataLoad())
                {
                    FileSets.MATCHING.SOUDATSU.Load(true);

                }
                if (Tournament.Util.IsTournamentV2Game())
                {
                    FileSets.MATCHING.TOUR_STG.Load(true);
                }
            }
        }

        /// <summary>
        /// 必要なAEデータを破棄します。
        /// </summary>
        public static void Reset()
        {
            // The side mask lives in its own static field, so it is released even when no instance
            // exists.
            DisposeSideMask();
            if (null != theInstance)
            {
                // Every set is unloaded whether or not the current mode loaded it, so Reset does
                // not depend on the mode still being the one Start saw.
                FileSets.MATCHING.COMPLETE.Unload();
                FileSets.MATCHING.WIDE_FADE.Unload();
                FileSets.MATCHING.JAPANMAP.Unload();
                FileSets.EVENT.EVENT_MATCH.Unload();
                FileSets.GAME.TREASURE.Unload();
                FileSets.SPECIALMODE.SPECIALMODE_MATCH.Unload();
                FileSets.MATCHING.WUP_MATCH.Unload();
                FileSets.MATCHING.EVENTC_MATCH.Unload();
                FileSets.MATCHING.SOUDATSU.Unload();
                FileSets.MATCHING.TOUR_STG.Unload();
                theInstance = null;
            }
        }

        /// <summary>
        /// 必要なAEデータの読み込みが行われているか調べます。
        /// </summary>
        public static bool IsLoaded()
        {
            // Returns false at the first required set that is not yet loaded, and true only when
            // every set that Start's conditions select is ready.
            if (!FileSets.MATCHING.COMPLETE.IsLoaded)
            {
                return false;
            }
            if (!FileSets.MATCHING.WIDE_FADE.IsLoaded)
            {
                return false;
            }
            if (MJM.GameModeUtil.IsMultiPlay())
            {
                if (!FileSets.MATCHING.JAPANMAP.IsLoaded)
                {
                    return false;
                }
            }
            if (MJM.GameModeUtil.IsEvent())
            {
                if (!FileSets.EVENT.EVENT_MATCH.IsLoaded)
                {
                    return false;
                }
                if (!DraveBex.FileSets.GAME.TREASURE.IsLoaded)
                {
                    return false;
                }
            }
            if (MJM.GameModeUtil.IsSpecialMode() && !FileSets.SPECIALMODE.SPECIALMODE_MATCH.IsLoaded)
            {
                    return false;
            }
            if (MJM.GameModeUtil.IsEventC())
            {
                if (MJM.DispUtil.IsDoubleUpGame())
                {
                    if (!FileSets.MATCHING.WUP_MATCH.IsLoaded)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!FileSets.MATCHING.EVENTC_MATCH.IsLoaded)
                    {
                        return false;
                    }
                }
            }
            if (isSoudatuDataLoad())
            {
                if (!FileSets.MATCHING.SOUDATSU.IsLoaded)
                {
                    return false;

                }
            }
            if (Tournament.Util.IsTournamentV2Game())
            {
                if (!FileSets.MATCHING.TOUR_STG.IsLoaded)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reading Instance calls Start when needed, so any caller, including CreateSideMask, can
        /// begin loading as a side effect. The returned instance may exist before its sets have
        /// finished loading.
        /// </summary>
        public static MatchingAEManager Instance
        {
            get
            {
                if (null == theInstance)
                {
                    Start();
                }
                return theInstance;
            }
        }

        /// <summary>
        /// 争奪演出用のデータをロードするかを返す、
        /// 上位段位の場合のみロードする
        /// </summary>
        static private bool isSoudatuDataLoad()
        {
            // Single-play games and PV games never load the contest set.
            if (!MJM.GameModeUtil.IsMultiPlay())
            {
                return false;
            }

            //PV対戦のCPUの場合
            if (MJM.GameModeUtil.IsPV())
            {
                return false;
            }

            //なにかプロフィールが無いと意味が無い
            MJM.PlayerProfileData prof_data;
            // Without a player profile the rank cannot be checked, so the method falls through to
            // false.
            if (MJM.UserDataManager.GetData(MJM.UserDataType.PlayerProfile, out prof_data))
            {
                MJM.DaniData dan_data;
                // Example: in a multiplayer three-player game whose Dani3nin level maps to
                // DaniType.UPPER this returns true; the same player in a four-player game is
                // judged by Dani4nin instead.
                if (MJM.GameModeUtil.IsSanma())
                {
                    dan_data = prof_data.Dani3nin;
                }
                else
                {
                    dan_data = prof_data.Dani4nin;
                }
                if (MJM.DaniData.GetDaniType(dan_data.daniLevel) == MJM.DaniType.UPPER)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 暗転用AE作成
        /// </summary>
        static public void CreateSideMask()
        {
            // Disposing first keeps at most one mask alive when this is called repeatedly.
            DisposeSideMask();

            //表示。画像置き換えなし
            sideMask = AEItemCreator.CreateAEPlayar(FileSets.MATCHING.WIDE_FADE.CompList.MATCH_FADE, MatchingAEManager.Instance.UserScreenManager);

            // SideMask is the last Priority member, so it carries the highest priority value of
            // the listed items. The player loops but starts paused, so playback does not advance
            // until something resumes it.
            sideMask.priority = (int)MatchingAEManager.Priority.SideMask;
            sideMask.wrapMode = AEU.WrapMode.Loop;
            sideMask.Pause();
        }

        /// <summary>
        /// 暗転用AE破棄
        /// </summary>
        static public void DisposeSideMask()
        {
            if (sideMask != null)
            {
                sideMask.Dispose();
                sideMask = null;
            }
        }

    }
}
