/*
 * Shows a dora cut-in window over the game screen, drawn from a render texture that three
 * dedicated cameras paint into. Update runs a step machine on static state: it waits for
 * GameConsole.IsReady, builds the texture, cameras, full and small planes and kan-dora frame and
 * telop once, then checks timers every frame, and releases everything on the DISPOSE step or
 * OnDestroy. Other code calls activateCutinWindow to show one variant and eraseCutinWindow to hide
 * it. While the window is up, update closes it once DispManager reports the cut-in hand idle, or
 * forcibly when the timeout runs out; the ura-dora variant instead starts a short countdown.
 * CursorRing, in the same file, puts an override material on child renderers and pushes a UV
 * offset and colour into it every frame.
 */
using UnityEngine;
using ObjDisp;
using Game.Console;
using AEU = DraveBex;

public class OverlayCutin : MonoBehaviour
{
	// ドラカットイン演出
	private static OverlayCutin.Type m_type = OverlayCutin.Type.KYOKU_START_DORA;

	/// <summary>
	/// activateCutinWindow uses the type to choose the camera, the plane, its position and the
	/// timer values.
	/// </summary>
	public enum Type
	{
		KYOKU_START_DORA = 0, // 局開始時のドラ
		URADORA,              // 裏ドラ
		KANDORA,              // 槓ドラ
	}

	/// <summary>
	/// Steps of Update: wait until the console is ready, build once, update every frame, release
	/// once, then idle.
	/// </summary>
	public enum Step
	{
		WAIT_INIT_GAME_DISP = 0,
		INIT,
		LOOP,
		DISPOSE,
		DESTROY_WAIT,
	}

	/// <summary>
	/// Size passed to ObjDispUtil.createRenderTexture for the one target all three cameras share.
	/// </summary>
	public ObjDispUtil.RenderTextureSize cutin_texsize;

	private RenderTexture	m_cutin_target;		// カットイン演出レンダリングターゲット
	private Material		m_cutin_material;	// カットイン演出用マテリアル
	
	/// <summary>
	/// Static so that the static disposeStart can move the step machine.
	/// </summary>
	private static OverlayCutin.Step m_step = OverlayCutin.Step.WAIT_INIT_GAME_DISP; // 処理ステップ
	
	private static DraveBex.AESprite	m_cutin_plane;			// カットイン演出プレーン画像
	private static DraveBex.AESprite	m_cutin_plane_small;	// カットイン演出プレーン画像(小)
	private static DraveBex.AEPlayer	m_kandora_telop;		// 槓ドラ演出テロップ
	private static DraveBex.AEPlayer	m_kandora_waku;			// 槓ドラ演出枠
	private static DraveBex.AEPlayer	m_kandora_waku_gold;	// 槓ドラ演出枠(豪華版)
	
	private static GameCamera	m_cutin_camera;		// 局開始時のドラ表示用カメラ
	private static GameCamera	m_uradora_camera;	// 裏ドラ表示用カメラ
	private static GameCamera	m_kandora_camera;	// 槓ドラ表示用カメラ
	
	/// <summary>
	/// Used only once a countdown has started; update closes the window when it reaches zero.
	/// </summary>
	private static float m_disp_timer;	// 表示タイマー
	/// <summary>
	/// Counts down while above zero and force-closes the window at zero; eraseCutinWindow sets it
	/// to 0, which turns the check off.
	/// </summary>
	private static float m_timeout_timer;// タイムアウトタイマー

	/// <summary>
	/// True only for URADORA; chooses between a delayed close and an immediate close once the hand
	/// finishes.
	/// </summary>
	private static bool m_use_countdown;		// 表示時間のカウントダウンを使用する
	/// <summary>
	/// Set by update when the hand stops being busy; reset to false by each activateCutinWindow.
	/// </summary>
	private static bool m_is_countdown_start;	// カウントダウンが開始している
	
	
	// 初期化します
	private void Start()
	{
		// The statics outlive any one instance, so each new instance starts again from the waiting
		// step.
		m_type = Type.KYOKU_START_DORA;
		m_step = Step.WAIT_INIT_GAME_DISP;
	}

