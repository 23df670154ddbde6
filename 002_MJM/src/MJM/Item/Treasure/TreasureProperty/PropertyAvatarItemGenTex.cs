/*
 * Adds an asynchronously loaded texture to the avatar item property display. Item id 0 gets a
 * dummy texture, the BG and Waku categories share one loader, and other categories use the
 * AItemSample loader. Readiness follows the async texture, and a load that finishes without error
 * is applied through SetTexture. Dispose releases the loader after the base cleanup.
 */
using UnityEngine;

namespace MJM.Item.Treasure.TreasureProperty
{
    class PropertyAvatarItemGenTex : PropertyAvatarItem
    {
        /// <summary>
        /// Owned by this object: created in the constructor, and disposed and cleared in Dispose.
        /// </summary>
        private AsyncTexture.IAsyncTexture avatarTexture;

        public PropertyAvatarItemGenTex(ItemHeader itemHeader, int priority, AEAuthScreenManager aeManager)
            : base(itemHeader, priority, aeManager)
        {
            // Id 0 gets a dummy texture instead of a real load.
            if (itemHeader.ID == 0)
            {
                avatarTexture = MJM.Item.ItemTexture.Avatar.AsyncAvatarTexture.CreateDummyTexture(itemHeader, OnAvatarTextureLoad);
            }
            else
            {
                switch (itemHeader.Category)
                {
                    case ItemCategory.BG:
                    case ItemCategory.Waku:
                        avatarTexture = MJM.Item.ItemTexture.Avatar.AsyncAvatarTexture.CreateBGAndWakuItemTexture(itemHeader,
                                                                                                                  OnAvatarTextureLoad);
                        break;
                    default:
                        // とりあえず、AItemSampleで代替
                        avatarTexture = MJM.Item.ItemTexture.Avatar.AsyncAvatarTexture.CreateAItemSampleTexture(itemHeader, 
                                                                                                                OnAvatarTextureLoad);
                        break;
                }
            }
        }

        public override bool IsReady
        {
            get
            {
                return avatarTexture.IsReady;
            }
        }

        public bool IsLoading
        {
            get { return !avatarTexture.IsReady; }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (avatarTexture != null)
            {
                avatarTexture.Dispose();
                avatarTexture = null;
            }
        }

        void OnAvatarTextureLoad(AsyncTexture.IAsyncTexture sender)
        {
            // The load callback can arrive after Dispose. Returning here stops a texture being
            // applied to a released display.
            if (IsDisposed)
            {
                return;
            }

            // On an error no texture is set, so the display keeps what the base class shows.
            if (avatarTexture.Error == AsyncTexture.AsyncError.None)
            {
                SetTexture(avatarTexture.Texture);
            }
        }
    }
}
