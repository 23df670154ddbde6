/*
 * Spawns tile objects from three model sets and gives them shared materials. Start fills the
 * static model-info and CustomMaterial arrays, which are indexed by Posture values 0 to 2. The
 * static spawn methods read these arrays, so they work only after Start and before OnDestroy,
 * which disposes and nulls both. spawn and spawnDispPai use the opaque material, and
 * spawnCROSSFADE uses the transparent one.
 */
using UnityEngine;
using System;
using ObjDisp;

public class PaiSpawner : MonoBehaviour
{
	/// <summary>
	/// One material pair per posture, shared by every tile spawned in that posture.
	/// </summary>
	private static CustomMaterial[] m_custom_material = null;
	public GameObject in_pai_models_open = null;
	public GameObject in_pai_models_close = null;
	public GameObject in_pai_models_stand = null;
	static private ObjDisp.PaiModelInfo[] m_paimoji_model_info = null;

	private void Start()
	{
		// Model info must be filled before the material loop, because each CustomMaterial
		// constructor clones a model through spawnOriginal.
		m_paimoji_model_info = new ObjDisp.PaiModelInfo[3];
		m_paimoji_model_info[0] = new ObjDisp.PaiModelInfo(in_pai_models_open);
		m_paimoji_model_info[1] = new ObjDisp.PaiModelInfo(in_pai_models_close);
		m_paimoji_model_info[2] = new ObjDisp.PaiModelInfo(in_pai_models_stand);

		m_custom_material = new CustomMaterial[3];
		for(int i = 0; i < 3; ++i){
			m_custom_material[i] = new CustomMaterial((ObjDisp.Posture)i);
		}
    }

	private void OnDestroy()
	{
		if(m_custom_material != null){
			for(int i = 0; i < m_custom_material.Length; ++i){
				if(m_custom_material[i] == null){continue;}

				m_custom_material[i].Dispose();
				m_custom_material[i] = null;
			}
		}
		m_custom_material = null;

		if(m_paimoji_model_info != null){
			for(int i = 0; i < m_paimoji_model_info.Length; ++i){
				if(m_paimoji_model_info[i] == null){continue;}

				m_paimoji_model_info[i].Dispose();
				m_paimoji_model_info[i] = null;
			}
			m_paimoji_model_info = null;
		}
	}
	/// <summary>
	/// Owns one posture's transparent and opaque materials, each held on a sample GameObject under
	/// the default layout root, until Dispose destroys them.
	/// </summary>
	public class CustomMaterial : System.IDisposable
	{
		private GameObject m_transparent_sample = null;
		private GameObject m_opaque_sample = null;

		public CustomMaterial(ObjDisp.Posture in_posture)
		{
			GameObject original = spawnOriginal(in_posture);
			// With no sample model, both samples stay null and both getters return null.
			if(original == null){
				return;
			}

			//-------------------------------------------
			m_transparent_sample = new GameObject("SpawnPaiOriginal(transparent/" + in_posture.ToString() + ")");
			if(m_transparent_sample != null){
				MeshRenderer renderer = m_transparent_sample.AddComponent<MeshRenderer>();
				renderer.sharedMaterial = new Material( Shader.Find("Custom/TexturedTransparent") );
				renderer.sharedMaterial.name = "PaiMaterial(transparent/" + in_posture.ToString() + ")";


				Texture2D tex = Get3DPaiTexture();
				// A stored colour texture wins; the cloned model's own texture is only the
				// fallback.
				renderer.sharedMaterial.mainTexture = ( tex != null ) ? tex : original.GetComponent<Renderer>().sharedMaterial.mainTexture;
			}

			//-------------------------------------------
			m_opaque_sample = new GameObject("SpawnPaiOriginal(opaque/" + in_posture.ToString() + ")");
			if(m_opaque_sample != null){
				MeshRenderer renderer = m_opaque_sample.AddComponent<MeshRenderer>();
				renderer.sharedMaterial = new Material( Shader.Find("Custom/TexturedOpaque") );
				renderer.sharedMaterial.name = "PaiMaterial(opaque/" + in_posture.ToString() + ")";
				
				Texture2D tex = Get3DPaiTexture();
				renderer.sharedMaterial.mainTexture = ( tex != null ) ? tex : original.GetComponent<Renderer>().sharedMaterial.mainTexture;
			}

			//-------------------------------------------
			GameObject layout_root = DispConfig.getLayoutRoot(DispConfig.LayoutID.DEFAULT_SPACE);
			ObjDispUtil.attachToParent_Origin(m_transparent_sample, layout_root);
			ObjDispUtil.attachToParent_Origin(m_opaque_sample, layout_root);
			// The clone served only as a texture source, so it is removed once both materials
			// exist.
			GameObject.DestroyImmediate(original);
		}

		private string GetResources3DPaiTexturePath(int paicolorId)
		{
			// Example: id 3 gives OBJECT/PAI/PAIMOJI00/color03, because D2 pads to two digits.
			return string.Format("{0}{1:D2}", "OBJECT/PAI/PAIMOJI00/color", paicolorId);
		}

		private Texture2D Get3DPaiTexture()
		{
			Texture2D texture = null;
			// Offline mode always loads colour 0. Online mode loads the stored PaiColorID and
			// returns null when no value is stored, so the caller uses the model texture.
			int paiColorId = 0;
			if (MJM.GameModeUtil.IsOfflineMode())
			{
				texture = Resources.Load(GetResources3DPaiTexturePath(paiColorId)) as Texture2D;
			}
			else
			{
				if (MJM.UserDataManager.GetData<int>(MJM.UserDataType.PaiColorID, out paiColorId))
				{
					texture = Resources.Load(GetResources3DPaiTexturePath(paiColorId)) as Texture2D;
				}
			}
			return texture;
		}

