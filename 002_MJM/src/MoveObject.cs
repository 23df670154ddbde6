/*
 * Copies how far this object has moved locally onto up to three referenced transforms. On the
 * first Update it records its own local position and the local position of each assigned
 * reference. After that, each frame it takes its offset from that start and places each reference
 * at its own start plus that offset, writing only when the offset has changed. Disabling or
 * destroying puts the references back at their recorded starts.
 */
using UnityEngine;

//表示位置を移動するだけ

public class MoveObject : MonoBehaviour {

	Vector2 basePoint;				//基準点

	[SerializeField]
	Transform mainObject;			//参照オブジェクト
	Vector2 mainBasePoint;			//参照オブジェクトの基準点

	[SerializeField]
	Transform underObject;			//参照オブジェクト
	Vector2 underBasePoint;			//参照オブジェクトの基準点

	[SerializeField]
	Transform sideObject;			//参照オブジェクト
	Vector2 sideBasePoint;			//参照オブジェクトの基準点

	bool init;
	bool error;

	Vector2 backAdd;

	// Use this for initialization
	void Start () {
		init = false;
		error = false;

	}
	
	// Update is called once per frame
	void Update () {
		
		if ( error ) {
			return;
		}

		if (!init) {
			init = true;
		
			basePoint = transform.localPosition;

			if (mainObject != null) {
				mainBasePoint = mainObject.localPosition;
			}

			if (underObject != null) {
				underBasePoint = underObject.localPosition;
			}

			if (sideObject != null) {
				sideBasePoint = sideObject.localPosition;
			}
			
			backAdd = new Vector2( 0.0f, 0.0f );
		}


		Vector2 addPos =  transform.localPosition;
		addPos = addPos - basePoint;
		
		// Example: the base is (0,0) and the object is now at (3,1), so each reference goes to its
		// base plus (3,1). backAdd starts at zero, so nothing is written until the object first
		// moves.
		if( (addPos.x != backAdd.x )||( addPos.y != backAdd.y )) {
			
			if ( mainObject != null ) {
				mainObject.transform.localPosition = mainBasePoint + addPos;
			}
	
			if ( underObject != null ) {
				underObject.transform.localPosition = underBasePoint + addPos;
			}
	
			if ( sideObject != null ) {
				sideObject.transform.localPosition = sideBasePoint + addPos;
			}
	
			backAdd = addPos;
		}
	}

	void OnDisable(){

		if ( mainObject != null ) {
			mainObject.transform.localPosition = mainBasePoint;
		}

		if ( underObject != null ) {
			underObject.transform.localPosition = underBasePoint;
		}

		if ( sideObject != null ) {
			sideObject.transform.localPosition = sideBasePoint;
		}
	}

	void OnDestroy(){
		
		if ( mainObject != null ) {
			mainObject.transform.localPosition = mainBasePoint;
		}
		
		if ( underObject != null ) {
			underObject.transform.localPosition = underBasePoint;
		}
		
		if ( sideObject != null ) {
			sideObject.transform.localPosition = sideBasePoint;
		}
	}
}
