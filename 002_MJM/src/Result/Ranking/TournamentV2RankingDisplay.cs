/*
 * Runs the animated V2 tournament ranking by handing four callbacks to the shared generic ranking
 * display, which holds the plates. createPlateFunc builds each plate, and updatePlateFunc fills in
 * avatars that become available later. onMoveStart hides the player's icons, and onMoveEnd writes
 * the player's final score and, when the rank changed, reports the plate position through
 * OnRankingScrollEnd. Update, ReqStart and Skip just forward to the inner display; after Dispose
 * they do nothing, IsFinished reads true and both ranks read 0.
 */
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using Sound;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Result.Ranking {

    /// <summary>
    /// Adds nothing to the generic base and only fixes the member and element types to the V2 ones.
    /// </summary>
    internal class TournamentV2RankingDisplay_Impl : RankingDisplayBase<RankingMember_TournamentV2, RankingElement_TournamentV2> {
        public TournamentV2RankingDisplay_Impl(
            RankingData_TournamentV2 in_ranking_data,
            uint in_my_user_id,
            FuncArgs in_func_args
        ) : base(in_ranking_data, in_my_user_id, in_func_args) {
		}
	}

	public class TournamentV2RankingDisplay : IDisposable {
        private enum Priority {
            OTHER_BASE = 0,
            OTHER_DANI,
            MY_BASE,
            MY_DANI,
        }
        
		/// <summary>
		/// Raised by onMoveEnd with the local position of the player's plate, and only when the
		/// player's rank changed.
		/// </summary>
		public delegate void OnRankingScrollEndHandler( Vector3 in_flash_position );
		public OnRankingScrollEndHandler OnRankingScrollEnd;

		private TournamentV2RankingDisplay_Impl m_impl;
		private RankingAvatarTextureLoader m_avatar_loader;

		private Texture2D m_guest_texture;

        private AEAuthScreenManager m_screen_manager;

        /// <summary>
        /// Read once from the schedule. It decides between the YUSHO and TOPPA icon for qualified
        /// entries.
        /// </summary>
        private Tournament.StageID m_stage_id;
        
        public TournamentV2RankingDisplay(
			TournamentV2Data.V2ScheduleData in_schedule_data,
			RankingData_TournamentV2 in_ranking_data,
			uint in_my_user_id,
			RankingAvatarTextureLoader in_avatar_loader,
			AEAuthScreenManager in_screen_manager
		) {
            this.m_avatar_loader  = in_avatar_loader;
			this.m_screen_manager = in_screen_manager;

            this.m_stage_id = in_schedule_data.CurrentStageID;

			this.m_guest_texture = UnityEngine.Resources.Load("Texture/CHARA/GUEST/CHARA_01") as Texture2D;

            // These four methods are the only hooks into the base display, and all plate content
            // comes from them.
            RankingDisplayBase<RankingMember_TournamentV2, RankingElement_TournamentV2>.FuncArgs func_args = new RankingDisplayBase<RankingMember_TournamentV2, RankingElement_TournamentV2>.FuncArgs(
                this.createPlateFunc,
                this.updatePlateFunc,
                this.onMoveStart,
                this.onMoveEnd
            );

            this.m_impl = new TournamentV2RankingDisplay_Impl(in_ranking_data, in_my_user_id, func_args);
		}

		private TournamentV2RankingDisplay() { }

        /// <summary>
        /// Unlike the head-to-head display, this plate shows the element's Score and Reward, gives
        /// the player's own bar a higher priority and shows a stage icon for qualified entries.
        /// Returns null when either argument isn't of the V2 type.
        /// </summary>
        private RankingPlateSimple createPlateFunc(RankingMemberBase in_member, RankingElementBase in_element, int in_rank, uint in_my_user_id){
			var member_info = in_member as RankingMember_TournamentV2;
            if (member_info == null) {
                return null;
            }

			var element_info = in_element as RankingElement_TournamentV2;
			if ( element_info == null ) {
				return null;
			}

			AEPlayer loop;

			// 掲示板の背景の色
			if ( element_info.IsQualified ) {
				loop = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.RANK_BAR_RED_TOUR, m_screen_manager);
			} else {
				// 通常掲示板
				loop = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.RANK_BAR_NORMAL_TOUR, m_screen_manager);
			}

			loop.wrapMode = AEU.WrapMode.Loop;
			loop.Pause();	// loop再生を禁止させる

			// The player's own bar gets MY_BASE, which is above the OTHER_BASE used for everyone
			// else.
			if (member_info.Info.UserID == this.m_impl.MyUserID ) {
				loop.priority = (int)Priority.MY_BASE;
			} else {
				loop.priority = (int)Priority.OTHER_BASE;
			}


			AEFunctions.ConnectToLayoutPivot(loop.gameObject, m_screen_manager, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA );	// レイアウトに接続。位置は[0.5, 0.5] = [AEとUnityが一緒] = AEにあわせる

            RankingPlate_TournamentV2 plate = new RankingPlate_TournamentV2(
				loop, 
				m_screen_manager, 
				element_info.UserID, 
				element_info.CPUID,
                member_info.StagePlayCount, 
                element_info.Score, 
				element_info.Reward
			);
            plate.Name = member_info.Nickname;
            plate.Dani = member_info.Dani.daniLevel;
            plate.Rank = in_rank;
			if ( member_info.StagePlayCount == 0 ) {
				plate.IsHideRank = true;
			}

			if (element_info.IsQualified) {

				// Qualified entries show YUSHO in the Final stage and TOPPA in any other stage.
				if ( this.m_stage_id == Tournament.StageID.Final ) {
					plate.IsDispYushoIcon = true;
				} else {
					plate.IsDispToppaIcon = true;
				}
			}

            UnityEngine.Texture texture;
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


		/// <summary>
		/// Retries missing avatars. For each plate whose base object is active and which still has
		/// no avatar sprite, it sets the texture once the loader has one; plates without a base or
		/// with an inactive base are skipped.
		/// </summary>
		private void updatePlateFunc( List<RankingPlateSimple> in_plate_list ) {
            foreach (var plate in in_plate_list) {
                var chara_loop = plate.PlateBase;
                if (chara_loop == null) {
                    continue;
                }

                if (!chara_loop.gameObject.activeSelf) {
                    continue;
                }

                if (plate.AvatarSprite == null) {
                    var texture = this.m_avatar_loader.getLoadedAvatarTexture(plate.UserID);
                    if (texture != null) {
                        plate.AvatarTexture = texture;
                    }
                }
            }
		}

        /// <summary>
        /// Returns the first plate with the given user ID. Returns null when nothing matches or
        /// when the match isn't a V2 plate.
        /// </summary>
        private RankingPlate_TournamentV2 searchPlateByUserID(List<RankingPlateSimple> in_plate_list, uint in_user_id) {
            foreach (var plate in in_plate_list) {
                if (plate == null) {
                    continue;
                }

                if (plate.UserID != in_user_id) {
                    continue;
                }

                return plate as RankingPlate_TournamentV2;
            }

            return null;
        }
        
        /// <summary>
        /// Hides the player's YUSHO and TOPPA icons when the move starts.
        /// </summary>
        private void onMoveStart( List<RankingPlateSimple> in_plate_list, RankingDataBase<RankingMember_TournamentV2, RankingElement_TournamentV2> in_ranking_data ) {
            var plate = searchPlateByUserID(in_plate_list, this.m_impl.MyUserID);
            if (plate != null) {
                plate.IsDispToppaIcon = false;
                plate.IsDispYushoIcon = false;
            }
        }


		private void onMoveEnd( List<RankingPlateSimple> in_plate_list, RankingDataBase<RankingMember_TournamentV2, RankingElement_TournamentV2> in_ranking_data ) {
			var my_plate = searchPlateByUserID(in_plate_list, this.m_impl.MyUserID);
			if ( my_plate != null ) {
				// 最後にスコアを表示
				foreach (var elem in in_ranking_data.After) {
					// Uses the player's first entry in the after-ranking.
					if (elem.UserID == my_plate.UserID) {
						my_plate.Score = elem.Score;
						break;
					}
				}
			}

			// The event and the stop sound happen only when a handler is set and the before and
			// after ranks differ, for example 5 to 3 but not 4 to 4.
			if (this.OnRankingScrollEnd != null && this.PlayerBeforeRank != this.PlayerAfterRank ) {
                var flash_plate = searchPlateByUserID(in_plate_list, this.m_impl.MyUserID);
                if( flash_plate != null )
                {
                    OnRankingScrollEnd(flash_plate.PlateBase.gameObject.transform.localPosition);
                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_CMN_STOP, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                }
            }
        }

		public void Dispose() {
			if (this.m_impl != null) {
				this.m_impl.Dispose();
				this.m_impl = null;
			}
		}

		public void Update() { if (this.m_impl != null) this.m_impl.Update(); }
		public void ReqStart() { if (this.m_impl != null) this.m_impl.ReqStart(); }
		public void Skip() { if (this.m_impl != null) this.m_impl.Skip(); }

		public int PlayerBeforeRank { get { return this.m_impl == null ? 0 : this.m_impl.PlayerBeforeRank; } }
		public int PlayerAfterRank { get { return this.m_impl == null ? 0 : this.m_impl.PlayerAfterRank; } }

		/// <summary>
		/// Reads true once the display has been disposed.
		/// </summary>
		public bool IsFinished { get { return this.m_impl == null || this.m_impl.IsFinished; } }
    }
}
