namespace ObjDisp {
	/// <summary>モーション牌用途</summary>
	public enum PaiUsage {
		/// <summary>
		/// Zero means no target, which is also the default.
		/// </summary>
		USAGE_NONE 		,	//!< 対象なし
		USAGE_YAMAHAI	,	//!< 山牌
		USAGE_TEHAI		,	//!< 手牌
		USAGE_SUTEHAI	,	//!< 捨て牌
		USAGE_NAKIHAI	,	//!< 鳴き牌
		USAGE_MOTION	,	//!< モーション用牌取得
	}
}
