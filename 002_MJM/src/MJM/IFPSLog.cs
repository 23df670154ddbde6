/*
 * A frame-time log that can be started, stopped, reset, written to a named file and queried for
 * totals.
 */
using UnityEngine;

namespace MJM
{
    public interface IFPSLog
    {
        void StartLog();
        void StopLog();
        void ResetLog();
        void WriteLog(string filename);
        float TotalUnderFrameSecond { get; }
        float TotalOverFrameSecond { get; }
    }
}
