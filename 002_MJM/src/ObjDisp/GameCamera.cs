/*
 * Builds and drives a stack of layered cameras. The constructor creates a root object and one
 * child Camera per CameraLayerID, each with a fixed depth, culling mask and clear mode, and leaves
 * the shadow and plane cameras inactive until a mode needs them. Two optional modes reroute that
 * stack. setupForRenderShadow draws shadow objects into a texture shown on a screen plane, and
 * setupForPolygonShadow undoes it. setupCameraForGodHand sends the hand camera into a
 * double-buffered texture shown on two planes, updateCameraForGodHand must run each frame to swap
 * the buffers, and finishCameraForGodHand restores the stack; this mode also switches seat 0 in
 * HandControl on and off. setupForDestroy, which OnDestroy also runs, tears everything down.
 */
using UnityEngine;

namespace	ObjDisp {
/*
*	ゲームのカメラを管理するクラス（総合描画用）
*/
public class GameCamera
{
	/*
	*	public variable
	*/
	// 子カメラのレイヤー
	public enum		CameraLayerID
	{
		BG = 0,
		MAIN,
		HAND_PAI,
		HAND,// エフェクトも含む
		SHADOW,
		SHADOW_PLANE,
		GODHAND_PLANE,
		CAPTURE_PLANE,
		MAX
	}
	// カメラのタイプ
	public enum		CameraType
	{
		DEFAULT = 0,
		CUTIN,
		DEFAULT_BACKUP,
	}


	/*
	*	private variable
	*/
	CameraType				m_type;
	GameObject				m_root_gobj;
	GameObject[]			m_child_gobj;
	// シャドウ関係
	RenderTexture			m_shadow_texture;
	Material				m_shadow_material;
	GameObject				m_shadow_screen;
	// 神の手関係
	MJM.RenderTextureDoubleBuffer	m_godhand_render_buffer;
	Material				m_godhand_material;
	GameObject				m_godhand_screen;
	Material				m_godhand_material2;
	GameObject				m_godhand_screen2;

	/*
	*	constructor
	*/
	private GameCamera() {}
	public GameCamera(string in_name, CameraType in_type, GameObject in_parent, GameObject in_original)
	{
		m_type = in_type;

		// root game objectの作成
		GameObject	root_gobj = new GameObject(in_name);
		// With an original object, the root starts at its world position, rotation and scale, and
		// each child camera later copies its lens settings as well.
		if (in_original != null) {
			root_gobj.transform.position = in_original.transform.position;
			root_gobj.transform.rotation = in_original.transform.rotation;
			root_gobj.transform.localScale = in_original.transform.localScale;
		}

		// オプションでparent game objectがある場合は親子付け
		if (in_parent == null) {
			root_gobj.transform.parent = null;
		} else {
			ObjDispUtil.attachToParent_LocalFreeze(root_gobj, in_parent);
		}

		// 子ゲームオブジェクトの作成
		m_child_gobj = new GameObject[(int)CameraLayerID.MAX];
		for (int i = 0; i < (int)CameraLayerID.MAX; ++i) {
			// CUTINカメラならいらないものは省く
			if ((m_type != CameraType.DEFAULT) && (i == (int)CameraLayerID.GODHAND_PLANE)) {
				m_child_gobj[i]	=	null;
				continue;
			}
		
			// カメラを作る
			m_child_gobj[i] = createChildCamera((CameraLayerID)i, m_type, root_gobj, in_original);
			if (m_child_gobj[i] == null) {
				Debug.LogError("create camera failed.");
				Debug.Break();
				continue;
			}
			// 作ったカメラをディスエーブル
			switch ((CameraLayerID)i) {
			// The shadow, shadow-plane, god-hand-plane and capture-plane cameras start inactive.
			// The shadow and god-hand setups switch on their own cameras when needed.
			case CameraLayerID.SHADOW:
			case CameraLayerID.SHADOW_PLANE:
		    case CameraLayerID.GODHAND_PLANE:
		    case CameraLayerID.CAPTURE_PLANE:
				m_child_gobj[i].SetActive(false);
				break;
			default:
				break;
			}
		}

		// 最後に作成したゲームオブジェクトを保存しておく
		m_root_gobj = root_gobj;

		// backup cameraならば子カメラを戻しておく
		if (m_type == CameraType.DEFAULT_BACKUP) {
			// This runs after the loop so it sees every child. All culling masks become 0 and only
			// MAIN stays active, so a backup stack culls in no layers.
			setupForBackupCamera_Inner();
		}
		// Every stack gets an AudioListener on its MAIN child, but it stays enabled only for
		// DEFAULT. A cut-in or backup stack created next to a default one therefore adds no second
		// active listener.
		AudioListener audio_listener	=	m_child_gobj[(int)CameraLayerID.MAIN].AddComponent<AudioListener>();
		// CUTINカメラならいらないものは省く
		if (m_type != CameraType.DEFAULT) {
			audio_listener.enabled	=	false;
		}

		return;
	}

