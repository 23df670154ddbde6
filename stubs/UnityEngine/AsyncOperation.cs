// Stand-in for the Unity engine: AsyncOperation, done when the work it stands for is done.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
        internal static AsyncOperation Done() { var op = new AsyncOperation(); op.isDone = true; return op; }
    }
}