	// 更新します
	private void Update()
	{
		switch (m_step)
		{
		case Step.WAIT_INIT_GAME_DISP:
			// ゲーム画面表示待ち
			if (GameConsole.IsReady)
			{
				m_step = Step.INIT;
			}
			break;
		case Step.INIT:
			// 初期化
			init();
			// INIT moves straight to LOOP, so init runs once for each pass through the machine.
			m_step = Step.LOOP;
			break;
		case Step.LOOP:
			// 更新
			update();
			break;
		case Step.DISPOSE:
			// 破棄
			dispose();
			// Moving on to DESTROY_WAIT keeps dispose from running again; only Start puts the step
			// back to the beginning.
			m_step = Step.DESTROY_WAIT;
			break;
		case Step.DESTROY_WAIT:
			// ステップが変更されるまで待つ
			break;
		}
	}

	// 破棄時に呼ばれます
	private void OnDestroy()
	{
		// dispose null-checks and clears each field, so a second call after the DISPOSE step skips
		// the releases it has already done.
		dispose();
	}
	
	// 窓にカットイン内容を出します
	public static void activateCutinWindow(Type in_type)
	{
		// Until init has made both planes, nothing is shown and no state changes.
		if ( m_cutin_plane == null ) { return; }
		if ( m_cutin_plane_small == null ) { return; }
		
		// いったん窓はすべて閉じさせておく
		eraseCutinWindow(false);
		
		m_type = in_type; // タイプを変更
		
		m_is_countdown_start = false;
		switch (m_type)
		{
		// Start-of-round dora: full plane centred, no countdown; it closes when the hand finishes,
		// or after 5 s at most.
		case OverlayCutin.Type.KYOKU_START_DORA:
			m_cutin_plane.gameObject.SetActive(true);
			m_cutin_camera.getRootGameObject().SetActive(true);
			m_cutin_plane.transform.localPosition = Vector3.zero;
			m_use_countdown = false;
			m_disp_timer   = 0f;
			m_timeout_timer= 5f;
			break;
		// Ura-dora: full plane moved 97 units down; after the hand finishes it stays 1 s longer,
		// with a 10 s cap overall.
		case OverlayCutin.Type.URADORA:
			m_cutin_plane.gameObject.SetActive(true);
			m_uradora_camera.getRootGameObject().SetActive(true);
			m_cutin_plane.transform.localPosition = new Vector3(0, -97, 0);
			m_use_countdown = true;
			m_disp_timer = 1.0f;
			m_timeout_timer= 10f; // 最大表示時間
			break;
		// Kan-dora: small plane raised 60 units, with a telop and one of two frames; no countdown
		// and a 5 s cap.
		case OverlayCutin.Type.KANDORA:
			m_cutin_plane_small.gameObject.SetActive(true);
			m_kandora_camera.getRootGameObject().SetActive(true);
			m_cutin_plane_small.transform.localPosition = new Vector3(0, 60, 0);
			m_kandora_telop.gameObject.SetActive(true);
			m_kandora_telop.transform.localPosition = new Vector3(-140, 190, 0);
			m_kandora_telop.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
			// The gold frame gives a short low vibration and turns flash vibration off; the plain
			// frame turns it on, and eraseCutinWindow(true) later turns it off.
			if ( Util.checkKandoraCutinEffectRequest() ) {
				m_kandora_waku_gold.gameObject.SetActive(true);
				MJM.Device.VibrateUtil.RequestVibration(MJM.Device.VibrateUtil.Level.LOW, 0.25f);
				MJM.Device.VibrateUtil.DisableDoraFlashVibration();
			} else {
				m_kandora_waku.gameObject.SetActive(true);
				MJM.Device.VibrateUtil.EnableDoraFlashVibration();
			}
			m_use_countdown = false;
			m_disp_timer = 0f;
			m_timeout_timer= 5f;
			break;
		}
		
		DispManager.activateCutinTaku();
	}
	
