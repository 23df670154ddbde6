/*
 * Fills one V2 tournament ranking plate on top of the shared simple plate. At construction it
 * hides the YUSHO and TOPPA icon layers, writes the given score and shows the reward only when it
 * is positive. The property setters toggle those layers and write the score text by looking up
 * named layers in the plate's composition.
 */
using AE;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using UnityEngine;

namespace Result.Ranking {
    internal class RankingPlate_TournamentV2 : RankingPlateSimple {
        public RankingPlate_TournamentV2(
            AEPlayer in_base_auth, 
            AEAuthScreenManager in_manager, 
            int in_user_id, 
            int in_cpu_id,
            int in_play_count,
            int in_best_score,
            int in_rank_reward
        ) : base(in_base_auth, in_manager, in_user_id, in_cpu_id) {
            this.IsDispYushoIcon = false;
            this.IsDispToppaIcon = false;

            this.Score = in_best_score;

            // When the reward is above 0, the SHOUKIN layer is shown and the reward is written
            // into GET_GOLD__TEXT. For 0 or less the layer is hidden, and a missing layer leaves
            // both untouched.
            ILayer layer = in_base_auth.composition.FindLayerByName("SHOUKIN");
            if (layer != null) {
                if (in_rank_reward > 0) {
                    // 配布スコアのレイヤーON
                    layer.videoActive = true;

                    FontFootage textsTruth = in_base_auth.FindTextLayer("GET_GOLD__TEXT");
                    if (textsTruth != null) {
                        // 配布スコアをテキストフォントに入力
                        textsTruth.Text = string.Format("{0}" , in_rank_reward );
                    }
                } else {
                    layer.videoActive = false;   // 配布スコアのレイヤーOFF
                }
            }
        }

        /// <summary>
        /// Hides the base Dispose only to forward to it. A call made through a RankingPlateSimple
        /// reference reaches the base method directly.
        /// </summary>
        public new void Dispose() {
            base.Dispose();
        }

        /// <summary>
        /// Each setter below does nothing when the plate has no base player or when the named layer
        /// isn't found.
        /// </summary>
        public bool IsDispYushoIcon {
            set {
                if (this.m_base == null) {
                    return;
                }

                ILayer layer = this.m_base.composition.FindLayerByName("YUSHO");
                if (layer != null) {
                    layer.videoActive = value;
                }
            }
        }

        public bool IsDispToppaIcon {
            set {
                if (this.m_base == null) {
                    return;
                }

                ILayer layer = this.m_base.composition.FindLayerByName("TOPPA");
                if (layer != null) {
                    layer.videoActive = value;
                }
            }
        }

        /// <summary>
        /// Passes false to getScoreString where ScoreWithPlusSign passes true. Both write through
        /// ScoreText.
        /// </summary>
        public int Score {
            set { 
                this.ScoreText = LeagueScoreDisplay.getScoreString(value, false);
            }
        }

        public int ScoreWithPlusSign {
            set {
                this.ScoreText = LeagueScoreDisplay.getScoreString(value, true);
            }
        }

        public string ScoreText {
            set {
                if (this.m_base == null) {
                    return;
                }

                FontFootage scoreTruth = this.m_base.FindTextLayer("SCORE__TEXT");
                if (scoreTruth != null) {
                    scoreTruth.Text = value;
                }
            }
        }
    }
}
