/*
 * Static helpers for display objects. All callers share two pieces of static state: the single
 * full-screen plane and a map from each crossfade root to its pair of posture objects. The plane
 * is created by the first reqFullScreenBlackPlane and reused until eraseFullScreenBlackPlane
 * destroys it. A crossfade needs setupToCrossfade first, then any number of calcCrossfade calls,
 * then finishCrossfade. The last two do nothing for an object not in the map.
 */
using System.Collections.Generic;
using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>
	/// 表示オブジェクトの共通処理: parenting and layers, tile numbers, render targets and screen
	/// planes, the full-screen black plane and the two-posture crossfade of a tile.
	/// </summary>
	public static class ObjDispUtil {
		/// <summary>レンダーテクスチャの大きさ</summary>
		public enum RenderTextureSize {
			PIXEL256x256,
			PIXEL512x512,
			PIXEL1024x1024,
		}

		private const string BLACK_PLANE_SHADER = "Custom/Transparent2D";

		private static GameObject s_black_plane;
		private static Dictionary<GameObject, GameObject[]> s_crossfade = new Dictionary<GameObject, GameObject[]>();

		//--------------------------------------------------
		// 親子・レイヤー
		//--------------------------------------------------
		/// <summary>親の原点に付ける（位置・回転・拡縮をリセット）</summary>
		public static void attachToParent_Origin(GameObject in_child, GameObject in_parent) {
			if (in_child == null) {
				return;
			}
			// Passing false keeps local values instead of world ones, and they are then reset to
			// the parent's origin; a null parent moves the object to the scene root.
			in_child.transform.SetParent(in_parent != null ? in_parent.transform : null, false);
			in_child.transform.localPosition = Vector3.zero;
			in_child.transform.localRotation = Quaternion.identity;
			in_child.transform.localScale = Vector3.one;
		}

		/// <summary>ローカルの位置・回転・拡縮を保ったまま親に付ける</summary>
		public static void attachToParent_LocalFreeze(GameObject in_child, GameObject in_parent) {
			if (in_child == null) {
				return;
			}
			// Like attachToParent_Origin without the reset: the old local position, rotation and
			// scale now apply relative to the new parent.
			in_child.transform.SetParent(in_parent != null ? in_parent.transform : null, false);
		}

		public static void setLayerNumRecrusively(GameObject in_gobj, int in_layer) {
			if (in_gobj == null) {
				return;
			}
			// Sets the root and then each child subtree, so the whole hierarchy ends up on one
			// layer.
			in_gobj.layer = in_layer;
			for (int i = 0; i < in_gobj.transform.childCount; i++) {
				setLayerNumRecrusively(in_gobj.transform.GetChild(i).gameObject, in_layer);
			}
		}

		/// <summary>名前で子孫を探す</summary>
		public static GameObject findChild(GameObject in_root, string in_name) {
			if (in_root == null) {
				return null;
			}
			// Depth-first: a child's whole subtree is searched before its next sibling, and the
			// root itself is never compared, so the first match in that order is returned.
			for (int i = 0; i < in_root.transform.childCount; i++) {
				GameObject child = in_root.transform.GetChild(i).gameObject;
				if (child.name == in_name) {
					return child;
				}
				GameObject found = findChild(child, in_name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// 新しいオブジェクトを古いオブジェクトの位置（階層）に差し込む; with reconnect the old one's
		/// children move to the new one.
		/// </summary>
		public static void setupToSnatchObject(GameObject in_new_obj, GameObject in_old_obj, bool in_reconnect) {
			if (in_new_obj == null || in_old_obj == null) {
				return;
			}
			Transform old_t = in_old_obj.transform;
			Transform new_t = in_new_obj.transform;
			// The new object takes the old one's parent, local transform and name, so it sits in
			// the same place in the hierarchy; the old object stays where it is.
			new_t.SetParent(old_t.parent, false);
			new_t.localPosition = old_t.localPosition;
			new_t.localRotation = old_t.localRotation;
			new_t.localScale = old_t.localScale;
			new_t.name = old_t.name;
			if (in_reconnect) {
				// Child 0 is always taken because each SetParent removes it from old_t and shifts
				// the rest down; stepping an index forward would skip every other child.
				while (old_t.childCount > 0) {
					old_t.GetChild(0).SetParent(new_t, false);
				}
			}
		}

		public static void disableShadowCastFlags(GameObject in_gobj) {
			if (in_gobj == null) {
				return;
			}
			// Only renderers on the object itself are changed; the recursive variant below covers
			// all children, inactive ones included.
			foreach (Renderer r in in_gobj.GetComponents<Renderer>()) {
				r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				r.receiveShadows = false;
			}
		}

		public static void disableShadowCastFlagsRecrusively(GameObject in_gobj) {
			if (in_gobj == null) {
				return;
			}
			foreach (Renderer r in in_gobj.GetComponentsInChildren<Renderer>(true)) {
				r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				r.receiveShadows = false;
			}
		}

		//--------------------------------------------------
		// 牌番号
		//--------------------------------------------------
		/// <summary>牌データの牌番号（赤は赤の番号）</summary>
		public static PaiNum getPaiNum(PaiData in_pd) {
			// The index from SpAPI.Paidata2Idx is cast directly to PaiNum.
			return (PaiNum)BribeVex.SpAPI.Paidata2Idx(in_pd);
		}

		public static PaiNum[] getPaiNumArray(IList<PaiData> in_pd_array) {
			PaiNum[] result = new PaiNum[in_pd_array.Count];
			for (int i = 0; i < result.Length; i++) {
				result[i] = getPaiNum(in_pd_array[i]);
			}
			return result;
		}

		//--------------------------------------------------
		// 描画先
		//--------------------------------------------------
		public static Vector3 DefaultWorldPosToScreenPoint(Vector3 in_world_pos) {
			Camera cam = Camera.main;
			if (cam == null) {
				// With no main camera the result is the zero vector instead of a projection.
				return Vector3.zero;
			}
			return cam.WorldToScreenPoint(in_world_pos);
		}

		public static Material createTextureMaterial(Texture in_texture, string in_shader_name) {
			Material mat = new Material(Shader.Find(in_shader_name));
			mat.mainTexture = in_texture;
			return mat;
		}

		public static RenderTexture createRenderTexture(string in_name, RenderTextureSize in_size) {
			// Example: PIXEL512x512 gives a 512 × 512 texture; PIXEL256x256, or any value not
			// listed, falls back to 256 × 256.
			int size = 256;
			switch (in_size) {
			case RenderTextureSize.PIXEL512x512: size = 512; break;
			case RenderTextureSize.PIXEL1024x1024: size = 1024; break;
			}
			return createRenderTexture(in_name, size, size);
		}

		public static RenderTexture createRenderTexture(string in_name, int in_width, int in_height) {
			// 24 is the depth buffer's bit count, and Create allocates the texture at once instead
			// of on first use.
			RenderTexture tex = new RenderTexture(in_width, in_height, 24);
			tex.name = in_name;
			tex.Create();
			return tex;
		}

		/// <summary>画面に貼る板（ピクセル矩形とUV矩形から四角形を作る）</summary>
		public static GameObject createScreenPlane(GameObject in_parent, Material in_material, Rect in_pixel_rect, Rect in_uv_rect, string in_name) {
			GameObject plane = new GameObject(in_name);
			if (in_parent != null) {
				plane.transform.SetParent(in_parent.transform, false);
				plane.layer = in_parent.layer;
			}
			Mesh mesh = new Mesh();
			mesh.name = in_name;
			// Corners run bottom-left, top-left, top-right, bottom-right in pixel units at z 0,
			// and the UVs follow the same order. Triangles 0-1-2 and 0-2-3 wind clockwise seen
			// from negative z, which Unity draws as the front face. Example: pixel rect (0, 0,
			// Screen.width, Screen.height) with UV rect (0, 0, 1, 1) spreads the whole texture
			// over a screen-sized quad.
			mesh.vertices = new Vector3[] {
				new Vector3(in_pixel_rect.xMin, in_pixel_rect.yMin, 0f),
				new Vector3(in_pixel_rect.xMin, in_pixel_rect.yMax, 0f),
				new Vector3(in_pixel_rect.xMax, in_pixel_rect.yMax, 0f),
				new Vector3(in_pixel_rect.xMax, in_pixel_rect.yMin, 0f),
			};
			mesh.uv = new Vector2[] {
				new Vector2(in_uv_rect.xMin, in_uv_rect.yMin),
				new Vector2(in_uv_rect.xMin, in_uv_rect.yMax),
				new Vector2(in_uv_rect.xMax, in_uv_rect.yMax),
				new Vector2(in_uv_rect.xMax, in_uv_rect.yMin),
			};
			mesh.colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			mesh.RecalculateBounds();
			plane.AddComponent<MeshFilter>().sharedMesh = mesh;
			plane.AddComponent<MeshRenderer>().sharedMaterial = in_material;
			return plane;
		}

		/// <summary>メッシュの頂点色を一色で上書きする（子孫も）</summary>
		public static void overwriteMeshVertexColor(this GameObject in_gobj, Color in_color) {
			if (in_gobj == null) {
				return;
			}
			foreach (MeshFilter mf in in_gobj.GetComponentsInChildren<MeshFilter>(true)) {
				// Reading mf.mesh gives each filter its own mesh instance, so the recolour leaves
				// the shared mesh asset untouched.
				Mesh mesh = mf.mesh;
				if (mesh == null) {
					continue;
				}
				// Every vertex gets the same colour; a mesh with no vertices gets an empty array.
				Color[] colors = new Color[mesh.vertexCount];
				for (int i = 0; i < colors.Length; i++) {
					colors[i] = in_color;
				}
				mesh.colors = colors;
			}
		}

		//--------------------------------------------------
		// 全画面の黒板
		//--------------------------------------------------
		public static void reqFullScreenBlackPlane(Color in_color) {
			// The plane is built on the first call with no parent; later calls only recolour and
			// reactivate it.
			if (s_black_plane == null) {
				Material mat = new Material(Shader.Find(BLACK_PLANE_SHADER));
				s_black_plane = createScreenPlane(null, mat, new Rect(0, 0, Screen.width, Screen.height), new Rect(0, 0, 1, 1), "FullScreenBlackPlane");
			}
			s_black_plane.GetComponent<MeshRenderer>().sharedMaterial.color = in_color;
			s_black_plane.SetActive(true);
		}

		public static void eraseFullScreenBlackPlane() {
			if (s_black_plane == null) {
				return;
			}
			// After this, the next reqFullScreenBlackPlane builds a new plane.
			Object.Destroy(s_black_plane);
			s_black_plane = null;
		}

		//--------------------------------------------------
		// クロスフェード
		//--------------------------------------------------
		/// <summary>同じ牌を二つの姿勢で出す（[0]が元の姿勢、[1]が先の姿勢）</summary>
		public static GameObject[] spawnCrossfadePai(PaiNum in_painum, Posture in_from, Posture in_to, DispConfig.LayoutID in_layout_id) {
			return new GameObject[] {
				PaiSpawner.spawnCROSSFADE(in_painum, in_from, in_layout_id),
				PaiSpawner.spawnCROSSFADE(in_painum, in_to, in_layout_id),
			};
		}

		/// <summary>
		/// 牌を姿勢の切り替えに置き換える: a new root at the tile's place holds both postures, and
		/// the crossfade runs on it until finishCrossfade.
		/// </summary>
		public static GameObject setupToCrossfade(PaiNum in_painum, GameObject in_gobj, Posture in_from, Posture in_to) {
			// The root copies the tile's place but not its children, and the tile itself is not
			// removed here.
			GameObject root = new GameObject(in_gobj != null ? in_gobj.name : "crossfade");
			if (in_gobj != null) {
				setupToSnatchObject(root, in_gobj, false);
				root.layer = in_gobj.layer;
			}
			GameObject[] pair = spawnCrossfadePai(in_painum, in_from, in_to, DispConfig.LayoutID.DEFAULT_SPACE);
			foreach (GameObject g in pair) {
				if (g != null) {
					attachToParent_Origin(g, root);
				}
			}
			// The root must be in the map before calcCrossfade, which ignores unknown objects; a
			// rate of 1 shows the from posture fully and hides the to posture.
			s_crossfade[root] = pair;
			calcCrossfade(root, 1.0f);
			return root;
		}

		public static bool isEnableCrossfade(GameObject in_gobj) {
			return in_gobj != null && s_crossfade.ContainsKey(in_gobj);
		}

		/// <summary>元の姿勢の重み（1で元の姿勢だけ、0で先の姿勢だけ）</summary>
		public static void calcCrossfade(GameObject in_gobj, float in_rate) {
			GameObject[] pair;
			if (in_gobj == null || !s_crossfade.TryGetValue(in_gobj, out pair)) {
				return;
			}
			setAlpha(pair[0], in_rate);
			// Example: a rate of 0.25 sets the from posture's alpha to 0.25 and the to posture's
			// alpha to 0.75.
			setAlpha(pair[1], 1.0f - in_rate);
		}

		/// <summary>先の姿勢だけを残して切り替えを終える</summary>
		public static void finishCrossfade(GameObject in_gobj) {
			GameObject[] pair;
			if (in_gobj == null || !s_crossfade.TryGetValue(in_gobj, out pair)) {
				return;
			}
			// The entry is removed first, so later calcCrossfade calls on this root do nothing;
			// the root and the to posture both remain.
			s_crossfade.Remove(in_gobj);
			if (pair[0] != null) {
				Object.Destroy(pair[0]);
			}
			setAlpha(pair[1], 1.0f);
		}

		private static void setAlpha(GameObject in_gobj, float in_alpha) {
			if (in_gobj == null) {
				return;
			}
			// Only the renderer on the object itself is changed, and reading material gives that
			// renderer its own material instance.
			Renderer r = in_gobj.GetComponent<Renderer>();
			if (r == null || r.material == null) {
				return;
			}
			Color c = r.material.color;
			c.a = in_alpha;
			r.material.color = c;
		}
	}
}
