/*
 * Holds a composition's ordered layer list and passes Update, PlayUpdate, GenerateSprite and
 * GetBounds down to the layers, from the last layer to the first. Layers are added, moved and
 * removed through InsertLayer and RemoveAtLayer, which also keep each layer's parentComp link set.
 * Time, colour, blending, matrix and the other global values are read from the parent layer, so
 * parentLayer must be set before any of them is used. PlayUpdate also reports markers whose time
 * falls within the current time step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AE.Impl
{
	public class Composition : Item, IComposition, IDisposable
	{
		private int m_layersCount;
		/// <summary>
		/// Only the first m_layersCount slots are in use; the array grows when full but never
		/// shrinks.
		/// </summary>
		private ILayer[] m_layers;
		public Composition() 
		{
			m_layersCount = 0;
			m_layers = new ILayer[8];
		}

		public override void Dispose ()
		{
			for(int i = m_layersCount-1; i >=0; --i) {
				m_layers[i].Dispose();
			}
			m_layersCount = 0;
			if (m_prMarker != null) {
				m_prMarker.Clear();
				m_prMarker = null;
			}
		}

		override public ItemType itemType { get { return ItemType.Comp; } }

		virtual public IItem sourceItem { get { return null; } set {} }
		/// <summary>
		/// Each of these values reads m_parentLayer, so it throws while no parent layer has been
		/// set.
		/// </summary>
		virtual public float innerPrevTime { get { return m_parentLayer.innerPrevTime; } }
		virtual public float innerTime { get { return m_parentLayer.innerTime; } }
		virtual public Color globalColor { get { return m_parentLayer.globalColor; } }
		virtual public Blending globalBlending { get { return m_parentLayer.globalBlending; } }
		virtual public LayerFlags globalLayerFlags { get { return m_parentLayer.globalLayerFlags; } }
		virtual public Matrix4x4 globalMatrix { get { return m_parentLayer.globalMatrix; } }
		virtual public Vector3 globalCamera { get { return m_parentLayer.globalCamera; } }
		virtual public Vector2 globalVolume { get { return m_parentLayer.globalVolume; } }

		#region IComposition

		private ItemFlags m_itemFlags;
		private float m_duration;
		private float m_frameRate;
		private uint m_color;
		private uint m_width;
		private uint m_height;
		private float m_pixelAspect;
		private IHierarchyObj m_parentLayer;
		private CompFlags m_compFlags;
		private float m_workAreaStart;
		private float m_workAreaDuration;
		private List<Marker> m_prMarker;

		virtual public ItemFlags itemFlags { get { return m_itemFlags; } set { m_itemFlags = value; } }
		virtual public float duration { get { return m_duration; } set { m_duration = value; } }
		virtual public float frameRate { get { return m_frameRate; } set { m_frameRate = value; } }
		virtual public uint color { get { return m_color; } set { m_color = value; } }
		virtual public uint width { get { return m_width; } set { m_width = value; } }
		virtual public uint height { get { return m_height; } set { m_height = value; } }
		virtual public float pixelAspect { get { return m_pixelAspect; } set { m_pixelAspect = value; } }

		virtual public IHierarchyObj parentLayer {
			get {
				return m_parentLayer;
			}
			// The field is cleared before the old parent is notified, so a call back into this
			// setter with null during that notification matches the field and does nothing.
			set {
				if (value != m_parentLayer) {
					IHierarchyObj oldVal = m_parentLayer;
					m_parentLayer = null;
					if (oldVal != null) {
						oldVal.sourceItem = null;
					}
					m_parentLayer = value;
					if (m_parentLayer != null) {
						m_parentLayer.sourceItem = this;
					}
				}
			}
		}

		virtual public CompFlags compFlags { get { return m_compFlags; } set { m_compFlags = value; } }
		virtual public float workAreaStart { get { return m_workAreaStart; } set { m_workAreaStart = value; } }
		virtual public float workAreaDuration { get { return m_workAreaDuration; } set { m_workAreaDuration = value; } }
		virtual public List<Marker> markers { get { return m_prMarker; } set { m_prMarker = value; } }

		private int _indexof (ILayer layer)
		{
			return Array.IndexOf<ILayer> (m_layers, layer, 0, m_layersCount);
		}
		/// <summary>
		/// Shifts the later entries one slot left and nulls the freed last slot; with a count of 3
		/// and index 0, [a,b,c] becomes [b,c,null] and the count becomes 2.
		/// </summary>
		private void _removeat (int index)
		{
			--m_layersCount;
			for (int i = index; i < m_layersCount; ++i) {
				m_layers [i] = m_layers [i + 1];
			}
			m_layers [m_layersCount] = null;
		}
		/// <summary>
		/// The index must lie between 0 and m_layersCount. When the array is full it grows to the
		/// count plus 32, so 8 full slots become 40.
		/// </summary>
		private void _insert (int index, ILayer layer)
		{
			if (m_layersCount + 1 > m_layers.Length) {
				Array.Resize<ILayer> (ref m_layers, m_layersCount + 32);
			}
			for (int i = m_layersCount - 1; i >= index; --i) {
				m_layers [i + 1] = m_layers [i];
			}
			++m_layersCount;
			m_layers [index] = layer;
		}

		virtual public int layerCount { get { return m_layersCount; } }
		virtual public ILayer GetLayer (int index)
		{
			return m_layers [index];
		}
		/// <summary>
		/// Calls FindLayerByName on each layer in order and returns the first non-null result, so
		/// the search is handled by the layers themselves.
		/// </summary>
		virtual public ILayer FindLayerByName (String name)
		{
			for (int i = 0; i < m_layersCount; ++i) {
				var t = m_layers [i].FindLayerByName (name);
				if (t != null)
					return t;
			}
			return null;
		}
		virtual public int GetLayerIndex (ILayer layer)
		{
			return _indexof (layer);
		}
		virtual public bool ContainsLayer (ILayer layer)
		{
			return _indexof (layer) >= 0;
		}
		virtual public void RemoveAtLayer (int index)
		{
			ILayer layer = m_layers [index];
			_removeat (index);
			layer.parentComp = null;
		}
		virtual public void RemoveLayer (ILayer layer)
		{
			// The layer must be present; otherwise GetLayerIndex returns -1 and the array access
			// throws.
			RemoveAtLayer (GetLayerIndex (layer));
		}
		virtual public void AddLayer (ILayer layer)
		{
			// A layer already in the list is moved to the end. It is removed first, which drops
			// the count by one, so the old m_layersCount - 1 is the new end: with 4 layers, index
			// 3 is used against a count of 3.
			InsertLayer (ContainsLayer (layer) ? m_layersCount - 1 : m_layersCount, layer);
		}
		virtual public void InsertLayer (int index, ILayer layer)
		{
			// For a layer already in the list, index counts positions after its removal, and
			// parentComp is left unchanged; only a new layer gets this composition as its
			// parentComp.
			int at = GetLayerIndex (layer);
			if (at >= 0) {
				_removeat (at);
				_insert (index, layer);
			} else {
				_insert (index, layer);
				layer.parentComp = this;
			}
		}
		virtual public Marker FindMarkerByComment (string comment)
		{
			if (m_prMarker == null)
				return null;
			foreach (var marker in m_prMarker) {
				if (marker.comment == comment)
					return marker;
			}
			return null;
		}

		virtual public void Update ()
		{
			for (int i = m_layersCount - 1; i >= 0; --i) {
				m_layers [i].Update ();
			}
		}

		virtual public void PlayUpdate (IPlayUpdateCallback callback)
		{
			// A marker fires when prev < time <= curr, so with prev 1.0 and curr 1.5 a marker at
			// 1.5 fires and one at 1.0 does not.
			var prev = innerPrevTime;
			var curr = innerTime;
			for (int i = 0; m_prMarker != null && i < m_prMarker.Count; ++i) {
				var marker = m_prMarker [i];
				if (prev < marker.time && marker.time <= curr) {
					callback.OnCompositionMarker (this, marker);
				}
			}
			for (int i = m_layersCount - 1; i >= 0; --i) {
				if (i >= m_layersCount)
					continue; // ignored removed object
				var layer = m_layers [i];
				layer.PlayUpdate (callback);
			}
		}

		virtual public void GenerateSprite (MeshGenerator gen)
		{
			for (int i = m_layersCount - 1; i >= 0; --i) {
				var layer = m_layers [i];
				layer.GenerateSprite (gen);
			}
		}

		/// <summary>
		/// The grow flag is passed from layer to layer, so the first layer that reports a bound
		/// resets bbox and the later ones only enlarge it.
		/// </summary>
		virtual public bool GetBounds (ref Matrix4x4 matrix, ref Bounds bbox, bool grow = false)
		{
			// accumulate local
			for (int i = m_layersCount - 1; i >= 0; --i) {
				var layer = m_layers [i];
				grow = layer.GetBounds (ref matrix, ref bbox, grow);
			}
			return grow;
		}

		#endregion // IComposition
	}
}
