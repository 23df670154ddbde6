/*
 * Scene-loader step that first downloads the casino add-on files and then shows a login panel
 * before loading the target scene. OnEntry starts the preprocess coroutine on the parent manager;
 * the coroutine sets isAddonOK, then isLoginOK, and finally isFinish, which IsFinish reports.
 * OnGUI draws the login panel once it exists, and OnExit disposes it. When the download does not
 * succeed or the login ends offline, CreateNextSequence returns to scene selection instead of
 * loading the target.
 */
using DraveBex.FileSets;
using MJM;
using MJM.Delivery;
using MJM.Sequence;
using TestScene.SceneLoader.Internal;
using UnityEngine;

namespace TestScene.SceneLoader
{
    //================================================================================
    // <summary>
    // 雀荘シーンロード
    /// </summary>
    //================================================================================
    internal class LoadCasinoSceneSequence : BackableSequence<SceneLoaderSequenceManager>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="target"></param>
        /// <param name="parent"></param>
        public LoadCasinoSceneSequence(SceneName target, SceneLoaderSequenceManager parent)
            : base(parent)
        {
            this.target = target;

            // The download list is built once at construction and reused by the coroutine on
            // entry.
            this.dlList = MJM.Delivery.DeliveryFileUtil.CreateDownloadList(DeliveryFileSettings.AddonFileCategory.Casino);
        }


        /// <summary>
        /// 次のシーケンス作成。
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            // isLoginOK can only be true when the add-on download succeeded and the login did not
            // end offline.
            if (this.isLoginOK)
            {
                return new LoadLevelSequence<SceneLoaderSequenceManager>(this.target, this.parent);
            }

            // A failed, cancelled or erroneous download, or an offline login, goes back to scene
            // selection.
            return CreatePreviousSequence();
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
            return this.isFinish;
        }

        /// <summary>
        /// 入ったら。
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();
            // The work runs as a coroutine started on the parent, so IsFinish stays false until
            // the coroutine sets isFinish.
            this.parent.StartCoroutine(this.preprocess());
        }

        /// <summary>
        /// 出るときに。
        /// </summary>
        public override void OnExit()
        {
            // The panel is only created after a successful download, so it may still be null here.
            if (this.loginPannel != null)
            {
                this.loginPannel.Dispose();
            }
            
            base.OnExit();
        }

        private System.Collections.IEnumerator preprocess()
        {
            // 追加配信ダウンロード
            using (var dl = new AddonResourceDownloader(this.dlList))
            {
                // Polls once per frame until the downloader reports done, cancelled or error.
                while (!dl.IsDLDone && !dl.IsCanceled && !dl.IsError)
                {
                    yield return null;
                }

                // Success needs done with no cancel and no error; the using block disposes the
                // downloader right after this.
                this.isAddonOK = (dl.IsDLDone && !dl.IsCanceled && !dl.IsError);
            }

            // ログイン
            if (this.isAddonOK)
            {
                // Once this is assigned, OnGUI starts drawing the panel on its next pass.
                this.loginPannel = new SceneLoaderLoginPannel();

                while (!this.loginPannel.IsFinish)
                {
                    yield return null;
                }

                // An offline login leaves isLoginOK false, so CreateNextSequence falls back to
                // scene selection.
                this.isLoginOK = !this.loginPannel.IsOffline;
            }

            // Set on every path, including a failed download, so the step always ends and
            // CreateNextSequence decides where to go.
            this.isFinish = true;
        }

        /// <summary>
        /// 毎フレームやりたい処理を記述する
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            if (this.loginPannel != null)
            {
                this.loginPannel.OnGUI();
            }
        }

        private bool isAddonOK = false;
        private bool isLoginOK = false;
        private bool isFinish  = false;
        private SceneLoaderLoginPannel loginPannel;
        private DownloadList dlList;
        private SceneName target;
    }//class
}//namespace
