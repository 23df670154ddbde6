/*
 * Holds display settings for a mahjong board and publishes them as static state. Unity calls
 * Awake, which copies the inspector fields into static fields, derives meld sizes from the tile
 * size, builds a normal and a cut-in layout tree from per-seat prefabs, sets the hand recovery
 * flags and probes shadow shader support. Everything after that reads the static fields through
 * getters, so those getters return default values until Awake has run, and m_is_initialized is set
 * only at its end. Seat layout nodes are looked up through per-seat tables by seat, category and
 * layout space. setStartupMode with DEFAULT replaces the inspector table type with one chosen from
 * the current game mode.
 */
using UnityEngine;

#region 牌や盤に関するコンフィグ情報
//!< 牌や盤に関するコンフィグ情報.
public class DispConfig : MonoBehaviour {
    #region public定数

    /// <summary>
    /// SeatMax sizes both seat tables, bounds the prefab loop that loads seat prefabs 0 to 3, and
    /// is the upper limit checked in getSeatLayoutInner.
    /// </summary>
    public const int SeatMax = 4;
    public const int HandMax = 8;
    public const int MAX_SEAT_NUM = SeatMax;
    public const int YOU_SEAT = 0;

    #region レイヤー
    //!< LAYER.
    public enum ExtraLayer : int {
        /// <summary>
        /// Values count up from 10, so LAYER_HAND is 11, LAYER_PAI is 12 and so on up to
        /// LAYER_JICHA_HAND_BLUR at 24, all inside Unity's 0 to 31 layer range.
        /// </summary>
        LAYER_TAKU = 10,        //!< ルール卓.
        LAYER_HAND,            //!< 手牌ボード.
        LAYER_PAI,             //!< 牌.
        LAYER_CUTIN_TAKU,          //!< カットイン卓.
        LAYER_CUTIN_HAND,          //!< カットイン手牌ボード.
        LAYER_CUTIN_PAI,           //!< カットイン牌.
        LAYER_SHADOW,
        LAYER_SHADOW_PLANE,
        LAYER_HAND_PAI,            //!< 手牌.
        LAYER_CUTIN_HAND_PAI,      //!< カットイン牌.
        LAYER_JICHA_HAND,      //!< 自分の手牌.
        LAYER_GODHAND_PLANE,   //!< GODHANDプレーン.
        LAYER_CAPTURE_PLANE,   //!< キャプチャープレーン.
        LAYER_INF,
        LAYER_JICHA_HAND_BLUR,
    }
    #endregion

    #region カメラデプス
    //!< カメラデプス
    public enum CameraDepth : int {
        /// <summary>
        /// Unity renders cameras with lower depth first, so the shadow render at -90 is drawn
        /// before the background and the GODHAND plane at -79 after the other negative depths; two
        /// names share -85 and so compare equal.
        /// </summary>
        DEPTH_SHADOW_RENDER = -90,          //!< 影描画
        DEPTH_BG = -89,         //!< 盤面背景.
        DEPTH_BG_CAPTURE_PLANE = -88,       //!< 盤面背景キャプチャープレーン.
        DEPTH_SHADOW_PLANE = -87,        //!< 影プレーン.
        DEPTH_PAI = -86,        //!< 牌ゲーム.
        DEPTH_NAMEPLATE_2D = -85,        //!< ネームプレート2D.
        DEPTH_NAMEPLATE_CAPTURE_PLANE = -85,    //!< ネームプレートキャプチャー.
        DEPTH_WHOLE_CAPTURE_PLANE = -84,    //!< 全体キャプチャープレーン.
        DEPTH_HAND_PAI = -81,        //!< ゲーム前面手牌UI.
        DEPTH_HAND = -80,       //!< 手牌.
        DEPTH_GODHAND_PLANE = -79,      //!< GODHANDプレーン.
        DEPTH_DEPTH_FIX = 100,    //!< ゲーム前面 UI.
    }
    #endregion

    #region 影シェーダーのタイプ
    //!< 影シェーダーのタイプ
    public enum ShadowShaderType : int {
        //!< デフォルト.
        DEFAULT = 0,
        //!< レイヤードシェーディング用影シェーダー.
        LAYERED,
        //!< フラットなモデル用影シェーダー.
        FLAT,
    }
    #endregion

