/*
 * Lets the user pick a region group and routes on the choice. Most groups go on to
 * SelectRegionSequence. RegionGroup.Etc instead sets the region to Region.Etc directly and jumps
 * to ConfirmRegistDataSequence. The choice is written into the shared registData, which later
 * steps read. Back returns to avatar selection, and Create wraps the step in a BackButtonDecorator
 * and an OfficialInfoButtonDecorator with a rebuilding factory.
 */
using UnityEngine;
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;

namespace Regist
{
    /// <summary>
    /// 地域群選択シーケンス。
    /// </summary>
    internal class SelectRegionGroupSequence : BackableSequenceBase<RegistSequenceManager>
    {

        ///<summary>登録データ。</summary>
        RegistData registData;

        ///<summary>次のシーケンス。</summary>
        SequenceBase<RegistSequenceManager> next;

        RegionGroupSelectWindow selectWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        SelectRegionGroupSequence(RegistData data, RegistSequenceManager parent) : base(parent)
        {
            this.registData = data;
        }

        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override SequenceBase<RegistSequenceManager> CreatePreviousSequence()
        {
            return SelectAvatarSelectionSequence.Create(this.registData, this.parent);
        }

        public override bool IsFinish()
        {
            return this.next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            this.selectWindow = new RegionGroupSelectWindow();
            this.selectWindow.OnButtonDown.AddOnceEventListener((sender) =>
               {
                   // The group is stored before branching, so SelectRegionSequence can build its
                   // window from MyRegionGroup.
                   this.registData.MyRegionGroup = this.selectWindow.SelectRegionGroup;
                   if (this.registData.MyRegionGroup != RegionGroup.Etc)
                   {
                       this.next = SelectRegionSequence.Create(registData, this.parent);
                   }
                   else
                   {
                       // For the Etc group the region picker is skipped and the region is fixed to
                       // Region.Etc; ConfirmRegistDataSequence checks for this value to send Back
                       // to this step.
                       this.registData.MyRegion = Region.Etc;
                       this.next = ConfirmRegistDataSequence.Create(this.registData, parent);
                   }
               }
            );
        }

        public override void OnExit()
        {
            base.OnExit();
            // Disposed after base.OnExit and then cleared, so each OnEntry works with its own
            // window.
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
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(new BackButtonDecorator<RegistSequenceManager>(new SelectRegionGroupSequence(data, parent), parent), () => Create(data, parent), parent);
        }
    }
}
