/*
 * Adds AddInt to an integer Animator parameter on the object named LinkObject, which is looked up
 * once in Awake. The first add happens in Start, and every later re-enable adds again.
 */
using UnityEngine;

//アニメーションの変数をUnityから加算する

public class AddIntObject : MonoBehaviour {

	public string LinkObject;
	public string IntName;
	public int AddInt = 1;

	Animator anime;
	int animehash;

	bool start_flag;

	void Awake() {
		GameObject parent = GameObject.Find(LinkObject);
		if( parent != null ) {
			anime = parent.GetComponent<Animator>();
			animehash = Animator.StringToHash( IntName );
		} else {
			anime = null;
			animehash = 0;
		}
		start_flag = false;
	}

	// Use this for initialization
	void Start () {
		if(( !start_flag )&&(anime != null)&&(animehash != 0)) {
			int n = anime.GetInteger( animehash );
			n += AddInt;
			anime.SetInteger( animehash, n );
			start_flag = true;
		}
	}
	
	/// <summary>
	/// On the first enable this runs before Start while start_flag is still false, so the parameter
	/// is not added twice.
	/// </summary>
	void OnEnable () {
		if(( start_flag )&&(anime != null)&&(animehash != 0)) {
			int n = anime.GetInteger( animehash );
			n += AddInt;
			anime.SetInteger( animehash, n );
		}
	}

	void OnDisable() {

	}
}
