/*
 * A sequence step that opens the announce window on entry and finishes when the window's web view
 * is disposed. It then hands control to the sequence it was given at construction. Create wraps
 * the page in OfficialInfoButtonDecorator's two-argument form, so the info button is shown
 * disabled while the page is up.
 */
using Global;
using MJM.Sequence;

namespace MJM.OfficialInfo
{
    /// <summary>
    /// シーケンス用のページ管理クラス
    /// </summary>
    /// <typeparam name="T">親シーケンスの型</typeparam>
    class OfficialInfoWindowPage<T> : SequenceBase<T>
        where T : SequenceManager<T>
    {
        private SequenceBase<T> next;
        private OfficialInfoWindow window = null;

        public OfficialInfoWindowPage(SequenceBase<T> prev, T manager)
            : base(manager)
        {
            // The sequence to return to is built by the caller before this page exists and is
            // returned unchanged.
            next = prev;
        }

        public override SequenceBase<T> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            // Before OnEntry no window exists, so the page reports itself finished.
            if (window == null)
                return true;
            return window.IsFinish;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            window = new OfficialInfoWindow(OfficialInfoWindow.PageType.Announce);
        }

        public override void OnExit()
        {
            base.OnExit();
            window.Dispose();
        }

        public static SequenceBase<T> Create(SequenceBase<T> prev, T manager)
        {
            return new OfficialInfoButtonDecorator<T>(new OfficialInfoWindowPage<T>(prev, manager), manager);
        }
    }
}
