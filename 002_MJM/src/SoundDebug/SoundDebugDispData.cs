/*
 * Pairs a sound name with the frame on which it was requested, for debug display.
 */
namespace SoundDebug
{
    internal struct SoundDebugDispData
    {
        public int request_frame;
        public string name;

        public SoundDebugDispData(int frame, string name)
        {
            request_frame = frame;
            this.name = name;
        }
    };
}
