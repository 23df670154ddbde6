/*
 * Asynchronous texture holding a shop's icon. The constructor subscribes the optional callback and
 * requests the image from LocalItemDB. onReceive then records either the texture, with IsReady
 * set, or AsyncError.NotFound, and invokes the callback in both cases. Dispose destroys the
 * received texture once, and a reply arriving after Dispose is ignored.
 */
using AsyncTexture;
using MJM.Item;
using System;
using UnityEngine;

namespace Menu
{
    public class ShopIconTexture : IAsyncTexture, IDisposable
    {
        private bool isReady;
        private AsyncError asyncError;

        public ShopIconTexture(ShopData in_shop_data, AsyncTextureAction callback)
        {
            isReady = false;
            asyncError = AsyncError.None;

            if (callback != null)
            {
                OnLoad += callback;
            }
            
            LocalItemDB.RequestShopIconImage(
                in_shop_data,
                onReceive);
        }

        //-

        public Texture Texture
        {
            get { return _tex; }
        }

        public bool IsReady
        {
            get { return isReady; }
        }

        public AsyncError Error
        {
            get { return asyncError; }
        }

        private event AsyncTextureAction OnLoad;

        //-

        private Texture2D _tex;

        private void onReceive(ShopData shop_data, Texture2D texture)
        {
            // After Dispose, a reply neither stores its texture nor fires the callback.
            if (isDisposed)
            {
                return;
            }
            
            if (texture == null)
            {
                // A missing texture leaves IsReady false and Texture null; the callback learns of
                // the failure through Error.
                asyncError = AsyncError.NotFound;

                if (OnLoad != null)
                {
                    OnLoad(this);
                }

                return;
            }
            
            _tex = texture;
            isReady = true;
            if (OnLoad != null)
            {
                OnLoad(this);
            }
        }

        private bool isDisposed;

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // The texture is destroyed and nulled before isDisposed is set, so Texture returns
            // null afterwards.
            if (_tex != null)
            {
                UnityEngine.Object.Destroy(_tex);
                _tex = null;
            }

            isDisposed = true;
        }
    }
}
