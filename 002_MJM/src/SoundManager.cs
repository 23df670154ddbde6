/*
 * Routes the program's sound requests through static state that one MonoBehaviour sets up. Awake
 * creates the BGM set-list manager; Start loads one AudioSource prefab per SourceCategory and
 * creates the system SE, system BGM, commentary and item BGM SceneSound sets. The scene SE, scene
 * BGM and motion SE sets are taken from SceneSoundBehaviour components on a "SceneSound" object
 * the first time a load with their tag succeeds, and Update must tick each existing set every
 * frame. Play requests funnel into requestSoundInner, which picks the prefab by category, forwards
 * to SceneSound.requestSound and returns a nonzero serial ID that callers later pass to the
 * isPlaying and stop methods. Item BGM is remembered by item ID, so set lists, which hold only
 * item IDs, can be resolved to a file name and wrap type before playing.
 */
using UnityEngine;
using System.Collections.Generic;
using Sound;
using SoundDebug;
using System.IO;

public class SoundManager : MonoBehaviour
{
	//サウンドデータの所属範囲
	public enum SoundDataScope
	{
		/// <summary>
		/// addAddonSound switches on this value: SCENE sends clips to the scene SE, scene BGM or
		/// item BGM sets, SYSTEM to the system SE set, and SYSTEM_COMMENTARY to the commentary set.
		/// </summary>
		SYSTEM = 0,
		SCENE = 1,
		SYSTEM_COMMENTARY = 2,
	}
	

	//音源種別
	public enum SoundLayer
	{
		/// <summary>
		/// Layers are passed with each request and used when stopping by layer: stopAllSE with its
		/// default argument spares STEP_OVER_SCENES, and stopCommentarySE stops only COMMENTARY.
		/// </summary>
		DEFAULT = 0,		//通常音
		STEP_OVER_SCENES,	//シーン間を跨ぎ再生する音
		COMMENTARY,			//実況
		MAX
	}
	
	/// <summary>
	/// Each member's name, taken through ToString in Start, completes the prefab path, and its
	/// integer value indexes m_audio_source. For example, SE_3D loads "Sound/AudioSource_SE_3D"
	/// into slot 1. MAX sizes the array, so a new category has to be placed before MAX and needs a
	/// matching prefab.
	/// </summary>
	public enum SourceCategory
	{
		SE_2D			= 0,
		SE_3D			= 1,
		BGM				= 2,
		JINGLE			= 3,
		CHARA_VOICE		= 4,
		SYSTEM_VOICE	= 5,
		COMMENT_VOICE	= 6,
		CHARA_VOICE_SP	= 7,
		YAKU_VOICE		= 8,
		MAX				= 9,
	}
	
	/// <summary>
	/// This folder is relative to a Resources folder, because Start loads the prefabs through
	/// Resources.Load.
	/// </summary>
	static private readonly string SOUND_ROOT_PATH = "Sound";
	//AudioSourceインスタンス用プレハブへのパス
	static private readonly string AUDIO_SOURCE_PREFAB_PREFIX = SOUND_ROOT_PATH + "/AudioSource_";

	//SCENE ロード用タグ
	static private readonly string SCENE_SOUND_TAG_SE = "SCENE_SE";
	/// <summary>
	/// These tags, together with SCENE_SE above, are compared with SceneSoundBehaviour.m_name to
	/// choose a component, and clearSceneSoundRef compares against them to decide which reference
	/// to drop.
	/// </summary>
	static private readonly string SCENE_SOUND_TAG_BGM = "SCENE_BGM";
	static private readonly string SCENE_SOUND_TAG_MOTION_SE = "SCENE_MOT_SE";
	
	//サウンドのデフォルトタイムアウト(秒)
	public static readonly float SOUND_DEFAULT_TIMEOUT = 10.00f;

	//AudioSourceインスタンス用プレハブまでの配列
    static private GameObject[] m_audio_source = null;
    
    //システムSEデータ
    static SceneSound m_system_se = null;
    //シーンSEデータ(Motionがトリガーしたものの音含む)
    static SceneSound m_ref_scene_se = null;
	// Mscene_motionSEデータ
	static SceneSound m_ref_scene_motion_se = null;
    
    //システムBGMデータ
    static SceneSound m_system_bgm = null;
    //シーンBGMデータ
    static SceneSound m_ref_scene_bgm = null;
    
    //システムコメンタリーSEデータ
    static SceneSound m_system_commentary = null;
    
    //ItemBGMデータ(グループ全部まるめ)
    static SceneSound m_item_bgm = null;
	//ItemBGMリスト(Item.BGMにて参照)
	static private Dictionary<uint, AddonSoundInfo> m_loaded_item_bgm_info = null;
	//	ロード済み情報
	public static Dictionary<uint, AddonSoundInfo> LoadedItemBgmInfo
	{
		// Returns the same dictionary instance that addItemBGM fills, not a copy, so a caller that
		// changes it changes every lookup here. It is null until Start has run.
		get
		{
			return m_loaded_item_bgm_info;
		}
	}
	
	/// <summary>
	/// set list情報
	/// </summary>
	static BgmSetListManager m_bgm_setlist_manager = null;
	
    /// <summary>
    /// Serial counter for request IDs. Start sets it to 1, and requestSoundInner advances it only
    /// after a request succeeds, because 0 is the failure value.
    /// </summary>
    private static int m_unique_id;
	
	/// <summary>
	/// Holds the info of each addon added with SCENE scope. requestSceneAddonSound searches it by
	/// file name to decide between BGM and SE playback, and clearSceneAddonSoundInfo empties it.
	/// </summary>
	private static List<AddonSoundInfo> m_scene_sound_list = new List<AddonSoundInfo>();
	
	//デバッグ用 
	private static DebugDispSound m_debug_disp = null;

    /// <summary>
    /// コンポーネント初期化
    /// </summary>
    void Awake()
    {
		// Created in Awake rather than Start, so the set-list methods already have a manager while
		// the sound sets are still null.
		m_bgm_setlist_manager = new BgmSetListManager();
    }
	
    // Use this for initialization
	//이벤트 함수(시작시 호출)
    void Start()
    {
		// One slot per category, MAX = 9 slots, indexed by the category's integer value.
		m_audio_source = new GameObject[(int)SourceCategory.MAX];
		
		for(int t_index = 0; t_index < m_audio_source.Length; t_index++) {
			// A missing prefab makes Resources.Load return null, and the slot stays null;
			// requestSoundInner later passes that null GameObject on to requestSound unchanged.
			string t_soundSourcePath = ((SourceCategory)t_index).ToString();
			m_audio_source[t_index] = Resources.Load(AUDIO_SOURCE_PREFAB_PREFIX + t_soundSourcePath ) as GameObject;
			if(m_audio_source[t_index] == null) {
			}
      }
		
        m_system_se = new SceneSound();
        if (m_system_se != null)
        {
            // The system SE set is filled from SoundDefines.SYSTEM_SE_PATH at startup. The other
            // three system-level sets start empty and are filled by later load or add calls.
            m_system_se.addPathSounds(SoundDefines.SYSTEM_SE_PATH);
        }
        
        m_system_bgm = new SceneSound();
        
        m_system_commentary = new SceneSound();
        
        m_item_bgm = new SceneSound();
		// The load history is created here. getItemBgmInfo_FromLoadHistory, unloadUnusedItemBgm
		// and requestSetListBgm read it without a null check, so they need Start to have run
		// first.
		m_loaded_item_bgm_info = new Dictionary<uint, AddonSoundInfo>();
		
		m_debug_disp = new DebugDispSound();
		
		// Starts at 1 because requestSoundInner and its callers use 0 to mean a failed request.
		m_unique_id = 1;
    }

	// 毎フレーム処理(毎フレーム呼ばれる)
    void Update()
    {
        //毎フレーム呼ばないとだめ！
        if (m_system_se != null)
        {
            // The four system-level sets exist once Start has run, while the three scene
            // references stay null until a scene load assigns them, so every tick is guarded.
            m_system_se.update();
        }

        if (m_system_bgm != null)
        {
            m_system_bgm.update();
        }

        if (m_system_commentary != null)
        {
            m_system_commentary.update();
        }

        if (m_item_bgm != null)
        {
            m_item_bgm.update();
        }

        if (m_ref_scene_se != null)
        {
            m_ref_scene_se.update();
        }

        if (m_ref_scene_bgm != null)
        {
            m_ref_scene_bgm.update();
        }

        if (m_ref_scene_motion_se != null)
        {
            m_ref_scene_motion_se.update();
        }
        
        // Placed after every set has been updated this frame, so any set that reads the config's
        // volume-changed state in its update sees it before it is reset for the next frame.
        Config.ConfigWatcher.ResetVolChanged();
    }
    