    #region 牌マスクの色指定
    //!< 牌マスクの色指定
    public enum PaiMaskType : int {
        /// <summary>
        /// getPaiMaskColor turns these into tints; NONE and any value it does not list give white,
        /// and TSUMOGIRI, UNSELECTABLE and YAKUNASHI share one grey.
        /// </summary>
        NONE = 0,
        TSUMOGIRI,
        SAME_PAI,
        DORA_PAI,
        ANZEN_PAI,
        UNSELECTABLE,
        YAKUNASHI,
        TSUMOGIRI_DORA,
        GENBUTSU,
    }

    #endregion

    #region 牌レイアウトID
    /// <summary>
    /// Selects which of the two layout trees a lookup uses; MAX is only a count, and getLayoutRoot
    /// treats it like DEFAULT_SPACE.
    /// </summary>
    public enum LayoutID : int {
        DEFAULT_SPACE,
        CUTIN_SPACE,

        MAX
    }
    #endregion

	#region 牌レイアウトカテゴリ
    /// <summary>
    /// Indexes SeatConfig.layout; Max sizes that array and is the upper bound of the category check
    /// in getSeatLayoutInner.
    /// </summary>
    private enum LayoutCategory : int {
        Seat,
        Tehai,
        Sutehai,
        Nakihai,
        TehaiOffsetter,
        NakihaiOffsetter,

        Max
    }
	#endregion

	#region 手牌対面変更のやり方
	/// <summary>
	/// overwriteRecoveryType maps each value to three flags (search, overwrite, rightend), which
	/// the checkTehaiRecoveryEnable getters return.
	/// </summary>
	public enum TehaiRecoveryType : int {
		NO_RECOVERY,
		SEARCH,
		SEARCH_OVERWRITE_RIGHTEND,
		OVERWRITE_RIGHTEND,
	}
	#endregion
    #endregion

    #region public変数
    /// <summary>
    /// Read only once in Awake; a later change in the inspector has no effect unless
    /// overwriteRecoveryType is called.
    /// </summary>
    [Tooltip("手牌対面変更のやり方")]
	public TehaiRecoveryType in_tehai_recovery_type = TehaiRecoveryType.OVERWRITE_RIGHTEND;
	[SerializeField]
	public Vector3 in_pai_size;               //!< 牌（表面）のサイズ   変更時は他のパラメタも調整が必要
	[SerializeField, Tooltip("影の色")]
	public Color in_shadow_color;
	[SerializeField, Tooltip("牌テクスチャの色情報と影レイヤーの色情報のアルファ差")]
	public float in_shadow_alpha_offset;                          //!< 影色本体のアルファ値減算情報.
	[SerializeField]
	public Vector3 in_shadow_light_pos;                           //!< 影の線形シャドウ算出用のライトポジション.
	[Tooltip("自分の手牌を表示するかどうか")]
	public bool in_hand_enable;
	/// <summary>
	/// Copied to m_dummy_mot_wait and returned by getDummyMotionDefaultLength.
	/// </summary>
	[SerializeField]
	public float in_dummy_mot_wait;
	[SerializeField, Tooltip("カットインするかどうか")]
	public bool in_cutin_enable;
	[Tooltip("ターゲットの端末")]
	public TargetType in_target_type;
	[Tooltip("あがり形を通知するかどうか")]
	public bool in_skip_follow_motion;
	[SerializeField, Tooltip("GUI_鳴き状況確認ウィンドウを使用するかどうか")]
	public bool in_use_gui_nakisel;
	[Tooltip("対面を表示するかどうか")]
	public bool in_use_handpai_plane;
	[SerializeField, Tooltip("解析ゲームで廃止")]
	public bool in_disp_seat0_tehai;
	[Tooltip("f3, f4アシスト機能が有効かどうか")]
	public bool in_assist_enable;
	[SerializeField, Tooltip("影の描画タイプ")]
	public ShadowLevel in_shadow_level;
	[SerializeField, Tooltip("ゴッドハンターン中の背景プレーン粒度")]
	public ShaderLevel in_godhand_shader; 
	[SerializeField, Tooltip("ゴッドハンターン中 背景ボカシ処理方法")]
	public GodhandBlurType in_godhand_blur_type;
	/// <summary>
	/// Starting table type only; setStartupMode(DEFAULT) overwrites it through decideTakuType.
	/// </summary>
	[SerializeField, Tooltip("ゴッドハンターン中 背景ボカシ処理方法")]
	public TakuType in_taku_type;
    #endregion

