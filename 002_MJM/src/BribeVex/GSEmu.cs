using System.IO;

namespace BribeVex
{
	/// <summary>
	/// ゲームサーバエミュレータ: the record layout of the game commands (a text record is the
	/// command name followed by its fields; an int record starts with the command code) and the
	/// player data of the replay being played.
	/// </summary>
	public static class GSEmu
	{
		// 共通
		public const int OFS_SEQ_NO = 1;		//!< seqno
		public const int OFS_KYOKU_NO = 2;		//!< 局番（半荘の試合がいくつ目か）

		// INIT_KYOKU
		public const int OFS_BA_KAZE = 3;		//!< 場風
		public const int OFS_OYA = 4;			//!< 起家から見た親のseat
		public const int OFS_KYOKU = 5;			//!< 何局か
		public const int OFS_HONBA = 6;			//!< 本場
		public const int OFS_KYOUTAKU = 7;		//!< 供託
		public const int OFS_DICE0 = 8;
		public const int OFS_DICE1 = 9;
		public const int OFS_DORA_DMY = 10;
		public const int OFS_SCORE = 11;		//!< 点数 x4
		public const int OFS_KAZE = 15;			//!< 自風 x4
		public const int SZ_INIT_KYOKU = 19;

		// HAIPAI
		public const int NB_HAIPAI = 13;
		public const int OFS_SRC_PLY = 3;		//!< プレーヤー
		public const int OFS_HAIPAI_DORA = 4;
		public const int OFS_HAIPAI_PAI = 5;	//!< 配牌 x13
		public const int SZ_HAIPAI = OFS_HAIPAI_PAI + NB_HAIPAI;

		// OPEN_DORA
		public const int OFS_DORA = 3;			//!< ドラ表示牌
		public const int SZ_DORA = 4;

		// アクション（int列）: command, player, tile, hand index, then four call tiles
		public const int OFS_CMD = 0;
		public const int OFS_PLAYER = 1;
		public const int OFS_PAI = 2;
		public const int OFS_INDEX = 3;
		public const int OFS_NAKI = 4;

		/// <summary>調査コマンド（Cmd.INVESTIGATION）の手牌報告</summary>
		public const int INV_CMD_TEHAI = 1;

		private const int PLAYER_MAX = 4;

		private static int fileNo;
		private static int replayMyID;
		private static string[] replayNickName = new string[PLAYER_MAX];
		private static string[,] replayDegree = new string[PLAYER_MAX, 2];
		private static int[] replayDani = new int[PLAYER_MAX];

		/// <summary>牌譜ファイルの通し番号を戻す</summary>
		public static void ResetFileNo()
		{
			fileNo = 0;
		}

		public static int GetReplayMyID()
		{
			return replayMyID;
		}

		/// <summary>null where the replay names no player (the game shows its own name for the seat)</summary>
		public static string GetReplayNickName(int player_id)
		{
			return replayNickName[player_id];
		}

		/// <summary>称号（no は 1 か 2）</summary>
		public static string GetReplayDegree(int player_id, int no)
		{
			return replayDegree[player_id, no - 1] ?? string.Empty;
		}

		public static int GetReplayDani(int player_id)
		{
			return replayDani[player_id];
		}

		/// <summary>
		/// リプレイのプレイヤー: a replay link carries no names, ranks or titles, so each player has none
		/// (DaniLevel.NULL: no rank shown); my ID is the player that the replay shows at the bottom.
		/// </summary>
		public static void SetReplayPlayers(int my_id)
		{
			replayMyID = my_id;
			for (int i = 0; i < PLAYER_MAX; i++) {
				replayNickName[i] = null;
				replayDegree[i, 0] = replayDegree[i, 1] = string.Empty;
				replayDani[i] = (int)MJM.DaniLevel.NULL;
			}
		}

		/// <summary>
		/// 牌譜ファイルのバイナリ: the file's bytes when it is a binary replay (it holds a zero
		/// byte), otherwise null.
		/// </summary>
		public static byte[] Rp_EncodeReplayBinaryData(string filePath, bool isRaw)
		{
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) {
				return null;
			}
			byte[] data = File.ReadAllBytes(filePath);
			if (isRaw || System.Array.IndexOf(data, (byte)0) >= 0) {
				return data;
			}
			return null;
		}
	}
}
