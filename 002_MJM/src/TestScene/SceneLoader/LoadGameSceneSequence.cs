/*
 * Scene-loader step that shows a login panel, then sets up a local four-player game before loading
 * the game scene. OnEntry creates the panel and starts preprocess on the parent. The coroutine
 * waits for the panel to finish, then sets the game mode and attribute, initializes SpAPI with
 * network play off, creates the NPC characters and starts avatars. It sets isFinish only at the
 * end, so IsFinish holds the step until all of this is done.
 */
using DraveBex.FileSets;
using MJM;
using MJM.Sequence;
using BribeVex;
using TestScene.SceneLoader.Internal;
using UnityEngine;

namespace TestScene.SceneLoader
{

    //================================================================================
    // <summary>
	// ロード
    /// </summary>
    //================================================================================
    internal class LoadGameSceneSequence : BackableSequence<SceneLoaderSequenceManager>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent"></param>
        public LoadGameSceneSequence(SceneLoaderSequenceManager parent)
            : base(parent)
        {
        }

        /// <summary>
        /// 次のシーケンス作成。
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return new LoadLevelSequence<SceneLoaderSequenceManager>(SceneName.Game, this.parent);
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreatePreviousSequence()
        {
            return new SelectSceneSequence(this.parent);
        }

        public override bool IsFinish()
        {
            return isFinish;
        }

        /// <summary>
        /// 入ったら。
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            // The panel must exist before the coroutine starts, since preprocess polls it from its
            // first step.
            this.loginpannel = new SceneLoaderLoginPannel();
            this.parent.StartCoroutine(this.preprocess());
        }

        /// <summary>
        /// 出るときに。
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            this.loginpannel.Dispose();
        }

        /// <summary>
        /// 毎フレームやりたい処理を記述する
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            if (!this.loginpannel.IsFinish)
            {
                this.loginpannel.OnGUI();
            }
        }

        System.Collections.IEnumerator preprocess()
        {
            // Waits until the login panel finishes; whether it ended offline is not looked at
            // here.
            while (!loginpannel.IsFinish)
            {
                yield return new WaitForEndOfFrame();
            }

            // The seeds 1 and 2 are fixed, and they go in as the fifth and sixth arguments of the
            // player data, so every run here gets the same values.
            int seed1 = 1;
            int seed2 = 2;
            var param = new SpAPI.VsPlayerData(0, 0, 0, 0, seed1, seed2, 0, 0, 0, 0, 0, 0, 0, 0, 0, "FrMuMj4TV01NPb", "demoshop", "democity", "demotown", 0, 0, -1);

            MJM.UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle4NinTonpu);
            MJM.UserDataManager.SetData(UserDataType.GameModeAttribute, GameModeAttribute.Normal);

            // Network play is switched off before Init, so the IsVsNetwork check below picks 0 for
            // the avatar ID.
            SpAPI.SetVsNetwork(false);
            SpAPI.SetPvGroupID(00);
            SpAPI.Init(param, isMiore: false);
            MJM.NpcManager.createCharacters();
            // With network play off, the ternary passes 0 rather than GetMyID.
            MJM.Avatar.AvatarUtil.Start(SpAPI.IsVsNetwork() ? (short)SpAPI.GetMyID() : (short)0);
            // Only now does IsFinish return true, so the game scene load waits for all the setup
            // above.
            isFinish = true;
        }

        #region Fields

        private SceneLoaderLoginPannel loginpannel;
        private bool isFinish = false;
        
        #endregion
    }//class
}//namespace
