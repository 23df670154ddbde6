/*
 * Builds shadow meshes for objects from a fixed pool and merges them into two combined meshes, one
 * used while DispManager.IsAgariPaikageMode is set and one otherwise. The expected order is
 * clearShadow, any number of addShadow or addShadowObject calls, then combineShadow. nb_mesh marks
 * the next free pool mesh, and both combiners share that one pool. Dispose frees the combiners and
 * the pooled meshes.
 */
using UnityEngine;

using System;


namespace ObjDisp {

	/*! 影生成
	 */
	public class CubeShadow : IDisposable {
		/// <summary>
		/// Copied from DispManager at construction; setInvisibleLightPos replaces it for later
		/// addShadow calls.
		/// </summary>
		private Vector3				light_pos;
		//
		MeshCombiner				mesh_combiner;
		MeshCombiner				mesh_combiner_agari;
		Mesh[]						mesh_array;
		/// <summary>
		/// Counts the pool meshes filled since clearShadow across both combiners, and so is also
		/// the index of the next mesh to fill.
		/// </summary>
		int							nb_mesh;
		//
		private DispConfig.ShadowShaderType default_shader;
		private DispConfig.ShadowShaderType agari_shader;

		/*! constructor
		 */
		public CubeShadow(string in_name, GameObject in_parent, int in_nb_mesh_max, DispConfig.ShadowShaderType in_default_shader, DispConfig.ShadowShaderType in_agari_shader) {
			Vector3 lightPos = DispManager.getPaikageLightPos();
			light_pos = new Vector3(lightPos.x, lightPos.y, lightPos.z);
			mesh_combiner = new MeshCombiner(in_name, in_nb_mesh_max);
			mesh_combiner_agari = new MeshCombiner(in_name + "_Agari", in_nb_mesh_max);
			
			// Unity's bool conversion is false for a null or destroyed parent, and then the
			// combiners stay unparented.
			if (in_parent) {
				mesh_combiner.getGameObject().transform.parent = in_parent.transform;
				mesh_combiner_agari.getGameObject().transform.parent = in_parent.transform;
			}

			switch(DispConfig.getShadowLevel()) {
			case DispConfig.ShadowLevel.TEXTURED_SOFT:
			case DispConfig.ShadowLevel.TEXTURED:
			case DispConfig.ShadowLevel.NONE:
					default_shader = in_default_shader;
					agari_shader = in_agari_shader;
					mesh_combiner.setFixMaterial(new Material(Shader.Find(DispConfig.getShadowShaderName(default_shader))));
					mesh_combiner_agari.setFixMaterial(new Material(Shader.Find(DispConfig.getShadowShaderName(agari_shader))));
				break;
			}
			mesh_combiner.getGameObject().layer = (int)GameOptions.Layer.STT_CAPTURE_DECAL;
			mesh_combiner_agari.getGameObject().layer = (int)GameOptions.Layer.STT_CAPTURE_DECAL;
			// The meshes are created once and refilled by CubeShadowUtil.calcShadowMesh, so up to
			// in_nb_mesh_max shadows fit between clearShadow calls.
			mesh_array = new Mesh[in_nb_mesh_max];
			for (int i = 0; i < in_nb_mesh_max; i++) {
				mesh_array [i] = new Mesh ();
				mesh_array [i].name = "ShadowMesh" + i;
			}
			nb_mesh = 0;
		}

		/*! destructor
		 * 
		 */
		public void Dispose() {
			if(mesh_combiner != null) {
				mesh_combiner.Dispose();
				mesh_combiner = null;
			}
			if(mesh_combiner_agari != null) {
				mesh_combiner_agari.Dispose();
				mesh_combiner_agari = null;
			}
			for (int i = 0; i < mesh_array.Length; i++)
			{
				// A null or already destroyed mesh is skipped.
				if (!mesh_array[i])
					continue;

				GameObject.DestroyImmediate(mesh_array[i]);
				mesh_array[i] = null;
			}
		}

		/*! 仮の光源位置を設定
		 * 
		 */
		public void setInvisibleLightPos(Vector3 pos) {
			light_pos = pos;
		}

		/*! 作成リストを初期化
		 * 
		 */
		public void clearShadow() {
			// Only the counter is reset and the pool meshes are reused, so the next addShadow
			// overwrites mesh 0.
			nb_mesh = 0;
			mesh_combiner.clearCombineArray();
			mesh_combiner_agari.clearCombineArray();
		}

		/*! リストから作成
		 * 
		 */
		public void combineShadow() {
			mesh_combiner.combineMeshes();
			mesh_combiner_agari.combineMeshes();
		}

		/*! メッシュを生成登録
		 * 
		 */
		public bool addShadow(Matrix4x4 in_mat, Vector3 in_size, bool in_is_cutin) { //	役提示中か否か:BOARD_DECAL/CUTIN_DECALの識別
			// Returns false once the pool is full; with in_nb_mesh_max 4, the fifth call after
			// clearShadow fails.
			if (nb_mesh >= mesh_array.Length) {
				return false;
			}
			DispConfig.ShadowShaderType shaderType = this.default_shader;
			if (DispManager.IsAgariPaikageMode) {
				shaderType = this.agari_shader;
			}
			Mesh out_mesh = mesh_array[nb_mesh];
			bool is_calci = CubeShadowUtil.calcShadowMesh(in_mat, in_size, light_pos, ref out_mesh, shaderType);
			if (is_calci) {
				Matrix4x4 _Mat = Matrix4x4.identity;
				// A cut-in object's mesh is moved by the default-space position minus the
				// cut-in-space position. For example, default at (0,0,0) and cut-in at (0,-10,0)
				// give a (0,10,0) translation; other objects get the identity matrix.
				if (in_is_cutin) {
					GameObject _layerDefaultSpace = DispConfig.getLayoutRoot(DispConfig.LayoutID.DEFAULT_SPACE);
					GameObject _layerCutinSpace  = DispConfig.getLayoutRoot(DispConfig.LayoutID.CUTIN_SPACE); 
					Vector3 spaceDiff = _layerDefaultSpace.transform.position - _layerCutinSpace.transform.position;					//差分を算出：手牌とカットインの座標の差
					_Mat.SetTRS(spaceDiff, Quaternion.identity , Vector3.one);
				}
				if (DispManager.IsAgariPaikageMode) {
					this.mesh_combiner_agari.addMesh(out_mesh, _Mat);
				} else {
					this.mesh_combiner.addMesh(out_mesh, _Mat);
				}
				// nb_mesh advances only on success, so after a failed calculation the same pool
				// mesh is used by the next call.
				nb_mesh++;
			}
			return is_calci;
		}

		/*! オブジェクトから影メッシュを生成登録
		 * 
		 */
		public bool addShadowObject(GameObject in_obj, Vector3 in_size, bool in_is_cutin) { //	役提示中か否か:BOARD_DECAL/CUTIN_DECALの識別
			Matrix4x4 pai_mat = in_obj.transform.localToWorldMatrix;
			return addShadow(pai_mat, in_size, in_is_cutin);
		}

		/*! 表示ON/OFF
		 * 
		 */
		public void changeDispFlag(bool in_is_enable) {
			if(mesh_combiner != null) {
				mesh_combiner.getGameObject().SetActive(in_is_enable);
			}
			if(mesh_combiner_agari != null) {
				mesh_combiner_agari.getGameObject().SetActive(in_is_enable);
			}
		}
	}
}
