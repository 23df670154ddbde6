/*
 * Runs a backable sequence with a back button shown for as long as it is active. The button is
 * created after the wrapped sequence's OnEntry, and its push-animation-end event sets isBack.
 * After that, the manager's next IsFinish poll ends this sequence, and CreateNextSequence asks the
 * wrapped sequence for its previous sequence instead of its next one. OnExit disposes the button
 * in a finally block, so the button is released even when the wrapped exit throws.
 */
using UnityEngine;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンスに戻るボタンを自動追加するデコレーター
    /// </summary>
    public class BackButtonDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {
        /// <summary>
        /// Set only by the button's listener and never cleared, so once the back path is taken this
        /// decorator always reports finished.
        /// </summary>
        private bool isBack;

        /// <summary>
        /// Kept with the narrower type because the base class stores the target only as
        /// SequenceBase, which has no CreatePreviousSequence.
        /// </summary>
        private BackableSequenceBase<T> targetSequence;

        private BackButton backButton;

        /// <summary>
        /// 基底シーケンスを指定して作る
        /// </summary>
        /// <param name="target">基底シーケンス</param>
        public BackButtonDecorator(BackableSequenceBase<T> target, T parent)
            : base(target, parent)
        {
            this.targetSequence = target;
        }

        /// <summary>
        /// 次のシーケンスを生成する
        /// </summary>
        /// <returns>戻る場合は前のシーケンス。それ以外は基底シーケンスの次のシーケンス</returns>
        public override SequenceBase<T> CreateNextSequence()
        {
            if (this.isBack)
            {
                return this.targetSequence.CreatePreviousSequence();
            }
            return base.CreateNextSequence();
        }
        /// <summary>
        /// 終了判定
        /// </summary>
        /// <returns>戻るボタンが押されていた場合はtrue。それ以外は基底シーケンスの終了判定に従う</returns>
        public override bool IsFinish()
        {
            if (this.isBack)
            {
                return true;
            }
            return base.IsFinish();
        }
        public override void OnEntry()
        {
            base.OnEntry();
            this.backButton = new BackButton();
            // The flag flips when the push animation ends, not on the press itself, so the
            // transition waits for the animation; the listener fires at most once.
            this.backButton.OnPushAnimEnded.AddOnceEventListener(
                delegate(object sender)
                {
                    this.isBack = true;
                });
        }
        public override void OnExit()
        {
            try
            {
                base.OnExit();
            }
            catch
            {
                throw;
            }
            finally
            {
                // The null check covers an exit without a prior OnEntry and a second OnExit call.
                if (this.backButton != null)
                {
                    this.backButton.Dispose();
                    this.backButton = null;
                }
            }
        }
    }

}
