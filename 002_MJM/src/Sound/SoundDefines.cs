/*
 * Holds the folder paths and clip names for the game's sounds as string fields, grouped by scene:
 * system, menu, training, matching, in-game play, end-of-game results, and league and tournament
 * notices. Most groups open with a path constant such as "Sound/SE/MENU", followed by bare clip
 * names that carry no folder; the class never joins a name to its path. Several music names are
 * followed by a float LOOP_SIZE field for that track. No logic runs here: the static class is only
 * read.
 */
using UnityEngine;

namespace Sound
{
	/// <summary>
	/// サウンドのDefine定義
	/// </summary>
	public static class SoundDefines
	{
		/// ==================================================
		/// <summary>
		/// システム用のSoundデータパス
		/// </summary>
		public static readonly string	SYSTEM_SE_PATH							= "Sound/SE/SYSTEM";

		/// <summary>
		/// These fields are static readonly rather than const, so callers read each value from this
		/// class at run time instead of having it copied in when they are compiled. For the same
		/// reason, the strings cannot be used as case labels in a switch statement. Every field
		/// from here down to the next divider sits in the SYSTEM_SE_PATH group.
		/// </summary>
		public static readonly string	SYS_SE_TOUCH_DECIDE						= "touch";
		public static readonly string	SYS_SE_BUTTON_TYPE1						= "cancel_1";
		public static readonly string	SYS_SE_BUTTON_TYPE2						= "wind01";
		public static readonly string	SYS_SE_BUTTON_TYPE3						= "plate_touch";

		public static readonly string	SYS_SE_PLATE_APPEAR						= "plate_appear";			// ガイド画出現
		public static readonly string	SYS_SE_CHARA_PLATE_APPEAR				= "gen_02";					// キャラクター情報が流れてくる時
		public static readonly string	SYS_SE_CHARA_PLATE_APPEAR2				= "gen_04";					// キャラクター情報が流れてくる時
		public static readonly string	SYS_SE_CMN_MOVE							= "common_move";			// 移動中
		public static readonly string	SYS_SE_CMN_STOP							= "common_stop";			// 移動停止
		public static readonly string	SYS_SE_CMN_WIPE							= "common_wipe";			// ワイプ開始
		public static readonly string	SYS_SE_SELECT_OK						= "push_4";					// 可
		public static readonly string	SYS_SE_PANEL_TOUCH						= "push_4_s";				// 可
		public static readonly string	SYS_SE_SCORE_COUNT						= "tensu_zougen_001m";		// 点数表示
		public static readonly string	SYS_SE_KAZE_WIND						= "hand_motion_se_002";		// ホーム画面風エフェクト
		public static readonly string	SYS_SE_EFFECT_PIKI						= "effect_piki_001";		// キラーンというエフェクト用SE
		public static readonly string	SYS_SE_BINGO_TELOP						= "Bingo_gold_box";			// ビンゴ演出
		public static readonly string	SYS_SE_BINGO_LINE						= "Bingo_line";				// ビンゴラインガイドが出現してから実際にラインとして点灯する間の吸い込まれるエフェクトＳＥ（幕の開く音終了タイミングにさらに重ねる）
		public static readonly string	SYS_SE_BINGO_PANEL						= "Bingo_panel";			// パネルに番号がペタペタつくのと結果点灯を合わせて
		/// <summary>
		/// The same clip name is reused as TOURNAMENT_NOTICE_SE_RANKED near the end of the class.
		/// The two are separate strings, so editing one leaves the other as it was.
		/// </summary>
		public static readonly string	SYS_SE_BINGO_PERFECT					= "Bingo_perfect_fanfa";	// パネルに番号がペタペタつくのと結果点灯を合わせて
		public static readonly string	SYS_SE_TREASURE_BEFORE					= "TreasureBox_before";		// 開始チャイム
		public static readonly string	SYS_SE_TREASURE_APPEAR					= "TreasureBox_appear";		// TreasureBox_before演出が終わる10フレーム前に
		public static readonly string	SYS_SE_TREASURE_OPEN					= "TreasureBox_open";		// BOXがあき立方体スライドインタイミング
		/// <summary>
		/// This is repeated later as TOURNAMENT_NOTICE_SE_CHIP under NOTICE_SE_PATH. The two fields
		/// are independent copies of the text.
		/// </summary>
		public static readonly string	SYS_SE_TREASURE_ITEM					= "TreasureBox_item";		// アイテムが振り始める前(アイテム遅延を5フレーム軽減か)
		public static readonly string	SYS_SE_ITEM_WAIT_LOOP					= "item_wait_loop";			// ルーレット前のループ音
		public static readonly string	SYS_SE_ICON_POP							= "challenge_icon_pop";		// ルーレット前のループ音
		public static readonly string	SYS_SE_ICON_POP_OFF						= "challenge_icon_pop_off";	// ルーレット前のループ音

