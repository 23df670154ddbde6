/*
 * Every 0.05 seconds, raises the _HueShift float on this Image's material by shift, starting from
 * 0.01.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ColorShift : MonoBehaviour {

	Material mat;
	public float shift = 0.01f;

	float startSift = 0.01f;
	
	// Use this for initialization
	void Start () {
		Image img = this.transform.GetComponent<Image>();
		mat = img.material;
		StartCoroutine("colshift");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Loops for as long as the coroutine runs; with shift 0.01, the value is 0.21 after twenty
	/// ticks, which is one second.
	/// </summary>
	IEnumerator colshift(){
		while(true) {
			yield return new WaitForSeconds(0.05f);
			startSift = startSift + shift;
			mat.SetFloat ("_HueShift", startSift);
		}
	}
}
