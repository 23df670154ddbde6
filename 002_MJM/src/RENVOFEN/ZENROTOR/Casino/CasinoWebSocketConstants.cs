namespace RENVOFEN.ZENROTOR.Casino
{
	/// <summary>
	/// カジノゲームの種類を識別するパラメータです
	/// </summary>
	public enum CasinoGame
	{
		/// <summary>
		/// These are explicit values, so the members keep their numbers even if they are reordered.
		/// </summary>
		GameNone = 0x00000000,
		GameSlot = 0x00000001,
		GamePoker = 0x00000002,
		GameSelnoLix = 0x00000003,
	}

	/// <summary>
	/// 通信コマンドを識別するパラメータです
	/// </summary>
	public enum casinoCmd
	{
		NONE = 0,	/**	<b> 共通 none */
		START = 1000,	/**	<b> 共通 開始*/
		/// <summary>
		/// Each command is START plus an offset. For example, PING is 1000 + 1 = 1001.
		/// </summary>
		PING = START + 1,	/**	<b> 共通 ping*/
		GAME_PARAM = START + 2,	/**	<b> 共通 遊技開始*/
		CNF_MENU = START + 3,	/**	<b> 共通 スロットメニュー*/
		CNF_REEL = START + 4,	/**	<b> 共通 スロットリール配列*/
		CNF_ODDS = START + 5,	/**	<b> 共通 スロット配当情報*/
		CNF_SESSION = START + 6,	/**	<b> 共通 フリーランプ状態を指定する*/
		GAME_RESULT = START + 7,	/**	<b> 共通 遊技結果取得*/
		DUP_DEALER = START + 8,	/**	<b> 共通 Dスプリット:ディーラーカード*/
		DUP_RESULT = START + 9,	/**	<b> 共通 Dスプリット:結果*/
		COLLECT_RSLT = START + 10,	/**	<b> 共通 取得結果を返す*/
		RECOVERY_MODE = START + 11,	/**	<b> 共通 復旧モード*/
		NOTICE_CLOSE = START + 12,	/**	<b> 共通 おしらせを閉じた*/
		LOGOUT = START + 13,	/**	<b> 共通 退席の Client->Server*/
		FINISH_GAME = START + 14,	/**	<b> 共通 窓を閉じたの Client->Server */
		/// <summary>
		/// MS_CONFIG is written as the literal 1015, which equals START + 15, so it stays in
		/// sequence between FINISH_GAME at 1014 and MS_SEND_KEYS at 1016.
		/// </summary>
		MS_CONFIG = 1015,		/**	<b> Common Server->Client  */
		MS_SEND_KEYS = START + 16,	/**	<b> Common Server->Client  */
		DIST_DOWN = START + 17,	/**	<b> Common Server->Client */

		/// <summary>
		/// The commands from POK_ODDS at 1018 through ACT_GIVEUP at 1043 are literals that follow
		/// on from DIST_DOWN at 1017. Changing START does not move them.
		/// </summary>
		POK_ODDS = 1018,		/**	<b> ポーカー 配当情報*/
		POK_MAIN_DEAL = 1019,		/**	<b> ポーカー メイン 配牌*/
		POK_MAIN_RSLT = 1020,		/**	<b> ポーカー メイン 結果*/
		POK_DBLE_DEAL = 1021,		/**	<b> ポーカー ダブルアップ 配牌*/
		POK_DBLE_RSLT = 1022,		/**	<b> ポーカー ダブルアップ 結果*/

		JQ_HAIPAI = 1023,		/**	<b> 状態指定*/
		JQ_TSUMO = 1024,		/**	<b> 状態指定*/
		JQ_RESULT = 1025,		/**	<b> 状態指定*/

		/// <summary>
		/// The reserved commands hold 1026 to 1028, so the later values stay where they are.
		/// </summary>
		RESERVE26 = 1026,		/**	<b> 予約:配牌情報の送信*/
		RESERVE27 = 1027,		/**	<b> 予約:ドラ確定*/
		RESERVE28 = 1028,		/**	<b> 予約:COLLECT_RSLT*/

		DBG_CMD = 1029,		/**	<b> デバッグ*/

		SELECT_BET = 1030,		/**	<b> ベットパネル開放要求	*/
		ACT_BET = 1031,		/**	<b> ベット遊技開始要求*/
		ACT_SELECT = 1032,		/**	<b> 払戻選択要求*/
		ACT_COLLECT = 1033,		/**	<b> 回収要求*/
		END_GAME = 1034,		/**	<b> 終了*/
		RECOVERY = 1035,		/**	<b> 復旧モード*/
		ACT_HOLD = 1036,		/**	<b> HOLDボタン押した*/
		ACT_DBLE_BET = 1037,		/**	<b> Dスプリットベット額*/
		ACT_START = 1038,		/**	<b> START押した*/
		ACT_SHOT = 1039,		/**	<b> SHOTボタン押した*/
		ACT_DAHAI = 1040,		/**	<b> ツモ切り押した*/
		ACT_AGARI = 1041,		/**	<b> ツモアガリ押した*/
		RYUKYOKU = 1042,		/**	<b> 流局*/
		ACT_GIVEUP = 1043,		/**	<b> GIVEUPボタン押した*/

		/// <summary>
		/// CMD_MAX is 1000 + 44 = 1044, one past the last command, ACT_GIVEUP at 1043.
		/// </summary>
		CMD_MAX = START + 44, /**	<b> MAX*/
		/// <summary>
		/// CMD_BASE equals START, which is 1000.
		/// </summary>
		CMD_BASE = (START + 0),

		/// <summary>
		/// NB_CMD is 1044 - 1000 = 44, the number of values from CMD_BASE up to CMD_MAX.
		/// </summary>
		NB_CMD = (START + 44) - (START + 0),	/**	<b> MAX*/
	}

	/// <summary>
	/// デバッグコマンドを識別するパラメータです
	/// </summary>
	public enum casinoDbgCmd
	{
		/// <summary>
		/// DBGCMD_MAX equals the number of debug commands before it, which is 6.
		/// </summary>
		DBGCMD_FORCE_WIN = 0,
		DBGCMD_FORCE_LOSE,
		DBGCMD_FORCE_LOTS,
		DBGCMD_OVERWRITE_HAND,
		DBGCMD_OVERWRITE_CHANCE_SET,
		DBGCMD_OVERWRITE_FREESPIN_NUM,
		DBGCMD_MAX,
	}

	/// <summary>ログアウト理由</summary>
	public enum Logoutreason
	{
		/// <summary>理由なし</summary>
		LO_REASON_NONE = 0,
		/// <summary> プレイヤークローズ</summary>
		LO_REASON_CLOSE,
		/// <summary> エラー</summary>
		LO_REASON_ERROR,
		/// <summary> コインリミット</summary>
		LO_REASON_LIMIT,
		/// <summary> カウントなし</summary>
		LO_REASON_NO_COUNT
	}
}
