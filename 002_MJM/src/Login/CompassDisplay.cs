/*
 * Drives a status-bar compass animation from the device's magnetic heading, turning toward it at
 * most 5 degrees per update. The enabled flag is false, so the constructor and Update return at
 * once and only Dispose has an effect.
 */
using System;
using DraveBex;
using MJM;
using UnityEngine;
using AEU = DraveBex;

namespace Login
{
    public class CompassDisplay : IDisposable
    {
        /// <summary>
        /// Heading range; values are kept within 0 to 360.
        /// </summary>
        const float degreeMax = 360.0f;
        /// <summary>
        /// Largest turn per Update, in degrees.
        /// </summary>
        const float degreeSpeed = 5.0f;

         // ヘルプページなどが作成されていないので旧機能停止
        bool enabled = false;

        AEPlayer player;

        float headingDeg;
        /// <summary>
        /// Displayed heading, which eases toward headingDeg.
        /// </summary>
        float nowHeadingDeg;

        public CompassDisplay()
        {
            if (!enabled)
                return;

            player = AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.CMN.STATUSBAR.CompList.COMPASS,
                Global.StatusBarAEManager.Instance.StatusBarAEFileSet,
                Global.StatusBarAEManager.Instance.BarScreenManager);
            if (player != null)
            {
                // Played and paused at once, so frames are chosen only by Seek in Update.
                player.wrapMode = AEU.WrapMode.ClampForever;
                player.priority = 1;
                player.Play();
                player.Pause();

                Global.StatusBar.SnapCompass(player);
            }
        }

        #region IDisposable メンバー

        public void Dispose()
        {
            if (player != null)
            {
                AEItemCreator.DestroyAEPlayer(player);
                player = null;
            }

            // The device compass is switched off even when no player was made.
            UnityEngine.Input.compass.enabled = false;
        }

        #endregion

        public void Update()
        {
            if (!enabled)
                return;

            if (player == null)
                return;

            headingDeg = UnityEngine.Input.compass.magneticHeading;

            nowHeadingDeg = getNowHeadingDeg(nowHeadingDeg, headingDeg);

            // 時計回りに変更
            float d = 1.0f - nowHeadingDeg / degreeMax;

            // A heading of 90 degrees seeks to 0.75 of the animation.
            player.Seek(d);
        }

        public void OnGUI()
        {
        }

        /// <summary>
        /// Moves now toward goal by the shorter way round. Example: now 350, goal 10 gives d1 =
        /// -340 and d2 = 20, so it steps +5 to 355.
        /// </summary>
        private float getNowHeadingDeg(float now, float goal)
        {
            float d1 = goal - now;
            float d2 = 0;

            if (d1 > 0)
                d2 = d1 - degreeMax;
            else
                d2 = d1 + degreeMax;

            float speed = degreeSpeed;

            if (Mathf.Abs(d1) <= Mathf.Abs(d2))
            {
                if (Mathf.Abs(d1) < speed)
                    return goal;

                if (d1 < 0)
                    speed *= -1;
            }
            else
            {
                if (Mathf.Abs(d2) < speed)
                    return goal;

                if (d2 < 0)
                    speed *= -1;
            }

            return degreeLimit(now + speed);
        }

        /// <summary>
        /// Wraps one turn either way; 360 itself is kept, not turned into 0.
        /// </summary>
        private float degreeLimit(float deg)
        {
            if (deg < 0)
                deg += degreeMax;
            if (deg > degreeMax)
                deg -= degreeMax;
            return deg;
        }
    }
}
