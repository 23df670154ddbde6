/*
 * Drives a countdown gauge on the game console: a pair of bars, a four-digit remaining-time
 * readout and an optional glow overlay, all built from spawned players. Callers push values
 * through setParam, which saves the previous values, clamps the new ones and marks the gauge
 * dirty. update, called each frame, waits one call, places the gauge once, and then hides or shows
 * it as PlayerTime.IsTimeStop changes. It redraws the bars and digits only when something was set.
 * After each redraw it restores the previous shown or hidden state, starts or rewinds the blink
 * animation, and plays a countdown sound when the remaining time crosses a whole second.
 */
using UnityEngine;
using System;
using AEU = DraveBex;

namespace Game.Console
{
    public class TimeGauge
    {
        // AE管理
        private DraveBex.AEPlayer m_gauge_auth    = null;
        /// <summary>
        /// Glow overlay, parented to the gauge at its origin; it is only started and stopped
        /// through toggleGlowEffect.
        /// </summary>
        private DraveBex.AEPlayer m_glow_auth     = null;
        /// <summary>
        /// Temporary player used by decideDefaultLayout, which disposes and clears it, so it is
        /// normally null afterwards.
        /// </summary>
        private DraveBex.AEPlayer m_layout_auth   = null;

        private Layers m_layers = new Layers();

        /// <summary>
        /// Gauge local position recorded after layout snapping; offsetPosition adds offsets to this
        /// value rather than the current position. It stays zero until decideDefaultLayout
        /// succeeds.
        /// </summary>
        private Vector3 m_default_lpos = Vector3.zero;

        /// <summary>
        /// Filled by the constructor from the gauge composition; SetVisibleLayer looks up layers
        /// named "0" to "9" inside each digit layer's source composition.
        /// </summary>
        private class Layers
        {
            public AE.ILayer barGreen;
            public AE.ILayer barRed;
            public AE.ILayer num0000;
            public AE.ILayer num000;
            public AE.ILayer num00;
            public AE.ILayer num0;

            public bool checkEnable()
            {
                if(barGreen == null)
                {
                    return false;
                }
                if(barRed == null)
                {
                    return false;
                }
                if(num0000 == null)
                {
                    return false;
                }
                if(num000 == null)
                {
                    return false;
                }
                if(num00 == null)
                {
                    return false;
                }
                if(num0 == null)
                {
                    return false;
                }

                return true;
            }
        }

        private class GaugeParam
        {
            public float m_rest_time;       // 残り時間(制限時間)
            public float m_think_time;      // 考慮時間
            public float m_qualify_time;    // 参加資格時間
            public bool m_req_blink;        // 点滅のリクエスト
            public float m_think_time_max;  // 最大制限時間

            public GaugeParam()
            {
                m_rest_time = 0f;
                m_think_time = 0f;
                m_qualify_time = 0f;
                m_req_blink = false;
                m_think_time_max = PlayerTime.MyMaxGaugeTime;
            }

            // 異常入力を正常に直す
            public void checkParam()
            {
                if(m_rest_time < 0f)
                {
                    m_rest_time = 0f;
                }

                // A non-positive maximum is replaced by 10 before update divides by it; e.g. a
                // maximum of -3 becomes 10, then a think time of 12 is clamped to 10 and one of -1
                // to 0.
                if(m_think_time_max <= 0f)
                {
                    m_think_time_max = 10f;
                }

                m_think_time = Mathf.Min(m_think_time, m_think_time_max);
                m_think_time = Mathf.Max(m_think_time, 0f);

                // The qualify time is kept in the same 0 to maximum range, so the red bar ratio in
                // update stays between 0 and 1.
                m_qualify_time = Mathf.Min(m_qualify_time, m_think_time_max);
                m_qualify_time = Mathf.Max(m_qualify_time, 0f);
            }
        }

        private GaugeParam m_param      = new GaugeParam();
        /// <summary>
        /// Holds the values from before the latest setParam; update reads only its rest time, to
        /// detect a whole-second drop for the countdown sound.
        /// </summary>
        private GaugeParam m_old_param  = new GaugeParam();

        /// <summary>
        /// Stages run in order, once each: INIT only waits one update, DECIDE_LAYOUT places the
        /// gauge, and MAIN is where it stays.
        /// </summary>
        public enum Step : int
        {
            INIT = 0,
            DECIDE_LAYOUT,
            MAIN,
        }

        private Step                m_step;
        /// <summary>
        /// Set while PlayerTime.IsTimeStop hides the gauge; while it is set, activate refuses to
        /// show the gauge and toggleGlowEffect refuses to start the glow.
        /// </summary>
        private bool                m_is_disp_off;
        /// <summary>
        /// Dirty flag set by the constructor and setParam; update redraws only when it is set and
        /// clears it before drawing.
        /// </summary>
        private bool                m_is_updated;

