/*
 * Creates a NewArrivals widget on the user screen and steps it through nine pivot positions, one
 * step per interval. The text changes at each step, so one-, two- and three-character labels are
 * shown against the top, middle and bottom pivot rows in turn.
 */
using UnityEngine;
using System.Collections;
using AEU = DraveBex;

public class TestNewArrivals : MonoBehaviour
{
	private AEWidget.NewArrivals note;
	/// <summary>
	/// Delay before each step; a full cycle of nine steps takes nine times this, so 9 seconds at
	/// 1.0.
	/// </summary>
	private float waitForSec = 1.0f;

	private IEnumerator coroutine()
	{
		while (true) {
			
			// Each wait comes before its change, so the constructor's text "99" stays for the
			// first interval.
			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "1";
			note.Pivot = AEU.LayoutPivot.TopLeft;
			
			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "2";
			note.Pivot = AEU.LayoutPivot.TopCenter;
			
			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "3";
			note.Pivot = AEU.LayoutPivot.TopRight;
			
			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "44";
			note.Pivot = AEU.LayoutPivot.MiddleLeft;

			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "55";
			note.Pivot = AEU.LayoutPivot.MiddleCenter;

			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "66";
			note.Pivot = AEU.LayoutPivot.MiddleRight;

			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "777";
			note.Pivot = AEU.LayoutPivot.BottomLeft;

			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "888";
			note.Pivot = AEU.LayoutPivot.BottomCenter;
			
			yield return new WaitForSeconds (this.waitForSec);
			note.Text = "999";
			note.Pivot = AEU.LayoutPivot.BottomRight;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		var screenManager = DraveBex.AEFunctions.GetAEManager (DraveBex.AEScreens.User);
		note = new AEWidget.NewArrivals ("99", 0, screenManager);
		note.transform.Translate (100, -100, 0);
		StartCoroutine (coroutine());
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
