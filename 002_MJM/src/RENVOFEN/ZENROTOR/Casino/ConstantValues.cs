using UnityEngine;
//====================================================
//====================================================
namespace RENVOFEN.ZENROTOR.Casino {
	//====================================================[ConstantValues]
	public class ConstantValues {

		/// <summary>
		/// Number of tiles in a starting hand.
		/// </summary>
		public const int NB_HAIPAI = 14; //配牌の数

		public const int AUTH_KEY_SIZE = 40;	// AuthKeyの文字数
		/// <summary>
		/// 40 characters packed four per int take 10 ints.
		/// </summary>
		public const int AUTH_KEY_INT_SIZE = (AUTH_KEY_SIZE / 4);	// AuthKeyの文字数

		//-------------------
		//
		// Sphinx　メッセージ関連
		//
		//-------------------

		// Header部分
		public const int OFS_CMD			= 0;	// コマンド
		/// <summary>
		/// Every message starts with the command at 0 and the request key at 1, so bodies begin at
		/// offset 2.
		/// </summary>
		public const int OFS_REQ_KEY		= 1;	// リクエストキー
		public const int OFS_JSON_LENG		= 2;	// JSON用バッファーの実効サイズ
		public const int OFS_JSON_DATA		= 3;	// JSON用バッファー開始位置

		// SpCasinoHeader	送信ヘッダー部 
		// SpcmdTxHeader	受信ヘッダー部 
		// 
		// 入り口がカジノ系かスロット系かメダル系によりデータの個別処理は行わない
		// 個別処理は子クラスで対応する。

		// スタートメッセージ
		public const int SZ_START			= 2;	// データサイズ

		// ゲームパラメータ
		public const int OFS_GPARAM_UID		= 2;	// ユーザーID
		public const int OFS_GPARAM_MODE	= 3;	// 起動モード
		public const int OFS_GPARAM_RULE	= 4;	// ルールID
		public const int OFS_GPARAM_DIST	= 5;	// 環境依存キー
		public const int OFS_GPARAM_ROOM	= 6;	// アプリケーションキー
		public const int OFS_GPARAM_WEEK	= 7;	// 個人情報キー
		public const int OFS_GPARAM_BOOT	= 8;	// 起動時の識別キー
		public const int OFS_GPARAM_AUTH	= 9;	// 認証キー（汎用共通認証
		/// <summary>
		/// 19 equals offset 9 plus the 10 ints of the auth key.
		/// </summary>
		public const int SZ_GAME_PARAM		= 19;	// データサイズ

		// ゲームメニュー
		public const int OFS_MENU_SIZE		= 2;	// データサイズ
		public const int OFS_MENU_START		= 3;	// メニューデータ開始位置

		// ゲーム配当表
		public const int OFS_ODDS_SIZE		= 2;	// オッズの配列
		public const int OFS_ODDS_START		= 3;	// オッズの配列開始位置
		/// <summary>
		/// Each odds entry uses six ints. The poker odds parser reads pairs, so it does not follow
		/// this layout.
		/// </summary>
		public const int SZ_ODDS_SET		= 6;	// オッズ要素の配列要素数

		// セッション情報
		public const int OFS_SESSION_OPEN	= 2;	// セッションオープンフラグ
		public const int OFS_SESSION_GOLD	= 3;	// ゴールド
		public const int OFS_SESSION_MCHIP	= 4;	// MCHIP
		public const int OFS_SESSION_CCHIP	= 5;	// CCHIP
		public const int OFS_SESSION_LEVEL	= 6;	// レベル
		public const int OFS_SESSION_WIN	= 7;	// 勝ち額
		public const int OFS_SESSION_LIMIT	= 8;	// 制限額
		public const int OFS_SESSION_DLIMIT	= 9;	// ダブルアップ制限額
		public const int SZ_SESSION			= 10;	// データサイズ

		// リカバリーモード
		public const int OFS_RECOVERY_MODE	= 2;	// リカバリーモード
		public const int OFS_RECOVERY_BET	= 3;	// ベット額（スロットのみ
		public const int OFS_RECOVERY_GAME	= 4;	// ゲーム系リカバリー
		public const int OFS_RECOVERY_RULE	= 5;	// ケーム系リカバリー時のルール
		public const int SZ_RECOVERY_MODE	= 6;	// データサイズ

