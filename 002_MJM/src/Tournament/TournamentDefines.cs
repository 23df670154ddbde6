namespace Tournament {
	/// <summary>現在のトーナメントの種類</summary>
	public enum TournamentV2Type {
		/// <summary>
		/// Unknown follows Sanma as 2, so it lies outside the known kinds.
		/// </summary>
		Tonpu = 0, //!< 東風
		Sanma = 1, //!< 三麻
		Unknown, //!< 不明
	}
	/// <summary>ステージID</summary>
	public enum StageID {
		Unknown,					// 不明
		Stage1,						// １回戦
		Stage2,						// ２回戦
		Stage3,						// ３回戦
		Final,						// 決勝戦
	}
	/// <summary>ステージの結果</summary>
	public enum StageResult {
		Unknown,					// 不明
		GiveUp,						// 諦めた
		Lose,						// 負けた
		Win,						// 勝った
	}
	/// <summary>倍率</summary>
	public enum Multiplier {
		/// <summary>
		/// Normal is 0, so a default multiplier is the normal rate.
		/// </summary>
		Normal = 0,			// 通常
		Level1 = 1,			// ×1
		Level2 = 2,			// ×2
	}
	/// <summary>スコアルール</summary>
	public enum ScoreRule {
		/// <summary>
		/// Normal is 0, so an unset rule counts as normal scoring.
		/// </summary>
		Normal = 0,			// 通常
		PositiveOnly = 1,	// プラスのみ
	}
}
