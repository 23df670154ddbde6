/*
 * Lets the user pick an avatar from registData.SelectionData, then moves to region-group
 * selection. OnEntry clears any earlier choice and checks that there are entries to pick from. It
 * then hooks a one-shot listener on a DefaultItemSelectWindow that copies the entry at the
 * window's Index into SelectedData. Back returns to SelectCharacterTypeSequence. Create wraps the
 * step in a BackButtonDecorator and an OfficialInfoButtonDecorator whose factory rebuilds it.
 */
using System;
using System.Linq;
using UnityEngine;
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;

namespace Regist
{
    /// <summary>
    /// アバター選択シーケンス。
    /// </summary>
    internal class SelectAvatarSelectionSequence : BackableSequenceBase<RegistSequenceManager>
    {

        ///<summary>登録データ。</summary>
        RegistData registData;

        ///<summary>次のシーケンス。</summary>
        SequenceBase<RegistSequenceManager> next;

        DefaultItemSelectWindow selectWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        SelectAvatarSelectionSequence(RegistData data, RegistSequenceManager parent) : base(parent)
        {
            this.registData = data;
        }

        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override SequenceBase<RegistSequenceManager> CreatePreviousSequence()
        {
            return SelectCharacterTypeSequence.Create(this.registData, this.parent);
        }

        public override bool IsFinish()
        {
            return this.next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // Clearing first means that returning here from a later step starts with no avatar
            // selected.
            this.registData.SelectedData = null;
            // A null or empty list sets next to an error dialog leading to the Login scene, so
            // IsFinish is true on its next check.
            if (this.registData.SelectionData == null || this.registData.SelectionData.Count <= 0)
            {
                this.next = new MessageDialogSequence<RegistSequenceManager>("avatar selection data is empty.", new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, this.parent), this.parent);
            }

            this.selectWindow = new DefaultItemSelectWindow(registData);
            this.selectWindow.OnButtonDown.AddOnceEventListener((sender) =>
               {
                   // Index is used directly on SelectionData; for example, Index 2 picks the third
                   // entry.
                   this.registData.SelectedData = this.registData.SelectionData[this.selectWindow.Index];
                   this.next = SelectRegionGroupSequence.Create(registData, this.parent);
               }
            );
        }

        public override void OnExit()
        {
            // Here the window is disposed before base.OnExit runs, the reverse of the order in the
            // other steps.
            selectWindow.Dispose();
            base.OnExit();
        }

        /// <summary>
        /// シーケンス生成処理。
        /// </summary>
        /// <param name="data">登録データ。</param>
        /// <param name="parent">親シーケンス。</param>
        /// <returns>シーケンス。</returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(new BackButtonDecorator<RegistSequenceManager>(new SelectAvatarSelectionSequence(data, parent), parent), () => Create(data, parent), parent);
        }
    }
}
