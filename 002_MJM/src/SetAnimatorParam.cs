/*
 * Stores Animator parameter values and applies them to this object's Animator each time the object
 * becomes active. Entries are keyed by id, parameter hash and type. count is cleared on disable
 * and incremented just before each apply, so it is 1 whenever entries are applied.
 */
using UnityEngine;
using System.Collections.Generic;

//アニメーションにパラメータを設定する処理

public class SetAnimatorParam : MonoBehaviour {

	bool start_flag;
	int count;


	[System.Serializable]
	class SetParams {
		public int id;
		/// <summary>
		/// Animator parameter hash; 0 with the Trigger type means all triggers.
		/// </summary>
		public int name;
		/// <summary>
		/// For Bool and Trigger, nonzero means true or set, and zero means false or reset.
		/// </summary>
		public int value;
		public AnimatorControllerParameterType paramtype;
	}


	List<SetParams> lists = new List<SetParams>();

	void Awake() {
		count = 0;
	}
	// Use this for initialization
	void Start () {
		if( start_flag == false ) {
			count++;
			UpdateParamaters();
			start_flag = true;
		}
	}

	void OnEnable () {
		if(start_flag) {
			count++;
			UpdateParamaters();
		}
	}

	void OnDisable() {
		count = 0;
	}

	//表示を開始する
	public void SetTrigger( int name, int id=1 ) {
		SetParameter( id, name, 1, AnimatorControllerParameterType.Trigger );
	}

	public void ResetTrigger( int name, int id=1 ) {
		SetParameter( id, name, 0, AnimatorControllerParameterType.Trigger );
	}

	public void ResetTriggerAll( int id=1 ) {
		SetParameter( id, 0, 0, AnimatorControllerParameterType.Trigger );
	}

	//汎用ループ用のカウンターを設定する
	//name:変数の名前(インスペクターから見れる
	public void SetInteger( int name, int value, int id=1 ) {
		SetParameter( id, name, value, AnimatorControllerParameterType.Int );
	}



	//処理
	public void ResetParameter() {
		lists.Clear ();
	}

	/// <summary>
	/// Searches the list for the same id, name and type; a match is updated in place, so repeated
	/// calls keep one entry holding the last value.
	/// </summary>
	void SetParameter( int id, int name, int value, AnimatorControllerParameterType paramtype ) {

		for( int i=0;i < lists.Count ;i++ ) {
			SetParams list = lists[i];
			if(( list.id == id )&&( list.name == name )&&( list.paramtype == paramtype )) {
				list.value = value;
				return;
			}
		}

		//登録
		SetParams info = new SetParams();
		info.id = id;
		info.name = name;
		info.value = value;
		info.paramtype = paramtype;
		lists.Add( info );
	}

	void UpdateParamaters() {
		Animator anime = gameObject.GetComponent<Animator>();
		for( int i=0;i < lists.Count ;i++ ) {
			SetParams list = lists[i];
			// An entry with id -1 applies on every pass; because count is 1 here, the default id 1
			// applies as well.
			if(( list.id == -1 )||( list.id == count )){
				switch(list.paramtype) {
				case AnimatorControllerParameterType.Int:
					anime.SetInteger( list.name, list.value );
					break;
				case AnimatorControllerParameterType.Bool:
					if( list.value != 0 ) {
						anime.SetBool( list.name, true );
					} else {
						anime.SetBool( list.name, false );
					}
					break;

				case AnimatorControllerParameterType.Trigger:
					if( list.value != 0 ) {
						anime.SetTrigger( list.name );
					} else {
						if( list.name != 0 ) {
							anime.ResetTrigger( list.name );
						} else {
							// Name 0 comes from ResetTriggerAll and goes to the AnimatorExtension
							// method.
							anime.ResetTriggerAll ();
						}
					}
					break;
				}
			}
		}
	}
}
