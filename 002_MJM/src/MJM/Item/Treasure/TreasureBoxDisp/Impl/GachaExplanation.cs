/*
 * Builds the base explanation window but always passes ItemLocationType.None, so no storage
 * location line is shown.
 */
using DraveBex;

namespace MJM.Item.Treasure.TreasureBoxDisp.Impl
{
	internal class GachaExplanation : TreasureExplanation
	{
		public GachaExplanation(ITreasureData treasureData, int priority, global::AEAuthScreenManager aeManager) : base(treasureData, priority, aeManager, ItemLocationType.None)
		{
		}
	}
}