	/*
	*	public method
	*/
	// ルートオブジェクトの取得
	public GameObject getRootGameObject()
	{
		return m_root_gobj;
	}
	// カメラコンポーネントの取得
	public Camera[] getCameraComponents()
	{
		GameObject	root_gobj = getRootGameObject();
		if (root_gobj == null) {
			return null;
		}
		// GetComponentsInChildren is called without includeInactive, so cameras on inactive
		// children, such as the shadow and plane cameras before their modes start, are left out.
		return root_gobj.GetComponentsInChildren<Camera>();
	}
	public Camera getChildCamera(CameraLayerID in_camera_id)
	{
		if (m_child_gobj == null) {
			return null;
		}
		// The child array is indexed directly, so the requested child must exist. GODHAND_PLANE on
		// a non-DEFAULT stack, or any layer after setupForDestroy, is null here.
		return m_child_gobj[(int)in_camera_id].GetComponent<Camera>();
	}
	// シャドウ書き出し用に初期化する
	public void		setupForRenderShadow()
	{
		setupForRenderShadow_Inner();
	}
	// シャドウを解除する
	public void		setupForPolygonShadow()
	{
		setupForPolygonShadow_Inner();
	}
	// シャドウテクスチャの取得
	public RenderTexture	getShadowTexture()
	{
		// When the shadow mode is off this logs and pauses, but it still returns the null field,
		// so callers must handle null.
		if (m_shadow_texture == null) {
			Debug.LogError("render shadow is not active.");
			Debug.Break();
		}
		return m_shadow_texture;
	}
	// シャドウマテリアルの取得
	public Material		getShadowMaterial()
	{
		if (m_shadow_material == null) {
			Debug.LogError("render shadow is not active.");
			Debug.Break();
		}
		return m_shadow_material;
	}


	// 神の手用に初期化する	
	public bool		setupCameraForGodHand(TSUMO_LEVEL in_tsumo_level)
	{
		return setupForScreenGodHand_Inner(in_tsumo_level);
	}
	// 神の手用の計算を行う
	public void		updateCameraForGodHand()
	{
		updateScreenGodHand_Inner();
	}
	// 神の手用の計算を終了する
	public void		finishCameraForGodHand()
	{
		finishScreenGodHand_Inner();
	}
	// 神の手が有効か調べる
	public bool		isGodHandSequence()
	{
		return isScreenGodHandSequence();
	}
	

	// 解放
	public void		OnDestroy()
	{
		// setupForDestroy runs before the remaining resources are released, so the child cameras
		// and the root are gone by the time this returns.
		setupForDestroy();
		// テクスチャの解放
		if (m_shadow_texture != null) {
			m_shadow_texture.Release();
			GameObject.Destroy(m_shadow_texture);
			m_shadow_texture = null;
		}
		m_shadow_material = null;
		// 神の手
		if (m_godhand_render_buffer != null) {
			m_godhand_render_buffer.Dispose();
			m_godhand_render_buffer = null;
		}
		m_godhand_material = null;
		m_godhand_material2 = null;

		return;
	}


