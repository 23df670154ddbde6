/*
 * Writes the newly registered login details into the local account file, then moves to
 * DispMJMIDSequence, all within OnEntry. It builds an AccountData.RegistData from the shared
 * registration data and loads any existing account data. It puts the new entry into the manual or
 * automatic slot depending on IsManual, then saves the result. Any exception during this work
 * leads to an error dialog and then the Login scene. Because next is set before OnEntry returns,
 * IsFinish is true from the first check.
 */
using System;
using UnityEngine;
using MJM.OfficialInfo;
using MJM;
using MJM.Sequence;
using MJM.Network.Account;
using MJM.Network;

namespace Regist
{
    /// <summary>
    /// 登録データ保存シーケンス。
    /// </summary>
    internal class SaveRegistDataSequence : SequenceBase<RegistSequenceManager>
    {
        ///<summary>登録データ。</summary>
        RegistData registData;
    
        ///<summary>次のシーケンス。</summary>
        SequenceBase<RegistSequenceManager> next;

        ConfirmAgreementWindow confirmWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        SaveRegistDataSequence(RegistData data, RegistSequenceManager parent) : base(parent)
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

            try
            {
                // This local hides the registData field: inside the try, registData means the new
                // file entry and this.registData means the shared registration data.
                var registData = new AccountData.RegistData();

                registData.LoginID = this.registData.MJMID;
                registData.Password = this.registData.Password;
                registData.Type = AccountData.AccountType.MJM_ID;
                // The entry is marked as having passed its last authentication, because this step
                // is only reached after the server reported the play data as created.
                registData.IsLastCertifyOK = true;

                AccountFileReader reader = new AccountFileReader();
                reader.Load();

                AccountData accountData;

                AccountData tmp = reader.Data;
                // When no data is stored, a new AccountData is made with RememberMe set to true;
                // existing data keeps its RememberMe and its other slot unchanged.
                if (tmp == null)
                {
                    tmp = new AccountData();
                    tmp.RememberMe = true;
                }
                accountData = tmp;

                // Only one slot is replaced, so a manual and an automatic registration can both be
                // kept in the same file.
                if (this.registData.IsManual)
                {
                    accountData.ManualRegistData = registData;
                }
                else
                {
                    accountData.AutoRegistData = registData;
                }

                AccountFileWriter writer = new AccountFileWriter();
                writer.Save(accountData);

                // next is set only after Save returns, so a throw from Load or Save goes to the
                // catch, which sets the error dialog instead.
                this.next = DispMJMIDSequence.Create(this.registData, this.parent);
            }
            catch (Exception)
            {
                this.next = new MessageDialogSequence<RegistSequenceManager>("Regist failed.", new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, this.parent), this.parent);
            }

            this.confirmWindow = new ConfirmAgreementWindow();
        }

        public override void OnExit()
        {
            base.OnExit();
            this.confirmWindow.Dispose();
            this.confirmWindow = null;
        }

        /// <summary>
        /// シーケンス生成処理。
        /// </summary>
        /// <param name="data">登録データ。</param>
        /// <param name="parent">親シーケンス。</param>
        /// <returns>シーケンス。</returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            // Same wrapping as RequestRegistSequence: BusyAuthDecorator outside
            // OfficialInfoButtonDecorator, with no factory lambda.
            return new BusyAuthDecorator<RegistSequenceManager>(new OfficialInfoButtonDecorator<RegistSequenceManager>(new SaveRegistDataSequence(data, parent), parent), parent);
        }
    }
}
