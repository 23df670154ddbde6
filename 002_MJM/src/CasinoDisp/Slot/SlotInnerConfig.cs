/*
 * Fixed timings and speeds for the slot display. Frame-based values are multiples of Frm1 (1/60),
 * so ReelStopInterval is 20/60 ≈ 0.333 and JokerDelay is 75/60 = 1.25. The collect values drive
 * Functions.GetCollectSpeedPerSecond: 300 counts per second, clamped to 0.25 to 3 seconds per
 * collect.
 */
using UnityEngine;

namespace CasinoDisp.Slot
{
	public class SlotInnerConfig
	{
		public static readonly float Frm1 = 1.0f / 60.0f;

		public static readonly float ReelStopDelay = 0.0f;
		public static readonly float ReelStopInterval_First = Frm1 * 16.0f;
		public static readonly float ReelStopInterval = Frm1 * 20.0f;

		public static readonly float DoubleUpReelStopInterval_First = Frm1 * 8.0f;
		public static readonly float DoubleUpReelStopInterval = Frm1 * 20.0f;
		public static readonly float DealerReelStopDelay = 1.0f;
		public static readonly float JokerDelay = Frm1 * 75.0f;

		public static readonly float YakuBlinkTime_On = Frm1 * 15.0f;
		public static readonly float YakuBlinkTime_Off = Frm1 * 5.0f;

		public static readonly float ReesSpeed_Forward = 12.0f;
		public static readonly float ReesSpeed_Rewind = 1.5f;

		public static readonly float CollectCountPerSecond = 300;
		public static readonly float MinimumCollectTime = 0.25f;
		public static readonly float MaximumCollectTime = 3.0f;
	}
}
