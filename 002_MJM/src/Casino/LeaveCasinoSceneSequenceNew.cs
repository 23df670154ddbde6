/*
 * Leaves the casino scene. On entry the sequence runs a subclass leave coroutine and clears the
 * manager's display. Once the coroutine reports completion, it hands over to a scene load of the
 * chosen next scene. The base seals every lifecycle override, so subclasses can only vary the
 * leave coroutine.
 */
using MJM;
using MJM.Sequence;
using MJM.Casino;

namespace Casino {
    class LeaveCasinoSceneSequence : LeaveCasinoSceneSequenceImpl {
        public LeaveCasinoSceneSequence(SceneName nextScene, CasinoSequenceManager parent) : base(nextScene, parent) { }
        protected override System.Collections.IEnumerator LeaveTask()
        {
            // 音を切断
            if (nextScene != SceneName.Menu)
            {
                // The menu BGM is kept when returning to the menu and disposed for any other
                // destination.
                Sound.SoundUtil.disposeMenuBGM();
            }

            yield break;
        }
    }

    abstract class LeaveCasinoSceneSequenceImpl : SequenceBase<CasinoSequenceManager> {
        bool isFinish = false;
        protected abstract System.Collections.IEnumerator LeaveTask();

        /// <summary>
        /// Login is only the default; the constructor always overwrites it.
        /// </summary>
        protected MJM.SceneName nextScene = SceneName.Login;

        public LeaveCasinoSceneSequenceImpl(SceneName nextScene, CasinoSequenceManager parent) : base(parent) {
            this.nextScene = nextScene;
        }

        void leaveCommonTaskBegin() {

        }
        void leaveCommonTaskEnd() {
            parent.Clear();
        }

        sealed public override SequenceBase<CasinoSequenceManager> CreateNextSequence() {
            return new LoadLevelSequence<CasinoSequenceManager>(this.nextScene, parent);
        }
        sealed public override void OnEntry() {
            base.OnEntry();

            leaveCommonTaskBegin();
            // isFinish turns true only from the completion callback, so IsFinish keeps the
            // sequence here until the leave coroutine has run to its end.
            var task = Prj.Coroutine.Task.Create(LeaveTask).OnComplete(_ => {
                isFinish = true;
            });
            parent.StartCoroutine(task);
            // Runs right after the coroutine is started, not after it completes.
            leaveCommonTaskEnd();
        }
        sealed public override bool IsFinish() {
            return isFinish;
        }
        sealed public override void OnExit() {
            base.OnExit();
        }
        sealed public override void OnUpdate() {
            base.OnUpdate();
        }
        sealed public override void OnGUI() {
            base.OnGUI();	
        }
        sealed public override void OnApplicationPause(bool pause) {
            base.OnApplicationPause(pause);
        }
        sealed public override void OnApplicationQuit() {
            base.OnApplicationQuit();
        }
    }
}