	#region enum
	//!< 影の描画タイプ
	public enum ShadowLevel : int {
		NONE = 0,				//!< 影を使用しない.
		TEXTURED,				//!< テクスチャが用意する影を使用する.
		TEXTURED_SOFT,			//!< 少しボカシを掛けて雰囲気出す.
	}
    //!< ゴッドハンターン中の背景ボカシ品質
    public enum ShaderLevel : int {
        CHEAP = 0,
        NORMAL,
    }
    //!< ゴッドハンターン中 背景ボカシ処理方法
    public enum GodhandBlurType : int {
        MESH_SCREEN = 0,    //!< メッシュをスクリーン解像度にして貼る.
        IMAGE_EFFECT,       //!< 基本の解像度でメッシュを貼ってカメラ全面にImageEffect.
        OFF,
    }
    //!< 配色
    public enum TakuType : int {
        RAXA00_TONPU = 0,
        RAXA00_SANMA,
        RAXA00_HANCHAN,
        RAXA00_TOUR
    }
    //!< ターゲットとなる端末
    public enum TargetType : int {
        UNKNOWN = 0,
        IPHONE_4,
    }
	//!< 起動方法
	public enum StartupMode : int {
		DEFAULT = 0,
		TEST_MODE,
		BOOTLANCHER,
	}

    #endregion

    #region 牌色コンフィグ
    #region public定数
    // MJ拡張ルール.
    public static readonly Color RAXA_COLOR_TONPU = new Color32(0x35, 0xDD, 0x88, 255);
    /// <summary>
    /// Returned by getTakuColor; each Color32 byte becomes a 0 to 1 float through Unity's implicit
    /// conversion to Color.
    /// </summary>
    public static readonly Color RAXA_COLOR_SANMA = new Color32(0x4F, 0xB3, 0xFB, 255);
    public static readonly Color RAXA_COLOR_HANCHAN = new Color32(0x09, 0x87, 0x23, 255);
    public static readonly Color RAXA_COLOR_TOUR = new Color32(0xB4, 0x40, 0x40, 255);
    #endregion
    #region private定数.
    /// <summary>
    /// White is the result for NONE and for any mask type getPaiMaskColor does not list; SAME_PAI
    /// and GENBUTSU use equal values.
    /// </summary>
    private static readonly Color DEFAULT_COLOR = new Color(1, 1, 1, 1);
    private static readonly Color TSUMOGIRI_COLOR = new Color(0.6f, 0.6f, 0.6f, 1);                   // ツモ切り色.
    private static readonly Color SAME_PAI_COLOR = new Color(1.0f, 0.3f, 0.5f, 1);                 // 他家捨て牌色.
    private static readonly Color GENBUTSU_COLOR = new Color(1.0f, 0.3f, 0.5f, 1);                   // 現物牌色.
    private static readonly Color DORA_PAI_COLOR = new Color(1.0f, 1.0f, 0.3f, 1);                 // ドラ指定牌色.
    private static readonly Color ANZEN_PAI_COLOR = new Color(0.3f, 0.3f, 1.0f, 1);                 // 安全牌色.
    private static readonly Color TSUMOGIRI_DORA_COLOR = new Color(0.6f, 0.6f, 0.3f, 1);           // ツモ切りドラ color.
    #endregion
    #endregion

    #region 手牌関連のコンフィグ処理
    #region public定数
    public static readonly float LONG_TOUCH_BORDER = 0.2f;                //!< 長押し判定タイム(秒).
    #endregion
    #region public関数
    /// <summary>
    /// 影のシェーダー名を取得.
    /// </summary>
    /// <param name="in_shader_type"></param>
    /// <returns></returns>
    public static string getShadowShaderName(ShadowShaderType in_shader_type)
    {
        // DEFAULT and any unlisted value fall through to the base shader name, which Awake also
        // uses to probe shader support.
        switch (in_shader_type) {
            case ShadowShaderType.LAYERED: return "Custom/ShadowRender_Layered";
            case ShadowShaderType.FLAT: return "Custom/ShadowRender_Flat";
        }
        return "Custom/ShadowRender";
    }
    #endregion
    #endregion

    /// <summary>
    /// Set true only as the last step of Awake, after the statics and both layout trees exist;
    /// nothing shown resets it.
    /// </summary>
    private static bool m_is_initialized = false;
    public static bool isInitialized() {
        if (!m_is_initialized) {
        }
        return m_is_initialized;
    }

    /// <summary>
    /// 画像テクスチャの定性グレード.
    /// </summary>
    public enum TexturedShadowGrade : int
    {
        NORMAL = 0,
        CHEAP = 1,
    };

