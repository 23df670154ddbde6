/*
 * Runs the tournament ranking scroll on the result screen by wrapping a generic ranking display
 * and giving it four callbacks. One callback builds a plate for each ranking entry, one refreshes
 * avatars on update, and two fire when the rank move starts and ends. The constructor reads the
 * schedule's total game count and current stage, which the plate callback uses. The public methods
 * forward to the wrapped display and do nothing after Dispose. The end-of-move callback rewrites
 * the player's score and raises OnRankingScrollEnd when the player's rank changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MJM.Network;
using MJM.Network.Playdata;
using AEWidget;
using AEWidget.Footage;
using AE;
using MJM;
using DraveBex;
using DraveBex.FileSets;
using FileSets = DraveBex.FileSets;
using Result;

namespace Result.Ranking
{
    /// <summary>
    /// Closes the generic base over the tournament member and element types and adds no behavior of
    /// its own.
    /// </summary>
    class TournamentRankingDisplay_Impl : RankingDisplayBase<RankingMember_Tournament, RankingElement_Tournament>
    {
        public TournamentRankingDisplay_Impl(RankingData_Tournament in_ranking_data, uint in_my_user_id, FuncArgs in_func_args) : base(in_ranking_data, in_my_user_id, in_func_args)
        {
        }
    }

    /// <summary>
    /// ランキング表示クラス
    /// </summary>
    public class TournamentRankingDisplay : System.IDisposable
    {
        /// <summary>
        /// Render priorities for plate players. createPlateFunc gives MY_BASE to the player's own
        /// plate and OTHER_BASE to every other plate.
        /// </summary>
        private enum Priority : int
        {
            OTHER_BASE = 0,
            OTHER_DANI = 1,
            MY_BASE = 2,
            MY_DANI = 3,
        }
        
        public delegate void OnRankingScrollEndHandler(UnityEngine.Vector3 in_flash_position);
        /// <summary>
        /// Invoked from onMoveEnd only when the player's before and after ranks differ, with the
        /// local position of the player's plate.
        /// </summary>
        public OnRankingScrollEndHandler OnRankingScrollEnd = null;

        /// <summary>
        /// Set to null by Dispose. Every public member checks it before forwarding.
        /// </summary>
        private TournamentRankingDisplay_Impl m_impl;

        private RankingAvatarTextureLoader m_avatar_loader;
        private UnityEngine.Texture2D m_guest_texture;
        private AEAuthScreenManager m_screen_manager;

        private int m_total_play_count;
        private Tournament.StageID m_stage_id;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_schedule_data">スケジュールデータ</param>
        /// <param name="in_ranking_data">ランキングデータ</param>
        /// <param name="in_my_user_id">自分のユーザーID</param>
        /// <param name="in_avatar_loader">アバターロード用</param>
        /// <param name="in_screen_manager">マネージャー</param>
        public TournamentRankingDisplay(TournamentData.ScheduleData in_schedule_data, RankingData_Tournament in_ranking_data, uint in_my_user_id,
                                    RankingAvatarTextureLoader in_avatar_loader, AEAuthScreenManager in_screen_manager)
        {
            m_avatar_loader = in_avatar_loader;
            m_screen_manager = in_screen_manager;

            // The stage's total games is the number of per-game score multipliers. For example,
            // five multipliers make plates show counts out of 5.
            m_total_play_count = in_schedule_data.ScoreMultiplierList.Count;
            m_stage_id = in_schedule_data.CurrentStageID;

            // Fallback avatar for CPU entries and entries with user ID 0. If the load or the cast
            // yields null, those plates keep the avatar their composition already has.
            m_guest_texture = UnityEngine.Resources.Load("Texture/CHARA/GUEST/CHARA_01") as UnityEngine.Texture2D;
            
            RankingDisplayBase<RankingMember_Tournament, RankingElement_Tournament>.FuncArgs func_args =
                new RankingDisplayBase<RankingMember_Tournament, RankingElement_Tournament>.FuncArgs(
                    new CreatePlateFunc(createPlateFunc), new UpdatePlateFunc(updatePlateFunc),
                    new PlateTriggerFunc<RankingMember_Tournament, RankingElement_Tournament>(onMoveStart), new PlateTriggerFunc<RankingMember_Tournament, RankingElement_Tournament>(onMoveEnd));

            // The callbacks read m_total_play_count, m_stage_id and m_guest_texture, so these
            // fields are set before the wrapped display is built.
            m_impl = new TournamentRankingDisplay_Impl(in_ranking_data, in_my_user_id, func_args);
        }

        /// <summary>
        /// Private, so the display cannot be created without schedule and ranking data.
        /// </summary>
        private TournamentRankingDisplay()
        {
        }

        /// <summary>
        /// プレートを返す関数
        /// </summary>
        /// <param name="in_member">RankingMember</param>
        /// <param name="in_element">RankingElement</param>
        /// <param name="in_rank">指定順位</param>
        /// <param name="in_my_user_id">自分のユーザーID</param>
        /// <returns>生成したプレート</returns>
        private RankingPlateSimple createPlateFunc(RankingMemberBase in_member, RankingElementBase in_element, int in_rank, uint in_my_user_id)
        {
            // If either argument is not the tournament type, no plate is built and null is
            // returned.
            RankingMember_Tournament member = in_member as RankingMember_Tournament;
            if (member == null)
            {
                return null;
            }

            RankingElement_Tournament element = in_element as RankingElement_Tournament;
            if (element == null)
            {
                return null;
            }

            AEPlayer player;
            // Qualified entries get the red bar composition and all others get the normal one.
            if (element.IsQualified)
            {
                player = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.RANK_BAR_RED_TOUR, m_screen_manager);
            }
            else
            {
                player = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.RANK_BAR_NORMAL_TOUR, m_screen_manager);
            }
            // Set to loop and then paused, so a fresh plate stays on a still frame.
            player.wrapMode = WrapMode.Loop;
            player.Pause();
            
            // Own-plate detection here uses member.Info.UserID against the wrapped display's ID,
            // while the score masking below compares element.UserID with the passed-in ID.
            if (member.Info.UserID == m_impl.MyUserID)
            {
                player.priority = (int)Priority.MY_BASE;
            }
            else
            {
                player.priority = (int)Priority.OTHER_BASE;
            }

            // Anchors the plate's object to the screen's middle-center pivot.
            AEFunctions.ConnectToLayoutPivot(player.gameObject, m_screen_manager, LayoutBase.MIDDLE_CENTER);

            RankingPlate_Tournament plate = new RankingPlate_Tournament(player, m_screen_manager, element.UserID, element.CPUID, member.PlayCount, m_total_play_count);
            plate.Name = member.Nickname;
            plate.Dani = member.Dani.daniLevel;
            plate.Rank = in_rank;
            // A member with zero games this stage shows no rank number, even though Rank was
            // assigned just above.
            if (member.PlayCount == 0)
            {
                // 未プレイなら順位を表示しない
                plate.IsHideRank = true;
            }

            // Only the entry matching in_my_user_id shows its number, without a plus sign. Every
            // other entry shows "???" until the move ends.
            if (element.UserID == in_my_user_id)
            {
                // 自分のスコアのみ表示
                plate.Score = element.Score;
            }
            else
            {
                plate.ScoreText = "???";
            }
            // 昇格対象ならアイコンを出す
            if (element.IsQualified)
            {
                // A qualified entry shows the win icon in the final stage and the advance icon in
                // any other stage. Unqualified entries leave both layers as the composition has
                // them.
                plate.IsDispYushoIcon = m_stage_id == Tournament.StageID.Final;
                plate.IsDispToppaIcon = m_stage_id != Tournament.StageID.Final;
            }

            
            UnityEngine.Texture avatar;
            // User ID 0 or a non-zero CPU ID takes the guest texture. A real user takes whatever
            // avatar the loader has finished, which may still be null here and is tried again in
            // updatePlateFunc.
            if (element.UserID == 0 || element.CPUID != 0)
            {
                avatar = m_guest_texture;
            }
            else
            {
                avatar = m_avatar_loader.getLoadedAvatarTexture(element.UserID);
            }

            if (avatar != null)
            {
                plate.AvatarTexture = avatar;
            }
            
            return plate;
        }

        /// <summary>
        /// プレートを更新する関数
        /// </summary>
        /// <param name="in_plate_list">プレートリスト</param>
        private void updatePlateFunc(List<RankingPlateSimple> in_plate_list)
        {
            // On each update, active plates that still have no avatar sprite ask the loader again,
            // so avatars that finish loading after the plate was created still appear. Plates
            // without a player or with an inactive object are skipped.
            foreach (RankingPlateSimple plate in in_plate_list)
            {
                AEPlayer player = plate.PlateBase;
                if (player == null)
                {
                    continue;
                }
                if (!player.gameObject.activeSelf)
                {
                    continue;
                }

                if (plate.AvatarSprite == null)
                {
                    UnityEngine.Texture avatar = m_avatar_loader.getLoadedAvatarTexture(plate.UserID);
                    if (avatar != null)
                    {
                        plate.AvatarTexture = avatar;
                    }
                }
            }
        }

        /// <summary>
        /// ユーザーIDからプレートを探す
        /// </summary>
        /// <param name="in_plate_list">プレートのリスト</param>
        /// <param name="in_user_id">指定ユーザーID</param>
        /// <returns>見つかったプレート</returns>
        private RankingPlate_Tournament searchPlateByUserID(List<RankingPlateSimple> in_plate_list, uint in_user_id)
        {
            // Linear scan that returns the first plate with the given user ID. The result is null
            // if no plate matches or if the match is not a tournament plate.
            foreach (RankingPlateSimple plate in in_plate_list)
            {
                if (plate == null)
                {
                    continue;
                }
                if (plate.UserID != in_user_id)
                {
                    continue;
                }
                return plate as RankingPlate_Tournament;
            }
            return null;
        }

        /// <summary>
        /// 順位移動開始
        /// </summary>
        /// <param name="in_plate_list">プレートのリスト</param>
        /// <param name="in_ranking_data">ランキングデータ</param>
        private void onMoveStart(List<RankingPlateSimple> in_plate_list, RankingDataBase<RankingMember_Tournament, RankingElement_Tournament> in_ranking_data)
        {
            // The player's own plate is located by its user ID from the wrapped display.
            RankingPlate_Tournament plate = searchPlateByUserID(in_plate_list, m_impl.MyUserID);
            if (plate != null)
            {
                // スクロール開始したら昇格アイコンを消す
                plate.IsDispToppaIcon = false;
                plate.IsDispYushoIcon = false;
            }
        }

        /// <summary>
        /// 順位移動終了
        /// </summary>
        /// <param name="in_plate_list">プレートのリスト</param>
        /// <param name="in_ranking_data">ランキングデータ</param>
        private void onMoveEnd(List<RankingPlateSimple> in_plate_list, RankingDataBase<RankingMember_Tournament, RankingElement_Tournament> in_ranking_data)
        {
            // When the move ends, the player's plate takes its score from the After list. If no
            // After element has that user ID, the earlier score stays.
            RankingPlate_Tournament plate = searchPlateByUserID(in_plate_list, m_impl.MyUserID);

            if (plate != null)
            {
                // ここでスコア書き換え
                foreach (RankingElement_Tournament element in in_ranking_data.After)
                {
                    if (element.UserID == plate.UserID)
                    {
                        // Uses Score, so the formatter flag stays false, as it is for the plate's
                        // first score.
                        plate.Score = element.Score;
                        break;
                    }
                }
            }

            if (OnRankingScrollEnd != null)
            {
                // The effect and stop sound are triggered only when the ranks differ. For example,
                // staying at rank 4 raises nothing, and a move from 6 to 3 raises the event once.
                if (PlayerBeforeRank != PlayerAfterRank)
                {
                    // 順位変動があった場合は結果発表エフェクトを表示する

                    RankingPlate_Tournament my_plate = searchPlateByUserID(in_plate_list, m_impl.MyUserID);
                    if (my_plate != null)
                    {
                        // Passes the local position of the plate's object, not its world position.
                        OnRankingScrollEnd(my_plate.PlateBase.gameObject.transform.localPosition);

                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_CMN_STOP, SoundManager.SourceCategory.SE_2D, false, 0.0f, null);
                    }
                }
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // A second call does nothing because m_impl has been cleared.
            if (m_impl != null)
            {
                m_impl.Dispose();
                m_impl = null;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            if (m_impl != null)
            {
                m_impl.Update();
            }
        }

        /// <summary>
        /// 開始リクエスト
        /// </summary>
        public void ReqStart()
        {
            if (m_impl != null)
            {
                m_impl.ReqStart();
            }
        }

        /// <summary>
        /// 即座に終了させる
        /// </summary>
        public void Skip()
        {
            if (m_impl != null)
            {
                m_impl.Skip();
            }
        }

        /// <summary>
        /// プレイヤー移動前の順位
        /// </summary>
        public int PlayerBeforeRank
        {
            // Returns 0 once the display is disposed.
            get
            {
                if (m_impl == null)
                {
                    return 0;
                }
                return m_impl.PlayerBeforeRank;
            }
        }

        /// <summary>
        /// プレイヤー移動後の順位
        /// </summary>
        public int PlayerAfterRank
        {
            get
            {
                if (m_impl == null)
                {
                    return 0;
                }
                return m_impl.PlayerAfterRank;
            }
        }

        /// <summary>
        /// 終了したか
        /// </summary>
        public bool IsFinished
        {
            // A disposed display reports true.
            get
            {
                if (m_impl == null)
                {
                    return true;
                }
                return m_impl.IsFinished;
            }
        }
    }

}
