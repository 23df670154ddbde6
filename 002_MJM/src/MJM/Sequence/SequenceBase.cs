/*
 * Base for every sequence a SequenceManager runs. The manager polls IsFinish, then calls OnExit,
 * then CreateNextSequence, then OnEntry on the result, and calls OnUpdate and OnGUI once per
 * frame. The base OnEntry, OnExit and pause hooks write play-log lines, and OnEntry also records a
 * sequence name. BackableSequenceBase adds CreatePreviousSequence, which BackButtonDecorator uses
 * for the back path.
 */
using UnityEngine;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンスの基底クラス
    /// </summary>
    /// <typeparam name="T">生成主</typeparam>
    public abstract class SequenceBase<T> where T : SequenceManager<T>
    {
        /// <summary>
        /// Sequences are not MonoBehaviours, so they start their coroutines on this manager.
        /// </summary>
        protected T parent;

        public abstract bool IsFinish();
        public abstract SequenceBase<T> CreateNextSequence();

        public SequenceBase(T parent)
        {
            this.parent = parent;
        }
        public virtual void OnEntry()
        {
            string type = string.Format("{0}.OnEntry()", this.GetType());
            PlayLog.AppendLine("MAIN", type);

            var currentType = this.GetType();
            // For a type MJM.Sequence.LoadLevelSequence<X>, Type.Name includes the generic arity,
            // giving "MJM.Sequence.SEQ.LoadLevelSequence`1".
            var sequenceName = string.Format(
                "{0}.SEQ.{1}",
                currentType.Namespace,
                currentType.Name);
            Global.GlobalSequenceRecorder.write(sequenceName);
        }
        public virtual void OnExit()
        {
            string type = string.Format("{0}.OnExit()", this.GetType());
            PlayLog.AppendLine("MAIN", type);
        }
        public virtual void OnUpdate()
        {
        }
        public virtual void OnGUI()
        {
        }
        public virtual void OnApplicationPause(bool pause)
        {
            string type = string.Format("{0}.OnApplicationPause({1})", this.GetType(), pause);
            PlayLog.AppendLine("MAIN", type);
        }
        public virtual void OnApplicationQuit()
        {
            // Unlike the other hooks, this line carries no sequence type.
            string type = "OnApplicationQuit";
            PlayLog.AppendLine("MAIN", type);
        }
    }

    /// <summary>戻り可のシーケンス</summary>
    public abstract class BackableSequenceBase<T> : SequenceBase<T> where T : SequenceManager<T>
    {
        public abstract SequenceBase<T> CreatePreviousSequence();
        public BackableSequenceBase(T parent) : base(parent)
        {
        }
    }

}
