/*
 * Supplies footage that draws a texture, or a UV region of one, as a single sprite through a
 * material each instance creates. The constructors set size and UV range and pick the
 * AEAuth/Default shader for premultiplied textures, or AEWidget/Transparent2D otherwise.
 * UpdateTexture swaps the texture later and can resize to it. The static Override methods install
 * a TextureFootage as a layer's source item and then set its texture. GenerateSprite emits the
 * sprite with premultiplied color.
 */
using UnityEngine;
using AE;
using AE.Impl;

namespace AEWidget.Footage
{
    public class TextureFootage : AE.Impl.Footage, System.IDisposable
    {
        Vector2 uv0, uv1;
        Material material;

        /// <summary>
        /// Starts with the full UV range (0,0)-(1,1) and no texture. GenerateSprite draws nothing
        /// until a texture is set.
        /// </summary>
        public TextureFootage(int width, int height, bool isPreMulti = false)
        {
            this.width = (uint)width;
            this.height = (uint)height;

            uv0 = Vector2.zero;
            uv1 = Vector2.one;

            if (isPreMulti)
            {
                material = new Material(Shader.Find("AEAuth/Default"));
            }
            else
            {
                material = new Material(Shader.Find("AEWidget/Transparent2D"));
            }
        }
        /// <summary>
        /// 8 x 8 is only a starting size. Override copies the old footage's size over it when it
        /// can.
        /// </summary>
        public TextureFootage()
            : this(8, 8)
        {
        }
        public TextureFootage(Texture texture, bool isPreMulti = false)
            : this(texture.width, texture.height, isPreMulti)
        {
            material.mainTexture = texture;
        }

        public TextureFootage(IClipTexture clipTexture, bool isPreMulti = false)
            : this(clipTexture.Width, clipTexture.Height, isPreMulti)
        {
            this.uv0 = clipTexture.UV0;
            this.uv1 = clipTexture.UV1;

            material.mainTexture = clipTexture.Texture;
        }

        public ILayer Layer { get { return parentLayer as ILayer; } }

        public override void Dispose()
        {
            base.Dispose();
            if (material != null)
            {
                Object.Destroy(material);
                material = null;
            }
        }

        /// <summary>
        /// uv0 and uv1 are left as they were, so a region set earlier by a clip texture still
        /// applies. With setNewSize false, the footage keeps its size and the texture is drawn at
        /// that size.
        /// </summary>
        public void UpdateTexture(Texture newTexture, bool setNewSize=true)
        {
            if(setNewSize)
            {
                width = (uint)newTexture.width;
                height = (uint)newTexture.height;
            }

            material.mainTexture = newTexture;
        }
        public void UpdateTexture(IClipTexture newTexture, bool setNewSize=true)
        {
            if (setNewSize)
            {
                width = (uint)newTexture.Width;
                height = (uint)newTexture.Height;
            }

            uv0 = newTexture.UV0;
            uv1 = newTexture.UV1;
            material.mainTexture = newTexture.Texture;
        }

        public override void GenerateSprite(MeshGenerator gen)
        {
            // A disposed footage has no material, and one without a texture has nothing to draw.
            if (material == null)
                return;
            if (material.mainTexture == null)
                return;

            Color c = globalColor;
            bool isAdd = globalBlending == Blending.Add;
            Matrix4x4 m = globalMatrix;

            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;

            // For additive blending alpha is zeroed after premultiplying, as in the other sprite
            // generators here.
            if (isAdd)
            {
                c.a = 0.0f;
            }
            // Both v values are passed as 1 - v. For example, uv0.y 0.1 becomes 0.9 and uv1.y 0.6
            // becomes 0.4.
            gen.AddSprite(ref m,
                          width, height, ref c,
                          uv0.x, 1 - uv0.y, uv1.x, 1 - uv1.y,
                          material);
        }

        /// <summary>
        /// A null source item returns null and leaves the layer alone, and an existing
        /// TextureFootage is reused. Otherwise a new one takes the old footage's size when the old
        /// item is footage, is installed on the layer, and the old item is disposed after the swap.
        /// </summary>
        public static TextureFootage Override(ILayer layer)
        {
            var sourceItem = layer.sourceItem;
            if (sourceItem == null) return null;

            var result = sourceItem as TextureFootage;
            if (result != null)
                return result;

            result = new TextureFootage();

            if (sourceItem.itemType == ItemType.Footage)
            {
                var footage = sourceItem as IFootage;
                if (footage != null)
                {
                    result.width = footage.width;
                    result.height = footage.height;
                }
            }

            layer.sourceItem = result;
            sourceItem.Dispose();

            return result;
        }
        /// <summary>
        /// UpdateTexture runs with setNewSize left true, so the footage ends up with the texture's
        /// own size.
        /// </summary>
        public static TextureFootage Override(ILayer layer, Texture newTexture)
        {
            var result = Override(layer);
            if (result == null) return null;
            result.UpdateTexture(newTexture);

            return result;
        }
        public static TextureFootage Override(ILayer layer, IClipTexture newTexture)
        {
            var result = Override(layer);
            if (result == null) return null;
            result.UpdateTexture(newTexture);

            return result;
        }
    }
}
