/*
 * Measures the real time between successive Update calls and, while logging is on, adds each
 * frame's length to an under-budget total or an over-budget total against a fixed budget of 0.034
 * seconds. It works with FPSCalculator_End, which must be on the same GameObject: Start finds that
 * component, and each Update reads the span End measured from the last Update to LateUpdate.
 * StartLog and StopLog switch accumulation on and off, and ResetLog zeroes all three totals.
 */
using System;
using UnityEngine;
using MJM;

public class FPSCalculator_Begin : MonoBehaviour, IFPSCalculator_Begin, IFPSLog
{
    /// <summary>アップデートした際の時間[sec]</summary>
    public float UpdateSecondSinceStartup { get; private set; }
    public float FrameDeltaSecond { get; private set; } 
    public float FrameDeltaSecondOld { get; private set; }

    /// <summary>トータル[sec]</summary>
    float totalSecond { get; set; }
    public float TotalUnderFrameSecond { get; private set; }
    public float TotalOverFrameSecond { get; private set; }

    static readonly float FixedFrameSecond = 0.034f;
    IFPSCalculator_End end;
    bool isLogging = false;

    public void StartLog()
    {
        this.isLogging = true;
    }
    public void StopLog()
    {
        this.isLogging = false;
    }
    public void ResetLog()
    {
        this.TotalUnderFrameSecond = this.TotalOverFrameSecond = 0;
        this.totalSecond = 0;
    }
    public void WriteLog(string filename)
    {
        // Builds a single JSON-style object string of the current time and the three totals; the
        // doubled braces are escapes for literal braces in string.Format.
        string str = string.Format(@"{{""WriteLogTime"":""{0}"", ""TotalUnderFrameSecond"":{1}, ""TotalOverFrameSecond"":{2}, ""TotalSecond"":{3}}}", DateTime.Now.ToString("HH:mm:ss"), TotalUnderFrameSecond, TotalOverFrameSecond, totalSecond);
    }

    void Start()
    {
        this.end  = this.GetComponent(typeof(FPSCalculator_End)) as IFPSCalculator_End;
    }
    void Update()
    {
		this.FrameDeltaSecondOld  = this.FrameDeltaSecond;
        // The interval is measured from the previous Update's timestamp, so on the first frame it
        // equals the whole time since startup.
        this.FrameDeltaSecond  = Time.realtimeSinceStartup
                               - this.UpdateSecondSinceStartup;
        this.UpdateSecondSinceStartup  = Time.realtimeSinceStartup;

        if (this.end.UpdateDeltaSecond > this.FrameDeltaSecond)
        { // アップデート処理中にアップデートされたか
            Debug.Log("update over frame");
        }
        if (this.FrameDeltaSecond <= FixedFrameSecond)
        {
            if (this.isLogging) this.TotalUnderFrameSecond += this.FrameDeltaSecond;
            // A frame that ran over the budget is settled one Update late, once the next frame's
            // length is known. For example, a previous 0.040 overruns by 0.006; a current 0.020
            // gives 0.026, which is below 0.034, so the 0.040 goes into the under total. A current
            // 0.030 gives 0.036, so it goes into the over total.
            if (FixedFrameSecond < this.FrameDeltaSecondOld)
            {
                float overSec = (this.FrameDeltaSecondOld - FixedFrameSecond);
                if (this.FrameDeltaSecond + overSec < FixedFrameSecond)
                { // 「規定」以下所要時間フレームだが、 手前の「規定」オーバーしている
                    if (this.isLogging) this.TotalUnderFrameSecond += this.FrameDeltaSecondOld;
                }
                else
                { // 「規定」以下所要時間フレームだが、 手前も合わせて「規定」オーバーしている
                    if (this.isLogging) this.TotalOverFrameSecond += this.FrameDeltaSecondOld;
                }
            }
        }
        else
        { // 「規定」以上所要時間フレーム
            // When two frames in a row overrun, the earlier one is counted as over here, and the
            // current one is settled on the next Update.
            if ((FixedFrameSecond < this.FrameDeltaSecondOld) && this.isLogging) this.TotalOverFrameSecond += this.FrameDeltaSecondOld;
        }

        if (this.isLogging) this.totalSecond += this.FrameDeltaSecond;
    }

    void OnGUI()
    {
    }
}