    #region publicアクセス（Object,Vector系）
    /// <summary>
    /// These getters read statics filled by Awake and return zero vectors or clear colours before
    /// then.
    /// </summary>
    public static Vector3 getPaiSize() {
        return pai_size;
    }
	public static Vector3 getNakiSize(NORLATEC.NakiType in_naki_type) {
		// Must be called after Awake, because m_naki_size is null until then; naki types that
		// Awake does not assign read as zero vectors.
		return m_naki_size[(int)in_naki_type];
	}
	public static Color getShadowColor() {
		return shadow_color;
	}
	public static float getShadowAlphaOffset() {
		return shadow_alpha_offset;
	}
	public static Vector3 getShadowLightPos() {
		return shadow_light_pos;
	}
    /// <summary>
    /// Any id except CUTIN_SPACE, including MAX, returns the normal root.
    /// </summary>
    public static GameObject getLayoutRoot(LayoutID in_layout_id = LayoutID.DEFAULT_SPACE) {
		if (in_layout_id == LayoutID.CUTIN_SPACE) {
			return m_cutin_layout;
		}
		return m_layout;
	}
    /// <summary>
    /// Each layout getter goes through getSeatLayoutInner, so each returns null for a bad seat or
    /// before Awake has built the tables.
    /// </summary>
    public static GameObject getLayoutSeat(int seat, LayoutID in_layout_id = LayoutID.DEFAULT_SPACE) {
        return getSeatLayoutInner(seat, LayoutCategory.Seat, in_layout_id);
	}
    public static GameObject getLayoutTehai(int seat, LayoutID in_layout_id = LayoutID.DEFAULT_SPACE) {
        return getSeatLayoutInner(seat, LayoutCategory.Tehai, in_layout_id);
	}
    public static GameObject getLayoutTehaiOffsetter(int seat, LayoutID in_layout_id = LayoutID.DEFAULT_SPACE) {
        return getSeatLayoutInner(seat, LayoutCategory.TehaiOffsetter, in_layout_id);
	}
    public static GameObject getLayoutSutehai(int seat, LayoutID in_layout_id = LayoutID.DEFAULT_SPACE) {
        return getSeatLayoutInner(seat, LayoutCategory.Sutehai, in_layout_id);
	}
    public static GameObject getLayoutNakihai(int seat, LayoutID in_layout_id = LayoutID.DEFAULT_SPACE) {
        return getSeatLayoutInner(seat, LayoutCategory.Nakihai, in_layout_id);
	}
    public static GameObject getLayoutNakihaiOffsetter(int seat, LayoutID in_layout_id = LayoutID.DEFAULT_SPACE) {
        return getSeatLayoutInner(seat, LayoutCategory.NakihaiOffsetter, in_layout_id);
	}
    #endregion

