/*
 * Plays, stops or clears the ParticleSystem of one entry of an inspector-set array, picked by
 * index; an index at or past the array length, or a null entry, is ignored.
 */
using UnityEngine;

//パーティクルを並べて再生なり停止するだけ

public class ParticleObject : MonoBehaviour {

	public GameObject[] ParticleObjects;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	//再生
	//指定のindex範囲内ならパーティクルを再生
	public void ParticlePlay( int index ) {
		if( index < ParticleObjects.Length ) {
			GameObject particle = ParticleObjects[index];
			if( particle != null ) {
				// GetComponent looks for the ParticleSystem on this entry's own GameObject.
				ParticleSystem particleComponent = particle.GetComponent<ParticleSystem>();
				particleComponent.Play();
			}
		}
	}

	//停止
	//指定のindex範囲内ならパーティクルを停止
	public void ParticleStop( int index ) {
		if( index < ParticleObjects.Length ) {
			GameObject particle = ParticleObjects[index];
			if( particle != null ) {
				ParticleSystem particleComponent = particle.GetComponent<ParticleSystem>();
				particleComponent.Stop();
			}
		}
	}

	//消去
	//指定のindex範囲内ならパーティクルを消去
	public void ParticleClear( int index ) {
		if( index < ParticleObjects.Length ) {
			GameObject particle = ParticleObjects[index];
			if( particle != null ) {
				ParticleSystem particleComponent = particle.GetComponent<ParticleSystem>();
				// Clear removes the particles that are already alive; unlike Stop, it does not
				// stop the system.
				particleComponent.Clear();
			}
		}
	}
}