		/// ==================================================
		/// <summary>
		/// メニューBGM用のSoundデータパス
		/// </summary>
		public static readonly string	MENU_BGM_PATH							= "Sound/BGM/MENU";

		public static readonly string	MENU_SELECTOR_BGM						= "mj5evo_bgm02sel";	// なでしこの段位認定モードで使われる物
		/// <summary>
		/// This float literal is tied to the clip name on the line above only by its position and
		/// its name. Nothing here checks it against the clip, so it has to be updated by hand if
		/// that clip changes.
		/// </summary>
		public static readonly float	MENU_SELECTOR_BGM_LOOP_SIZE					= 52.35379f;

		/// ==================================================
		/// <summary>
		/// メニューSE用のSoundデータパス
		/// </summary>
		public static readonly string	MENU_SE_PATH		   		            	= "Sound/SE/MENU";

		public static readonly string	MENU_SE_EQUIP							= "item_set_04";		// 装備セット時
		public static readonly string	MENU_SE_EQUIP_DECIDED			   		    = "ITEM_FIX";		    // 装備決定時
		public static readonly string	MENU_SE_ITEM_SOLD						= "cash_register_01";	// アイテム売却時
		public static readonly string	MENU_SE_GACHA_HANDLE					= "gacha_handle";		// ガチャんハンドルを回す時
		public static readonly string	MENU_SE_GACHA_CAPSULE_FALL				= "gacha_capsule_fall";	// ガチャんの玉がテレビに落ちる時
		public static readonly string	MENU_SE_GACHA_CAPSULE_OPEN				= "gacha_capsule_open";	// ガチャんの玉が開く時
		public static readonly string	MENU_SE_STAMP							= "STAMP_2";			// 称号、WeasureBox結果報告
		/// <summary>
		/// This has the same clip name as MATCHING_SOUDATU_INAZUMA. However, this one sits in the
		/// menu SE group and that one in the matching BGM group, so the two are grouped under
		/// different folder paths.
		/// </summary>
		public static readonly string	MENU_SE_INAZUMA							= "taikyoku_telop_spark_loop";			// 麻雀牌記号印象的表示ＳＥ
		/// <summary>
		/// The seven training_ effect names are kept in this menu SE group. The training section
		/// further down holds only a single music track and its loop size.
		/// </summary>
		public static readonly string	MENU_SE_TRAINING_ACHIEVE				= "training_achieve";
		public static readonly string	MENU_SE_TRAINING_CHALLENGE				= "training_challenge";
		public static readonly string	MENU_SE_TRAINING_GOOD					= "training_good";
		public static readonly string	MENU_SE_TRAINING_PERFECT				= "training_perfect";
		public static readonly string	MENU_SE_TRAINING_RESULT					= "training_result";
		public static readonly string	MENU_SE_TRAINING_RIGHT					= "training_right";
		public static readonly string	MENU_SE_TRAINING_WRONG					= "training_wrong";

		/// ==================================================
		/// <summary>
		/// トレーニングBGM用のSoundデータパス
		/// </summary>
		public static readonly string	TRAINING_BGM_PATH						= "Sound/BGM/TRAINING";

