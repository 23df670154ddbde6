/*
 * Shows an OK-only MessageDialog on entry and finishes once its button is pushed. The sequence
 * passed at construction is then handed over as the next one, and the dialog is disposed on exit.
 * IsFinish and CreateNextSequence are sealed, so subclasses can't change this flow.
 */
using UnityEngine;
using MJM.SystemUI;

namespace MJM.Sequence
{
    /// <summary>
    /// メッセージボタンを表示して、そのあとに遷移できるシーケンス
    /// </summary>
    public class MessageDialogSequence<T> : SequenceBase<T> where T : SequenceManager<T>
    {
        /// <summary>
        /// Created in OnEntry and cleared in OnExit; null outside that span.
        /// </summary>
        private MessageDialog dialog;
        private SequenceBase<T> next;
        private bool isFinish;

        private string message = string.Empty;

        public MessageDialogSequence(string message, SequenceBase<T> next, T parent)
            : base(parent)
        {
            this.message = message;
            // Returned as is; a null here leaves the manager without a current sequence, so its
            // next Update builds the initial sequence again.
            this.next = next;
        }
        public override void OnEntry()
        {
            base.OnEntry();

            this.dialog = new MessageDialog(this.message, MessageDialog.ButtonType.OK);
            // The pushed button type is ignored; any push finishes the sequence, and the listener
            // fires at most once.
            this.dialog.OnPush.AddOnceEventListener(
                delegate(MessageDialog.ButtonType sender)
                {
                    this.isFinish = true;
                });
        }
        public override void OnExit()
        {
            base.OnExit();
            if (this.dialog != null)
            {
                this.dialog.Dispose();
                this.dialog = null;
            }
        }
        public sealed override bool IsFinish()
        {
            return this.isFinish;
        }

        public sealed override SequenceBase<T> CreateNextSequence()
        {
            return this.next;
        }
    }
}
