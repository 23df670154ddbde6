namespace ObjDisp {
	/// <summary>ポーズ種別</summary>
	public enum Posture {
		/// <summary>
		/// MAX counts the postures and sizes per-posture tables.
		/// </summary>
		OPEN_FACE	,	//!< 開示時
		CLOSE_FACE	,	//!< 非開示時
		STANDING	,	//!< 立ちポーズ

		MAX			,	//!< マックス
	}
}
