/*
 * Keeps a sprite object lined up with a layer of a playing AE animation, snapping it again every
 * frame once Connect has supplied the player and the layer. The two flags select one of three snap
 * calls, and a translation offset can be folded into the matrix that is passed to each of them.
 */
using UnityEngine;
using DraveBex;
using AEU = DraveBex;
using AE;

namespace DraveBex
{
    internal class AESnapper : MonoBehaviour
    {
        private bool transformOnly, inheritColor;

        private ILayer layer;
        private PlayerBase parent;
        private SpriteBase self;

        /// <summary>
        /// Awake sets this to identity, so a translation set before Awake runs is replaced by it.
        /// SetOffsetTranslate writes only the translation column.
        /// </summary>
        private Matrix4x4 offsetMtx;

        public void SetOffsetTranslate (Vector3 offset)
        {
            offsetMtx.m03 = offset.x;
            offsetMtx.m13 = offset.y;
            offsetMtx.m23 = offset.z;
        }

        public void Connect (AEU.PlayerBase parent, ILayer layer, bool transformOnly, bool inheritColor)
        {
            try
            {
                this.layer = layer;
                this.parent = parent;
                this.transformOnly = transformOnly;
                this.inheritColor = inheritColor;

                self = gameObject.GetComponent<SpriteBase>();

                // Snaps once right away, so the object is in place before its first regular
                // Update.
                Update();
            }
            catch(System.Exception e)
            {
                Debug.Log(e);
            }
        }

        public void Connect (AEU.PlayerBase parent, ILayer layer, bool transformOnly = false)
        {
            Connect(parent, layer, transformOnly, false);
        }


        void Awake ()
        {
            offsetMtx = Matrix4x4.identity;
        }

        /// <summary>
        /// Does nothing until Connect has found a SpriteBase on this object. When inheritColor is
        /// true, the color variant runs whatever transformOnly says.
        /// </summary>
        void Update ()
        {
            if (parent == null || self == null) return;

            if(transformOnly && !inheritColor)
            {
                AEFunctions.SnapToAELayer(parent, layer, self.transform, offsetMtx);
            }
            else
            if(!transformOnly && !inheritColor)
            {
                AEFunctions.SnapToAELayer(parent, layer, self, offsetMtx);
            }
            else
            {
                AEFunctions.SnapToAELayerInheritColor(parent, layer, self, offsetMtx);
            }
        }
    }
}
