/*
 * Plain data holders: spHeader pairs a casino command with its request key, and spRoomAttribute
 * carries the four room keys as signed ints.
 */
using UnityEngine;


namespace RENVOFEN.ZENROTOR.Casino {
	//====================================================
	//
	// ヘッダー関連の定義
	//
	public class spHeader {
		public casinoCmd	cmd;
		public int			req_key;

		public spHeader( casinoCmd cmd , int req_key ) {
			this.cmd = cmd;
			this.req_key = req_key;
		}
	}

	//====================================================
	//
	// ルーム属性(キー情報)の定義
	//
	public class spRoomAttribute {
		/// <summary>
		/// These keys are int here but uint in ClientInfo.
		/// </summary>
		public int		distKey;		// 環境依存キー
		public int		roomKey;		// アプリケーション情報キー
		public int		weekKey;		// 個人情報キー
		public int		bootID;			// 通信キー

		public spRoomAttribute(	int dist , int room , int week , int boot ) {
			distKey = dist;
			roomKey = room;
			weekKey = week;
			bootID = boot;
		}
	}
}
