/*
 * Base class for drawable items registered with a SpriteManager. It keeps the manager registration
 * in step with the component's lifetime, holds colour, blending, priority and anchor settings, and
 * computes the matrix subclasses use in Generate: the object's transform relative to the manager
 * with the y axis flipped, shifted by the anchor point, unless a caller supplies the outer matrix
 * through modelMatrix with overrideMatrix set.
 */
using UnityEngine;

namespace DraveBex
{
	public abstract class SpriteBase : MonoBehaviour
	{
		/// <summary>
		/// Serialized, so a manager set in the inspector is registered in Awake.
		/// </summary>
		[SerializeField]
		protected SpriteManager m_manager;
		[SerializeField]
		protected int m_priority;
		[SerializeField]
		protected Vector3 m_anchorPoint;
		[SerializeField]
		protected Color m_color;
		[SerializeField]
		protected bool m_blendAdd;

		/// <summary>
		/// When true, UpdateInnerMatrix keeps whatever modelMatrix last assigned instead of
		/// deriving it from the transforms.
		/// </summary>
		protected bool m_overrideMatrix;
		protected Matrix4x4 m_outerMatrix;
		/// <summary>
		/// Outer matrix offset by the anchor point; rebuilt by every UpdateInnerMatrix call.
		/// </summary>
		protected Matrix4x4 m_innerMatrix;

		public SpriteBase()
		{
			__reset_internal();
			m_manager = null;
		}

		//! get contents size
		public abstract Vector2 contentSize { get;  }

		//! setter
		public virtual SpriteManager manager {  get { return m_manager; }
			set
			{
				// The old manager is always removed first, so assigning the same manager removes
				// and re-adds the item.
				if (m_manager)
					m_manager.RemoveItem(this);
				m_manager = value;
				if (m_manager)
					m_manager.AddItem(this);
			}
		}

		//! setter
		public virtual int priority
		{
			get { return m_priority; }
			set { m_priority = value; }
		}

		//! setter
		public Vector3 anchorPoint
		{
			get { return m_anchorPoint; }
			set { m_anchorPoint = value; }
		}

		//! setter
		public virtual bool overrideMatrix
		{
			get { return m_overrideMatrix; }
			set { m_overrideMatrix = value; }
		}

		//! setter
		public virtual Matrix4x4 modelMatrix
		{
			get { return m_outerMatrix; }
			set { m_outerMatrix = value; }
		}

		//! setter
		public virtual Color color {
			get { return m_color; }
			set { m_color = value; }
		}

		//! setter
		public virtual bool blendAdd
		{
			get { return m_blendAdd; }
			set { m_blendAdd = value; }
		}

		//! update matrix
		protected virtual void UpdateInnerMatrix()
		{
			// The derived path needs m_manager set, as it reads the manager's transform.
			if (!m_overrideMatrix) {
				// calculate relative matrix
				m_outerMatrix = m_manager.transform.worldToLocalMatrix * this.transform.localToWorldMatrix;

				// invert y axis
				m_outerMatrix.m01 *= -1;
				// Negating column 1 flips the y axis of the manager-relative matrix.
				m_outerMatrix.m11 *= -1;
				m_outerMatrix.m21 *= -1;
				m_outerMatrix.m31 *= -1;
			}

			// apply anchor point
			m_innerMatrix = m_outerMatrix;
			// The anchor point is subtracted so it lands on the object's origin.
			AE.Math.Translate(ref m_innerMatrix, -m_anchorPoint.x, -m_anchorPoint.y, -m_anchorPoint.z);
		}

		//! generate
		public abstract void Generate(AE.MeshGenerator gen);

		//! reset
		void __reset_internal()
		{
			// m_manager is not reset here, so registration survives an editor Reset.
			m_priority = 0;
			m_anchorPoint = Vector3.zero;
			m_color = Color.white;
			m_blendAdd = false;
			m_overrideMatrix = false;
		}
		public virtual void Reset()
		{
			__reset_internal();
		}

		//! on dtor
		protected virtual void OnDestroy()
		{
			// Unregisters on destruction so the manager keeps no reference to a destroyed item.
			if (m_manager)
				m_manager.RemoveItem(this);
		}

		//! on ctor
		protected virtual void Awake()
		{
			// Registers with the serialized manager when Unity wakes the component.
			if (m_manager)
				m_manager.AddItem(this);
		}
	}
}
