/*
 * Collects the state a game commentary reads while a mahjong game is played, from the point of
 * view of seat 0 (the own seat). Event handlers such as onTsumo, onDahai, onNaki, addAgariSeat and
 * the ryukyoku handlers are fed by the game. They update four SeatInfo entries, the per-kyoku
 * lists of calls, wins, shanten snapshots and own draws, and streak counters. Query methods then
 * read that state back, along with the BaManager and BribeVex.SpAPI. setBaseParameters must run
 * before seat and player lookups return anything. resetOnInitKyoku clears the per-kyoku state at
 * each kyoku start, and resetOnAfterInitKyoku then records the all-last flags and the starting
 * kyoku and wind. Some values, such as StraightAgariNum, TotalAgariNum, StepOverMyAgariInfo and
 * IsFirstAgariKyoku, carry over from kyoku to kyoku.
 */
using NORLATEC;
using MJM;
using Prj;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Commentary
{
    /// <summary>
    /// ゲーム解説情報のパラメータ
    /// </summary>
    public class GameParameters : IDisposable
    {
        /// <summary>
        /// How the game was entered. In the constructor, Recovery (or a replay reported by SpAPI)
        /// marks the first kyoku as not being the first winning kyoku and turns the introduction
        /// off.
        /// </summary>
        public enum StartupMode
        {
            Default,
            Recovery, // 復帰戦
        }

        /// <summary>
        /// 鳴き情報
        /// </summary>
        public class NakiInfo
        {
            /// <summary>
            /// NakiSeat is the calling seat and NakareSeat is the seat whose tile was taken.
            /// NakareSeatJunme is that seat's turn count as passed in by the caller.
            /// </summary>
            public readonly uint NakiSeat;
            public readonly NORLATEC.NakiType NakiType;
            public readonly List<MJM.PaiNum> PaiList;
            public readonly uint NakareSeat;
            public readonly MJM.PaiNum NakarePai;
            public readonly int NakareSeatJunme;

            public NakiInfo(uint nakiSeat, NORLATEC.NakiType nakiType, List<MJM.PaiNum> nakiArray,
                uint nakareSeat, MJM.PaiNum nakarePai, int nakareSeatJunme)
            {
                NakiSeat = nakiSeat;
                NakiType = nakiType;
                // The caller's list is stored by reference, so later changes to that list also
                // show through PaiList.
                PaiList = nakiArray;
                NakareSeat = nakareSeat;
                NakarePai = nakarePai;
                NakareSeatJunme = nakareSeatJunme;
            }

            /// <summary>
            /// True only for the three kan kinds (MINKAN, KAKAN, ANKAN); chi, pon and every other
            /// type return false.
            /// </summary>
            public bool IsKan()
            {
                switch (NakiType)
                {
                    case NakiType.MINKAN:
                    case NakiType.KAKAN:
                    case NakiType.ANKAN:
                        return true;
                    default:
                        break;
                }

                return false;
            }

            /// <summary>
            /// True for calls made on another seat's discard (chi, pon, minkan). ANKAN and KAKAN
            /// return false. onNaki uses this to detect back-to-back calls.
            /// </summary>
            public bool IsReactionNaki()
            {
                switch (NakiType)
                {
                    case NakiType.CHI:
                    case NakiType.PON:
                    case NakiType.MINKAN:
                        return true;
                    default:
                        break;
                }

                return false;
            }
        }

        /// <summary>
        /// 何巡目にあがられたのかの情報
        /// </summary>
        public class AgariInfo
        {
            public readonly uint Seat;
            public readonly NORLATEC.UanAgariInfo UanAgariInfo;
            public readonly bool IsRon;
            public readonly int Junme;
            public readonly int ReachedJunme;

            /// <summary>
            /// addAgariSeat passes in_junme as the turn recorded at the seat's last discard and
            /// in_reached_junme as its riichi turn (0 if it has not declared riichi).
            /// </summary>
            public AgariInfo(uint in_seat, NORLATEC.UanAgariInfo in_uan_agari_info,
                bool in_is_ron, int in_junme, int in_reached_junme)
            {
                Seat = in_seat;
                UanAgariInfo = in_uan_agari_info;
                IsRon = in_is_ron;
                // A ron happens on someone else's discard, so the last recorded turn stands. A
                // tsumo win comes on a new draw after that discard, so it counts one turn further.
                // For example, a last recorded turn of 5 gives Junme 5 for ron and 6 for tsumo.
                if (in_is_ron)
                {
                    Junme = in_junme;
                }
                else
                {
                    Junme = in_junme + 1;
                }
                ReachedJunme = in_reached_junme;
            }
        }

        /// <summary>
        /// 裏あり情報
        /// </summary>
        public class UraAriRank
        {
            /// <summary>
            /// Both ranks stay -1 until GetUraAriRank can compute them from the current gyakuten
            /// info, so -1 means "not available".
            /// </summary>
            public int ura0_rank;   // 裏なしの場合のrank
            public int ura2_rank;   // 裏２の場合のrank

            public UraAriRank()
            {
                ura0_rank = -1;
                ura2_rank = -1;
            }
        }

        /// <summary>
        /// Own-win snapshot that outlives the kyoku reset. resetOnInitKyoku reads IsMyAgari from it
        /// to decide whether StraightAgariNum continues. It is replaced by addAgariSeat for seat 0,
        /// and by the ryukyoku handlers and ClearOldAgariInfo.
        /// </summary>
        public class MyAgariInfo
        {
            public bool IsMyAgari;
            public readonly NORLATEC.MahjongDefine.Kaze BaKaze;
            public readonly int BaKyoku;
            public readonly int BaHonba;
            public GameParameters.AgariInfo Info;
            public GameParameters.UraAriRank ua_rank;

            public MyAgariInfo(bool isMyAgari, MahjongDefine.Kaze baKaze, int baKyoku, int baHonba,
                AgariInfo info, UraAriRank rank)
            {
                IsMyAgari = isMyAgari;
                BaKaze = baKaze;
                BaKyoku = baKyoku;
                BaHonba = baHonba;
                Info = info;
                ua_rank = rank;
            }

            /// <summary>
            /// The default instance means "no own win": IsMyAgari false, Ton, kyoku 0, honba 0,
            /// with a null Info and a null ua_rank.
            /// </summary>
            public MyAgariInfo() : this(false, NORLATEC.MahjongDefine.Kaze.Ton, 0, 0, null, null)
            {
                //empty
            }
        }

        /// <summary>
        /// シャンテン数の情報
        /// </summary>
        public class ShantenNumInfo
        {
            public int m_shanten;               //一般手のシャンテン数
            public int m_mentsu_shanten;        //面子手のシャンテン数
            public int m_toitsu_shanten;        //七対手のシャンテン数
            public int m_kokushi_shanten;       //国士無双手のシャンテン数

            /// <summary>
            /// NONE marks the snapshot taken at the deal by addMyHaipaiShantenNumInfo; other values
            /// are the action passed to addMyShantenNumInfo.
            /// </summary>
            public DispManager.DispAction m_action; //牌姿への影響アクション

            /// <summary>
            /// Filled from ShantenWork.GetTankiMachiPn at the moment the snapshot is taken.
            /// </summary>
            public MJM.PaiNum m_tanki_machi_pn; //単騎待ちの場合の待ち牌

            public ShantenNumInfo()
            {
            }
        }

        /// <summary>
        /// シートごとの情報
        /// </summary>
        public class SeatInfo : IDisposable
        {
            /// <summary>
            /// Set by setBaseParameters and cleared by Dispose. When it is null, has playerID -1 or
            /// is kuuseki, the seat counts as empty.
            /// </summary>
            public Game.Player.PlayerBase m_ref_player_base;
            /// <summary>
            /// Recomputed on every UpdateSeatInfoScoreRank call; it starts as false, so a seat
            /// reads as occupied until the first update.
            /// </summary>
            public bool IsEmptySeat;
            /// <summary>
            /// Equals the array index, as assigned by setBaseParameters. getSeatInfo searches on
            /// this field.
            /// </summary>
            public int Seat;
            public NORLATEC.MahjongDefine.Kaze Kaze;
            /// <summary>
            /// 0-based rank, where 0 is the top. OldRank holds the rank before the last
            /// UpdateSeatInfoScoreRank call, or -1 after a kyoku reset.
            /// </summary>
            public int Rank;
            public int OldRank;
            public int Score;
            /// <summary>
            /// Set once at kaikyoku to 4 minus the numeric kaze value. It is added to Score when
            /// ranking, so equal scores are ordered by starting wind: kaze values 0 and 1 give
            /// points 4 and 3, which turn 25000 and 25000 into 25004 and 25003.
            /// </summary>
            public int KazePoint;
            /// <summary>
            /// Distance from the highest raw score found in the last update; 0 for the leader.
            /// </summary>
            public int TopScoreDiff;
            /// <summary>
            /// 0 means no riichi this kyoku. Any positive value counts as a riichi in
            /// getNumOfOplReach and getSeatReachedJunme.
            /// </summary>
            public int ReachedJunme;            // 立直した巡目 1~
            /// <summary>
            /// Set by a riichi discard in onDahai and cleared by that seat's next onTsumo or by any
            /// onNaki. Before onNaki clears it, IsIppatsuValidOld keeps the value it had.
            /// </summary>
            public bool IsIppatsuValid;
            public bool IsIppatsuValidOld;
            /// <summary>
            /// Set by onNaki when a reaction call follows a discard that was itself made right
            /// after a call. Cleared whenever CurrentSeat is next assigned to this seat.
            /// </summary>
            public bool IsAerialReady;          // echo命令 #とりあえずステート

            public SeatInfo()
            {

            }

            /// <summary>
            /// 局開始処理時に初期化処理
            /// </summary>
            public void ClearOnInitKyoku()
            {
                // Only the per-kyoku fields are reset. Rank, Score, Kaze and KazePoint carry over,
                // and OldRank -1 marks that no rank change has been recorded yet this kyoku.
                OldRank = -1;
                ReachedJunme = 0;
                IsIppatsuValid = false;
                IsIppatsuValidOld = false;
                IsAerialReady = false;
            }

            /// <summary>
            /// Drops only the player reference; the other fields keep their values.
            /// </summary>
            public void Dispose()
            {
                m_ref_player_base = null;
            }
        }

        /// <summary>
        /// Snapshot of a ScoreDisplayParam taken at kyoku end, with each entry's playerID converted
        /// to a seat number through SpAPI.GetSeat.
        /// </summary>
        public class KyokuEndScoreInfo
        {
            public class PlayerParam
            {
                public readonly int Seat;
                public readonly int BeforeScore;
                public readonly int AfterScore;
                public readonly int BeforeRank;
                public readonly int AfterRank;

                public PlayerParam(int seat, int beforeScore, int afterScore, int beforeRank, int afterRank)
                {
                    Seat = seat;
                    BeforeScore = beforeScore;
                    AfterScore = afterScore;
                    BeforeRank = beforeRank;
                    AfterRank = afterRank;
                }
            }

            public readonly bool IsKazeMove;
            public readonly bool IsRyukyoku;
            /// <summary>
            /// One entry per element of in_param.playerParams, in the same order. The lookups below
            /// return the first entry that matches.
            /// </summary>
            public readonly List<PlayerParam> PlayerParamList = new List<PlayerParam>();

            public KyokuEndScoreInfo(Game.ScoreDisplayParam in_param)
            {
                IsKazeMove = in_param.isKazMove;
                IsRyukyoku = in_param.isRyukyoku;

                foreach (var pdata in in_param.playerParams)
                {
                    PlayerParamList.Add(new PlayerParam(BribeVex.SpAPI.GetSeat(pdata.playerID)
                        , pdata.beforeScore, pdata.afterScore, pdata.beforeRank, pdata.afterRank));
                }
            }
        }

        /// <summary>
        /// リーチ宣言時にYakuList全体時に解説を完了させるのフラグ情報
        /// </summary>
        public enum OplReachVoicePlayedMode
        {
            /// <summary>
            /// Modes of opponent-riichi commentary that OplReachVoicePlay throttles. MAX is not a
            /// mode: it sizes the per-mode array.
            /// </summary>
            ALL_ANPAI = 0,
            ONE_PLAYER_ANPAI,
            AWASEUCHI,
            GENBUTU,
            SUJI,
            ONE_CHANCE,

            MAX,
        };

        /// <summary>
        /// Per-kyoku throttle for the riichi commentary modes. It keeps, for each mode, the turn it
        /// last passed, and for each tile index how often a tile has passed. resetOnInitKyoku
        /// recreates it and each riichi discard clears it.
        /// </summary>
        public class OplReachVoicePlay
        {
            private int[] junme = null;
            private int[] pn = null;

            public OplReachVoicePlay()
            {
                junme = new int[(int)OplReachVoicePlayedMode.MAX];
                // One counter per PaiNum index, for 37 indexes. It is indexed directly with
                // (int)pn once Utility.CHK_PN has accepted the tile.
                pn = new int[37];
                clear();
            }

            public void clear()
            {
                for (int i = 0; i < (int)OplReachVoicePlayedMode.MAX; ++i)
                {
                    junme[i] = 0;
                }
                for (int i = 0; i < 37; ++i)
                {
                    pn[i] = 0;
                }
            }

            /// <summary>
            /// Passes only when the mode has not passed before, or when its last passing turn plus
            /// 3 is below the current turn. It must also pass the tile checks: the tile must be
            /// valid and must not have passed before. A mode that passed at turn 5 is refused at
            /// turns 6 to 8 and can pass again at 9.
            /// </summary>
            public bool is_check(OplReachVoicePlayedMode mode, PaiNum pn, int junme)
            {
                switch (mode)
                {
                    case OplReachVoicePlayedMode.ALL_ANPAI:
                    case OplReachVoicePlayedMode.ONE_PLAYER_ANPAI:
                    case OplReachVoicePlayedMode.AWASEUCHI:
                    case OplReachVoicePlayedMode.GENBUTU:
                    case OplReachVoicePlayedMode.SUJI:
                    case OplReachVoicePlayedMode.ONE_CHANCE:
                        // A stored turn of 0 counts as "never played", so a call made at turn 0
                        // leaves the mode still open.
                        if ((this.junme[(int)mode] == 0) ||
                            (this.junme[(int)mode] + 3 < junme))
                        {
                            // The mode's turn is recorded before the tile checks. A call refused
                            // by the tile checks below still holds that mode back for the next
                            // three turns.
                            this.junme[(int)mode] = junme;
                        }
                        else
                        {
                            return false;
                        }
                        //牌による判定
                        if (!Utility.CHK_PN(pn))
                        {
                            return false;
                        }
                        // Each tile index can pass only once between clears, in any mode, because
                        // this counter is shared by all modes.
                        if (this.pn[(int)pn] > 0)
                        {
                            return false;
                        }
                        this.pn[(int)pn]++;

                        return true;
                }
                // Reached only by values outside the six listed modes, such as MAX.
                return false;
            }
        }

        /// <summary>
        /// Record of one discard. IsAfterNaki copies GameParameters.IsAfterNaki at discard time, so
        /// it is true when the discarding seat had just called.
        /// </summary>
        public class DahaiInfo
        {
            public readonly uint Seat;
            public readonly MJM.PaiData Dahai;
            public readonly bool IsTsumogiri;
            public readonly bool IsKaragiri;
            public readonly bool IsAfterNaki;

            public DahaiInfo(uint seat, MJM.PaiData dahai, bool isTsumogiri, bool isKaragiri, bool isAfterNaki)
            {
                Seat = seat;
                Dahai = dahai;
                IsAfterNaki = isAfterNaki;
                IsTsumogiri = isTsumogiri;
                IsKaragiri = isKaragiri;
            }
        }

        /// <summary>
        /// 鳴きボタン情報
        /// </summary>
        public class NakiMenuInfo
        {
            public readonly bool IsPonButtonActive;
            public readonly bool IsChiButtonActive;
            public readonly bool IsMinkanButtonActive;
            public readonly bool IsAnkanButtonActive;
            public readonly bool IsReaction;
            public readonly bool IsNaki;

            /// <summary>
            /// IsReaction covers the buttons for calls on a discard (pon, chi, minkan). IsNaki also
            /// includes ankan, so IsNaki is true whenever IsReaction is.
            /// </summary>
            public NakiMenuInfo(bool isPonButtonActive, bool isChiButtonActive, bool isMinkanButtonActive, bool isAnkanButtonActive)
            {
                IsPonButtonActive = isPonButtonActive;
                IsChiButtonActive = isChiButtonActive;
                IsMinkanButtonActive = isMinkanButtonActive;
                IsAnkanButtonActive = isAnkanButtonActive;
                IsReaction = IsPonButtonActive || IsChiButtonActive || IsMinkanButtonActive;
                IsNaki = IsPonButtonActive || IsChiButtonActive || IsMinkanButtonActive || IsAnkanButtonActive;
            }
        }

        /// <summary>
        /// These fields are refreshed only by addMyShantenNumInfo with a DAHAI action. Each *_old
        /// field takes the previous current value just before the current one is overwritten.
        /// </summary>
        public NORLATEC.ShantenWork.KorituJihaiInfo m_koritu_jihai_info; // 孤立字牌情報
        public NORLATEC.ShantenWork.UkeireInfo m_ukeire_info_old;        // 受け入れ情報（前回）
        public NORLATEC.ShantenWork.UkeireInfo m_ukeire_info;            // 受け入れ情報（今回）
        public NORLATEC.ShantenWork.TenpaiInfo m_tenpai_info_old;        // テンパイ情報（前回）
        public NORLATEC.ShantenWork.TenpaiInfo m_tenpai_info;            // テンパイ情報（今回）
        public Game.BaManager m_ref_ba_manager;

        /// <summary>
        /// Always four entries, indexed by seat and created in the constructor. Dispose sets them
        /// to null.
        /// </summary>
        private SeatInfo[] m_seat_info = null;
        /// <summary>
        /// Null until SetKyokuEndScoreInfo is called, and reset to null on each kyoku start. The
        /// kyoku-end lookups return null while it is unset.
        /// </summary>
        private KyokuEndScoreInfo m_kyoku_end_score_info = null;

        /// <summary>
        /// Shifted in resetOnAfterInitKyoku so that IsFirstKyokuOfAllLast can compare this kyoku
        /// with the previous one.
        /// </summary>
        private bool m_is_all_last;
        private bool m_is_all_last_old;

        private uint m_current_seat;
        /// <summary>
        /// Counts riichi discards by every seat, own included, during the current kyoku.
        /// </summary>
        private uint m_nb_reached;
        private bool m_is_after_naki;
        private bool m_is_after_dahai;
        private bool m_is_after_reach;

        /// <summary>
        /// Streak counters for own discards. Each one grows on a matching discard and drops to 0 on
        /// any other own discard; all are zeroed at kyoku start.
        /// </summary>
        private uint m_tsumogiri_count;
        private uint m_karagiri_count;
        private uint m_not_tsumogiri_karagiri_count; //wobble用
        private uint m_anpaigiri_count;

        /// <summary>
        /// Each seat's turn count taken at its last discard. addAgariSeat reads it to fix the
        /// winning turn.
        /// </summary>
        private int[] m_last_seat_junme = new int[4];

        /// <summary>
        /// Kyoku and wind at kyoku start, so that GetGameFinishFlagForAgariRyukyoku can ask whether
        /// that kyoku was the all-last one.
        /// </summary>
        private int m_start_kyoku;
        private NORLATEC.MahjongDefine.Kaze m_start_kaze;

        /// <summary>
        /// -1 while the own hand is not tenpai. Otherwise it holds the turn tenpai was reached: 0
        /// when tenpai at the deal, 1 when tenpai without an earlier per-turn snapshot.
        /// </summary>
        private int m_my_last_junme_shanten;
        /// <summary>
        /// Counts every win entry added in this game. It is not reset per kyoku, and a multiple ron
        /// adds one per winner.
        /// </summary>
        private uint m_total_agari_num;

        private MJM.PaiData m_current_tsumohai;

        /// <summary>
        /// True when the own hand could chi, pon or minkan the last discard of another seat. It is
        /// cleared by the next own discard.
        /// </summary>
        private bool m_is_naki_just_before_dahai;

        private List<NakiInfo> m_naki_list = null;
        private List<AgariInfo> m_agari_list = null;
        /// <summary>
        /// m_shanten_history takes every snapshot: deal, draws, calls and discards.
        /// m_junme_shanten_history takes only the deal and the discards, and
        /// m_junme_shanten_move_history holds the differences between consecutive entries of that
        /// second list.
        /// </summary>
        private List<ShantenNumInfo> m_shanten_history = null;
        private List<ShantenNumInfo> m_junme_shanten_history = null;
        private List<int> m_junme_shanten_move_history = null;
        private List<MJM.PaiData> m_tsumohai_history = null;

        public OplReachVoicePlay m_opl_reach_voice_play = null;

        public Game.GyakutenInfo m_current_gyakuten_info = null;

        /// <summary>
        /// Allocates four empty seats and the per-kyoku lists. setBaseParameters must still be
        /// called before any seat has a player.
        /// </summary>
        public GameParameters(StartupMode startupMode)
        {
            m_seat_info = new SeatInfo[4];
            for (int i = 0; i < 4; ++i)
            {
                m_seat_info[i] = new SeatInfo();
            }
            m_naki_list = new List<NakiInfo>();
            m_agari_list = new List<AgariInfo>();
            m_shanten_history = new List<ShantenNumInfo>();
            m_junme_shanten_history = new List<ShantenNumInfo>();
            m_junme_shanten_move_history = new List<int>();
            m_tsumohai_history = new List<MJM.PaiData>();
            StepOverMyAgariInfo = new GameParameters.MyAgariInfo();
            m_total_agari_num = 0;
            m_is_naki_just_before_dahai = false;
            IsMyNagashiMangan = false;
            // When resuming or replaying, the first kyoku seen is not the game's start, so the
            // first-win flag is cleared and the introduction is skipped.
            if (startupMode == StartupMode.Recovery || BribeVex.SpAPI.IsReplayGSE())
            {
                IsFirstAgariKyoku = false;
                IsIntoroductionOff = true;
            }
            else
            {
                IsFirstAgariKyoku = true;
                IsIntoroductionOff = false;
            }
            ClearCurrentGyakutenInfo();
        }

        /// <summary>
        /// 座席情報を初期化する。
        /// </summary>
        public void ClearSeatInfoOnInitKyoku()
        {
            foreach (var seatInfo in m_seat_info)
            {
                seatInfo.ClearOnInitKyoku();
            }
        }

        /// <summary>
        /// 座席情報の順位を更新する
        /// </summary>
        public void UpdateSeatInfoScoreRank()
        {
            // Reads each occupied seat's score from the BaManager's PlayerDatas, which are indexed
            // by playerID. It ranks the seats by score plus KazePoint, highest first, and then
            // sets TopScoreDiff. It does nothing until setBaseParameters has supplied a BaManager.
            if (m_ref_ba_manager == null)
            {
                return;
            }

            var players = m_ref_ba_manager.PlayerDatas;
            List<Prj.Tuple<int, int>> rank_list = new List<Prj.Tuple<int, int>>();
            // Starts at 0, so when every score is 0 or below, the leader gets TopScoreDiff 0 and
            // the others get the distance from 0.
            int max_score = 0;

            foreach (var seatInfo in m_seat_info)
            {
                // Every seat is marked empty first and cleared only after passing the three checks
                // below, so seats that left since the last update drop out of the ranking.
                seatInfo.IsEmptySeat = true;
                var player = seatInfo.m_ref_player_base;
                if (player == null)
                {
                    continue;
                }
                if (player.playerID == -1)
                {
                    continue;
                }
                if (player.kuuseki)
                {
                    continue;
                }
                seatInfo.IsEmptySeat = false;
                seatInfo.Score = players[player.playerID].Score;
                if (seatInfo.Score > max_score)
                {
                    max_score = seatInfo.Score;
                }
                // The ranking key includes KazePoint, so equal raw scores still sort in a fixed
                // order. For example, 25000+4 ranks above 25000+3.
                rank_list.Add(TupleUtil.Make(player.seat, seatInfo.Score + seatInfo.KazePoint));
            }

            // Descending sort on the adjusted score: the first element gets rank 0.
            rank_list.Sort((a, b) => (b.Item2.CompareTo(a.Item2)));

            int rank = 0;
            foreach (var tmp in rank_list)
            {
                // At kaikyoku there is no earlier rank, so OldRank is set equal to the new rank
                // and no rank change is reported. Later calls keep the previous Rank in OldRank.
                if (m_ref_ba_manager.IsKaikyoku())
                {
                    m_seat_info[tmp.Item1].OldRank = rank;
                    m_seat_info[tmp.Item1].Rank = rank;
                }
                else
                {
                    m_seat_info[tmp.Item1].OldRank = m_seat_info[tmp.Item1].Rank;
                    m_seat_info[tmp.Item1].Rank = rank;
                }
                ++rank;
            }

            // Runs after the ranking loop because max_score is only final once every occupied seat
            // has been read.
            foreach (var seatInfo in m_seat_info)
            {
                if (seatInfo.IsEmptySeat)
                {
                    continue;
                }
                seatInfo.TopScoreDiff = max_score - seatInfo.Score;
            }
        }

        /// <summary>
        /// ランクから座席情報を取得する
        /// </summary>
        /// <param name="rank"></param>
        /// <returns></returns>
        public SeatInfo GetSeatInfoByRank(int rank)
        {
            // Returns the first occupied seat whose Rank matches, or null when none does. Empty
            // seats are skipped, because their Rank may be left over from an earlier update.
            foreach (var seatInfo in m_seat_info)
            {
                if (seatInfo.IsEmptySeat)
                {
                    continue;
                }
                if (seatInfo.Rank == rank)
                {
                    return seatInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// 席番から座席情報を取得する
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="out_info"></param>
        /// <returns></returns>
        public bool TryGetSeatInfo(uint seat, out SeatInfo out_info)
        {
            // out_info is assigned even when the method returns false, so callers must check the
            // return value rather than out_info.
            out_info = getSeatInfo(seat);
            return !out_info.IsEmptySeat;
        }

        /// <summary>
        /// Linear search on the Seat field rather than on the array index. It returns null when no
        /// entry has that seat.
        /// </summary>
        private SeatInfo getSeatInfo(uint seat)
        {
            foreach (var seatInfo in m_seat_info)
            {
                if (seatInfo.Seat == seat)
                {
                    return seatInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the raw Score of the seat with the given rank, without KazePoint.
        /// </summary>
        public int GetScore(int rank)
        {
            return GetSeatInfoByRank(rank).Score;
        }

        /// <summary>
        /// 自摸和がったプレイヤーの八向情報を返却する
        /// </summary>
        /// <param name="kaze"></param>
        /// <param name="out_result"></param>
        /// <returns></returns>
        public bool GetKyokuEndAgariYakuResultByKaze(NORLATEC.MahjongDefine.Kaze kaze,
            out Game.YakuDisplayParam.YakuAgariResult out_result)
        {
            // Looks up the win in SpAPI's current yaku display data by the winner's wind. It
            // succeeds only when exactly one result has that wind, and fails with out_result null
            // when there is no display data or no match.
            out_result = null;
            var yakuDispParam = BribeVex.SpAPI.GetYakuDisplayParam();
            if (yakuDispParam == null)
            {
                return false;
            }
            var findResults = yakuDispParam.AgariResult.FindAll(x => x.myKaze == kaze);

            if (findResults.Count != 1)
            {
                return false;
            }

            out_result = findResults[0];

            return true;
        }

        /// <summary>
        /// 自摸和がったプレイヤーの八向情報を返却する
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="out_result"></param>
        /// <returns></returns>
        public bool GetKyokuEndYakuAgariResultBySeat(uint seat, out Game.YakuDisplayParam.YakuAgariResult out_result)
        {
            // Turns the seat into its wind through SeatInfo and then uses the wind lookup above.
            // Empty seats fail at once.
            out_result = null;

            SeatInfo seatInfo;
            if (!TryGetSeatInfo(seat, out seatInfo))
            {
                return false;
            }

            return GetKyokuEndAgariYakuResultByKaze(seatInfo.Kaze, out out_result);
        }

        /// <summary>
        /// 局終了時のpoint情報をクリアする
        /// </summary>
        public void ClearKyokuEndScoreInfo()
        {
            m_kyoku_end_score_info = null;
        }

        /// <summary>
        /// 局終了時のpoint情報を設定
        /// </summary>
        /// <param name="in_param"></param>
        public void SetKyokuEndScoreInfo(Game.ScoreDisplayParam in_param)
        {
            // Replaces any earlier snapshot; resetOnInitKyoku clears it again at the next kyoku
            // start.
            m_kyoku_end_score_info = new KyokuEndScoreInfo(in_param);
        }

        /// <summary>
        /// 局終了時(局開始用に変換後の順位)
        /// </summary>
        /// <param name="rank"></param>
        /// <returns></returns>
        public KyokuEndScoreInfo.PlayerParam GetKyokuEndPlayerParamByAfterRank(int rank)
        {
            // Searches the post-kyoku rank (AfterRank) and returns the first match, or null when
            // no snapshot is set.
            if (m_kyoku_end_score_info == null)
            {
                return null;
            }

            foreach (var param in m_kyoku_end_score_info.PlayerParamList)
            {
                if (param.AfterRank == rank)
                {
                    return param;
                }
            }

            return null;
        }

        /// <summary>
        /// 座席から局終了情報を取得
        /// </summary>
        /// <param name="seat"></param>
        /// <returns></returns>
        public KyokuEndScoreInfo.PlayerParam GetKyokuEndPlayerParamBySeat(int seat)
        {
            // Matches on the seat converted in KyokuEndScoreInfo, not on playerID.
            if (m_kyoku_end_score_info == null)
            {
                return null;
            }

            foreach (var param in m_kyoku_end_score_info.PlayerParamList)
            {
                if (param.Seat == seat)
                {
                    return param;
                }
            }

            return null;
        }

        /// <summary>
        /// 逆転情報を更新する
        /// </summary>
        public void UpdateCurrentGyakutenInfo()
        {
            // Asks seat 0's bakyou for the reversal data of its own playerID. If the player or
            // bakyou is missing, the previous value stays in place. This runs at kyoku start and
            // again after each riichi discard.
            var player = DispManager.getRefPlayerBySeat(0);
            if ((player != null) &&
                (player.bakyou != null))
            {
                m_current_gyakuten_info = player.bakyou.GetGyakutenInfo(player.playerID);
            }
        }

        /// <summary>
        /// 逆転情報をクリアする
        /// </summary>
        public void ClearCurrentGyakutenInfo()
        {
            m_current_gyakuten_info = null;
        }

        public uint CurrentSeat
        {
            // Assigning a seat clears that seat's IsAerialReady. A seat number of 4 or more throws
            // IndexOutOfRangeException.
            set
            {
                // The value is stored before the index is used, so the clear below applies to the
                // new current seat.
                m_current_seat = value;
                m_seat_info[m_current_seat].IsAerialReady = false;
            }
            get
            {
                return m_current_seat;
            }
        }

        public bool IsAfterNaki
        {
            set
            {
                m_is_after_naki = value;
            }
            get
            {
                return m_is_after_naki;
            }
        }

        public bool IsAfterDahai
        {
            set
            {
                m_is_after_dahai = value;
            }
            get
            {
                return m_is_after_dahai;
            }
        }

        public bool IsJustAfterReach
        {
            set
            {
                m_is_after_reach = value;
            }
            get
            {
                return m_is_after_reach;
            }
        }

        /// <summary>
        /// The own tsumogiri streak from onDahai: the number of consecutive own discards that were
        /// tsumogiri.
        /// </summary>
        public uint MyTsumogiriCount
        {
            get { return m_tsumogiri_count; }
        }

        /// <summary>
        /// The own streak of discards that were not tsumogiri but had the same tile number as the
        /// current draw.
        /// </summary>
        public uint MyKaragiriCount
        {
            get { return m_karagiri_count; }
        }

        /// <summary>
        /// The own streak of discards that were neither tsumogiri nor karagiri.
        /// </summary>
        public uint MyNotTsumogiriKaragiriCount
        {
            get { return m_not_tsumogiri_karagiri_count; }
        }

        /// <summary>
        /// The own streak of discards made while the count of opponents in riichi equalled the size
        /// of the bakyou's sute_anpai_list.
        /// </summary>
        public uint MyAnpaigiriCount
        {
            get { return m_anpaigiri_count; }
        }

        /// <summary>
        /// Zeroes every seat's last-discard turn; it runs at each kyoku start.
        /// </summary>
        private void clearSeatJunme()
        {
            for (uint i = 0; i < m_last_seat_junme.Length; i++)
            {
                m_last_seat_junme[i] = 0;
            }
        }

        /// <summary>
        /// in_seat is not range-checked: a seat outside 0 to 3 throws IndexOutOfRangeException.
        /// </summary>
        private void setSeatJunme(uint in_seat, int in_junme)
        {
            m_last_seat_junme[in_seat] = in_junme;
        }

        private int getSeatJunme(uint in_seat)
        {
            return m_last_seat_junme[in_seat];
        }

        /// <summary>
        /// Returns 0 both for an empty seat and for a seat without riichi, since ReachedJunme is 0
        /// in both cases.
        /// </summary>
        public int getSeatReachedJunme(uint in_seat)
        {
            SeatInfo info;
            if (!TryGetSeatInfo(in_seat, out info))
            {
                return 0;
            }
            return info.ReachedJunme;
        }

        public int MyLastJunmeShanten
        {
            get { return m_my_last_junme_shanten; }
        }

        public uint TotalAgariNum
        {
            get { return m_total_agari_num; }
        }

        public MJM.PaiData MyCurrentTsumohai
        {
            get { return m_current_tsumohai; }
        }

        public bool IsNakiJustBeforeDahai
        {
            get { return m_is_naki_just_before_dahai; }
        }

        /// <summary>
        /// The draw level passed to onTsumo for the last own draw; reset to NORMAL at kyoku start.
        /// </summary>
        public ObjDisp.TSUMO_LEVEL MyLastTsumoLevel { get; private set; }

        public List<NakiInfo> NakiInfoList
        {
            get { return m_naki_list; }
        }

        public List<AgariInfo> AgariInfoList
        {
            get { return m_agari_list; }
        }

        /// <summary>
        /// Uses the own turn count from getMyJunme. It returns false when no throttle exists, which
        /// is only before the first resetOnInitKyoku.
        /// </summary>
        public bool OplReachVoicePlayedCheck(OplReachVoicePlayedMode mode, PaiNum pn)
        {
            if (m_opl_reach_voice_play != null)
            {
                return m_opl_reach_voice_play.is_check(mode, pn, getMyJunme());
            }
            return false;
        }

        public void OplReachVoicePlayClear()
        {
            if (m_opl_reach_voice_play != null)
            {
                m_opl_reach_voice_play.clear();
            }
        }

        /// <summary>
        /// Has a public setter; resetOnInitKyoku sets it back to false at each kyoku start.
        /// </summary>
        public bool BadDahaiIncreaseShanten { get; set; }

        /// <summary>
        /// 和了り時の自家の和了情報を獲得する
        /// </summary>
        public MyAgariInfo StepOverMyAgariInfo { get; private set; }

        /// <summary>
        /// 自家の連続和了数(荒牌流局はカウントしないこととする #ムリヤリする件)
        /// </summary>
        public int StraightAgariNum { get; private set; }

        /// <summary>
        /// 自分の流し満貫かどうか
        /// </summary>
        public bool IsMyNagashiMangan { get; private set; }

        /// <summary>
        /// 開始してから最初の和了局かどうか
        /// </summary>
        public bool IsFirstAgariKyoku { get; private set; }

        /// <summary>
        /// イントロダクションをスキップする
        /// </summary>
        public bool IsIntoroductionOff { get; private set; }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Leaves the object unusable: the lists, seat entries and BaManager reference become
            // null. Only getRefPlayerBySeat still copes, because it checks m_seat_info for null.
            m_junme_shanten_history = null;
            m_junme_shanten_move_history = null;
            m_shanten_history = null;
            m_tsumohai_history = null;
            m_agari_list = null;
            m_naki_list = null;
            // Entries already set to null are skipped, but m_seat_info itself is expected to be
            // non-null here.
            for (int seat = 0; seat < 4; seat++)
            {
                if (m_seat_info[seat] == null)
                {
                    continue;
                }
                m_seat_info[seat].Dispose();
                m_seat_info[seat] = null;
            }
            m_ref_ba_manager = null;

            StepOverMyAgariInfo = null;
        }

        /// <summary>
        /// 自分の向きに合わせてに形成を保持する
        /// </summary>
        public void setBaseParameters(Game.BaManager in_ba_manager, Game.Player.PlayerBase[] in_player)
        {
            // in_player needs at least four entries, indexed by seat. Each SeatInfo takes the
            // player at the same index, and its Seat is set to that index.
            m_ref_ba_manager = in_ba_manager;

            for (int seat = 0; seat < 4; seat++)
            {
                Game.Player.PlayerBase player = in_player[seat];

                m_seat_info[seat].m_ref_player_base = player;
                m_seat_info[seat].Seat = seat;
                if (player != null)
                {
                    m_seat_info[seat].Kaze = player.kaze;
                    // KazePoint is fixed only at kaikyoku. Calls in later kyoku keep the
                    // starting-wind tie order, even though Kaze follows the current seat wind.
                    if (m_ref_ba_manager.IsKaikyoku())
                    {
                        m_seat_info[seat].KazePoint = 4 - (int)player.kaze;
                    }
                }
            }
        }

        /// <summary>
        /// 新局開始時 or 局途中開始での処理
        /// </summary>
        public void resetOnInitKyoku()
        {
            // Clears the per-kyoku state. It must run before any event handler of the new kyoku,
            // and before the lists below are cleared it still reads the previous kyoku's win list.
            m_current_seat = 0;
            m_nb_reached = 0;
            m_is_after_naki = false;
            m_is_after_dahai = false;
            m_tsumogiri_count = 0;
            m_karagiri_count = 0;
            m_not_tsumogiri_karagiri_count = 0;
            m_anpaigiri_count = 0;

            clearSeatJunme();
            m_my_last_junme_shanten = -1;

            m_is_naki_just_before_dahai = false;
            MyLastTsumoLevel = ObjDisp.TSUMO_LEVEL.NORMAL;
            // Both discard records start as placeholders with PN_NULL, so LatestDahaiInfo is never
            // null after a reset, and onNaki can read IsAfterNaki from it.
            LatestDahaiInfo = new DahaiInfo(0, new MJM.PaiData(MJM.PaiNum.PN_NULL), false, false, false);
            LatestDahaiInfoOld = new DahaiInfo(0, new MJM.PaiData(MJM.PaiNum.PN_NULL), false, false, false);

            // Reads the previous kyoku's win list before it is cleared below. Once any kyoku has
            // had a winner, IsFirstAgariKyoku stays false for the rest of the game.
            if (m_agari_list.Count > 0)
            {
                IsFirstAgariKyoku = false;
            }

            m_naki_list.Clear();
            m_agari_list.Clear();
            m_shanten_history.Clear();
            m_junme_shanten_history.Clear();
            m_junme_shanten_move_history.Clear();
            m_tsumohai_history.Clear();
            // A new throttle instance, so commentary modes and tiles used in the previous kyoku
            // can play again.
            m_opl_reach_voice_play = new OplReachVoicePlay();
            BadDahaiIncreaseShanten = false;

            //前回和了りの情報はクリア
            if (IsMyNagashiMangan)
            {
                StraightAgariNum++;
            }
            else if (!StepOverMyAgariInfo.IsMyAgari)
            {
                StraightAgariNum = 0;
            }
            IsMyNagashiMangan = false;

            // Runs after the lists are cleared. UpdateCurrentGyakutenInfo runs last so that it
            // reads the new kyoku's bakyou.
            ClearSeatInfoOnInitKyoku();
            ClearKyokuEndScoreInfo();
            UpdateCurrentGyakutenInfo();
        }

        /// <summary>
        /// 新局開始後の全体取得タイミングでの処理
        /// </summary>
        public void resetOnAfterInitKyoku()
        {
            // In replays the flags are not shifted, so IsAllLast and IsFirstKyokuOfAllLast stay
            // false there.
            if (IsAllLastCheckEnable())
            {
                // The previous value is saved first, so the pair describes the previous and the
                // current kyoku.
                m_is_all_last_old = m_is_all_last;
                m_is_all_last = BribeVex.SpAPI.IsAllLast();
            }

            // オーラス判定用に開始局を記録しておく(開始局と和了局が同じ場合もしくは流局でオーラス続行の可能性があるかどうか)
            m_start_kyoku = getBaKyoku();
            // getBaKaze and getBaKyoku fall back to Ton and 1 when no BaManager is set.
            m_start_kaze = getBaKaze();
        }

        /// <summary>
        /// 和了リ時の自家の和了情報情報をクリアする
        /// </summary>
        public void ClearOldAgariInfo()
        {
            StepOverMyAgariInfo = new GameParameters.MyAgariInfo();
        }

        /// <summary>
        /// 和了りプレイヤーを追加
        /// </summary>
        public void addAgariSeat(uint in_seat, NORLATEC.UanAgariInfo in_uan_agari_info, bool in_is_ron)
        {
            // The junme is the seat's turn at its last discard (adjusted by AgariInfo for tsumo),
            // and the riichi turn is 0 when the seat has no riichi.
            AgariInfo agariInfo = new AgariInfo(in_seat, in_uan_agari_info, in_is_ron, getSeatJunme(in_seat), getSeatReachedJunme(in_seat));
            m_agari_list.Add(agariInfo);

            // For an own win, GetUraAriRank reads SpAPI's current yaku and score display data, so
            // this must be called while that data describes this win.
            if (agariInfo.Seat == 0)
            {
                UraAriRank ua_rank = GetUraAriRank();
                StepOverMyAgariInfo = new GameParameters.MyAgariInfo(true, getBaKaze(), getBaKyoku(), getBaHonba(), agariInfo, ua_rank);
                StraightAgariNum++;
            }

            // Counts every winner, so a double ron adds 2.
            m_total_agari_num++;
        }

        /// <summary>
        /// 流局時
        /// </summary>
        public void onRyukyoku()
        {
            // Replaces the own-win snapshot with the "no own win" default, so the next
            // resetOnInitKyoku sets StraightAgariNum to 0.
            StepOverMyAgariInfo = new MyAgariInfo();
        }

        /// <summary>
        /// 途中流局時
        /// </summary>
        public void onTochuRyukyoku()
        {
            StepOverMyAgariInfo = new MyAgariInfo();
        }

        /// <summary>
        /// 流し満貫時
        /// </summary>
        public void onNagashiMangan(bool isJichaAgari)
        {
            // The win snapshot is reset, but an own nagashi mangan sets IsMyNagashiMangan instead.
            // resetOnInitKyoku then keeps the streak going and adds one to it.
            StepOverMyAgariInfo = new MyAgariInfo();

            // Any nagashi mangan, own or not, ends the first-winning-kyoku state.
            IsFirstAgariKyoku = false;
            if (isJichaAgari)
            {
                IsMyNagashiMangan = true;
            }
        }

        /// <summary>
        /// ツモ
        /// </summary>
        /// <param name="in_seat"></param>
        /// <param name="in_pd"></param>
        /// <param name="in_tsumo_level"></param>
        public void onTsumo(uint in_seat, MJM.PaiData in_pd, ObjDisp.TSUMO_LEVEL in_tsumo_level)
        {
            // Only own draws are recorded. m_current_tsumohai is what onDahai compares discards
            // against when it detects karagiri.
            if (in_seat == 0)
            {
                m_current_tsumohai = in_pd;
                m_tsumohai_history.Add(in_pd);
                MyLastTsumoLevel = in_tsumo_level;
            }
            CurrentSeat = in_seat;
            IsAfterNaki = false;
            IsAfterDahai = false;
            // A seat's ippatsu window ends on its next draw after the riichi discard, so both
            // flags are cleared here.
            m_seat_info[in_seat].IsIppatsuValid = false;
            m_seat_info[in_seat].IsIppatsuValidOld = false;
        }

        public DahaiInfo LatestDahaiInfo { get; private set; }

        public DahaiInfo LatestDahaiInfoOld { get; private set; }

        /// <summary>
        /// ダハイ
        /// </summary>
        /// <param name="in_seat"></param>
        /// <param name="in_pd"></param>
        /// <param name="in_is_reached"></param>
        /// <param name="in_is_tsumogiri"></param>
        public void onDahai(uint in_seat, MJM.PaiData in_pd, bool in_is_reached, bool in_is_tsumogiri)
        {
            // Every riichi discard, by any seat, counts toward getNumOfReach and reopens all
            // throttled riichi commentary.
            if (in_is_reached)
            {
                m_nb_reached++;
                OplReachVoicePlayClear();
            }
            // The own player is fetched for every discard, because the call checks below and the
            // riichi turn use the own hand and turn count. It must not be null here.
            var playerbase = getRefPlayerBySeat(0);

            bool isKaragiri = false;
            if (in_seat == 0)
            {
                if (in_is_tsumogiri)
                {
                    m_tsumogiri_count++;
                }
                else
                {
                    // Any discard that is not tsumogiri ends the tsumogiri streak.
                    m_tsumogiri_count = 0;
                }

                // A discard from the hand with the same tile number as the tile just drawn counts
                // as karagiri. After an own call, m_current_tsumohai holds PN_NULL, so no discard
                // matches and the streak resets.
                if (!in_is_tsumogiri && in_pd.paiNum == m_current_tsumohai.paiNum)
                {
                    m_karagiri_count++;
                    isKaragiri = true;
                }
                else
                {
                    m_karagiri_count = 0;
                }

                // Counts discards that broke both streaks. For example, after a tsumogiri the
                // counter drops to 0, and each later discard that is neither kind adds one.
                if (m_tsumogiri_count == 0 && m_karagiri_count == 0)
                {
                    m_not_tsumogiri_karagiri_count++;
                }
                else
                {
                    m_not_tsumogiri_karagiri_count = 0;
                }

                // Compares the number of opponents with ReachedJunme above 0 against the size of
                // the bakyou's sute_anpai_list.
                if (getNumOfOplReach() == playerbase.bakyou.sute_anpai_list.Count)
                {
                    m_anpaigiri_count++;
                }
                else
                {
                    m_anpaigiri_count = 0;
                }

                m_is_naki_just_before_dahai = false;
            }
            else
            {
                // For another seat's discard, the code checks whether the own hand could chi, pon
                // or minkan that tile. The flag is replaced on every such discard and cleared by
                // the next own discard.
                bool chi = playerbase.tehai.ChkChiEnable(in_pd).Count > 0;
                bool pon = playerbase.tehai.ChkPonEnable(in_pd).Count > 0;
                bool kan = playerbase.tehai.ChkMinkanEnable(in_pd) != null;


                if (chi || pon || kan)
                {
                    m_is_naki_just_before_dahai = true;
                }
                else
                {
                    m_is_naki_just_before_dahai = false;
                }
            }
            // The discarding seat's turn is read through getRefPlayerBySeat, so a substitute
            // player's junme is used when daiuchi is active. The seat must be occupied.
            var playerinfo = getRefPlayerBySeat(in_seat);
            setSeatJunme(in_seat, playerinfo.junme);
            if (in_is_reached)
            {
                UpdateCurrentGyakutenInfo();

                // The riichi turn comes from the seat-0 player's junme, not from the discarding
                // seat's player.
                m_seat_info[in_seat].ReachedJunme = playerbase.junme + 1;   // +1の部分はdahai時, m_myjunmeを1増やす処理が、この後ろになるか前になるかでサイレント変更されると怖いので、暫定O.K.後保留
                m_seat_info[in_seat].IsIppatsuValid = true;
            }

            // The previous record is kept before being replaced, so LatestDahaiInfoOld is always
            // the discard before the latest one.
            LatestDahaiInfoOld = LatestDahaiInfo;
            // IsAfterNaki is captured before it is cleared by the next onTsumo, so the record
            // shows whether this discard followed a call.
            LatestDahaiInfo = new DahaiInfo(in_seat, in_pd, in_is_tsumogiri, isKaragiri, IsAfterNaki);

            IsAfterDahai = true;
            // The flag is true only for the riichi discard itself; the next non-riichi discard
            // turns it false again.
            IsJustAfterReach = in_is_reached;
        }

        /// <summary>
        /// あたりの射出数
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="painum"></param>
        /// <param name="ignoreAka"></param>
        /// <returns></returns>
        public int GetSutehaiNum(uint seat, MJM.PaiNum painum, bool ignoreAka = false)
        {
            // Counts how often painum appears in the seat's own discards (bakyou.my_sutehai). It
            // returns 0 when the seat has no usable player.
            var refPlayer = getRefPlayerBySeat(seat);
            if (refPlayer == null)
            {
                return 0;
            }
            var my_sutehai = refPlayer.bakyou.my_sutehai;
            var count = 0;
            foreach (var num in my_sutehai)
            {
                // With ignoreAka the comparison goes through comparePaiNumWithoutRED5, so red and
                // plain fives are counted together; otherwise only equal tile numbers count.
                if (ignoreAka)
                {
                    if (ObjDisp.PaiControlUtil.comparePaiNumWithoutRED5(painum, num))
                    {
                        count++;
                    }
                }
                else if (painum == num)
                {
                    count++;
                }
            }
            return count;
        }

        public NakiMenuInfo LatestNakiMenuInfo { get; private set; }

        /// <summary>
        /// 鳴きメニューを開いたとき
        /// </summary>
        /// <param name="info"></param>
        public void onNakiMenuOpen(NakiMenuInfo info)
        {
            // Keeps the latest button state only; resetOnInitKyoku does not clear it.
            LatestNakiMenuInfo = info;
        }

        /// <summary>
        /// 鳴き
        /// </summary>
        /// <param name="info"></param>
        public void onNaki(NakiInfo info)
        {
            if (info.NakiSeat == 0)
            {
                // An own call takes a tile without drawing, so the current draw is cleared. The
                // following discard is then never counted as karagiri.
                m_current_tsumohai.paiNum = MJM.PaiNum.PN_NULL;
            }
            m_naki_list.Add(info);
            CurrentSeat = info.NakiSeat;
            IsAfterNaki = true;
            IsAfterDahai = false;
            // A call ends every seat's ippatsu window. The value before clearing is kept in
            // IsIppatsuValidOld, so commentary can still tell that a window was just broken.
            for (uint seat = 0; seat < 4; seat++)
            {
                var seatInfo = m_seat_info[seat];
                seatInfo.IsIppatsuValidOld = seatInfo.IsIppatsuValid;
                seatInfo.IsIppatsuValid = false;
            }

            // CurrentSeat was set above, so this flag survives until the calling seat is next made
            // current. For example, seat 1 pons and discards, then seat 2 chis that tile: seat 2
            // gets IsAerialReady.
            if (info.IsReactionNaki() && LatestDahaiInfo.IsAfterNaki)
            {
                m_seat_info[info.NakiSeat].IsAerialReady = true;
            }
        }

        /// <summary>
        /// 自分の配牌時ににシャンテン数情報を登録する
        /// </summary>
        public void addMyHaipaiShantenNumInfo()
        {
            // Records the deal-time shanten from the after-discard work. It goes into both
            // histories, so the first discard snapshot has a previous entry to compare against.
            var player = getRefPlayerBySeat(0);
            if (player == null)
            {
                return;
            }
            var work = player.norlatecCalcShantenAfterDahai.shanten_work;
            if (work == null)
            {
                return;
            }
            ShantenNumInfo shanten_num_info = new ShantenNumInfo();
            shanten_num_info.m_action = DispManager.DispAction.NONE;
            shanten_num_info.m_shanten = work.shanten;
            shanten_num_info.m_mentsu_shanten = work.shanten_normal;
            shanten_num_info.m_toitsu_shanten = work.shanten_chitoi;
            shanten_num_info.m_kokushi_shanten = work.shanten_kokushi;
            shanten_num_info.m_tanki_machi_pn = work.GetTankiMachiPn();
            m_shanten_history.Add(shanten_num_info);
            m_junme_shanten_history.Add(shanten_num_info);
            // 0シャンテンはカウントに含める
            if (shanten_num_info.m_shanten == 0)
            {
                m_my_last_junme_shanten = 0;
            }
        }

        /// <summary>
        /// 自分のシャンテン数情報を登録する
        /// </summary>
        public void addMyShantenNumInfo(DispManager.DispAction in_action)
        {
            // Picks the before-discard work for draws and calls, and the after-discard work for
            // discards. Any other action, or a missing work object, records nothing.
            var player = getRefPlayerBySeat(0);
            if (player == null)
            {
                return;
            }

            NORLATEC.ShantenWork work = null;
            switch (in_action)
            {
                case DispManager.DispAction.TSUMO:
                case DispManager.DispAction.RINSHAN_TSUMO:
                case DispManager.DispAction.PON:
                case DispManager.DispAction.CHI:
                case DispManager.DispAction.MINKAN:
                case DispManager.DispAction.ANKAN:
                case DispManager.DispAction.KAKAN:
                    work = player.norlatecCalcShantenBeforeDahai.shanten_work;
                    break;
                case DispManager.DispAction.DAHAI:
                    work = player.norlatecCalcShantenAfterDahai.shanten_work;
                    break;
            }
            if (work == null)
            {
                return;
            }

            ShantenNumInfo shanten_num_info = new ShantenNumInfo();
            shanten_num_info.m_action = in_action;
            shanten_num_info.m_shanten = work.shanten;
            shanten_num_info.m_mentsu_shanten = work.shanten_normal;
            shanten_num_info.m_toitsu_shanten = work.shanten_chitoi;
            shanten_num_info.m_kokushi_shanten = work.shanten_kokushi;
            shanten_num_info.m_tanki_machi_pn = work.GetTankiMachiPn();
            // Every accepted action goes into the full history; only DAHAI snapshots continue
            // below into the per-turn history.
            m_shanten_history.Add(shanten_num_info);

            if (in_action == DispManager.DispAction.DAHAI)
            {
                m_koritu_jihai_info = work.koritu_jihai_info;   // 孤立字牌は常に更新
                // Each current value is moved to its *_old field first, so the old/new pairs
                // always describe two consecutive own discards.
                m_ukeire_info_old = m_ukeire_info;
                m_ukeire_info = work.ukeire_info;
                m_tenpai_info_old = m_tenpai_info;
                m_tenpai_info = work.getTenpaiInfo();
                // The wait count is reset first and computed only when tenpai with both hand and
                // bakyou available. Otherwise it stays 0.
                m_tenpai_info.m_machi_num = 0; // ダハイ直後できまる可能性をもつため、保留(0固定)
                // テンパイ時には、待ち数をここで算出
                // (切ってテンイのイベントはret_dahai_pn::MJ_DAHAI_******で ないっぽ)
                if (m_tenpai_info.shanten == 0)
                {
                    if (player.tehai != null && player.bakyou != null)
                    {
                        m_tenpai_info.m_machi_num = work.GetMachiPaiNum(player.tehai, player.bakyou);
                    }
                }
                // 自分のシャンテン数が0以下になった時に0巡目を入れておく
                if (shanten_num_info.m_shanten == 0)
                {
                    // With no earlier per-turn entry, turn 1 is assumed.
                    if (m_junme_shanten_history.Count == 0)
                    {
                        m_my_last_junme_shanten = 1;
                    }
                    else if (m_junme_shanten_history[m_junme_shanten_history.Count - 1].m_shanten > 0)
                    {
                        m_my_last_junme_shanten = getMyJunme();
                    }
                }
                else
                {
                    // Any non-zero shanten, including -1, resets the stamp to "not tenpai".
                    m_my_last_junme_shanten = -1;
                }

                m_junme_shanten_history.Add(shanten_num_info);
                // The first entry has nothing to compare with. After that each discard adds now
                // minus before: going from 2 to 1 adds -1, and from 1 to 2 adds +1.
                if (m_junme_shanten_history.Count >= 2)
                {
                    int now = m_junme_shanten_history[m_junme_shanten_history.Count - 1].m_shanten;
                    int before = m_junme_shanten_history[m_junme_shanten_history.Count - 2].m_shanten;
                    m_junme_shanten_move_history.Add(now - before);
                }
            }
        }

        /// <summary>
        /// 対戦管理への参照を返却する
        /// </summary>
        /// <returns></returns>
        public Game.BaManager getRefBaManager()
        {
            return m_ref_ba_manager;
        }

        /// <summary>
        /// 場風を返却する
        /// </summary>
        /// <returns></returns>
        public NORLATEC.MahjongDefine.Kaze getBaKaze()
        {
            // Falls back to Ton, 1 and 0 below when no BaManager is set yet.
            if (m_ref_ba_manager == null)
            {
                return NORLATEC.MahjongDefine.Kaze.Ton;
            }
            return m_ref_ba_manager.BaKaze;
        }

        /// <summary>
        /// 局を返却する
        /// </summary>
        /// <returns></returns>
        public int getBaKyoku()
        {
            if (m_ref_ba_manager == null)
            {
                return 1;
            }
            return m_ref_ba_manager.Kyoku;
        }

        /// <summary>
        /// 本場を返却する
        /// </summary>
        /// <returns></returns>
        public int getBaHonba()
        {
            if (m_ref_ba_manager == null)
            {
                return 0;
            }
            return m_ref_ba_manager.Honba;
        }

        /// <summary>
        /// 座席情報からプレイヤー情報の参照を返却する
        /// </summary>
        /// <param name="in_seat"></param>
        /// <returns></returns>
        public Game.Player.PlayerBase getRefPlayerBySeat(uint in_seat)
        {
            // 対戦人数上のプレイヤー
            if (m_seat_info != null && in_seat < (uint)m_seat_info.Length)
            {
                // Returns null for seats outside the array, for a missing player, for playerID -1
                // and for kuuseki. When daiuchi is active and a substitute exists, the substitute
                // is returned instead of the seated player.
                var base_player = m_seat_info[in_seat].m_ref_player_base;
                if (base_player == null)
                {
                    return null;
                }

                if (base_player.playerID == -1)
                {
                    return null;
                }

                if (base_player.kuuseki)
                {
                    return null;
                }

                if (base_player.daiuchi_exec && base_player.daiuchi_player != null)
                {
                    base_player = base_player.daiuchi_player;
                }

                return base_player;
            }

            return null;
        }

        /// <summary>
        /// 自分のシャンテン数の参照を返す(打牌前)
        /// </summary>
        /// <returns></returns>
        public NORLATEC.ShantenWork getMyBeforeDahaiShantenWork()
        {
            // Null when the own player or its before-discard calculator is missing; otherwise the
            // work object itself is returned, not a copy.
            var player = getRefPlayerBySeat(0);
            if (player == null)
            {
                return null;
            }
            if (player.norlatecCalcShantenBeforeDahai == null)
            {
                return null;
            }
            return player.norlatecCalcShantenBeforeDahai.shanten_work;
        }

        /// <summary>
        /// 自分のシャンテン数の参照を返す(打牌後)
        /// </summary>
        /// <returns></returns>
        public NORLATEC.ShantenWork getMyAfterDahaiShantenWork()
        {
            var player = getRefPlayerBySeat(0);
            if (player == null)
            {
                return null;
            }
            if (player.norlatecCalcShantenAfterDahai == null)
            {
                return null;
            }
            return player.norlatecCalcShantenAfterDahai.shanten_work;
        }

        /// <summary>
        /// 指定席のプレイヤーの席風を返却する
        /// </summary>
        /// <returns></returns>
        public NORLATEC.MahjongDefine.Kaze getPlayerKaze(uint in_seat)
        {
            // Ton is returned when the seat has no usable player.
            NORLATEC.MahjongDefine.Kaze kaze = NORLATEC.MahjongDefine.Kaze.Ton;

            var player = getRefPlayerBySeat(in_seat);
            if (player != null)
            {
                return player.kaze;
            }
            return kaze;
        }

        /// <summary>
        /// 新ドラ表示中の牌の表情を取得
        /// </summary>
        /// <returns></returns>
        public MJM.PaiNum getShinDora()
        {
            // Returns the last entry of seat 0's omo_dora list. PN_MAN_1 is the fallback when no
            // player, bakyou or entry exists, and it is also an ordinary tile value.
            if (getRefPlayerBySeat(0) == null)
            {
                return MJM.PaiNum.PN_MAN_1;
            }
            var bakyou = getRefPlayerBySeat(0).bakyou;
            if (bakyou == null ||
                bakyou.omo_dora == null ||
                bakyou.omo_dora.Count < 1)
            {
                return MJM.PaiNum.PN_MAN_1;
            }

            return bakyou.omo_dora[bakyou.omo_dora.Count - 1];
        }

        /// <summary>
        /// 自家含む立直回数を返却する
        /// </summary>
        /// <returns></returns>
        public uint getNumOfReach()
        {
            // Includes the own seat. The count comes from riichi discards seen by onDahai during
            // this kyoku.
            return m_nb_reached;
        }

        /// <summary>
        /// 見えている立直回数を返却する
        /// </summary>
        /// <returns></returns>
        public int getNumOfOplReach()
        {
            // Counts only seats 1 to 3 that are occupied and have a recorded riichi turn, so the
            // own riichi is excluded.
            int cnt = 0;
            for (uint i = 1; i < 4; i++)
            {
                SeatInfo info;
                if (!TryGetSeatInfo(i, out info))
                {
                    continue;
                }
                if (info.ReachedJunme > 0)
                {
                    cnt++;
                }
            }
            return cnt;
        }

        public bool isAgariSeat(uint in_seat)
        {
            // True when the seat has any entry in this kyoku's win list.
            foreach (var agari in m_agari_list)
            {
                if (agari.Seat == in_seat)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 局中の鳴き回数を返却する(見えてない場合もあるそれ以内の回数になる場合あり)
        /// </summary>
        /// <returns></returns>
        public int GetNumOfNakiInKyoku()
        {
            // Counts only the calls passed to onNaki during this kyoku.
            return m_naki_list.Count;
        }

        /// <summary>
        /// 局中のLastの鳴き情報を取得する(見えてない場合もあるので取得できない場合あり)
        /// </summary>
        /// <param name="out_info"></param>
        /// <returns></returns>
        public bool GetLastNakiInfo(out NakiInfo out_info)
        {
            out_info = null;

            if (m_naki_list.Count == 0)
            {
                return false;
            }

            out_info = m_naki_list[m_naki_list.Count - 1];
            return true;
        }

        public List<NakiInfo> ListupSeatNakiInfo(uint seat)
        {
            // Returns a new list, so changing it does not affect the stored calls.
            return m_naki_list.FindAll(x => x.NakiSeat == seat);
        }

        /// <summary>
        /// 局中のLastの鳴き席を取得する(見えてない場合もあるので取得できない場合あり)
        /// </summary>
        /// <param name="out_seat"></param>
        /// <returns></returns>
        public bool getLastNakiSeat(out uint out_seat)
        {
            out_seat = 0;
            if (m_naki_list.Count == 0)
            {
                return false;
            }
            out_seat = m_naki_list[m_naki_list.Count - 1].NakiSeat;
            return true;
        }

        /// <summary>
        /// 局中のLastの鳴きタイプを取得する(見えてない場合もあるので取得できない場合あり)
        /// </summary>
        /// <param name="out_naki_type"></param>
        /// <returns></returns>
        public bool getLastNakiType(out NORLATEC.NakiType out_naki_type)
        {
            out_naki_type = NORLATEC.NakiType.NONE;
            if (m_naki_list.Count == 0)
            {
                return false;
            }
            out_naki_type = m_naki_list[m_naki_list.Count - 1].NakiType;
            return true;
        }

        /// <summary>
        /// 局中のLastの和了席を取得する(荒牌流局なら取得できない場合あり)
        /// </summary>
        /// <param name="out_seat"></param>
        /// <returns></returns>
        public bool getLastAgariSeat(out uint out_seat)
        {
            out_seat = 0;
            if (m_agari_list.Count == 0)
            {
                return false;
            }
            out_seat = m_agari_list[m_agari_list.Count - 1].Seat;
            return true;
        }

        /// <summary>
        /// 局中のLastの満貫かどうか(荒牌流局なら取得できない場合あり)
        /// </summary>
        /// <param name="out_mangan"></param>
        /// <returns></returns>
        public bool getLastAgariMangan(out NORLATEC.ManganNum out_mangan)
        {
            out_mangan = NORLATEC.ManganNum.MN_NULL;
            if (m_agari_list.Count == 0)
            {
                return false;
            }
            // The last added winner's mangan class, taken from its UanAgariInfo.
            out_mangan = m_agari_list[m_agari_list.Count - 1].UanAgariInfo.getUnAgariManganNum();
            return true;
        }

        /// <summary>
        /// 和了り情報を自家の分(1つ)から取得する
        /// </summary>
        /// <param name="out_info"></param>
        /// <returns></returns>
        public bool getMyAgari(out AgariInfo out_info)
        {
            // Returns the first win entry for seat 0.
            foreach (var agari in m_agari_list)
            {
                if (agari.Seat == 0)
                {
                    out_info = agari;
                    return true;
                }
            }

            out_info = null;
            return false;
        }

        /// <summary>
        /// Ronで上がりを出しているプレイヤーをリスト化して取得する
        /// </summary>
        /// <returns></returns>
        public List<AgariInfo> getRonAgariPlayer()
        {
            // Collects every ron entry in the order they were added. The result is empty for a
            // tsumo win or when there is no win.
            List<AgariInfo> list = new List<AgariInfo>();
            foreach (var agari in m_agari_list)
            {
                if (agari.IsRon)
                {
                    list.Add(agari);
                }
            }
            return list;
        }

        /// <summary>
        /// シャンテン情報の参照を返却する
        /// </summary>
        /// <returns></returns>
        public List<ShantenNumInfo> getShantenNumInfo()
        {
            // The getters below return the live lists, so entries added later show up through the
            // same reference.
            return m_shanten_history;
        }

        /// <summary>
        /// 自分の局のシャンテン情報最新値を返却する
        /// </summary>
        /// <returns></returns>
        public ShantenNumInfo getMyLatestShantenInfo()
        {
            if (m_shanten_history.Count < 1)
            {
                return null;
            }

            return m_shanten_history[m_shanten_history.Count - 1];
        }

        /// <summary>
        /// 巡ごとのシャンテン情報の参照を返却する
        /// </summary>
        /// <returns></returns>
        public List<ShantenNumInfo> getJunmeShantenNumInfo()
        {
            return m_junme_shanten_history;
        }

        /// <summary>
        /// 巡ごとのシャンテン増減移行の参照を返却する
        /// </summary>
        /// <returns></returns>
        public List<int> getJunmeShantenMoveInfo()
        {
            return m_junme_shanten_move_history;
        }

        /// <summary>
        /// 自分のツモにおいて、最新のシャンテン数の増減を返却する
        /// </summary>
        /// <returns></returns>
        public int getMyLatestTsumoShantenMove()
        {
            // Compares the last two entries of the full history, which mixes draws, calls and
            // discards. Right after a draw this is the draw snapshot minus the previous discard
            // snapshot: for example, 2 then 1 gives -1. With fewer than two entries it returns 0.
            var tmp = m_shanten_history;
            if (tmp.Count < 2)
            {
                return 0;
            }
            int current = tmp[tmp.Count - 1].m_shanten;
            int before = tmp[tmp.Count - 2].m_shanten;

            return current - before;
        }

        /// <summary>
        /// 自分のツモの履歴を返却する
        /// </summary>
        /// <returns></returns>
        public List<MJM.PaiData> getMyTsumohaiHistory()
        {
            return m_tsumohai_history;
        }

        /// <summary>
        /// 自分の捨て牌において、最新のシャンテン数の増減を返却する
        /// </summary>
        /// <returns></returns>
        public int getMyLatestDahaiShantenMove()
        {
            // Uses the per-turn history (the deal plus discards), so the result is the change
            // between the last two own discards. With fewer than two entries it returns 0.
            var tmp = m_junme_shanten_history;
            if (tmp.Count < 2)
            {
                return 0;
            }
            int current = tmp[tmp.Count - 1].m_shanten;
            int before = tmp[tmp.Count - 2].m_shanten;

            return current - before;
        }

        /// <summary>
        /// 自分の捨て牌において、最新のシャンテン数の増減(七対想定)を返却する
        /// </summary>
        /// <returns></returns>
        public int getMyLatestDahaiChitoiShantenMove()
        {
            var tmp = m_junme_shanten_history;
            if (tmp.Count < 2)
            {
                return 0;
            }
            // Same as above but on the seven-pairs shanten, e.g. 3 then 2 gives -1.
            int current = tmp[tmp.Count - 1].m_toitsu_shanten;
            int before = tmp[tmp.Count - 2].m_toitsu_shanten;

            return current - before;
        }

        /// <summary>
        /// 自分の巡目を返す
        /// </summary>
        /// <returns></returns>
        public int getMyJunme()
        {
            // Returns 0 when seat 0 has no usable player.
            var player = getRefPlayerBySeat(0);
            if (player == null)
            {
                return 0;
            }
            return player.junme;
        }

        /// <summary>
        /// 自分のシャンテン数情報をカードの状態から取得する #厳密ではない
        /// </summary>
        /// <param name="out_shanten"></param>
        /// <returns></returns>
        public bool getMyShantenNum_AfterDahai(out int out_shanten)
        {
            // Reads the after-discard work live from the player, not from the stored histories.
            out_shanten = 0;
            var work = getMyAfterDahaiShantenWork();
            if (work == null)
            {
                return false;
            }
            out_shanten = work.shanten;
            return true;
        }

        /// <summary>
        /// 自分のシャンテン数情報をカードの状態から取得する #厳密ではない
        /// </summary>
        /// <param name="in_shanten"></param>
        /// <returns></returns>
        public bool isCorrectShanten_AfterDahai(int in_shanten)
        {
            // False both when no work is available and when the numbers differ.
            int shanten;
            if (!getMyShantenNum_AfterDahai(out shanten))
            {
                return false;
            }
            if (in_shanten != shanten)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// テンパイ時）自分の聴牌情報を取得する
        /// </summary>
        public NORLATEC.ShantenWork.TenpaiInfo getMyTenpaiInfo()
        {
            // Holds the snapshot of the last own discard; m_machi_num is non-zero only if that
            // discard left the hand tenpai.
            return m_tenpai_info;
        }

        /// <summary>
        /// （１シャンテン時）自分の前回の聴牌情報を取得する
        /// </summary>
        /// <returns></returns>
        public NORLATEC.ShantenWork.TenpaiInfo getMyTenpaiInfoOld()
        {
            return m_tenpai_info_old;
        }

        /// <summary>
        /// 自分の孤立字牌情報を取得する
        /// </summary>
        /// <returns></returns>
        public NORLATEC.ShantenWork.KorituJihaiInfo getMyKorituJihaiInfo()
        {
            // These getters return null both when nothing is stored and when the stored info has
            // Exist false.
            if (m_koritu_jihai_info != null && m_koritu_jihai_info.Exist) //存在する時のみ
            {
                return m_koritu_jihai_info;
            }

            return null;
        }

        /// <summary>
        /// 自分の受入情報を取得する。
        /// </summary>
        /// <returns></returns>
        public NORLATEC.ShantenWork.UkeireInfo getMyUkeireInfo()
        {
            if (m_ukeire_info != null && m_ukeire_info.Exist) //存在する時のみ
            {
                return m_ukeire_info;
            }

            return null;
        }

        /// <summary>
        /// 自分の受入情報を前回の情報を取得する。
        /// </summary>
        /// <returns></returns>
        public NORLATEC.ShantenWork.UkeireInfo getMyUkeireInfoOld()
        {
            if (m_ukeire_info_old != null && m_ukeire_info_old.Exist) //存在する時のみ
            {
                return m_ukeire_info_old;
            }

            return null;
        }

        /// <summary>
        /// 自家の手牌がドラかどうか
        /// </summary>
        /// <param name="in_pd"></param>
        /// <returns></returns>
        public bool isDora(MJM.PaiData in_pd, bool ignore_aka = false)
        {
            // A red tile counts as dora unless ignore_aka is set. Otherwise its tile number must
            // match an entry of seat 0's omo_dora list.
            if (!ignore_aka && in_pd.aka)
            {
                return true;
            }

            var player = getRefPlayerBySeat(0);
            if (player == null)
            {
                return false;
            }

            var doras = player.bakyou.omo_dora;
            if (doras == null)
            {
                return false;
            }

            foreach (var dora in doras)
            {
                if (dora == in_pd.paiNum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 自家の手牌のドラの所属数を取得する
        /// </summary>
        /// <param name="in_pd"></param>
        /// <returns></returns>
        public int getDoraCount(MJM.PaiData in_pd)
        {
            // Adds 1 for a red tile and 1 per matching omo_dora entry. A red tile whose number
            // appears twice in the list counts 3.
            int count = 0;

            if (in_pd.aka)
            {
                count += 1;
            }

            var player = getRefPlayerBySeat(0);
            if (player != null)
            {
                var doras = player.bakyou.omo_dora;
                if (doras != null)
                {
                    foreach (var dora in doras)
                    {
                        if (dora == in_pd.paiNum)
                        {
                            count += 1;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// 指定牌が役牌かどうか
        /// </summary>
        /// <param name="in_pd"></param>
        /// <returns></returns>
        public bool isYakuhai(MJM.PaiData in_pd, NORLATEC.MahjongDefine.Kaze ba_kaze, NORLATEC.MahjongDefine.Kaze pl_kaze)
        {
            // Dragons, the round wind and the given seat wind are yakuhai. In three-player mode
            // the north tile is yakuhai as well.
            MJM.PaiNum painum = in_pd.paiNum;
            // 三元牌・場風・自風
            if (NORLATEC.Utility.IS_SANGEN_HAI(painum) || isKazeMatching(painum, ba_kaze) || isKazeMatching(painum, pl_kaze))
            {
                return true;
            }

            // 三牌モードで北牌の場合
            if (MJM.GameModeUtil.IsSanma())
            {
                if (in_pd.paiNum == MJM.PaiNum.PN_PEI)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定した牌と風が合っているかどうか
        /// </summary>
        /// <param name="painum"></param>
        /// <param name="kaze"></param>
        /// <returns></returns>
        public bool isKazeMatching(MJM.PaiNum painum, MahjongDefine.Kaze kaze)
        {
            // True only for the four wind tiles when they match the given kaze; any other tile
            // returns false.
            switch (painum)
            {
                case MJM.PaiNum.PN_TON:
                    if (kaze == NORLATEC.MahjongDefine.Kaze.Ton)
                    {
                        return true;
                    }
                    break;
                case MJM.PaiNum.PN_NAN:
                    if (kaze == NORLATEC.MahjongDefine.Kaze.Nan)
                    {
                        return true;
                    }
                    break;
                case MJM.PaiNum.PN_SHA:
                    if (kaze == NORLATEC.MahjongDefine.Kaze.Sha)
                    {
                        return true;
                    }
                    break;
                case MJM.PaiNum.PN_PEI:
                    if (kaze == NORLATEC.MahjongDefine.Kaze.Pei)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// 指定した牌の場所のships用のプレイヤー情報を獲得する。　#ObjDisp.DispManager.AddShipsParsonParameterBase
        /// </summary>
        /// <param name="seat"></param>
        /// <returns></returns>
        private bool tryGetRankCheckDataBySeat(uint seat, out int out_score, out NORLATEC.MahjongDefine.Kaze out_kaze)
        {
            // On failure the wind is Kaze.Max and the score 0. On success the score includes
            // KazePoint, matching the key UpdateSeatInfoScoreRank sorts on.
            out_score = 0;
            out_kaze = NORLATEC.MahjongDefine.Kaze.Max;

            var ba_manager = getRefBaManager();
            if (ba_manager == null)
            {
                return false;
            }

            SeatInfo seatInfo;
            if (!TryGetSeatInfo(seat, out seatInfo))
            {
                return false;
            }

            out_score = seatInfo.Score;
            out_kaze = seatInfo.Kaze;

            // 西入以降の場合、時化た牌譜(南入していない牌譜など)を見ていることになるので、
            // もちろん、小数点はJ抜けになるけど、とりあえずハイ、ハイだから。
            out_score = out_score + seatInfo.KazePoint;

            return true;
        }

        /// <summary>
        /// 自分の順位を取得する
        /// </summary>
        /// <returns></returns>
        public int getMyRank()
        {
            return getSeatRank(0);
        }

        /// <summary>
        /// 指定した席にいるプレイヤーの順位を取得する
        /// </summary>
        /// <returns></returns>
        public int getSeatRank(uint in_seat)
        {
            // The rank is the number of other occupied seats with a strictly higher adjusted
            // score, so equal scores share a rank. Adjusted scores 30004, 25003, 25003 and 20001
            // give ranks 0, 1, 1 and 3. It returns -1 when the seat or BaManager is unavailable.
            int score;
            MahjongDefine.Kaze kaze;
            if (!tryGetRankCheckDataBySeat(in_seat, out score, out kaze))
            {
                return -1;
            }

            int rank = 0;
            for (uint i = 0; i < 4; i++)
            {
                if (i == in_seat)
                {
                    continue;
                }

                int tmpScore;
                MahjongDefine.Kaze tmpKaze;
                if (!tryGetRankCheckDataBySeat(i, out tmpScore, out tmpKaze))
                {
                    continue;
                }

                if (tmpScore > score)
                {
                    rank++;
                }
            }

            return rank;
        }

        /// <summary>
        /// 和了プレイヤーの数を獲得する
        /// </summary>
        /// <returns></returns>
        public int getAgariPlayercount()
        {
            return m_agari_list.Count;
        }

        /// <summary>
        /// オーラスのチェックが有効かどうかをチェックする
        /// </summary>
        /// <returns></returns>
        public bool IsAllLastCheckEnable()
        {
            // Replays turn off every all-last and game-end check below.
            if (BribeVex.SpAPI.IsReplayGSE())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// オーラスかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsAllLast()
        {
            if (!IsAllLastCheckEnable())
            {
                return false;
            }
            return m_is_all_last;
        }

        /// <summary>
        /// オーラス1局目かどうか(終局になるのでクリア前のものを使用する必要あり)
        /// </summary>
        /// <returns></returns>
        public bool IsFirstKyokuOfAllLast()
        {
            if (!IsAllLastCheckEnable())
            {
                return false;
            }
            // True only in the first kyoku whose all-last flag is set while the previous kyoku's
            // was not. This depends on resetOnAfterInitKyoku having shifted the flags once per
            // kyoku.
            if (m_is_all_last && !m_is_all_last_old)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゲーム終了フラグ
        /// </summary>
        /// <returns></returns>
        public bool GetGameFinishFlag(out bool is_finished)
        {
            // A false return means the check was skipped and is_finished is meaningless; true
            // means is_finished came from SpAPI.
            is_finished = false;
            if (!IsAllLastCheckEnable())
            {
                return false;
            }
            is_finished = BribeVex.SpAPI.IsGameFinish();
            return true;
        }

        /// <summary>
        /// 和了・流局時にゲーム終了かどうかのフラグ
        /// </summary>
        /// <returns></returns>
        public bool GetGameFinishFlagForAgariRyukyoku(out bool is_finished)
        {
            // Decides at a win or a draw whether the game ends here. The checks are: SpAPI's
            // finish flag, then the all-last rules for the kyoku recorded at start, then any
            // tobisho. Once the replay check passes it always returns true.
            is_finished = false;
            if (!IsAllLastCheckEnable())
            {
                return false;
            }
            is_finished = BribeVex.SpAPI.IsGameFinish();
            if (is_finished)
            {
                return true;
            }
            // The all-last check uses the kyoku and wind saved at kyoku start, since the BaManager
            // may already have moved on.
            if (BribeVex.SpAPI.IsAllLast(m_start_kyoku, m_start_kaze))
            {
                // Under the 1-, 3- and 4-kyoku rules the all-last kyoku always ends the game.
                if (MJM.GameModeUtil.Is1KyokuRule() ||
                    MJM.GameModeUtil.Is3KyokuRule() ||
                    MJM.GameModeUtil.Is4KyokuRule())
                {
                    is_finished = true;
                }
                else if (BribeVex.SpAPI.IsAgariFinish())
                {
                    // 局終了(自摸で親和は同点で親が最下位でない・親が4位でトビで終わる)
                    var resultList = BribeVex.SpAPI.GetYakuDisplayParam();
                    var scoreParam = BribeVex.SpAPI.GetScoreDisplayParam();
                    var isOya = false;
                    // Only the first win result is checked. In a multiple ron, the dealer status
                    // of the other winners is not considered.
                    isOya = resultList.AgariResult[0].myKaze == NORLATEC.MahjongDefine.Kaze.Ton;
                    if (isOya)
                    {
                        if (MJM.GameModeUtil.IsMLeagueRule())
                        {
                            // Mリーグでは親の同点の場合でも親を最下位の場合でも終わらない
                        }
                        else
                        {
                            // The dealer's entry is found with GetOyaID and ends the game only
                            // when its post-kyoku rank is 0, the top.
                            if (scoreParam.playerParams[BribeVex.SpAPI.GetOyaID()].afterRank == 0)
                            {
                                // 南4局終了仕様がおかしいと思う・・親のみに適用される
                                // 親が和了ったので、親が同点のトップなら終了する
                                is_finished = true;
                            }
                        }
                    }
                    else
                    {
                        // 親以外の場合は必ず終わる
                        is_finished = true;
                    }
                }
                else
                {
                    // On a draw, the game goes on when the draw is a KYU_SYU type (reported
                    // directly or as a forced tochu ryukyoku). It also goes on under tenpai
                    // renchan when the dealer is tenpai; any other draw ends it.
                    var isForceTochuRyukyoku = BribeVex.SpAPI.IsTochuRyukyokuEnable() && BribeVex.SpAPI.IsTochuRyukyoku();
                    var isRyukyoku = (BribeVex.SpAPI.IsRyukyoku() || isForceTochuRyukyoku) && BribeVex.SpAPI.GetRyukyokuType() == Game.Console.WarnWindow.Type.KYU_SYU;
                    var isRenchanByTenpai = (Game.Rule.GetRenchanRule() == Game.Rule.Renchan.TENPAI) && BribeVex.SpAPI.IsTenpai(BribeVex.SpAPI.GetOyaID());
                    if (!isRyukyoku && !isRenchanByTenpai)
                    {
                        is_finished = true;
                    }
                }
            }

            // Even when the all-last rules let the game go on, an existing tobisho ends it.
            if (!is_finished)
            {
                is_finished = BribeVex.SpAPI.IsExistTobisho();
            }
            return true;
        }

        /// <summary>
        /// Compares seat 0's own wind with Ton; the player at seat 0 must be usable here.
        /// </summary>
        public bool IsOya()
        {
            bool is_oya = false;
            var playerbase = getRefPlayerBySeat(0);
            if (playerbase.kaze == NORLATEC.MahjongDefine.Kaze.Ton)
            {
                is_oya = true;
            }
            return is_oya;
        }

        /// <summary>
        /// 逆転情報を返却する
        /// </summary>
        /// <returns></returns>
        public Game.GyakutenInfo GetGyakutenInfo()
        {
            return m_current_gyakuten_info;
        }

        /// <summary>
        /// 裏ありが当たった時の順位を取得する
        /// </summary>
        /// <returns></returns>
        public UraAriRank GetUraAriRank()
        {
            // Builds the rank seat 0 would reach for this win both without and with two extra han
            // of ura dora. The win's fu and han without ura dora are looked up in the current
            // gyakuten table. Both ranks stay -1 when display data, the payer of a ron, or the
            // gyakuten info is missing.
            UraAriRank urari_rank = new UraAriRank();

            var resultList = BribeVex.SpAPI.GetYakuDisplayParam();
            var scoreParam = BribeVex.SpAPI.GetScoreDisplayParam();
            if (resultList == null)
            {
                return urari_rank;
            }
            if (scoreParam == null)
            {
                return urari_rank;
            }

            NORLATEC.GyakutenType gyakuten_type = NORLATEC.GyakutenType.TUMO;
            var agari = resultList.AgariResult[0];
            // For a ron, the payer is found through a negative balance in the first payment entry.
            // Its seat type picks which ron table to use, and if several balances are negative the
            // last one found wins.
            if (!agari.IsTsumo)
            {
                var paymentInfo = scoreParam.paymentInfo[0];
                for (int i = 0; i < Game.Rule.GetPlayers(); ++i)
                {
                    if (paymentInfo.balance[i] < 0)
                    {
                        switch ((NORLATEC.MahjongDefine.SeatType)BribeVex.SpAPI.GetSeat(i))
                        {
                            case NORLATEC.MahjongDefine.SeatType.JICHA:
                            default:
                                break;
                            case NORLATEC.MahjongDefine.SeatType.SHIMOCHA:
                                gyakuten_type = NORLATEC.GyakutenType.SHIMOCHA_RON;
                                break;
                            case NORLATEC.MahjongDefine.SeatType.TOIMEN:
                                gyakuten_type = NORLATEC.GyakutenType.TOIMEN_RON;
                                break;
                            case NORLATEC.MahjongDefine.SeatType.KAMICHA:
                                gyakuten_type = NORLATEC.GyakutenType.KAMICHA_RON;
                                break;
                        }
                    }
                }

                // A ron whose payer maps to no opponent seat type leaves the type at TUMO, and the
                // method gives up rather than use the tsumo table.
                if (gyakuten_type == NORLATEC.GyakutenType.TUMO)
                {
                    //ロンの場合を拾えていない場合はここから抜ける
                    return urari_rank;
                }
            }

            int fu, hu, re;
            // The han here exclude ura dora, so hu + 2 below is the same win with two ura dora.
            // For example, 3 han 40 fu is queried as (3, 40) and (5, 40).
            Game.YakuDisplayUtil.getFuHanWithoutUraDora(agari, out fu, out hu, out re);

            if (m_current_gyakuten_info != null)
            {
                urari_rank.ura0_rank = m_current_gyakuten_info.GetAfterRank(gyakuten_type, hu, fu);
                urari_rank.ura2_rank = m_current_gyakuten_info.GetAfterRank(gyakuten_type, hu + 2, fu);
            }

            return urari_rank;
        }

        /// <summary>
        /// True only when the before-discard shanten was 0 or less and the after-discard shanten is
        /// anything but 0, for example a discard that leaves tenpai. It is false whenever either
        /// work object is missing.
        /// </summary>
        public bool isTenpaiTorazu()
        {
            bool isTt = false;
            var before = getMyBeforeDahaiShantenWork();
            if (before == null)
            {
                return isTt;
            }
            if (before.shanten > 0)
            {
                return isTt;
            }
            var after = getMyAfterDahaiShantenWork();
            if (after == null)
            {
                return isTt;
            }
            if (after.shanten == 0)
            {
                return isTt;
            }
            isTt = true;
            return isTt;
        }
    }
}