	/*
	*	private method
	*/
	// 子カメラの作成
	private GameObject	createChildCamera(CameraLayerID in_layer_id, CameraType in_type, GameObject in_parent, GameObject in_original)
	{
		// レイヤーの情報
		string[]	LAYER_NAME = {
			"BgCamera",
			"MainCamera",
			"HandPaiCamera",
			"HandCamera",
			"ShadowCamera",
			"ShadowPlaneCamera",
			"GodhandPlaneCamera",
			"CapturePlaneCamera"
		};
		// Cameras render in ascending depth: SHADOW (-90), BG (-89), CAPTURE_PLANE (-88),
		// SHADOW_PLANE (-87), MAIN (-86), HAND_PAI (-81), HAND (-80), GODHAND_PLANE (-79). Both
		// tables are indexed by CameraLayerID and must keep its order.
		int[]		CAMERA_DEPTH = {
			-89,
			-86,
			-81,
			-80,
			-90,
			-87,
			-79,
			-88
		};

		//  game objectの作成
		GameObject	gobj = new GameObject(LAYER_NAME[(int)in_layer_id]);
		// parentとの関係付け
		gobj.transform.parent = in_parent.transform;
		// A zeroed local transform makes every child share the root's pose exactly.
		gobj.transform.localPosition = Vector3.zero;
		gobj.transform.localRotation = Quaternion.identity;
		gobj.transform.localScale = Vector3.one;
		// カメラコンポーネントを作る
		Camera	camera = gobj.AddComponent<Camera>();
		if (camera == null) {
			Debug.LogError("create camera failed.");
			Debug.Break();
			return	null;
		}

		// デフォルトの設定値を入れる
		camera.farClipPlane		= 1000.0f;
		camera.nearClipPlane	= 0.3f;
		camera.fieldOfView		= 40.0f;
		camera.allowHDR			= false;
		camera.allowMSAA		= false;
		// An original object overrides the defaults above with the first Camera found under it.
		// Aspect is only assigned on this path.
		if (in_original) {
			Camera original_camera	=	in_original.GetComponentInChildren<Camera>();
			camera.farClipPlane		= original_camera.farClipPlane;
			camera.nearClipPlane	= original_camera.nearClipPlane;
			camera.fieldOfView		= original_camera.fieldOfView;
			camera.aspect			= original_camera.aspect;
			camera.allowHDR			= original_camera.allowHDR;
			camera.allowMSAA		= original_camera.allowMSAA;
		}
		camera.depth			= CAMERA_DEPTH[(int)in_layer_id];
		// For BG, MAIN, HAND_PAI and HAND, a CUTIN stack takes a different mask than the default
		// one. BG, SHADOW and GODHAND_PLANE clear to a solid color, while the other layers clear
		// Nothing and draw over what lower depths left.
		switch (in_layer_id) {
		case	CameraLayerID.BG:
			camera.backgroundColor	= Color.black;
			camera.clearFlags = CameraClearFlags.SolidColor;
			if (in_type == CameraType.CUTIN) {
		        camera.cullingMask	= 8192;
			} else {
		        camera.cullingMask	= 1024;
			}
			// SHADOW_BIT is added to BG for both stack types, so shadow objects draw directly
			// until the render-shadow mode removes the bit.
			camera.cullingMask |= MJMDefine.GenjiConstant.SHADOW_BIT;
			break;
		case	CameraLayerID.MAIN:
			camera.clearFlags = CameraClearFlags.Nothing;
	        // MAIN starts from mask 1. A default stack keeps that value and adds two more bits,
	        // while CUTIN replaces it outright.
	        camera.cullingMask = 1;
			if (in_type == CameraType.CUTIN) {
		        camera.cullingMask	= 32768;
			} else {
		        camera.cullingMask |= 4096;
			    camera.cullingMask |= 8388608;
			}
			break;
		case	CameraLayerID.HAND_PAI:
			camera.clearFlags = CameraClearFlags.Nothing;
			if (in_type == CameraType.CUTIN) {
		        camera.cullingMask	= 524288;
			} else {
		        camera.cullingMask	= 262144;
			}
			break;
		case	CameraLayerID.HAND:
			camera.backgroundColor	= new Color(0.0f, 0.0f, 0.0f, 0.0f);
			camera.clearFlags = CameraClearFlags.Nothing;
			if (in_type == CameraType.CUTIN) {
		        camera.cullingMask	= 16384;
			} else {
		        camera.cullingMask	= MJMDefine.GenjiConstant.HAND_LAYER_BIT;
		        camera.cullingMask	|= MJMDefine.GenjiConstant.HAND_EFFECT_LAYER_BIT;
		        camera.cullingMask	|= 16777216;
			}
			break;
		case	CameraLayerID.SHADOW:
			camera.backgroundColor	= new Color(0.0f, 0.0f, 0.0f, 0.0f);
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.cullingMask	= MJMDefine.GenjiConstant.SHADOW_BIT;
			break;
		case	CameraLayerID.SHADOW_PLANE:
			camera.clearFlags = CameraClearFlags.Nothing;
			camera.cullingMask	= MJMDefine.GenjiConstant.CUSTOM_LAYER_BIT;
			break;
		case	CameraLayerID.GODHAND_PLANE:
			camera.backgroundColor	= new Color(0.0f, 0.0f, 0.0f, 0.0f);
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.cullingMask	= 2097152;
			break;
		case	CameraLayerID.CAPTURE_PLANE:
			camera.backgroundColor	= new Color(0.0f, 0.0f, 0.0f, 0.0f);
			camera.clearFlags = CameraClearFlags.Nothing;
			camera.cullingMask	= 4194304;
			break;
		}

		return	gobj;
	}
	// backup用カメラの有効化
	private	bool	setupForBackupCamera_Inner()
	{
		for (int i = 0; i < (int)CameraLayerID.MAX; ++i) {
			if (m_child_gobj[i] == null) {
				continue;
			}
			// カメラを取る
			Camera	camera = m_child_gobj[i].GetComponent<Camera>();
			if (camera == null) {
				continue;
			}
			camera.cullingMask = 0;
			switch ((CameraLayerID)i) {
			case	CameraLayerID.MAIN:
				// カメラを付ける
				m_child_gobj[i].SetActive(true);
				break;
			default:
				// カメラを消す
				m_child_gobj[i].SetActive(false);
				break;
			}
		}

		return	true;
	}


