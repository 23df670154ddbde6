/*
 * Get maps a TweenType to one of the easing functions here, and every one of those functions has
 * the TweenFunc shape. Each function first turns t into a fraction x through _norm, shapes x, then
 * scales by c and offsets by b.
 */
using UnityEngine;

namespace AEWidget.AETween
{
	/// <summary>
	/// The easing curves named by TweenType, in the (t, b, c, d) form of TweenFunc. t is clamped
	/// to 0..d, so the value stays between b and b + c.
	/// </summary>
	public static class TweenFuncs
	{
		/// <summary>
		/// Any TweenType without its own case, Linear included, falls back to Linear.
		/// </summary>
		public static TweenFunc Get(TweenType type)
		{
			switch (type)
			{
			case TweenType.QuadIn:		return QuadIn;
			case TweenType.QuadOut:		return QuadOut;
			case TweenType.QuadInOut:	return QuadInOut;
			case TweenType.CubicIn:		return CubicIn;
			case TweenType.CubicOut:	return CubicOut;
			case TweenType.CubicInOut:	return CubicInOut;
			case TweenType.ExpoIn:		return ExpoIn;
			case TweenType.ExpoOut:		return ExpoOut;
			case TweenType.ExpoInOut:	return ExpoInOut;
			case TweenType.Linear:
			default:					return Linear;
			}
		}

		/// <summary>
		/// A duration of zero or less counts as finished (x = 1), which also avoids dividing by
		/// zero. Otherwise t = 5, d = 10 gives 0.5.
		/// </summary>
		static float _norm(float t, float d)
		{
			if (d <= 0f)
				return 1f;
			return Mathf.Clamp01(t / d);
		}

		public static float Linear(float t, float b, float c, float d)
		{
			return c * _norm(t, d) + b;
		}

		public static float QuadIn(float t, float b, float c, float d)
		{
			float x = _norm(t, d);
			return c * x * x + b;
		}

		public static float QuadOut(float t, float b, float c, float d)
		{
			float x = _norm(t, d);
			return -c * x * (x - 2f) + b;
		}

		public static float QuadInOut(float t, float b, float c, float d)
		{
			// Time is doubled so that each half runs its own quadratic. In the second half x = 1.5
			// shifts to 0.5 and gives 0.875c.
			float x = _norm(t, d) * 2f;
			if (x < 1f)
				return c * 0.5f * x * x + b;
			x -= 1f;
			return -c * 0.5f * (x * (x - 2f) - 1f) + b;
		}

		public static float CubicIn(float t, float b, float c, float d)
		{
			float x = _norm(t, d);
			return c * x * x * x + b;
		}

		public static float CubicOut(float t, float b, float c, float d)
		{
			float x = _norm(t, d) - 1f;
			return c * (x * x * x + 1f) + b;
		}

		public static float CubicInOut(float t, float b, float c, float d)
		{
			float x = _norm(t, d) * 2f;
			if (x < 1f)
				return c * 0.5f * x * x * x + b;
			x -= 2f;
			return c * 0.5f * (x * x * x + 2f) + b;
		}

		public static float ExpoIn(float t, float b, float c, float d)
		{
			float x = _norm(t, d);
			// The x ≤ 0 case returns exactly b, since 2^(10(x − 1)) at x = 0 is about 0.001, not
			// zero.
			return (x <= 0f) ? b : c * Mathf.Pow(2f, 10f * (x - 1f)) + b;
		}

		public static float ExpoOut(float t, float b, float c, float d)
		{
			float x = _norm(t, d);
			return (x >= 1f) ? b + c : c * (1f - Mathf.Pow(2f, -10f * x)) + b;
		}

		public static float ExpoInOut(float t, float b, float c, float d)
		{
			float x = _norm(t, d);
			if (x <= 0f)
				return b;
			if (x >= 1f)
				return b + c;
			x *= 2f;
			if (x < 1f)
				return c * 0.5f * Mathf.Pow(2f, 10f * (x - 1f)) + b;
			return c * 0.5f * (2f - Mathf.Pow(2f, -10f * (x - 1f))) + b;
		}
	}
}
