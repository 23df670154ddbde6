/*
 * Wraps a treasure property built from the item data, keeps its object hidden from creation until
 * DispStart, and exposes its readiness and sprite for the box and effect to use. Dispose releases
 * the property and clears the reference, so a second call does nothing.
 */
using System;
using MJM.Item.Treasure.TreasureProperty;
using DraveBex;

namespace MJM.Item.Treasure.TreasureBoxDisp.Impl
{
	public class TreasureDispWrapper : IDisposable
	{
		private ITreasureProperty treasure;

		public bool IsReady
		{
			get
			{
				return this.treasure.IsReady;
			}
		}

		public SpriteBase SpriteBase
		{
			get
			{
				return this.treasure.aeItem;
			}
		}

		public TreasureDispWrapper(ITreasureData treasureData, int priority, global::AEAuthScreenManager aeManager)
		{
			this.treasure = TreasurePropertyUtil.TreasurePropertyCreator(treasureData, priority, aeManager);
			this.treasure.gameObject.SetActive(false);
		}

		public void DispStart()
		{
			this.treasure.gameObject.SetActive(true);
		}

		public void Dispose()
		{
			if (this.treasure != null)
			{
				this.treasure.Dispose();
				this.treasure = null;
			}
		}
	}
}
