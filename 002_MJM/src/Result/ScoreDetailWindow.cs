/*
 * Builds a looping result-window animation on the ItemMenu screen and fills its text layers from
 * one ScoreDetailData: the points, the rank followed by 位, the base score, the rank score and
 * their sum. Dispose releases the player and may safely be called twice.
 */
using AEU = DraveBex;
namespace Result
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Prj;
    using MJM.Event;
    using MJM;


    /// <summary>
    /// 得点詳細表示ウィンドウ
    /// </summary>
    public class ScoreDetailWindow : IDisposable
    {
        #region 公開

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public ScoreDetailWindow(ScoreDetailData data)
        {
            m_window = DraveBex.AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.WINDOW_KEKKA,
                DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu));
            m_window.wrapMode = AEU.WrapMode.Loop;
            m_window.priority = 0;
            m_window.Play();

            m_window.OverrideTextLayer("SO__TEXT", data.Tenbou.ToString());
            m_window.OverrideTextLayer("JUNI__TEXT", data.Rank.ToString() + "位");
            m_window.OverrideTextLayer("SOTEN__TEXT", getScoreString(data.BaseScore));
            m_window.OverrideTextLayer("JUNITEN__TEXT", getScoreString(data.RankScore));
            // The total is summed in the raw integer units before the same formatting is applied.
            m_window.OverrideTextLayer("SCORE__TEXT", getScoreString(data.BaseScore+data.RankScore));

        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            if (m_window != null)
            {
                m_window.Dispose();
                m_window = null;
            }
        }

        #endregion 公開


        /// <summary>
        /// Scores arrive as integers in tenths: 253 becomes "+25.3" and -50 becomes "-5.0", and
        /// zero also gets a plus sign, giving "+0.0".
        /// </summary>
        private string getScoreString( int in_score_value )
        {
            string signString = string.Empty;
            if( in_score_value >= 0 )
            {
                signString = "+";
            }

            // int で送られてくるので調整
            return string.Format("{0}{1:F1}" , signString , in_score_value / 10f );
        }

        private DraveBex.AEPlayer m_window;
    }
}