		public static readonly string	TRAINING_MAIN_BGM						= "mj4evo_bgm05tre";	// なでしこの段位認定モードで使われる物
		/// <summary>
		/// This is the loop size for TRAINING_MAIN_BGM. As with every LOOP_SIZE here, it is a bare
		/// literal with no check against the clip.
		/// </summary>
		public static readonly float	TRAINING_MAIN_BGM_LOOP_SIZE					= 78.24014f;
		/// ==================================================
		/// <summary>
		/// マッチング場面用のBGM用のSoundデータパス
		/// </summary>
		public static readonly string	MATCHING_BGM_PATH						= "Sound/BGM/MATCHING";

		public static readonly string	MATCHING_MAP_BGM						= "mj4bgm_02ken";			// 麻雀ブレイク・ライバルの機能
		/// <summary>
		/// This is the only LOOP_SIZE in the matching section; the two jingles that follow have
		/// none.
		/// </summary>
		public static readonly float	MATCHING_MAP_BGM_LOOP_SIZE					= 7.112f;
		public static readonly string	MATCHING_START_JINGLE					= "mj4bgm_20kat";			// なでしこの段位認定モードで使われる物
		public static readonly string	MATCHING_EVENT_JINGLE					= "mj4bgm_14kai";
		/// <summary>
		/// This field and the two TELOP names after it come before MATCHING_SE_PATH. By position,
		/// they belong with MATCHING_BGM_PATH, even though the first is described as an SE.
		/// </summary>
		public static readonly string	MATCHING_SOUDATU_INAZUMA				= "taikyoku_telop_spark_loop";		// 麻雀牌記号印象的表示ＳＥ
		public static readonly string	MATCHING_SOUDATU_TELOP					= "center_telop";
		public static readonly string	MATCHING_SOUDATU_TELOP_SP				= "genkyu_soudatu_sp_center";

		/// <summary>
		/// This starts the matching effect group. The four names below it, up to the divider, go
		/// with this path rather than the music path above.
		/// </summary>
		public static readonly string	MATCHING_SE_PATH						= "Sound/SE/MATCHING";

		public static readonly string	MATCHING_SE_MAP_STOP					= "CHIZU_TOMALU";
		public static readonly string	MATCHING_SE_MAP_SEARCH					= "SEACH";
		public static readonly string	MATCHING_SE_START_TELOP					= "taikyoku_kaishi_telop";
		public static readonly string	MATCHING_SE_FIREBALL					= "fireball";

		/// ==================================================
		/// <summary>
		/// ゲームBGM用のSoundデータパス
		/// </summary>
		public static readonly string	DEFAULT_GAME_BGM_PATH					= "Sound/BGM/GAME";

		public static readonly string	DEFAULT_GAME_BGM						= "mj5evo_bgm03tai";	// 海外版通常時BGM
		/// <summary>
		/// Normal and reach music each keep their own loop size. Code that switches from
		/// DEFAULT_GAME_BGM to DEFAULT_REACH_BGM therefore needs the size that matches the name it
		/// switched to.
		/// </summary>
		public static readonly float	DEFAULT_GAME_BGM_LOOP_SIZE					= 81.21221f;
		public static readonly string	DEFAULT_REACH_BGM						= "mj5evo_bgm04rea";	// 海外版リーチ時BGM
		public static readonly float	DEFAULT_REACH_BGM_LOOP_SIZE					= 72.10928f;

		/// ==================================================
		/// <summary>
		/// ゲームBGMにも使われるサウンドのSoundデータパス
		/// </summary>
		public static readonly string	GAME_COMMON_BGM_PATH					= "Sound/BGM/GAME_COMMON";

