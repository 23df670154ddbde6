/*
 * Turns received game-result data into a high-rank result event. The data constructor copies the
 * before, after and added rank, water and Gen values. It builds at most one per-type result
 * object, the one resultType selects. It fills a border table from received borders plus generated
 * rows for levels from SAIKYOUI upward, and keeps a rank-down snapshot when the data has one.
 * RankDiffInfo works on its own: from four ranked players and optional Soudatu flags it derives
 * the local seat's rank spread and an image index. Static helpers turn stored water, scaled by
 * WaterMulti, into Gen or a signed fixed-point string.
 */
using System.Collections.Generic;
using System.Text;
using MJM;
using HighDaniData = MJM.Network.Playdata.GameResultReceiveData.HighDaniData;

namespace Result
{
	public class HighDaniEvent
	{
		/// <summary>
		/// Holds one water value per finishing place, index 0 for first through 3 for fourth.
		/// </summary>
		public class ResultHendo
		{
			public int[] rankWater = new int[4];

			public ResultHendo()
			{
			}

			/// <summary>
			/// Copies at most four entries, so a shorter input leaves the remaining places at 0 and
			/// a longer one has its extra entries ignored; for example {5, 7} gives 5, 7, 0, 0. The
			/// argument must not be null, since its Length is read.
			/// </summary>
			public ResultHendo(int[] rankWater)
			{
				for (int i = 0; i < this.rankWater.Length; ++i)
				{
					this.rankWater[i] = 0;
					if (i < rankWater.Length)
					{
						this.rankWater[i] = rankWater[i];
					}
				}
			}

			public override string ToString()
			{
				return string.Format("Hendo : 1st {0}, 2nd {1}, 3rd {2}, 4th {3}", rankWater[0], rankWater[1],
					rankWater[2], rankWater[3]);
			}
		}

		/// <summary>
		/// Holds the Soudatu outcome: a Gen difference, three water differences and a per-seat flag
		/// that SetRankDiffInfo reads to decide which seats count.
		/// </summary>
		public class ResultSoudatu
		{
			public int rankDiffGen;
			public int rankDiff1Water;
			public int rankDiff2Water;
			public int rankDiff3Water;
			public bool[] flag = new bool[4];

			public int rankIndex = -1;

			public ResultSoudatu()
			{
			}

			/// <summary>
			/// Flags are stored by seat index (TOIMEN, KAMICHA, SHIMOCHA, JICHA), not by argument
			/// order, so toimenFlag lands wherever TOIMEN points.
			/// </summary>
			public ResultSoudatu(int rankDiffGen, int rankDiff1Water, int rankDiff2Water, int rankDiff3Water, bool toimenFlag, bool kamichaFlag, 
				bool shimochaFlag, bool jichaFlag)
			{
				this.rankDiffGen = rankDiffGen;
				this.rankDiff1Water = rankDiff1Water;
				this.rankDiff2Water = rankDiff2Water;
				this.rankDiff3Water = rankDiff3Water;
				flag[(int) ResultSeatType.TOIMEN] = toimenFlag;
				flag[(int) ResultSeatType.KAMICHA] = kamichaFlag;
				flag[(int) ResultSeatType.SHIMOCHA] = shimochaFlag;
				flag[(int) ResultSeatType.JICHA] = jichaFlag;
			}

			public override string ToString()
			{
				StringBuilder builder = new StringBuilder();
				builder.Append("SoudatuResult:");
				builder.AppendLine(string.Format("rankDiffGen:{0}", rankDiffGen));
				builder.AppendLine(string.Format("rankDiff1Water:{0}", rankDiff1Water));
				builder.AppendLine(string.Format("rankDiff2Water:{0}", rankDiff2Water));
				builder.AppendLine(string.Format("rankDiff3Water:{0}", rankDiff3Water));
				builder.AppendLine(string.Format("TOIMEN:{0}", flag[(int) ResultSeatType.TOIMEN]));
				builder.AppendLine(string.Format("KAMICHA:{0}", flag[(int) ResultSeatType.KAMICHA]));
				builder.AppendLine(string.Format("SHIMOCHA:{0}", flag[(int) ResultSeatType.SHIMOCHA]));
				builder.AppendLine(string.Format("JICHA:{0}", flag[(int) ResultSeatType.JICHA]));
				return builder.ToString();
			}
		}

		/// <summary>
		/// Holds one Gen value per finishing place, index 0 for first.
		/// </summary>
		public class ResultSoudatuSp
		{
			public int[] rankGen = new int[4];

