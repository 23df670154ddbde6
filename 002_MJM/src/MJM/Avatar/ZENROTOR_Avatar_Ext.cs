/*
 * Composites stacked avatar layers into one new 128 by 128 Texture2D. Each layer is a plain value
 * struct. Render sends every layer that has a texture to the AETextureRenderer batch between Begin
 * and End, drawing into a temporary point-filtered RenderTexture. It then copies that target into
 * a fresh Texture2D and releases the target.
 */
using UnityEngine;
using Renderer = AEWidget.TextureRenderer.AETextureRenderer;

namespace MJM.Avatar
{
    /// <summary>
    /// The x and y offsets and priority go straight to AddSprite; a null mask selects the unmasked
    /// overload in Render.
    /// </summary>
    public struct AvatarRendererLayer
    {
        public float x;
        public float y;
        public int priority;
        public Texture texture;
        public Texture mask;
        public AvatarRendererLayer(float x, float y, int priority, Texture texture)
        {
            this.x = x;
            this.y = y;
            this.priority = priority;
            this.texture = texture;
            this.mask = null;
        }
        public AvatarRendererLayer(float x, float y, int priority, Texture texture, Texture mask)
        {
            this.x = x;
            this.y = y;
            this.priority = priority;
            this.texture = texture;
            this.mask = mask;
        }
    }

    public static class AvatarRenderer
    {
        /// <summary>
        /// Each sprite is drawn at this full canvas size, so a layer at offset zero covers the
        /// whole output.
        /// </summary>
        static int m_width = 128;
        static int m_height = 128;
        public static Texture2D Render(AvatarRendererLayer[] layers)
        {
            RenderTexture rendertex = new RenderTexture(m_width, m_height, 0, RenderTextureFormat.ARGB32);
            rendertex.filterMode = FilterMode.Point;

            Renderer.Begin();
            foreach (AvatarRendererLayer layer in layers)
            {
                // Layers without a texture are skipped, so an empty or all-null array still runs
                // Begin and End and returns a new texture.
                if (layer.texture != null)
                {
                    if (layer.mask != null)
                    {
                        Renderer.AddSprite(layer.texture, layer.mask, layer.x, layer.y, m_width, m_height, layer.priority);
                    }
                    else
                    {
                        Renderer.AddSprite(layer.texture, layer.x, layer.y, m_width, m_height, layer.priority);
                    }
                }
            }
            Renderer.End(rendertex);

            Texture2D tex = new Texture2D(m_width, m_height, TextureFormat.ARGB32, false);
            Renderer.RenderTexToTex2dFit(ref rendertex, ref tex);
            // Only the render target is released here; each call allocates a new Texture2D that
            // this class does not keep.
            rendertex.Release();

            return tex;
        }
    }
}