		/// <summary>
		/// Of the tracks in this group, only the drawn-game loop part and the per-game result BGM
		/// carry a LOOP_SIZE. The win jingle and the drawn-game jingle have none.
		/// </summary>
		public static readonly string	GAME_COMMON_AGARI_JINGLE				= "mj4bgm_15aga";		// なでしこの和了時ジングル
		public static readonly string	GAME_COMMON_RYUKYOKU_JINGLE				= "mj4bgm_17ryu";		// なでしこの流局ジングル
		public static readonly string	GAME_COMMON_RYUKYOKU_JINGLE_LOOP		= "mj4bgm_17ryu_loop";	// なでしこの流局ジングルのループ部分
		/// <summary>
		/// Unlike every other field in the class, this one is not readonly. Any code can assign it
		/// at run time, and later reads then see the new value instead of 3.52463. It holds the
		/// loop size of the _loop clip above, not of the jingle before it.
		/// </summary>
		public static float	GAME_COMMON_RYUKYOKU_JINGLE_LOOP_LOOP_SIZE			= 3.52463f;
		public static readonly string	GAME_COMMON_GAME_RESULT_BGM				= "mj4bgm_18yak";		// なでしこの対局ごと結果画面用BGM
		public static readonly float	GAME_COMMON_GAME_RESULT_BGM_LOOP_SIZE			= 7.378f;


		/// ==================================================
		/// <summary>
		/// ゲーム中に使われるキャラのSEのサウンドのSoundデータパス
		/// </summary>
		public static readonly string	GAME_VOICE_PATH							= "Sound/VOICE/GAME";

		/// <summary>
		/// This is the only clip name in the GAME_VOICE_PATH group.
		/// </summary>
		public static readonly string	GAME_VOICE_RYKYOKU				   		= "mjav_207_ryukyoku";	// 三味線キープ


        /// ==================================================
        /// <summary>
        /// ＣＶ共通サウンドのSoundデータパス
        /// </summary>
        public static readonly string	CV_PATH									= "Sound/VOICE/CHARA";

        /// <summary>
        /// These are eight three-digit endings, 001 to 008, for the CV_PATH folder. They are named
        /// as suffixes, and the class holds no part to go in front of them, so none of them is a
        /// whole clip name on its own.
        /// </summary>
        public static readonly string	CV_PON_SUFFIX						    = "001";				// ポン時ボイス
        public static readonly string	CV_CHI_SUFFIX						    = "002";				// チー時ボイス
        public static readonly string	CV_KAN_SUFFIX						    = "003";				// カン時ボイス
        public static readonly string	CV_REACH_SUFFIX						    = "004";				// リーチ獲得ボイス
        public static readonly string	CV_RON_SUFFIX						    = "005";				// ロン時ボイス
        public static readonly string	CV_TSUMO_SUFFIX						    = "006";				// ツモ時ボイス
        public static readonly string	CV_HELLO_SUFFIX						    = "007";				// こんにちわ
        public static readonly string	CV_GOODBYE_SUFFIX					    = "008";				// さようなら

		/// ==================================================
		/// <summary>
		/// ゲーム中に使われる３Ｄキャラ用のサウンドのSoundデータパス
		/// ※３Ｄのボイスはゲームレイアでは扱わないのでDefineを増やしました
		/// </summary>
		public static readonly string	GAME_3DSE_HAIPAI						= "kubaru01_p";			// 配牌パタパタ

		/// ==================================================
		/// <summary>
		/// ゲーム中に使われる汎用サウンドのSoundデータパス
		/// </summary>
		public static readonly string	GAME_SE_PATH							= "Sound/SE/GAME";

		/// <summary>
		/// This starts the in-game effect group. Every name down to GAME_SE_AGARI_HYOUJI sits under
		/// GAME_SE_PATH.
		/// </summary>
		public static readonly string	GAME_SE_TEHAI2D_POPUP					= "sutehai_hai_hai_hit_s_2_p";	// TEHAI2D（自分の牌）持ち上がり
		public static readonly string	GAME_SE_NAKINASHI_ON					= "naki_nashi01";		// 三味線発動
		public static readonly string	GAME_SE_NAKINASHI_OFF					= "NAKI_OFF";			// 三味線の効果解除
		public static readonly string	GAME_SE_DORA_FLASH						= "uradora_1";			// ドラめくりフラッシュ
		/// <summary>
		/// This and the next field are a normal and a _high variant of the same cue, kept as
		/// separate fields. The class gives no rule for choosing between them.
		/// </summary>
		public static readonly string	GAME_SE_AGARI_BUTTON_APPEAR				= "agari_button_lighting";
		public static readonly string	GAME_SE_AGARI_BUTTON_APPEAR_HIGH		= "agari_button_lighting_high";
		public static readonly string	GAME_SE_REACH_BUTTON_PUSHED				= "agariyaku_hyouji_a_001";

