/*
 * Abstract container that sprites register with through AddItem and RemoveItem, which also
 * supplies a camera position, a gizmo-drawing flag and one-shot audio playback.
 */
using UnityEngine;

namespace DraveBex
{
	public abstract class SpriteManager : Container
	{
		//! getter
		public abstract Vector3 cameraPosition {  get;  }

		//! getter
		public abstract bool isGizmoDrawing {  get;  }

		//! add sprite
		public abstract void AddItem(SpriteBase item);

		//! remove sprite
		public abstract void RemoveItem(SpriteBase item);

		//! play audio
		public abstract void PlayAudioOneShot(AudioClip clip, Vector2 volume);
	}
}
