/*
 * Extension method that sets every Trigger-type parameter of an active and enabled Animator to
 * false through SetBool.
 */
using UnityEngine;

public static class AnimatorExtension
{
	static public void ResetTriggerAll(this Animator anime)
	{
		if(anime.isActiveAndEnabled == true) {
			foreach(AnimatorControllerParameter parameter in anime.parameters) {
				if(parameter.type == AnimatorControllerParameterType.Trigger) { 
					anime.SetBool(parameter.name,false);
				}
			}
		}
	}
}