			public ResultSoudatuSp()
			{
			}

			public ResultSoudatuSp(int rank1Gen, int rank2Gen, int rank3Gen, int rank4Gen)
			{
				rankGen[0] = rank1Gen;
				rankGen[1] = rank2Gen;
				rankGen[2] = rank3Gen;
				rankGen[3] = rank4Gen;
			}

			public override string ToString()
			{
				StringBuilder builder = new StringBuilder();
				builder.AppendLine("SoudatuSpResult:");
				builder.AppendLine(string.Format("1st:{0}", rankGen[0]));
				builder.AppendLine(string.Format("2nd:{0}", rankGen[1]));
				builder.AppendLine(string.Format("3rd:{0}", rankGen[2]));
				builder.AppendLine(string.Format("4th:{0}", rankGen[3]));
				return builder.ToString();
			}
		}

		/// <summary>
		/// One row of the border table: display name, promotion and demotion values, and inner and
		/// outer Gen counts.
		/// </summary>
		public class HighDaniList
		{
			public string display;
			public int promotion;
			public int demotion;
			public int innerGen;
			public int outerGen;

			public HighDaniList()
			{
			}

			public HighDaniList(string display, int promotion, int demotion, int innerGen, int outerGen)
			{
				this.display = display;
				this.promotion = promotion;
				this.demotion = demotion;
				this.innerGen = innerGen;
				this.outerGen = outerGen;
			}

			public override string ToString()
			{
				return string.Format("{0}: 昇格 {1}, 降格 {2}: 内周 {3}, 外周 {4}", display, promotion, demotion, innerGen,
					outerGen);
			}
		}

		public class RankDownInfo
		{
			public DaniList[] daniList;
			public int beforeExp;
			public int afterExp;
			public int addExp;
			public int gen2ExpRatio;

			/// <summary>
			/// Fills every one of the normalDaniNum slots with an empty DaniList, so no slot is
			/// null.
			/// </summary>
			public RankDownInfo()
			{
				daniList = new DaniList[normalDaniNum];
				for (int i = 0; i < daniList.Length; ++i)
				{
					daniList[i] = new DaniList();
				}
			}

			/// <summary>
			/// Takes borders by position up to normalDaniNum. Slots past the received Borders
			/// length stay null, which is why ToString skips nulls, and borders past normalDaniNum
			/// are dropped.
			/// </summary>
			public RankDownInfo(HighDaniData.RankdownNormalDaniData rankDownInfo)
			{
				daniList = new DaniList[normalDaniNum];
				for (int i = 0; i < daniList.Length; ++i)
				{
					daniList[i] = null;
					if (i < rankDownInfo.Borders.Length)
					{
						daniList[i] = new DaniList(rankDownInfo.Borders[i].Name, rankDownInfo.Borders[i].Promotion,
							rankDownInfo.Borders[i].Demotion);
					}
				}

				beforeExp = rankDownInfo.BeforeExp;
				afterExp = rankDownInfo.AfterExp;
				addExp = rankDownInfo.AddExp;
				gen2ExpRatio = rankDownInfo.GenToExpRatio;
			}

			public override string ToString()
			{
				StringBuilder builder = new StringBuilder();
				if (daniList != null)
				{
					foreach (DaniList list in daniList)
					{
						if (list != null)
						{
							builder.AppendLine(list.ToString());
						}
					}
				}

				builder.AppendLine(string.Format("beforeExp :{0}", beforeExp));
				builder.AppendLine(string.Format("afterExp :{0}", afterExp));
				builder.AppendLine(string.Format("AddExp :{0}", addExp));
				builder.AppendLine(string.Format("afterExp :{0}", gen2ExpRatio));
				return builder.ToString();
			}
		}

		/// <summary>
		/// Call SetRankDiffInfo before reading the properties, which otherwise still hold 0, -1 and
		/// RANK_NON.
		/// </summary>
		public class RankDiffInfo
		{
			/// <summary>
			/// Maps a signed rank spread to an image index. Positive spreads, with the local seat
			/// on top, take 0 to 2, and negative spreads, with it at the bottom, take 3 to 5; 0 has
			/// no entry.
			/// </summary>
			readonly Dictionary<int, int> rankDiffToIndex;

			public RankDiffInfo()
			{
				rankDiffToIndex = new Dictionary<int, int>()
				{
					{3, 0},
					{2, 1},
					{1, 2},
					{-1, 3},
					{-2, 4},
					{-3, 5}
				};
				RankDiff = 0;
				RankIndex = -1;
				TopRank = ResultRankType.RANK_NON;
				LastRank = ResultRankType.RANK_NON;
				RankToSeat = new Dictionary<ResultRankType, ResultSeatType>();
			}

