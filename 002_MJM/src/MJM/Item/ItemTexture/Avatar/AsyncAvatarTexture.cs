using System.Collections.Generic;
using UnityEngine;
using AsyncTexture;
using MJM.Avatar;

namespace MJM.Item.ItemTexture.Avatar
{
    /// <summary>
    /// The sample avatar image of one item, made once its item data arrives: background and
    /// frame items are drawn alone, other items on the naked body of their character, and the
    /// empty item (ID 0) is the dummy body. Ready (or failed) is told through the callback.
    /// </summary>
    internal class AsyncAvatarTexture : IAsyncTexture
    {
        private Texture2D texture = null;
        private bool isReady = false;
        private AsyncError error = AsyncError.None;
        private bool isDisposed = false;
        private event AsyncTextureAction OnLoad;

        private AsyncAvatarTexture(AsyncTextureAction callback)
        {
            if (callback != null)
            {
                this.OnLoad += callback;
            }
        }

        /// <summary>
        /// The dummy body of the item's character, with no item on it.
        /// </summary>
        public static AsyncAvatarTexture CreateDummyTexture(ItemHeader itemHeader, AsyncTextureAction callback)
        {
            var avatarTexture = new AsyncAvatarTexture(callback);
            avatarTexture.render(AvatarBaseType.Dummy, itemHeader.CharacterType, null, false);
            return avatarTexture;
        }

        /// <summary>
        /// A background or frame item drawn alone.
        /// </summary>
        public static AsyncAvatarTexture CreateBGAndWakuItemTexture(ItemHeader itemHeader, AsyncTextureAction callback)
        {
            var avatarTexture = new AsyncAvatarTexture(callback);
            avatarTexture.request(itemHeader, AvatarBaseType.None);
            return avatarTexture;
        }

        /// <summary>
        /// A worn item drawn on the naked body of its character.
        /// </summary>
        public static AsyncAvatarTexture CreateAItemSampleTexture(ItemHeader itemHeader, AsyncTextureAction callback)
        {
            var avatarTexture = new AsyncAvatarTexture(callback);
            avatarTexture.request(itemHeader, AvatarBaseType.Naked);
            return avatarTexture;
        }

        public bool IsReady { get { return isReady; } }
        public AsyncError Error { get { return error; } }
        public Texture Texture { get { return texture; } }

        public void Dispose()
        {
            if (isDisposed) return;
            if (texture != null)
            {
                Object.Destroy(texture);
                texture = null;
            }
            isDisposed = true;
        }

        private void request(ItemHeader itemHeader, AvatarBaseType baseType)
        {
            LocalItemDB.Request(itemHeader.CharacterType, itemHeader, (characterType, header, tarFile) =>
            {
                if (isDisposed) return;
                if (tarFile == null)
                {
                    finish(AsyncError.NotFound);
                    return;
                }
                bool isBackground = header.Category == ItemCategory.BG || header.Category == ItemCategory.Waku;
                render(baseType, characterType, ItemDispUtil.createTexturesFromTarFile(tarFile), isBackground);
            });
        }

        private void render(AvatarBaseType baseType, CharacterType characterType, Texture2D[] itemTextures, bool isBackground)
        {
            var layers = new List<AvatarRendererLayer>();
            try
            {
                switch (baseType)
                {
                    case AvatarBaseType.Naked:
                        ItemDispUtil.addTexturesToAvatarRenderLayer(layers, ItemDispUtil.loadCharaTexture(characterType));
                        break;
                    case AvatarBaseType.Dummy:
                        ItemDispUtil.addTexturesToAvatarRenderLayer(layers, ItemDispUtil.loadDummyCharaTexture(characterType));
                        break;
                }
                if (itemTextures != null)
                {
                    // Background and frame textures carry no priority in their names; they are
                    // stacked in order.
                    if (isBackground)
                    {
                        ItemDispUtil.addBGTexturesToAvatarRenderLayer(layers, itemTextures);
                    }
                    else
                    {
                        ItemDispUtil.addTexturesToAvatarRenderLayer(layers, itemTextures);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("AsyncAvatarTexture : " + e.Message);
                finish(AsyncError.InvalidTar);
                return;
            }
            texture = AvatarRenderer.Render(layers.ToArray());
            finish(AsyncError.None);
        }

        private void finish(AsyncError result)
        {
            error = result;
            isReady = result == AsyncError.None;
            if (OnLoad != null)
            {
                OnLoad(this);
            }
        }
    }
}
