/*
 * Extends the simple plate with league extras: promotion and demotion icons, a score text and an
 * optional next-score message, each toggled or filled through named layers of the plate's
 * composition. The constructor hides the message and both icons so that a new plate starts with
 * none of them shown.
 */
using UnityEngine;


namespace Result.Ranking {
    /// <summary>
    /// リーグランキング用のプレート
    /// </summary>
    internal class RankingPlate_League : RankingPlateSimple {

        // インスタンス化と同時に非表示にしておく
        public RankingPlate_League(DraveBex.AEPlayer in_base_auth, AEAuthScreenManager in_manager, int in_user_id, int in_cpu_id)
            : base(in_base_auth, in_manager, in_user_id, in_cpu_id) {
            // スコアメッセージと値を空に
            setNextScoreMessage(string.Empty, 0);

            // 昇級降級アイコンを消しておく
            IsDispPromotionIcon = false;
            IsDispDemotionIcon = false;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public new void Dispose() {
            // Declared with new rather than override, so this runs only through a
            // RankingPlate_League reference; it only forwards to the virtual base Dispose, so the
            // sprites and the player are released either way.
            base.Dispose();
        }

        /// <summary>
        /// 昇級アイコンの表示状態
        /// </summary>
        public bool IsDispPromotionIcon {
            set {
                if (m_base == null) {
                    return;
                }

                // Shows or hides the LEVEL_UP layer; the demotion setter below does the same for
                // LEVEL_DOWN.
                DraveBex.AEFunctions.SetVisibleLayerSwitch(m_base.composition, "LEVEL_UP", value);
            }
        }

        /// <summary>
        /// 降級アイコンの表示状態
        /// </summary>
        public bool IsDispDemotionIcon {
            set {
                if (m_base == null) {
                    return;
                }

                DraveBex.AEFunctions.SetVisibleLayerSwitch(m_base.composition, "LEVEL_DOWN", value);
            }
        }

        /// <summary>
        /// スコア
        /// </summary>
        public int Score {
            set {
                if (m_base == null) {
                    return;
                }

                var font = m_base.FindTextLayer("SCORE__TEXT");
                if (font != null) {
                    // Uses the same LeagueScoreDisplay formatting, with false, as the next-score
                    // value.
                    font.Text = LeagueScoreDisplay.getScoreString(value, false);
                }
            }
        }

        /// <summary>
        /// 次のスコアの状況を表示する
        /// </summary>
        /// <param name="in_message">表示するメッセージ</param>
        /// <param name="in_next_value">次の値</param>
        public void setNextScoreMessage(string in_message, int in_next_value) {
            if (m_base == null) {
                return;
            }

            // An empty or null message hides the whole SCORE_MES layer and leaves the texts
            // untouched, so in_next_value is ignored.
            if (string.IsNullOrEmpty(in_message)) {
                DraveBex.AEFunctions.SetVisibleLayerSwitch(m_base.composition, "SCORE_MES", false);
                return;
            } else {
                DraveBex.AEFunctions.SetVisibleLayerSwitch(m_base.composition, "SCORE_MES", true);
            }

            var message_font = m_base.FindTextLayer("NEXT_SCORE__TEXT");
            if (message_font != null) {
                message_font.Text = in_message;
            }

            // The value goes into a separate text layer from the message, formatted like Score.
            var value_font = m_base.FindTextLayer("NEXT_SCORE2__TEXT");
            if (value_font != null) {
                value_font.Text = LeagueScoreDisplay.getScoreString(in_next_value, false);
            }
        }
    }
}
