using System;

namespace MJM
{
	/// <summary>
	/// リーグのプレイヤー情報
	/// </summary>
	public class PlayerLeagueData
	{

		/// <summary>
		/// 資格
		/// </summary>
		public readonly LeagueGrade Grade;
		
		
		/// <summary>
		/// 昇格
		/// </summary>
		public readonly Boolean Promotion;
		
		
		/// <summary>
		/// 降格
		/// </summary>
		public readonly Boolean Demotion;
		
		
		/// <summary>
		/// 順位
		/// </summary>
		public readonly Nullable<Int32> Rank;
		
		
		/// <summary>
		/// インスタンスを構築します。
		/// </summary>
		/// <param name="grade">資格</param>
		/// <param name="promotion">昇格</param>
		/// <param name="demotion">降格</param>
		/// <param name="rank">順位. </param>
		public PlayerLeagueData(LeagueGrade grade,Boolean promotion,Boolean demotion,Nullable<Int32> rank)
		{
			this.Grade = grade;
			this.Promotion = promotion;
			this.Demotion = demotion;
			this.Rank = rank;
		} // constructor
		
	} // class


	/// <summary>
	/// プレイヤーリーグ結果
	/// </summary>
	public class PlayerLeagueResult
	{

		/// <summary>
		/// 結果の種類
		/// </summary>
		public readonly ResultType Result;
		
		
		/// <summary>
		/// 現在の資格
		/// </summary>
		public readonly LeagueGrade AfterGrade;
		
		
		/// <summary>
		/// インスタンスを構築します。
		/// </summary>
		/// <param name="resultType">結果の種類</param>
		/// <param name="afterGrade">現在の資格</param>
		public PlayerLeagueResult(ResultType resultType,LeagueGrade afterGrade)
		{
			this.Result = resultType;
			this.AfterGrade = afterGrade;
		} // constructor


		/// <summary>
		/// 対戦結果種別
		/// </summary>
		public enum ResultType : Int32
		{
			/// <summary>
			/// 降格
			/// </summary>
			DOWN = -1,

			/// <summary>
			/// 継続
			/// </summary>
			KEEP = 0,

			/// <summary>
			/// 昇格
			/// </summary>
			UP = 1,
		}

	} // class
}
