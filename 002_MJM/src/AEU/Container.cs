/*
 * Abstract Unity component exposing a parent container and a bounding rectangle, plus an empty
 * overridable Reset.
 */
using UnityEngine;

namespace DraveBex
{
	public abstract class Container : MonoBehaviour
	{
		//! getter
		public abstract Container parentContainer { get; }

		//! getter
		public abstract Rect rectangle { get; }

		//! reset
		public virtual void Reset()
		{
		}
	}
}
