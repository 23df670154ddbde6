/*
 * SelnoLix manager. A second init coroutine polls the base init flag each frame and raises
 * IsAllInitTaskFinished once it is set; if the base task stops on timeout, that flag stays false.
 * The static loading mask is shared across sequences. A request creates it only when absent and
 * adds one loading-effect count, and dispose removes it and takes that count back, so repeated
 * requests need only one dispose.
 */
using System.Collections;
using MJM.Casino;
using UnityEngine;

namespace Casino.Selnolix {
    /// <summary>
    /// SelnoLix manager. It adds a flag that is set once the base init finishes, and it owns the shared
    /// static loading mask.
    /// </summary>
    class SelnolixSequenceManager : CasinoSequenceManager {
        bool isAllInitTaskFinished = false;
        public bool IsAllInitTaskFinished { get { return isAllInitTaskFinished; } }

        Coroutine m_init_task = null;
        protected override void start() {
            base.start();
            m_init_task = CoroutineBeh.StartCoroutine( initTask() );
        }
        IEnumerator initTask() {
            while( IsInitTaskFinished == false ) {
                yield return new WaitForEndOfFrame();
            }
            isAllInitTaskFinished = true;
            m_init_task = null;
        }

        protected override void onDestroy() {
            if( m_init_task != null ) {
                CoroutineBeh.StopCoroutine( m_init_task );
                m_init_task = null;
            }
            // The mask is disposed before the base teardown saves the profile and runs the exit
            // action.
            DisposeLoadingMask();
            base.onDestroy();
        }
        
        static MJM.ScreenUtil.SimpleMaskSprite loadingMask = null;
        public static void RequestLoadingMask() {
            // Returning early keeps the loading-effect count at one per live mask.
            if( loadingMask != null )
                return;

            MJM.Item.ItemDispUtil.addNowLoadingEffect( 1 );
            loadingMask = new MJM.ScreenUtil.SimpleMaskSprite( "LoadingMask", new Rect( 0, 0, MJM.ScreenUtil.TARGET_WIDTH, MJM.ScreenUtil.TARGET_HEIGHT ), Color.black, 99, DraveBex.AEFunctions.GetAEManager( DraveBex.AEScreens.System ) );
        }

        public static void DisposeLoadingMask() {
            if( loadingMask != null ) {
                MJM.Item.ItemDispUtil.decNowLoadingEffect( 1 );
                loadingMask.Dispose();
                loadingMask = null;
            }
        }

        public override MJM.Casino.CasinoGameRule GameRule { get { return MJM.Casino.CasinoGameRule.CreateSelnoLixGameRule(); } }
    }
}