    #region Unity相関
    private void Awake() {
		// Copying into statics lets other code read settings without a component reference; if
		// several instances wake, each overwrites the last.
		pai_size = in_pai_size;
		shadow_color = in_shadow_color;
		shadow_alpha_offset = in_shadow_alpha_offset;
		shadow_light_pos = in_shadow_light_pos;
		hand_enable = in_hand_enable;
		m_dummy_mot_wait = in_dummy_mot_wait;
		cutin_enable = in_cutin_enable;
		use_handpai_plane = in_use_handpai_plane;
		skip_follow_motion = in_skip_follow_motion;
		use_gui_nakisel = in_use_gui_nakisel;
		disp_seat0_tehai = in_disp_seat0_tehai;
		assist_enable = in_assist_enable;
		shadow_level = in_shadow_level;
		godhand_shader = in_godhand_shader;
		godhand_blur_type = in_godhand_blur_type;
		taku_type = in_taku_type;

		target_type = in_target_type;

		// Reset without calling decideTakuType, so taku_type keeps the inspector value until
		// setStartupMode is called.
		startup_mode = StartupMode.DEFAULT;

		// サイズ設定
		m_naki_size = new Vector3[(int)NORLATEC.NakiType.MAX];

		// Width is two tile widths plus one tile depth: with pai_size (1, 1.4, 0.8), CHI and PON
		// are 2*1+0.8 = 2.8 wide and 0.8 deep.
		m_naki_size[(int)NORLATEC.NakiType.CHI] = new Vector3(
			pai_size.x * 2.0f + pai_size.z * 1.0f,
			pai_size.y,
			pai_size.z
		);
		m_naki_size[(int)NORLATEC.NakiType.PON] = new Vector3(
			pai_size.x * 2.0f + pai_size.z * 1.0f,
			pai_size.y,
			pai_size.z
		);
		// Same width as PON, but the depth is two tile widths; with pai_size (1, 1.4, 0.8) that
		// gives 2.8 wide and 2.0 deep.
		m_naki_size[(int)NORLATEC.NakiType.KAKAN] = new Vector3(
			pai_size.x * 2.0f + pai_size.z * 1.0f,
			pai_size.y,
			pai_size.x * 2.0f
		);
		// Four widths and no depth term; with width 1 the block is 4.0 wide.
		m_naki_size[(int)NORLATEC.NakiType.ANKAN] = new Vector3(
			pai_size.x * 4.0f,
			pai_size.y,
			pai_size.z
		);
		// Three widths plus one depth; with pai_size (1, 1.4, 0.8) the block is 3.8 wide.
		m_naki_size[(int)NORLATEC.NakiType.MINKAN] = new Vector3(
			pai_size.x * 3.0f + pai_size.z * 1.0f,
			pai_size.y,
			pai_size.z
		);

        // レイアウトオブジェクトの生成.
		m_layout = new GameObject();
        // Fills seat_config with this tree's per-seat nodes; the cut-in call below fills
        // cutin_seat_config the same way.
        createLayout(ref m_layout, ref seat_config);
        m_layout.name = DispManager.instance_name_layout;
        m_layout.transform.position = Vector3.zero;
		
        m_cutin_layout = new GameObject();
        createLayout(ref m_cutin_layout, ref cutin_seat_config);
        m_cutin_layout.name = DispManager.instance_name_cutin_layout;
        // The cut-in tree sits 200 units along x from the normal tree at the origin, so both sets
        // of seat nodes exist at once in separate places.
        m_cutin_layout.transform.position = new Vector3(200, 0, 0);

		// Sets the three recovery flags from the inspector value; a later overwriteRecoveryType
		// call replaces them.
		overwriteRecoveryType(in_tehai_recovery_type);

		// 画像テクスチャの定性グレードの決定.
		textured_shadow_grade = TexturedShadowGrade.NORMAL;
		{
			// Shader.Find returns null when the shader is not found, and isSupported is false
			// where the hardware cannot run it; either case drops the grade to CHEAP.
			Shader l_defshader = Shader.Find(getShadowShaderName(ShadowShaderType.DEFAULT));
			if (l_defshader == null || !l_defshader.isSupported) {
				textured_shadow_grade = TexturedShadowGrade.CHEAP;
			}
		}
		
        m_is_initialized = true;
    }
	#endregion

    #region Seat Layout Inner
    //!< 内部構造定義.
    private class SeatConfig {
        /// <summary>
        /// One node per LayoutCategory, filled by createSeatLayoutTable.
        /// </summary>
        public GameObject[] layout = new GameObject[(int)LayoutCategory.Max];
	}
    #endregion

    #region Private Layout
    /// <summary>
    /// レイアウトオブジェクトの作成.
    /// </summary>
    private void createLayout(ref GameObject in_layout_gobj, ref SeatConfig[] in_cfg_array) {

        UnityEngine.Object o;
        GameObject l_layout_prefab;

        // The prefab path is this prefix plus the seat index, so seat 2 loads the prefix followed
        // by "2".
        string l_path = DispManager.prefab_path;
        l_path += DispManager.prefab_layout_seat_prefix;

        for (int i = 0; i < SeatMax; ++i) {
            // New SeatConfig objects replace whatever the array held before.
            in_cfg_array[i] = new SeatConfig();
        }

        // GameObject.Find finds only an active object with that name; if none exists, reading
        // .transform throws, so that parent must exist before Awake.
        in_layout_gobj.transform.parent = GameObject.Find(DispManager.find_name).transform;

        for (int i = 0; i < SeatMax; ++i) {
            o = Resources.Load( l_path + i ) as GameObject;
            // Instantiate throws when Resources.Load found no prefab at the path, so every seat
            // prefab 0 to SeatMax-1 must exist.
            l_layout_prefab = Instantiate(o) as GameObject;
            l_layout_prefab.transform.parent = in_layout_gobj.transform;
            createSeatLayoutTable(in_cfg_array[i], l_layout_prefab);
        }
    }
    private void createSeatLayoutTable(SeatConfig in_cfg, GameObject in_gobj) {
        // The seat prefab root itself is stored as the Seat entry.
        in_cfg.layout[(int)LayoutCategory.Seat] = in_gobj;	// 0でも便利なのでこのまま.

        // transform.Find looks only under this seat prefab; a missing child makes .gameObject
        // throw.
        in_cfg.layout[(int)LayoutCategory.Tehai] = in_gobj.transform.Find(DispManager.prefab_layout_tehai).gameObject;
        // The exact name OFFSETTER is what sweepChildren matches to keep this node when it clears
        // a container.
        GameObject l_tehai_offsetter = new GameObject("OFFSETTER");
        ObjDisp.ObjDispUtil.attachToParent_Origin(l_tehai_offsetter, in_cfg.layout[(int)LayoutCategory.Tehai]);
        in_cfg.layout[(int)LayoutCategory.TehaiOffsetter] = l_tehai_offsetter;

        in_cfg.layout[(int)LayoutCategory.Sutehai] = in_gobj.transform.Find(DispManager.prefab_layout_sutehai).gameObject;

        in_cfg.layout[(int)LayoutCategory.Nakihai] = in_gobj.transform.Find(DispManager.prefab_layout_nakihai).gameObject;
        GameObject l_nakihai_offsetter = new GameObject("OFFSETTER");
        ObjDisp.ObjDispUtil.attachToParent_Origin(l_nakihai_offsetter, in_cfg.layout[(int)LayoutCategory.Nakihai]);
        in_cfg.layout[(int)LayoutCategory.NakihaiOffsetter] = l_nakihai_offsetter;
    }
    #endregion

