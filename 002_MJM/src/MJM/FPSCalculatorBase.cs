/*
 * Two internal read-only views of frame timing in float seconds, split into Begin and End
 * properties.
 */
using UnityEngine;

namespace MJM
{
    internal interface IFPSCalculator_Begin
    {
        float UpdateSecondSinceStartup { get; }
        float FrameDeltaSecond { get; }
        float FrameDeltaSecondOld { get; }
    }

    internal interface IFPSCalculator_End
    {
        float LateUpdateSecondSinceStartup { get; }
        float UpdateDeltaSecond { get; }
    }
}
