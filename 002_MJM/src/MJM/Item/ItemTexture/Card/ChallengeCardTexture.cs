/*
 * Renders a challenge card offscreen and stores the result in a Texture2D, reporting progress
 * through IsReady, Error and an optional load callback. The constructor registers the object with
 * the render server. RenderTaskExec does the work as a coroutine: it builds the card and its
 * layout, renders them into a power-of-two RenderTexture, then copies that into the final texture.
 * Dispose only sets a flag and frees the texture. The coroutine checks that flag after each frame
 * yield, so disposal during rendering frees whatever has been built so far.
 */
using MJM.RenderServer;
using MJM.CardItem;
using AsyncTexture;
using AEWidget.TextureRenderer;
using System.Collections;
using System;
using DraveBex;
using UnityEngine;

namespace MJM.Item.ItemTexture.Card
{
    class ChallengeCardTexture : AEWidget.IClipTexture, IAsyncTexture, IRenderTask, IDisposable
    {
        Texture2D _tex;
        int realWidth;
        int realHeight;
        /// <summary>
        /// uv0 stays at the origin; uv1 is narrowed after rendering so that samplers skip the
        /// padding added by rounding up to a power of two.
        /// </summary>
        private Vector2 uv0 = Vector2.zero;
        private Vector2 uv1 = Vector2.one;

        bool isReady;
        AsyncError asyncError;
        CardItemChallenge cardItemChallenge;
        bool isDisposed;

        public ChallengeCardTexture(CardItemChallenge cardItemBingo,AsyncTextureAction callback)
        {
            //Fileが見つからなければloadに失敗してるので処理終了
            if(!DraveBex.FileSets.CARD.CHALLENGE.IsLoaded)
            {
                // Returning here leaves the object unregistered: no render task is queued and the
                // callback is never attached.
                return;
            }

            asyncError = AsyncError.None;
            cardItemChallenge = cardItemBingo;

            Name = cardItemBingo.ShortName;

            if (callback != null)
            {
                OnLoad += callback;
            }
            // Hands this object to the render server as an IRenderTask; the actual drawing happens
            // in RenderTaskExec.
            RenderServer.RenderServer.AddRenderTask(this);
        }

        public Texture Texture
        {
            get
            {
                return _tex;
            }
        }

        public int Width
        {
            get
            {
                return realWidth;
            }
        }

        public int Height
        {
            get
            {
                return realHeight;
            }
        }

        public Vector2 UV0
        {
            get { return uv0; }
        }

        public Vector2 UV1
        {
            get { return uv1; }
        }

        public bool IsReady
        {
            get
            {
                return isReady;
            }
        }

        public AsyncError Error
        {
            get
            {
                return asyncError;
            }
        }

        public string Name
        {
            get;
            private set;
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        private event AsyncTextureAction OnLoad;


        public IEnumerator RenderTaskExec()
        {
            // まずはRendererにprojectorをAddする
            AETextureRenderer.Begin();

            //cardを作る
            var card = CardItemDisplayCreator.Create(cardItemChallenge, 0, AETextureRenderer.AEManager, CardDisplayType.Menu);
            // A failed card build still sets IsReady, with DrawingError, so pollers stop waiting;
            // OnLoad is not raised in this case.
            if (card == null)
            {
                isReady = true;
                asyncError = AsyncError.DrawingError;
                yield break;
            }

            card.Start(CardPosition.None);
            

            var renderLayout = FileManager.LoadComposition(DraveBex.FileSets.CARD.CHALLENGE.FileSet, DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_BAKE); ;

            realWidth = (int)renderLayout.width;
            realHeight = (int)renderLayout.height;

            // Texture sizes are rounded up to powers of two, e.g. a 300x420 layout gives a 512x512
            // target.
            int width = Mathf.NextPowerOfTwo(realWidth);
            int height = Mathf.NextPowerOfTwo(realHeight);

            card.GetPlayer.transform.parent = AETextureRenderer.AEManager.transform;

            var layoutPlayer = AETextureRenderer.AddAEPlayer(renderLayout, 0);
            AEFunctions.SnapToAELayer(layoutPlayer, "CARD__POS", card.GetPlayer.gameObject.transform);
            card.GetPlayer.transform.localScale = Vector3.one;

            // Waits one frame so the snapped layout can settle before it is rendered.
            yield return null;

            // Dispose may have run during the yield; the card and layout players are released
            // without rendering.
            if (isDisposed)
            {
                AETextureRenderer.Clear();
                card.Dispose();
                layoutPlayer.Dispose();
                yield break;
            }

            //一時的テクスチャー作る
            RenderTexture renderTex = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            // For 300x420 inside 512x512 this is (0.5859375, 0.8203125), the part of the texture
            // that holds the card.
            uv1 = new Vector2(realWidth / (float)width, realHeight / (float)height);
            AETextureRenderer.End(renderTex);
            card.Dispose();
            layoutPlayer.Dispose();

            yield return null;

            // A second disposal check; here only the temporary RenderTexture remains to be freed.
            if (isDisposed)
            {
                renderTex.DiscardContents();
                UnityEngine.Object.Destroy(renderTex);
                yield break;
            }

            //実際のテクスチャーに格納
            _tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            _tex.name = Name;

            AETextureRenderer.RenderTexToTex2dFit(ref renderTex, ref _tex);

            renderTex.DiscardContents();
            UnityEngine.Object.Destroy(renderTex);
            isReady = true;

            // The callback fires only on the success path, after IsReady is set and the texture
            // holds its pixels.
            if (OnLoad != null)
            {
                OnLoad(this);
            }
            yield break;
        }

        public void Dispose()
        {
            // Repeated calls do nothing; setting the flag makes a running RenderTaskExec abort at
            // its next check.
            if (isDisposed)
            {
                return;
            }
            if (_tex != null)
            {
                UnityEngine.Object.Destroy(_tex);
                _tex = null;
            }
            isDisposed = true;
        }
    }
}
