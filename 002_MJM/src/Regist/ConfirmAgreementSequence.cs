/*
 * Shows the agreement window during registration and turns the user's answer into the next step.
 * Agreeing moves on to the registration request, and disagreeing loads the Login scene. OnEntry
 * builds the window and hooks one-shot listeners that fill the next field. IsFinish reports done
 * once next is set, and CreateNextSequence returns that same object. Create wraps the step in an
 * OfficialInfoButtonDecorator whose factory rebuilds it from the same data.
 */
using UnityEngine;
using MJM.OfficialInfo;
using MJM;
using MJM.Sequence;

namespace Regist
{
    /// <summary>
    /// 同意確認シーケンス。
    /// </summary>
    internal class ConfirmAgreementSequence : SequenceBase<RegistSequenceManager>
    {
        ///<summary>登録データ。</summary>
        RegistData registData;
    
        ///<summary>次のシーケンス。</summary>
        SequenceBase<RegistSequenceManager> next;

        /// <summary>
        /// Created in OnEntry, then disposed and cleared in OnExit, so it is only non-null while
        /// the step is active.
        /// </summary>
        ConfirmAgreementWindow confirmWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        ConfirmAgreementSequence(RegistData data, RegistSequenceManager parent) : base(parent)
        {
            this.registData = data;
        }

        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override bool IsFinish()
        {
            // Until one of the two buttons fires, next stays null and the step keeps running.
            return this.next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            this.confirmWindow = new ConfirmAgreementWindow();
            // Both buttons use AddOnceEventListener, and each listener only writes next, so the
            // button pressed decides the step that follows.
            this.confirmWindow.OnAgreeButtonPush.AddOnceEventListener((sender) =>
                {
                    this.next = RequestRegistSequence.Create(registData, parent);
                }
            );
            this.confirmWindow.OnDisagreeButtonPush.AddOnceEventListener((sender) =>
            {
                this.next = new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, this.parent);
            }
            );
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
            // The lambda gives the decorator a way to build a new wrapped instance of this step
            // that shares the same registData and parent.
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(new ConfirmAgreementSequence(data, parent), () => Create(data, parent), parent);
        }
    }
}