	// シャドウ書き出し用に初期化する
	private bool			setupForRenderShadow_Inner()
	{
		// 多重系は不可
		if ((m_shadow_texture != null) || (m_shadow_material != null)) {
			// A second activation is refused while either shadow resource exists. These two fields
			// also serve as the "shadow mode on" flag that setupForPolygonShadow_Inner and the
			// god-hand code test.
			Debug.LogError("render shadow is already activated.");
			Debug.Break();
			return false;
		}

		// テクスチャを作る
		m_shadow_texture = ObjDispUtil.createRenderTexture("ShadowTexture", ObjDispUtil.RenderTextureSize.PIXEL512x512);
		if (m_shadow_texture == null) {
			Debug.LogError("render shadow activate failed.");
			Debug.Break();
			return false;
		}
		
		// マテリアルを作る
		if (DispConfig.getShadowLevel() == DispConfig.ShadowLevel.TEXTURED) {
			// The TEXTURED shadow level selects the ShadowPlane_Cheap shader; any other level uses
			// the full ShadowPlane shader.
			m_shadow_material = ObjDispUtil.createTextureMaterial(m_shadow_texture, "Custom/ShadowPlane_Cheap");
		} else {
			m_shadow_material = ObjDispUtil.createTextureMaterial(m_shadow_texture, "Custom/ShadowPlane");
		}
		if (m_shadow_material == null) {
			Debug.LogError("shadow material activate failed.");
			Debug.Break();
			m_shadow_texture = null;
			return false;
		}

		
		// 平面を書くための専用のカメラを登録する
		Rect	pixel_rect = new Rect(0, 0, MJM.ScreenUtil.TARGET_WIDTH - 1, MJM.ScreenUtil.TARGET_HEIGHT - 1);
		Rect	uv_rect = new Rect(0, 0, 1, 1);
		m_shadow_screen = ObjDispUtil.createScreenPlane(m_child_gobj[(int)CameraLayerID.SHADOW], m_shadow_material, pixel_rect, uv_rect, "ShadowPlane");
		// The plane is parented to the root so it follows the stack's pose. It is put on
		// CUSTOM_LAYER_NO, while the SHADOW_PLANE camera culls CUSTOM_LAYER_BIT.
		if (m_shadow_screen != null) {
			m_shadow_screen.transform.parent = m_root_gobj.transform;
			m_shadow_screen.SetActive(true);
			m_shadow_screen.layer = MJM.GameLayerID.CUSTOM_LAYER_NO;
		}

		
		// シャドウ平面に書く絵を書くための、専用のカメラを有効化する
		GameObject	shadow_camera = m_child_gobj[(int)CameraLayerID.SHADOW];
		if (shadow_camera) {
			shadow_camera.SetActive(true);
			Camera	component = shadow_camera.GetComponent<Camera>();
			if (component) {
				component.targetTexture = m_shadow_texture;
			}
		}
		GameObject	shadow_plane_camera = m_child_gobj[(int)CameraLayerID.SHADOW_PLANE];
		if (shadow_plane_camera) {
			shadow_plane_camera.SetActive(true);
		}

		// シャドウ平面を受け取らないように設定する
		GameObject	bg_camera = m_child_gobj[(int)CameraLayerID.BG];
		// BG drops SHADOW_BIT so shadow objects appear only through the plane and not also as
		// direct geometry. setupForPolygonShadow_Inner adds the bit back.
		Camera	bg_component = bg_camera.GetComponent<Camera>();
		if (bg_component) {
		    bg_component.cullingMask &= ~MJMDefine.GenjiConstant.SHADOW_BIT;
		}

		return true;
	}
	// シャドウ平面を無効にする
	private bool	setupForPolygonShadow_Inner()
	{
		// 既に存在しなければ処理を行わない
		if ((m_shadow_texture == null) || (m_shadow_material == null)) {
			// When the shadow mode is off this returns false, which lets setupForDestroy call it
			// without checking first.
			return false;
		}

		// 必要な情報を受け取って、画面に書く
		GameObject	bg_camera = m_child_gobj[(int)CameraLayerID.BG];
		// The steps undo the setup: BG regains SHADOW_BIT, both shadow cameras go inactive, and
		// the SHADOW camera drops its target before the texture is destroyed.
		Camera	bg_component = bg_camera.GetComponent<Camera>();
		if (bg_component) {
		    bg_component.cullingMask |= MJMDefine.GenjiConstant.SHADOW_BIT;
		}
		
		// シャドウ平面に書く絵を書くための、専用のカメラを無効化する
		GameObject	shadow_plane_camera = m_child_gobj[(int)CameraLayerID.SHADOW_PLANE];
		if (shadow_plane_camera) {
			shadow_plane_camera.SetActive(false);
		}
		GameObject	shadow_camera = m_child_gobj[(int)CameraLayerID.SHADOW];
		if (shadow_camera) {
			Camera	component = shadow_camera.GetComponent<Camera>();
			if (component) {
				component.targetTexture = null;
			}
			shadow_camera.SetActive(false);
		}

		// テクスチャなどの解放
		GameObject.Destroy(m_shadow_screen);
		m_shadow_screen = null;
		// mainTexture is cleared before the material and the texture are destroyed, so the
		// material no longer references the texture.
		m_shadow_material.mainTexture = null;
		GameObject.Destroy(m_shadow_material);
		m_shadow_material = null;
		GameObject.Destroy(m_shadow_texture);
		m_shadow_texture = null;
		
		return true;
	}
	// テクスチャの書き出し先の設定
	public void		setRenderTargetTexture(RenderTexture in_target)
	{
		// rootが生成されていなければ処理を行わない
		if (m_root_gobj == null) {
			return;
		}
		// 全てのカメラに対してセットする
		int				i;
		// SHADOW is skipped because its target has to stay the shadow texture while the shadow
		// mode is on.
		for (i = 0; i < (int)CameraLayerID.MAX; ++i) {
			// シャドウのために用意したカメラはいじらない
			if (i == (int)CameraLayerID.SHADOW) {
				continue;
			}
			// ゲームオブジェクトが生成されていなければ処理を行わない
			if (m_child_gobj[i] == null) {
				continue;
			}
			// カメラコンポーネントを取る
			Camera	camera = m_child_gobj[i].GetComponent<Camera>();
			
			// テクスチャをセットする
			camera.targetTexture = in_target;
		}
		return;
	}
	// テクスチャの書き出し先の取得
	public RenderTexture getRenderTargetTexture()
	{
		// rootが生成されていなければ処理を行わない
		if (m_root_gobj == null) {
			return null;
		}
		// 全てのカメラの一つを見て値を返す
		int	i;
		// This reports the target of the first existing non-SHADOW child, which is BG's. During
		// the god-hand mode the HAND camera holds a different target, and that is not reflected
		// here.
		for (i = 0; i < (int)CameraLayerID.MAX; ++i) {
			// シャドウのために用意したカメラはいじらない
			if (i == (int)CameraLayerID.SHADOW) {
				continue;
			}
			// ゲームオブジェクトが生成されていなければ処理を行わない
			if (m_child_gobj[i] == null) {
				continue;
			}
			// カメラコンポーネントを取る
			Camera	camera = m_child_gobj[i].GetComponent<Camera>();
			
			return camera.targetTexture;
		}
		return null;
	}
	// 描画領域の全権設定
	public void	setDrawRect(Rect in_rect)
	{
		// rootが生成されていなければ処理を行わない
		if (m_root_gobj == null) {
			return;
		}
		// 全てのカメラに対してセットする
		int				i;
		// Aspect becomes width over height for every child, including SHADOW; for example, a rect
		// 0.5 wide and 0.25 high gives 2. The viewport rect itself is left unchanged on SHADOW.
		for (i = 0; i < (int)CameraLayerID.MAX; ++i) {
			// ゲームオブジェクトが生成されていなければ処理を行わない
			if (m_child_gobj[i] == null) {
				continue;
			}

			// カメラコンポーネントを取る
			Camera	camera = m_child_gobj[i].GetComponent<Camera>();
			
			// aspectの再設定
			camera.aspect = in_rect.width / in_rect.height;
			
			// シャドウのために用意したカメラはいじらない
			if (i == (int)CameraLayerID.SHADOW) {
				continue;
			}

			// 描画領域をセット
			camera.rect = in_rect;
		}
		return;
	}