		public static readonly string	GAME_SE_KYOKU_START						= "kyoku_telop";
		public static readonly string	GAME_SE_TENPAI_TELOP					= "TENPAI_01";			// テンパイテロップ
		public static readonly string	GAME_SE_TSUMO_YOKOKU					= "tumo05";				// ツモ（リーチ演出用に匿名化した）
		public static readonly string	GAME_SE_AGARI_HAI_TSUMO					= "agari_hai_tsumo";	// ツモ牌
		public static readonly string	GAME_SE_TSUMO_SPOT						= "TSUMO_SPOT";			// ツモ時スポット
		public static readonly string	GAME_SE_TSUMO_AGARI_S					= "TUMO_AGARI_S";		// ツモ和了２翻以下
		public static readonly string	GAME_SE_TSUMO_AGARI_M					= "TUMO_AGARI_M";		// ツモ和了３翻以下
		public static readonly string	GAME_SE_TSUMO_AGARI_L					= "TUMO_AGARI_L";		// ツモ和了４翻以上
		public static readonly string	GAME_SE_RON_SPOT						= "RON_SPOT";			// ロン時スポット
		public static readonly string	GAME_SE_RON_KAMINARI_S					= "RON_KAMINARI_S";		// 鳴き続きフラッシュ２翻以下
		/// <summary>
		/// The M variant's clip name has no _M ending, unlike RON_KAMINARI_S and RON_KAMINARI_L.
		/// The S, M and L clip names therefore cannot be built by adding a suffix to a shared stem.
		/// </summary>
		public static readonly string	GAME_SE_RON_KAMINARI_M					= "RON_KAMINARI";		// 鳴き続きフラッシュ３翻以下
		public static readonly string	GAME_SE_RON_KAMINARI_L					= "RON_KAMINARI_L";		// 鳴き続きフラッシュ４翻以上
		public static readonly string	GAME_SE_RON_MARKER_APPEAR				= "atati_hai_circle";	// 鳴き続き牌ターゲットマーカー

