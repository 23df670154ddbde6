/*
 * Plays a rarity-dependent effect composition around a revealed treasure and raises OnItemAppeared
 * once when its APPARED marker is reached. It starts hidden; DispStart shows it, the LOOP marker
 * pins it to a looping segment, and EffectSkip jumps to that segment directly. Dispose returns
 * early on repeat calls, and after disposal DispStart still raises the event once so subscribers
 * receive it.
 */
using System;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;
using UnityEngine;

namespace MJM.Item.Treasure.TreasureBoxDisp.Impl
{
	internal class TreasureEffect : IDisposable
	{
		/// <summary>
		/// Shared by the marker handler and DispStart so OnItemAppeared fires at most once in
		/// total.
		/// </summary>
		private bool delegateRequested;

		private AEPlayer player;

		private bool isDisposed;

		public Transform transform
		{
			get
			{
				return this.player.transform;
			}
		}

		public event Action OnItemAppeared;

		public TreasureEffect(ITreasureData treasureData, int priority, global::AEAuthScreenManager aeManager)
		{
			ItemRarity itemRarity = TreasureUtil.GetTreasureAttributes(treasureData).itemRarity;
			FileManage.CompData compData = this.rarityToCompData(itemRarity);
			this.player = AEItemCreator.CreateAEPlayar(compData, aeManager);
			this.player.wrapMode = AEU.WrapMode.Loop;
			this.player.priority = priority;
			this.player.CompositionMarker += delegate(object sender, AE.IComposition comp, AE.Marker marker)
			{
				if (marker.comment == "LOOP")
				{
					this.player.startTime = marker.time;
					this.player.endTime = marker.time + marker.duration;
					this.player.wrapMode = AEU.WrapMode.Loop;
				}
				if (marker.comment == "APPARED" && !this.delegateRequested)
				{
					if (this.OnItemAppeared != null)
					{
						this.OnItemAppeared();
					}
					this.delegateRequested = true;
				}
			};
			this.player.gameObject.SetActive(false);
		}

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
				if (!this.delegateRequested)
				{
					if (this.OnItemAppeared != null)
					{
						this.OnItemAppeared();
					}
					this.delegateRequested = true;
				}
				return;
			}
			this.player.gameObject.SetActive(true);
		}

		/// <summary>
		/// Does nothing after disposal; otherwise sets the start point to the LOOP marker and seeks
		/// there.
		/// </summary>
		public void EffectSkip()
		{
			if (this.isDisposed)
			{
				return;
			}
			AE.Marker marker = this.player.composition.markers.Find((AE.Marker obj) => obj.comment == "LOOP");
			this.player.startTime = marker.time;
			this.player.Seek(marker.time);
		}

		/// <summary>
		/// Pins the given sprite to the effect's ITEM__POS layer; SetSnapExplanation does the same
		/// with the WINDOW__POS layer.
		/// </summary>
		public void SetSnapTreasureDisp(SpriteBase ae)
		{
			AEFunctions.SnapToAELayerPermanent(this.player, "ITEM__POS", ae, false);
		}

		public void SetSnapExplanation(SpriteBase ae)
		{
			AEFunctions.SnapToAELayerPermanent(this.player, "WINDOW__POS", ae, false);
		}

		/// <summary>
		/// Rare and SuperRare get the special effect; every other rarity gets the normal one.
		/// </summary>
		protected virtual FileManage.CompData rarityToCompData(ItemRarity itemRarity)
		{
			if (itemRarity == ItemRarity.Rare || itemRarity == ItemRarity.SuperRare)
			{
				return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.EFFECT_SP;
			}
			return FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.EFFECT_NORMAL;
		}
	}
}