		// Notice Close
		public const int SZ_NOTICE_CLOSE	= 2;	// データサイズ

		// Log Out メッセージ
		public const int OFS_LOGOUT_REASON	= 2;	// リザルトコード
		public const int OFS_LOGOUT_PARAM1	= 3;	// パラメータ１
		public const int OFS_LOGOUT_PARAM2	= 4;	// パラメータ２
		public const int OFS_LOGOUT_PARAM3	= 5;	// パラメータ３
		public const int OFS_LOGOUT_PARAM4	= 6;	// パラメータ４
		public const int SZ_LOGOUT			= 7;	// データサイズ
		public const int SZ_LOGOUT_PARAMS	= 4;	// パラメータ数

		// CASINO 終了
		public const int OFS_FIN_GAME_KEY	= 2;	// ゲーム終了キー
		/// <summary>
		/// 42 equals offset 2 plus a 40-int game end key.
		/// </summary>
		public const int SZ_FIN_GAME		= 42;	// データサイズ

		// ゲーム選択（ベット）
		public const int OFS_SEL_BET_IDX	= 2;	// 選択インデックス
		public const int OFS_SEL_BET_RATE	= 3;	// 選択した倍率
		public const int SZ_SEL_BET_RATE	= 4;	// データサイズ

		// ゲーム実行
		public const int OFS_ACT_BET		= 2;	// BET
		public const int SZ_ACT_BET			= 3;	// データサイズ

		// ゲーム終了
		public const int SZ_END_GAME		= 2;	// データサイズ

		// リカバリー要求
		public const int OFS_RECOVERY_UID	= 2;	// ユーザーID
		public const int OFS_RECOVERY_DIST	= 3;	// 環境依存キー
		public const int OFS_RECOVERY_ROOM	= 4;	// アプリケーションキー
		public const int OFS_RECOVERY_WEEK	= 5;	// 個人情報キー
		public const int OFS_RECOVERY_BOOT	= 6;	// 通信キー
		/// <summary>
		/// The user id plus four keys after the header gives 7 ints.
		/// </summary>
		public const int SZ_RECOVERY		= 7;	// データサイズ

		// デバッグ用メッセージ
		public const int OFS_DBG_CMD		= 2;	// サブコマンド
		public const int OFS_DBG_CMD_SIZE	= 3;	// データサイズ
		public const int SZ_DBGCMD_BASE		= 4;	// 基本サイズ

		//-------------------
		//
		// 実機よりコピーしたデータ
		//
		//-------------------

