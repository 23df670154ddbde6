/*
 * Collects textured, coloured quads (sprites) for one frame and turns them into a single Unity
 * Mesh with one submesh per run of consecutive sprites that share a material. Drawing code calls
 * Clear, then the AddSprite overloads, then either Generate or DrawMesh before the next Clear.
 * Textures are bound through a pool of hidden materials that is reused across frames:
 * m_sharedMaterialUsed counts the pool entries taken this frame and is reset by Clear. A separate
 * solid material is used for sprites without a texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AE
{
	/// <summary>
	/// Stores the four corners, one colour, four UVs and the material of a quad. Corner 0 is the
	/// origin, 1 is along the matrix x axis, 2 is along the y axis, and 3 is along both.
	/// </summary>
	struct Sprite
	{
		public Color color;
		public Vector3 point0;
		public Vector3 point1;
		public Vector3 point2;
		public Vector3 point3;
		public Vector2 uv0;
		public Vector2 uv1;
		public Vector2 uv2;
		public Vector2 uv3;
		public Material material;
		public Sprite(
			ref Matrix4x4 matrix, uint _width, uint _height, ref Color pargb,
			float u0, float v0, float u1, float v1, Material mat
		)
		{
			color = pargb;
			// matrix = mdst * msrc^t
			// matrix = mdst * msrc
			float x = _width, y = _height;
			// The translation column places corner 0. Corners 1 and 2 add the x column scaled by
			// the width and the y column scaled by the height.
			point0.x = matrix.m03;
			point0.y = matrix.m13;
			point0.z = matrix.m23;
			point1.x = point0.x + matrix.m00 * x;
			point1.y = point0.y + matrix.m10 * x;
			point1.z = point0.z + matrix.m20 * x;
			float xx = matrix.m01 * y;
			float yy = matrix.m11 * y;
			float zz = matrix.m21 * y;
			point2.x = point0.x + xx;
			point2.y = point0.y + yy;
			point2.z = point0.z + zz;
			point3.x = point1.x + xx;
			point3.y = point1.y + yy;
			point3.z = point1.z + zz;
			// The defaults u0=0, v0=1, u1=1, v1=0 give uv0 (0,1), uv1 (1,1), uv2 (0,0) and uv3
			// (1,0). When u0 > u1, uv1 and uv2 are swapped.
			uv0 = new Vector2(u0, v0);
			if (u0 > u1) { // swap for android, iphone platforms
				uv1 = new Vector2(u0, v1);
				uv2 = new Vector2(u1, v0);
			} else {
				uv1 = new Vector2(u1, v0);
				uv2 = new Vector2(u0, v1);
			}
			uv3 = new Vector2(u1, v1);
			material = mat;
		}
		public Sprite(
			ref Matrix4x4 matrix, float x, float y, float width, float height, ref Color pargb,
			float u0, float v0, float u1, float v1, Material mat
		)
		{
			color = pargb;
			// matrix = mdst * msrc^t
			// matrix = mdst * msrc
			point0.x = matrix.m00*x + matrix.m01*y + matrix.m03;
			point0.y = matrix.m10*x + matrix.m11*y + matrix.m13;
			point0.z = matrix.m20*x + matrix.m21*y + matrix.m23;
			point1.x = point0.x + matrix.m00*width;
			point1.y = point0.y + matrix.m10*width;
			point1.z = point0.z + matrix.m20*width;
			float x0 = matrix.m01*height;
			float y0 = matrix.m11*height;
			float z0 = matrix.m21*height;
			point2.x = point0.x + x0;
			point2.y = point0.y + y0;
			point2.z = point0.z + z0;
			point3.x = point1.x + x0;
			point3.y = point1.y + y0;
			point3.z = point1.z + z0;
			uv0 = new Vector2(u0, v0);
			if (u0 > u1) { // swap for android, iphone platforms
				uv1 = new Vector2(u0, v1);
				uv2 = new Vector2(u1, v0);
			} else {
				uv1 = new Vector2(u1, v0);
				uv2 = new Vector2(u0, v1);
			}
			uv3 = new Vector2(u1, v1);
			material = mat;
		}
		public Sprite(
			ref Matrix4x4 matrix, float x, float y, float width, float height, ref Color pargb,
			Vector2[] uv4, Material mat
		)
		{
			// angle clockwise, center is (x)/(width)
			// x y width height
			// 1 1 -1    -1                  y+             x+
			// -1 1 1    -1                 3-------1       ^
			// -1 -1 -1  1                x- |       |  =>  >
			// 1 -1 1     1        =>        |_______|       v
			//                              2       0
			//                              x-              y-
			// x y width height
			// 1 1 -1    -1                  y+             x+
			// -1 1 1    -1                 1-------0       ^
			// -1 -1 -1  1                x- |       |  =>  >
			// 1 -1 1     1        =>        |_______|       v
			//                              3       2
			//                              x-              y-
			color = pargb;
			// matrix = mdst * msrc^t
			// matrix = mdst * msrc
			point0.x = matrix.m00*x + matrix.m01*y + matrix.m03;
			point0.y = matrix.m10*x + matrix.m11*y + matrix.m13;
			point0.z = matrix.m20*x + matrix.m21*y + matrix.m23;
			point1.x = point0.x + matrix.m00*width;
			point1.y = point0.y + matrix.m10*width;
			point1.z = point0.z + matrix.m20*width;
			float x0 = matrix.m01*height;
			float y0 = matrix.m11*height;
			float z0 = matrix.m21*height;
			point2.x = point0.x + x0;
			point2.y = point0.y + y0;
			point2.z = point0.z + z0;
			point3.x = point1.x + x0;
			point3.y = point1.y + y0;
			point3.z = point1.z + z0;
			// uv4 must hold at least four entries, in corner order 0 to 3. A null array uses the
			// full texture.
			if(uv4 != null) {
				uv0 = uv4[0];
				uv1 = uv4[1];
				uv2 = uv4[2];
				uv3 = uv4[3];
			}
			else {
				uv0 = new Vector2(0, 1);
				uv1 = new Vector2(1, 1);
				uv2 = new Vector2(0, 0);
				uv3 = new Vector2(1, 0);
			}
			material = mat;
		}
		public Sprite(
			Vector3[] point4, ref Color pargb,	
			Vector2[] uv4, Material mat
		)
		{
			color = pargb;
			// The corners are taken as given; point4 must hold at least four entries.
			point0 = point4[0];
			point1 = point4[1];
			point2 = point4[2];
			point3 = point4[3];
			if(uv4 != null) {
				uv0 = uv4[0];
				uv1 = uv4[1];
				uv2 = uv4[2];
				uv3 = uv4[3];
			}
			else {
				uv0 = new Vector2(0, 1);
				uv1 = new Vector2(1, 1);
				uv2 = new Vector2(0, 0);
				uv3 = new Vector2(1, 0);
			}
			material = mat;
		}
	}

	public class MeshGenerator : IDisposable
	{
		private List<Sprite> m_sprites;
		private List<Material> m_materials;
		private List<int[]> m_subsets;
		private List<int> m_indices;

		public MeshGenerator()
		{
			m_sprites = new List<Sprite>();
			m_materials = new List<Material>();
			m_subsets = new List<int[]>();
			m_indices = new List<int>();
			m_sprites.Capacity = 1024;
			m_materials.Capacity = 1024;
			m_subsets.Capacity = 1024;
			m_indices.Capacity = 4096;
			m_sharedMaterials = new List<Material>();
			m_sharedMaterials.Capacity = 1024;
			m_sharedMaterialUsed = 0;
			m_solidMaterial = new Material (Resources.ShaderDefault);
			m_solidMaterial.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
		}

		virtual public void Dispose ()
		{
			Clear();
			m_sprites = null;
			_clear_temp ();
			m_materials = null;
			m_subsets = null;
			m_indices = null;
			// dispose shared materials
			if (m_solidMaterial != null) {
				if (m_solidMaterial)
					GameObject.DestroyImmediate (m_solidMaterial);
				m_solidMaterial = null;
			}
			for (int i = 0; i < m_sharedMaterials.Count; ++i) {
				var material = m_sharedMaterials [i];
				if (material)
					GameObject.DestroyImmediate (material);
			}
			m_sharedMaterials.Clear ();
			m_sharedMaterials = null;
		}

		private void _clear_temp ()
		{
			m_materials.Clear();
			m_subsets.Clear();
			m_indices.Clear();
		}

		/// <summary>
		/// Reuses the previous sprite's material when it has the default shader and the same
		/// texture, so consecutive sprites share a submesh. Otherwise it takes the next material
		/// from the pool.
		/// </summary>
		private Material _get_material(Texture tex)
		{
			if (tex == null)
				return m_solidMaterial;
			Material material;
			int n = m_sprites.Count - 1;
			if (n >= 0) { // already material
				material = m_sprites [n].material;
				if (material.shader == Resources.ShaderDefault && material.mainTexture == tex)
					return material;
			}
			return _get_shared_material (tex);
		}

		// create share material
		private Material _get_shared_material (Texture tex)
		{
			Material material;
			// A new hidden material is created only when every pooled one is already in use this
			// frame; otherwise the next one is taken and re-textured.
			if (m_sharedMaterialUsed >= m_sharedMaterials.Count) {
				material = new Material (Resources.ShaderDefault);
				material.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
				m_sharedMaterials.Add (material);
				++m_sharedMaterialUsed;
			} else {
				material = m_sharedMaterials [m_sharedMaterialUsed++];
			}
			material.mainTexture = tex;
			return material;
		}

		/// <summary>
		/// Resets the pool counter so pooled materials are handed out again from the start; the
		/// materials themselves are kept.
		/// </summary>
		public void Clear()
		{
			m_sharedMaterialUsed = 0;
			m_sprites.Clear ();
		}
		public void AddSprite(ref Matrix4x4 matrix, uint width, uint height, ref Color pargb,
			float u0, float v0, float u1, float v1, Texture tex)
		{
			m_sprites.Add (new Sprite (ref matrix,
				width, height, ref pargb, u0, v0, u1, v1, _get_material(tex)));
		}
		public void AddSprite(ref Matrix4x4 matrix, float x, float y, float width, float height, ref Color pargb,
			float u0, float v0, float u1, float v1, Texture tex)
		{
			m_sprites.Add (new Sprite (ref matrix,
				x, y, width, height, ref pargb, u0, v0, u1, v1, _get_material(tex)));
		}
		public void AddSprite(ref Matrix4x4 matrix, uint width, uint height, ref Color pargb,
			float u0 = 0, float v0 = 1, float u1 = 1, float v1 = 0, Material mat = null)
		{
			if (mat == null)
				mat = m_solidMaterial;
			m_sprites.Add (new Sprite (ref matrix,
				width, height, ref pargb, u0, v0, u1, v1, mat));
		}
		public void AddSprite(ref Matrix4x4 matrix, float x, float y, float width, float height, Color pargb,
			float u0 = 0, float v0 = 1, float u1 = 1, float v1 = 0, Material mat = null)
		{
			if (mat == null)
				mat = m_solidMaterial;
			m_sprites.Add (new Sprite (ref matrix,
				x, y, width, height, ref pargb, u0, v0, u1, v1, mat));
		}
		public void AddSprite(ref Matrix4x4 matrix, float x, float y, float width, float height, Color pargb, Vector2[] uv4 = null, Material mat = null)
		{
			if (mat == null)
				mat = m_solidMaterial;
			m_sprites.Add (new Sprite (ref matrix,
				x, y, width, height, ref pargb, uv4, mat));
		}
		public void AddSprite(ref Matrix4x4 matrix, float x, float y, float width, float height, Color pargb, Vector2[] uv4, Texture tex)
		{
			m_sprites.Add (new Sprite (ref matrix,
				x, y, width, height, ref pargb, uv4, _get_material(tex)));
		}
		public void AddSprite(Vector3[] point4, Color pargb, Vector2[] uv4 = null, Material mat = null)
		{
			if (mat == null)
				mat = m_solidMaterial;
			m_sprites.Add (new Sprite (point4, ref pargb, uv4, mat));
		}
		public void Generate(MeshRenderer renderer, Mesh mesh)
		{
			mesh.Clear ();
			mesh.MarkDynamic ();

			// clear image
			for (int i = m_sharedMaterialUsed; i < m_sharedMaterials.Count; ++i) {
				m_sharedMaterials [i].mainTexture = null;
			}

			int count = m_sprites.Count;
			// With no sprites the mesh is left empty and the renderer's materials are cleared.
			if (count <= 0) {
				if(renderer.sharedMaterials.Length > 0)
					renderer.sharedMaterials = new Material[0];
				return;
			}

			var vertices = new Vector3[count * 4];
			var uv = new Vector2[count * 4];
			var colors = new Color[count * 4];
			int n = 0;

			Material lastMaterial = m_sprites [0].material;
			m_materials.Add (lastMaterial);
			for (int i = 0; i < count; ++i)
			{
				var sprite = m_sprites [i];
				if (lastMaterial != sprite.material) {
					lastMaterial = sprite.material;
					// A new submesh starts each time the material changes. A later run of the
					// solid material gets a pooled material with no texture, so each material in
					// the array appears once and receives its own render queue below.
					m_materials.Add (lastMaterial == m_solidMaterial && m_materials.Contains (m_solidMaterial) ? _get_shared_material (null) : lastMaterial);
					m_subsets.Add (m_indices.ToArray());
					m_indices.Clear();
				}
				vertices [n + 0] = sprite.point0;
				vertices [n + 1] = sprite.point1;
				vertices [n + 2] = sprite.point2;
				vertices [n + 3] = sprite.point3;
				uv [n + 0] = sprite.uv0;
				uv [n + 1] = sprite.uv1;
				uv [n + 2] = sprite.uv2;
				uv [n + 3] = sprite.uv3;
				colors [n + 0] = colors [n + 1] = colors [n + 2] = colors [n + 3] = sprite.color;
				// front order : [0]->[1]->[2] [3]->[4]->[5] (axis x is right, y is up)
				m_indices.Add(n + 0);
				m_indices.Add(n + 1);
				m_indices.Add(n + 2);
				m_indices.Add(n + 2);
				m_indices.Add(n + 1);
				m_indices.Add(n + 3);
				n += 4;
			}
			// final set
			m_subsets.Add (m_indices.ToArray ());

			int subsets = m_subsets.Count;
			renderer.sharedMaterials = m_materials.ToArray();

			// Queues count up from 3000 in array order, so each submesh draws after the one before
			// it.
			int q = 3000;
			foreach (var material in renderer.sharedMaterials) {
				material.renderQueue = q++;
			}

			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.colors = colors;
			mesh.subMeshCount = subsets;
			for(int i = 0; i < subsets; ++i)
			{
				mesh.SetTriangles (m_subsets[i], i);
			}
			// The temporary lists are emptied after use, but the sprites remain until Clear.
			_clear_temp ();
		}
		/// <summary>
		/// Draws the current sprites in immediate mode with GL quads, starting a new batch whenever
		/// the material changes. It must be called before Clear.
		/// </summary>
		public void DrawMesh ()
		{
			int count = m_sprites.Count;
			if (count <= 0)
				return;

			GL.Begin (GL.QUADS);
			Material material = m_sprites[0].material;
			material.SetPass (0);
			for(int i = 0; i < count; ++i) {
				var sprite = m_sprites[i];
				if(material != sprite.material) {
					GL.End();
					GL.Begin(GL.QUADS);
					material = sprite.material;
					material.SetPass(0);
				}
				GL.Color (sprite.color);
				GL.TexCoord (sprite.uv0);
				GL.Vertex (sprite.point0);
				GL.TexCoord (sprite.uv1);
				GL.Vertex (sprite.point1);
				// Corners are sent in the order 0, 1, 3, 2, which goes around the edge of the quad
				// as GL.QUADS needs.
				GL.TexCoord (sprite.uv3);
				GL.Vertex (sprite.point3);
				GL.TexCoord (sprite.uv2);
				GL.Vertex (sprite.point2);
			}
			GL.End ();
		}

		private List<Material> m_sharedMaterials;
		private int m_sharedMaterialUsed;
		private Material m_solidMaterial;
	}
}