		/// <summary>
		/// This has the same clip name as GAME_3DSE_HAIPAI above. That field's section has no path
		/// constant of its own, while this one falls under GAME_SE_PATH.
		/// </summary>
		public static readonly string	GAME_SE_HAIPAI							= "kubaru01_p";			// 配牌パタパタ
		public static readonly string	GAME_SE_HAIPAI_SPARK					= "haipai_spark";		// 配牌パタパタ時のスパーク音
		public static readonly string	GAME_SE_HAIPAI_STEP_UP1					= "haipai_moriage01";	// ベタ降りレベルアップ１
		public static readonly string	GAME_SE_HAIPAI_STEP_UP2					= "haipai_moriage02";	// ベタ降りレベルアップ２
		public static readonly string	GAME_SE_HAIPAI_STEP_UP3					= "haipai_moriage03";	// ベタ降りレベルアップ３
		public static readonly string	GAME_SE_HAIPAI_STEP_UP4					= "haipai_moriage04";	// ベタ降りレベルアップ４
		public static readonly string	GAME_SE_PAI_LOCK						= "PAI_GUARD";			// ベタ降りレベルアップ時の牌がロックされる時
		public static readonly string	GAME_SE_TV_SW_OFF						= "before_godhand";		// テレビ手動消し スイッチOFF時
		public static readonly string	GAME_SE_GOD_HAND						= "GODHAND";			// 神の一手
		public static readonly string	GAME_SE_GOD_HAND_FREEZE					= "godhand_freeze";		// 神の一手時のテンパイ演出カメラ静止
		/// <summary>
		/// These are four fields rather than an array, so a step number from 1 to 4 has to be
		/// mapped onto them by hand. There is no entry for 0 or 5.
		/// </summary>
		public static readonly string	GAME_SE_REACH_01						= "reach01";			// リーチ巻き 1～4
		public static readonly string	GAME_SE_REACH_02						= "reach02";			// リーチ巻き 1～4
		public static readonly string	GAME_SE_REACH_03						= "reach03";			// リーチ巻き 1～4
		public static readonly string	GAME_SE_REACH_04						= "reach04";			// リーチ巻き 1～4
		/// <summary>
		/// These are ten fields counted down from 09 to 00. The digits in the field names do not
		/// line up with those in the clip names: REST_04 is NOKORI_06, while REST_08 is
		/// NOKORI_06_1. Select them by field name, not by the clip's number.
		/// </summary>
		public static readonly string	GAME_SE_REST_09							= "NOKOLI_10";			// リーチ残り局面倍率
		public static readonly string	GAME_SE_REST_08							= "NOKORI_06_1";		// リーチ残り牌枚１
		public static readonly string	GAME_SE_REST_07							= "NOKORI_06_2";		// リーチ残り牌枚２
		public static readonly string	GAME_SE_REST_06							= "NOKORI_06_3";		// リーチ残り牌枚３
		public static readonly string	GAME_SE_REST_05							= "NOKORI_06_4";		// リーチ残り牌枚４
		public static readonly string	GAME_SE_REST_04							= "NOKORI_06";			// リーチ残り牌枚４以下
		public static readonly string	GAME_SE_REST_03							= "NOKORI_06_5";		// リーチ残り牌枚３以下
		public static readonly string	GAME_SE_REST_02							= "NOKORI_06_6";		// リーチ残り牌枚２以下
		public static readonly string	GAME_SE_REST_01							= "NOKORI_06_7";		// リーチ残り牌枚１以下
		public static readonly string	GAME_SE_REST_00							= "NOKORI_06_8";		// リーチ残り牌枚なし
		public static readonly string	GAME_SE_GAUGE_COUNTDOWN					= "countdown_new_009";	// 残金カウントダウン演出
		public static readonly string	GAME_SE_YAKU_MANGAN						= "MANGAN";				// アガリ演出
		public static readonly string	GAME_SE_YAKU_HANEMAN					= "HANEMAN";			// アガリ演出
		public static readonly string	GAME_SE_YAKU_BAIMAN						= "BAIMAN";				// アガリ演出
		public static readonly string	GAME_SE_YAKU_3BAIMAN					= "sanbaiman_01";		// アガリ演出
		public static readonly string	GAME_SE_YAKU_YAKUMAN					= "yakuman_01";			// アガリ演出
		public static readonly string	GAME_SE_MANGAN_CHANCE					= "MANGAN_chance";		// 満貫チャンス
		/// <summary>
		/// This is described like SYS_SE_PLATE_APPEAR but names a different clip in a different
		/// folder group, so the two are not interchangeable.
		/// </summary>
		public static readonly string	GAME_SE_PLATE_APPEAR					= "coin_1";				// ガイド画出現
		public static readonly string	GAME_SE_PLATE_APPEAR2					= "cube_move01";
		/// <summary>
		/// This holds the same clip name as GAME_SE_REACH_BUTTON_PUSHED in this same group. Both
		/// fields name one clip until either string is edited.
		/// </summary>
		public static readonly string	GAME_SE_AGARI_HYOUJI					= "agariyaku_hyouji_a_001";		// 場に出ている漢字
		
		/// ==================================================
		/// <summary>
		/// ゲーム中に使われる和了り時のサウンドのSoundデータパス
		/// </summary>
		public static readonly string	GAME_RESULT_VOICE_PATH					= "Sound/VOICE/YAKU";

		/// ==================================================
		/// <summary>
		/// リザルト（最終局クリア後）BGM用のSoundデータパス
		/// </summary>
		public static readonly string	RESULT_BGM_PATH							= "Sound/BGM/RESULT";

		public static readonly string	RESULT_START_BGM						= "mj4bgm_08res";
		/// <summary>
		/// This is the loop size for RESULT_START_BGM, the only music track in the results section.
		/// </summary>
		public static readonly float	RESULT_START_BGM_LOOP_SIZE					= 15.3508f;


