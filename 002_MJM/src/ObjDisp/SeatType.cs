namespace ObjDisp {
	/// <summary>表示上の席（自分から反時計回り）</summary>
	public enum SeatType {
		JICHA,		// 自分
		SHIMOCHA,	// 下家
		TOIMEN,		// 対面
		KAMICHA,	// 上家
		MAX
	}
}
