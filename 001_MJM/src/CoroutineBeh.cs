/*
 * Lets code that is not itself a MonoBehaviour start and stop Unity coroutines through one shared
 * CoroutineBeh host. Only StartCoroutine finds or creates that host, so stopping before any start
 * logs an error even if a host already exists in the scene.
 */
using System.Collections;
using UnityEngine;

public class CoroutineBeh : MonoBehaviour
{
	private static MonoBehaviour self;

	private static void setup(){
		if(self == null){
			self = FindObjectOfType<CoroutineBeh>();
			
			if(self == null){
				GameObject go = new GameObject("CoroutineBehGO");
				
				self = go.AddComponent<CoroutineBeh>();
				
				DontDestroyOnLoad(self);
			}
		}
    }
	
	public static Coroutine StartCoroutine(IEnumerator routine){
		setup();
		return self.StartCoroutine(routine);
	}
	
	public static void StopCoroutine(IEnumerator routine){
		if(self != null){
			self.StopCoroutine(routine);
		}else{
			Debug.LogError("CoroutineBeh not awake");
		}
	}
	
	public static void StopCoroutine(Coroutine routine){
		if(self != null){
			self.StopCoroutine(routine);
		}else{
			Debug.LogError("CoroutineBeh not awake");
		}
	}
}
