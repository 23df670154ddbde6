/*
 * Runs SelnoLix inside the casino. On entry it shows the loading mask, waits for the bet button
 * sound to end, hides the main camera and loads the SelnoLix scene additively. A helper coroutine
 * waits for that scene's GameManager, then hooks its exit button to the exit task and registers a
 * status updater that refreshes the manager's session balances. The exit task unloads the scene,
 * frees unused assets and sets next to the bet menu, which finishes the sequence. OnExit stops
 * running coroutines, disposes the notice plate wrapper, shows the camera again and removes the
 * loading mask.
 */
using static CasinoDisp.Defines;
using BribeVex;
using MJM;
using MJM.Sequence;
using CasinoDisp;
using Selnolix;
using UnityEngine.SceneManagement;
using Casino.Selnolix;
using Casino;
using UnityEngine;
using System.Collections;
using System;

namespace Casino {
    /* ========== じゃんQシーケンス ========== */
    class SelnolixSequence : CasinoPlaySequenceBase {
        /// <summary>
        /// Stays null until the exit task has unloaded the SelnoLix scene. IsFinish_Derived watches
        /// this field.
        /// </summary>
        SequenceBase<CasinoSequenceManager> next;
        GameObject mainCameraGobj;
        SelnolixCommonDispWrapper selnolixCommonDispWrapper;
        Coroutine entryTask;
        Coroutine exitTask;
        IEnumerator loadedSelnolixSceneCheckTask;
        public SelnolixSequence(int bet, CasinoSequenceManager parent)
          : base(parent) {
            // The main camera is looked up by name so it can be hidden while the additive SelnoLix
            // scene renders, then shown again in OnExit.
            mainCameraGobj = GameObject.Find("Main Camera");
        }

        public override SequenceBase<CasinoSequenceManager> CreateNextSequence_Derived() {
            return next;
        }

        public override bool IsFinish_Derived() {
            return next != null;
        }

        public override void OnEntry() {
            base.OnEntry();

            entryTask = CoroutineBeh.StartCoroutine( selnolixStartTask() );
        }

        /// <summary>
        /// The mask request at the start is ignored when CreateInitialSequence already requested it
        /// for a SelnoLix recovery, so the loading count stays at one.
        /// </summary>
        IEnumerator selnolixStartTask() {
            // 短時間にタスクが連続で走ると、もたつく気がするので、簡単なシーケンスを入れる。
            // タスク１の前に、「タスク２が走り始めるまでここで待ってなさい」という処理を入れた形。
            Selnolix.SelnolixSequenceManager.RequestLoadingMask();

            // Waits for the bet button's sound effect, so the scene load does not start while it
            // is still playing.
            while( SoundManager.isPlayingSE( BetMenu.LastBetButtonSE_ID ) ) {
                yield return new WaitForEndOfFrame();
            }
            if ( mainCameraGobj != null ) {
                mainCameraGobj.SetActive( false );
            }
            // Additive loading leaves the casino scene and this sequence alive under the SelnoLix
            // scene.
            SceneManager.LoadScene( "SelnolixGameImpl", LoadSceneMode.Additive );

            // The SelnoLix GameManager only exists once the loaded scene has started. The exit button
            // hookup and the status updater are therefore deferred until it appears.
            loadedSelnolixSceneCheckTask = AddProcessingCalledFromSelnolixScene(new Action( () => {
                //selnolixScene内の右上ボタンを押されたら
                global::Selnolix.GameManager.Instance.AddExternalExitButtonListener( () => {
                    //シーンを戻る処理
                    exitTask = CoroutineBeh.StartCoroutine( selnolixExitTask() );
                } );
            } ), new Action( () => {
                //selnolixScene内のUpdadeループからプレイヤー情報を更新してもらうdelegateをセットしておく
                global::Selnolix.GameManager.Instance.SetSelnolixBetMenuPlayerStatusUpdater(
                    (CasinoDisp.Defines.CasinoPlayerStatus playerStatus)=>{
                        // Keeps the session balances current while SelnoLix plays, so onDestroy saves
                        // the latest gold and chips.
                        parent.UpdateMySpSessionData( playerStatus ); 
                    } );
            } ) );
            // The check task runs on its own; this coroutine does not wait for it before creating
            // the wrapper and ending.
            CoroutineBeh.StartCoroutine( loadedSelnolixSceneCheckTask );

            selnolixCommonDispWrapper = new SelnolixCommonDispWrapper();

            // Clearing the handle tells OnExit there is nothing left to stop.
            entryTask = null;
        }

