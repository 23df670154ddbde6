/*
 * Loads hand animation clips from Resources when hand display is enabled and pairs each clip with
 * a header looked up by its name. It then builds a MotionTable that maps game actions (sute,
 * reach, tsumo, tsumoagari, tehai open and close, dora, naki) to clips by fixed name patterns.
 * MotionDatabase's getters forward to that table and return null when hands are disabled. MotHead
 * keeps per-clip frame timings, converted to seconds at 30 fps, along with crossfade windows and
 * sound cues. MotionSoundRequest and MotHeadInfo are plain data holders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObjDisp {
	// モーションの元データは当クラスで読むがその登録（＋ファイルのアタッチ）は
	// ハンドスケルトン登録時に行われる。
	public class MotionDatabase {
		public MotionDatabase(){
			// With hands disabled, both fields stay null, and every getter below returns null
			// because it checks m_motion_table first.
			if(!DispConfig.checkHandEnable()){
				m_motion_info = null;
				m_motion_table = null;
				return;
			}
			
			// 元データ読み込み
			string motfilepath = "MOTION/HAND/P1/AnimationClip";
			Object[] minfo_raws = Resources.LoadAll(motfilepath, typeof(AnimationClip));
			// The array is sized to every loaded object and keeps the load order. A slot whose
			// object is null or not an AnimationClip stays null.
			m_motion_info = new MotionInfo[minfo_raws.Length];
			for(int i=0;i<minfo_raws.Length;++i){
				if(minfo_raws[i] == null){
					continue;
				}
				AnimationClip animobj = minfo_raws[i] as AnimationClip;
				if(animobj == null){
					continue;
				}
				MotionInfo minfo = new MotionInfo();
				minfo.m_clip = animobj;
				minfo.m_mothead = MotHeadDatabase.getMotHead(animobj.name);
				m_motion_info[i] = minfo;
			}// for(int i=0;i<minfo_raws.Length;++i){
			// The table stores references into m_motion_info rather than copying names, so it has
			// to be built after the loop has filled the array.
			m_motion_table = new MotionTable(m_motion_info);
			
			// Runs after the table holds its references, so assets still referenced through
			// MotionInfo remain loaded.
			UnityEngine.Resources.UnloadUnusedAssets();
		}//end of constructor MotionDatabase
		
		// =========================================================
		// public define
		// =========================================================
		public const int SUTE_TYPE_MAX = 3;			// 捨て牌モーションのタイプ
		/// <summary>
		/// Six matches the six suffixes "A" to "F" that MotionTable appends to build discard names.
		/// </summary>
		private const int SUTE_ID_MAX = 6;			// 捨て牌モーションのID

		/// <summary>
		/// Pairs one clip with the MotHead found for its name; either member can be null if the
		/// lookup found nothing.
		/// </summary>
		public class MotionInfo{			// モーション情報　animation + その付随情報
			public AnimationClip m_clip;
			public MotHead		 m_mothead;
		}//end of class MotionInfo
		
		private MotionInfo[] m_motion_info;
		private MotionTable m_motion_table;
		
		// getメソッド群
		public MotionInfo getSuteMotionInfo(int in_sute_type,int in_sute_id){
			if(m_motion_table == null){
				return null;
			}
			return m_motion_table.getSuteMotionInfo(in_sute_type,in_sute_id);
		}
		public MotionInfo getReachMotionInfo(){
			if(m_motion_table == null){return null;}
			return m_motion_table.getReachMotionInfo();
		}
		public MotionInfo getTsumoMotionInfo(int in_tsumo_id,TSUMO_LEVEL in_level){
			if(m_motion_table == null){return null;}
			return m_motion_table.getTsumoMotionInfo(in_tsumo_id,in_level);
		}
		public MotionInfo getTsumoagariMotionInfo(TSUMOAGARI_DAHAI_LEVEL in_level){
			if(m_motion_table == null){return null;}
			return m_motion_table.getTsumoagariMotionInfo(in_level);
		}
		public MotionInfo getTehaiOpenMotionInfo(int in_nb_tehai){
			if(m_motion_table == null){return null;}
			return m_motion_table.getTehaiOpenMotionInfo(in_nb_tehai);
		}
		public MotionInfo getTehaiOpenMotionInfo_MANGAN(int in_nb_tehai){
			if(m_motion_table == null){return null;}
			return m_motion_table.getTehaiOpenMotionInfo_MANGAN(in_nb_tehai);
		}
		public MotionInfo getTehaiOpenMotionInfo_CUTIN(int in_nb_tehai){
			if(m_motion_table == null){return null;}
			return m_motion_table.getTehaiOpenMotionInfo_CUTIN(in_nb_tehai);
		}
		public MotionInfo getTehaiCloseMotionInfo(int in_nb_tehai){
			if(m_motion_table == null){return null;}
			return m_motion_table.getTehaiCloseMotionInfo(in_nb_tehai);
		}
		public MotionInfo getMakeDoraMotionInfo(int in_nb_dora){
			if(m_motion_table == null){return null;}
			return m_motion_table.getMakeDoraMotionInfo(in_nb_dora);
		}
		public MotionInfo getUraDoraMotionInfo(int nb_uradora){
			if(m_motion_table == null){return null;}
			return m_motion_table.getUraDoraMotionInfo(nb_uradora);
		}
		public MotionInfo getNakiMotionInfo(NORLATEC.NakiType in_naki_type,int in_naki_dir){
			if(m_motion_table == null){return null;}
			MotionInfo ret = null;
			// Only PON, MINKAN and KAKAN use the direction. CHI and ANKAN each always map to one
			// clip, and any other type returns null.
			switch(in_naki_type){
				case NORLATEC.NakiType.PON:
					ret = m_motion_table.getPonMotionInfo(in_naki_dir);
				break;
				case NORLATEC.NakiType.MINKAN:
					ret = m_motion_table.getMinKanMotionInfo(in_naki_dir);
				break;
				case NORLATEC.NakiType.KAKAN:
					ret = m_motion_table.getKaKanMotionInfo(in_naki_dir);
				break;
				case NORLATEC.NakiType.CHI:
					ret = m_motion_table.getChiMotionInfo();
				break;
				case NORLATEC.NakiType.ANKAN:
					ret = m_motion_table.getAnKanMotionInfo();
				break;
			}//end of switch case
			return ret;
		}//end of method getNakiMotion
		public void Dispose(){
			// Drops only the source array. The table keeps its own references, so the getters go
			// on working after this call.
			m_motion_info = null;
		}
		
		/// <summary>
		/// Builds fixed lookup arrays from clip names once, so each getter is a plain index into an
		/// array rather than a string search.
		/// </summary>
		private class MotionTable{
			// モーションを実行する時にどこから何を引っ張ってくるかを対応させる必要があるので、何か表とかを作る
			private MotionInfo[,]	m_sutehai;
			private MotionInfo[]	m_reach;
			private MotionInfo[]	m_tsumo_normal;
			private MotionInfo[]	m_tsumo_yokoku;
			private MotionInfo[]	m_tsumo_god;
			private MotionInfo[]	m_tsumoagari;
			private MotionInfo[]	m_tehai_open_normal;
			private MotionInfo[]	m_tehai_open_mangan;
			private MotionInfo[]	m_tehai_open_cutin;
			private MotionInfo[]	m_tehai_close;
			private MotionInfo[]	m_make_dora;
			private MotionInfo[]	m_ura_dora;
			private MotionInfo[]	m_pon_chi;
			private MotionInfo[]	m_minkan;
			private MotionInfo[]	m_ankan;
			private MotionInfo[]	m_kakan;
			
			public MotionTable(MotionInfo[] in_minfo){
				// m_minfoは各自が名前もアタッチしているのでディクショナリで引けるんです。
				// ということで最初にディクショナリひいて目次作っちゃいます
				Dictionary<string,int> dict = new Dictionary<string, int>();
				// Builds an index from clip name to array position. If a name appears twice, Add
				// throws, the error is logged, Debug.Break pauses the editor, and the first index
				// is kept.
				for(int i=0;i<in_minfo.Length;++i){
					// ファイルに誤りがあれば２個以上の同名モーションがあるのかもしれないからそのときは致命的なのでBreak.
					try{
						dict.Add(in_minfo[i].m_clip.name,i);
					}
					catch(System.ArgumentException){
						Debug.LogError("already added: " + in_minfo[i].m_clip.name+ i);
						Debug.Break();
					}
				}// for(int i=0;i<in_minfo.Length;++i)
				// 捨て牌モーションの名前を手打ちで作っちゃいます
				string[] suffs = new string[]{"A", "B", "C", "D", "E", "F"};
				string prefix = "STE_ST0";
				m_sutehai = new MotionInfo[SUTE_TYPE_MAX,SUTE_ID_MAX];
				for(int i=0;i<SUTE_TYPE_MAX;++i){
					for(int j=0;j<SUTE_ID_MAX;++j){
						// The name is the prefix plus the type digit plus a letter; for example
						// i=1 and j=2 give "STE_ST01C".
						string target = prefix + i.ToString() + suffs[j];
						int in_minfo_index = 0;
						// A missing name leaves that slot null after the log and break, and
						// getSuteMotionInfo then returns null for it.
						if(!dict.TryGetValue(target,out in_minfo_index)){
							Debug.LogError("motion is not found: " + target);
							Debug.Break();
						}
						else{
							m_sutehai[i,j] = in_minfo[in_minfo_index];
						}
					}
				}// for(int i=0;i<SUTE_TYPE_MAX;++i)
				//
				// テンプレート部分のヘッドと数種のサフィックスはこうなる
				prefix = "STE_";
				suffs = new string[]{"RCH00",};
				m_reach = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				prefix = "TMO_";
				suffs = new string[]{"TMO00",};
				m_tsumo_normal = createMotionArrays(dict,in_minfo,prefix,suffs);
				// Both fields share one array with a single entry, so the forecast always takes
				// entry 0, whatever the rest form.
				m_tsumo_yokoku = m_tsumo_normal;	// ツモ予告は通常ツモと同じやで
				// Five entries that getTsumoMotionInfo indexes by (int)TEHAI_REST_FORM, so those
				// enum values must fall in 0..4.
				suffs = new string[]{
					"GHL001",
					"GHL004",
					"GHL007",
					"GHL010",
					"GHL013",
				};
				m_tsumo_god = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				prefix = "AGR_";
				suffs = new string[]{
					"TAG00",
					"TAG01",
					"TAG02",
				};
				m_tsumoagari = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				prefix = "AGR_";
				// These resolve to names such as "AGR_RT01". The five entries are indexed by the
				// rest form from PaiControlUtil.
				suffs = new string[]{
					"RT01",
					"RT04",
					"RT07",
					"RT10",
					"RE13",
				};
				m_tehai_open_normal = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				suffs = new string[]{
					"RT001",
					"RT004",
					"RT007",
					"RT010",
					"RE013",
				};
				m_tehai_open_mangan = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				m_tehai_open_cutin = m_tehai_open_normal;
				//
				suffs = new string[]{
					"RN01",
					"RN04",
					"RN07",
					"RN10",
					"RN13",
				};
				m_tehai_close = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				prefix = "DMK_";
				// The index is the dora count minus one; a count of 1 gives "DMK_DMK00" and a
				// count of 2 gives "DMK_KDM00".
				suffs = new string[]{
					"DMK00",
					"KDM00",
					"KDM01",
					"KDM02",
					"KDM03",
				};
				m_make_dora = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				prefix = "RES_";
				suffs = new string[]{
					"DRA00",
					"DRA01",
					"DRA02",
					"DRA03",
					"DRA04",
				};
				m_ura_dora = createMotionArrays(dict,in_minfo,prefix,suffs);
				//
				prefix = "NKI_";
				// Entries are ordered by direction 1 to 3, so direction 2 resolves to "NKI_PNC00".
				string[] suffs_pon = new string[]{
					"PNB00",
					"PNC00",
					"PND00",
				};
				string[] suffs_minkan = new string[]{
					"KNB00",
					"KNC00",
					"KND00",
				};
				string[] suffs_ankan = new string[]{
					"KAA00",
				};
				string[] suffs_kakan = new string[]{
					"KKB00",
					"KKC00",
					"KKD00",
				};
				//
				m_pon_chi = createMotionArrays(dict,in_minfo,prefix,suffs_pon);
				m_minkan = createMotionArrays(dict,in_minfo,prefix,suffs_minkan);
				m_ankan = createMotionArrays(dict,in_minfo,prefix,suffs_ankan);
				m_kakan = createMotionArrays(dict,in_minfo,prefix,suffs_kakan);
			}//end of constructor MotionTable
			private MotionTable(){}
			
			// 名のとおりのgetメソッド
			public MotionInfo getSuteMotionInfo(int in_sute_type,int in_sute_id){
				// An out-of-range type or id logs an error, pauses the editor and returns null,
				// without touching the array.
				if(in_sute_type < 0 || in_sute_type >= SUTE_TYPE_MAX){
					Debug.LogError("illegal sute type.");
					Debug.Break();
					return null;
				}
				if(in_sute_id < 0 || in_sute_id >= SUTE_ID_MAX){
					Debug.LogError("illegal sute id.");
					Debug.Break();
					return null;
				}
				return m_sutehai[in_sute_type,in_sute_id];
			}//end of method getSuteMotionInfo
			
			public MotionInfo getReachMotionInfo(){
				return m_reach[0];
			}//end of method getReachMotionInfo
			
			public MotionInfo getTsumoMotionInfo(int in_tsumo_id,TSUMO_LEVEL in_level){
				TEHAI_REST_FORM restp = TEHAI_REST_FORM.REST_1;
				// Buckets the id by threes: 0–2 gives REST_1, 3–5 gives REST_4, 6–8 gives REST_7,
				// 9–11 gives REST_10, and 12 or more gives REST_13. For example, 7 fails the >11
				// and >8 tests, then passes >5, and gives REST_7. Negative ids fall through to
				// REST_1.
				if(in_tsumo_id > 11){
					restp = TEHAI_REST_FORM.REST_13;
				}
				else if(in_tsumo_id > 8){
					restp = TEHAI_REST_FORM.REST_10;
				}
				else if(in_tsumo_id > 5){
					restp = TEHAI_REST_FORM.REST_7;
				}
				else if(in_tsumo_id > 2){
					restp = TEHAI_REST_FORM.REST_4;
				}
				// Only the god-hand levels use the rest form. NORMAL, YOKOKU and any unlisted
				// level all return entry 0.
				switch(in_level){
					case TSUMO_LEVEL.SMALL_GODHAND:
					case TSUMO_LEVEL.GODHAND:
						return m_tsumo_god[(int)restp];
					case TSUMO_LEVEL.YOKOKU:
						return m_tsumo_yokoku[0];
					case TSUMO_LEVEL.NORMAL:
					default:
						break;
				}//end of switch case
				return m_tsumo_normal[0];
			}//end of method getTsumoMotionInfo
			
			public MotionInfo getTsumoagariMotionInfo(TSUMOAGARI_DAHAI_LEVEL in_level){
				// A level at or past MAX is logged and replaced with NORMAL, so the index stays
				// inside the three entries TAG00 to TAG02.
				if(in_level >= TSUMOAGARI_DAHAI_LEVEL.MAX){
					Debug.LogError("illegal tsumoagari level.");
					Debug.Break();
					in_level = TSUMOAGARI_DAHAI_LEVEL.NORMAL;
				}
				return m_tsumoagari[(int)in_level];
			}//eng of method getTsumoagariMotionInfo
			
			public MotionInfo getTehaiOpenMotionInfo(int in_nb_tehai){
				// The rest form returned for the tile count is cast straight to an index into the
				// five-entry array.
				TEHAI_REST_FORM restp = PaiControlUtil.getTehaiRestForm(in_nb_tehai);
				return m_tehai_open_normal[(int)restp];
			}//end of method getTehaiOpenMotionInfo
			
			public MotionInfo getTehaiOpenMotionInfo_MANGAN(int in_nb_tehai){
				TEHAI_REST_FORM restp = PaiControlUtil.getTehaiRestForm(in_nb_tehai);
				return m_tehai_open_mangan[(int)restp];
			}//end of method getTehaiOpenMotionInfo_MANGAN
			
			public MotionInfo getTehaiOpenMotionInfo_CUTIN(int in_nb_tehai){
				TEHAI_REST_FORM restp = PaiControlUtil.getTehaiRestForm(in_nb_tehai);
				return m_tehai_open_cutin[(int)restp];
			}//end of method getTehaiOpenMotionInfo_CUTIN
			
			public MotionInfo getTehaiCloseMotionInfo(int in_nb_tehai){
				TEHAI_REST_FORM restp = PaiControlUtil.getTehaiRestForm(in_nb_tehai);
				return m_tehai_close[(int)restp];
			}//end of method getTehaiCloseMotionInfo
			
			public MotionInfo getMakeDoraMotionInfo(int in_nb_dora){
				// 引数バリデータ
				if(in_nb_dora <  1||in_nb_dora > 5){
					in_nb_dora =  1;
				}
				// Counts start at 1, so subtracting one maps 1 to 5 onto indexes 0 to 4.
				return m_make_dora[in_nb_dora-1];	// 牌０くんはおらへんのや
			}//end of method getMakeDoraMotionInfo
			
			public MotionInfo getUraDoraMotionInfo(int in_nb_uradora){
				// 引数バリデータ
				if(in_nb_uradora <  1||in_nb_uradora > 5){
					in_nb_uradora =  1;
				}
				return m_ura_dora[in_nb_uradora-1];	// 牌０くんはおらへんのや
			}//end of method getUraDoraMotionInfo
			
			public MotionInfo getPonMotionInfo(int in_naki_dir){
				// A direction outside 1 to 3 falls back to 1, so the index always lies in 0 to 2.
				if(in_naki_dir < 1 || in_naki_dir > 3){		// 引数バリデータ
					in_naki_dir = 1;
				}
				return m_pon_chi[in_naki_dir-1];
			}//end of method getPonMotionInfo
			
			public MotionInfo getMinKanMotionInfo(int in_naki_dir){
				if(in_naki_dir < 1 || in_naki_dir > 3){		// 引数バリデータ
					in_naki_dir = 1;
				}
				return m_minkan[in_naki_dir-1];	// ミンカンにはチーがない
			}//end of method getMinKanMotionInfo
			
			public MotionInfo getKaKanMotionInfo(int in_naki_dir){
				if(in_naki_dir < 1 || in_naki_dir > 3){		// 引数バリデータ
					in_naki_dir = 1;
				}
				return m_kakan[in_naki_dir-1];	// 加槓には上家以外
			}//end of method getKaKanMotionInfo
			
			public MotionInfo getChiMotionInfo(){
				// Index 2 is "NKI_PND00", the same clip pon returns for direction 3.
				return m_pon_chi[2];	// チーは上家限定
			}//end of method getChiMotionInfo
			
			public MotionInfo getAnKanMotionInfo(){
				// アンカンはいつも同じ格好
				return m_ankan[0];
			}//end of method getAnKanMotionInfo
			
			/// <summary>
			/// Returns an array of the same length and order as the suffixes. A name that is not
			/// found is logged, pauses the editor and leaves its slot null.
			/// </summary>
			private MotionInfo[] createMotionArrays(Dictionary<string,int> in_dict,MotionInfo[] in_minfo,string in_prefix,string[] in_suffixes){
				int num = in_suffixes.Length;
				MotionInfo[] res = new MotionInfo[num];
				for(int i=0;i<num;++i){
					string target = in_prefix + in_suffixes[i];
					int in_minfo_index = 0;
					if(!in_dict.TryGetValue(target,out in_minfo_index)){
						Debug.LogError("motion is not found: " + target);
						Debug.Break();
					}
					else{
						res[i] = in_minfo[in_minfo_index];
					}
				}
				return res;
			}//end of method createMotionArrays
			
		}//end of class MotionTable

	}//end of class MotionDatabase
	
	public class MotionSoundRequest{
		// このモーションが何フレーム経ったら再生するか
		public float	m_req_frm;
		// 再生して欲しい音
		public string	m_name;
		/// <summary>
		/// Defaults to -1 when the caller passes no object id.
		/// </summary>
		public int		m_attach_object_id;
		public MotionSoundRequest(float in_req_frm,string in_name,int in_attach_object_id = -1){
			m_req_frm = in_req_frm;
			m_name = in_name;
			m_attach_object_id = in_attach_object_id;
		}
	}//end of class MotionSoundRequest

	/// <summary>
	/// Per-clip metadata set once in the constructor. Every timing getter converts the stored frame
	/// value to seconds on each call.
	/// </summary>
	public class MotHead{
		public enum MotionType{
			RIGHT_HAND = 0,	// 右腕でやるタイプ
			BOTH_HAND,		// 両手で行うタイプ（待合とかそういう奴）
		};
		public enum OfsFunc{
			NONE = 0,
			TSUMO,
			SUTE,
			NAKI,
			TSUMOAGARI,
			TAOSHI,		// オープン補正・アガリ倒し共用
			YAMA,
			GODHAND_TSUMO,
		};
		public class CrossfadeStat{
			public int m_id;
			public float m_start_frm;
			public float m_end_frm;
			private CrossfadeStat(){}
			public CrossfadeStat(int in_id,float in_start_frm,float in_end_frm){
				m_id = in_id;
				m_start_frm = in_start_frm;
				m_end_frm = in_end_frm;
			}
		}// end of class CrossfadeStat
		//
		private MotionType m_motion_type;
		private OfsFunc m_ofs_func;
		private float m_ofs_start_frm;
		private float m_ofs_end_frm;
		private float m_fade_in_frm;
		private float m_pai_stop_frm;
		private float m_effect_frm;
		private CrossfadeStat[] m_crossfade;
		private MotionSoundRequest[] m_sounds;
		//
		public MotHead(
			MotionType in_motion_type,OfsFunc in_ofs_func,
			float in_ofs_s_frm,float in_ofs_e_frm,
			float in_fade_in_frm,
			float in_pai_stop_frm,
			float in_effect_frm,
			CrossfadeStat[] in_crossfade,
			MotionSoundRequest[] in_sounds
			)
		{
			m_motion_type = in_motion_type;
			m_ofs_func = in_ofs_func;
			m_ofs_start_frm = in_ofs_s_frm;
			m_ofs_end_frm = in_ofs_e_frm;
			m_fade_in_frm = in_fade_in_frm;
			m_pai_stop_frm = in_pai_stop_frm;
			m_effect_frm = in_effect_frm;
			m_crossfade = in_crossfade;
			m_sounds = in_sounds;
		}//end of constructor
		private MotHead(){}
		// +--------------------------------------------------+
		// | 内部用.フレーム値→時間（Sec）
		// +--------------------------------------------------+
		private float getTime(float in_frm){
			const float FPS = 30f;			// いくつかの部分で使用しているため記述がダブる
			// Converts frames to seconds at 30 fps; for example, 45 frames gives 1.5 seconds.
			return in_frm * (1/FPS);
		}
		// +--------------------------------------------------+
		// | get系メソッド(フレームを時間にするぜいぜい
		// +--------------------------------------------------+
		public MotionType getMotionType(){
			return m_motion_type;
		}
		public OfsFunc getOfsFuncType(){
			return m_ofs_func;
		}
		public float getOfsStartTiming(){
			return getTime(m_ofs_start_frm);
		}
		public float getOfsEndTiming(){
			return getTime(m_ofs_end_frm);
		}
		public float getFadeInTiming(){
			return getTime(m_fade_in_frm);
		}
		public float getPaiStopTiming(){
			return getTime(m_pai_stop_frm);
		}
		public float getEffectTiming(){
			return getTime(m_effect_frm);
		}
		/// <summary>
		/// The first entry whose id is -1 or equals in_id wins, so a -1 entry acts as a wildcard
		/// and shadows any later exact match. A null array or no match returns -1.
		/// </summary>
		public float getCrossfadeStartTiming(int in_id){
			if(m_crossfade == null){return -1;}
			for(int i=0;i<m_crossfade.Length;++i){
				if(m_crossfade[i].m_id == -1 || m_crossfade[i].m_id == in_id){
					return getTime(m_crossfade[i].m_start_frm);
				}
			}
			return -1;
		}
		public float getCrossfadeEndTiming(int in_id){
			if(m_crossfade == null){return -1;}
			for(int i=0;i<m_crossfade.Length;++i){
				if(m_crossfade[i].m_id == -1 || m_crossfade[i].m_id == in_id){
					return getTime(m_crossfade[i].m_end_frm);
				}
			}
			return -1;
		}
		/// <summary>
		/// Makes two passes over the cues, first counting and then filling, so the result array has
		/// exactly the right size. A cue is taken when its time lies in (in_last_time,
		/// in_current_time]. When in_last_time is 0 or less the lower bound is dropped, so a
		/// frame-0 cue fires on the first call. For example, with last 0.5 and current 1.0, a cue
		/// at frame 15 (0.5 s) is skipped and one at frame 30 (1.0 s) is taken. No hits return
		/// null.
		/// </summary>
		public MotionSoundRequest[] getMotionSoundRequests(float in_last_time,float in_current_time){
			if(m_sounds == null){return null;}
			int nb_hits = 0;
			for(int i=0;i<m_sounds.Length;++i){
				float f = getTime(m_sounds[i].m_req_frm);
				if(in_last_time > 0f && f <= in_last_time){
					continue;
				}
				if(f > in_current_time){
					continue;
				}
				++nb_hits;
			}// カウント
			if(nb_hits == 0){
				return null;
			}
			MotionSoundRequest[] res = new MotionSoundRequest[nb_hits];
			int j=0;
			for(int i=0;i<m_sounds.Length;++i){
				float f = getTime(m_sounds[i].m_req_frm);
				// This filter must match the counting pass exactly, or j would not line up with
				// nb_hits.
				if(in_last_time > 0 && f <= in_last_time){
					continue;
				}
				if(f > in_current_time){
					continue;
				}
				res[j++] = m_sounds[i];
				if(j==nb_hits){break;}
			}
			return res;
		}

	}//end of class MotHead
	
	/// <summary>
	/// Pairs a motion name with its MotHead; the constructor stores both as given.
	/// </summary>
	public class MotHeadInfo{
		public string m_motname;
		public MotHead m_headder;
		public MotHeadInfo(string in_motname,MotHead in_headder){
			m_motname = in_motname;
			m_headder = in_headder;
		}
	}
}//end of ObjDisp