			public ResultRankType TopRank { get; private set; } // このプレイヤーが含まれるチームの順位(最小値)

			public ResultRankType LastRank { get; private set; } // このプレイヤーが含まれるチームの順位(最大値)

			public int RankDiff { get; private set; } // このプレイヤーが含まれるチームの順位差(−の値になるとLastRankTypeを基準に計算)

			public int RankIndex { get; private set; } // 各画像のDisplayのindex

			/// <summary>
			/// Maps the rank of each counted seat to that seat, and is cleared and rebuilt on every
			/// SetRankDiffInfo call.
			/// </summary>
			public Dictionary<ResultRankType, ResultSeatType> RankToSeat { get; private set; }

			/// <summary>
			/// Returns false without touching any state when rankPlayers is null or not exactly
			/// four long; otherwise it rebuilds every property and returns true, even if no seat
			/// was counted.
			/// </summary>
			public bool SetRankDiffInfo(RankPlayer[] rankPlayers, ResultSoudatu soudatu)
			{
				if (rankPlayers == null)
				{
					return false;
				}

				if (rankPlayers.Length != 4)
				{
					return false;
				}

				RankToSeat.Clear();

				TopRank = ResultRankType.RANK_4TH; // 4位の場合もあるので初期値を4位に
				LastRank = ResultRankType.RANK_1ST; // 1位の場合もあるので初期値を1位に

				// 総打の判定を考慮した順位とプレイヤー情報を作る
				for (ResultSeatType seat = ResultSeatType.JICHA; seat < ResultSeatType.TYPE_MAX; ++seat)
				{
					// rankPlayers is indexed by seat, so the array order must follow
					// ResultSeatType.
					ResultRankType rank = rankPlayers[(int)seat].rank;

					if (!rankPlayers[(int)seat].vail || rank == ResultRankType.RANK_NON)
					{
						continue;
					}

					// 総打の判定で敗けていると評価に加えない
					if (soudatu != null && !soudatu.flag[(int)seat])
					{
						continue;
					}

					// TopRank keeps the smallest counted rank and LastRank the largest; each is
					// seeded from the opposite end, so the first counted seat sets both.
					TopRank = (rank < TopRank ? rank : TopRank);
					LastRank = (LastRank < rank ? rank : LastRank);
					// Dictionary.Add throws on a duplicate key, so two counted seats must not
					// share a rank.
					RankToSeat.Add(rank, seat);
				}

				// Reset so that a repeated call does not keep an earlier result.
				RankDiff = 0;
				RankIndex = -1;

				// When no seat was counted the map is empty, so RankDiff stays 0 and RankIndex -1.
				if (RankToSeat.Count > 0 && RankToSeat[TopRank] == ResultSeatType.JICHA)
				{
					// 上位の方が自分
					RankDiff = (int)LastRank - (int)TopRank;
				}
				else if (RankToSeat.Count > 0 && RankToSeat[LastRank] == ResultSeatType.JICHA)
				{
					// 下位の方が自分
					RankDiff = (int)TopRank - (int)LastRank;
				}

				// Example: if the local seat holds TopRank and LastRank's value is 2 higher,
				// RankDiff is 2 and RankIndex is 1; if it holds LastRank, RankDiff is -2 and
				// RankIndex is 4. If the local seat is neither, both stay at 0 and -1. A spread
				// with no key in the table makes the lookup throw.
				if (RankDiff != 0)
				{
					RankIndex = rankDiffToIndex[RankDiff];
				}

				return true;
			}
		}

		/// <summary>
		/// Selects which of the three per-type result objects the data constructor builds; None
		/// builds none.
		/// </summary>
		public enum ResultType
		{
			None,
			Hendo,
			Soudatu,
			SoudatuSp,
		}

		/// <summary>
		/// Water values are stored as integers scaled by this factor, so 25000 means 2.5.
		/// </summary>
		public const int WaterMulti = 10000;

		/// <summary>
		/// Float copy of the same scale, so ConvGenWater divides in floating point instead of
		/// truncating.
		/// </summary>
		private const float waterFloatRatio = 10000f;

		/// <summary>
		/// Border slots below this index come from received borders, and getBorder returns null for
		/// levels below this value.
		/// </summary>
		private const int normalDaniNum = 20;
		/// <summary>
		/// Length of the border table: normalDaniNum received slots followed by generated slots.
		/// </summary>
		private const int highAndSaikyouDaniNum = 119;

