/*
 * Builds the item explanation window: chooses a window composition from whether the item has an
 * expiry date and where it is stored, fills the name, location, notice and date text layers, and
 * keeps it hidden until DispStart. Long texts are squeezed horizontally to a fixed width. Any text
 * layer the composition lacks is simply skipped.
 */
using System;
using AEWidget.Footage;
using DraveBex;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;

namespace MJM.Item.Treasure.TreasureBoxDisp.Impl
{
	internal class TreasureExplanation : IDisposable
	{
		/// <summary>
		/// Width cap for squeezed text: a text 720 wide gets scaleX 540 / 720 = 0.75, while
		/// anything at or under 540 is reset to 1.
		/// </summary>
		private const float ITEM_NAME_LIMIT = 540f;

		private AEPlayer player;

		/// <summary>
		/// Indexed by the integer value of ItemLocationType, so that enum's values must stay within
		/// these five entries.
		/// </summary>
		private string[] locationNames = new string[]
		{
			string.Empty,
			"クローゼット",
			"倉庫",
			"一時預り所",
			"カードバインダー"
		};

		private bool isDisposed;

		public SpriteBase aeItem
		{
			get
			{
				return this.player;
			}
		}

		public TreasureExplanation(ITreasureData treasureData, int priority, global::AEAuthScreenManager aeManager, ItemLocationType locationType)
		{
			TreasureAttributes treasureAttributes = TreasureUtil.GetTreasureAttributes(treasureData);
			FileManage.CompData windowCompData = this.GetWindowCompData(locationType, treasureAttributes.expireDate);
			this.player = AEItemCreator.CreateAEPlayar(windowCompData, aeManager);
			this.player.wrapMode = WrapMode.ClampForever;
			this.player.priority = priority;
			FontFootage fontFootage = this.player.FindTextLayer("NAME__TEXT");
			if (fontFootage != null)
			{
				fontFootage.Text = "『" + treasureAttributes.name + "』";
				if (fontFootage.Width > ITEM_NAME_LIMIT)
				{
					fontFootage.Layer.scaleX = ITEM_NAME_LIMIT / fontFootage.Width;
				}
				else
				{
					fontFootage.Layer.scaleX = 1f;
				}
			}
			// The location line is written only when a location is given; the extra notice line
			// below is added only for Temporary.
			if (locationType != ItemLocationType.None)
			{
				FontFootage fontFootage2 = this.player.FindTextLayer("LOCATION__TEXT");
				if (fontFootage2 != null)
				{
					fontFootage2.Text = "（" + this.locationNames[(int)locationType] + "へ格納）";
				}
			}
			if (locationType == ItemLocationType.Temporary)
			{
				FontFootage fontFootage3 = this.player.FindTextLayer("LOCATION_2__TEXT");
				if (fontFootage3 != null)
				{
					fontFootage3.Text = "※一時預り所に空きがない場合、預り所内の一番古いアイテムが削除されます";
					if (fontFootage3.Width > ITEM_NAME_LIMIT)
					{
						fontFootage3.Layer.scaleX = ITEM_NAME_LIMIT / fontFootage3.Width;
					}
					else
					{
						fontFootage3.Layer.scaleX = 1f;
					}
				}
			}
			// The date text is filled in parentheses only when an expiry string is present, the
			// same test that picks an _L window.
			if (!string.IsNullOrEmpty(treasureAttributes.expireDate))
			{
				FontFootage fontFootage4 = this.player.FindTextLayer("DATE__TEXT");
				if (fontFootage4 != null)
				{
					fontFootage4.Text = string.Format("({0})", treasureAttributes.expireDate);
				}
			}
			this.player.gameObject.SetActive(false);
		}

		/// <summary>
		/// Repeated calls return early, and DispStart does nothing once this has run.
		/// </summary>
		public void Dispose()
		{
			if (this.isDisposed)
			{
				return;
			}
			if (this.player != null)
			{
				this.player.Dispose();
				this.player = null;
			}
			this.isDisposed = true;
		}

		public void DispStart()
		{
			if (this.isDisposed)
			{
				return;
			}
			this.player.gameObject.SetActive(true);
		}

		/// <summary>
		/// A non-empty expiry picks the _L family; within either family, Temporary, any other
		/// location and None pick the temporary, with-location and plain windows. E.g. expiry set
		/// with location None gives WINDOW_L.
		/// </summary>
		private FileManage.CompData GetWindowCompData(ItemLocationType locationType, string expireDate)
		{
			if (!string.IsNullOrEmpty(expireDate))
			{
				if (locationType != ItemLocationType.None)
				{
					if (locationType == ItemLocationType.Temporary)
					{
						return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.WINDOW_TEMPORARY_L;
					}
					return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.WINDOW_WITH_LOCATION_L;
				}
				else
				{
					return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.WINDOW_L;
				}
			}
			else
			{
				if (locationType != ItemLocationType.None)
				{
					if (locationType == ItemLocationType.Temporary)
					{
						return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.WINDOW_TEMPORARY;
					}
					return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.WINDOW_WITH_LOCATION;
				}
				else
				{
					return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.WINDOW;
				}
			}
		}
	}
}
