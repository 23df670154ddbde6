namespace Result
{
	/// <summary>
	/// Picks the dan display for a result: the high-rank display when the server sent high-rank
	/// data, the normal gauge display when it sent dan data, and none otherwise.
	/// </summary>
	static class ResultDaniDisplayCreator
	{
		public static MJM.SequenceAuthController.SequenceAuthController Create(ResultParam resultParam, bool skipEnable, UpdatePlayerInfoDani updateDani)
		{
			if (resultParam == null)
			{
				return null;
			}

			MJM.GameMode mode = resultParam.ClientParamAccessor.mode;
			ResultRankType rank = resultParam.ClientParamAccessor.rankPlayers[0].rank;

			if (resultParam.highDaniEvent != null)
			{
				return new ResultHighDaniDisplay(resultParam, mode, rank, skipEnable, updateDani);
			}

			if (resultParam.daniEvent != null)
			{
				// The bonus mark is shown when the dan bonus stage that follows has a bonus to give.
				bool isNextGetDaniBonus = resultParam.daniBonusData != null && resultParam.daniBonusData.daniBonusList.Count > 0;
				return new ResultDaniDisplay(resultParam.daniEvent, mode, rank, isNextGetDaniBonus, skipEnable, updateDani);
			}

			return null;
		}

		/// <summary>
		/// The dan held before this match, from the same data that Create uses.
		/// </summary>
		public static MJM.DaniLevel GetBeforeDani(ResultParam resultParam)
		{
			if (resultParam == null)
			{
				return MJM.DaniLevel.NULL;
			}
			if (resultParam.highDaniEvent != null && resultParam.highDaniEvent.beforeDani != null)
			{
				return resultParam.highDaniEvent.beforeDani.daniLevel;
			}
			if (resultParam.daniEvent != null && resultParam.daniEvent.beforeDani != null)
			{
				return resultParam.daniEvent.beforeDani.daniLevel;
			}
			return resultParam.ClientParamAccessor.beforePlayerDaniLevel;
		}
	}
}
