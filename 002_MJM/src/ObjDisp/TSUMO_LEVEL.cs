namespace ObjDisp {
	/// <summary>
	/// ツモのレベル
	/// </summary>
	public enum TSUMO_LEVEL {
		/// <summary>
		/// Explicit values keep the levels ordered by strength, from NORMAL 0 to GODHAND 3.
		/// </summary>
		NORMAL 			= 0				, ///< 通常
		YOKOKU 			= 1				, ///< 予告
		SMALL_GODHAND	= 2				, ///< 小ゴッド
		GODHAND			= 3				, ///< ゴッド
	}
}
