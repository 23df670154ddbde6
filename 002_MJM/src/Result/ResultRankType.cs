namespace Result {
	/// <summary>
	/// 順位表示の順位定義
	/// </summary>
	public enum ResultRankType {
		/// <summary>
		/// RANK_NON is -1 so it can never index a rank table; RANK_1ST is 0 and MAX is 4.
		/// </summary>
		RANK_NON = -1,	//!<	描画しない順位

		RANK_1ST,		//!<	1位
		RANK_2ND,		//!<	2位
		RANK_3RD,		//!<	3位
		RANK_4TH,		//!<	4位

		MAX
	}
}