		public DaniData beforeDani;
		public DaniData afterDani;
		public int beforeWater;
		public int afterWater;
		public int addWater;
		public int beforeGen;
		public int afterGen;
		public int addGen;
		public ResultType resultType;
		public ResultHendo resultHendo;
		public ResultSoudatu resultSoudatu;
		public ResultSoudatuSp resultSoudatuSp;

		/// <summary>
		/// The default constructor fills every slot with an empty row, while the data constructor
		/// leaves unfilled slots null.
		/// </summary>
		public HighDaniList[] highDnaiList;

		public RankDownInfo rankDownInfo;

		public bool isCap;

		public bool noChangeExp;

		public HighDaniEvent()
		{
			beforeDani = new DaniData();
			afterDani = new DaniData();
			resultType = ResultType.None;
			resultHendo = null;
			resultSoudatu = null;
			resultSoudatuSp = null;

			highDnaiList = new HighDaniList[highAndSaikyouDaniNum];
			for (int i = 0; i < highDnaiList.Length; ++i)
			{
				highDnaiList[i] = new HighDaniList();
			}

			rankDownInfo = null;
		}

		/// <summary>
		/// Copies the received values, then builds the one result object that resultType names and
		/// fills the border table in two passes.
		/// </summary>
		public HighDaniEvent(HighDaniData param)
		{
			beforeDani = new DaniData(param.BeforeDani);
			afterDani = new DaniData(param.AfterDani);
			beforeWater = param.BeforeWater;
			afterWater = param.AfterWater;
			addWater = param.AddWater;
			beforeGen = param.BeforeGen;
			afterGen = param.AfterGen;
			addGen = param.AddGen;
			resultType = param.ResultType;
			resultHendo = null;
			resultSoudatu = null;
			resultSoudatuSp = null;

			switch (resultType)
			{
				case ResultType.Hendo:
					resultHendo = new ResultHendo(param.DaniExpHendo.RankWater);
					break;

				case ResultType.Soudatu:
					// Flag[0] to Flag[3] are passed as the toimen, kamicha, shimocha and jicha
					// arguments, so this call fixes which received position reaches which seat.
					resultSoudatu = new ResultSoudatu(
						param.DaniExpSoudatsu.RankDiffGen,
						param.DaniExpSoudatsu.RankDiffWater[0],
						param.DaniExpSoudatsu.RankDiffWater[1],
						param.DaniExpSoudatsu.RankDiffWater[2],
						param.DaniExpSoudatsu.Flag[0],
						param.DaniExpSoudatsu.Flag[1],
						param.DaniExpSoudatsu.Flag[2],
						param.DaniExpSoudatsu.Flag[3]);
					break;

				case ResultType.SoudatuSp:
					resultSoudatuSp = new ResultSoudatuSp(
						param.DaniExpSoudatsuSP.RankGen[0],
						param.DaniExpSoudatsuSP.RankGen[1],
						param.DaniExpSoudatsuSP.RankGen[2],
						param.DaniExpSoudatsuSP.RankGen[3]);
					break;
			}

			highDnaiList = new HighDaniList[highAndSaikyouDaniNum];
			var normalDaniCount = normalDaniNum;
			for (int i = 0; i < highDnaiList.Length; ++i)
			{
				// Only the first normalDaniNum slots take received borders, and any received
				// border beyond them is ignored.
				if (i >= normalDaniCount)
				{
					break;
				}
				// Slots past the received Borders length stay null, while a null received border
				// gets an empty row.
				if (i < param.Borders.Length)
				{
					if (param.Borders[i] != null)
					{
						highDnaiList[i] = new HighDaniList(
							param.Borders[i].Name,
							param.Borders[i].Promotion,
							param.Borders[i].Demotion,
							param.Borders[i].InnerGenkyuNum,
							param.Borders[i].OuterGenkyuNum);
					}
					else
					{
						highDnaiList[i] = new HighDaniList();
					}
				}
			}

			// Generated slots start at normalDaniNum with level SAIKYOUI and move up one level per
			// slot until MAX or the end of the table, whichever comes first. Any slot left after
			// that stays null.
			var saikyouLevel = DaniLevel.SAIKYOUI;
			var prevDemotion = 0;
			for (int i = normalDaniCount; i < highDnaiList.Length; ++i)
			{
				if (saikyouLevel >= DaniLevel.MAX)
				{
					break;
				}

				// Each generated rank needs inner plus outer Gen above the previous demotion line,
				// e.g. with inner 3 and outer 2: promotion 5, 7, 9 and demotion 0, 2, 4.
				var promotion = prevDemotion + param.SaikyouiInnerGen + param.SaikyouiOuterGen;
				var display = new DaniData(saikyouLevel).ToString();
				highDnaiList[i] = new HighDaniList(
					display,
					promotion,
					prevDemotion,
					param.SaikyouiInnerGen,
					param.SaikyouiOuterGen);
				// The next rank's demotion line sits inner Gen below this rank's promotion, so a
				// promoted player starts the next rank with its inner ring full.
				prevDemotion = promotion - param.SaikyouiInnerGen;
				saikyouLevel++;
			}

			rankDownInfo = null;
			// rankDownInfo stays null unless the data carries a rank-down.
			if (param.RankdownNormal != null)
			{
				rankDownInfo = new RankDownInfo(param.RankdownNormal);
			}

			isCap = param.IsCap;
			noChangeExp = param.IsNoChangeExp;
		}

