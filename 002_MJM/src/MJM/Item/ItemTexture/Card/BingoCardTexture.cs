/*
 * The constructor queues the texture with the render server, which later runs RenderTaskExec as a
 * coroutine over several frames. That coroutine draws the bingo icon, renders it into a
 * power-of-two RenderTexture and copies that into _tex. Callers poll IsReady and Error, or get
 * OnLoad once on success. Dispose only sets a flag and frees _tex; the running task checks the
 * flag after each yield and cleans up what it has made so far.
 */
using System.Collections;
using UnityEngine;
using MJM.RenderServer;
using AEWidget.TextureRenderer;
using AsyncTexture;
using MJM.CardItem;
using AEWidget;

namespace MJM.Item.ItemTexture.Card
{
    /// <summary>
    /// A bingo card rendered into a texture by the render server: the card's menu icon is drawn
    /// off screen and copied into a readable Texture2D, as ChallegeCardThumbTexture does for
    /// challenge cards.
    /// </summary>
    class BingoCardTexture : IClipTexture, IAsyncTexture, IRenderTask
    {
        private Vector2 uv0;
        private Vector2 uv1;
        bool isReady = false;
        AsyncError asyncError;
        CardItemBingo cardItemBingo;

        private Texture2D _tex;
        private int realWidth;
        private int realHeight;

        private event AsyncTextureAction OnLoad;

        public BingoCardTexture(CardItemBingo cardItemBingo, AsyncTextureAction callback)
        {
            // Without the card file set nothing can be drawn, so the texture reports an error.
            if (!DraveBex.FileSets.CARD.USERCARD.IsLoaded)
            {
                // In this case no task is queued, so IsReady stays false, OnLoad never runs and
                // Name stays null.
                asyncError = AsyncError.DrawingError;
                return;
            }

            asyncError = AsyncError.None;
            this.cardItemBingo = cardItemBingo;
            Name = cardItemBingo.ShortName;
            if (callback != null)
            {
                // A null callback is skipped; callers can still poll IsReady.
                this.OnLoad += callback;
            }
            RenderServer.RenderServer.AddRenderTask(this);
        }

        public Texture Texture { get { return _tex; } }
        public int Width { get { return realWidth; } }
        public int Height { get { return realHeight; } }
        public Vector2 UV0 { get { return uv0; } }
        public Vector2 UV1 { get { return uv1; } }
        public string Name { get; private set; }
        public bool IsReady { get { return isReady; } }
        public AsyncError Error { get { return asyncError; } }

        private bool isDisposed = false;
        public bool IsDisposed { get { return isDisposed; } }

        public IEnumerator RenderTaskExec()
        {
            AETextureRenderer.Begin();
            CardItemIconBingo icon = new CardItemIconBingo(cardItemBingo, 0, IconType.Menu, AETextureRenderer.AEManager);
            icon.Start();
            DraveBex.AEPlayer player = icon.GetPlayer;
            // A failed icon is reported as ready with DrawingError, and OnLoad is not called.
            if (player == null || player.composition == null)
            {
                AETextureRenderer.Clear();
                icon.Dispose();
                isReady = true;
                asyncError = AsyncError.DrawingError;
                yield break;
            }
            player.transform.parent = AETextureRenderer.AEManager.transform;
            player.transform.localPosition = Vector3.zero;
            player.transform.localScale = Vector3.one;

            realWidth = (int)player.composition.width;
            realHeight = (int)player.composition.height;
            // Sized up to powers of two; uv1 marks the drawn part.
            int width = Mathf.NextPowerOfTwo(realWidth);
            int height = Mathf.NextPowerOfTwo(realHeight);
            uv0 = Vector2.zero;
            // For a 300 by 200 composition the texture is 512 by 256 and uv1 is (0.5859375,
            // 0.78125).
            uv1 = new Vector2((float)realWidth / (float)width, (float)realHeight / (float)height);

            // One frame passes between Start and the capture; a Dispose in that frame clears the
            // renderer and drops the icon.
            yield return null;

            if (isDisposed)
            {
                AETextureRenderer.Clear();
                icon.Dispose();
                yield break;
            }

            RenderTexture renderTex = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            AETextureRenderer.End(renderTex);
            icon.Dispose();
            // Another frame passes before the copy; if the texture is disposed meanwhile, the
            // RenderTexture is destroyed and _tex is never made.
            yield return null;

            if (isDisposed)
            {
                renderTex.DiscardContents();
                GameObject.Destroy(renderTex);
                yield break;
            }

            _tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            _tex.name = Name;
            // The RenderTexture only carries the pixels over: it is discarded and destroyed as
            // soon as they are in _tex.
            AETextureRenderer.RenderTexToTex2dFit(ref renderTex, ref _tex);
            renderTex.DiscardContents();
            GameObject.Destroy(renderTex);

            isReady = true;
            // OnLoad runs once, only on success, after IsReady is true, so handlers can use
            // Texture, Width, Height and the UVs.
            if (OnLoad != null)
            {
                OnLoad(this);
            }
        }

        public void Dispose()
        {
            // Repeated calls do nothing.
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
