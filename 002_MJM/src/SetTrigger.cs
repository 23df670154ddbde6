/*
 * Fires a named Animator trigger on the assigned object when this component first starts, and
 * again on each later re-enable.
 */
using UnityEngine;

public class SetTrigger : MonoBehaviour {

	public GameObject mWindMill;
	public string mTriggerName; 
	private Animator mAnime;
	private int mAnimeTrigger;
	private bool mStartFlag;

	// Use this for initialization
	void Awake () {
		if (mWindMill != null) {
			mAnime = mWindMill.GetComponent<Animator> ();
		}
		mAnimeTrigger = Animator.StringToHash (mTriggerName);
		mStartFlag = false;
	}

	void Start() {
		if (gameObject.activeInHierarchy && !mStartFlag &&
			mAnime != null && mAnimeTrigger != 0) {
			Debug.Log ("Start");
			mAnime.SetTrigger (mAnimeTrigger);
			mStartFlag = true;
		}
	}

	void Update () {
	}

	void OnEnable() {
		// Unity calls OnEnable before Start on first activation, while mStartFlag is still false,
		// so the trigger does not fire twice.
		if (gameObject.activeInHierarchy && mStartFlag &&
			mAnime != null && mAnimeTrigger != 0) {
			Debug.Log ("OnEnable");
			mAnime.SetTrigger (mAnimeTrigger);
		}
	}

	void OnDisable() {
	}
}
