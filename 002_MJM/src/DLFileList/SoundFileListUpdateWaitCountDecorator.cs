/*
 * Restarts the shared one-hour WaitIntervalCounter each time the wrapped sequence is entered,
 * before entering it, so an observer waiting in its WAIT step proceeds only an hour after the
 * latest such entry.
 */
using MJM.Sequence;

namespace DLFileList
{
    internal class SoundFileListUpdateWaitCountDecorator<T>
        : SequenceDecorator<T> where T : SequenceManager<T>
    {
        public SoundFileListUpdateWaitCountDecorator(SequenceBase<T> in_target, T in_parent)
            : base(in_target, in_parent)
        {
        }

        public override void OnEntry()
        {
            // 待機カウント開始
            SoundFileListUpdateObserver.WaitIntervalCounter.Start();
            base.OnEntry();
        }
    }
}
