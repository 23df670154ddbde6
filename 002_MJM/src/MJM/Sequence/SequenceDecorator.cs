/*
 * Base for wrappers that forward every lifecycle call to one wrapped sequence. The wrapper's own
 * SequenceBase logging and recording are not called; only the wrapped sequence logs. Once OnExit
 * has completed, isExited makes IsFinish return true and turns every other call into a no-op. This
 * keeps a repeated OnExit, such as one from the manager's error paths, from reaching the wrapped
 * sequence twice.
 */
using UnityEngine;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンスの基底修飾子
    /// </summary>
    public abstract class SequenceDecorator<T> : SequenceBase<T> where T : SequenceManager<T>
    {
        private SequenceBase<T> sequence;
        /// <summary>
        /// Never reset, so a decorator cannot be entered again after exiting.
        /// </summary>
        private bool isExited = false;

        /// <summary>
        /// 基底シーケンスを指定して作る
        /// </summary>
        /// <param name="targetSequence">基底シーケンス</param>
        public SequenceDecorator(SequenceBase<T> targetSequence, T parent)
            : base(parent)
        {
            this.sequence = targetSequence;
        }

        /// <summary>
        /// 次のシーケンスを生成する
        /// </summary>
        /// <returns>基底シーケンスの次のシーケンス</returns>
        public override SequenceBase<T> CreateNextSequence()
        {
            // The wrapped sequence's next sequence is returned unwrapped, so this decorator does
            // not carry over to it.
            return this.sequence.CreateNextSequence();
        }
        /// <summary>
        /// 終了判定
        /// </summary>
        /// <returns>先にこのシーケンスが終了していた場合はtrue。それ以外は基底シーケンスの終了判定に従う</returns>
        public override bool IsFinish()
        {
            if (isExited)
            {
                return true;
            }

            // Subclasses put their own gating in front of this; for example, the load and popup
            // decorators return false until their wrapped OnEntry has run.
            return this.sequence.IsFinish();
        }

        public override void OnApplicationPause(bool pause)
        {
            if (isExited)
            {
                return;
            }
            this.sequence.OnApplicationPause(pause);
        }

        public override void OnApplicationQuit()
        {
            if (isExited)
            {
                return;
            }
            this.sequence.OnApplicationQuit();
        }

        public override void OnEntry()
        {
            if (isExited)
            {
                return;
            }
            this.sequence.OnEntry();
        }

        public override void OnExit()
        {
            if (isExited)
            {
                return;
            }
            // The flag is set only after the wrapped OnExit returns; if that call throws, isExited
            // stays false, and a later OnExit tries again.
            this.sequence.OnExit();
            isExited = true;
        }

        public override void OnGUI()
        {
            if (isExited)
            {
                return;
            }
            this.sequence.OnGUI();
        }

        public override void OnUpdate()
        {
            if (isExited)
            {
                return;
            }
            this.sequence.OnUpdate();
        }
    }

}