		/// ==================================================
		/// <summary>
		/// リザルト（最終局クリア後）SE用のSoundデータパス
		/// </summary>
		public static readonly string	RESULT_SE_PATH		   		            = "Sound/SE/RESULT";

		public static readonly string	RESULT_SE_CG_TELOP						= "genkyu_gold_telop";


		public static readonly string	RESULT_SE_RANK_TELOP					= "taikyoku_result_telop";
		public static readonly string	RESULT_SE_RANK_CONGRA					= "congra_se_001_22k";
		public static readonly string	RESULT_SE_RANK_YOU_WIN					= "YOU_WIN";
		/// <summary>
		/// This clip name is reused as TOURNAMENT_NOTICE_SE_CHAMPION at the end of the class.
		/// </summary>
		public static readonly string	RESULT_SE_RANK_KANSEI					= "mj_kansei2a";
		public static readonly string	RESULT_SE_RANK_SPOT						= "win_spot";

		/// <summary>
		/// Only the first field in this DANI group has a description; the rest go by field name.
		/// Several clip names from this group are reused in the notice group below.
		/// </summary>
		public static readonly string	RESULT_SE_DANI_EXP_MOVE					= "dan_I_exp_move";		// 経験点伸びる
		public static readonly string	RESULT_SE_DANI_GAUGE_UP					= "dan_I_gauge_up";
		public static readonly string	RESULT_SE_DANI_GAUGE_DOWN				= "dan_I_gauge_down_3";
		public static readonly string	RESULT_SE_DANI_GAUGE_FULL				= "dan_I_gauge_full";
		public static readonly string	RESULT_SE_DANI_GAUGE_COUNTER			= "dan_I_counter";
		public static readonly string	RESULT_SE_DANI_SYOKAKU_START			= "MJ4_syoukaku_window_open";
		/// <summary>
		/// HACHI_1 is reused as LEAGUE_NOTICE_SE_JINGLE in the notice group.
		/// </summary>
		public static readonly string	RESULT_SE_DANI_SYOKAKU_MASK				= "HACHI_1";
		/// <summary>
		/// 1KYU and 10DAN each have a MOJI and a WAKU field with consecutive clip names: YON_1 and
		/// YON_2, and SHO_1 and SHO_2. YON_2 is also reused by TOURNAMENT_NOTICE_SE_HIT.
		/// </summary>
		public static readonly string	RESULT_SE_DANI_RANKUP_6KYU				= "HACHI_2";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKUP_1KYU_MOJI			= "YON_1";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKUP_1KYU_WAKU			= "YON_2";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKUP_10DAN_MOJI		= "SHO_1";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKUP_10DAN_WAKU		= "SHO_2";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKUP_FLOWER			= "ROKU_1";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKUP_TUWA_OU_WAKU		= "TUWA_2";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKUP_UPPER_MOJI		= "TUWA_1";			// 昇格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKDOWN_ROLL			= "KOU_1";			// 降格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_RANKDOWN_FALL			= "KOU_2";			// 降格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_COIN_TELOP				= "janso_coin01";	// 降格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_COIN_DOWN				= "janso_coin03";	// 降格 一瞬キッカケ
		public static readonly string	RESULT_SE_DANI_COIN_UP					= "janso_coin04";	// 降格 一瞬キッカケ
		
		public static readonly string	RESULT_SE_FREE_WAKU_SHAIN				= "dan_i_big_D_shain";		// フリー演出一瞬キッカケ枠
		/// <summary>
		/// This clip name is reused as LEAGUE_NOTICE_SE_CLASSUP.
		/// </summary>
		public static readonly string	RESULT_SE_FREE_BOK_LIGHT				= "reasure_box_light";			// フリー演出一瞬キッカケパラパラ
		
		public static readonly string	RESULT_SE_EFF_TEN_IDO					= "TEN_IDO2";			// マルチアタリ演出一瞬キッカケ
		public static readonly string	RESULT_SE_EFF_POINT_MOVE				= "POINT_MOVE";			// マルチアタリ演出一瞬キッカケ

		public static readonly string	RESULT_SE_CHALLENGE_SUCCESS				= "challenge_success";
		public static readonly string	RESULT_SE_CHALLENGE_FAIL				= "challenge_fail";