	#region インターフェース
	public static void overwriteRecoveryType(TehaiRecoveryType in_recovery_type)
	{
		// NO_RECOVERY and any undefined value clear all flags; SEARCH sets only search;
		// SEARCH_OVERWRITE_RIGHTEND sets all three; OVERWRITE_RIGHTEND sets overwrite and
		// rightend.
		switch (in_recovery_type) {
			case TehaiRecoveryType.NO_RECOVERY:
			default: {
				m_recovery_search = false;
				m_recovery_overwrite = false;
				m_recovery_rightend = false;
			}
			break;

			case TehaiRecoveryType.SEARCH: {
				m_recovery_search = true;
				m_recovery_overwrite = false;
				m_recovery_rightend = false;
			}
			break;
            
			case TehaiRecoveryType.SEARCH_OVERWRITE_RIGHTEND: {
				m_recovery_search = true;
				m_recovery_overwrite = true;
				m_recovery_rightend = true;
			}
			break;

			case TehaiRecoveryType.OVERWRITE_RIGHTEND: {
				m_recovery_search = false;
				m_recovery_overwrite = true;
				m_recovery_rightend = true;
			}
			break;
		}
	}
	#endregion

	#region インターフェース参照
	/// <summary>
	/// Decided once in Awake by the shader support probe.
	/// </summary>
	public static TexturedShadowGrade TEXTURED_SHADOW_GRADE { get { return textured_shadow_grade; } }
	public static bool checkTehaiRecoveryEnable_SEARCH() { return m_recovery_search; }
	public static bool checkTehaiRecoveryEnable_OVERWRITE() { return m_recovery_overwrite; }
	public static bool checkTehaiRecoveryEnable_RIGHTEND() { return m_recovery_rightend; }
	public static bool checkHandEnable() { return hand_enable; }
	public static float getDummyMotionDefaultLength() { return m_dummy_mot_wait; }
	public static bool checkCutinEnable() { return cutin_enable; }
	public static TargetType getTargetType() { return target_type; }
	public static bool checkUseHandPaiPlane() { return use_handpai_plane; }
	public static bool checkSkipFollowMotion() { return skip_follow_motion; }
	public static bool checkUseGUI_NakiSelector() { return use_gui_nakisel; }
	public static bool checkDispSeat0Tehai() { return disp_seat0_tehai; }
	public static bool checkAssistEnable(){ return assist_enable; }
    public static ShadowLevel getShadowLevel() { return shadow_level; }
    public static ShaderLevel getGodHandShaderLevel() { return godhand_shader; }
    public static GodhandBlurType getGodHandBlurType() { return godhand_blur_type; }
    public static TakuType getTakuType() { return taku_type; }
	public static void setStartupMode(StartupMode in_mode) {
		startup_mode = in_mode;
		// Only DEFAULT recomputes the table type; TEST_MODE and BOOTLANCHER keep whatever
		// taku_type already holds.
		if (startup_mode == StartupMode.DEFAULT) {
			decideTakuType();
		}
	}
	public static StartupMode getStartupMode(){ return startup_mode; }
	private static void decideTakuType(){
		// Stays Unknown unless the game is a tournament V2 game.
		Tournament.StageID l_cur_stage_id = Tournament.StageID.Unknown;
		if (Tournament.Util.IsTournamentV2Game())
		{
			Menu.TournamentV2ModeMenuData l_menu_data;
			if (MJM.GameModeUtil.IsSanma()) {
				l_menu_data = MJM.UserDataManager.GetData<Menu.TournamentV2ModeMenuData>(MJM.UserDataType.TournamentV2ModeMenuData3ma);
			} else {
				l_menu_data = MJM.UserDataManager.GetData<Menu.TournamentV2ModeMenuData>(MJM.UserDataType.TournamentV2ModeMenuDataTon);
			}
			// With saved menu data, the schedule's current stage is used; without it, the recovery
			// stage id is used.
			if (l_menu_data != null) {
				l_cur_stage_id = l_menu_data.Schedule.CurrentStageID;
			} else {
				l_cur_stage_id = Tournament.Util.StageID_ForRecover;
			}
		}

		// Checked in order: any known tournament stage, then sanma, then hanchan, otherwise tonpu.
		if (l_cur_stage_id != Tournament.StageID.Unknown) {
			taku_type = DispConfig.TakuType.RAXA00_TOUR;
		} else if (MJM.GameModeUtil.IsSanma()) {
			taku_type = DispConfig.TakuType.RAXA00_SANMA;
		} else if (MJM.GameModeUtil.IsHanchan()) {
			taku_type = DispConfig.TakuType.RAXA00_HANCHAN;
		} else { 
			taku_type = DispConfig.TakuType.RAXA00_TONPU;
		}
	}
	public static Color getTakuColor(TakuType in_taku_type) {		
		switch (in_taku_type) {
			// default shares the TONPU branch, so an undefined value gets the TONPU colour.
			case TakuType.RAXA00_TONPU: default: { return RAXA_COLOR_TONPU; }
			case TakuType.RAXA00_SANMA: { return RAXA_COLOR_SANMA; }
			case TakuType.RAXA00_HANCHAN: { return RAXA_COLOR_HANCHAN; }
			case TakuType.RAXA00_TOUR: { return RAXA_COLOR_TOUR; }
		}
	}
	public static MJM.PaiNum[] getAllPainumList() {
		// A new array is built on each call, so callers may change it; it holds 37 entries: man,
		// sou and pin 1 to 9, seven honours, then three 5R entries.
		MJM.PaiNum[] l_list = { 
			MJM.PaiNum.PN_MAN_1, MJM.PaiNum.PN_MAN_2, MJM.PaiNum.PN_MAN_3, MJM.PaiNum.PN_MAN_4, MJM.PaiNum.PN_MAN_5, MJM.PaiNum.PN_MAN_6, MJM.PaiNum.PN_MAN_7, MJM.PaiNum.PN_MAN_8, MJM.PaiNum.PN_MAN_9, 
			MJM.PaiNum.PN_SOU_1, MJM.PaiNum.PN_SOU_2, MJM.PaiNum.PN_SOU_3, MJM.PaiNum.PN_SOU_4, MJM.PaiNum.PN_SOU_5, MJM.PaiNum.PN_SOU_6, MJM.PaiNum.PN_SOU_7, MJM.PaiNum.PN_SOU_8, MJM.PaiNum.PN_SOU_9, 
			MJM.PaiNum.PN_PIN_1, MJM.PaiNum.PN_PIN_2, MJM.PaiNum.PN_PIN_3, MJM.PaiNum.PN_PIN_4, MJM.PaiNum.PN_PIN_5, MJM.PaiNum.PN_PIN_6, MJM.PaiNum.PN_PIN_7, MJM.PaiNum.PN_PIN_8, MJM.PaiNum.PN_PIN_9, 
			MJM.PaiNum.PN_TON, MJM.PaiNum.PN_NAN, MJM.PaiNum.PN_SHA, MJM.PaiNum.PN_PEI, MJM.PaiNum.PN_HAKU, MJM.PaiNum.PN_HATSU, MJM.PaiNum.PN_CHUN, MJM.PaiNum.PN_MAN_5R, MJM.PaiNum.PN_SOU_5R, MJM.PaiNum.PN_PIN_5R };
		return l_list;
	}
	#region 牌マスクの色設定

