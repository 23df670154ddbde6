/*
 * Shows a gray text label on the user screen and cycles its alignment through center, left and
 * right, one second each. The label's game object is destroyed when this component is destroyed.
 */
using UnityEngine;
using System.Collections;

using AEWidget;

public class TestTextLabel : MonoBehaviour
{
	private TextLabel label;
	
	// Use this for initialization
	void Start ()
	{
		label = new TextLabel ("foo bar baz", 20, DraveBex.AEScreens.User);
		
		label.Style.FontColor = Color.gray;
		label.transform.Translate (200, -200, 0);
		
		StartCoroutine (Coroutine ());
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnDestroy ()
	{
		if (label != null) {
			Destroy (label.gameObject);
		}
	}
	
	
	private IEnumerator Coroutine()
	{
		while (true) {
			label.Alignment = TextAlignment.Center;
			yield return new WaitForSeconds (1);
			label.Alignment = TextAlignment.Left;
			yield return new WaitForSeconds (1);
			label.Alignment = TextAlignment.Right;
			yield return new WaitForSeconds (1);
		}
	}
}
