// Stand-in for the Unity engine: coroutines and the instructions they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    /// <summary>A running routine: a stack of enumerators (nested routines run to their end first) and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName, invokeName;
        internal bool finished, stopped, atEndOfFrame;
        float waitUntilTime = -1f;
        Coroutine waitingFor;
        object waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { stopped = true; finished = true; owner.coroutines.Remove(this); }

        bool Waiting()
        {
            if (waitUntilTime >= 0f) { if (Time.time < waitUntilTime) return true; waitUntilTime = -1f; }
            if (waitingFor != null) { if (!waitingFor.finished) return true; waitingFor = null; }
            var custom = waitingOn as CustomYieldInstruction;
            if (custom != null) { if (custom.keepWaiting) return true; waitingOn = null; }
            var op = waitingOn as AsyncOperation;
            if (op != null) { if (!op.isDone) return true; waitingOn = null; }
            return false;
        }

        /// <summary>Runs the routine until it yields something to wait for; endOfFrame says which phase of the frame this is.</summary>
        internal void Step(bool endOfFrame = false)
        {
            if (finished || stopped) return;
            if (atEndOfFrame != endOfFrame) return;
            if (Waiting()) return;
            atEndOfFrame = false;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (stopped) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y == null) return;
                if (y is WaitForSeconds) { waitUntilTime = Time.time + ((WaitForSeconds)y).seconds; return; }
                if (y is WaitForEndOfFrame) { atEndOfFrame = true; return; }
                // This stub resumes at the next regular Step, as after a null yield, unlike Unity,
                // which resumes the routine only after the next FixedUpdate.
                if (y is WaitForFixedUpdate) return;
                var co = y as Coroutine;
                if (co != null) { if (co.finished) continue; waitingFor = co; return; }
                var custom = y as CustomYieldInstruction;
                if (custom != null) { if (!custom.keepWaiting) continue; waitingOn = custom; return; }
                var op = y as AsyncOperation;
                if (op != null) { if (op.isDone) continue; waitingOn = op; return; }
                var nested = y as IEnumerator;
                if (nested != null) { stack.Push(nested); continue; }
                return;
            }
            Finish();
        }

        void Finish() { finished = true; owner.coroutines.Remove(this); }
    }
}
