/*
 * Polls a Transform for changes in world position, rotation or lossy scale by comparing it against
 * a snapshot. When Update finds a difference, it takes a new snapshot and raises
 * OnTransformChanged once. A change is therefore reported in the first Update after it, and not
 * again until the next change.
 */
using UnityEngine;
using DraveBex;

namespace AEWidget
{
	internal class TransformValueWatch 
	{
		private TransformEquaration transformEquaration;
		private Transform transform;

		public event TransformCallBack OnTransformChanged;

		private struct TransformEquaration
		{
			private Vector3    position;
			private Quaternion rotation;
			private Vector3    scale;
			
			public TransformEquaration(Transform transform)
			{
				this.position = transform.position;
				this.rotation = transform.rotation;
				// lossyScale and position are world values, so moving or scaling a parent also
				// counts as a change.
				this.scale    = transform.lossyScale;
			}
			
			/// <summary>
			/// Unity's == on Vector3 and Quaternion is approximate, so very small changes are not
			/// reported.
			/// </summary>
			public bool IsEqualValue(Transform transform)
			{
				return ( this.position == transform.position
				&& 	     this.rotation == transform.rotation
				&& 	     this.scale    == transform.lossyScale
				);
			}
		}
		
		public TransformValueWatch(Transform transform)
		{
			this.transform = transform;
			
			this.transformEquaration = new TransformEquaration(transform);
		}
		
		public void Update()
		{
			if(transformEquaration.IsEqualValue(this.transform) == false)
			{
				transformEquaration = new TransformEquaration(transform);
				
				if(OnTransformChanged != null)
				{
					OnTransformChanged(transform);
				}
			}
		}
	}
}
