/*
 * Shows a voice item. Its composition is chosen by rarity or by the default flag, and a sub-layer
 * shows the girl, lady or man marker from the header. Construction is synchronous: it selects the
 * marker, hides the mask and wait counter, marks the display ready, sets the price from the
 * selling price and hides the price. When a texture or clip render texture is assigned later, the
 * marker layer is hidden and the display is marked ready again. The VOICE_TYPE__POS layer is
 * looked up on first use and cached.
 */
using System;

using MJM.Item;

namespace MJM.Item.Treasure.TreasureDisp
{
    class TreasureDispVoice : Impl.TreasureDispBase
    {
        /// <summary>
        /// Set in the constructor, so IsReady is true as soon as the object exists.
        /// </summary>
        bool isReady;

        /// <summary>
        /// The VOICE_TYPE__POS layer, looked up on first use and cached here.
        /// </summary>
        AE.ILayer voiceItemIconTypeLayer;

        public TreasureDispVoice(ItemHeader itemHeader, bool isDefault, int priority, AEAuthScreenManager aeManager)
            : base(itemHeader.NameJP, RarityToCompName(itemHeader.Rarity, isDefault), priority, aeManager)
        {
            this.ItemRarity = itemHeader.Rarity;

            IsDefaultItem = isDefault;

            this.SetVoiceItemIconType(itemHeader.VoiceItemIconType);

            this.ToggleMask(false);

            this.ToggleWaitCounter(false);

            this.isReady = true;
            // The price value is stored even though it is hidden straight away, so it is in place
            // if the price is shown later.
            SetPriceInChip(itemHeader.SellingPrice);
            SetPriceVisible(false);
        }

        public TreasureDispVoice(ItemHeader itemHeader, int priority, AEAuthScreenManager aeManager)
            : this(itemHeader, false, priority, aeManager)
        {

        }

        public TreasureDispVoice(ItemHeader itemHeader, bool isDefault, int priority, DraveBex.AEScreens screen)
            : this(itemHeader, isDefault, priority, DraveBex.AEFunctions.GetAEManager(screen))
        {

        }

        public override bool IsReady
        {
            get { return this.isReady; }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// The default flag wins over rarity, so SuperRare with isDefault true gives
        /// "VOICE_DEFAULT". An unlisted rarity also gives "VOICE_DEFAULT".
        /// </summary>
        static String RarityToCompName(ItemRarity itemRarity, bool isDefault)
        {
            // デフォルトの時
            if (isDefault)
            {
                return "VOICE_DEFAULT";
            }
            
            switch (itemRarity)
            {
                case MJM.Item.ItemRarity.Common: return "VOICE_COMMON";
                case MJM.Item.ItemRarity.Uncommon: return "VOICE_UNCOMMON";
                case MJM.Item.ItemRarity.Rare: return "VOICE_RARE";
                case MJM.Item.ItemRarity.SuperRare: return "VOICE_SUPERRARE";
                default: return "VOICE_DEFAULT";
            }
        }
        
        public override void SetTexture(UnityEngine.Texture value)
        {
            base.SetTexture(value);

            // Hides the marker layer so the assigned image is not covered by the voice type icon.
            ToggleVoiceIcon(false);

            this.isReady = true;
        }

        public override void SetClipRenderTexture(AEWidget.IClipTexture value)
        {
            base.SetClipRenderTexture(value);

            ToggleVoiceIcon(false);

            this.isReady = true;
        }

        /// <summary>
        /// Each case passes the matching child name to visibleSwitch and activates the parent
        /// layer. Any value that is not listed uses the RESTORE child.
        /// </summary>
        public void SetVoiceItemIconType(VoiceItemIconType value)
        {
            if (this.voiceItemIconTypeLayer == null)
            {
                this.voiceItemIconTypeLayer = this.comp.FindLayerByName("VOICE_TYPE__POS");
                if (this.voiceItemIconTypeLayer == null)
                {
                    // レイヤが見つからないので、処理を抜けます
                    return;
                }
            }

            switch (value)
            {
                case VoiceItemIconType.Girl:
                    this.visibleSwitch(this.voiceItemIconTypeLayer, "GIRL", true);
                    this.voiceItemIconTypeLayer.videoActive = true;
                    break;
                case VoiceItemIconType.Lady:
                    this.visibleSwitch(this.voiceItemIconTypeLayer, "LADY", true);
                    this.voiceItemIconTypeLayer.videoActive = true;
                    break;
                case VoiceItemIconType.Man:
                    this.visibleSwitch(this.voiceItemIconTypeLayer, "MAN", true);
                    this.voiceItemIconTypeLayer.videoActive = true;
                    break;
                default:
                    this.visibleSwitch(this.voiceItemIconTypeLayer, "RESTORE", true);
                    this.voiceItemIconTypeLayer.videoActive = true;
                    break;
            }
        }

        /// <summary>
        /// Passing true activates the marker layer and false deactivates it. If the layer is not
        /// found, the call does nothing and the next call looks it up again.
        /// </summary>
        public void ToggleVoiceIcon(bool inVisible)
        {
            if (this.voiceItemIconTypeLayer == null)
            {
                this.voiceItemIconTypeLayer = this.comp.FindLayerByName("VOICE_TYPE__POS");
                if (this.voiceItemIconTypeLayer == null)
                {
                    // レイヤが見つからないので、処理を抜けます
                    return;
                }
            }

            this.voiceItemIconTypeLayer.videoActive = inVisible;
        }
    }
}
