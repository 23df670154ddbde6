/*
 * Holds the data for the overall result display: the draw flag, chip rate, each player's before
 * and after score, rank and chip values, and per-payment balance arrays, and it is marked
 * serializable for the calling side. The constructor records each player ID's seat from
 * BribeVex.SpAPI.GetSeat into Seat. GetSeat, GetPlayerParam and ConvBalance use that array to map
 * between player-ID order and seat order. Each of them first runs CheckSeatOK, which compares the
 * recorded seats with the current SpAPI seats unless NoCheckFlag is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// 総合リザルト表示パラメータ
	/// 呼出側からのシリアライズ用
	/// </summary>
	[System.Serializable]
	public class ScoreDisplayParam : MJM.PrjUtil.XmlsSerializeString<ScoreDisplayParam>
	{
		public bool isRyukyoku;			// 流局しているかどうか
		public bool isKazMove = true;	// 風位牌移動（途中selHaiから来った場合はfalseでOK。)
		public int chipRate;            // 点棒移動レート
		/// <summary>
		/// The constructor sets this to false, so a caller that wants the seat comparison skipped
		/// has to set it after construction.
		/// </summary>
		public bool NoCheckFlag;        // Seat[4]とのチェックを行わない場合true

		// プレイヤー情報
		public List<PlayerParam> playerParams = new List<PlayerParam>();

		//---- 大三元とか四暗刻とか 役満時の増減表示用
		public List<PaymentInfo> paymentInfo = new List<PaymentInfo>();

		public class PlayerParam
		{
			public int playerID;	// プレイヤーID

			public NORLATEC.MahjongDefine.Kaze beforeKaze;   // 起家制面画像表示切替
			public int beforeScore;                     // 得点数表示用 (結果画面で0から開始させない様にするため)
			public int afterScore;                      // 終点時の得点数表示用
			public int beforeRank;                      // 順位表示前の順位
			public int afterRank;                       // 順位表示後の順位
			public int beforeChip;                      // チップ本数用 
			public int afterChip;                       // チップ本数用 

		}
		//-----------------------------------------------------------------------------------------------
		// プレイヤーIDごとの座席ID
		public int[] Seat = new int[4];

		/// <summary>
		/// Each array is indexed by player and sized by Rule.GetPlayers() when the object is
		/// created.
		/// </summary>
		public class PaymentInfo
		{
			public PaymentInfo()
			{
				balance = new int[Rule.GetPlayers()];
				balance2 = new int[Rule.GetPlayers()];
				chipBalance = new int[Rule.GetPlayers()];
			}

			public int[] balance;            //!< 得点計算増減値
			public int[] balance2;              //!< 毎回のプレイヤの得点増減表示用
			public int[] chipBalance;        //!< チップ差分
		}

		public ScoreDisplayParam ()
		{
			for ( int i = 0; i < Seat.Length; i++ ) {
				// Seat[i] is the seat of player ID i as SpAPI reported it at construction time.
				Seat[i] = BribeVex.SpAPI.GetSeat(i);
			}
			NoCheckFlag = false;
			recordDate();
		}
		// プレイヤーIDから座席IDを取得
		public int GetSeat(int playerID)
		{
			CheckSeatOK();
			// There is no bounds check, so playerID must be 0 to 3.
			return Seat[playerID];
		}

		// 座席IDからプレイヤーParamを取得
		public PlayerParam GetPlayerParam(int seat)
		{
			CheckSeatOK();
			// Returns the first entry whose player sits at the given seat, or null if none does,
			// including when playerParams is empty.
			foreach (var param in playerParams) {
				if (seat == this.Seat[param.playerID]) {
					return param;
				}
			}
			return null;
		}

		// プレイヤーID順の増減値を座席順に変換
		public int [] ConvBalance(int []balancePlayerID)
		{
			CheckSeatOK();
			int []result = new int[4];
			for (int i = 0; i < result.Length; i++){ result[i] = 0; } 

			for (int seat = 0; seat < 4; seat++)
			{
				foreach ( var param in playerParams ) {
					if (seat == this.Seat[param.playerID]) {
						// Example: with Seat = {2,0,1,3} and balances {100,-50,-30,-20} by player
						// ID, seat 0 gets -50, seat 1 gets -30, seat 2 gets 100 and seat 3 gets
						// -20. Seats with no matching playerParams entry stay 0.
						result[seat] = balancePlayerID [param.playerID];
						break;
					}
				}
			}
			return result;
		}

		private void CheckSeatOK()
		{
			if ( NoCheckFlag ) return;
			for ( int i = 0; i < Seat.Length; i++ ) {
				if ( Seat[i] != BribeVex.SpAPI.GetSeat(i) ) {
					string str = string.Format ( "ScoreDisplayParam : Error! seat is illigal.\n Seat:{0},{1},{2},{3}\n SpAPI: {4},{5},{6},{7}"
						, Seat[0], Seat[1], Seat[2], Seat[3], BribeVex.SpAPI.GetSeat(0),BribeVex.SpAPI.GetSeat(1)
						,BribeVex.SpAPI.GetSeat(2),BribeVex.SpAPI.GetSeat(3));
					// Stops at the first mismatch and returns without throwing, so the caller goes
					// on using the recorded Seat values.
					return;
				}
			}
		}
	}
}
