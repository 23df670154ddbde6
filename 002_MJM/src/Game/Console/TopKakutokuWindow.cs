/*
 * Shows a spawned console window with text built by getGyakutenStr from
 * GameConsole.CurrentGyakutenInfo: one line for tsumo and one for each occupied seat 1 to 3.
 * IsRequested works as a one-shot flag: each update consumes it and fills the texts only when the
 * window goes from hidden to shown. The window is hidden on any update where the flag was not set
 * or no info exists, so a caller keeps it open by setting IsRequested before every update. After
 * Dispose the player is null and clear and update leave the window alone.
 */
using UnityEngine;
using AEU = DraveBex;

namespace Game.Console
{
    public class TopKakutokuWindow : System.IDisposable
    {

        private DraveBex.AEPlayer m_window_auth = null;

        public bool IsRequested = false;

        public TopKakutokuWindow()
        {
            m_window_auth = GameConsole.spawnConsoleParts2D("TOP_KAKUTOKU_WINDOW");
            // The window is held paused on a fixed frame; it is shown and hidden only through
            // videoActive.
            m_window_auth.wrapMode = AEU.WrapMode.ClampForever;
            m_window_auth.Pause();
            m_window_auth.priority = 50;

            clear();
        }

        public void Dispose()
        {
            if (m_window_auth != null)
            {
                m_window_auth.Dispose();
                m_window_auth = null;
            }
        }

#region public関数
        public void clear()
        {
            if (m_window_auth != null)
            {
                m_window_auth.videoActive = false;
            }
        }

        public void update()
        {
            bool request_close = false;

            if (IsRequested)
            {
                // Consumed at once, so the window stays open only while the flag is raised again
                // before each update.
                this.IsRequested = false;

                GyakutenInfo info = GameConsole.CurrentGyakutenInfo;

                if (m_window_auth == null)
                {
                }
                else if (info == null)
                {
                    request_close = true;
                }
                else
                {
                    // Texts are written only when the window goes from hidden to shown; changes to
                    // the info while it stays open appear only after it closes and reopens.
                    if (!m_window_auth.videoActive)
                    {
                        m_window_auth.videoActive = true;

                        // ツモと自家用を作る
                        if (!info.IsPossible(NORLATEC.GyakutenType.TUMO))
                        {
                            m_window_auth.OverrideTextLayer("TSUMO_CONDITIONS__TEXT", "-");
                        }
                        else
                        {
                            m_window_auth.OverrideTextLayer("TSUMO_CONDITIONS__TEXT", getGyakutenStr(info, NORLATEC.GyakutenType.TUMO));
                        }

                        // Index 0 is tsumo, which is handled above; the loop uses indices 1 to 3,
                        // so seat 1 gets SHIMOCHA_RON, seat 2 TOIMEN_RON and seat 3 KAMICHA_RON.
                        NORLATEC.GyakutenType[] type_tbl = new NORLATEC.GyakutenType[]
                        {
                             NORLATEC.GyakutenType.TUMO
                            ,NORLATEC.GyakutenType.SHIMOCHA_RON
                            ,NORLATEC.GyakutenType.TOIMEN_RON
                            ,NORLATEC.GyakutenType.KAMICHA_RON
                        };

                        for(int i = 1; i <= 3; ++i)
                        {
                            var t_info = DraveBex.AEFunctions.FindLayer(m_window_auth.gameObject, ((i).ToString() + "__POS"));

                            // An empty seat hides its whole row, so its text is not written.
                            if (DispManager.isEmptySeat(i))
                            {
                                t_info.videoActive = false;
                            }
                            else
                            {
                                t_info.videoActive = true;

                                var fonter = t_info.FindLayerByName("CONDITIONS__TEXT").sourceItem as AEWidget.Footage.FontFootage;

                                fonter.Text = getGyakutenStr(info, type_tbl[i]);
                            }
                        }
                    }
                }
            }
            else
            {
                request_close = true;
            }

            if (request_close)
            {
                if (m_window_auth != null && m_window_auth.videoActive)
                {
                    m_window_auth.videoActive = false;
                }
            }
        }

        public string getGyakutenStr(GyakutenInfo in_info, NORLATEC.GyakutenType in_type)
        {
            string out_str = string.Empty;

            // Maps the grade to a fixed text; any grade not listed leaves the empty string.
            switch (in_info.GetGyakutenManganNum(in_type))
            {
                case NORLATEC.ManganNum.MN_YAKUMAN:
                    {
                        int yakuman_num = in_info.GetGyakutenYakuman(in_type);

                        // Yakuman counts outside 1 to 4 break out with the empty string; slot 0 of
                        // the table is never reached.
                        if (yakuman_num < 1 || yakuman_num > 4)
                        {
                            break;
                        }

                        string[] table = new string[]
                        {
                            string.Empty
                            , "役満以上"
                            , "二倍役満以上"
                            , "三倍役満以上"
                            , "四倍役満"
                        };
                        out_str = table[yakuman_num];
                    }
                    break;

                case NORLATEC.ManganNum.MN_SANBAIMAN:
                    out_str = "三倍満以上";
                    break;

                case NORLATEC.ManganNum.MN_BAIMAN:
                    out_str = "倍満以上";
                    break;
                case NORLATEC.ManganNum.MN_HANEMAN:
                    out_str = "跳満以上";
                    break;
                case NORLATEC.ManganNum.MN_MANGAN:
                    out_str = "満貫以上";
                    break;

                case NORLATEC.ManganNum.MN_NULL:
                    int han = in_info.GetGyakutenHan(in_type);
                    int fu = in_info.GetGyakutenFu(in_type);
                    // Zero han and zero fu gives a dash, 1 han 30 fu gets its own fixed text, and
                    // anything else is formatted; e.g. 2 han and 40 fu becomes 2翻40符以上.
                    if(han == 0 && fu == 0)
                    {
                        out_str = "－";
                    }
                    else if(han == 1 && fu == 30)
                    {
                        out_str = "アガれば1位";
                    }
                    else
                    {
                        out_str = (han) + "翻" + (fu) + "符以上";
                    }
                    break;
            }

            return out_str;
        }
#endregion
    }
}