	// 窓からカットイン内容を削除します
	public static void eraseCutinWindow(bool is_cancel_dora_vibration = true)
	{
		// The planes are null before init and after dispose, so each is checked.
		if ( m_cutin_plane != null ) {
			m_cutin_plane.gameObject.SetActive(false);
		}
		
		if ( m_cutin_plane_small != null ) {
			m_cutin_plane_small.gameObject.SetActive(false);
			// The kan-dora parts are created together with the small plane in init, so they are
			// hidden under the same check.
			m_kandora_telop.gameObject.SetActive(false);
			m_kandora_waku.gameObject.SetActive(false);
			m_kandora_waku_gold.gameObject.SetActive(false);
		}
		
		m_cutin_camera.getRootGameObject().SetActive(false);
		m_uradora_camera.getRootGameObject().SetActive(false);
		m_kandora_camera.getRootGameObject().SetActive(false);
		
		eraseCutinPai();
		
		DispManager.deactivateCutinTaku();
		
		// Zero timers and no countdown leave update with nothing to count until the next
		// activation.
		m_use_countdown = false;
		
		m_disp_timer = 0f;
		m_timeout_timer= 0f;
		
		if ( is_cancel_dora_vibration && MJM.Device.VibrateUtil.IsDoraFlashEnable ) {
			MJM.Device.VibrateUtil.DisableDoraFlashVibration();
		}
	}
	
	// 窓が出ているかを確認します
	public static bool isCutinPlaneActive()
	{
		// Reports false until both planes exist, even if one of them would be visible.
		if ( m_cutin_plane == null ) { return false; }
		if ( m_cutin_plane_small == null ) { return false; }
		return (m_cutin_plane.gameObject.activeSelf || m_cutin_plane_small.gameObject.activeSelf);
	}
	
	// 周ドラカットインの牌配置の親を取得する
	public static GameObject getCutinPaiRoot()
	{
		return DispConfig.getLayoutTehaiOffsetter(0, DispConfig.LayoutID.CUTIN_SPACE);
	}
	
	// カットインの牌を消す
	private static void eraseCutinPai()
	{
		GameObject cutin_pai_root = getCutinPaiRoot();
		// Unity's Destroy takes effect at the end of the frame, so childCount and the GetChild
		// indices stay stable during this loop.
		for (int i = 0; i < cutin_pai_root.transform.childCount; i ++)
		{
			GameObject pai = cutin_pai_root.transform.GetChild(i).gameObject;
			Destroy(pai.gameObject);
		}
	}
	
	public static OverlayCutin.Type getCutinType()
	{
		return m_type;
	}
	
	public static void disposeStart()
	{
		// Repeated calls do nothing once disposal has been requested or done.
		if (m_step != Step.DISPOSE && m_step != Step.DESTROY_WAIT)
		{
			m_step = Step.DISPOSE;
		}
	}
	
	public static bool isCutinDisplayed(Type type)
	{
		if ( isCutinPlaneActive() == false ) { return false; }
		return (getCutinType() == type);
	}
	
