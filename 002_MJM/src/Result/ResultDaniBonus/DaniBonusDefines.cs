namespace Result.ResultDaniBonus {
	public static class DaniBonusDefines {
		/// <summary>
		/// 報酬の段位
		/// </summary>
		public enum DaniType : int {
			/// <summary>
			/// Starts at 1, so 0 matches no rank type and can mark an unset value.
			/// </summary>
			DANI_4MA = 1,		//!< 四麻
			DANI_3MA,			//!< 三麻
			DANI_W1DAN,			//!< 天鳳位
		}
		/// <summary>
		/// 報酬種別
		/// </summary>
		public enum RewardType: int {
			/// <summary>
			/// DANI_BONUS is 0, so a default RewardType is the ordinary title reward.
			/// </summary>
			DANI_BONUS,			//!< 称号報酬
			W1DAN_BONUS,		//!< 称号報酬天鳳位限定第一回
		}
	}
}
