namespace BribeVex {
	/// <summary>コマンド列挙型</summary>
	public enum Cmd {
		NONE,					//!< 無し

		/// <summary>
		/// Codes are wire values shared with the server; OUT_OF_LINE is 987 and the rest follow one
		/// by one up to MATCH_CANCEL at 1017, so inserting a member shifts every later code.
		/// </summary>
		CMD_BASE = 980,			//!< コマンド・ベース
		OUT_OF_LINE = CMD_BASE+7,//!< 強制切断
		KEEP_ALIVE,				//!< キープアライブ
		PAO,					//!< 包
		ATAMA_HANE,				//!< ネットアタマハネ
		PRECONNECT,				//!< プリコネクト
		UPLOAD_DATA,			//!< データ送信
		GAME_SETTING,			//!< ゲームセッティング
		REP_DEG,				//!< レポート卓メンバーのステータス
		REP_AVA,				//!< レポートアバター設定
		REP_NAME,				//!< レポート卓メンバーの名前
		REP_RULE,				//!< レポート卓の半／東情報
		REP_MYID,				//!< レポート自分のＩＤ
		CONFIG,					//!< コンフィグデータ
		PLAYERS,				//!< 入室プレイヤー数
		START_KYOKU,			//!< ゲーム開始
		PING,					//!< ＰＩＮＧ
		VS_PLAYER,				//!< マッチング成功
		READY,					//!< ゲーム開始準備完了
		FIRST_TSUMO,			//!< 最初の摸牌（？）
		RECOVER_RSLT,			//!< 復帰処理結果
		RECOVER_START,			//!< 復帰リプレイ開始
		RECOVER_REPLAY,			//!< 復帰リプレイ実行中
		RECOVER_FINISH,			//!< 復帰リプレイ終了
		RECOVER_ERROR,			//!< 復帰処理エラー
		MATCH_FINISH,			//!< マッチング処理終了
		DEL_VS_PLAYER,			//!< マッチング解除？
		LOGOUT_PLAYER,			//!< ログアウト
		INVESTIGATION,			//!< 研究タスク
		BINGO,					//!< ビンゴ
		RECOVER_BLOCK,			//!< 復帰リプレイブロック
		MATCH_CANCEL,			//!< マッチングキャンセル

		/// <summary>
		/// Pinned at 1018 directly after MATCH_CANCEL, so nothing may be added to the block above
		/// without moving it.
		/// </summary>
		CMD_LOST = 1018,		//!< コマンドロスト

		ADDON_INFO				, //!< 全アドオン情報
		/// <summary>
		/// START is pinned at 1020 with ADDON_INFO taking 1019; the block runs to DISCONNECT_INFO
		/// at 1043, which RESERVE12 at 1044 must follow.
		/// </summary>
		START		= 1020		, //!< CMD_SEQUENCE開始
		FINISH					, //!< CMD_SEQUENCE終了
		INIT_KYOKU				, //!< 局開始
		FIN_KYOKU				, //!< 局終了
		YAMAHAI					, //!< 山牌
		HAIPAI					, //!< 配牌
		RYUKYOKU				, //!< 流局
		_4FUSHI					, //!< ４風連打
		_4KAN					, //!< ４カン
		_4RICHI					, //!< ４リーチ
		_99HAI					, //!< 九種九牌
		TENPAI					, //!< テンパイ
		NOTEN					, //!< ノーテン
		OPEN_DORA				, //!< ドラ・オープン
		OPEN_TEHAI				, //!< 手牌・オープン
		OPEN_YAMA				, //!< 山牌・オープン
		BALANCE					, //!< スコア・バランス
		RESULT					, //!< 局結果
		NAKI_NASHI				, //!< 鳴ける牌なし
		INIT_SHANTEN			, //!< 初順向聴
		DAIUCHI					, //!< 大打ち
		RECOVERY				, //!< リカバリ
		SEED					, //!< シード取得／サーバへ通知
		DISCONNECT_INFO			, //!< 切断者通知
		RESERVE12 = 1044		, //!< 未使用
		RESERVE13				, //!< 未使用
		RESERVE14				, //!< 未使用
		RESERVE15				, //!< 未使用
		RESERVE16				, //!< 未使用
		RESERVE17				, //!< 未使用