		public Material getOpaqueMaterial()
		{
			if(m_opaque_sample == null){return null;}

			return m_opaque_sample.GetComponent<Renderer>().sharedMaterial;
		}

		public Material getTransparentMaterial()
		{
			if(m_transparent_sample == null){return null;}

			return m_transparent_sample.GetComponent<Renderer>().sharedMaterial;
		}

		public void Dispose()
		{
			if(m_opaque_sample != null){
				// These materials were made with new Material, so they are destroyed explicitly;
				// destroying the GameObject alone would not free them.
				GameObject.DestroyImmediate(m_opaque_sample.GetComponent<Renderer>().sharedMaterial);
				GameObject.DestroyImmediate(m_opaque_sample);
				m_opaque_sample = null;
			}

			if(m_transparent_sample != null){
				GameObject.DestroyImmediate(m_transparent_sample.GetComponent<Renderer>().sharedMaterial);
				GameObject.DestroyImmediate(m_transparent_sample);
				m_transparent_sample = null;
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////
	///
	/// 実体化
	///
	////////////////////////////////////////////////////////////////////////////
	static public GameObject spawn(
		MJM.PaiNum painum,
		ObjDisp.Posture in_posture = ObjDisp.Posture.OPEN_FACE,
		DispConfig.LayoutID in_layout_id = DispConfig.LayoutID.DEFAULT_SPACE)
	{
		// MAX is a count, not a slot, so it falls back to OPEN_FACE before indexing the arrays.
		if(in_posture == ObjDisp.Posture.MAX){in_posture = ObjDisp.Posture.OPEN_FACE;}
		GameObject src_obj = m_paimoji_model_info[(int)(in_posture)].findByPaiNum(painum);
		if(src_obj == null){
			return null;
		}
		GameObject dst_obj = GameObject.Instantiate(src_obj);
		if(dst_obj){

			dst_obj.layer = (int)getPaiLayer(in_layout_id);
			// Reading material gives the clone its own copy. That copy is destroyed at once and
			// replaced, so every tile of a posture shares one material.
			GameObject.DestroyImmediate(dst_obj.GetComponent<Renderer>().material);
			dst_obj.GetComponent<Renderer>().material = m_custom_material[(int)(in_posture)].getOpaqueMaterial();

			ObjDispUtil.disableShadowCastFlags(dst_obj);
		}

		return dst_obj;
	}

	static public DispPai spawnDispPai(
		MJM.PaiNum in_painum,
		ObjDisp.Posture in_posture = ObjDisp.Posture.OPEN_FACE,
		DispConfig.LayoutID in_layout_id = DispConfig.LayoutID.DEFAULT_SPACE)
	{
		GameObject obj = spawn(in_painum, in_posture, in_layout_id);
		if(obj == null)
		{
			return null;
		}

		// A failed spawn returns null instead of a wrapper.
		DispPai newobj = new DispPai(obj, in_painum, ObjDisp.PaiUsage.USAGE_NONE);

		return newobj;
	}

	static private DispConfig.ExtraLayer getPaiLayer(
		DispConfig.LayoutID in_layout_id)
	{
		// Cut-in tiles get their own layer; every other layout uses LAYER_PAI.
		if(in_layout_id == DispConfig.LayoutID.CUTIN_SPACE){
			return DispConfig.ExtraLayer.LAYER_CUTIN_PAI;
		}
		return DispConfig.ExtraLayer.LAYER_PAI;
	}

	////////////////////////////////////////////////////////////////////////////
	///
	/// 特殊処理
	///
	////////////////////////////////////////////////////////////////////////////
	static public GameObject spawnCROSSFADE(
		MJM.PaiNum painum,
		ObjDisp.Posture in_posture = ObjDisp.Posture.OPEN_FACE,
		DispConfig.LayoutID in_layout_id = DispConfig.LayoutID.DEFAULT_SPACE)
	{
		// Unlike spawn, this does not remap MAX, and it leaves shadow flags as the model has them.
		GameObject src_obj = m_paimoji_model_info[(int)(in_posture)].findByPaiNum(painum);
		if(src_obj == null){
			return null;
		}
		GameObject dst_obj = GameObject.Instantiate(src_obj);
		if(dst_obj){
			if(in_layout_id == DispConfig.LayoutID.DEFAULT_SPACE){
				// Uses fixed layer numbers instead of getPaiLayer: 12 for the default space and 15
				// for any other layout.
				dst_obj.layer = 12;
			}else{
				dst_obj.layer = 15;
			}
			GameObject.DestroyImmediate(dst_obj.GetComponent<Renderer>().material);
			dst_obj.GetComponent<Renderer>().material = m_custom_material[(int)(in_posture)].getTransparentMaterial();
		}

		return dst_obj;
	}

	/** 見本としてモデルオリジナルをスポーンする. */
	static private GameObject spawnOriginal(ObjDisp.Posture in_posture = ObjDisp.Posture.OPEN_FACE)
	{
		// Any one tile serves as the sample, since CustomMaterial reads only its texture.
		GameObject src_obj = m_paimoji_model_info[(int)(in_posture)].findByPaiNum(MJM.PaiNum.PN_CHUN);
		if(src_obj == null){
			return null;
		}
		GameObject dst_obj = GameObject.Instantiate(src_obj);

		return dst_obj;
	}
}