		//====================== ＪＱ共通受け得るコマンド
		public const int OFS_JQ_CMNRES_CMD = 2;			// コマンドはインデックス 2
		public const int OFS_JQ_CMNRES_GOLD = 3;		// 所持ゴールド
		public const int OFS_JQ_CMNRES_MCHIP = 4;		// MCHIP
		public const int OFS_JQ_CMNRES_CCHIP = 5;		// CCHIP
		public const int OFS_JQ_CMNRES_LEVEL = 6;		// LEVEL
		public const int OFS_JQ_CMNRES_STATUS = 7;		// ステータス
		public const int OFS_JQ_CMNRES_ZANDAN = 8;		// やり直し回数
		public const int OFS_JQ_CMNRES_ODORA = 9;		// 親乱などの役
		public const int OFS_JQ_CMNRES_UDORA = 10;		// 裏役
		public const int OFS_JQ_CMNRES_PAI = 11;		// 牌
		public const int OFS_JQ_CMNRES_REPLAY = 12;		// リプレイフラグ
		public const int OFS_JQ_CMNRES_TENHOU = 13;		// 天和
		public const int OFS_JQ_CMNRES_RYUKYOKU = 14;	// 流局
		// アガリの場合
		public const int OFS_JQ_CMNRES_AGARI = 15;		// アガリ
		public const int OFS_JQ_CMNRES_RICHI = 16;		// リーチ
		public const int OFS_JQ_CMNRES_POS = 17;		// 位置
		public const int OFS_JQ_CMNRES_SUTEHAI = 18;	// 捨て牌位置
		public const int OFS_JQ_CMNRES_TEHAI = 19;		// 手牌
		/// <summary>
		/// The hand tiles take 34 ints, so they overlap offsets 21 to 28 defined below. Those
		/// offsets cannot sit in the same message as a full hand.
		/// </summary>
		public const int SZ_JQ_CMNRES_TEHAI = 34;		// 手牌
		public const int OFS_JQ_CMNRES_YAKUMAN = 21;	// 役満
		public const int OFS_JQ_CMNRES_HAN = 22;		// 通常役の翻
		public const int OFS_JQ_CMNRES_YAKU_LV = 23;	// 通常役の役満段階
		public const int OFS_JQ_CMNRES_NB_ODORA = 24;	// 親乱などの役の数
		public const int OFS_JQ_CMNRES_NB_UDORA = 25;	// 裏役の数
		public const int OFS_JQ_CMNRES_WIN = 26;		// 獲得金額（ゴールドのみ
		public const int OFS_JQ_CMNRES_NB_YAKU = 27;	// 役の数
		public const int OFS_JQ_CMNRES_YAKU = 28;		// 役
		//
		//# START_SECTION(action)
		public const int SZ_ACT_START = 2;	// 配役データのサイズ
		// 捨て牌
		public const int OFS_ACT_DAHAI_RICHI = 2;	// リーチしたか
		public const int OFS_ACT_DAHAI_POS = 3;		// 捨てた位置
		public const int OFS_ACT_DAHAI_SUTEHAI = 4;	// 捨てた牌
		public const int SZ_ACT_DAHAI = 5;			// データサイズ
		// アガリ
		public const int OFS_ACT_AGARI_YAKUMAN = 2;	// 役満
		public const int OFS_ACT_AGARI_HAN = 3;		// 通常役　翻
		public const int OFS_ACT_AGARI_ODORA = 4;	// 親乱などの役
		public const int OFS_ACT_AGARI_UDORA = 5;	// 裏役
		/// <summary>
		/// The hand starts at 6 and the yaku count is at 21, which leaves 15 ints for tiles.
		/// </summary>
		public const int OFS_ACT_AGARI_TEHAI = 6;	// 手牌
		public const int OFS_ACT_AGARI_NB_YAKU = 21;// 役数
		public const int OFS_ACT_AGARI_YAKU = 22;	// 通常役
		// 流局メッセージ
		public const int SZ_RYUKYOKU = 2;		// データサイズ

		// ダミーシーケンスNo(テスト用)
		public const int DUMMY_SEQ_NO = 5737;
		// ダミー持ち金(テスト用)
		public const int DUMMY_START_CHIP = 1000000;

		//-------------------
		//-------------------
		//
		// CONFIG_200 情報
		//
		//-------------------
		//-------------------
		// ツームストーン情報群
		public const int OFS_CONF_MSID = 1;		// ITEM: メンテナンスサーバーID
		/// <summary>
		/// These offsets start at 1 rather than after the header, so this block has its own layout.
		/// </summary>
		public const int OFS_CONF_NAME = OFS_CONF_MSID + 1;		// ITEM: アプ名
		public const int APP_NAME_LENG = 256;	// サーバーから取得するアプ名の最大長


		//-------------------
		// カジノレジューム情報
		public const int OFS_KEYS_DIST = 1;		// 環境依存キー
		public const int OFS_KEYS_ROOM = OFS_KEYS_DIST + 1;	// アプリケーションキー
		public const int OFS_KEYS_WEEK =  OFS_KEYS_ROOM + 1;	// 個人情報キー
		public const int OFS_KEYS_BOOT =  OFS_KEYS_WEEK + 1;	// 通信キー
		/// <summary>
		/// The four keys sit at offsets 1 to 4, so the total size is 5.
		/// </summary>
		public const int SZ_KEYS	   = 5;		// データサイズ
	
	}
}
