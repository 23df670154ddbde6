/*
 * Lets the user pick a region within the group chosen earlier, then moves to
 * ConfirmRegistDataSequence. OnEntry builds a RegionSelectWindow from registData.MyRegionGroup. It
 * then hooks a one-shot listener that stores SelectRegion into MyRegion and sets next. Back
 * returns to the group picker, and Create wraps the step in a BackButtonDecorator and an
 * OfficialInfoButtonDecorator with a rebuilding factory.
 */
using UnityEngine;
using MJM.Sequence;
using MJM.OfficialInfo;

namespace Regist
{
    /// <summary>
    /// 地域選択シーケンス。
    /// </summary>
    internal class SelectRegionSequence : BackableSequenceBase<RegistSequenceManager>
    {

        ///<summary>登録データ。</summary>
        RegistData registData;

        ///<summary>次のシーケンス。</summary>
        SequenceBase<RegistSequenceManager> next;

        RegionSelectWindow selectWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        SelectRegionSequence(RegistData data, RegistSequenceManager parent) : base(parent)
        {
            this.registData = data;
        }

        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override SequenceBase<RegistSequenceManager> CreatePreviousSequence()
        {
            // Going back does not clear MyRegion; the value stays in registData until a later
            // choice overwrites it.
            return SelectRegionGroupSequence.Create(this.registData, this.parent);
        }

        public override bool IsFinish()
        {
            return this.next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // MyRegionGroup must already have been set by SelectRegionGroupSequence, because the
            // window is built from it.
            this.selectWindow = new RegionSelectWindow(this.registData.MyRegionGroup);
            this.selectWindow.OnButtonDown.AddOnceEventListener((sender) =>
            {
                // MyRegion is written before next is set, so the confirm step built next sees the
                // new region.
                this.registData.MyRegion = this.selectWindow.SelectRegion;
                this.next = ConfirmRegistDataSequence.Create(registData, this.parent);
            }
                );
        }

        public override void OnExit()
        {
            base.OnExit();
            this.selectWindow.Dispose();
            this.selectWindow = null;
        }

        /// <summary>
        /// シーケンス生成処理。
        /// </summary>
        /// <param name="data">登録データ。</param>
        /// <param name="parent">親シーケンス。</param>
        /// <returns>シーケンス。</returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(new BackButtonDecorator<RegistSequenceManager>(new SelectRegionSequence(data, parent), parent), () => Create(data, parent), parent);
        }
    }
}
