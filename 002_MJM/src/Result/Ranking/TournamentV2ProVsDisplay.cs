/*
 * Shows a short head-to-head of two ranking plates, the player's and the pro's, taken from the
 * after-ranking. The constructor builds and stacks the plates in ranking order, or marks itself
 * finished at once if either entry is missing. Update then counts down the display time, Skip ends
 * it immediately, and Dispose releases the plates. Plates are built as in the ranking display, but
 * they show the member's best score and only the first one gets the pro-versus reward.
 */
using AEU = DraveBex;
using DraveBex;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Result.Ranking {

	public class TournamentV2ProVsDisplay : IDisposable {
        /// <summary>
        /// Only OTHER_BASE is used here, so every plate gets the same priority.
        /// </summary>
        private enum Priority {
            OTHER_BASE = 0,
            OTHER_DANI,
            MY_BASE,
            MY_DANI,
        }

        private RankingAvatarTextureLoader m_avatar_loader;
        
        /// <summary>
        /// May hold null entries when a plate couldn't be built, so every loop over it skips nulls.
        /// </summary>
        private List<RankingPlateSimple> m_plate_list = new List<RankingPlateSimple>();
        private Texture2D m_guest_texture;
        private AEAuthScreenManager m_screen_manager;

        private float m_timer;
        private bool  m_is_finished = false;

        private TournamentV2ProVsDisplay() {}

        public TournamentV2ProVsDisplay(
            TournamentV2Data in_tournament_data,
            RankingData_TournamentV2 in_ranking_data,
            uint in_my_user_id,
            RankingAvatarTextureLoader in_avatar_loader,
            AEAuthScreenManager in_screen_manager,
            float in_disp_time = 10.0f
        ) {
            this.m_avatar_loader  = in_avatar_loader;
            this.m_screen_manager = in_screen_manager;
            // Display time in seconds, counted down by Update; it defaults to 10.
            this.m_timer          = in_disp_time;

            this.m_guest_texture = UnityEngine.Resources.Load("Texture/CHARA/GUEST/CHARA_01") as Texture2D;

            // VS相手はプロと、ユーザー
            bool is_player = false;
            bool is_pro    = false;

            // Walks After in ranking order together with each entry's index, so the rank shown is
            // index + 1 and the higher-ranked plate is created first.
            foreach (var pair in in_ranking_data.After.Select((v, i) => new { v, i } ) ) {
                int reward = 0;
                // 先頭のプレート以外には配布スコアを表示しない
                if (this.m_plate_list.Count == 0) {
                    reward = in_tournament_data.ProVsInfo.RewardChip;
                }

                if (pair.v.UserID == in_my_user_id) {
                    // Only the first After entry for each of the two users is used, and later
                    // duplicates are skipped.
                    if (is_player) {
                        continue;
                    }

                    // 自分はユーザー情報をSearchして代入
                    var member = in_ranking_data.Members.Find(x => x.Info.UserID == in_my_user_id);
                    // If no member matches, Find yields null and createPlateFunc returns null for
                    // it.
                    this.m_plate_list.Add(this.createPlateFunc(member, pair.v, pair.i + 1, reward));

                    is_player = true;
                } else if (pair.v.UserID == in_tournament_data.ProVsInfo.ProUserID) {
                    if (is_pro) {
                        continue;
                    }

                    var member = in_ranking_data.Members.Find(x => x.Info.UserID == in_tournament_data.ProVsInfo.ProUserID);
                    this.m_plate_list.Add(this.createPlateFunc(member, pair.v, pair.i + 1, reward));

                    is_pro = true;
                }
            }

            // 失敗したら即時終了
            if (!is_player || !is_pro) {
                // Both the player and the pro must appear in After. Otherwise IsFinished is true
                // right away and no layout is done.
                this.m_is_finished = true;
                return;
            }

            // 位置も調整
            var first_plate = this.m_plate_list.FirstOrDefault(x => x != null);
            if (first_plate == null) {
                return;
            }
            // Plates are spaced by 1.2 times the first plate's height. For example, a height of
            // 100 gives an offset of 120, so the first plate sits at y 120 and the second at 0.
            float plate_height = first_plate.PlateBase.contentSize.y;
            float offset = plate_height * 1.2f;   // 20パーはマージンを開ける

            float start_pos = offset;
            foreach (var p in this.m_plate_list) {
                if (p == null) {
                    continue;
                }

                p.localPositionY = start_pos;
                start_pos       -= offset;
            }
        }

        public bool IsFinished { get { return this.m_is_finished; } }

        public void Dispose() {
            foreach (var plate in this.m_plate_list) {
                if (plate == null) {
                    continue;
                }
                plate.Dispose();
            }
            this.m_plate_list.Clear();
        }

        /// <summary>
        /// IsFinished turns true once the accumulated deltaTime reaches the display time.
        /// </summary>
        public void Update() {
            this.m_timer -= UnityEngine.Time.deltaTime;
            if (this.m_timer <= 0.0f) {
                this.m_is_finished = true;
            }
        }

        public void Skip() {
            this.m_is_finished = true;
        }

        /// <summary>
        /// Picks the red bar for a qualified entry and the normal bar otherwise, pauses its loop
        /// and attaches it at the middle-center of the safe area. It then fills in the name, level,
        /// rank, best score, reward and avatar. Returns null when the member or the element isn't
        /// of the V2 type.
        /// </summary>
        private RankingPlateSimple createPlateFunc(RankingMemberBase in_member, RankingElementBase in_element, int in_rank, int in_reward) {
            var member_info = in_member as RankingMember_TournamentV2;
            if (member_info == null) {
                return null;
            }

            var element_info = in_element as RankingElement_TournamentV2;
            if (element_info == null) {
                return null;
            }

            AEPlayer loop;
            
            if (element_info.IsQualified) {
                loop = AEItemCreator.CreateAEPlayar(
                    DraveBex.FileSets.RESULT.SEISEKI.CompList.RANK_BAR_RED_TOUR,
                    this.m_screen_manager
                );
            } else {
                loop = AEItemCreator.CreateAEPlayar(
                    DraveBex.FileSets.RESULT.SEISEKI.CompList.RANK_BAR_NORMAL_TOUR,
                    this.m_screen_manager
                );
            }

            loop.wrapMode = AEU.WrapMode.Loop;
            loop.Pause(); // loop再生を禁止させる
            loop.priority = (int)Priority.OTHER_BASE;

            // レイアウトに接続。位置は[0.5, 0.5] = [AEとUnityが一緒] = AEにあわせる
            DraveBex.AEFunctions.ConnectToLayoutPivot(
                loop.gameObject,
                this.m_screen_manager,
                DraveBex.LayoutBase.MIDDLE_CENTER,
                DraveBex.LayoutMode.SAFE_AREA
            );

            var plate = new RankingPlate_TournamentV2(
                loop, this.m_screen_manager, 
                element_info.UserID, element_info.CPUID,
                member_info.StagePlayCount, 
                member_info.BestScore,
                in_reward
            );
            plate.Name = member_info.Nickname;
            plate.Dani = member_info.Dani.daniLevel;
            plate.Rank = in_rank;

            // A member with zero stage plays has its rank hidden.
            if (member_info.StagePlayCount == 0) {
                plate.IsHideRank = true;
            }
            
            Texture texture;
            // Entries with UserID 0 or a nonzero CPU ID use the guest texture, and others use the
            // loaded avatar. If that avatar is not available yet, the plate's avatar is left
            // unset.
            if (element_info.UserID == 0 || element_info.CPUID != 0) {
                texture = this.m_guest_texture;
            } else {
                texture = this.m_avatar_loader.getLoadedAvatarTexture(element_info.UserID);
            }

            // テクスチャロード中に消えることがあるので TextureLoader.getLoadedAvatarTexture は null を返す
            if (texture != null) {
                plate.AvatarTexture = texture;
            }

            return plate;
        }
    }
}
