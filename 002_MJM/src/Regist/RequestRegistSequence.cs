/*
 * Sends the play-data creation request to the application server and picks the next step from the
 * response. OnEntry starts the request with the ID, password, nickname, region and avatar data
 * gathered by earlier steps, with onReceive as the callback. A failed call or a non-OK status
 * leads to an error dialog and then the Login scene. An OK reply that created nothing first
 * removes this registration's entry from the saved account file, then shows a similar dialog.
 * Success records the extension flag on the manager and moves to SaveRegistDataSequence.
 */
using UnityEngine;
using MJM.OfficialInfo;
using MJM;
using MJM.Sequence;
using MJM.Network.Account;
using MJM.Network;

namespace Regist
{
    /// <summary>
    /// 登録リクエストシーケンス。
    /// </summary>
    internal class RequestRegistSequence : SequenceBase<RegistSequenceManager>
    {
        ///<summary>登録データ。</summary>
        RegistData registData;
    
        ///<summary>次のシーケンス。</summary>
        SequenceBase<RegistSequenceManager> next;

        ConfirmAgreementWindow confirmWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        RequestRegistSequence(RegistData data, RegistSequenceManager parent) : base(parent)
        {
            this.registData = data;
        }

        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override bool IsFinish()
        {
            return this.next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // IsFinish returns false until onReceive sets next, so the step waits here for the
            // response.
            ApplicationServerAPI.RequestCreatePlaydata(
                registData.MJMID,
                registData.Password,
                registData.Nickname,
                registData.MyRegion,
                registData.SelectedData.AvatarData,
                onReceive
            );
            this.confirmWindow = new ConfirmAgreementWindow();
        }

        public override void OnExit()
        {
            base.OnExit();
            this.confirmWindow.Dispose();
            this.confirmWindow = null;
        }

        /// <summary>
        /// プレイデータ作成レスポンス受信処理。
        /// </summary>
        private void onReceive(bool success, System.Net.HttpStatusCode statusCode, bool created, bool isFoxEnable)
        {
            // Both the transport flag and the HTTP status must be good; for example, success true
            // with status 500 still takes this branch.
            if(!success || statusCode != System.Net.HttpStatusCode.OK)
            {
                this.next = new MessageDialogSequence<RegistSequenceManager>("サーバーと通信できません。", new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, this.parent), this.parent);
            }
            else if (!created)
            {
                // Handles a server that answered OK but created nothing: the local account file is
                // edited so that this registration type's entry does not stay behind.
                var reader    = new AccountFileReader();
                var registDao = new AccountFileWriter();

                reader.Load();

                // When a file exists, only the slot matching IsManual is cleared and the rest of
                // the data is written back; when none exists, the writer's Delete is called
                // instead.
                if (reader.Exist)
                {
                    if (registData.IsManual)
                    {
                        reader.Data.ManualRegistData = null;
                    }
                    else
                    {
                        reader.Data.AutoRegistData = null;
                    }

                    registDao.Save(reader.Data);
                }
                else
                {
                    registDao.Delete();
                }

                this.next = new MessageDialogSequence<RegistSequenceManager>("プレイデータの登録に失敗しました。\nお手数ですが最初からやりなおしてください。", new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, this.parent), this.parent);
            }
            else
            {
                // The flag from the response is stored on the manager, which outlives the
                // individual steps.
                this.parent.UseFOX = isFoxEnable;
                this.next = SaveRegistDataSequence.Create(this.registData, this.parent);
            }
 
        }

        /// <summary>
        /// シーケンス生成処理。
        /// </summary>
        /// <param name="data">登録データ。</param>
        /// <param name="parent">親シーケンス。</param>
        /// <returns>シーケンス。</returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            // No factory lambda is passed to OfficialInfoButtonDecorator here, unlike in the
            // selection steps.
            return new BusyAuthDecorator<RegistSequenceManager>(new OfficialInfoButtonDecorator<RegistSequenceManager>(new RequestRegistSequence(data, parent), parent), parent);
        }
    }
}
