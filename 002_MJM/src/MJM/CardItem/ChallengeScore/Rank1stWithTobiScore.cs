/*
 * Pass/fail challenge score that pairs a rank with a kill flag; it succeeds only when both the
 * first place and the kill condition hold, and cloning and equality go through ScoreBase's typed
 * hooks.
 */
using System;

namespace MJM.CardItem.ChallengeScore
{
	/// <summary>
	/// １位を取って、飛ばす
	/// </summary>
	public class Rank1stWithTobiScore : ScoreBase<Rank1stWithTobiScore>, IScore, ICloneable, IEquatable<IScore>
	{
		public readonly RankScore Rank;
		public readonly bool IsKill;

		public Rank1stWithTobiScore(RankScore.RankType rank, bool isKill) : base()
		{
			this.Rank = new RankScore(rank);
			this.IsKill = isKill;
		}

		public ScoreUnitType UnitType(CardItemChallenge card)
		{
			return ScoreUnitType.SuccessAndFailure;
		}

		public int GetScoreValue(CardItemChallenge card)
		{
			// Always 0, because this score is judged only as success or failure.
			return 0;
		}


		public bool IsSuccess(CardItemChallenge card)
		{
			// Any other combination fails; for example, (_1st, false) and (Undecided, true) both
			// return false.
			if (this.IsKill && this.Rank.Rank == RankScore.RankType._1st) return true;
			return false;
		}

		protected override string toString()
		{
			return string.Format("{0}({1})", this.Rank, this.IsKill ? "飛ばした" : "飛ばしてない");
		}

		protected override IScore deepClone()
		{
			// Builds a new RankScore from the rank enum, so the clone does not share the Rank
			// object.
			return new Rank1stWithTobiScore(this.Rank.Rank, this.IsKill);
		}

		/// <summary>
		/// 型固有に実装する比較関数<br/>
		/// 対象者は必ず同じタイプになっている
		/// </summary>
		protected override bool equals(Rank1stWithTobiScore other)
		{
			if (other == null) return false;
			if (this.GetType() != other.GetType()) return false;

			return
				this.Rank.Equals(other.Rank) &&
				this.IsKill == other.IsKill;
		}

		#region インターフェース実装
		/// <summary>
		/// Explicit interface members forward to the base class's public DeepClone and Equals.
		/// </summary>
		IScore ICloneable.DeepClone()
		{
			return this.DeepClone();
		}

		bool IEquatable<IScore>.Equals(IScore other)
		{
			return this.Equals(other);
		}
		#endregion インターフェース実装
		
	}

}
