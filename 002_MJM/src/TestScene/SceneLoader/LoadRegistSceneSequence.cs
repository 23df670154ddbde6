/*
 * Scene-loader step that creates a new account before loading the registration scene. OnEntry
 * starts preprocess on the parent. The coroutine loads the common and item file sets, then asks
 * the server API to generate an ID and password and waits for onReceive. It writes the credentials
 * to the account file with RememberMe on, and only then sets next. IsFinish simply reports whether
 * next has been set.
 */
using System.Collections.Generic;
using MJM.Sequence;
using TestScene.SceneLoader.Internal;
using System.Net;
using Regist;
using MJM.Network.Account;
using MJM;

namespace TestScene.SceneLoader
{

    //================================================================================
    // <summary>
	// ロード
    /// </summary>
    //================================================================================
    internal class LoadRegistSceneSequence : BackableSequence<SceneLoaderSequenceManager>
    {
        /// <summary>
        /// Stays null until the account file is saved, which keeps IsFinish false; after a failed
        /// generation it stays null.
        /// </summary>
        private SequenceBase<SceneLoaderSequenceManager> next;

        System.Collections.IEnumerator preprocess()
        {
            CommonFileSets.Load();
            DraveBex.FileSets.MENU.ITEM.Load(true);
            // Waits a frame at a time while either file set is still loading.
            while (CommonFileSets.IsLoading() || DraveBex.FileSets.MENU.ITEM.IsLoading)
            {
                yield return new UnityEngine.WaitForEndOfFrame();
            }

			// アプリケーションでIDを生成してもらい、アカウントファイル作成とサーバー登録を行う
			MJM.Network.ApplicationServerAPI.RequestGenerateAccount( new MJM.Network.Account.ReceiveGenerateCallback( this.onReceive ) );

            // onReceive sets isIDGenerated last, after id and pass, so both are in place when this
            // loop exits.
            while (!isIDGenerated)
            {
                yield return new UnityEngine.WaitForEndOfFrame();
            }
            // On failure the coroutine ends without setting next, so IsFinish keeps returning
            // false.
            if (!this.isGenerateSucceeded)
            {
                yield break;
            }

			// アカウントファイル作成
			AccountFileWriter writer = new AccountFileWriter();
			// The generated credentials are stored as the automatic registration, marked as last
			// certified, with no manual registration.
			var data = new AccountData
			{
				AutoRegistData = new AccountData.RegistData
				{
					LoginID = this.id,
					Password = this.pass,
					IsLastCertifyOK = true
				},
				ManualRegistData = null,
				RememberMe = true
			};
			writer.Save( data );

			// Set last so the scene load starts only after the account file has been written.
			this.next = new MJM.Sequence.LoadLevelSequence<SceneLoaderSequenceManager>(SceneName.Regist, this.parent);
        }

        bool isIDGenerated = false;
        bool isGenerateSucceeded = false;
        string id = string.Empty;
        string pass = string.Empty;
        /// <summary>
        /// The success flag is recorded so that no account file is written when generation fails.
        /// </summary>
        private void onReceive(bool success, HttpStatusCode statusCode, string mjmID , string password)
        {
            // Every field is written before isIDGenerated, the flag the coroutine polls.
            this.isGenerateSucceeded = success;
            this.id = mjmID;
            this.pass = password;
            this.isIDGenerated = true;
        }
        

        public LoadRegistSceneSequence(SceneLoaderSequenceManager parent)
            : base(parent)
        {
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreatePreviousSequence()
        {
            return new SelectSceneSequence(this.parent);
        }

        public override bool IsFinish()
        {
            // CreateNextSequence returns this same field, so it is never null when the manager
            // asks for it.
            return this.next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            this.parent.StartCoroutine(this.preprocess());
        }
    }//class
}//namespace