		/// <summary>
		/// From the next field on, most names start with RESUTL_, and three of them contain
		/// SEKIBNA. Search for those exact spellings when looking for uses.
		/// </summary>
		public static readonly string	RESULT_SE_SEKIBAN_OUT					= "genkyu_plate_fall1";
		public static readonly string	RESULT_SE_SEKIBAN_IN					= "genkyu_plate_fall2";
		public static readonly string	RESUTL_SE_SEKIBAN_DANI_UP				= "genkyu_big_shain3";
		public static readonly string	RESUTL_SE_SEKIBAN_BALL_OUT_OUTER		= "genkyu_plate_kaiten";
		public static readonly string	RESUTL_SE_SEKIBAN_BALL_ROLL				= "genkyu_syoukaku01";
		public static readonly string	RESUTL_SE_SEKIBAN_BALL_FLOW				= "genkyu_soudatsu_kekka_fly";
		public static readonly string	RESUTL_SE_SEKIBNA_BALL_IN				= "genkyu_in";
		public static readonly string	RESUTL_SE_SEKIBNA_BALL_OUT				= "genkyu_out";
		public static readonly string	RESUTL_SE_SEKIBNA_BALL_MOVE_IN			= "GENKYU_MOVE_SET";
		public static readonly string	RESUTL_SE_SEKIBAN_MES_GET				= "genkyu_big_shain";
		public static readonly string	RESUTL_SE_SEKIBAN_MES_GET2				= "genkyu_big_shain2";
		/// <summary>
		/// This is reused as LEAGUE_NOTICE_SE_CLASSDOWN.
		/// </summary>
		public static readonly string	RESUTL_SE_SEKIBAN_MES_LOST				= "genkyu_lost";
		public static readonly string	RESUTL_SE_SOUDATU_BALL_MOVE				= "gen_01";
		public static readonly string	RESUTL_SE_SOUDATU_BALL_FLOW				= "genkyu_float_1";

		public static readonly string	RESUTL_SE_DOUBLE_UP_SUCCESS				= "double_up_success";
		/// <summary>
		/// These are three numbered jingle fields whose clip names carry the same numbers, 01 to
		/// 03.
		/// </summary>
		public static readonly string	RESUTL_SE_DOUBLE_UP_JINGLE1				= "count_end01";
		public static readonly string	RESUTL_SE_DOUBLE_UP_JINGLE2				= "count_end02";
		public static readonly string	RESUTL_SE_DOUBLE_UP_JINGLE3				= "count_end03";


		/// ==================================================
		/// <summary>
		/// リーグ結果報告ノーティス用のSoundデータパス
		/// </summary>
		public static readonly string	NOTICE_SE_PATH							= "Sound/SE/LEAGUE_NOTICE";
		/// <summary>
		/// Apart from reslt_score_panel, every name here and in the tournament fields below repeats
		/// a clip name from an earlier group. Each one is its own string, so editing the earlier
		/// field leaves these unchanged.
		/// </summary>
		public static readonly string	LEAGUE_NOTICE_SE_JINGLE					= "HACHI_1";				// ジングル音
		public static readonly string	LEAGUE_NOTICE_SE_CLASSUP					= "reasure_box_light";	// クラスアップ
		public static readonly string	LEAGUE_NOTICE_SE_CLASSDOWN					= "genkyu_lost"; // クラスダウン
		public static readonly string	LEAGUE_NOTICE_SE_KEEP					= "reslt_score_panel"; // キープ

		/// <summary>
		/// The tournament fields have no divider or path of their own and sit after NOTICE_SE_PATH.
		/// </summary>
		public static readonly string	TOURNAMENT_NOTICE_SE_HIT				= "YON_2";
		public static readonly string	TOURNAMENT_NOTICE_SE_RANKED				= "Bingo_perfect_fanfa";
		public static readonly string	TOURNAMENT_NOTICE_SE_CHAMPION			= "mj_kansei2a";
		public static readonly string	TOURNAMENT_NOTICE_SE_CHIP				= "TreasureBox_item";

	}
}