	//!< 牌マスクの色指定
	public static Color getPaiMaskColor(PaiMaskType in_type) {
		// Starts as white so that NONE and unlisted types need no case.
		Color l_color = DEFAULT_COLOR;
		switch (in_type) {
			case PaiMaskType.DORA_PAI:		l_color = DORA_PAI_COLOR; break;
			case PaiMaskType.SAME_PAI:		l_color = SAME_PAI_COLOR; break;
			case PaiMaskType.GENBUTSU:		l_color = GENBUTSU_COLOR; break;
			case PaiMaskType.ANZEN_PAI:		l_color = ANZEN_PAI_COLOR; break;
			case PaiMaskType.TSUMOGIRI:		
			case PaiMaskType.UNSELECTABLE:
			case PaiMaskType.YAKUNASHI:		l_color = TSUMOGIRI_COLOR; break;
			case PaiMaskType.TSUMOGIRI_DORA:l_color = TSUMOGIRI_DORA_COLOR; break;
		}
		return l_color;
	}

	#endregion
	#endregion

	#region フィールド参照
	
	static UnityEngine.Vector3 pai_size;
	static UnityEngine.Color shadow_color;
	static float shadow_alpha_offset;
	static UnityEngine.Vector3 shadow_light_pos;
	static bool hand_enable;
	#pragma warning disable
	static float m_dummy_mot_wait;
	static bool cutin_enable;
	static TargetType target_type;
	static bool use_handpai_plane;
	static bool skip_follow_motion;
	static bool use_gui_nakisel;
	static bool disp_seat0_tehai;
	static bool assist_enable;
	static ShadowLevel shadow_level;
	static ShaderLevel godhand_shader;
	static GodhandBlurType godhand_blur_type;
	static TakuType taku_type;
	static StartupMode startup_mode;
	static UnityEngine.Vector3[] m_naki_size;