	// 各演出の初期化
	private void init()
	{
		// カットイン演出用のテクスチャを作る
		int lpWidth  = MJM.ScreenUtil.ORIGINAL_MAINVIEW_WIDTH;
		// The full plane is the main view wide and half the original height; the small plane is
		// 65% of the original width.
		int lpHeight = Mathf.CeilToInt(MJM.ScreenUtil.ORIGINAL_HEIGHT * 0.5f);

		float widthRate = 0.65f;
		int lpSmallWidth  = Mathf.CeilToInt(MJM.ScreenUtil.ORIGINAL_WIDTH * widthRate);
		int lpSmallHeight = Mathf.CeilToInt(MJM.ScreenUtil.ORIGINAL_HEIGHT * 0.5f);
		
		
		Rect viewport = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		// The viewport is the part of the texture the cameras draw into: the longer side fills it
		// and the shorter side follows the aspect ratio; for example, 1000×500 gives width 1.0 and
		// height 0.5.
		if( lpWidth < lpHeight ){
			viewport.height = 1.0f;
			viewport.width = (float)lpWidth / (float)lpHeight;
		}else{
			viewport.width = 1.0f;
			viewport.height = (float)lpHeight / (float)lpWidth;
		}
		
		// One texture and one material are shared by all three cameras and both planes.
		m_cutin_target = ObjDispUtil.createRenderTexture("(pr)cutin_render", cutin_texsize);
		m_cutin_material    = ObjDispUtil.createTextureMaterial(m_cutin_target, "Custom/CutinRender");
		
		// カットイン演出用カメラを作る
		GameObject camRoot = DispConfig.getLayoutRoot(DispConfig.LayoutID.CUTIN_SPACE);
		// All three cameras render into m_cutin_target; activateCutinWindow turns on only the root
		// of the one it needs.
		m_cutin_camera = instantiateCutinCamera("KyokuDoraCamera", camRoot, viewport);
		m_uradora_camera = instantiateCutinCamera("UraDoraCamera", camRoot, viewport);
		m_kandora_camera = instantiateCutinCamera("KanDoraCamera", camRoot, viewport);
		
		// レンダリングターゲットにするカメラを取得する
		var root_camera = DispManager.getRootCameraGameObject();
		// Returning here leaves the planes null, so activateCutinWindow returns early and
		// isCutinPlaneActive reports false.
		if ( root_camera == null ) { return; }
		
		// カットイン演出用のプレーン
		m_cutin_plane = DraveBex.AEItemCreator.CreateAESprite ("DORA_CUTIN",
															 lpWidth,
															 lpHeight,
															 DraveBex.AEScreens.GameConsole);
		m_cutin_plane.material = m_cutin_material;
		// The UV corners map the plane onto the viewport part of the texture only.
		m_cutin_plane.uv0 = new Vector2(0.0f, viewport.height);	// 左上
		m_cutin_plane.uv1 = new Vector2(viewport.width, viewport.height);	// 右上
		m_cutin_plane.uv2 = new Vector2(0.0f, 0.0f);	// 左下
		m_cutin_plane.uv3 = new Vector2(viewport.width, 0.0f);	// 右下
		m_cutin_plane.priority = 10;
		DraveBex.AEFunctions.SetAnchorPoint ( m_cutin_plane.gameObject, AEU.LayoutPivot.MiddleCenter );
		DraveBex.AEFunctions.ConnectToLayoutPivot ( m_cutin_plane.gameObject,
		                                         DraveBex.AEScreens.GameConsole,
		                                         DraveBex.LayoutBase.MIDDLE_CENTER,
		                                         DraveBex.LayoutMode.SAFE_AREA );
		m_cutin_plane.gameObject.SetActive ( false );
		// カットイン演出用のプレーン(小)
		int baseWakuPriority = 9;
		int basePlanePriority = 10;
		int baseTelopPriority = 50;
		m_cutin_plane_small = DraveBex.AEItemCreator.CreateAESprite ("DORA_CUTIN(small)",
															 lpSmallWidth,
															 lpSmallHeight,
															 DraveBex.AEScreens.GameConsole);
		// The small plane crops an equal margin from each side of the viewport: margin = (1 − 0.65
		// × rateWidth) / 2; with rateWidth 1 that is 0.175, so u runs from 0.175 to viewport.width
		// − 0.175.
		float rateWidth = ((float)MJM.ScreenUtil.ORIGINAL_WIDTH / (float)MJM.ScreenUtil.ORIGINAL_FULLSCREEN_WIDTH);
		float margin = (1.0f - widthRate * rateWidth) * 0.5f;
		m_cutin_plane_small.material = m_cutin_material;
		m_cutin_plane_small.uv0 = new Vector2(margin, viewport.height);		// 左上
		m_cutin_plane_small.uv1 = new Vector2(viewport.width - margin, viewport.height);	// 右上
		m_cutin_plane_small.uv2 = new Vector2(margin, 0.0f);	// 左下
		m_cutin_plane_small.uv3 = new Vector2(viewport.width - margin, 0.0f);	// 右下
		m_cutin_plane_small.priority = basePlanePriority;
		DraveBex.AEFunctions.SetAnchorPoint ( m_cutin_plane_small.gameObject, AEU.LayoutPivot.MiddleCenter );
		DraveBex.AEFunctions.ConnectToLayoutPivot ( m_cutin_plane_small.gameObject,
		                                         DraveBex.AEScreens.GameConsole,
		                                         DraveBex.LayoutBase.MIDDLE_CENTER,
		                                         DraveBex.LayoutMode.SAFE_AREA );
		m_cutin_plane_small.gameObject.SetActive ( false );
		// 枠
		m_kandora_waku = createKandoraWaku("KANDORA_WAKU", baseWakuPriority);
		m_kandora_waku_gold = createKandoraWaku("KANDORA_WAKU_GOLD", baseWakuPriority);
		// テロップ
		m_kandora_telop = GameConsole.spawnConsoleParts2D("KANDORA_MEKURI");
		DraveBex.AEFunctions.SetAnchorPoint ( m_kandora_telop.gameObject, AEU.LayoutPivot.MiddleCenter );
		DraveBex.AEFunctions.ConnectToLayoutPivot( m_kandora_telop.gameObject, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA );
		m_kandora_telop.wrapMode = AEU.WrapMode.Loop;
		m_kandora_telop.priority = baseTelopPriority;
		// The loop is started here while the telop is hidden, so it is already playing when
		// activated.
		m_kandora_telop.Play();
		m_kandora_telop.gameObject.SetActive ( false );
	}
	
