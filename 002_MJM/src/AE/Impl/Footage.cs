/*
 * Represents a footage item (an image sequence, a solid colour or an audio clip) that a layer
 * points to through parentLayer. It reads its time, colour, blending and matrix from that layer.
 * GenerateSprite picks a frame from the files list, or falls back to the solid colour, and adds it
 * to a MeshGenerator. PlayUpdate starts audio as a one-shot when the layer is entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AE.Impl
{
	public class Footage : Item, IFootage, IDisposable
	{
		public Footage ()
		{
			m_files = new List<FileSource> (); 
		}
		/// <summary>
		/// Disposes each FileSource and then empties the list, so the footage can be filled again
		/// with AddFile.
		/// </summary>
		public override void Dispose ()
		{
			for (int i = 0; i < m_files.Count; ++i) {
				m_files [i].Dispose ();
			}
			m_files.Clear ();
		}

		override public ItemType itemType { get { return ItemType.Footage; } }

		virtual public IItem sourceItem { get { return null; } set {} }
		virtual public float innerPrevTime { get { return m_parentLayer.innerPrevTime; } }
		virtual public float innerTime { get { return m_parentLayer.innerTime; } }
		virtual public Color globalColor { get { return m_parentLayer.globalColor; } }
		virtual public Blending globalBlending { get { return m_parentLayer.globalBlending; } }
		virtual public LayerFlags globalLayerFlags { get { return m_parentLayer.globalLayerFlags; } }
		virtual public Matrix4x4 globalMatrix { get { return m_parentLayer.globalMatrix; } }
		virtual public Vector3 globalCamera { get { return m_parentLayer.globalCamera; } }
		virtual public Vector2 globalVolume { get { return m_parentLayer.globalVolume; } }

		#region IFootage

		private ItemFlags m_itemFlags;
		private float m_duration;
		private float m_frameRate;
		private uint m_color;
		private uint m_width;
		private uint m_height;
		private float m_pixelAspect;
		private IHierarchyObj m_parentLayer;
		private List<FileSource> m_files;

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

		virtual public List<FileSource> files { get { return m_files; } }

		virtual public void AddFile (object obj, string name, uint id, float u0, float v0, float u1, float v1)
		{
			m_files.Add (new FileSource (obj, name, id, u0, v0, u1, v1));
		}

		virtual public void Update ()
		{
		}

		virtual public void PlayUpdate (IPlayUpdateCallback callback, ILayer layer, bool isLayerEnter, bool isLayerLeave)
		{
			// Plays only when the flags masked by HasAudioVideo equal HasAudio alone, the layer is
			// being entered and audio is active, and then only the first file is used.
			if ((m_itemFlags & ItemFlags.HasAudioVideo) == ItemFlags.HasAudio && isLayerEnter && (globalLayerFlags & LayerFlags.AudioActive) != 0 && m_files.Count >= 1) {
				AudioClip audio = m_files [0].obj as AudioClip;
				if (audio) {
					callback.OnAudioOneShot (layer, audio);
				}
			}
		}

		virtual public void GenerateSprite (MeshGenerator gen)
		{
			// Only footage whose masked flags equal HasVideo alone is drawn.
			if ((m_itemFlags & ItemFlags.HasAudioVideo) == ItemFlags.HasVideo) {
				Color rgba = globalColor;
				bool isAdd = globalBlending == Blending.Add;
				Matrix4x4 matrix = globalMatrix; // (dstMat * srcMat)^T	
				if (m_files.Count > 0) {
					// The frame index wraps over the files and is made non-negative. At 1.25 s and
					// 24 fps the index is 30, which picks file 30 % 8 = 6 of 8. At -0.5 s the
					// index is -12, giving -4, which becomes 4.
					int index = (int)System.Math.Floor (innerTime * m_frameRate); // index = s * frame / s
					int c = index % m_files.Count;
					if (c < 0) c = -c;
					var fs = m_files [c];
					// The colour is premultiplied by alpha; additive blending then clears alpha.
					rgba.r *= rgba.a;
					rgba.g *= rgba.a;
					rgba.b *= rgba.a;
					if (isAdd)
						rgba.a = 0;
					// A Material goes through the Material overload as it is. Anything else is
					// cast to Texture, and a null result leads MeshGenerator to use its solid
					// material.
					var tex = fs.obj as Material;
					if (tex != null) {
						gen.AddSprite (ref matrix, m_width, m_height, ref rgba, fs.u0, fs.v0, fs.u1, fs.v1, tex);
					} else {
						var tex2D = fs.obj as Texture;
						gen.AddSprite (ref matrix, m_width, m_height, ref rgba, fs.u0, fs.v0, fs.u1, fs.v1, tex2D);
					}
				} else {
					// m_color packs red in bits 16-23, green in bits 8-15 and blue in bits 0-7, so
					// 0xFF8000 scales red by 1.0, green by about 0.502 and blue by 0.
					rgba.r *= rgba.a * (((m_color >> 16) & 0xff) / 255.0f);
					rgba.g *= rgba.a * (((m_color >> 8) & 0xff) / 255.0f);
					rgba.b *= rgba.a * (((m_color >> 0) & 0xff) / 255.0f);
					if (isAdd)
						rgba.a = 0; // hotfix : alpha must be zero when additive
					gen.AddSprite (ref matrix, m_width, m_height, ref rgba, 0, 1, 1, 0); 
				}
			}
		}

		virtual public bool GetBounds (ref Matrix4x4 local, ref Bounds bbox, bool grow = false)
		{
			// The translation column of the combined matrix is the sprite's origin corner. The
			// other three corners, at (width,0), (0,height) and (width,height), are added below. A
			// first call with grow false resets bbox to the origin.
			Matrix4x4 matrix = local * globalMatrix;
			Vector3 p = new Vector3 (matrix.m03, matrix.m13, matrix.m23);
			if (!grow) {
				grow = true;
				bbox.SetMinMax (p, p);
			} else {
				bbox.Encapsulate (p);
			}
			bbox.Encapsulate (matrix.MultiplyPoint3x4 (new Vector3 (width, 0, 0)));
			bbox.Encapsulate (matrix.MultiplyPoint3x4 (new Vector3 (0, height, 0)));
			bbox.Encapsulate (matrix.MultiplyPoint3x4 (new Vector3 (width, height, 0)));
			return grow;
		}

		#endregion // IFootage
	} 
}
