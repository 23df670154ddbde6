namespace ObjDisp {
	/// <summary>
	/// ツモ和了時大牌レベル
	/// </summary>
	public enum TSUMOAGARI_DAHAI_LEVEL {
		/// <summary>
		/// MAX is only an end marker for counting levels and is not a usable level.
		/// </summary>
		WEAK	, ///< 弱
		NORMAL	, ///< 通常
		STRONG	, ///< 強
		MAX		, ///< 最大値計算用終了値
	}
}
