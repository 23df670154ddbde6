/*
 * Shows a BGM item in the treasure display. It picks a rarity-based composition from the BGM comp
 * list and falls back to the default composition for default items or unlisted rarities. Unlike
 * the avatar display, it is ready as soon as it is constructed. The BGM type icon layer is looked
 * up by name on first use and cached. SetBGMItemIconType picks the NORMAL or RESTORE variant and
 * shows it, ToggleBGMIcon changes only visibility, and setting any texture hides the icon.
 */
using MJM.Item.Treasure.TreasureDisp.Impl;
using UnityEngine;

namespace MJM.Item.Treasure.TreasureDisp {
	internal class TreasureDispBGM : TreasureDispBase {

		private bool isReady;
		private AE.ILayer bgmItemIconTypeLayer;

		public TreasureDispBGM(ItemHeader itemHeader, bool isDefault, int priority, AEAuthScreenManager aeManager) :
		base(itemHeader.NameJP, RarityToCompName(itemHeader.Rarity, isDefault), priority, aeManager) {
			ItemRarity = itemHeader.Rarity;
			IsDefaultItem = isDefault;
			// Construction starts with the NORMAL icon visible, the mask and wait counter hidden,
			// and the price set but hidden.
			SetBGMItemIconType(false);
			ToggleMask(false);
			ToggleWaitCounter(false);
			isReady = true;
			SetPriceInChip(itemHeader.SellingPrice);
			SetPriceVisible(false);
		}

		public TreasureDispBGM(ItemHeader itemHeader, int priority, AEAuthScreenManager aeManager) : this(itemHeader, false, priority, aeManager) { }

		/// <summary>
		/// The AE manager is resolved from the given screen before delegating to the main
		/// constructor.
		/// </summary>
		public TreasureDispBGM(ItemHeader itemHeader, bool isDefault, int priority, DraveBex.AEScreens screen) : this(itemHeader, isDefault, priority, DraveBex.AEFunctions.GetAEManager(screen)) { }


		public override bool IsReady {
			get { return isReady; }
		}

		public override void Dispose() {
			base.Dispose();
		}

		private static string RarityToCompName(ItemRarity itemRarity, bool isDefault) {
			if (isDefault) return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.DISP_BGM_DEFAULT;
			switch (itemRarity) {
				case ItemRarity.Common:
					return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.DISP_BGM_COMMON;
				case ItemRarity.Uncommon:
					return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.DISP_BGM_UNCOMMON;
				case ItemRarity.Rare:
					return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.DISP_BGM_RARE;
				case ItemRarity.SuperRare:
					return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.DISP_BGM_SUPERRARE;
				default:
					return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.DISP_BGM_DEFAULT;
			}
		}

		/// <summary>
		/// An image takes the icon's place, so the icon is hidden whenever a texture is set.
		/// </summary>
		public override void SetTexture(Texture value) {
			base.SetTexture(value);
			ToggleBGMIcon(false);
			isReady = true;
		}

		public override void SetClipRenderTexture(AEWidget.IClipTexture value) {
			base.SetClipRenderTexture(value);
			ToggleBGMIcon(false);
			isReady = true;
		}

		public void SetBGMItemIconType(bool isRestore) {
			if(bgmItemIconTypeLayer == null) {
				bgmItemIconTypeLayer = this.comp.FindLayerByName("BGM_TYPE__POS");
				if(bgmItemIconTypeLayer == null) {
					return;
				}
			}

			// Both branches also enable the layer, so this call reverses an earlier
			// ToggleBGMIcon(false).
			if (isRestore) {
				visibleSwitch(bgmItemIconTypeLayer, "RESTORE", true);
				bgmItemIconTypeLayer.videoActive = true;
			}else {
				visibleSwitch(bgmItemIconTypeLayer,"NORMAL",true);
				bgmItemIconTypeLayer.videoActive = true;
			}
		}

		public void ToggleBGMIcon(bool inVisible) {
			// A missing layer is not cached, so each call repeats the search and then returns
			// without effect.
			if (bgmItemIconTypeLayer == null) {
				bgmItemIconTypeLayer = this.comp.FindLayerByName("BGM_TYPE__POS");
				if (bgmItemIconTypeLayer == null) {
					return;
				}
			}
			bgmItemIconTypeLayer.videoActive = inVisible;
		}
	}
}
