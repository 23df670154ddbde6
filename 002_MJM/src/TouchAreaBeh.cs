/*
 * Component that owns one rectangular TouchArea. Awake builds it, Start registers it in
 * TouchManager's System group, and later enable and disable calls add or remove it again. Every
 * Update pushes the pass-through flag and the rect into the area's collider.
 */
using UnityEngine;
using System;
using TouchWrapper;
using MJM.Collider2D;
using Gizmo2D;

public class TouchAreaBeh : MonoBehaviour
{
	/// <summary>
	/// Not serialized by Unity; it is rebuilt in Awake instead.
	/// </summary>
	[NonSerialized]
	public TouchArea touchArea;
	public bool isMultiTouch;
	public bool isPassThrogh;
	public bool isNull;
	public int priority;
	public bool updateEnable = true;
	public bool isActive = true;

	public bool isTouchable = true;
	public bool isFullscreen;

	public ICollider2D collider2d;
	public Color collider2dColor = new Color(1,0,0,0.2f);

	public Rect rect = new Rect(0,0,100,100);

	/// <summary>
	/// Unity runs OnEnable before Start on first activation, so this flag leaves that first
	/// registration to Start and lets later OnEnable calls re-register.
	/// </summary>
	private bool started;

	protected virtual void TouchEventInit()
	{
		collider2d = new RectCollider(rect);
		touchArea = new TouchArea("hoge", collider2d, 0);

	}

	public void AddTouchArea(TouchArea touchArea)
	{
		this.touchArea.Add(touchArea);
	}

	public void RemoveTouchArea(TouchArea touchArea)
	{
		this.touchArea.Remove(touchArea);
	}

	protected virtual void Awake()
	{
		TouchEventInit();
		TouchAreaUpdate();
	}

	protected virtual void Start()
	{
		TouchManager.AddTouchArea(touchArea, TouchAreaGroupName.System);
		started = true;
	}

	/// <summary>
	/// When isFullscreen is set, rect is overwritten with the current screen size on every call, so
	/// values set in the Inspector are replaced.
	/// </summary>
	public virtual void TouchAreaUpdate()
	{
		touchArea.IsPassThrough = isPassThrogh;
		if (isFullscreen)
			rect = new Rect(0, 0, Screen.width, Screen.height);
		touchArea.Collider.ColliderRect = rect;
	}

	protected virtual void Update()
	{
		TouchAreaUpdate();
	}

	protected virtual void OnEnable()
	{
		TouchAreaUpdate();
		if (started)
			TouchManager.AddTouchArea(touchArea, TouchAreaGroupName.System);
	}

	protected virtual void OnDisable()
	{
		if (started)
			TouchManager.RemoveTouchArea(touchArea);
	}
}
