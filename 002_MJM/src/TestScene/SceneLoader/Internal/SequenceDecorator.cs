/*
 * Adds a back path to scene-loader sequences. BackableSequence makes each subclass name the
 * sequence to return to. BackButtonDecorator wraps such a sequence and shows a back button while
 * it runs. Once the button's push animation ends, the decorator finishes the wrapped step early
 * and hands control to that previous sequence instead of the normal next one.
 */
using MJM;
using DraveBex;
using MJM.Sequence;
using UnityEngine;

namespace TestScene.SceneLoader.Internal
{
    abstract class BackableSequence<T> : SequenceBase<T> where T : SequenceManager<T>
    {
        public BackableSequence(T parent) : base(parent)
        {
        }

        public abstract SequenceBase<SceneLoaderSequenceManager> CreatePreviousSequence();
    }

    class BackButtonDecorator : SequenceDecorator<SceneLoaderSequenceManager>
    {
        private bool isBack;
        private BackableSequence<SceneLoaderSequenceManager> targetSequence;
        private BackButton backButton;

        public BackButtonDecorator(BackableSequence<SceneLoaderSequenceManager> target, SceneLoaderSequenceManager parent) : base(target, parent)
        {
            this.targetSequence = target;
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            if (isBack)
            {
                return targetSequence.CreatePreviousSequence();
            }
            return base.CreateNextSequence();
        }

        public override bool IsFinish()
        {
            if (isBack)
            {
                return true;
            }
            return base.IsFinish();
        }

        public override void OnEntry()
        {
            base.OnEntry();
            backButton = new BackButton();
            // The listener fires once and only sets a flag; IsFinish and CreateNextSequence read
            // that flag to end the step and choose the previous sequence.
            backButton.OnPushAnimEnded.AddOnceEventListener(sender =>
            {
                isBack = true;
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
                // The finally block disposes the button whether or not the wrapped sequence's exit
                // throws. Clearing the field afterwards keeps a second exit from disposing it
                // twice.
                if (backButton != null)
                {
                    backButton.Dispose();
                    backButton = null;
                }
            }
        }
    }
}
