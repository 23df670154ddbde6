/*
 * Scene-loader step that loads the common file sets and shows a login panel, then loads the menu
 * scene. It uses no coroutine. OnEntry starts the loading and creates the panel, OnGUI draws the
 * panel every frame, and IsFinish polls both until the panel is done and the files are loaded.
 */
using DraveBex.FileSets;
using MJM;
using MJM.Network;
using MJM.Sequence;
using TestScene.SceneLoader.Internal;
using UnityEngine;

namespace TestScene.SceneLoader
{

    //================================================================================
    // <summary>
	// ロード
    /// </summary>
    //================================================================================
    internal class LoadMenuSceneSequence : BackableSequence<SceneLoaderSequenceManager>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent"></param>
        public LoadMenuSceneSequence(SceneLoaderSequenceManager parent)
            : base(parent)
        {
        }

        /// <summary>
        /// 次のシーケンス作成。
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return new LoadLevelSequence<SceneLoaderSequenceManager>(SceneName.Menu, this.parent);
        }

        /// <summary>
        /// 前のシーケンス作成。
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<SceneLoaderSequenceManager> CreatePreviousSequence()
        {
            return new SelectSceneSequence(this.parent);
        }

        /// <summary>
        /// 処理が終了したかどうか。
        /// trueにしない限り、次のシーケンスに行かないので注意すること
        /// </summary>
        /// <returns></returns>
        public override bool IsFinish()
        {
            // Whether the login ended offline does not matter; the menu loads either way once both
            // conditions hold.
            return this.loginPannel.IsFinish && CommonFileSets.IsLoaded();
        }

        /// <summary>
        /// 入ったら。
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();
            CommonFileSets.Load();
            // The panel is created only here, so OnGUI, IsFinish and OnExit rely on entry having
            // run first or they would hit a null panel.
            this.loginPannel = new SceneLoaderLoginPannel();
        }

        /// <summary>
        /// 出るときに。
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            this.loginPannel.Dispose();
        }

        /// <summary>
        /// 毎フレームやりたい処理を記述する
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            // The panel is drawn even after it has finished, since nothing here checks IsFinish
            // before the call.
            this.loginPannel.OnGUI();
        }

        #region Fields

        private SceneLoaderLoginPannel loginPannel;
        
        #endregion
    }//class
}//namespace
