/*
 * Plays the rank-up effect over an avatar plate and switches the plate's shown level partway
 * through. The constructor starts the coroutine at once. The coroutine snaps the effect to the
 * plate's DANI__POS layer, plays the level-up sound, waits until the rank_change marker time, sets
 * CasinoLevel and then waits for the effect to stop. IsBusy stays true until the coroutine clears
 * m_demo_task, and Dispose ends the coroutine early.
 */
using MJM.Avatar;
using System.Collections;
using UnityEngine;
using DraveBex;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace CasinoDisp
{
    public class LevelUpDemo : System.IDisposable
    {
        public LevelUpDemo(int in_new_level, AvatarPlate in_snap_avatar)
        {
            this.m_demo_task = this.demoTask2(in_new_level, in_snap_avatar);
            CoroutineBeh.StartCoroutine(this.m_demo_task);
        }

        public bool IsBusy
        {
            get
            {
                return this.m_demo_task != null;
            }
        }

        private IEnumerator demoTask2(int in_new_level, AvatarPlate in_snap_avatar)
        {
            using (var player = AEItemCreator.CreateAEPlayar(FileSets.CMN.CASINO_LV.CompList.RANKUP_EFF, AEScreens.User))
            {
                player.priority = -20;
                player.wrapMode = AEU.WrapMode.Once;
                player.Play();

                var layer = in_snap_avatar.FindLayerByName("DANI__POS");
                if (layer != null)
                {
                    AEFunctions.SnapToAELayer(in_snap_avatar.aeItem as AEU.PlayerBase, "DANI__POS", player);
                    // Moves the anchor to the centre of the content, so the snap places the
                    // effect's middle on the layer.
                    player.anchorPoint = new Vector3(player.contentSize.x / 2, player.contentSize.y / 2, 0.0f);

                    var marker = player.composition.FindMarkerByComment("rank_change");
                    if (marker != null)
                    {
                        SoundManager.requestSystemSE(CasinoSound.Defines.SYS_SE_CASINO_LEVELUP, SoundManager.SourceCategory.SE_2D);
                        // The marker time is used as a delay counted from the Play call just made,
                        // so the level changes at the effect's rank_change moment.
                        yield return new WaitForSeconds(marker.time);
                        // The level changes only when both the DANI__POS layer and the marker
                        // exist; otherwise the effect still plays and the plate keeps its old
                        // level.
                        in_snap_avatar.CasinoLevel = in_new_level;
                    }
                }

                // Polls once per frame until playback in Once mode ends.
                while (player.playState == AEU.PlayState.Playing)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            this.m_demo_task = null;
        }

        private IEnumerator m_demo_task = null;

        /// <summary>
        /// Stopping the coroutine skips the rest of the using block. Disposing the iterator
        /// afterwards still disposes the player.
        /// </summary>
        public void Dispose()
        {
            if (this.m_demo_task != null)
            {
                CoroutineBeh.StopCoroutine(this.m_demo_task);
                var disposable = this.m_demo_task as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                this.m_demo_task = null;
            }
        }
    }
}
