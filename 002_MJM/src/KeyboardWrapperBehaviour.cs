/*
 * Forwards Unity's per-frame Update to KeyboardWrapper.Update, which polls the touch keyboard.
 */
using UnityEngine;
using KeyboardWrapperLib;

public class KeyboardWrapperBehaviour : MonoBehaviour
{
	void Update()
	{
		KeyboardWrapper.Update();
	}
}