        public override void OnUpdate() {
            base.OnUpdate();
            if ( selnolixCommonDispWrapper != null )
                selnolixCommonDispWrapper.Update();
        }

        public override void OnGUI() {
            base.OnGUI();
        }

        /// <summary>
        /// じゃんQシーン上で戻るボタンをタッチ
        /// </summary>
        /// <returns></returns>
        IEnumerator selnolixExitTask() {
            // 短時間にタスクが連続で走ると、もたつく気がするので、簡単なシーケンスを入れる。
            // タスク１の前に、「タスク２が走り始めるまでここで待ってなさい」という処理を入れた形。
            Selnolix.SelnolixSequenceManager.RequestLoadingMask();
            yield return new WaitForSeconds(0.2f);

            var async_op = SceneManager.UnloadSceneAsync( "SelnolixGameImpl" );
            // Yields each frame until the unload finishes. next stays null until then, so the
            // sequence cannot leave while the scene is still loaded.
            while( async_op.isDone == false ) { yield return null; }
            UnityEngine.Resources.UnloadUnusedAssets();
            System.GC.Collect();

            // Setting next ends the sequence, and OnExit then removes the mask requested at the
            // start of this task.
            next = BetMenu.Create( parent );
        }

        public override void OnExit() {
            base.OnExit();

            // entryTask and the check task null their own handles when they finish, so those two
            // are only stopped while still running.
            if ( entryTask != null ) {
                CoroutineBeh.StopCoroutine( entryTask );
                entryTask = null;
            }
            if ( exitTask != null ) {
                CoroutineBeh.StopCoroutine( exitTask );
                exitTask = null;
            }
            if ( selnolixCommonDispWrapper != null ) {
                selnolixCommonDispWrapper.Dispose();
                selnolixCommonDispWrapper = null;
            }
            if ( loadedSelnolixSceneCheckTask != null ) {
                CoroutineBeh.StopCoroutine( loadedSelnolixSceneCheckTask );
                loadedSelnolixSceneCheckTask = null;
            }
            if ( mainCameraGobj != null ) {
                // The camera is reactivated unconditionally, which also covers an exit before the
                // start task hid it.
                mainCameraGobj.SetActive( true );
            }
            Casino.Selnolix.SelnolixSequenceManager.DisposeLoadingMask();
        }

        static public SequenceBase<CasinoSequenceManager> Create(int bet, CasinoSequenceManager manager) {
            return new SelnolixSequence( bet, manager );
        }

        //呼ばれた時点でjanqSceneがない場合コルーチンで待った上で処理を行う
        public IEnumerator AddProcessingCalledFromSelnolixScene( params Action[] addActions ) {
            while ( global::Selnolix.GameManager.Instance == null ) {
                yield return null;
            }
            // Actions run in argument order once the instance exists, and null entries are
            // skipped.
            if( addActions != null ) { 
                foreach( var a in addActions ) {
                    if( a != null ) a();
                }
            }
            // Clearing the field keeps OnExit from stopping a coroutine that has already done its
            // work.
            loadedSelnolixSceneCheckTask = null;
        }
    }

    /// <summary>
    /// Owns a SelnolixCommonDisp. Each frame, Update shows its notice-close plate while the
    /// SelnoLix API reports a close notice and hides it otherwise.
    /// </summary>
    class SelnolixCommonDispWrapper : System.IDisposable {
        CasinoDisp.SelnolixCommonDisp m_selnolix_common_disp;

        public SelnolixCommonDispWrapper() {
            m_selnolix_common_disp = new SelnolixCommonDisp();
        }

        public void Dispose() {
            if( m_selnolix_common_disp != null ) {
                m_selnolix_common_disp.Dispose();
                m_selnolix_common_disp = null;
            }
        }

        public void Update() {
            JanQAPI jan = GlobalSceneManager.GetJanQAPI();
            // With no SelnoLix API the plate is left in its last state.
            if ( jan == null ) return;

            CasinoAPI.spNoticeClose isNoticeClose = null;
            if ( jan != null ) {
                isNoticeClose = jan.GetSpNoticeClose();
            }
            if( m_selnolix_common_disp != null ) {
                if ( isNoticeClose != null ) {
                    m_selnolix_common_disp.ActivateNoticeClosePlate();
                } else {
                    m_selnolix_common_disp.DeactivateNoticeClosePlate();
                }
            }
        }
    }
}
