/*
 * Provides two ITouch implementations that are refreshed by calling Update. DeviceTouch copies the
 * touch at index FingerID from Input. MouseTouch builds a touch from the left mouse button. Both
 * start in the Ended phase.
 */
using UnityEngine;

using TouchWrapper;
namespace TouchWrapper.Impl
{
class DeviceTouch : ITouch
{
	public DeviceTouch()
	{
		Phase = TouchPhase.Ended;
	}

	public int FingerID { get; set; }
	public Vector2 Position { get; private set; }
	public Vector2 DeltaPosition { get; private set; }
	public float DeltaTime { get; private set; }
	public int TapCount { get; private set; }
	public TouchPhase Phase { get; private set; }

	public void Update()
	{
		// FingerID is used as an index into Input.GetTouch, not matched against Touch.fingerId;
		// when there are fewer touches than that index, the touch reports Ended with a tap count
		// of 0.
		if (Input.touchCount > FingerID)
		{
			var touch = Input.GetTouch(FingerID);
			Position = touch.position;
			DeltaPosition = touch.deltaPosition;
			DeltaTime = touch.deltaTime;
			TapCount = touch.tapCount;
			Phase = touch.phase;
		}
		else
		{
			Phase = TouchPhase.Ended;
			TapCount = 0;
		}
	}
}

class MouseTouch : ITouch
{
	const float tapWaitTime = 0.33f;
	float tapBeginTime = 0;

	public MouseTouch()
	{
		Phase = TouchPhase.Ended;
	}

	public int FingerID { get; set; }
	public Vector2 Position { get; private set; }
	public Vector2 DeltaPosition { get; private set; }
	public float DeltaTime { get; private set; }
	public int TapCount { get; private set; }
	public TouchPhase Phase { get; private set; }

	public void Update()
	{
		// Only FingerID 0 can become active; any other id stays Ended.
		if (FingerID == 0 && Input.GetMouseButton(FingerID))
		{
			DeltaTime = Time.deltaTime;

			// A press that starts from Ended becomes Began and counts a tap; while the button is
			// held, the phase is Moved if the cursor moved since the last update and Stationary
			// otherwise.
			if (Phase == TouchPhase.Ended)
			{
				Phase = TouchPhase.Began;
				DeltaPosition = Vector2.zero;
				Position = Input.mousePosition;
				TapCount ++;
				tapBeginTime = Time.realtimeSinceStartup;
			}
			else
			{
				DeltaPosition = (Vector2)Input.mousePosition - Position;
				Position = Input.mousePosition;
				Phase = DeltaPosition.magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
			}
		}
		else
			Phase = TouchPhase.Ended;

		// The tap count resets 0.33 s after the latest press began, even while the button is still
		// held; two clicks 0.2 s apart give TapCount 2.
		if (TapCount > 0 && Time.realtimeSinceStartup - tapBeginTime > tapWaitTime)
			TapCount = 0;
	}
}
}