	// 解放している箇所でコールすべきである
	public void		setupForDestroy()
	{
		// シャドウ平面を解除する
		setupForPolygonShadow_Inner();

		// 全てのカメラから指定を外す
		int				i;
		// The shadow teardown just above reads these children, so it has to run before this loop
		// destroys them.
		for (i = 0; i < (int)CameraLayerID.MAX; ++i) {
			// ゲームオブジェクトが生成されていなければ処理を行わない
			if (m_child_gobj[i] == null) {
				continue;
			}
			// カメラコンポーネントを取る
			Camera	camera = m_child_gobj[i].GetComponent<Camera>();
			
			// テクスチャを外す
			camera.targetTexture = null;
			
			// ゲームオブジェクトの解放
			GameObject.Destroy(m_child_gobj[i]);
			m_child_gobj[i] = null;
		}

		// 最後にrootのゲームオブジェクトの解放
		GameObject.Destroy(m_root_gobj);
		// With the root gone, setRenderTargetTexture, getRenderTargetTexture and setDrawRect all
		// return early.
		m_root_gobj = null;

		return;
	}



	// 神の手を使用可能にする
	private bool	setupForScreenGodHand_Inner(TSUMO_LEVEL in_tsumo_level)
	{
		// A second god-hand setup is refused while the buffer or a material from an earlier one is
		// still held.
		if ((m_godhand_render_buffer != null) || (m_godhand_material != null)) {
			Debug.LogError("render godhand is already activated.");
			Debug.Break();
			return	false;
		}
		// HandControlにて神の手を使えるように設定する
		if (HandControl.setupForScreenGodHand(0, in_tsumo_level) == false) {
			// HandControl's seat 0 slot must accept the god hand first; a false result leaves the
			// cameras untouched.
			return	false;
		}
		
		// テクスチャのダブルバッファリングを作る
		RenderTexture	tex1 = ObjDispUtil.createRenderTexture("GodHandTexture1", ObjDispUtil.RenderTextureSize.PIXEL256x256);
		RenderTexture	tex2 = ObjDispUtil.createRenderTexture("GodHandTexture2", ObjDispUtil.RenderTextureSize.PIXEL256x256);
		m_godhand_render_buffer = new MJM.RenderTextureDoubleBuffer(tex1, tex2);

		// マテリアルを作成し、専用のテクスチャに対し、画面サイズの平面に対しレンダリングを行う
		// ポリゴン化したシャドウなどと同じイメージだが、普通はテクスチャに対しレンダリングし、その後GUIにそのテクスチャを貼る、という流れになる
		// しかし、copyTexture系のコマンドが使用できず、直接テクスチャに対し書き込むことが出来ないため、平面を用意する必要がある
		if (createGodHandPlane(in_tsumo_level, m_godhand_render_buffer.Front) == false) {
			return	false;
		}
		
		// カメラのセットアップ
		Camera	hand_camera = m_child_gobj[(int)CameraLayerID.HAND].GetComponent<Camera>();
		Camera	owner_camera = m_child_gobj[(int)CameraLayerID.MAIN].GetComponent<Camera>();
		// 通常時の神の手演出と、予告演出時はちょっと勝手が異なる
		if ((in_tsumo_level == TSUMO_LEVEL.GODHAND) || (in_tsumo_level == TSUMO_LEVEL.SMALL_GODHAND)) {
			// カメラ自体はDepthを指定しておくだけで良い
			hand_camera.clearFlags = CameraClearFlags.Depth;
		} else {
			// 予告時の場合カメラ自体に手牌と背景などを処理しないように設定を変更する
		    owner_camera.cullingMask |= MJMDefine.GenjiConstant.HAND_EFFECT_LAYER_BIT;
		    owner_camera.cullingMask |= MJMDefine.GenjiConstant.HAND_LAYER_BIT;
			hand_camera.clearFlags = CameraClearFlags.Color;
			hand_camera.backgroundColor = Color.clear;
		}
		// The hand camera now renders into Back and drops HAND_LAYER_BIT.
		// finishScreenGodHand_Inner restores both.
		hand_camera.targetTexture = m_godhand_render_buffer.Back;
		hand_camera.cullingMask &= ~MJMDefine.GenjiConstant.HAND_LAYER_BIT;

		// 平面を写すカメラを有効化
		GameObject	camera_gobj = m_child_gobj[(int)CameraLayerID.GODHAND_PLANE];
		// The GODHAND_PLANE child exists only on a DEFAULT stack, hence the null check.
		if (camera_gobj) {
			camera_gobj.SetActive(true);
		}
		
		// 神の手の場合背景を真っ黒にする
		if ((in_tsumo_level == TSUMO_LEVEL.GODHAND) || (in_tsumo_level == TSUMO_LEVEL.SMALL_GODHAND)) {
			// メインカメラを非アクティブに
			owner_camera.enabled = false;
			// BGカメラを非アクティブに
			m_child_gobj[(int)CameraLayerID.BG].SetActive(false);
			// シャドウ系をオフに
			if ((m_shadow_texture != null) || (m_shadow_material != null)) {
				m_child_gobj[(int)CameraLayerID.SHADOW].SetActive(false);
				m_child_gobj[(int)CameraLayerID.SHADOW_PLANE].SetActive(false);
				m_shadow_screen.SetActive(false);
			}
			// キャプチャプレーンもオフ
			Camera	capture_camera = m_child_gobj[(int)CameraLayerID.CAPTURE_PLANE].GetComponent<Camera>();
			// This completes the full god-hand blackout: MAIN, BG, the shadow path if it is
			// active, and now the capture-plane camera are all off until finishScreenGodHand_Inner
			// turns them back on.
			capture_camera.enabled = false;
		} else {
			// エフェクト用の平面のカメラを有効化
			if (camera_gobj) {
				// Outside the full god hand, the plane camera draws over the scene with Nothing
				// instead of its usual SolidColor clear.
				Camera	camera = camera_gobj.GetComponent<Camera>();
				if (camera) {
					camera.clearFlags = CameraClearFlags.Nothing;
				}
			}
		}
		
		return	true;
	}
	// 演出開始
	private void	updateScreenGodHand_Inner()
	{
		// Nothing happens until the god-hand setup has created the buffer, so this can be called
		// every frame whatever the mode.
		if (m_godhand_render_buffer != null) {
			// バッファのスワップ
			m_godhand_render_buffer.FlipBuffer();
			// マテリアルにテクスチャをセットする
			m_godhand_material.mainTexture = m_godhand_render_buffer.Front;
			m_godhand_material2.mainTexture = m_godhand_render_buffer.Front;
			// カメラにテクスチャをセットする
			Camera	hand_camera = m_child_gobj[(int)CameraLayerID.HAND].GetComponent<Camera>();
			hand_camera.targetTexture = m_godhand_render_buffer.Back;
		}
        return;
    }
	// 演出終了
	private bool	finishScreenGodHand_Inner()
	{
		// With no god-hand setup active this returns false, leaving HandControl and the cameras
		// alone.
		if ((m_godhand_render_buffer == null) || (m_godhand_material == null)) {
			return	false;
		}

		// HandControlにて使用していた導線を切る
		HandControl.finishScreenGodHand(0);
		
		// カメラのセットアップをもとに戻す
		Camera	hand_camera = m_child_gobj[(int)CameraLayerID.HAND].GetComponent<Camera>();
		// Every camera setting the setup changed is restored, whichever tsumo level was used. On
		// the GODHAND path, clearing bits on MAIN that were never added has no effect.
		Camera	owner_camera = m_child_gobj[(int)CameraLayerID.MAIN].GetComponent<Camera>();
		owner_camera.enabled = true;
		m_child_gobj[(int)CameraLayerID.BG].SetActive(true);
		// The shadow cameras and plane come back only when the shadow mode is on.
		if ((m_shadow_texture != null) || (m_shadow_material != null)) {
			m_child_gobj[(int)CameraLayerID.SHADOW].SetActive(true);
			m_child_gobj[(int)CameraLayerID.SHADOW_PLANE].SetActive(true);
			m_shadow_screen.SetActive(true);
		}
		Camera	capture_camera = m_child_gobj[(int)CameraLayerID.CAPTURE_PLANE].GetComponent<Camera>();
		capture_camera.enabled = true;
		owner_camera.cullingMask &= ~MJMDefine.GenjiConstant.HAND_EFFECT_LAYER_BIT;
		owner_camera.cullingMask &= ~MJMDefine.GenjiConstant.HAND_LAYER_BIT;
		hand_camera.clearFlags = CameraClearFlags.Nothing;
		hand_camera.targetTexture = null;
		hand_camera.cullingMask |= MJMDefine.GenjiConstant.HAND_LAYER_BIT;
		
		// 専用のレイヤーを考慮して、カメラを消す
		GameObject	camera_gobj = m_child_gobj[(int)CameraLayerID.GODHAND_PLANE];
		if (camera_gobj) {
			Camera	camera = camera_gobj.GetComponent<Camera>();
			if (camera) {
				// SolidColor is the clear mode createChildCamera gave this camera, so the next
				// setup starts from the same state.
				camera.clearFlags = CameraClearFlags.SolidColor;
			}
			camera_gobj.SetActive(false);
		}

		// 専用のための平面も破棄する
		releaseEffectPlane();
		
		return	true;
	}


