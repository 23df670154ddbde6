using UnityEngine;

using AEWidget.AETween;

/// <summary>
/// Logs a linear tween sampled once per frame over 100 frames.
/// </summary>
public class TestTween : MonoBehaviour
{
	private TweenFunc func;
	private int t;
	
	// Use this for initialization
	private void Start ()
	{
		func = TweenFuncs.Get (TweenType.Linear);
	}
	
	// Update is called once per frame
	private void Update ()
	{
		++t;
		
		// Time t keeps rising past the duration of 100, so from frame 101 on the values fall
		// outside 0 to 1 unless the func clamps them.
		var now = func (t, 0, 1, 100);
		
		Debug.Log (now);
	}
}