	static bool m_recovery_search;
	static bool m_recovery_overwrite;
	static bool m_recovery_rightend;
    static TexturedShadowGrade textured_shadow_grade;

    /// <summary>
    /// Sized SeatMax but its entries stay null until createLayout runs, which is why
    /// getSeatLayoutInner checks each entry for null.
    /// </summary>
    private static SeatConfig[] seat_config = new SeatConfig[SeatMax];
    private static SeatConfig[] cutin_seat_config = new SeatConfig[SeatMax];
    static GameObject m_layout;
    static GameObject m_cutin_layout;
	
	#pragma warning restore
	#endregion

    #region フィールド操作
    private static GameObject getSeatLayoutInner(int seat, LayoutCategory category, LayoutID in_layout_id) {
        // An out-of-range seat logs an error, pauses the editor through Debug.Break and returns
        // null.
        if (seat < 0 || seat >= SeatMax) {
            Debug.LogError("illegal seat num.");
            Debug.Break();
            return null;
        }
        if (category < 0 || category >= LayoutCategory.Max) {
            Debug.LogError("illegal category.");
            Debug.Break();
            return null;
        }
        if (in_layout_id == DispConfig.LayoutID.CUTIN_SPACE) {
			// A null entry means Awake has not built the table yet, so null is returned without an
			// error.
			if (cutin_seat_config[seat] == null) {
				return null;
			}
            return cutin_seat_config[seat].layout[(int)category];
        }
        
		if (seat_config[seat] == null) {
			return null;
		}

        return seat_config[seat].layout[(int)category];
    }

    /// <summary>
    /// Empties only the cut-in tehai, sutehai and nakihai containers. The OFFSETTER children are
    /// emptied but kept, because the seat table still returns them.
    /// </summary>
    public static void sweepCutinObjects() {
        // For each seat only the three cut-in containers are cleared; the normal tree is left as
        // it is.
        for (int i=0; i<SeatMax; ++i) {
            GameObject l_cg_tehai = DispConfig.getLayoutTehai(i, DispConfig.LayoutID.CUTIN_SPACE);
            sweepChildren(l_cg_tehai);

            GameObject l_cg_sutehai = DispConfig.getLayoutSutehai(i, DispConfig.LayoutID.CUTIN_SPACE);
            sweepChildren(l_cg_sutehai);

            GameObject l_cg_nakihai = DispConfig.getLayoutNakihai(i, DispConfig.LayoutID.CUTIN_SPACE);
            sweepChildren(l_cg_nakihai);
        }
    }

    private static void sweepChildren(GameObject in_parent) {
        if (in_parent == null) return;
        // The count is read once; Object.Destroy takes effect later in the frame, so the children
        // stay in place and indices stay valid during the loop.
        int l_children = in_parent.transform.childCount;
        for (int i = 0; i < l_children; ++i) {
			GameObject l_obj = in_parent.transform.GetChild(i).gameObject;
			// 何か変なところにねじ込んだりしている場合に地味に回してあげないと消しきれなくなっちゃう
			if ( l_obj.transform.childCount > 0 ) {
				sweepChildren(l_obj);
			}
			// Any object named OFFSETTER at any depth is kept, since the seat table still returns
			// the offsetters.
			if ( l_obj.name == "OFFSETTER" ) continue;
            UnityEngine.Object.Destroy(l_obj);
        }
    }
    #endregion
}
#endregion
