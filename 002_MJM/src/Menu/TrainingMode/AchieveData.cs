namespace Menu.TrainingMode
{
	/**
	 * @class Menu.TrainingMode.AchieveData
	 * @brief お手本の達成度データ
	 */
	public class AchieveData
	{
		public readonly AchieveStat Stat; // ステータス
		public readonly int ChallengeNum; // 挑戦回数
		public readonly int SuccessNum; // 成功回数

		/**
		 * @brief デフォルトコンストラクタ
		 */
		private AchieveData()
		{
		}

		/**
		 * @brief コンストラクタ
		 * @param in_stat ステータス
		 * @param in_challenge_num 挑戦回数
		 * @param in_success_num 成功回数
		 */
		public AchieveData(AchieveStat in_stat, int in_challenge_num, int in_success_num)
		{
			Stat = in_stat;
			ChallengeNum = in_challenge_num;
			SuccessNum = in_success_num;
		}
	} // public class AchieveData
} // namespace Menu.TrainingMode

// EOF