        public TimeGauge()
        {
            m_is_disp_off   = false;
            m_is_updated    = false;
            m_step          = Step.INIT;

            m_gauge_auth = GameConsole.spawnConsoleParts2D("TIMEGAUGE");

            if (m_gauge_auth == null)
            {
                return;
            }

            m_gauge_auth.wrapMode = AEU.WrapMode.Loop;
            DraveBex.AEFunctions.SetAnchorPoint(m_gauge_auth.gameObject, AEU.LayoutPivot.MiddleCenter);

            m_glow_auth = GameConsole.spawnConsoleParts2D("TIMEGAUGE_GLOW");
            if (m_glow_auth != null)
            {
                DraveBex.AEFunctions.SetAnchorPoint(m_glow_auth.gameObject, AEU.LayoutPivot.MiddleCenter);
                GameConsole.ConnectToLayoutPivot(m_glow_auth.gameObject, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA);

                // The glow priority is lowered by one from whatever priority it was spawned with.
                m_glow_auth.priority = m_glow_auth.priority - 1;
                m_glow_auth.wrapMode = AEU.WrapMode.Loop;
                ObjDisp.ObjDispUtil.attachToParent_Origin(m_glow_auth.gameObject, m_gauge_auth.gameObject);
                m_glow_auth.Stop();
            }

            m_layers.barGreen   = LayerFind("BAR_GREEN");
            m_layers.barRed     = LayerFind("BAR_RED");
            m_layers.num0000    = LayerFind("NUM0000");
            m_layers.num000     = LayerFind("NUM000");
            m_layers.num00      = LayerFind("NUM00");
            m_layers.num0       = LayerFind("NUM0");

            // Forces a full draw on the first MAIN update, even if setParam was never called.
            m_is_updated        = true;

            m_gauge_auth.priority = 5;
            m_gauge_auth.Pause();
            // The gauge starts hidden and paused; only activate makes it visible, called from
            // update or by a caller.
            m_gauge_auth.gameObject.SetActive(false);
        }

        // パラメータをセットする
        public void setParam(float in_rest_time, float in_think_time, float in_qualify_time, bool in_req_blink, float in_think_time_max )
        {
            // 動作状況に応じて変更されそうなパラメータをメンバ変数に保存する

            m_old_param.m_rest_time     = m_param.m_rest_time;
            // Only one set of previous values is kept. If setParam runs several times between
            // updates, the sound check compares the last two calls, not the last drawn value.
            m_old_param.m_think_time    = m_param.m_think_time;
            m_old_param.m_qualify_time  = m_param.m_qualify_time;
            m_old_param.m_req_blink     = m_param.m_req_blink;
            m_old_param.m_think_time_max = m_param.m_think_time_max;

            m_param.m_rest_time         = in_rest_time;
            m_param.m_think_time        = in_think_time;
            m_param.m_qualify_time      = in_qualify_time;
            m_param.m_req_blink         = in_req_blink;
            m_param.m_think_time_max    = in_think_time_max;

            // Clamping here keeps m_param within range between updates.
            m_param.checkParam();

            m_is_updated = true;
        }

        // 使用可能ならtrue、不可能ならfalse
        public bool isEnable()
        {
            if( m_gauge_auth == null )
            {
                return false;
            }

            return true;
        }
        // 表示する
        // @return 前の状態が表示ならtrue、非表示状態ならfalse
        public bool activate()
        {
            // Returns false during a time stop without touching the object, so nothing can show
            // the gauge then.
            if (m_is_disp_off)
            {
                return false;
            }

            if (!isEnable())
            {
                return false;
            }

            // The returned value is the active state before this call; update uses it to hide
            // again a gauge it showed only for drawing.
            bool ret = m_gauge_auth.gameObject.activeSelf;
            m_gauge_auth.gameObject.SetActive(true);
            return ret;
        }
        // 非表示にする
        // @return 前の状態が表示ならtrue、非表示状態ならfalse
        public bool deactivate()
        {
            if( !isEnable() )
            {
                return false;
            }

            bool ret = m_gauge_auth.gameObject.activeSelf;
            m_gauge_auth.gameObject.SetActive( false );
            // Hiding also pauses the blink animation and stops the glow, so nothing keeps running
            // while the gauge is invisible.
            m_gauge_auth.Pause();
            toggleGlowEffect(false);
            return ret;
        }

        public void resetBlinkSeek()
        {
            if (m_gauge_auth != null)
            {
                // Rewinds the blink animation to its first frame and holds it there.
                m_gauge_auth.Seek(0);
                m_gauge_auth.Pause();
            }
        }


        private bool checkDispGauge()
        {
            if (!PlayerTime.IsTimeStop)
            {
                return true;
            }

            return false;
        }

