using UnityEngine;

namespace BribeVex {
	public class ClientInfo {

		// 定数
	
		// 変数
		public uint distKey;	// 環境依存キー
		/// <summary>
		/// These four keys are echoed to the server in the game parameter message on a normal
		/// start.
		/// </summary>
		public uint roomKey;	// アプケーション情報キー
		public uint weekKey;	// 個人情報キー
		public uint bootID;		// 通信キー

		// Public 関数
		public ClientInfo( uint dist , uint room , uint week , uint boot ) {
			distKey = dist;
			roomKey = room;
			weekKey = week;
			bootID = boot;
		}
	}
}