    void OnDestroy()
    {
    }

	/// <summary>
	/// システムサウンドのロードにファイルを追加
	/// </summary>
	/// <param name="in_audio_clip">IN 追加するオーディオファイルのクリップ</param>
	public static void addSystemSoundFile(AudioClip in_audio_clip)
	{
		// Does nothing before Start, while the system SE set is still null.
		if (m_system_se != null)
		{
			m_system_se.addAudioClip(in_audio_clip);
		}
	}
	
	/// <summary>
	/// シーン用サウンドコンポーネント探し
	/// </summary>
	/// <returns>見つかったシーン用サウンドコンポーネント</returns>
	private static SceneSoundBehaviour[] searchSceneSoundComponents()
	{
		// GameObject.Find matches an active object by exact name. When there is none, every scene
		// load and add method below ends up returning null or false.
		GameObject t_sceneSound = GameObject.Find("SceneSound");
		if (t_sceneSound == null)
		{
			return null;
		}
		return t_sceneSound.GetComponents<SceneSoundBehaviour>();
	}
	
	/// <summary>
	/// サウンド追加可能なコンポーネントを返す
	/// </summary>
	/// <returns>サウンド追加可能なコンポーネント</returns>
	private static SceneSoundBehaviour searchSceneSoundComponentToAddSound(string in_sound_tag)
	{
		// Returns null when there is no "SceneSound" object or when every component on it is
		// loaded under a different tag.
		SceneSoundBehaviour[] t_sound_behavior = searchSceneSoundComponents();
		
		if (t_sound_behavior == null)
		{
			return null;
		}
		
		//ロード済みでかつ、対象のタグのものがあるか探す。
		//この条件を満たすものがあった場合、それを返す。
		//なければ、未ロードのものを探し、返す
		foreach (SceneSoundBehaviour t_sound_behaviour in t_sound_behavior)
		{
			// The first pass reuses a component already loaded under the same tag, so repeated
			// loads for one tag pile into one SceneSound.
			if (!t_sound_behaviour.isLoaded())
			{
				continue;
			}
			
			if (t_sound_behaviour.m_name == in_sound_tag)
			{
				return t_sound_behaviour;
			}
		}

		//同じタグがない場合、未ロードの物を返す。(ロード済み、タグ違いはスキップ)
		foreach (SceneSoundBehaviour t_sound_behaviour in t_sound_behavior)
		{
			// The second pass returns the first unloaded component. For example, with components A
			// (loaded, "SCENE_BGM") and B (unloaded), a request for "SCENE_SE" finds nothing in
			// the first pass and gets B here.
			if (t_sound_behaviour.isLoaded())
			{
				continue;
			}
			return t_sound_behaviour;
		}

		return null;
	}
	
    //ロード実処理
    /// <summary>
    /// 指定されたパスから音をすべて読み込む
    /// </summary>
    /// <param name="in_sound_tag">IN: タグ名</param>
    /// <param name="in_load_path">IN: 読み込み対象ディレクトリのパス</param>
    /// <returns>成功したらSCENE。失敗したらnull</returns>
	public static SceneSound loadSceneSoundInner(string in_sound_tag, string in_load_path)
	{
		// The tag both picks the component and is handed to addPathSounds with the load path. The
		// returned SceneSound is the component's own set, which the load methods below store in
		// their static reference.
		SceneSoundBehaviour t_sound_behaviour = searchSceneSoundComponentToAddSound(in_sound_tag);
		
		if (t_sound_behaviour != null)
		{
			t_sound_behaviour.addPathSounds(in_sound_tag, in_load_path);
			return t_sound_behaviour.getSceneSoundRef();
		}
		
		return null;
	}

	/// <summary>
	/// ファイル指定ロード
	/// </summary>
	/// <param name="in_sound_tag">IN サウンドタグ</param>
	/// <param name="in_load_file">IN ロード対象(フルパス)</param>
	/// <returns>成功時SCENEサウンド。失敗時null</returns>
	public static SceneSound addSceneSoundFile(string in_sound_tag, string in_load_file)
	{
		SceneSoundBehaviour t_sound_behaviour = searchSceneSoundComponentToAddSound(in_sound_tag);
		if (t_sound_behaviour != null)
		{
			// Same choice of component as a path load, but adds a single file given by full path.
			t_sound_behaviour.addSoundFile(in_sound_tag, in_load_file);
			return t_sound_behaviour.getSceneSoundRef();
		}
		return null;
	}

	/// <summary>
	/// アセットバンドルから指定したファイルを追加する
	/// </summary>
	/// <param name="in_sound_tag">IN サウンドタグ</param>
	/// <param name="in_bundle">IN アセットバンドル</param>
	/// <param name="in_dst_name_list">IN 追加対象ファイルのリスト</param>
	/// <returns>成功したらSCENEサウンド、失敗したらnull</returns>
	public static SceneSound addSceneSoundInner_AssetBundle(string in_sound_tag, AssetBundle in_bundle, List<string> in_dst_name_list)
	{
		SceneSoundBehaviour t_sound_behaviour = searchSceneSoundComponentToAddSound(in_sound_tag);
		if (t_sound_behaviour != null)
		{
			// Here the tag is used only to pick the component; addAssetBundleSounds receives just
			// the bundle and the list of asset names.
			t_sound_behaviour.addAssetBundleSounds(in_bundle, in_dst_name_list);
			return t_sound_behaviour.getSceneSoundRef();
		}
		return null;
	}
	
	/// <summary>
	/// クリップを指定を追加する
	/// </summary>
	/// <param name="in_audio_clip">IN オーディオクリップ</param>
	/// <returns>成功したらSCENEのSound、失敗したらnull</returns>
	public static SceneSound addSceneSoundFile(string in_sound_tag, AudioClip in_audio_clip)
	{
		SceneSoundBehaviour t_sound_behaviour = searchSceneSoundComponentToAddSound(in_sound_tag);
		
		if (t_sound_behaviour != null)
		{
			// Here too the tag only picks the component; addAudioClip receives only the clip.
			t_sound_behaviour.addAudioClip(in_audio_clip);
			return t_sound_behaviour.getSceneSoundRef();
		}
		return null;
	}

	/// <summary>
	/// SCENEのSEをロード
	/// </summary>
	/// <param name="in_load_path">IN カテゴリ毎のルートパス</param>
	/// <returns>成功時true。失敗時false</returns>
    public static bool loadSceneSE(string in_load_path)
    {
		// Keeps the first SceneSound it gets. Later successful loads do not replace it, and after
		// clearSceneSoundRef the next successful load sets it again.
		SceneSound t_sound = loadSceneSoundInner(SCENE_SOUND_TAG_SE, in_load_path);
		if (t_sound == null)
		{
			return false;
		}
		
		if (m_ref_scene_se == null) {
			m_ref_scene_se = t_sound;
		}
		
		return true;
    }
	
	
	/// <summary>
	/// システムBGMをロードする
	/// </summary>
	/// <param name="in_load_path">IN カテゴリ毎のルートパス</param>
	/// <returns>成功時true。失敗時false</returns>
    public static bool loadSystemBGM(string in_load_path)
    {
		// Returns true on every path, including before Start when the system BGM set is still null
		// and nothing is loaded.
		if (m_system_bgm != null)
        {
            m_system_bgm.addPathSounds(in_load_path);
        }
        
        return true;
    }
    
    /// <summary>
    /// システムBGMの開放
    /// </summary>
    /// <returns>成功時true。失敗時false</returns>
    public static bool disposeSystemBGM()
    {
		if (m_system_bgm != null)
		{
        	// Stops before disposing. The set object itself is kept, so a later loadSystemBGM can
        	// refill it.
        	m_system_bgm.stopAllSounds();
        	m_system_bgm.disposeSounds();
		}

        return true;
	}

