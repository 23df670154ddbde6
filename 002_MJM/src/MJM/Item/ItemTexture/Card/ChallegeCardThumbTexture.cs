/*
 * Renders a challenge card's thumbnail into a texture across several frames through the render
 * server. The constructor queues the object with RenderServer.AddRenderTask, and the server runs
 * RenderTaskExec as a coroutine. The coroutine builds a ChallegeCardThumbnail under the renderer's
 * manager and sizes a power-of-two target. It waits a frame before drawing and another before
 * reading back. It then fills _tex, sets IsReady and raises OnLoad. Dispose can happen during
 * either wait, so isDisposed is checked after each yield and the coroutine frees what it made so
 * far. UV0 and UV1 mark the card's area inside the padded texture.
 */
using System.Collections.Generic;
using UnityEngine;
using MJM.RenderServer;
using AEWidget.TextureRenderer;
using AsyncTexture;
using MJM.Item.ItemTexture.Card.Impl;
using MJM.CardItem;
using AEWidget;
using System.Collections;

namespace MJM.Item.ItemTexture.Card
{
    class ChallegeCardThumbTexture : IClipTexture, IAsyncTexture, IRenderTask
    {
        private Vector2 uv0;
        private Vector2 uv1;
        bool isReady = false;
        AsyncError asyncError;
        CardItemChallenge cardItemChallenge;

        private Texture2D _tex;
        private int realWidth;
        private int realHeight;

        public ChallegeCardThumbTexture(CardItemChallenge cardItemChallenge, AsyncTextureAction callback)
        {
            // When the challenge file set is not loaded, nothing is queued and no callback is
            // attached, so IsReady stays false.
            if (!DraveBex.FileSets.CARD.CHALLENGE.IsLoaded)
            {
                return;
            }

            asyncError = AsyncError.None;
            this.cardItemChallenge = cardItemChallenge;
            Name = cardItemChallenge.ShortName;
            if (callback != null)
            {
                this.OnLoad += callback;
            }
            RenderServer.RenderServer.AddRenderTask(this);
        }

        public Texture Texture
        {
            get { return _tex; }
        }
        public int Width
        {
            get { return realWidth; }
        }
        public int Height
        {
            get { return realHeight; }
        }

        public Vector2 UV0
        {
            get { return uv0; }
        }

        public Vector2 UV1
        {
            get { return uv1; }
        }

        private event AsyncTextureAction OnLoad;

        public string Name
        {
            get;
            private set;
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
            get { return asyncError; }
        }

        private bool isDisposed = false;
        public bool IsDisposed
        {
            get { return isDisposed; }
        }
        public IEnumerator RenderTaskExec()
        {
            // 렌더링 텍스쳐 세팅
            AETextureRenderer.Begin();
            ChallegeCardThumbnail card = new ChallegeCardThumbnail(cardItemChallenge, 0, AETextureRenderer.AEManager);
            card.transform.parent = AETextureRenderer.AEManager.transform;
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;
            if (card == null)
            {
                isReady = true;
                asyncError = AsyncError.DrawingError;
                yield break;
            }
            realWidth = (int)card.Width;
            realHeight = (int)card.Height;
            // Example: a 300 by 180 card gives a 512 by 256 texture, so uv1 is (0.5859375,
            // 0.703125).
            int width = Mathf.NextPowerOfTwo(realWidth);
            int height = Mathf.NextPowerOfTwo(realHeight);
            uv0 = Vector2.zero;
            uv1 = new Vector2((float)realWidth / (float)width, (float)realHeight / (float)height);

            // 한 프레임을 기다린 이후에 
            yield return null;

            // Disposed during the first wait: Clear drops the pending batch so the next Begin
            // starts empty.
            if (isDisposed)
            {
                AETextureRenderer.Clear();
                card.Dispose();
                yield break;
            }

            RenderTexture renderTex = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            AETextureRenderer.End(renderTex);
            // The card object is only needed until End has drawn it.
            card.Dispose();
            // 텍스쳐를 렌더하는데 2번의 프레임을 소모한다.
            yield return null;

            // Disposed during the second wait: the render target is destroyed and _tex is never
            // created.
            if (isDisposed)
            {
                renderTex.DiscardContents();
                GameObject.Destroy(renderTex);
                yield break;
            }

            _tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            _tex.name = Name;
            AETextureRenderer.RenderTexToTex2dFit(ref renderTex, ref _tex);
            renderTex.DiscardContents();
            GameObject.Destroy(renderTex);

            // isReady is set before OnLoad so handlers already see IsReady and Texture filled.
            isReady = true;
            if (OnLoad != null)
            {
                OnLoad(this);
            }
        }

        /// <summary>
        /// Repeated calls do nothing. Before the coroutine finishes, this only raises the flag that
        /// stops it at its next check.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            if (_tex != null)
            {
                GameObject.Destroy(_tex);
                _tex = null;
            }

            isDisposed = true;
        }
    }
}
