/*
 * Draws one textured quad of width by height through the mesh generator its manager calls, using
 * four UV corners and an optional material; contentSize reports the same size for anchor
 * calculations.
 */
using UnityEngine;
using AEEM=AE.MeshGenerator;
using AEU = DraveBex;

namespace DraveBex
{
    /// <summary>
    /// スプライト描画
    /// </summary>
    [AddComponentMenu("DraveBex/AESprite")]
    public class AESprite : AEU.SpriteBase
    {
        #region public

        /// <summary>
        /// 使用テクスチャ用マテリアル
        /// </summary>
        public UnityEngine.Material material;

        /// <summary>
        /// 幅
        /// </summary>
        public int width;

        /// <summary>
        /// 高さ
        /// </summary>
        public int height;

        /// <summary>
        /// UV 座標 0
        /// </summary>
        public Vector2 uv0;

        /// <summary>
        /// UV 座標 1
        /// </summary>
        public Vector2 uv1;

        /// <summary>
        /// UV 座標 2
        /// </summary>
        public Vector2 uv2;

        /// <summary>
        /// UV 座標 3
        /// </summary>
        public Vector2 uv3;
        #endregion

        #region public プロパティ, 関数

        /// <summary>
        /// コンテンツサイズを返します。
        /// </summary>
        public override UnityEngine.Vector2 contentSize
        {
            get
            {
                return new UnityEngine.Vector2(width, height);
            }
        }

        /// <summary>
        /// リセット
        /// スクリプトのリロードとプレハブからの生成時に呼ばれます。（複数回呼ばれる可能性がありますので注意して下さい。）
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            material = null;
            width = 64;
            height = 64;
            // Defaults put uv0 to uv3 at the top-left, top-right, bottom-left and bottom-right
            // texture corners of a 64 by 64 quad.
            uv0 = new Vector2(0, 1);
            uv1 = new Vector2(1, 1);
            uv2 = new Vector2(0, 0);
            uv3 = new Vector2(1, 0);
        }

        /// <summary>
        /// 頂点生成時のコールバック.
        /// </summary>
        public override void Generate(AEEM gen)
        {
            AEU.SpriteManager p = manager;
            // Nothing is emitted without a manager, with a side below 1, or with alpha under
            // 1/255.
            if (!p) return;

            if (width < 1 || height < 1)
            {
                return;
            }

            UnityEngine.Color col = base.color;
            if (col.a < 1.0f/255f)
            {
                return;
            }

            // Color is premultiplied by alpha, e.g. (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5);
            // for additive blending alpha is then set to 0.
            col.r *= col.a;
            col.g *= col.a;
            col.b *= col.a;

            if (base.blendAdd)
            {
                col.a = 0;
            }

            // m_innerMatrix is refreshed right before it is passed by ref; the quad spans (0, 0)
            // to (width, height) with UVs in uv0 to uv3 order.
            UpdateInnerMatrix();
            gen.AddSprite(ref m_innerMatrix, 0.0f, 0.0f, width, height, col, new Vector2[] { uv0, uv1, uv2, uv3 }, material);
        }

        #endregion
    }
}