	/// <summary>
	/// アイテムのBGMを追加する
	/// </summary>
	/// <param name="in_item_id">IN アイテムID</param>
	/// <param name="in_bgm_info">IN BGM情報</param>
	/// <param name="in_clip">IN 追加するクリップ</param>
	/// <returns>成功したらtrue、失敗したらfalse</returns>
	public static bool addItemBGM(uint in_item_id, AddonSoundInfo in_bgm_info, AudioClip in_clip)
	{
		if (m_item_bgm != null) {
			// The clip is added even when this item ID was already recorded.
			m_item_bgm.addAudioClip(in_clip);
		}
		// For a repeated ID, the first info stays and later ones are dropped. The method returns
		// true on every path.
		if (m_loaded_item_bgm_info != null && !m_loaded_item_bgm_info.ContainsKey(in_item_id))
		{
			m_loaded_item_bgm_info.Add(in_item_id, in_bgm_info);
		}
		
		return true;
	}
	
	/// <summary>
	/// ロード履歴から指定アイテムのBGM情報を取得する
	/// </summary>
	/// <param name="in_item_id">IN アイテムID</param>
	/// <param name="out_info">OUT BGM情報</param>
	/// <returns>取得できたらtrue、できなかったらfalse</returns>
	public static bool getItemBgmInfo_FromLoadHistory(uint in_item_id, out AddonSoundInfo out_info)
	{
		// Reads the dictionary without a null check, so this needs Start to have run.
		return m_loaded_item_bgm_info.TryGetValue(in_item_id, out out_info);
	}

	/// <summary>
	/// 指定されていないItem.BGMを開放する
	/// </summary>
	/// <param name="in_using_sound_name_list">IN 使用するサウンドの名前リスト</param>
	/// <returns>成功したらtrue。失敗したらfalse</returns>
	private static bool disposeUnusedItemBGM(List<string> in_using_sound_name_list)
	{
		if (m_item_bgm != null)
		{
			// Every item BGM is stopped first, including those that are kept.
			m_item_bgm.stopAllSounds();
			List<string> t_dispose_list = new List<string>();
			List<string> t_sound_list = m_item_bgm.getAllSoundNames();
			
			//使用されていないものを開放対象にする。
			foreach (string t_sound_name in t_sound_list)
			{
				// For example, with loaded names {a, b, c} and a using list {b}, a and c are
				// collected for disposal, and b stays loaded but stopped.
				if (in_using_sound_name_list.Contains(t_sound_name))
				{
					continue;
				}
				
				t_dispose_list.Add(t_sound_name);
			}
		
			//リストにあるBGMは開放します。
			foreach (string t_disposeSound in t_dispose_list)
			{
				// Names are collected in the first loop and disposed in this second one, so
				// disposeSound never runs while t_sound_list is being enumerated.
				m_item_bgm.disposeSound(t_disposeSound);		
			}
		}

		return true;
	}
	
	/// <summary>
	/// 指定されていないアイテムのBGMを開放する
	/// </summary>
	/// <param name="in_using_item_id_list">IN 使用されているアイテムIDのリスト</param>
	/// <returns>成功したらtrue。失敗したらfalse</returns>
	public static bool unloadUnusedItemBgm(List<uint> in_using_item_id_list)
	{
		if (m_item_bgm == null)
		{
			return false;
		}
		
		// Converts item IDs to file names through the load history. IDs missing from the history
		// add no name, so their BGM counts as unused and is disposed.
		List<string> t_using_sound_name_list = new List<string>();
		foreach (uint t_id in in_using_item_id_list)
		{
			AddonSoundInfo t_info;
			if (!m_loaded_item_bgm_info.TryGetValue(t_id, out t_info))
			{
				continue;
			}
			
			t_using_sound_name_list.Add(t_info.FILE_NAME);
		}

		// The history entries themselves are not removed, so an ID whose clip was disposed still
		// resolves to its info; checkItemBgmIsLoaded relies on getClip to notice the missing clip.
		disposeUnusedItemBGM(t_using_sound_name_list);
		return true;
	}

    /// <summary>
    /// アイテムのBGMをすべて開放。
    /// </summary>
    /// <returns>成功時true。失敗時false</returns>
    public static bool disposeAllItemBGM()
    {
		// The streaming assets are released before the clips. m_loaded_item_bgm_info is not
		// cleared here.
		BgmItemLoader.DisposeStreamingAssets();
		
		if (m_item_bgm != null)
		{
	        m_item_bgm.stopAllSounds();
	        m_item_bgm.disposeSounds();
		}

        return true;
    }
	
	/// <summary>
	/// サウンドがロードされたかを確認する
	/// </summary>
	/// <param name="in_sound_name">IN 名前</param>
	/// <returns>成功時true。失敗時false</returns>
	public static bool isItemBGMLoaded(string in_sound_name)
	{
		if (m_item_bgm == null)
		{
			return false;
		}
		
		// Any non-null clip returned under this name counts as loaded.
		AudioClip t_clip = m_item_bgm.getClip(in_sound_name, true);
		
		if (t_clip == null)
		{
			return false;
		}
		
		return true;
	}
	
	//セットリストをすべてリセットし、アイテムのBGMを開放する
    public static void resetAllSetList()
    {
    	// When the manager is null the method returns here, and the item BGM is not disposed
    	// either.
    	if (m_bgm_setlist_manager == null) return;
    	m_bgm_setlist_manager.resetAllSetList();
    	
    	disposeAllItemBGM();
    }

    //セットリストを上書きする
    public static void overwriteSetList(BgmSetList[] in_new_setlist)
    {
		if (m_bgm_setlist_manager == null) return;
		m_bgm_setlist_manager.overwriteSetList(in_new_setlist);
    }
    
	/// <summary>
	/// BGM更新
	/// </summary>
	/// <param name="in_setlist_id">IN セットリストのID</param>
	/// <param name="in_kind">IN BGMの種類</param>
	/// <param name="in_item_id">IN アイテムのID</param>
	public static void updateSetListBgm(uint in_setlist_id, BgmKind in_kind, uint in_item_id)
	{
		if (m_bgm_setlist_manager == null) return;
		m_bgm_setlist_manager.setItemID(in_setlist_id, in_kind, in_item_id);
	}
	
	public static BgmSetList[] makeMultipleSetListBgm(uint in_setlist_id, BgmKind in_kind, uint in_item_id, Menu.Item.MultipleBGM in_multiple_bgm)
	{
		if (m_bgm_setlist_manager == null) return null;
		
		// Builds eight new set lists. It only reads the manager, so the result takes effect only
		// if the caller passes it to overwriteSetList.
		BgmSetList[] t_set_list = new BgmSetList[8];

		// Mode decides which indices get the new item: NONE only in_setlist_id, ALL all eight, TON
		// 0 to 3, NAN 4 to 7, and any other value none. For example, TON with index 5 leaves that
		// entry as a plain copy. Under NONE, an in_setlist_id of 8 or more updates no entry.
		for (uint t_index = 0; t_index < 8; t_index++) {
			bool t_enable_update = false;
			
			switch (in_multiple_bgm) {
				case Menu.Item.MultipleBGM.NONE:
					if (t_index == in_setlist_id) {
						t_enable_update = true;
					}
					break;
					
				case Menu.Item.MultipleBGM.ALL:
					t_enable_update = true;
					break;
				
				case Menu.Item.MultipleBGM.TON:
					if (t_index < 4) {
						t_enable_update = true;
					}
					break;

				case Menu.Item.MultipleBGM.NAN:
					if (t_index >= 4) {
						t_enable_update = true;
					}
					break;

				default:
					break;
			}
			
			t_set_list[t_index] = new BgmSetList();
			// Only BGM_DEFAULT and REACH_DEFAULT are copied from the manager; any other kind
			// starts at whatever a new BgmSetList holds, unless in_kind sets it below.
			t_set_list[t_index].setItemID(BgmKind.BGM_DEFAULT, m_bgm_setlist_manager.getItemID(t_index, BgmKind.BGM_DEFAULT));
			t_set_list[t_index].setItemID(BgmKind.REACH_DEFAULT, m_bgm_setlist_manager.getItemID(t_index, BgmKind.REACH_DEFAULT));

			if (t_enable_update) {
				// Written after the copies, so when in_kind is BGM_DEFAULT or REACH_DEFAULT it
				// overrides the copied value.
				t_set_list[t_index].setItemID(in_kind, in_item_id);
			}
		}
		
		return t_set_list;
	}
	
