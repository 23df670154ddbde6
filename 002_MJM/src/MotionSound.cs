/*
 * Loads the GAME_MOTION sound set on construction, then forwards named positioned sound requests.
 */
using UnityEngine;

public class MotionSound {
	public MotionSound(){
		SoundManager.loadSceneMotionSE ("Sound/SE/GAME_MOTION");
	}

	public void reqSound3D(string in_name,Vector3 in_pos){
		SoundManager.requestSceneMotionSE (in_name, in_pos);
	}
}
