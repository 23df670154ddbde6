namespace Result {
	/// <summary>結果演出座席上下左右順列挙</summary>
	public enum ResultSeatType {
		/// <summary>
		/// Seats run from the player's own seat in turn order, 0 to 3, with TYPE_MAX 4 as the count.
		/// </summary>
		JICHA = 0,		//!< 自家（下）
		SHIMOCHA,		//!< 下家
		TOIMEN,			//!< 対面（上）
		KAMICHA,		//!< 上家
		TYPE_MAX,
	}
}
