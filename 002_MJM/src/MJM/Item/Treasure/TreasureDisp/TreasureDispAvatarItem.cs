/*
 * Shows an avatar item in the treasure display. It chooses its composition by rarity, or a default
 * composition, and sets optional overlay layers for the tops type and for a voice marker.
 * Readiness is a flag that starts false and becomes true only when a texture or clip render
 * texture is set, so an image must be supplied before IsReady reports true. The overlay layers are
 * looked up by name on first use and cached; if a layer is missing from the composition, the
 * setter does nothing.
 */
using MJM.Item.Treasure.TreasureDisp.Impl;
using MJM.Item.ItemTexture;
using MJM.Item.ItemTexture.Avatar;
using UnityEngine;
using MJM.Avatar;

namespace MJM.Item.Treasure.TreasureDisp {
	internal class TreasureDispAvatarItem : TreasureDispBase {

		private bool isReady;
		private AE.ILayer hasVoiceLayer;
		private AE.ILayer topsTypLayer;

		public TreasureDispAvatarItem(ItemHeader itemHeader, bool isDefault, int priority, AEAuthScreenManager aeManager) :
		base(itemHeader.NameJP, RarityToCompName(itemHeader.Rarity, isDefault), priority, aeManager) {

			this.ItemRarity = itemHeader.Rarity;
			IsDefaultItem = isDefault;

			// An ID of 0 skips the tops type overlay entirely, so its layer is never looked up.
			if (itemHeader.ID == 0) {
			}else {
				SetTopsType(getTopsTypes(itemHeader));
			}
			SetPriceInChip(itemHeader.SellingPrice);
			SetPriceVisible(false);
			// The voice marker is only switched on here, never off. It requires the SpCharPlus
			// flag and a non-zero voice id.
			if(itemHeader.IsSpCharPlus && itemHeader.SpCharPlusVoiceID != 0) {
				SetHasVoice(true);
			}
		}
		public TreasureDispAvatarItem(ItemHeader itemHeader, int priority, AEAuthScreenManager aeManager) : this(itemHeader, false, priority, aeManager) { }

		public override bool IsReady {
			get { return isReady; }
		}

		public override void Dispose() {
			base.Dispose();
		}

		public override void SetTexture(Texture value) {
			base.SetTexture(value);
			isReady = true;
		}

		public override void SetClipRenderTexture(AEWidget.IClipTexture value) {
			base.SetClipRenderTexture(value);
			isReady = true;
		}

		public void SetHasVoice(bool value) {
			// A missing HAS_VOICE layer is not cached, so each call repeats the search.
			if (hasVoiceLayer == null) {
				hasVoiceLayer = this.comp.FindLayerByName("HAS_VOICE");
				if (hasVoiceLayer == null) {
					return;
				}
			}
			hasVoiceLayer.videoActive = value;
		}

		public void SetTopsType(TopsTypes value) {
			if(topsTypLayer == null) {
				topsTypLayer = this.comp.FindLayerByName("TOPS_TYPE");
				if (topsTypLayer == null) {
					return;
				}
			}
			// Each known type shows its named child through visibleSwitch and enables the parent
			// layer. NONE, or any other value, hides the whole layer.
			switch (value) {
				case TopsTypes.INNER:
					visibleSwitch(topsTypLayer, "INNER", true);
					topsTypLayer.videoActive = true;
					break;
				case TopsTypes.OUTER:
					visibleSwitch(topsTypLayer, "OUTER", true);
					topsTypLayer.videoActive = true;
					break;
				case TopsTypes.TOPS:
					visibleSwitch(topsTypLayer, "TOPS", true);
					topsTypLayer.videoActive = true;
					break;
				default:
					topsTypLayer.videoActive = false;
					break;
			}
		}

		/// <summary>
		/// Classifies by category and pairing: an outer wearable with an inner is OUTER, an inner
		/// wearable with an outer is INNER, any other outer or inner is TOPS, and everything else
		/// is NONE. For example, an Outer item that cannot be equipped with an Inner falls through
		/// to TOPS.
		/// </summary>
		private static TopsTypes getTopsTypes(ItemHeader in_header) {
			if(in_header.Category == ItemCategory.Outer && in_header.CanEquipWith(ItemCategory.Inner)) {
				return TopsTypes.OUTER;
			} else if(in_header.Category == ItemCategory.Inner && in_header.CanEquipWith(ItemCategory.Outer)) {
				return TopsTypes.INNER;
			} else if (in_header.Category == ItemCategory.Outer || in_header.Category == ItemCategory.Inner) {
				return TopsTypes.TOPS;
			} return TopsTypes.NONE;
		}

		private static string RarityToCompName(ItemRarity itemRarity, bool isDefault) {
			// isDefault takes precedence over rarity, and an unlisted rarity maps to DISP_UNKNOWN.
			if (isDefault) return "DISP_DEFAULT";
			switch (itemRarity) {
				case ItemRarity.Common:
					return "DISP_COMMON";
				case ItemRarity.Uncommon:
					return "DISP_UNCOMMON";
				case ItemRarity.Rare:
					return "DISP_RARE";
				case ItemRarity.SuperRare:
					return "DISP_SUPERRARE";
				default:
					return "DISP_UNKNOWN";
			}
		}
	}
}
