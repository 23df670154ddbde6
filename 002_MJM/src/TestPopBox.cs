/*
 * Sets up a PopBox that tweens position, scale and alpha over three seconds, starts it hidden, and
 * toggles it with an unlabeled button in the top-left corner.
 */
using UnityEngine;

using AEWidget;
using AEWidget.AETween;

public class TestPopBox : MonoBehaviour
{
	private PopBox popBox;
	
	// Use this for initialization
	void Start ()
	{
		var screenManager = DraveBex.AEFunctions.GetAEManager (DraveBex.AEScreens.User);
		popBox = new PopBox ("Text", 20, 0, screenManager);

		popBox.SetPostion (new Vector3(300,-100,0), new Vector3(100,-200,0));
		popBox.SetScale (new Vector3(1,1,1), new Vector3(0,0,0));
		popBox.SetAlpha (1,0);
		popBox.TweenType = TweenType.QuadInOut;
		popBox.TweenTime = 3.0f;
		popBox.Hide ();
		popBox.Skip ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnGUI()
	{
		if (GUI.Button (new Rect (0, 0, 50, 50), string.Empty)) {
			switch (popBox.VisibleState) {
			case VisibleState.Show:
				popBox.Hide ();
				break;
			// Any state other than Show, including unlisted ones, opens the box.
			case VisibleState.Hide:
			default:
				popBox.Show (5);
				break;
			}
		}
	}
}