		/// <summary>
		/// ACT_TSUMO shares 1050 with ACTION, so the action codes run from 1050 to ACT_NAGASHI at
		/// 1063.
		/// </summary>
		ACTION		= 1050		, //!< CMD_ACTIONベース
		ACT_TSUMO	= ACTION	, //!< ツモ
		ACT_RINSHAN				, //!< 嶺上
		ACT_CHI					, //!< チー
		ACT_PON					, //!< ポン
		ACT_KAN					, //!< カン
		ACT_ANKAN				, //!< アンカン
		ACT_KAKAN				, //!< 加カン
		ACT_RON					, //!< ロン
		ACT_TSUMOAGARI			, //!< ツモアガリ
		ACT_RICHI				, //!< リーチ
		ACT_DAHAI				, //!< 打牌
		ACT_NONE				, //!< なし
		ACT_99HAI				, //!< 九牌
		ACT_NAGASHI				, //!< 流し

		/// <summary>
		/// Pinned at 1064, one past the last action code.
		/// </summary>
		DBG_CMD	= 1064			, //!< デバッグコマンド

		/// <summary>
		/// Equal to ACT_NAGASHI, so a range check against it must be inclusive.
		/// </summary>
		ACTION_END = 1063		,

		/// <summary>
		/// Alias of START, 1020.
		/// </summary>
		SEQUENCE = START		,
	}

	/// <summary>デバッグコマンド</summary>
	public enum DbgCmd {
		/// <summary>
		/// Ordinal from zero, so sub-command values depend on this order.
		/// </summary>
		DBGCMD_TEHAI			,	//!< 手牌
		DBGCMD_NB_YAMA			,	//!< 山牌整列コマンド（番兵山）
		DBGCMD_RYUKYOKU			,	//!< 流局コマンド
		DBGCMD_SYUKYOKU			,	//!< 終局コマンド
		DBGCMD_SCORE			,	//!< スコア
		DBGCMD_YAMA				,	//!< 山牌
		DBGCMD_WANPAI			,	//!< 王牌
		DBGCMD_ENDLESS			,	//!< エンドレス
		DBGCMD_TIMEOUT			,	//!< タイムアウト
		DBGCMD_FUKKYU			,	//!< 強制復帰
		DBGCMD_NO_RSLT			,	//!< 結果発表なし
		DBGCMD_STAY_KYOKU		,	//!< 指定局キープ
		DBGCMD_STAY_HONBA		,	//!< 指定本場キープ
		DBGCMD_NOT_TOBI			,	//!< 飛び無し
		DBGCMD_DICE				,	//!< 開門ダイスの出目
		DBGCMD_YAMA2			,	//!< 山牌２
	}

	/// <summary>ゲームシステムチェック状態</summary>
	public enum GsComChkSts {
		/// <summary>
		/// Only OK is zero or above; every failure is negative.
		/// </summary>
		OK				= 0	, //!< Ｏｋ
		ERR_RECOVER		=-1	, //!< 復帰エラー
		ERR_IMPOSSIBLE	=-2	, //!< 状況不能エラー
		ERR_NULL		= -99, //!< 該当無しのデフォルト値用
	}

	/// <summary>
	/// 鳴き種別
	/// </summary>
	public enum GsNakiType {
		None = 0,
		Chi,	//!< チー
		Pon,	//!< ポン
		Minkan,	//!< 明カン
		Kakan,	//!< 加カン
		Ankan,	//!< 暗カン
		Max
	}

	/// <summary>研究関数の返り値から行動タイプを返すための列挙型</summary>
	public enum RType {
		/// <summary>
		/// Explicit values match the research result codes, so keep them when reordering.
		/// </summary>
		None			=  0,	//!< なし
		Ron				=  1,	//!< ロン
		Kan				=  2,	//!< カン
		Pon				=  3,	//!< ポン
		Chi				=  4,	//!< チー
		Kakan			=  5,	//!< 加カン
		Ankan			=  6,	//!< 暗カン
		TsumoAgari		=  7,	//!< ツモ
		NagashiMangan   =  8,	//!< 流し満貫
		_9hai			=  9,	//!< 九牌
		_4reach			= 10,	//!< ４リーチ
		_4fushi			= 11,	//!< ４風子
		_4kaikan		= 12,	//!< ４回目カン
	}
}