		/// <summary>
		/// Debug text that skips null sections, so only the chosen result type and the filled
		/// border slots are printed.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(string.Format("dani:{0}->{1}", beforeDani.ToString(), afterDani.ToString()));
			builder.AppendLine(string.Format("water:{0}->{1}", beforeWater, afterWater));
			builder.AppendLine(string.Format("gen:{0}->{1}", beforeGen, afterGen));
			builder.AppendLine(string.Format("resultType:{0}", resultType.ToString()));
			if (resultHendo != null)
			{
				builder.AppendLine(resultHendo.ToString());
			}

			if (resultSoudatu != null)
			{
				builder.AppendLine(resultSoudatu.ToString());
			}

			if (resultSoudatuSp != null)
			{
				builder.AppendLine(resultSoudatuSp.ToString());
			}

			if (highDnaiList != null)
			{
				foreach (var dani in highDnaiList)
				{
					if (dani != null)
					{
						builder.AppendLine(dani.ToString());
					}
				}
			}

			if (rankDownInfo != null)
			{
				builder.AppendLine(rankDownInfo.ToString());
			}

			builder.AppendLine(string.Format("isCap: {0}", isCap));
			builder.AppendLine(string.Format("noChangeExpExp: {0}", noChangeExp));
			return builder.ToString();
		}

		/// <summary>
		/// 八段以上なら高段位ボーダーの情報返却
		/// </summary>
		/// <param name="dani"></param>
		/// <returns>高段位でなければnull</returns>
		public HighDaniList getBorder(DaniData dani)
		{
			if ((int)dani.daniLevel < normalDaniNum)
			{
				return null;
			}
			// インデックス
			var index = (int)dani.daniLevel - normalDaniNum;
			// Level normalDaniNum maps to slot 0 and each higher level to the next slot, and
			// levels past the end of the table return null.
			if (index < 0 || index > highDnaiList.Length - 1)
			{
				return null;
			}
			return highDnaiList[index];
		}

		/// <summary>
		/// Genに換算した数値を返す
		/// </summary>
		/// <param name="waterx10000"></param>
		/// <returns></returns>
		public static float ConvGenWater(int waterx10000)
		{
			// Example: 25000 becomes 2.5f.
			return waterx10000 / waterFloatRatio;
		}

		/// <summary>
		/// 桁区切りして文字列で返す
		/// </summary>
		/// <param name="waterx10000"></param>
		/// <returns></returns>
		public static string WaterToString(int waterx10000)
		{
			// Only values from -WaterMulti to WaterMulti, that is -1.0 to +1.0, are formatted;
			// anything else yields an empty string.
			if (waterx10000 > WaterMulti || waterx10000 < -WaterMulti)
			{
				return string.Empty;
			}
			
			// D5 pads to five digits after any minus sign, and a plus sign is added for zero and
			// above, so the string is always a sign followed by five digits.
			var str = string.Format("{0:D5}", waterx10000);
			if (waterx10000 >= 0)
			{
				str = "+" + str;
			}
			// The first two characters are the sign and the integer digit and the next four are
			// the decimals: 2500 gives "+02500" and then "+0.2500", and -10000 gives "-1.0000".
			var inteStr = str.Substring(0, 2);
			var decStr = str.Substring(2, 4);
			var resStr = string.Format("{0}.{1}", inteStr, decStr);

			return resStr;
		}
	}
}
