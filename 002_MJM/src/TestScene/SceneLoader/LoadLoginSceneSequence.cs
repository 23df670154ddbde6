/*
 * Defines the scene-loader step for the login scene, which finishes at once and moves on to
 * loading the Login level. Its previous sequence, used when it is wrapped in the back-button
 * decorator, is the scene selection screen.
 */
using MJM;
using MJM.Sequence;
using TestScene.SceneLoader.Internal;

namespace TestScene.SceneLoader
{
    // ==============================
    // ログインシーン読み込み
    // ==============================
    class LoadLoginSceneSequence : BackableSequence<SceneLoaderSequenceManager>
    {
        public LoadLoginSceneSequence(SceneLoaderSequenceManager parent) : base(parent)
        {
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return new LoadLevelSequence<SceneLoaderSequenceManager>(SceneName.Login, parent);
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreatePreviousSequence()
        {
            return new SelectSceneSequence(parent);
        }

        public override bool IsFinish()
        {
            return true;
        }
    }
}
