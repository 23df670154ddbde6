/*
 * Plays the rank-up effect on the announce screen at a given screen position and reports the level
 * change through a callback instead of changing an avatar. The constructor starts the coroutine.
 * The coroutine places the effect, plays the level-up sound, waits until the rank_change marker
 * time and invokes the callback. It then waits for playback to stop before clearing its task and
 * player fields.
 */
using MJM.Avatar;
using System.Collections;
using UnityEngine;
using DraveBex;
using CasinoSound;
using AE;
using MJM;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace CasinoDisp.Selnolix
{
    public class SelnolixLevelUpDemo : System.IDisposable
    {
        public delegate void SelnolixLevelUpEvent(int in_new_level);

        public SelnolixLevelUpDemo(int in_new_level, Vector3 in_screen_pos, SelnolixLevelUpEvent in_level_up_event)
        {
            this._demoTask = this.LevelUpDemoTask(in_new_level, in_screen_pos, in_level_up_event);
            CoroutineBeh.StartCoroutine(this._demoTask);
        }

        public bool IsBusy
        {
            get
            {
                // Also true while the player still exists. The coroutine clears both the task and
                // _demoPlayer when the effect finishes.
                return this._demoTask != null || this._demoPlayer != null;
            }
        }

        private IEnumerator LevelUpDemoTask(int in_new_level, Vector3 in_screen_pos, SelnolixLevelUpEvent in_level_up_event)
        {
            // Assigns the field and the using variable at once; the using variable disposes the
            // player when the block ends.
            using (var player = this._demoPlayer = AEItemCreator.CreateAEPlayar(FileSets.CMN.CASINO_LV.CompList.RANKUP_EFF, AEScreens.Announce))
            {
                this._demoPlayer.priority = -20;
                this._demoPlayer.wrapMode = AEU.WrapMode.Once;
                // The player is attached to the bottom-left safe-area pivot first, so the
                // converted screen point is a position relative to that same pivot.
                AEFunctions.ConnectToLayoutPivot(this._demoPlayer.gameObject, AEScreens.Announce, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA);
                this._demoPlayer.transform.localPosition = ScreenUtil.ScreenPointToPositionOnPivot(in_screen_pos, LayoutBase.BOTTOM_LEFT);
                this._demoPlayer.Play();

                var marker = this._demoPlayer.composition.FindMarkerByComment("rank_change");
                if (marker != null)
                {
                    SoundManager.requestSystemSE(CasinoSound.Defines.SYS_SE_CASINO_LEVELUP, SoundManager.SourceCategory.SE_2D);
                    yield return new WaitForSeconds(marker.time);
                    // A null callback is allowed; the sound and the delay still run.
                    if (in_level_up_event != null)
                    {
                        in_level_up_event(in_new_level);
                    }
                }

                // Polls once per frame until playback in Once mode ends.
                while (this._demoPlayer.playState == AEU.PlayState.Playing)
                {
                    yield return new WaitForEndOfFrame();
                }

                // Cleared before the using block disposes the player, so IsBusy turns false once
                // this step completes.
                this._demoTask = null;
                this._demoPlayer = null;
            }
        }

        private IEnumerator _demoTask = null;
        private AEPlayer _demoPlayer = null;

        /// <summary>
        /// The player is disposed here only if the coroutine was stopped before completion, since the
        /// field is cleared on normal completion.
        /// </summary>
        public void Dispose()
        {
            if (this._demoTask != null)
            {
                CoroutineBeh.StopCoroutine(this._demoTask);
                this._demoTask = null;
            }
            if (this._demoPlayer != null)
            {
                this._demoPlayer.Dispose();
                this._demoPlayer = null;
            }
        }
    }
}
