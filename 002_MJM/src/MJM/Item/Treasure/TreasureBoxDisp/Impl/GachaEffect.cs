/*
 * Reuses the base rarity-driven effect animation unchanged, passing every constructor argument
 * straight through.
 */
using DraveBex;

namespace MJM.Item.Treasure.TreasureBoxDisp.Impl
{
	internal class GachaEffect : TreasureEffect
	{
		public GachaEffect(ITreasureData treasureData, int priority, global::AEAuthScreenManager aeManager) : base(treasureData, priority, aeManager)
		{
		}
	}
}
