/*
 * Loads the given scene asynchronously in single mode. Touches are ignored from entry onward, and
 * OnGUI draws a loading indicator while the load is in progress. The sequence finishes when the
 * operation reports done. CreateNextSequence returns null, which leaves the manager with no
 * current sequence.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンス
    /// </summary>
    /// <typeparam name="T">生成主</typeparam>
    public class LoadLevelSequence<T> : SequenceBase<T> where T : SequenceManager<T>
    {
        bool isFinish;
        bool isLoading;
        AsyncOperation async;
        SceneName nextScene;

        public LoadLevelSequence(SceneName nextScene, T parent)
            : base(parent)
        {
            this.nextScene = nextScene;
        }
        public override void OnEntry()
        {
            base.OnEntry();
            // Touch input stays ignored until a SequenceManager.Start clears the flag again.
            TouchWrapper.TouchManager.IsIgnoreTouches = true;
            // The coroutine belongs to the manager, so it lives only as long as that MonoBehaviour
            // does.
            parent.StartCoroutine(WaitLoadLevel());
        }
        public override void OnGUI()
        {
            base.OnGUI();
            dispLoadingMessage();
        }
        void dispLoadingMessage()
        {
            if (isLoading)
            {
                // False only when loading the Game scene from a MatchingSequenceManager; for
                // example, Game from any other manager type gives true.
                bool isAd = !((nextScene == SceneName.Game) && typeof(T) == typeof(MatchingSequenceManager));

                DispUtil.dispLoading_OnGUI(isAd);
            }

        }
        public override bool IsFinish()
        {
            return isFinish;
        }
        public override SequenceBase<T> CreateNextSequence()
        {
            return null;
        }
        IEnumerator WaitLoadLevel()
        {
            // The scene is looked up by the enum member's name, so each SceneName member must
            // match a scene name.
            this.async = SceneManager.LoadSceneAsync(this.nextScene.ToString(), LoadSceneMode.Single);
            this.isLoading = true;
            while (!this.async.isDone)
            {
                // Yielding the AsyncOperation resumes once it completes; the loop then rechecks
                // isDone.
                yield return this.async;
            }
            this.isLoading = false;
            isFinish = true;
        }
    }
}
