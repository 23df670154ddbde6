/*
 * Declares tween vocabulary: visibility states, a bool step delegate, an easing function signature
 * and curve names.
 */
using UnityEngine;
namespace AEWidget.AETween
{
	public enum VisibleState { Undefined = 0, Show, Hide };
	public delegate bool EaseAction();
	public delegate float TweenFunc(float t, float b, float c, float d);
	public enum TweenType
	{
		Linear,
		
		QuadIn,
		QuadOut,
		QuadInOut,

		CubicIn,
		CubicOut,
		CubicInOut,
		
		ExpoIn,
		ExpoOut,
		ExpoInOut
	}
}