	// 神の手演出中かを調べる
	private bool	isScreenGodHandSequence()
	{
		if (m_godhand_render_buffer == null) {
			return	false;
		}
		if ((m_godhand_material == null) && (m_godhand_material2 == null)) {
			return	false;
		}
		
		return	true;
	}
	// 神の手用のマテリアル、テクスチャ、平面の作成
	private bool	createGodHandPlane(TSUMO_LEVEL in_tsumo_level, RenderTexture in_texture)
	{
		// マテリアルの作成
		string	shader_name;
		Color	vertex_color;
		Color	vertex_color2;
		// YOKOKU uses the additive shader with alpha 0.5 on the first plane and 0.95 on the
		// second. GODHAND, SMALL_GODHAND and any other level use the plain shader with alpha 1 and
		// 0.75.
		switch (in_tsumo_level) {
		case	TSUMO_LEVEL.YOKOKU:
			shader_name = "MJM/GodHandPlaneAdd";
			vertex_color = new Color(1, 1, 1, 0.5f);
			vertex_color2 = new Color(1, 1, 1, 0.95f);
			break;
		case	TSUMO_LEVEL.SMALL_GODHAND:
		case	TSUMO_LEVEL.GODHAND:
		default:
			shader_name = "MJM/GodHandPlane";
			vertex_color = new Color(1, 1, 1, 1);
			vertex_color2 = new Color(1, 1, 1, 0.75f);
			break;
		}
		// Both materials start on the texture passed in, which is the buffer's Front at setup
		// time; updateScreenGodHand_Inner reassigns it every frame.
		m_godhand_material = ObjDispUtil.createTextureMaterial(in_texture, shader_name);
		if (m_godhand_material == null) {
			Debug.LogError("godhand material activate failed.");
			Debug.Break();
			return false;
		}
		// 平面を作る
		Rect	pixel_rect = new Rect(0, 0, MJM.ScreenUtil.TARGET_WIDTH - 1, MJM.ScreenUtil.TARGET_HEIGHT - 1);				// ターゲットサイズ固定
		Rect	uv_rect = new Rect(0, 0, 1, 1);
		
		// The first plane is built against the HAND camera and the second against GODHAND_PLANE.
		// Both are reparented to the root so they move with the stack.
		m_godhand_screen = ObjDispUtil.createScreenPlane(m_child_gobj[(int)CameraLayerID.HAND], m_godhand_material, pixel_rect, uv_rect, "godhandPlane");
		if (m_godhand_screen != null) {
			m_godhand_screen.transform.parent = m_root_gobj.transform;
			m_godhand_screen.SetActive(true);
			m_godhand_screen.layer = 21;
		}
		// 背景は四角なので、色の設定方法を調整する
        ObjDispUtil.overwriteMeshVertexColor(m_godhand_screen, vertex_color);
		
		// エフェクト用に描画する箇所が異なる平面を作る。
		Rect	uv_rect2 = new Rect(0, 0, 1, 1);

		// マテリアルの作成
		m_godhand_material2 = ObjDispUtil.createTextureMaterial(in_texture, "MJM/GodHandPlane");
		if (m_godhand_material2 == null) {
			Debug.LogError("godhand material activate failed.");
			Debug.Break();
			return false;
		}
		// エフェクト用カメラに写す
		// 平面を作る
		m_godhand_screen2 = ObjDispUtil.createScreenPlane(m_child_gobj[(int)CameraLayerID.GODHAND_PLANE], m_godhand_material2, pixel_rect, uv_rect2, "godhandPlane2");
		if (m_godhand_screen2 != null) {
			m_godhand_screen2.transform.parent = m_root_gobj.transform;
			m_godhand_screen2.layer = 24;
		}
		// 様々な当て方が考えられるので、通常当てられる色を設定
        ObjDispUtil.overwriteMeshVertexColor(m_godhand_screen2, vertex_color2);

		return true;
	}
	// 神の手用の平面の解放
	private void	releaseEffectPlane()
	{
		// エフェクト用の平面とマテリアル
		GameObject.Destroy(m_godhand_screen2);
		m_godhand_screen2 = null;
		m_godhand_material2.mainTexture = null;
		GameObject.Destroy(m_godhand_material2);
		m_godhand_material2 = null;
		
		// 中身を解放する
		GameObject.Destroy(m_godhand_screen);
		m_godhand_screen = null;
		m_godhand_material.mainTexture = null;
		GameObject.Destroy(m_godhand_material);
		m_godhand_material = null;

		// This method expects both materials and the buffer to exist, which
		// finishScreenGodHand_Inner checks before calling it. The buffer is disposed last, after
		// both materials have dropped their texture.
		m_godhand_render_buffer.Dispose();
		m_godhand_render_buffer = null;
	}
}

} // ObjDisp
