namespace Result.ResultDani {
	/// <summary>
	/// ボールの状態
	/// </summary>
	public enum BallStatus {
		/// <summary>
		/// Non is zero, so a default ball has no state.
		/// </summary>
		Non = 0, //!< 無
		Stop,	//!< 停止
		In,
		Out,
	}

	/// <summary>
	/// 段位昇降スキップステータス
	/// </summary>
	public enum DaniSkipStatus
	{
		/// <summary>
		/// BEFORE and LAST_DANI_ACT are pinned to 0 and 1; the stages after follow in skip order,
		/// ending before MAX.
		/// </summary>
		BEFORE = 0,	//!< （昇降演出の）直前
		LAST_DANI_ACT = 1,	//!< 最後の段位昇段（降段）演出中
		LAST,		//!< 最後
		NO_CHANGE_EXP,//!< 期待値表示
		END,		//!< 終了
		MAX
	}
}
