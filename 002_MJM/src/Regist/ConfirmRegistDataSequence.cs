/*
 * Displays the collected registration data for confirmation, and when its button is pressed it
 * advances to the agreement step. CreatePreviousSequence handles Back. It returns to the
 * region-group picker when the region is Region.Etc and to the region picker otherwise. These are
 * the two routes by which SelectRegionGroupSequence can reach this step. Create places a
 * BackButtonDecorator inside an OfficialInfoButtonDecorator around the step.
 */
using UnityEngine;
using MJM.OfficialInfo;
using MJM;
using MJM.Sequence;

namespace Regist
{
    /// <summary>
    /// 登録データ確認シーケンス。
    /// </summary>
    internal class ConfirmRegistDataSequence : BackableSequenceBase<RegistSequenceManager>
    {
        ///<summary>登録データ。</summary>
        RegistData registData;

        ///<summary>次のシーケンス。</summary>
        SequenceBase<RegistSequenceManager> next;

        ConfirmRegistDataWindow confirmWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        ConfirmRegistDataSequence(RegistData data, RegistSequenceManager parent) : base(parent)
        {
            this.registData = data;
        }

        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override SequenceBase<RegistSequenceManager> CreatePreviousSequence()
        {
            // SelectRegionGroupSequence sets Region.Etc when the Etc group is chosen and skips
            // SelectRegionSequence, so Back must return to the group picker instead.
            if(this.registData.MyRegion == Region.Etc)
            {
                return SelectRegionGroupSequence.Create(this.registData, this.parent);
            }
            return SelectRegionSequence.Create(this.registData, this.parent);
        }

        public override bool IsFinish()
        {
            return this.next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // The window receives the shared registData, so it shows whatever the earlier steps
            // wrote into it.
            this.confirmWindow = new ConfirmRegistDataWindow(this.registData);
            this.confirmWindow.OnButtonDown.AddOnceEventListener((sender) =>
                {
                    this.next = ConfirmAgreementSequence.Create(registData, parent);
                }
            );
        }

        public override void OnExit()
        {
            base.OnExit();
            // Dispose runs after base.OnExit, and the field is cleared so a later OnEntry starts
            // with a new window.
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
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(new BackButtonDecorator<RegistSequenceManager>(new ConfirmRegistDataSequence(data, parent), parent), () => Create(data, parent), parent);
        }
    }
}
