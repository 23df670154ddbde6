/*
 * Holds a reward type and chip count for the Ikkyoku result, set from given values or copied from
 * the network result data.
 */
using MJM.Network.Playdata;
using MJM.SpMode;
using System;

namespace Result
{
	public class IkkyokuData
	{
		public readonly MJM.SpMode.SpecialModeData.IkkyokuData.RewardType RewardType;
		public readonly int RewardChip;

		private IkkyokuData()
		{

		}
		public IkkyokuData(MJM.SpMode.SpecialModeData.IkkyokuData.RewardType rewardType, int rewardChip)
		{
			this.RewardType = rewardType;
			this.RewardChip = rewardChip;
		}
		public IkkyokuData(GameResultReceiveData.IkkyokuResultData networkParam)
		{
			// A null network result is rejected before any field is read.
			if (networkParam == null)
			{
				throw new ArgumentNullException();
			}


			this.RewardType = networkParam.RewardType;
			this.RewardChip = networkParam.RewardChip;
		}
	}
}
