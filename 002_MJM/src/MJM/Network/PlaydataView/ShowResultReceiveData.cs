/*
 * Immutable value carrying the current game count against its border, a score history, best and
 * total scores, a second border value, the clear count against its limit, and added chips. Each
 * field is exposed through a read-only property, and ToString produces multi-line debug text.
 */
namespace MJM.Network.PlaydataView
{
	public struct ShowResultReceiveData
	{
		private readonly int borderGameNum;
		private readonly int nowGameNum;
		private readonly ScoreHistory[] history;
		private readonly int bestScore;
		private readonly int border;
		private readonly int totalScore;

		private readonly int nowClearNum;
		private readonly int borderClearLimit;
		private readonly int borderAddChip;

		/// <summary>
		/// history is kept as given. ToString needs it to be non-null, and
		/// default(ShowResultReceiveData) leaves it null.
		/// </summary>
		public ShowResultReceiveData(int borderGameNum, int nowGameNum, ScoreHistory[] history, int bestScore, int border, int totalScore, int nowClearNum, int borderClearLimit, int borderAddChip)
		{
			this.borderGameNum = borderGameNum;
			this.nowGameNum = nowGameNum;
			this.history = history;
			this.bestScore = bestScore;
			this.border = border;
			this.totalScore = totalScore;
			this.nowClearNum = nowClearNum;
			this.borderClearLimit = borderClearLimit;
			this.borderAddChip = borderAddChip;
		}


		public int BorderGameNum
		{
			get { return borderGameNum; }
		}


		public int NowGameNum
		{
			get { return nowGameNum; }
		}


		public ScoreHistory[] History
		{
			get { return history; }
		}


		public int BestScore
		{
			get { return bestScore; }
		}


		public int Border
		{
			get { return border; }
		}


		public int TotalScore
		{
			get { return totalScore; }
		}


		public int NowClearNum
		{
			get { return nowClearNum; }
		}


		public int BorderClearLimit
		{
			get { return borderClearLimit; }
		}


		public int BorderAddChip
		{
			get { return borderAddChip; }
		}


		/// <summary>
		/// Example: now 3, border 10 and two history entries give a first line "Border 3/10", then
		/// one "History n : score" line per entry. The later "Border" line shows the separate
		/// border field.
		/// </summary>
		public override string ToString()
		{
			string[] historyStrings = new string[history.Length];
			for ( int i = 0; i < historyStrings.Length; i++ ) { historyStrings[i] = history[i].ToString(); }
			return string.Format("Border {0}/{1}\n{2}\nBest {3}\nTotal {4}\nBorder {5}\nClear {6}/{7}\nReward {8}", this.NowGameNum, this.BorderGameNum, PrjStringUtil.ConcatWithDelimiter<string>(historyStrings, "\n"), this.BestScore, this.TotalScore, this.Border, nowClearNum, borderClearLimit, borderAddChip);
		}


		/// <summary>
		/// A game number paired with its score. Each one produces one line in the outer ToString.
		/// </summary>
		public struct ScoreHistory
		{
			private readonly int gameNum;
			private readonly int score;


			public ScoreHistory(int gameNum, int score)
			{
				this.gameNum = gameNum;
				this.score = score;
			}


			public int GameNum
			{
				get { return gameNum; }
			}


			public int Score
			{
				get { return score; }
			}


			public override string ToString()
			{
				return string.Format("History {0} : {1}", this.GameNum, this.Score);
			}
		}
	}
}