        public void update()
        {
            // The first call only advances the stage and returns, so the layout is decided one
            // update after construction.
            if (m_step == Step.INIT)
            {
                m_step = Step.DECIDE_LAYOUT;
                return;
            }

            if (m_step == Step.DECIDE_LAYOUT)
            {
                // Runs only once, on the second update; it spawns a temporary layout to position
                // the gauge and records the default position.
                decideDefaultLayout();
                m_step = Step.MAIN;
            }

            // Entering a time stop hides the gauge and sets m_is_disp_off. Leaving it clears the
            // flag first, because activate refuses while the flag is set, and then shows the
            // gauge.
            if(m_is_disp_off)
            {
                if(checkDispGauge())
                {
                    m_is_disp_off = false;
                    activate();
                }
            }
            else
            {
                if(!checkDispGauge())
                {
                    m_is_disp_off = true;
                    deactivate();
                }
            }

            if(m_is_disp_off)
            {
                return;
            }

            // The dirty flag is checked only after the time-stop return, so a change made during a
            // time stop is still drawn once the stop ends.
            if (!m_is_updated)
            {
                return;
            }
            m_is_updated = false;

            if (!isEnable())
            {
                return;
            }

            // ゲージの残時間参照のため、必ず最初に呼ぶこと
            bool old_status = activate();
            // Clamped again right before the ratios below divide by the maximum.
            m_param.checkParam();

            float think_time = m_param.m_think_time;

            // ゲージ/ビープの上限値は持ち時間ぐらいにしておく
            think_time = Mathf.Min(PlayerTime.MyMaxGaugeTime - 0.1f, think_time);

            // The red bar never exceeds the think time; e.g. think 6 and qualify 8 gives 6.
            float qualify_time = Mathf.Min( m_param.m_think_time, m_param.m_qualify_time );



            // Each bar is drawn by setting its layer's time to the ratio of its full duration;
            // e.g. duration 2, think 5 and maximum 10 put the green layer at 1.0, halfway.
            m_layers.barGreen.timeRemap = (m_layers.barGreen.duration) * ( think_time / m_param.m_think_time_max );
            m_layers.barRed.timeRemap   = m_layers.barRed.duration * (qualify_time / m_param.m_think_time_max);

            // Digit layer names, indexed by digit value.
            string[] nums = new string[]{"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};
            {
                // Splits m_rest_time into four digits from the hundreds place down to tenths; e.g.
                // 123.4 gives hundreds=1, tens=2, ones=3, tenths=4.
                int hundreds = (int)(m_param.m_rest_time * 0.01f) % 10;
                int tens = (int)(m_param.m_rest_time * 0.1f) % 10;
                int ones = (int)(m_param.m_rest_time * 1) % 10;
                // Digits are cut by truncation, not rounding; e.g. 7.25 gives ones 7 and tenths 2.
                int tenths = (int)(m_param.m_rest_time * 10) % 10;


                // For 7.25, both the hundreds and tens layers are hidden, so only 7 and 2 show.
                // For 105, the tens layer shows 0 because the hundreds layer is visible.
                bool num0000_is_visible = false;
                // Only the leading (hundreds) digit is blanked when zero; the layer names run
                // opposite to the digits, so hundreds is drawn on the num0000 layer.
                if (hundreds == 0)
                {
                    // 残り時間の上の桁だけゼロの場合は、ゼロを表示しない
                    SetVisibleLayer(m_layers.num0000.sourceItem as AE.IComposition, null);
                }
                else
                {
                    SetVisibleLayer(m_layers.num0000.sourceItem as AE.IComposition, nums[hundreds]);
                    num0000_is_visible = true;
                }


                // 【残り時間が上の桁が非ゼロと、ゼロの混在する場合】
                // ・残り時間が10以上の場合、数字の配置の性質上上の桁がゼロでも表示しなければならない
                // ・残り時間が10未満の場合、上の桁は表示しないで「ゼロ」と表示しなければならない(その操作は済)
                // [tensを非ゼロ表示する条件]
                // ・num0000に何か表示されているなら、常に表示する
                if (tens == 0 && !num0000_is_visible)
                {
                    // 残り時間の上から二つ目の桁だけゼロの場合は、ゼロを表示しない
                    SetVisibleLayer(m_layers.num000.sourceItem as AE.IComposition, null);
                }
                else
                {
                    SetVisibleLayer(m_layers.num000.sourceItem as AE.IComposition, nums[tens]);
                }



                // The ones and tenths layers always show a digit, so a zero time reads as two
                // zeros.
                SetVisibleLayer(m_layers.num00.sourceItem as AE.IComposition, nums[ones]);
                SetVisibleLayer(m_layers.num0.sourceItem as AE.IComposition, nums[tenths]);
            }

            // A gauge that was hidden before this redraw is hidden again after its layers were
            // updated while active.
            if (!old_status)
            {
                deactivate();
            }
            // 更新後に点滅のリクエストがあれば、点滅させる。
            // そうでなければシークを先頭箇所にして止めておく
            else if ( m_param.m_req_blink )
            {
                // The gauge player was set to loop in the constructor, so the blink repeats until
                // resetBlinkSeek or deactivate pauses it.
                m_gauge_auth.Play();
            }
            else
            {
                resetBlinkSeek();
            }


            // まだGameObject自体が表示されていて、かつ残り時間が整数値から一秒引かれたら、打牌ゲージの秒数減少音再生
            if ( m_gauge_auth.gameObject.activeSelf &&
                 (Mathf.CeilToInt(m_old_param.m_rest_time)      // 前回更新時の残り時間の、切り上げられた整数値
                > Mathf.CeilToInt(m_param.m_rest_time )     ) ) // 今回更新時の残り時間の、切り上げられた整数値
            {
                // Plays once for each whole-second boundary crossed between the last two setParam
                // calls, and only while the gauge object is active; e.g. 3.2 to 2.9 gives ceilings
                // 4 and 3 and plays, but 2.9 to 2.5 does not.
                SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_GAUGE_COUNTDOWN
                                          , SoundManager.SourceCategory.SE_2D
                                          , false);
            }

        }

