/*
 * Re-raises the touch area's begin, move and end finger events as MouseDown, MouseDrag and
 * MouseUp, with this component as the sender.
 */
using UnityEngine;
using TouchWrapper;

public class MonoTouchAreaBeh : TouchAreaBeh
{
	public event TouchAreaEventHandler MouseDown;
	public event TouchAreaEventHandler MouseDrag;
	public event TouchAreaEventHandler MouseUp;

	/// <summary>
	/// These handlers are virtual, so an override that does not call base stops the matching public
	/// event from firing.
	/// </summary>
	protected virtual void OnMouseDown(object sender, ITouch touch)
	{
		if (MouseDown != null) MouseDown(this, touch);
	}

	protected virtual void OnMouseDrag(object sender, ITouch touch)
	{
		if (MouseDrag != null) MouseDrag(this, touch);
	}

	protected virtual void OnMouseUp(object sender, ITouch touch)
	{
		if (MouseUp != null) MouseUp(this, touch);
	}

	private void SetEvents()
	{
		touchArea.FingerTouchBeginEventHandler += OnMouseDown;
		touchArea.FingerTouchMoveEventHandler += OnMouseDrag;
		touchArea.FingerTouchEndEventHandler += OnMouseUp;
	}

	/// <summary>
	/// SetEvents must run after base.Awake, because base.Awake creates touchArea.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		SetEvents();
	}
}
