/*
 * In LateUpdate, stores how much real time has passed since FPSCalculator_Begin's Update on the
 * same GameObject, so Begin can read it on the next frame.
 */
using UnityEngine;
using MJM;

public class FPSCalculator_End : MonoBehaviour, IFPSCalculator_End
{
    public float LateUpdateSecondSinceStartup { get; private set; }
    public float UpdateDeltaSecond { get; private set; }

    IFPSCalculator_Begin begin;

    void Start()
    {
        this.begin  = this.GetComponent(typeof(FPSCalculator_Begin)) as IFPSCalculator_Begin;
    }
    void LateUpdate()
    {
        // Until Begin is found, both properties stay at zero.
        if (this.begin == null) return;

        this.UpdateDeltaSecond  = Time.realtimeSinceStartup
                                - this.begin.UpdateSecondSinceStartup;
        this.LateUpdateSecondSinceStartup  = Time.realtimeSinceStartup;
    }
}
