/*
 * Describes a region of a texture: the texture, its pixel size, and the two UV corners uv0 and uv1
 * that bound the region, exposed read-only through IClipTexture. Dispose only drops the reference
 * and does not destroy the Texture object.
 */
using System;
using UnityEngine;

namespace AEWidget
{
    public class ClipTexture : IClipTexture, IDisposable
    {
        protected Texture texture;
        protected readonly string name;
        readonly int width, height;
        readonly Vector2 uv0, uv1;

        /// <summary>
        /// Width and height are stored as given and never checked against the UVs. For example, on
        /// a 256x256 texture, uv0 (0,0) and uv1 (0.5,0.25) match 128x64.
        /// </summary>
        public ClipTexture(String name, Texture texture, int width, int height, Vector2 uv0, Vector2 uv1)
        {
            this.name = name;

            this.texture = texture;
            this.width = width;
            this.height = height;
            this.uv0 = uv0;
            this.uv1 = uv1;

            //(width, height) = (uv1 - uv0) * (texture_width, texture_height)
        }

        //全体を使ったテクスチャ
        public ClipTexture(Texture2D texture, int width, int height, float u, float v)
        {
            // uv0 is fixed at the origin and u, v become uv1, so the region starts at the
            // texture's corner. Name is never assigned here and returns null.
            this.texture = texture;
            this.width = width;
            this.height = height;
            this.uv0 = new Vector2(0.0f, 0.0f);
            this.uv1 = new Vector2(u, v);
        }
        public ClipTexture(String name, Texture texture, int width, int height, float u0, float v0, float u1, float v1)
        {
            this.name = name;

            this.texture = texture;
            this.width = width;
            this.height = height;
            this.uv0 = new Vector2(u0, v0);
            this.uv1 = new Vector2(u1, v1);
        }

        #region IClipTexture メンバ

        public Texture Texture { get { return texture; } }
        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public string Name { get { return name; } }
        public Vector2 UV0 { get { return uv0; } }
        public Vector2 UV1 { get { return uv1; } }

        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// Only clears the field, so the texture stays alive for whoever created it. Calling again
        /// changes nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (texture != null)
            {
                texture = null;
            }
        }

        #endregion
    }
}