	// 槓ドラ演出用の枠を生成
	DraveBex.AEPlayer createKandoraWaku(string in_auth_name, int in_priority) {
		DraveBex.AEPlayer waku = GameConsole.spawnConsoleParts2D(in_auth_name);
		DraveBex.AEFunctions.SetAnchorPoint ( waku.gameObject, AEU.LayoutPivot.MiddleCenter );
		DraveBex.AEFunctions.ConnectToLayoutPivot( waku.gameObject, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA );
		waku.transform.localPosition = new Vector3(0, 60, 0);
		waku.wrapMode = AEU.WrapMode.Loop;
		waku.priority = in_priority;
		waku.Play();
		waku.gameObject.SetActive ( false );
		return waku;
	}
	
	// 更新します
	private void update()
	{
			// タイムアウト時間を確認する
			if ( m_timeout_timer > 0 ) {
				m_timeout_timer -= Time.deltaTime;
				if (m_timeout_timer <= 0.0f) {
					// On timeout the window closes and any hand still shown is removed; returning
					// skips the display checks for this frame.
					eraseCutinWindow(true);
					// 牌を出していたら削除
					DispManager.cancelCutinHandForce();
					return;
				}
			}
			
			// 表示時間を確認する
			if ( m_use_countdown && m_is_countdown_start ) { // ウラドラ開示演出　表示時間がくると
				m_disp_timer -= Time.deltaTime;
				if (m_disp_timer <= 0.0f) {
					eraseCutinWindow(true);
				}
			} else { // ウラドラ以外　情報開示が終わると
				// m_disp_timerをたどらずに即座に消す
				if( m_cutin_plane != null && m_cutin_plane.gameObject.activeSelf == true ){
					//  m_cutin_plate表示中で
					//  カットイン演出が非表示になると 
					if( !DispManager.isCutinHandBusy() ){
						//ウラドラ開示演出
						if ( m_use_countdown ) {
							// ウラドラはカウントダウンを開始する
							m_is_countdown_start = true;
						} else { 
							// ウラドラ以外は即窓を消していく
							eraseCutinWindow(true);
						}
					}
				}
				// The small (kan-dora) plane follows the same rule as the full plane above.
				if( m_cutin_plane_small != null && m_cutin_plane_small.gameObject.activeSelf == true ){
					//  m_cutin_plate表示中で
					//  カットイン演出が非表示になると 
					if( !DispManager.isCutinHandBusy() ){
						//ウラドラ開示演出
						if ( m_use_countdown ) {
							// ウラドラはカウントダウンを開始する
							m_is_countdown_start = true;
						} else { 
							// ウラドラ以外は即窓を消していく
							eraseCutinWindow(true);
						}
					}
				}
			}

	}