        public void offsetPosition(float ofs_y)
        {
            if (m_gauge_auth == null)
            {
                return;
            }
            // Each call starts from the default position, so calling with 0 restores it.
            Vector3 apply_pos = m_default_lpos;
            apply_pos.y += ofs_y;
            m_gauge_auth.transform.localPosition = apply_pos;
        }

        public void toggleGlowEffect(bool in_flag)
        {
            // Starting the glow is refused during a time stop, but stopping it is always allowed.
            if (m_is_disp_off && in_flag)
            {
                return;
            }
            if(m_glow_auth == null)
            {
                return;
            }
            if (in_flag)
            {
                // Rewinds before playing, so every enable starts the glow from its first frame.
                m_glow_auth.Seek(0);
                m_glow_auth.Play();
            }
            else
            {
                m_glow_auth.Stop();
            }
        }

        public void OnDestroy()
        {
            if (m_gauge_auth != null)
            {
                m_gauge_auth.Dispose();
            }
            if (m_glow_auth != null)
            {
                m_glow_auth.Dispose();
            }
            // Normally already null, because decideDefaultLayout disposes and clears it.
            if (m_layout_auth != null)
            {
                m_layout_auth.Dispose();
            }
        }

        private void decideDefaultLayout()
        {
            // Spawned only to read a position from it; if spawning fails, the default position
            // stays zero.
            m_layout_auth = GameConsole.spawnConsoleParts2D("LAYOUT_BR");
            if (m_layout_auth == null)
            {
                return;
            }
            DraveBex.AEFunctions.SetAnchorPoint(m_layout_auth.gameObject, AEU.LayoutPivot.BottomRight);
            GameConsole.ConnectToLayoutPivot(m_layout_auth.gameObject, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA);
            // Moves the gauge transform onto the layout's TIMEGAUGE__POS layer, whose player was
            // just connected to the bottom-right safe-area pivot.
            DraveBex.AEFunctions.SnapToAELayer(m_layout_auth, "TIMEGAUGE__POS", m_gauge_auth.transform);
            m_layout_auth.Dispose();
            UnityEngine.Object.Destroy(m_layout_auth.gameObject);
            m_layout_auth = null;

            // Recorded after snapping, so offsetPosition works relative to the placed position.
            m_default_lpos = m_gauge_auth.transform.localPosition;

            return;
        }

        private AE.ILayer LayerFind(string name)
        {
            if (m_gauge_auth == null)
            {
                return null;
            }
            AE.ILayer res = m_gauge_auth.composition.FindLayerByName(name);
            if (res == null)
            {
                // A missing layer is logged and returned as null.
                LogOutput.LogErrorFormat( "not found layer {0}", name );
            }
            return res;
        }

        private void SetVisibleLayer(AE.IComposition comp, string layerName)
        {
            if (comp == null)
            {
                return;
            }

            // Every layer is switched off first, so a null name, or a name that is not found,
            // leaves the composition blank.
            for (int i = 0; i < comp.layerCount; ++i)
            {
                AE.ILayer layer = comp.GetLayer(i);
                layer.videoActive = false;
                layer.audioActive = false;
            }

            if (layerName != null)
            {
                AE.ILayer targetLayer = comp.FindLayerByName(layerName);

                if (targetLayer == null)
                {
                    return;
                }

                targetLayer.videoActive = true;
                targetLayer.audioActive = true;
            }
        }
    }
}
