/*
 * Holds one table's round state: the round wind, hand number, Honba count, deposit count, dealer
 * ID, and the seat and score of four players. The setters are private, so only these methods
 * change it. The constructor sets a fresh start and BaManagerOverWrite replaces that from network
 * BaData. ReachPay moves points from a player into the deposit count, and IsKaikyoku reads the
 * state back.
 */
using System.Collections.Generic;
using NORLATEC;

namespace Game
{
	public class BaManager
	{
		#region コンストラクタ
		/// <summary>
		/// Starts at hand 1 with no counters and four players, where the player at index i has seat
		/// i and 20000 points. LastPayments starts with two empty lists and no method here replaces
		/// it.
		/// </summary>
		public BaManager(MahjongDefine.Kaze baKaze, short chichaPlayerID)
		{
			this.BaKaze = baKaze;
			this.Kyoku = 1;
			this.Honba = 0;
			this.KyoutakuPoint = 0;
			this.ChichaPlayerID = chichaPlayerID;
			this.LastPayments = new PaymentInfo();
			this.PlayerDatas = new PlayerData[4];
			for (int i = 0; i < PlayerDatas.Length; ++i)
			{
				this.PlayerDatas[i] = new PlayerData { Seat = i, Score = 20000, };
			}
		}
		#endregion

		#region BaManagerOverWrite(Net上のデータから)
		/// <summary>
		/// Copies every field except LastPayments and Rank. The loop reads seat[i] and score[i] for
		/// i from 0 to 3, so both arrays need at least four entries or indexing throws. Player
		/// objects are updated in place, so references held elsewhere see the new values.
		/// </summary>
		public void BaManagerOverWrite(BribeVex.SpAPI.BaData baData)
		{
			this.BaKaze = (MahjongDefine.Kaze)baData.ba_kaze;
			this.Kyoku = baData.kyoku;
			this.Honba = baData.honba;
			this.KyoutakuPoint = baData.kyoutaku;
			this.ChichaPlayerID = (short)baData.chicha;
			for (int i = 0; i < PlayerDatas.Length; ++i)
			{
				this.PlayerDatas[i].Seat = baData.seat[i];
				this.PlayerDatas[i].Score = baData.score[i];
			}
		}
		#endregion

		#region ReachPay
		/// <summary>
		/// reachPlayerID is used directly as an array index and must be 0 to 3. KyoutakuPoint
		/// counts sticks, not points: a player at 20000 drops to 19000 while KyoutakuPoint goes
		/// from 0 to 1.
		/// </summary>
		public void ReachPay(short reachPlayerID)
		{
			PlayerDatas[reachPlayerID].Score -= 1000;
			KyoutakuPoint++;
		}
		#endregion

		#region Properties
		// 場風
		public MahjongDefine.Kaze BaKaze { get; private set; }
		// 局
		public int Kyoku { get; private set; }
		// 本場
		public int Honba { get; private set; }
		// 供託
		public int KyoutakuPoint { get; private set; }
		// 親
		public short ChichaPlayerID { get; private set; }
		// 最終支払状態
		public PaymentInfo LastPayments { get; private set; }
		// 各プレイヤーデータ
		public PlayerData[] PlayerDatas { get; private set;	}
		#endregion

		#region 開局か？
		/// <summary>
		/// 開局か
		/// </summary>
		/// <returns>開局かどうか</returns>
		public bool IsKaikyoku()
		{
			// True only for the wind Ton with hand 1 and Honba 0, the state the constructor gives
			// when built with Ton. Deposits and scores are not checked.
			bool result = false;
			if (BaKaze == MahjongDefine.Kaze.Ton)
			{
				if (Kyoku == 1 && Honba == 0)
				{
					result = true;
				}
			}

			return result;
		}
		#endregion
		/// <summary>
		/// 支払情報クラス
		/// </summary>
		public class PaymentInfo
		{
			#region コンストラクタ
			/// <summary>
			/// Both lists start empty, so callers can add entries without a null check.
			/// </summary>
			public PaymentInfo()
			{
				this.Incomes = new List<Income>();
				this.Pays = new List<Pay>();
			}
			#endregion

			#region Properties
			public List<Pay> Pays { get; set; }
			public List<Income> Incomes { get; set; }
			#endregion

			#region 支払クラス
			public class Pay
			{
				#region Properties

				/// <summary>
				/// 支払プレイヤーID
				/// </summary>
				public short PayPlayerID { get; set; }

				/// <summary>
				/// 受取プレイヤーID
				/// </summary>
				public short ReceivePlayerID { get; set; }

				/// <summary>
				/// 支払点数
				/// </summary>
				public int Score { get; set; }

				#endregion
			}
			#endregion

			#region 収入クラス
			public class Income
			{
				#region Properties

				/// <summary>
				/// 受取プレイヤーID
				/// </summary>
				public short ReceivePlayerID { get; set; }

				/// <summary>
				/// 受取点数
				/// </summary>
				public int Score { get; set; }

				#endregion
			}
			#endregion
		}

		/// <summary>
		/// プレイヤーデータクラス
		/// </summary>
		public class PlayerData
		{
			/// <summary>
			/// 座席
			/// </summary>
			public int Seat { get; set; }

			/// <summary>
			/// 点数
			/// </summary>
			public int Score { get; set; }

			/// <summary>
			/// 順位
			/// </summary>
			public int Rank { get; set; }
		}
	}
}
