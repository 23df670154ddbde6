/*
 * Fills the tournament border panel with the border's last update date, the border score and how
 * many points the player still needs to reach it. The constructor shows the gap for the score
 * before the last game, then stores the total that includes the last game. A later call to
 * updateRestScoreDisp then moves the display to the new gap. When the border data is absent, the
 * panel shows placeholder text instead of numbers.
 */
using System;
using MJM;
using UnityEngine;
using DraveBex;
using Result;

namespace Tournament
{
    public class BorderDisplay : IDisposable
    {
        private TournamentData.UserScore m_user_score;
        private TournamentData.BorderData m_border_data;
        private int m_before_score;

        private AEPlayer m_base_auth;

        /// <summary>
        /// The score that updateRestScoreDisp measures against the border. The constructor sets it
        /// twice so the first and later displays show the before and after gaps.
        /// </summary>
        private int m_current_score_for_calc_rest_score;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_user_score">ユーザースコア</param>
        /// <param name="in_border_data">ボーダーデータ</param>
        /// <param name="in_base_auth">AE</param>
        public BorderDisplay(TournamentData.UserScore in_user_score, TournamentData.BorderData in_border_data, AEPlayer in_base_auth)
        {
            m_user_score = in_user_score;
            m_border_data = in_border_data;
            // A missing previous total counts as 0.
            m_before_score = m_user_score.TotalScoreBefore == null ? 0 : m_user_score.TotalScoreBefore.Value;

            m_base_auth = in_base_auth;

            if (m_border_data == null)
            {
                // ネットワーク通信がエラーになった場合
                setLayerText(m_base_auth, "DATE__TEXT", string.Empty);
                setLayerText(m_base_auth, "BORDER_SCORE__TEXT", "集計中");
            }
            else
            {
                setLayerText(m_base_auth, "DATE__TEXT", "データ集計日：" + m_border_data.LastUpdateTime);
                // The border score is formatted with the flag true, unlike the flag false used for
                // the gap.
                setLayerText(m_base_auth, "BORDER_SCORE__TEXT", Result.LeagueScoreDisplay.getScoreString(m_border_data.BorderScore, true));
            }

            // Example: before 12000, last game 3000, border 20000. The constructor shows 8000
            // needed, and the next updateRestScoreDisp shows 5000.
            m_current_score_for_calc_rest_score = m_before_score;
            updateRestScoreDisp();
            m_current_score_for_calc_rest_score = m_before_score + m_user_score.LastGameScore;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // Only drops the references and does not change the layers already written.
            m_base_auth = null;
            
            m_user_score = null;
            m_border_data = null;
        }

        public void updateRestScoreDisp()
        {
            string my_border_score = string.Empty;
            bool is_kennai = false;

            // Without border data the gap is shown as "---" and the KENNAI layer is hidden.
            if (m_border_data == null)
            {
                // ネットワーク通信がエラーになった場合
                my_border_score = "---";
            }
            else
            {
                int need_to_border = getNeedScoreToBorder(m_current_score_for_calc_rest_score);
                // A gap of zero or less means the player is at or above the border. The number
                // text is then cleared and the KENNAI layer shown instead.
                if (need_to_border > 0)
                {
                    my_border_score = Result.LeagueScoreDisplay.getScoreString(need_to_border, false);
                }
                else
                {
                    // ボーダー圏内
                    is_kennai = true;
                }
            }

            setLayerText(m_base_auth, "MY_BORDER__TEXT", my_border_score);

            // Missing layers are skipped here, just as in setLayerText.
            AE.ILayer ken_nai_layer = DraveBex.AEFunctions.FindLayer(m_base_auth, "KENNAI");
            if (ken_nai_layer != null)
            {
                ken_nai_layer.videoActive = is_kennai;
            }
        }

        /// <summary>
        /// テキストレイヤにテキストをセットする
        /// </summary>
        private void setLayerText(AEPlayer player, string in_layer, string in_text)
        {
            // Layers that cannot be found are skipped, so a composition without a given text layer
            // just keeps its content.
            AEWidget.Footage.FontFootage layer = player.FindTextLayer(in_layer);
            if (layer != null)
            {
                layer.Text = in_text;
            }
        }

        /// <summary>
        /// ボーダーに乗るまでに必要なスコア
        /// </summary>
        private int getNeedScoreToBorder(int in_score)
        {
            // Positive while the score is below the border. For example, 20000 minus 15000 gives
            // 5000. It reads m_border_data, so the only caller checks that field for null first.
            int to_border = m_border_data.BorderScore - in_score;

            return to_border;
        }
    }
}
