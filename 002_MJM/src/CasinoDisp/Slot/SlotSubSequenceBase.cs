/*
 * Base class for one step of a slot display's sequence. Subclasses fill in OnEntry, the per-frame
 * Update and OnGUI, and Dispose, which are all empty here. A step names its successor by setting
 * m_next_seq, which the owner reads through NextSequence.
 */
namespace CasinoDisp.Slot
{
    public class SlotSubSequenceBase : System.IDisposable
    {
        protected SlotSubSequenceBase m_next_seq;
        protected readonly SlotDispBase m_parent;

        public SlotSubSequenceBase(SlotDispBase in_parent)
        {
            m_parent = in_parent;
        }

        public SlotSubSequenceBase NextSequence
        {
            get { return m_next_seq; }
        }

        public virtual void OnEntry()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnGUI()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
