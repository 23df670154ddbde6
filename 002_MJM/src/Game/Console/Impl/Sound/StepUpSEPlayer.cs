/*
 * Plays a rising series of step-up sounds, one per Request call, up to a limit chosen from the
 * shanten count given at construction.
 */
using UnityEngine;
using Sound;

namespace Game.Console.Impl.Sound
{
    class StepUpSEPlayer
    {
        static readonly string[] STEP_UP_SE_LIST = new[]{
            SoundDefines.GAME_SE_HAIPAI_STEP_UP1,
            SoundDefines.GAME_SE_HAIPAI_STEP_UP2,
            SoundDefines.GAME_SE_HAIPAI_STEP_UP3,
            SoundDefines.GAME_SE_HAIPAI_STEP_UP4,
        };

        readonly int _requestLimit;

        int _requestCount = 0;

        public StepUpSEPlayer(int shanten)
        {
            // A lower shanten allows more sounds: 0 gives all four, 1 gives three, 2 gives two,
            // and any other value gives none. The index therefore never passes the four-entry
            // list.
            switch (shanten)
            {
                case 0:
                    this._requestLimit = 4;
                    break;
                case 1:
                    this._requestLimit = 3;
                    break;
                case 2:
                    this._requestLimit = 2;
                    break;
                default:
                    this._requestLimit = 0;
                    break;
            }
        }

        public void Request()
        {
            // Each call plays the next entry; with a limit of 3, calls play UP1, UP2 and UP3, and
            // every later call does nothing.
            if (this._requestCount < this._requestLimit)
            {
                var se = STEP_UP_SE_LIST[this._requestCount];

                SoundManager.requestSceneSE(se, SoundManager.SourceCategory.SE_2D);

                this._requestCount++;

                LogWriter.WriteLog("requested SE : " + se);
                LogWriter.WriteLog(string.Format("STEP_UP音　再生回数：{0}/{1}", this._requestCount, this._requestLimit));
            }
        }
    }
}
