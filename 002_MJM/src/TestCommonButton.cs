/*
 * Places a green CommonButton at the screen centre, marks that point with a small red square, and
 * reapplies the inspector's anchor pivot whenever it changes, so each pivot can be compared
 * against the marker.
 */
using UnityEngine;
using MJM.SystemUI;
using DraveBex;

public class TestCommonButton : MonoBehaviour
{
	CommonButton button;
	Gizmo2DHud hud;
	Vector3 basePos = Vector3.zero;
	LayoutPivot current = LayoutPivot.BottomCenter;
	public LayoutPivot anchorPoint = LayoutPivot.BottomCenter;

	// Use this for initialization
	void Start () 
	{
		hud = GetComponent<Gizmo2DHud>();
		basePos.x = Screen.width * 0.5f;
		// The button space counts y downwards as negative, so OnGUI negates it back; at 960x640
		// the button moves to (480, -320) and the marker is drawn at (480, 320).
		basePos.y = -Screen.height * 0.5f;
		button = new CommonButton(CommonButton.Color.Green, "ほげほげ", 32, 100);
		button.transform.Translate(basePos);
		current = anchorPoint;
		button.SetAnchorPoint(current);
	}
	
	void OnGUI () 
	{
		hud.DrawRect(new Rect(basePos.x, -basePos.y, 4.0f, 4.0f), Color.red);
	}

	void Update()
	{
		// SetAnchorPoint runs only on frames where the inspector value differs from the last
		// applied one.
		if (anchorPoint != current)
		{
			current = anchorPoint;
			button.SetAnchorPoint(current);
		}
	}
}