	/// <summary>
	/// BGMクリア
	/// </summary>
	/// <param name="in_setlist_id">IN セットリストのID</param>
	/// <param name="in_kind">IN BGMの種類</param>
	public static void clearSetListBgm(uint in_setlist_id, BgmKind in_kind)
	{
		if (m_bgm_setlist_manager == null) return;
		// Item ID 0 marks an empty slot: requestSetListBgm and checkSetListBgmValid both treat it
		// as having no BGM.
		m_bgm_setlist_manager.setItemID(in_setlist_id, in_kind, 0);
	}
	
	/// <summary>
	/// BGMのアイテムIDを取得する
	/// </summary>
	/// <param name="in_setlist_id">IN セットリストのID</param>
	/// <param name="in_kind">IN BGMの種類</param>
	/// <returns>アイテムのID</returns>
	public static uint getSetListBgmID(uint in_setlist_id, BgmKind in_kind)
	{
		if (m_bgm_setlist_manager == null) return 0;
		return m_bgm_setlist_manager.getItemID(in_setlist_id, in_kind);
	}

	/// <summary>
	/// 引数で渡されたBGM情報を再生する
	/// </summary>
	/// <param name="in_info">IN BGM情報</param>
	/// <param name="in_delay">IN 遅延時間</param>
	/// <returns>成功したらtrue、失敗したらfalse</returns>
	public static bool requestBgm_ByAddonSoundInfo(AddonSoundInfo in_info, float in_delay)
	{
		// Every branch plays through the item BGM set with in_stop_sound left at true, so any
		// current BGM is stopped. INTRO_LOOP passes REWIND_TIME as the loopback distance, and
		// ONE_SHOT plays once.
		if (in_info.WRAP_TYPE == AddonSoundInfo.WrapType.INTRO_LOOP) {
			if (requestItemBGM_IntroLoop(in_info.FILE_NAME, SourceCategory.BGM, in_delay, null, in_info.REWIND_TIME) != 0)
			{
				return true;
			}
		}
		else if (in_info.WRAP_TYPE == AddonSoundInfo.WrapType.ONE_SHOT) {
			// A nonzero request ID means the request succeeded.
			if (requestItemBGM(in_info.FILE_NAME, SourceCategory.BGM, false, in_delay) != 0)
			{
				return true;
			}
		}
		else {
			//loopはループかどうか判断したい際とりあえずtrueでリクエスト。
			if (requestItemBGM(in_info.FILE_NAME, SourceCategory.BGM, true, in_delay) != 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// BGMのリクエスト
	/// </summary>
	/// <param name="in_setlist_id">IN セットリストID</param>
	/// <param name="in_kind">IN BGMの種類</param>
	/// <param name="in_delay">IN 遅延時間</param>
	/// <returns>成功したらtrue、失敗したらfalse</returns>
	public static bool requestSetListBgm(uint in_setlist_id, BgmKind in_kind, float in_delay = 0.00f)
	{
		// Resolves set list slot to item ID, item ID to load-history info, and info to file name
		// and wrap type, in that order. A failure at any step returns false without stopping the
		// current BGM.
		if (m_bgm_setlist_manager == null) return false;
		
		//セットリストからBGM情報取得
		uint t_setlist_bgm_item_id = m_bgm_setlist_manager.getItemID(in_setlist_id, in_kind);
		
		// 0 is the empty-slot value written by clearSetListBgm.
		if (t_setlist_bgm_item_id == 0)
		{	//IDの時点でアウト
			return false;
		}

		//ロード履歴
		AddonSoundInfo t_info;
		// The history supplies the file name and wrap type; without an entry there is nothing to
		// play.
		if (!m_loaded_item_bgm_info.TryGetValue(t_setlist_bgm_item_id, out t_info))
		{	//ロード履歴に存在しないIDは無効
			return false;
		}

		return requestBgm_ByAddonSoundInfo(t_info, in_delay);
	}
	
	/// <summary>
	/// アイテムのBGMのロード状態を確認する
	/// </summary>
	/// <param name="in_item_id">IN アイテムID</param>
	/// <returns>成功したらtrue、失敗したらfalse</returns>
	public static bool checkItemBgmIsLoaded(uint in_item_id)
	{
		// Checks, in order: ID not 0, item set and history both created, history entry present,
		// and clip present in the item set.
		if (in_item_id == 0)
		{
			return false;
		}
		
		if (m_item_bgm == null)
		{
			return false;
		}
		
		if (m_loaded_item_bgm_info == null)
		{
			return false;
		}
		
		AddonSoundInfo t_out_info;
		if (!m_loaded_item_bgm_info.TryGetValue(in_item_id, out t_out_info))
		{	//ロード履歴に存在しないIDは無効
			return false;
		}
		
		// The (bool) cast uses UnityEngine.Object's implicit conversion, which gives false both
		// for a null clip and for one whose object has been destroyed.
		if (!(bool)m_item_bgm.getClip(t_out_info.FILE_NAME, true))
		{	//Loadされていない
			return false;
		}

		return true;
		
	}
	
	/// <summary>
	/// BGMの有効性を確認する
	/// </summary>
	/// <param name="in_setlist_id">IN セットリストのID</param>
	/// <param name="in_kind">IN BGMの種類</param>
	/// <returns>成功したらtrue、失敗したらfalse</returns>
	public static bool checkSetListBgmValid(uint in_setlist_id, BgmKind in_kind)
	{
		if (m_item_bgm == null)
		{
			return false;
		}

		if (m_bgm_setlist_manager == null)
		{
			return false;
		}
		
		// A set-list lookup that yields 0 fails here, before the load check.
		uint in_item_id = m_bgm_setlist_manager.getItemID(in_setlist_id, in_kind);
		if (in_item_id == 0)
		{
			return false;
		}

		return checkItemBgmIsLoaded(in_item_id);
	}

	/// <summary>
	/// SCENEにてBGMをロード
	/// </summary>
	/// <param name="in_load_path">IN カテゴリ毎のルートパス</param>
	/// <returns>成功時true。失敗時false</returns>
	public static bool loadSceneBGM(string in_load_path)
	{
		// Same first-result rule as loadSceneSE, applied to the scene BGM reference.
		SceneSound t_sound = loadSceneSoundInner(SCENE_SOUND_TAG_BGM, in_load_path);
		if (t_sound == null)
		{
			return false;
		}
		
		if (m_ref_scene_bgm == null)
		{
			m_ref_scene_bgm = t_sound;
		}
		return true;
	}
	
	/// <summary>
	/// SCENEにてBGMを追加ロード
	/// </summary>
	/// <param name="in_load_file">IN ロード対象ファイル</param>
	/// <returns>成功時true。失敗時false</returns>
	public static bool addSceneBGM(string in_load_file)
	{
		// Adds one file through the component chosen for the BGM tag, and fills m_ref_scene_bgm
		// only if it is still empty.
		SceneSound t_sound = addSceneSoundFile(SCENE_SOUND_TAG_BGM, in_load_file);
		if (t_sound == null)
		{
			return false;
		}
		
		if (m_ref_scene_bgm == null)
		{
			m_ref_scene_bgm = t_sound;
		}
		return true;
	}
	
	/// <summary>
	/// SCENEのMOTIONのSEをロード
	/// </summary>
	/// <param name="in_load_path">IN カテゴリ毎のルートパス</param>
	/// <returns>成功時true。失敗時false</returns>
	public static bool loadSceneMotionSE(string in_load_path)
	{
		// Same first-result rule as loadSceneSE, applied to the motion SE reference.
		SceneSound t_sound = loadSceneSoundInner(SCENE_SOUND_TAG_MOTION_SE, in_load_path);
		if (t_sound == null)
		{
			return false;
		}
		
		if (m_ref_scene_motion_se == null) {
			m_ref_scene_motion_se = t_sound;
		}
		
		return true;
    }
	
	/// <summary>
	/// アセットバンドルを指定してファイルをロードする(汎用SE用)
	/// </summary>
	/// <param name="in_asset_bundle">IN アセットバンドル</param>
	/// <param name="in_dst_name_list">指定するファイルのリスト</param>
	/// <returns>成功時true。失敗時false</returns>
	public static bool addSceneSE_AssetBundle(AssetBundle in_asset_bundle, List<string> in_dst_name_list)
	{
		// Asset bundle counterpart of loadSceneSE that adds only the named assets; it fills
		// m_ref_scene_se only if it is still empty.
		SceneSound t_sound = addSceneSoundInner_AssetBundle(SCENE_SOUND_TAG_SE, in_asset_bundle, in_dst_name_list);
		if (t_sound == null)
		{
			return false;
		}
		
		if (m_ref_scene_se == null)
		{
			m_ref_scene_se = t_sound;
		}
		
		return true;
	}
	
	/// <summary>
	/// 参照されているサウンドをクリアする。
	/// </summary>
	/// <param name="in_tag">IN タグ</param>
	public static void clearSceneSoundRef(string in_tag)
	{
		// Only drops the manager's reference; nothing is stopped or disposed. Afterwards, requests
		// for that tag return 0 and Update skips the set until a later load sets it again. Unknown
		// tags are ignored.
		if (in_tag == SCENE_SOUND_TAG_SE)
		{
			m_ref_scene_se = null;
		}
		else if (in_tag == SCENE_SOUND_TAG_BGM)
		{
			m_ref_scene_bgm = null;
		}
		else if (in_tag == SCENE_SOUND_TAG_MOTION_SE)
		{
			m_ref_scene_motion_se = null;
		}
	}

	/// <summary>
	/// システムSEを鳴らす
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_source_category">IN サウンドのカテゴリ</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <returns>リクエストした時の通し番号</returns>
	public static int requestSystemSE(string in_sound_name, SourceCategory in_source_category = SourceCategory.SE_2D, bool in_is_loop = false, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null)
	{
		// m_audio_source is null until Start runs, so a request made earlier returns 0.
		if (m_audio_source == null)
		{
			return 0;
		}

		return requestSoundInner(m_system_se, in_sound_name, SoundLayer.DEFAULT, in_is_loop, in_delay_time, in_source_category, Vector3.zero, in_end_delegate);
	}

	/// <summary>
	/// システム実況SEを鳴らす
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <returns>リクエストした通し番号</returns>
	public static int requestSystemCommentarySE(string in_sound_name)
	{
		// Uses the COMMENTARY layer and the COMMENT_VOICE prefab with no loop and no delay, so
		// stopCommentarySE can stop it apart from other SE.
		return requestSoundInner(m_system_commentary, in_sound_name, SoundLayer.COMMENTARY, false, 0.00f, SourceCategory.COMMENT_VOICE, Vector3.zero, null);
	}
	
	/// <summary>
	/// システム実況SEを開放する
	/// </summary>
	/// <returns>成功したらtrue</returns>
	public static bool disposeSystemCommentarySE()
	{
		if (m_system_commentary != null)
		{
			m_system_commentary.stopAllSounds();
			m_system_commentary.disposeSounds();
		}
		return true;
	}

	/// <summary>
	/// システムSEを鳴らす(シーンを跨いで再生できる)
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <returns>リクエストした時の通し番号</returns>
	public static int requestSystemSE_StepOverScenes(string in_sound_name, bool in_is_loop = false, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null)
	{
		if (m_audio_source == null)
		{
			return 0;
		}
	
		// Uses the same system SE set but the STEP_OVER_SCENES layer, so stopAllSE called with its
		// default argument leaves it playing.
		return requestSoundInner(m_system_se, in_sound_name, SoundLayer.STEP_OVER_SCENES, in_is_loop, in_delay_time, SourceCategory.SE_2D, Vector3.zero, in_end_delegate);	
	}

	/// <summary>
	/// SCENEのSEを鳴らす
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_source_category">IN サウンドのカテゴリ</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <returns>リクエストした時の通し番号</returns>
	public static int requestSceneSE(string in_sound_name, SourceCategory in_source_category = SourceCategory.SE_2D, bool in_is_loop = false, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null)
	{
		// Plays on the DEFAULT layer through the shared inner path.
		return requestSceneSE_Inner(in_sound_name, in_source_category, SoundLayer.DEFAULT, in_is_loop, in_delay_time, in_end_delegate);
    }
	
	/// <summary>
	/// コメンタリーを停止させる
	/// </summary>
	public static void stopCommentarySE()
	{
		// Stops the COMMENTARY layer in all four SE sets and leaves the other layers playing.
		stopLayerSE(SoundLayer.COMMENTARY);
	}

    /// <summary>
    /// SCENEのSEを鳴らす 内部処理
    /// </summary>
    /// <param name="in_sound_name">IN サウンド名</param>
    /// <param name="in_source_category">IN サウンドのカテゴリ</param>
    /// <param name="in_layer">IN サウンドの割当レイヤー</param>
    /// <param name="in_is_loop">IN サウンドをループさせるか</param>
    /// <param name="in_delay_time">IN 遅延時間</param>
    /// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
    /// <returns>リクエストした時の通し番号</returns>
	private static int requestSceneSE_Inner(string in_sound_name, SourceCategory in_source_category, SoundLayer in_layer, bool in_is_loop, float in_delay_time, SoundEndHandler in_end_delegate)
	{
		// Returns 0 until a scene SE load or add has set the reference.
		if (m_ref_scene_se == null) {
			return 0;
		}
		
		if (m_audio_source == null) {
			return 0;
		}
		
		return requestSoundInner(m_ref_scene_se, in_sound_name, in_layer, in_is_loop, in_delay_time, in_source_category, Vector3.zero, in_end_delegate);
    }
	
	/// <summary>
	/// SCENEのBGMを鳴らす
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_source_category">IN サウンドのカテゴリ</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <param name="in_stop_sound">IN 直前に再生しているサウンドを停止させるか</param>
	/// <returns>リクエストした時の通し番号</returns>
    public static int requestSceneBGM(string in_sound_name, SourceCategory in_source_category = SourceCategory.BGM, bool in_is_loop = false, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null, bool in_stop_sound = true)
    {
		// An unloaded scene BGM set returns 0 before anything is stopped.
		if (m_ref_scene_bgm == null) {
			return 0;
		}
		
		if (in_stop_sound)
		{
        	// stopBGM stops the system, item and scene BGM sets together, so starting any BGM this
        	// way replaces whatever BGM was playing, whichever set it came from.
        	stopBGM();
		}

		// This check comes after stopBGM, so with no prefabs loaded the current BGM is still
		// stopped and 0 is returned.
		if (m_audio_source == null) {
			return 0;
		}
		
		int stop_id = requestSoundInner(m_ref_scene_bgm, in_sound_name, SoundLayer.DEFAULT, in_is_loop, in_delay_time, in_source_category, Vector3.zero, in_end_delegate);
		
		return stop_id;
    }
    
	/// <summary>
	/// システムBGMを鳴らす
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_source_category">IN サウンドのカテゴリ</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <param name="in_stop_sound">IN 直前に再生しているサウンドを停止させるか</param>
	/// <returns>リクエストした時の通し番号</returns>
	public static int requestSystemBGM(string in_sound_name, SourceCategory in_source_category = SourceCategory.BGM, bool in_is_loop = false, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null, bool in_stop_sound = true)
    {
		if (m_system_bgm == null) {
			return 0;
		}
		
		if (in_stop_sound)
		{
			stopBGM();
		}

		if (m_audio_source == null) {
			return 0;
		}
		
		int stop_id = requestSoundInner(m_system_bgm, in_sound_name, SoundLayer.DEFAULT, in_is_loop, in_delay_time, in_source_category, Vector3.zero, in_end_delegate);
		
		return stop_id;
    }

	/// <summary>
	/// アイテムのBGMを鳴らす
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_source_category">IN サウンドのカテゴリ</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <param name="in_stop_sound">IN 直前に再生しているサウンドを停止させるか</param>
	/// <returns>リクエストした時の通し番号</returns>
	public static int requestItemBGM(string in_sound_name, SourceCategory in_source_category = SourceCategory.BGM, bool in_is_loop = false, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null, bool in_stop_sound = true)
	{
		if (m_item_bgm == null) {
			return 0;
		}
		
		if (in_stop_sound)
		{
			stopBGM();
		}
		
		if (m_audio_source == null) {
			return 0;
		}
		
		int stop_id = requestSoundInner(m_item_bgm, in_sound_name, SoundLayer.DEFAULT, in_is_loop, in_delay_time, in_source_category, Vector3.zero, in_end_delegate);
		
		return stop_id;
	}

    // イントロループ対応版
    public static int requestSceneBGM_IntroLoop(string in_sound_name, SourceCategory in_source_category, float in_delay_time, SoundEndHandler in_end_delegate, float in_loopback_distance, bool in_stop_sound = true)
    {
        if (m_ref_scene_bgm == null)
        {
            return 0;
        }

        if (in_stop_sound)
        {
            stopBGM();
        }

        if (m_audio_source == null)
        {
            return 0;
        }
        
        // The intro-loop variants always request looping and add the loopback distance as
        // requestSoundInner's last argument.
        return requestSoundInner(m_ref_scene_bgm, in_sound_name, SoundLayer.DEFAULT, 
			/*is loop */true, 
			in_delay_time, 
			in_source_category, 
			Vector3.zero, 
			in_end_delegate, in_loopback_distance);
    }

    // イントロループ対応版
    public static int requestSystemBGM_IntroLoop(string in_sound_name, SourceCategory in_source_category, float in_delay_time, SoundEndHandler in_end_delegate, float in_loopback_distance, bool in_stop_sound = true)
    {
        if (m_system_bgm == null)
        {
            return 0;
        }

        if (in_stop_sound)
        {
            stopBGM();
        }

        if (m_audio_source == null)
        {
            return 0;
        }

        // Same order as the scene version: set check, optional stopBGM, prefab check, then a
        // looping request with the loopback distance.
        return requestSoundInner(m_system_bgm, in_sound_name, SoundLayer.DEFAULT, 
			/*is loop */true, 
			in_delay_time, 
			in_source_category, 
			Vector3.zero, 
			in_end_delegate, in_loopback_distance);
    }

    // イントロループ対応版
	public static int requestItemBGM_IntroLoop(string in_sound_name, SourceCategory in_source_category, float in_delay_time, SoundEndHandler in_end_delegate, float in_loopback_distance, bool in_stop_sound = true)
	{
        if (m_item_bgm == null)
        {
			return 0;
		}
		
		if (in_stop_sound) 
		{
			stopBGM();
		}
        
		if (m_audio_source == null) {
			return 0;
		}
		
		// Named arguments with the same values the other intro-loop variants pass by position.
		return requestSoundInner(m_item_bgm, in_sound_name, SoundLayer.DEFAULT, in_is_loop:true, in_delay_time:in_delay_time, in_source_category:in_source_category, in_pos:Vector3.zero, in_end_delegate:in_end_delegate, in_loopback_distance:in_loopback_distance);
	}

	/// <summary>
	/// SCENEのMOTIONのSEを鳴らす
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_pos">IN 再生位置</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <returns>リクエストした時の通し番号</returns>
	public static int requestSceneMotionSE(string in_sound_name, Vector3 in_pos, bool in_is_loop = false, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null)
	{
		// The only request here that passes a nonzero position, together with the SE_3D prefab.
		if (m_ref_scene_motion_se == null) {
			return 0;
		}
		
		if (m_audio_source == null) {
			return 0;
		}
		
		int stop_id = requestSoundInner(m_ref_scene_motion_se, in_sound_name, SoundLayer.DEFAULT, in_is_loop, in_delay_time, SourceCategory.SE_3D, in_pos, in_end_delegate);
		
		return stop_id;
    }
	
	/// <summary>
	/// サウンドの再生中を確認する
	/// </summary>
	/// <param name="in_unique_id">IN 調査対象の通し番号</param>
	/// <returns>サウンド再生中ならtrue、違ったらfalse</returns>
	public static bool isPlayingSE(int in_unique_id)
	{
		// An ID is checked against the system SE, commentary and scene SE sets only; IDs from
		// motion SE or BGM requests are not found here.
		if ((m_system_se != null) && (m_system_se.isPlaying(in_unique_id)))
		{
			return true;
		}

		if ((m_system_commentary != null) && (m_system_commentary.isPlaying(in_unique_id)))
		{
			return true;
		}

        if ((m_ref_scene_se != null) && (m_ref_scene_se.isPlaying(in_unique_id)))
        {
            return true;
        }

        return false;
	}

    /// <summary>
    /// 任意の音の再生中を確認する
    /// </summary>
    /// <returns>サウンド再生中ならtrue、違ったらfalse</returns>
    public static bool isPlayingAnySE()
    {
        // Covers the same three sets as isPlayingSE.
        if ((m_system_se != null) && (m_system_se.isPlayingAnySound()))
        {
            return true;
        }

        if ((m_system_commentary != null) && (m_system_commentary.isPlayingAnySound()))
        {
            return true;
        }

        if ((m_ref_scene_se != null) && (m_ref_scene_se.isPlayingAnySound()))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 再生中SEの再生レート変更
    /// </summary>
    /// <param name="in_unique_id">IN 再生中SEのユニークID</param>
    /// <param name="in_pitch">IN 再生レート(通常1.00f)</param>
	public static void changePitch_SystemSE(int in_unique_id, float in_pitch)
	{
		if (m_system_se != null)
		{
			// Only the system SE set is searched for the ID.
			m_system_se.setPitch(in_unique_id, in_pitch);
		}
	}

	/// <summary>
	/// 指定通し番号が再生していることを確認する
	/// </summary>
	/// <param name="in_unique_id">IN 通し番号</param>
	/// <returns>再生中ならtrue。再生中でないならfalse</returns>
	public static bool isPlayingSceneBGM(int in_unique_id)
	{
		// Checks only the scene BGM set, so IDs from system or item BGM requests return false.
		if ((m_ref_scene_bgm != null) && (m_ref_scene_bgm.isPlaying(in_unique_id)))
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// 任意のBGM再生中を確認
    /// </summary>
    /// <returns>再生中ならtrue。再生中でないならfalse</returns>
    public static bool isPlayingSceneBGM()
    {
        // Checks only the scene BGM set.
        if ((m_ref_scene_bgm != null) && (m_ref_scene_bgm.isPlayingAnySound()))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// システムBGMを再生しているかを確認する
    /// </summary>
    /// <returns>鳴っていたらtrue。鳴っていなかったらfalse</returns>
    public static bool isPlayingSystemBGM()
    {
        // Checks only the system BGM set.
        if ((m_system_bgm != null) && (m_system_bgm.isPlayingAnySound()))
        {
            return true;
        }

        return false;
    }
	
	/// <summary>
	/// Returns true when the item BGM set exists and any of its sounds is playing.
	/// </summary>
	public static bool isPlayingItemBGM()
	{
		if ((m_item_bgm != null) && (m_item_bgm.isPlayingAnySound()))
		{
			return true;
		}

		return false;
	}
    
    /// <summary>
    /// 再生中のSEを止める
    /// </summary>
    /// <param name="in_unique_id">IN 通し番号</param>
    public static void stopSE(int in_unique_id)
    {
		// The ID is passed to both the system and scene SE sets; the commentary and motion SE sets
		// are not searched.
		if (m_system_se != null) {
        	m_system_se.stopSound(in_unique_id);
        }
        if (m_ref_scene_se != null) {
        	m_ref_scene_se.stopSound(in_unique_id);
		}
    }
    
    /// <summary>
    /// BGM全てを停止する
    /// </summary>
    public static void stopBGM()
    {
		// Each request method calls this before playing when in_stop_sound is true.
		if (m_system_bgm != null) {
        	m_system_bgm.stopAllSounds();
        }
		
		if (m_item_bgm != null) {
			m_item_bgm.stopAllSounds();
        }
        
        if (m_ref_scene_bgm != null) {
        	m_ref_scene_bgm.stopAllSounds();
        }
    }
    
    /// <summary>
    /// 再生中のBGM全てを止める。
    /// </summary>
    public static void stopPlayingBGM()
    {
        // Covers the same three BGM sets as stopBGM, through stopAllPlayingSounds instead of
        // stopAllSounds.
        if (m_system_bgm != null)
        {
            m_system_bgm.stopAllPlayingSounds();
        }

        if (m_item_bgm != null)
        {
            m_item_bgm.stopAllPlayingSounds();
        }

        if (m_ref_scene_bgm != null)
        {
            m_ref_scene_bgm.stopAllPlayingSounds();
        }
    }

    /// <summary>
    /// シーンBGMをミュート開始
    /// </summary>
    public static void beginMuteSceneBGM()
    {
        // Mutes scene and item BGM; system BGM is left audible.
        if (m_ref_scene_bgm != null)
        {
            m_ref_scene_bgm.setMuteFlagAll(true);
        }
		
		if (m_item_bgm != null)
		{
			m_item_bgm.setMuteFlagAll(true);
		}
    }

    /// <summary>
    /// シーンBGMをミュート終了
    /// </summary>
    public static void endMuteSceneBGM()
    {
        // Clears the mute flag on the same two sets that beginMuteSceneBGM set it on.
        if (m_ref_scene_bgm != null)
        {
            m_ref_scene_bgm.setMuteFlagAll(false);
        }

		if (m_item_bgm != null) {
            m_item_bgm.setMuteFlagAll(false);
        }
    }

    /// <summary>
    /// システム、シーンBGMを含め、ほとんどの音がポーズ状態にする。
    /// </summary>
    public static void beginIrregularPauseBGM()
    {
        // Sets the pause flag only on the three BGM sets; the SE sets are not paused.
        if (m_ref_scene_bgm != null)
        {
            m_ref_scene_bgm.setPauseFlagAll(true);
        }

        if (m_system_bgm != null)
        {
            m_system_bgm.setPauseFlagAll(true);
        }
		
		if (m_item_bgm != null)
		{
			m_item_bgm.setPauseFlagAll(true);
		}
    }

    /// <summary>
    /// システム、シーンBGMを含め、ほとんどの音のポーズ状態を解除する。
    /// </summary>
    public static void endIrregularPauseBGM()
    {
        // Clears the pause flag on the same three sets.
        if (m_ref_scene_bgm != null)
        {
            m_ref_scene_bgm.setPauseFlagAll(false);
        }

        if (m_system_bgm != null)
        {
            m_system_bgm.setPauseFlagAll(false);
        }
		
		if (m_item_bgm != null)
		{
			m_item_bgm.setPauseFlagAll(false);
		}
    }

    /// <summary>
    /// 再生中の全てのSEを止める
    /// </summary>
    /// <param name="in_stop_step_over_se">IN STEP_OVER_SCENESを止めるかどうか(シーンを跨いで再生されるので、普段は止めなくて良い)</param>
    public static void stopAllSE(bool in_stop_step_over_se = false)
    {
        // With false, every layer except STEP_OVER_SCENES is stopped in all four SE sets. With
        // true, every sound in those four sets is stopped. For example, a sound started by
        // requestSystemSE_StepOverScenes survives stopAllSE() but not stopAllSE(true).
        if (!in_stop_step_over_se)
        {
            stopLayerSE(SoundLayer.STEP_OVER_SCENES, /*stop_except_this_layer*/true);
        }
        else
        {
            if (m_system_se != null)
            {
                m_system_se.stopAllSounds();
            }

            if (m_system_commentary != null)
            {
                m_system_commentary.stopAllSounds();
            }

            if (m_ref_scene_se != null)
            {
                m_ref_scene_se.stopAllSounds();
            }

            if (m_ref_scene_motion_se != null)
            {
                m_ref_scene_motion_se.stopAllSounds();
            }
        }
    }

    /// <summary>
    /// 指定レイヤーの再生中SEを止める
    /// </summary>
    /// <param name="in_layer">IN 止めるレイヤー</param>
    /// <param name="stop_except_this_layer">IN 引数のIN_layerを残して止める</param>
    private static void stopLayerSE(SoundLayer in_layer, bool stop_except_this_layer=false)
    {
        // With stop_except_this_layer false, only in_layer is stopped; with true, every layer
        // except in_layer is stopped, in each of the four SE sets.
        if (m_system_se != null)
        {
            m_system_se.stopLayerSounds(in_layer, stop_except_this_layer);
        }

        if (m_system_commentary != null)
        {
            m_system_commentary.stopLayerSounds(in_layer, stop_except_this_layer);
        }

        if (m_ref_scene_se != null)
        {
            m_ref_scene_se.stopLayerSounds(in_layer, stop_except_this_layer);
        }

        if (m_ref_scene_motion_se != null)
        {
            m_ref_scene_motion_se.stopLayerSounds(in_layer, stop_except_this_layer);
        }
	}
	/// <summary>
	/// SCENEアドオンサウンド情報をクリアする
	/// </summary>
	public static void clearSceneAddonSoundInfo()
	{
		// Clears only the info list; the clips stay in their sets. requestSceneAddonSound then
		// finds no info and plays every name as scene SE.
		m_scene_sound_list.Clear();
	}
	
	/// <summary>
	/// アドオンサウンドを追加する
	/// </summary>
	/// <param name="in_info">IN サウンド情報</param>
	/// <param name="in_asset_filename">IN アセット名</param>
	/// <param name="in_clip">IN 追加するクリップ</param>
	/// <param name="in_scope">IN どのSoundタグに所属させるか指定</param>
	public static void addAddonSound(AddonSoundInfo in_info, string in_asset_filename, AudioClip in_clip, SoundDataScope in_scope)
	{
		// Only SCENE scope records the info in m_scene_sound_list; SYSTEM and SYSTEM_COMMENTARY
		// only add the clip.
		switch (in_scope) {
			// SCENE
			case SoundDataScope.SCENE:
				if (in_info.CATEGORY == AddonSoundInfo.SoundCategory.BGM)
				{
					//アイテムBGM扱い
					if (in_info.GROUP == AddonSoundInfo.SoundGroup.BGM_ITEM)
					{
						// An item BGM with an empty asset name is not added to any set, but its
						// info is still recorded in the list below.
						if (string.IsNullOrEmpty(in_asset_filename))
						{
							
						}
						else
						{
							uint t_bgm_item_id;
							// Replace removes every "ba" in the name, not just a leading one,
							// before parsing. For example, "ba123" becomes "123", so the clip is
							// stored as item 123. A result that is negative, too large for uint,
							// or not numeric fails TryParse, and the clip is not added.
							if (uint.TryParse(in_asset_filename.Replace("ba", string.Empty), out t_bgm_item_id))
							{
								//IDをParse出来れば追加する
								SoundManager.addItemBGM(t_bgm_item_id, in_info, in_clip);
							}
							else
							{
								//IDをParse出来ねば何しない
							}
						}
					}
					else
					{
						// Non-item BGM goes to the scene BGM component, chosen by tag as in the
						// other scene adds.
						SoundManager.addSceneSoundFile(SCENE_SOUND_TAG_BGM, in_clip);
					}
				}
				else
				{
					// Every category other than BGM is treated as scene SE.
					SoundManager.addSceneSoundFile(SCENE_SOUND_TAG_SE, in_clip);
				}
				// Recorded for every SCENE-scope addon, including item BGM whose ID could not be
				// parsed.
				m_scene_sound_list.Add(in_info);
				break;
				
			// SYSTEM
			case SoundDataScope.SYSTEM:
				// System-scope BGM is dropped; every other category goes to the system SE set.
				if (in_info.CATEGORY == AddonSoundInfo.SoundCategory.BGM)
				{
					//システムBGMは追加しない
				}
				else
				{
					if (m_system_se != null) 
					{
						m_system_se.addAudioClip(in_clip);
					}
				}
        		break;
        		
			// SYSTEM_COMMENTARY
			case SoundDataScope.SYSTEM_COMMENTARY:
				// Only VOICE clips reach the commentary set.
				if (in_info.CATEGORY != AddonSoundInfo.SoundCategory.VOICE)
				{
					//SystemCommentaryでロードするのはVoiceのみ対応
				}
				else
				{
					if (m_system_commentary != null) 
					{
						m_system_commentary.addAudioClip(in_clip);
					}
				}
				break;
				
			default:
				//指定が無い場合はなにもしない
				break;
		}
	}
	
	/// <summary>
	/// sceneアドオンでロードしたサウンドを再生する
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <returns>リクエストした時の通し番号</returns>
	public static int requestSceneAddonSound(string in_sound_name, SourceCategory in_source_category, float in_delay_time = 0.00f, SoundEndHandler in_end_delegate = null, bool in_stop_sound = true)
	{
		int t_unique_id = 0;
		// Find returns the first info whose file name, stripped of folder and extension, equals
		// in_sound_name; for example, "dir/bgm01.ogg" matches "bgm01". With no match, t_info is
		// null and the sound is played as SE below.
		AddonSoundInfo t_info = m_scene_sound_list.Find
		(
			new System.Predicate<AddonSoundInfo>((AddonSoundInfo x)=>
			{
			return Path.GetFileNameWithoutExtension(x.FILE_NAME) == in_sound_name;
			}));

		if (t_info != null && t_info.CATEGORY == AddonSoundInfo.SoundCategory.BGM)
		{
			// BGMを再生
			if (t_info.WRAP_TYPE == AddonSoundInfo.WrapType.INTRO_LOOP)
			{
                // Intro-loop addon BGM is played from the set addAddonSound stored it in: the item
                // BGM set when the info's group is BGM_ITEM, and the scene BGM set otherwise.
                if (t_info.GROUP == AddonSoundInfo.SoundGroup.BGM_ITEM)
                {
                    t_unique_id = requestItemBGM_IntroLoop(in_sound_name, in_source_category, in_delay_time, in_end_delegate, t_info.REWIND_TIME, in_stop_sound);
                }
                else
                {
                    t_unique_id = requestSceneBGM_IntroLoop(in_sound_name, in_source_category, in_delay_time, in_end_delegate, t_info.REWIND_TIME, in_stop_sound);
                }
			}
			else if (t_info.WRAP_TYPE == AddonSoundInfo.WrapType.LOOP)
			{
				// LOOP plays through the scene BGM set with looping on.
				t_unique_id = SoundManager.requestSceneBGM(in_sound_name, in_is_loop:true, in_source_category:in_source_category, in_delay_time:in_delay_time, in_end_delegate:in_end_delegate, in_stop_sound:in_stop_sound);
			}
			else
			{
				// Any other wrap type plays through the scene BGM set once.
				t_unique_id = SoundManager.requestSceneBGM(in_sound_name, in_is_loop:false, in_source_category:in_source_category, in_delay_time:in_delay_time, in_end_delegate:in_end_delegate, in_stop_sound:in_stop_sound);
			}
			return t_unique_id;
		}
		
		//SEを再生
		t_unique_id = SoundManager.requestSceneSE(in_sound_name, in_is_loop:false, in_source_category:in_source_category, in_delay_time:in_delay_time, in_end_delegate:in_end_delegate);

		return t_unique_id;
	}

	/// <summary>
	/// サウンド再生リクエスト 内部処理
	/// </summary>
	/// <param name="in_sound">IN 対象のサウンドデータ</param>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <param name="in_layer">IN サウンドの割当レイヤー</param>
	/// <param name="in_is_loop">IN サウンドをループさせるか</param>
	/// <param name="in_delay_time">IN 遅延時間</param>
	/// <param name="in_source_category">IN サウンドのカテゴリ</param>
	/// <param name="in_pos">IN 再生位置</param>
	/// <param name="in_end_delegate">IN サウンド終了時に呼ばれるメソッド</param>
	/// <param name="in_loopback_distance">IN ループ時の巻き戻し距離</param>
	/// <returns>リクエストした時の通し番号。失敗時0</returns>
	private static int requestSoundInner(SceneSound in_sound, string in_sound_name, SoundLayer in_layer, bool in_is_loop, float in_delay_time, SourceCategory in_source_category, Vector3 in_pos, SoundEndHandler in_end_delegate, float in_loopback_distance = 0.00f)
	{
		// Callers check m_audio_source before calling here, except requestSystemCommentarySE,
		// because the prefab is read from it by index.
		if (in_sound == null)
		{
			return 0;
		}

		GameObject t_audio_source = m_audio_source[(int)in_source_category];
		// The current counter value is offered to requestSound as this sound's ID, before the
		// counter moves.
		bool t_result = in_sound.requestSound(m_unique_id, in_sound_name, in_layer, in_is_loop, in_delay_time, t_audio_source, in_source_category, in_pos, in_end_delegate, in_loopback_distance);
		if (!t_result)
		{
			return 0;
		}

		// The ID handed out is the value that was current before the increment.
		int t_unique_id = m_unique_id;
		m_unique_id++;
		//0は失敗扱いなので飛ばす
		if (m_unique_id == 0)
		{
			// Without checked arithmetic the counter wraps from int.MaxValue to int.MinValue and
			// runs through negative values, so this skip only happens when it counts up from -1 to
			// 0.
			m_unique_id++;
		}

		// Names are recorded for the debug display only for requests that succeed.
		m_debug_disp.AddSoundName(in_sound_name);
		return t_unique_id;
	}

	/// <summary>
	/// システムSEの長さを取得する
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <returns>長さ(秒)。見つからなければ0</returns>
	public static float getSystemSELength(string in_sound_name)
	{
		if (m_system_se != null)
		{
			// AudioClip.length is in seconds; a missing set or clip gives 0.
			AudioClip t_clip = m_system_se.getClip(in_sound_name, false);
			if (t_clip != null)
			{
				return t_clip.length;
			}
		}
		return 0.00f;
	}

	/// <summary>
	/// SCENEのSEの長さを取得する
	/// </summary>
	/// <param name="in_sound_name">IN サウンド名</param>
	/// <returns>長さ(秒)。見つからなければ0</returns>
	public static float getSceneSELength(string in_sound_name)
	{
		if (m_ref_scene_se != null)
		{
			// Same lookup as getSystemSELength, applied to the scene SE reference, which is null
			// until a scene SE load.
			AudioClip t_clip = m_ref_scene_se.getClip(in_sound_name, false);
			if (t_clip != null)
			{
				return t_clip.length;
			}
		}
		return 0.00f;
	}

	/// <summary>
	/// SCENEのSEがロードされたかを確認する
	/// </summary>
	/// <param name="in_sound_name">IN 名前</param>
	/// <returns>ロード済みならtrue</returns>
	public static bool isSceneSELoaded(string in_sound_name)
	{
		if (m_ref_scene_se == null)
		{
			return false;
		}

		// Any non-null clip under this name counts as loaded.
		AudioClip t_clip = m_ref_scene_se.getClip(in_sound_name, true);
		if (t_clip == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// システムSEがロードされたかを確認する
	/// </summary>
	/// <param name="in_sound_name">IN 名前</param>
	/// <returns>ロード済みならtrue</returns>
	public static bool isSystemSELoaded(string in_sound_name)
	{
		if (m_system_se == null)
		{
			return false;
		}

		// Same check as isSceneSELoaded, against the system SE set.
		AudioClip t_clip = m_system_se.getClip(in_sound_name, true);
		if (t_clip == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// システム実況SEがロードされたかを確認する
	/// </summary>
	/// <param name="in_sound_name">IN 名前</param>
	/// <returns>ロード済みならtrue</returns>
	public static bool isSystemCommentarySELoaded(string in_sound_name)
	{
		if (m_system_commentary == null)
		{
			return false;
		}

		// Same check, against the commentary set.
		AudioClip t_clip = m_system_commentary.getClip(in_sound_name, true);
		if (t_clip == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// システムSEの名前一覧を取得する
	/// </summary>
	public static List<string> getSystemSE_List()
	{
		if (m_system_se == null)
		{
			// A missing set gives a new empty list instead of null, so callers can iterate the
			// result without a null check.
			return new List<string>();
		}
		return m_system_se.getAllSoundNames();
	}

	/// <summary>
	/// SCENEのSEの名前一覧を取得する
	/// </summary>
	public static List<string> getSceneSE_List()
	{
		if (m_ref_scene_se == null)
		{
			return new List<string>();
		}
		// Returns getAllSoundNames directly when the scene SE reference is set.
		return m_ref_scene_se.getAllSoundNames();
	}

	/// <summary>
	/// MOTIONのSEの名前一覧を取得する
	/// </summary>
	public static List<string> getMotionSE_List()
	{
		if (m_ref_scene_motion_se == null)
		{
			return new List<string>();
		}
		// Returns an empty list until a motion SE load sets the reference.
		return m_ref_scene_motion_se.getAllSoundNames();
	}

	/// <summary>
	/// システム実況SEの名前一覧を取得する
	/// </summary>
	public static List<string> getSystemCommentarySE_List()
	{
		if (m_system_commentary == null)
		{
			return new List<string>();
		}
		// Returns getAllSoundNames directly when the commentary set exists.
		return m_system_commentary.getAllSoundNames();
	}
}
