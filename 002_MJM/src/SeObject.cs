/*
 * Plays a CRI Atom cue named in the inspector through this object's CriAtomSource, adding one if
 * none exists. The cue plays on Start and on each later re-enable. It stops on destroy, and on
 * disable only when se_stop is set.
 */
using UnityEngine;

public class SeObject : MonoBehaviour {

	public string sheet_name;
	public string play_name;
	public bool se_stop = true;

	bool start_flag;
	CriAtomSource cri;

	void Awake() {
		start_flag = false;

		// If either name is empty, no source is set up and every other method does nothing.
		if (( sheet_name.Length > 0 )&&( play_name.Length > 0 )) {
			cri = this.gameObject.GetComponent<CriAtomSource>();
			if ( cri == null ) {
				cri = gameObject.AddComponent<CriAtomSource>();
			}

			// Cue sheets are named with the Selnolix/ prefix.
			cri.cueSheet = "Selnolix/" + sheet_name;
			cri.cueName = play_name;
		}
	}

	// Use this for initialization
	void Start () {
		if(( start_flag == false)&&( cri != null )) {
			cri.Play();
			start_flag = true;
		}
	}
	
	void OnEnable () {
		if(( start_flag )&&( cri != null )) {
			cri.Play();
		}
	}

	void OnDisable() {
		if(( cri != null )&&( cri.player != null )&&( se_stop )) {
			cri.Stop();
		}
	}

	void OnDestroy() {
		if(( cri != null )&&( cri.player != null )) {
			cri.Stop();
		}
	}
}
