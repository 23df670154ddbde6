/*
 * Provides footage that draws one sprite whose material texture offset follows device tilt or the
 * mouse. KiraMaterialManager owns that material: it builds it from the AEAuth/Default shader with
 * a texture loaded from Resources, shifts the offset in Update, and destroys it in Dispose.
 * KiraFootage updates the material on each play update and emits the sprite with premultiplied
 * color and zero alpha. LayerOverride swaps a layer's source item for a KiraFootage.
 */
using AE;
using AE.Impl;
using UnityEngine;

namespace AEWidget.Footage
{
    class KiraMaterialManager : System.IDisposable
    {
        Material material;
        bool isDisposed;

        public KiraMaterialManager()
        {
            // Each manager builds its own material instance, which Dispose destroys.
            material = new Material(Shader.Find("AEAuth/Default"));

            material.mainTexture = UnityEngine.Resources.Load("ChipTexture/WINDOW", typeof(Texture)) as Texture;
        }

        public Material Material { get { return material; } }
        public bool IsDisposed { get { return isDisposed; } }

        public void Dispose()
        {
            if (isDisposed)
                return;

            UnityEngine.Object.Destroy(material);
            isDisposed = true;
        }
        /// <summary>
        /// Example for the mouse path: a mouse at (540, 960) on a 1080x1920 screen gives offset
        /// (0.5, 0.5).
        /// </summary>
        public void Update()
        {
            var offset = new Vector2();

            // With the gyro on, gravity components (about -1..1) are used directly as the
            // offset. The mouse path gives 0..1 across the screen.
            if (Input.gyro.enabled)
            {
                var gravity = Input.gyro.gravity;
                offset.x = gravity.x;
                offset.y = gravity.y;
            }
            else
            {
                var coord = Input.mousePosition;
                offset.x = coord.x / Screen.width;
                offset.y = coord.y / Screen.height;
            }

            material.mainTextureOffset = offset;
        }
    }
    class KiraFootage : AE.Impl.Footage
    {
        KiraMaterialManager kiraMaterial = null;

        public KiraFootage(uint width, uint height)
        {
            this.width = width;
            this.height = height;

            kiraMaterial = new KiraMaterialManager();
        }
        public override void Dispose()
        {
            base.Dispose();
            kiraMaterial.Dispose();
        }

        public override void PlayUpdate(IPlayUpdateCallback callback, ILayer layer, bool isLayerEnter, bool isLayerLeave)
        {
            kiraMaterial.Update();
        }
        public override void GenerateSprite(MeshGenerator gen)
        {
            // Once Dispose has destroyed the material, drawing stops here.
            if (kiraMaterial == null || kiraMaterial.IsDisposed)
                return;

            Color c = globalColor;
            Matrix4x4 m = globalMatrix;

            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;
            // Zeroing alpha on premultiplied color matches what the other generators here do when
            // blendAdd is set. Here it happens unconditionally.
            c.a = 0.0f;

            gen.AddSprite(ref m,
                          width, height, ref c,
                          0, 1, 1, 0,
                          kiraMaterial.Material);
        }

        /// <summary>
        /// An existing KiraFootage is returned unchanged. Otherwise the current source item is
        /// disposed and replaced. The new item keeps width and height when the old one was an
        /// IFootage, and is 0 x 0 otherwise. A null layer returns null.
        /// </summary>
        public static KiraFootage LayerOverride(ILayer layer)
        {
            if (layer == null) return null;

            var result = layer.sourceItem as KiraFootage;

            if (result != null)
                return result;

            if (layer.sourceItem != null)
                layer.sourceItem.Dispose();

            var footage = layer.sourceItem as IFootage;
            if (footage != null)
            {
                result = new KiraFootage(footage.width, footage.height);
                layer.sourceItem = result;
                return result;
            }

            result = new KiraFootage(0, 0);
            layer.sourceItem = result;
            return result;
        }
    }
}
