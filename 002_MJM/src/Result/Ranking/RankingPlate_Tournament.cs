/*
 * A ranking plate for the tournament result screen, built on the simple plate, that writes into
 * the text and icon layers of its animation. The constructor writes a play-count fraction and
 * recolors it once the count reaches the total. The setters switch the win and advance icon layers
 * on or off and write the score text. Every setter returns without effect when the base animation
 * is gone or the named layer is missing.
 */
using DraveBex;
using DraveBex.FileSets;
using AEWidget;
using MJM;
using UnityEngine;
using AEWidget.Footage;

namespace Result.Ranking
{
    class RankingPlate_Tournament : RankingPlateSimple
    {
        /// <summary>
        /// Color used for the play-count text once every game of the stage has been played.
        /// </summary>
        readonly Color SHOUKA_MAX_COLOR = new Color32(0xF0, 0x00, 0xFF, 0xFF);

        public RankingPlate_Tournament(AEPlayer in_base_auth, AEAuthScreenManager in_manager, int in_user_id, int in_cpu_id, int in_play_count, int in_total_play_count)
            : base(in_base_auth, in_manager, in_user_id, in_cpu_id)
        {
            AEWidget.Footage.FontFootage shouka_text = in_base_auth.FindTextLayer("SHOUKA__TEXT");
            if (shouka_text != null)
            {
                // For example, 3 games played out of 5 shows as "3/5".
                shouka_text.Text = in_play_count.ToString() + "/" + in_total_play_count.ToString();
                
                // Uses >=, so 6/5 is tinted as well as 5/5. Below the total the layer keeps the
                // color the composition gives it.
                if (in_play_count >= in_total_play_count)
                {
                    shouka_text.FontColor = SHOUKA_MAX_COLOR;
                }
            }
        }

        /// <summary>
        /// Hides the base Dispose rather than overriding it, so it runs only through a
        /// RankingPlate_Tournament reference, and it adds nothing to the base call.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// 優勝アイコンを表示するか
        /// </summary>
        public bool IsDispYushoIcon
        {
            set
            {
                if (m_base == null)
                {
                    return;
                }

                // Looked up by name on every set, so the value is simply dropped if the
                // composition has no such layer.
                AE.ILayer yusho_layer = m_base.composition.FindLayerByName("YUSHO");
                if (yusho_layer != null)
                {
                    yusho_layer.videoActive = value;
                }
            }
        }

        /// <summary>
        /// 突破アイコンを表示するかどうか
        /// </summary>
        public bool IsDispToppaIcon
        {
            set
            {
                if (m_base == null)
                {
                    return;
                }

                AE.ILayer toppa_layer = m_base.composition.FindLayerByName("TOPPA");
                if (toppa_layer != null)
                {
                    toppa_layer.videoActive = value;
                }
            }
        }

        public int Score
        {
            set
            {
                // Formats with the flag false and writes the result through ScoreText, so the null
                // and missing-layer checks live in one place.
                ScoreText = LeagueScoreDisplay.getScoreString(value, false);
            }
        }

        public int ScoreWithPlusSign
        {
            set
            {
                // Same as Score, except the formatter's second argument is true.
                ScoreText = LeagueScoreDisplay.getScoreString(value, true);
            }
        }
        public string ScoreText
        {
            set
            {
                if (m_base == null)
                {
                    return;
                }

                // The layer named SCORE__TEXT receives both formatted numbers and the plain "???"
                // mask set by the display.
                AEWidget.Footage.FontFootage score_layer = m_base.FindTextLayer("SCORE__TEXT");
                if (score_layer != null)
                {
                    score_layer.Text = value;
                }
            }
        }
    }
}