	// カメラを設置します
	private GameCamera instantiateCutinCamera(string in_prefab_name, GameObject in_root_obj, Rect in_draw_rect)
	{
		string prefab_obj_path = DispManager.prefab_path + "Camera/"+ in_prefab_name;
		// Loads the camera prefab from Resources under DispManager.prefab_path plus "Camera/".
		GameObject loadingObj = Resources.Load(prefab_obj_path) as GameObject;
		GameObject cameraObj = Instantiate(loadingObj);
		
		GameCamera cam = new GameCamera(in_prefab_name, GameCamera.CameraType.CUTIN, in_root_obj, cameraObj);
		Destroy(cameraObj);
		
		cam.setDrawRect(in_draw_rect);
		
		// Shadow rendering is set up only for the two textured shadow levels.
		if ( DispConfig.getShadowLevel() == DispConfig.ShadowLevel.TEXTURED || DispConfig.getShadowLevel() == DispConfig.ShadowLevel.TEXTURED_SOFT ) {
			cam.setupForRenderShadow();
		}
		
		cam.setRenderTargetTexture(m_cutin_target);
		
		return cam;
	}
	
	// 独自処理のdispose
	private void dispose()
	{
		// レンダリングターゲットの解放
		if ( m_cutin_target != null ) {
			// Release frees the texture's GPU memory and Destroy removes the asset itself.
			m_cutin_target.Release();
			Destroy(m_cutin_target);
			m_cutin_target = null;
		}
		
		// The planes and the material are only dropped here; the players below are disposed
		// explicitly.
		m_cutin_material = null;
		m_cutin_plane = null;
		m_cutin_plane_small = null;
		if(m_kandora_telop != null){
			m_kandora_telop.Dispose();			m_kandora_telop = null;
		}
		if(m_kandora_waku != null){
			m_kandora_waku.Dispose();			m_kandora_waku = null;
		}
		if(m_kandora_waku_gold != null){
			m_kandora_waku_gold.Dispose();		m_kandora_waku_gold = null;
		}
		
		if ( m_cutin_camera != null ) {
			m_cutin_camera.OnDestroy();
			m_cutin_camera = null;
		}
		if ( m_uradora_camera != null ) {
			m_uradora_camera.OnDestroy();
			m_uradora_camera = null;
		}
		if ( m_kandora_camera != null ) {
			m_kandora_camera.OnDestroy();
			m_kandora_camera = null;
		}
		
	}
}

public class CursorRing : MonoBehaviour {

    public Material overrideMaterial;
    public Color color = Color.white;
    public Vector2 uvOffset;
    /// <summary>
    /// Applies overrideMaterial to the renderer of every MeshFilter under this object, when one is
    /// set.
    /// </summary>
    void Awake() {
        MeshFilter[] tmp_childs = 
            gameObject.GetComponentsInChildren<MeshFilter>();
        if ( tmp_childs.Length > 0 ) {
            for ( int cnt=0; cnt < tmp_childs.Length; cnt++ ) {
                if ( overrideMaterial != null ) {
                    tmp_childs[cnt].GetComponent<Renderer>().material = overrideMaterial;
                }
            }
        }
        
    }
    /// <summary>
    /// Writes the offset and colour into the shared material every frame, so inspector changes show
    /// at once.
    /// </summary>
    void Update() {
        if ( overrideMaterial != null ) {
            overrideMaterial.mainTextureOffset = uvOffset;
            overrideMaterial.SetColor("_Color", color);
        }
    }
}
