/*
 * Scene-loader step that downloads a broad set of add-on categories, then fills in test user data
 * and shows a result panel before loading the result scene. OnEntry starts dlTask on the parent.
 * When the download ends without cancel or error, onEntry runs once, guarded by isTargetBegin; it
 * sets the game mode and a test player profile, creates NPCs, starts avatars and creates the
 * panel. IsFinish ends the step at once on error or cancel, and otherwise waits for the download,
 * the setup and the panel. OnExit passes the panel's selection on through SetSelctedInfo.
 */
using DraveBex.FileSets;
using MJM;
using MJM.Delivery;
using MJM.Sequence;
using Result;
using TestScene.SceneLoader.Internal;
using UnityEngine;

namespace TestScene.SceneLoader
{

    //================================================================================
    // <summary>
	// ロード
    /// </summary>
    //================================================================================
    internal class LoadResultSceneSequence : BackableSequence<SceneLoaderSequenceManager>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent"></param>
        public LoadResultSceneSequence(SceneLoaderSequenceManager parent)
            : base(parent)
        {
            // The categories are combined with bitwise OR into a single download list, built once
            // per instance.
            this.dlList = MJM.Delivery.DeliveryFileUtil.CreateDownloadList(DeliveryFileSettings.AddonFileCategory.MultiPlay
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.Dani
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.FreeVS
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.Official
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.Event
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.ItemMenu
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.Item
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.TreasureBox
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.HighDani
                                                                           |
                                                                           DeliveryFileSettings.AddonFileCategory.DoubleUp
                                                                           );

            // ここでダウンロードリストを作成
        }

        /// <summary>
        /// 次のシーケンス作成。
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return new LoadLevelSequence<SceneLoaderSequenceManager>(SceneName.Result, this.parent);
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
            // DL中に通信エラー、キャンセルしていたら終了
            if (isError)
            {
                // An error or cancel ends the step without the result setup ever running, and
                // CreateNextSequence still loads the result scene.
                return true;
            }
            if (isCanceled)
            {
                return true;
            }

            // DL完了していなければ終了しない
            if (!isDLDone)
            {
                return false;
            }

            // 実処理がはじまっていなければ終了しない
            if (!isTargetBegin)
            {
                // isTargetBegin is set right after onEntry returns, so this holds the step until
                // the setup is done.
                return false;
            }

            // 実処理が終了していなければ終了しない
            if (this.resultPanel != null &&
                !this.resultPanel.IsFinish)
            {
                // A null panel counts as finished here; after a successful setup the panel is
                // never null.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 入ったら。
        /// </summary>
        public override void OnEntry()
        {
            // base.OnEntry is not called here; onEntry calls it only once the download has
            // succeeded.
            this.parent.StartCoroutine(this.dlTask());

            // StartCoroutine runs dlTask up to its first yield before this line, so a download
            // that is already done is handled there; whichever check sees success first runs
            // onEntry, and isTargetBegin keeps it to one run.
            if(isAllowExecTarget && !isTargetBegin)
            {
                onEntry();
                isTargetBegin = true;
            }
        }

        /// <summary>
        /// 出るときに。
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            // 結果を反映
            if(this.resultPanel != null)
            {
                // Applies the panel's selection only when the setup has run.
                this.resultPanel.SetSelctedInfo();
            }
        }

        /// <summary>
        /// 毎フレームやりたい処理を記述する
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            if (this.resultPanel != null)
            {
                this.resultPanel.OnGUI();
            }
        }

        // ------------------------------------------------------------

        private bool isAllowExecTarget
        {
            // True only when the download ended in success: done, not cancelled and no error.
            get
            {
                // DL中にエラーとか、キャンセルしていたら開始しない
                if (isError)
                {
                    return false;
                }
                if (isCanceled)
                {
                    return false;
                }

                // DL完了していなければ開始しない
                if (!isDLDone)
                {
                    return false;
                }

                return true;
            }
        }

        // 実処理スロット
        public void onEntry()
        {
            // The base entry runs here rather than in OnEntry, so it happens only after a
            // successful download.
            base.OnEntry();

            this.resultPanel = new SceneLoaderResultPannel();
            Result.ResultDebugParam.IsSecenLoader = true;

            // ダニ４のリザルトになるように設定。
            UserDataManager.SetData(UserDataType.GameMode, GameMode.OfficialDani4NinHanchan);

            // 対人の為プロフィール情報等をここで渡してやる
            PlayerProfileData pProfile = new PlayerProfileData();
            {
                pProfile.Nickname = "リザルトテスト";
                // Both the four-player and the three-player rank of the test profile start at
                // KYU_10.
                pProfile.Dani4nin = new DaniData(DaniLevel.KYU_10);
                pProfile.Dani3nin = new DaniData(DaniLevel.KYU_10);
                pProfile.Region = MJM.Region.Etc;
            }

            // The profile is stored before the avatars start, so it is already set when avatar
            // setup runs.
            UserDataManager.SetData(UserDataType.PlayerProfile, pProfile);
            
            // アバター
            NpcManager.createCharacters();
            // Avatar setup uses ID 0, the same value LoadGameSceneSequence passes when network
            // play is off.
            MJM.Avatar.AvatarUtil.Start(0);
        }

        private System.Collections.IEnumerator dlTask()
        {
            AddonResourceDownloader downloader = new AddonResourceDownloader(this.dlList);

            // ダウンロード完了まで待つ
            while(!downloader.IsDLDone && !downloader.IsCanceled && !downloader.IsError)
            {
                // Polls at each end of frame until one of the three end states is reported.
                yield return new WaitForEndOfFrame();
            }

            // ダウンロード結果をセットしておく
            isDLDone  = true;
            // isDLDone is set true on every end state, so IsFinish and isAllowExecTarget tell
            // success from failure by these two flags.
            isCanceled = downloader.IsCanceled;
            isError    = downloader.IsError;

            // 終わっていたら、リザルト生成
            if(isAllowExecTarget)
            {
                // もし既に、実処理を受け付けていたら実行しない
                if (!isTargetBegin)
                {
                    // Runs the setup when the download completes after OnEntry; isTargetBegin
                    // prevents a second run if OnEntry already did it.
                    onEntry();
                    isTargetBegin = true;
                }
            }
        }

        #region Fields

        /// <summary>
        /// Means the download ended in any way, not that it succeeded.
        /// </summary>
        private bool isDLDone = false;
        /// <summary>
        /// Guards onEntry so the setup runs at most once.
        /// </summary>
        private bool isTargetBegin = false;
        private bool isError = false;
        private bool isCanceled = false;
        private DownloadList dlList;
        /// <summary>
        /// Null until onEntry runs, and it stays null after a failed or cancelled download.
        /// </summary>
        private SceneLoaderResultPannel resultPanel;
        #endregion
    }//class
}//namespace
