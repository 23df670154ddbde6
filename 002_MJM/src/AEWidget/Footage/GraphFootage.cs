/*
 * Footage that shows line graphs drawn onto a GraphTextrue: callers add or clear lines, and
 * GenerateSprite takes the texture and adds it as one quad carrying the layer's premultiplied
 * color. Override replaces a layer's source item with a graph footage of the same pixel size and
 * disposes the old one. The footage owns both the texture and a material using the
 * "AEAuth/Default" shader.
 */
using UnityEngine;
using System;
using AE;
using AE.Impl;
using AEWidget.Footage.Impl;
using AEWidget.Footage.Impl.GraphRender;

namespace AEWidget.Footage
{
    /// <summary>
    /// グラフ用のフッテージ。
    /// フッテージ上にグラフを描画することができる
    /// </summary>
    public class GraphFootage : AE.Impl.Footage
    {
        GraphTextrue graphTexture;
        Material material;

        /// <summary>
        /// グラフフッテージを生成する場合はこのコンストラクタ
        /// </summary>
        public GraphFootage(int width, int height)
        {
            graphTexture = new GraphTextrue(width, height);
            material = new Material(Shader.Find("AEAuth/Default"));
            // This is set again before each draw, so the material follows the texture's current
            // result.
            material.mainTexture = graphTexture.Texture;
        }

        /// <summary>
        /// フッテージを削除する。
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (material != null)
            {
                UnityEngine.Object.DestroyImmediate(material);
            }

            if (graphTexture != null)
            {
                graphTexture.Dispose();
                graphTexture = null;
            }
        }

        /// <summary>
        /// フッテージ上に線を描画する。
        /// </summary>
        /// <param name="width">線のテクスチャ上での太さ</param>
        /// <param name="color">線の色</param>
        /// <param name="priority">優先度。昇順なので大きいほど手前になる</param>
        /// <param name="points">カーブを描くための点</param>
        public void AddLine(float width, Color color, int priority, params Vector2[] points)
        {
            // Forwarded unchanged, including the points array and the priority.
            graphTexture.AddLine(width, color, priority, points);
        }

        /// <summary>
        /// 全ての描画線をクリアする
        /// </summary>
        public void Clear()
        {
            graphTexture.Clear();
        }

        public override void GenerateSprite(MeshGenerator gen)
        {
            if (material == null) return;
            if (graphTexture == null) return;

            // Texture is read again on each draw rather than cached from construction.
            material.mainTexture = graphTexture.Texture;

            Color color = globalColor;
            bool isAddBlend = this.globalBlending == Blending.Add;
            Matrix4x4 matrix = globalMatrix;

            // RGB is premultiplied by alpha, and additive blending zeroes alpha.
            color.r *= color.a;
            color.g *= color.a;
            color.b *= color.a;
            if (isAddBlend) color.a = 0;

            // The quad starts at the footage origin with the texture's size, with V flipped as 1 −
            // v.
            gen.AddSprite(ref matrix,
                          0, 0,
                          graphTexture.Width, graphTexture.Height, ref color,
                          graphTexture.UV0.x, 1f - graphTexture.UV0.y, graphTexture.UV1.x, 1f - graphTexture.UV1.y,
                          graphTexture.Texture);
        }

        public static GraphFootage Override(ILayer layer)
        {
            IFootage footage = layer.sourceItem as IFootage;
            // Returns null and changes nothing when the source item is not an IFootage.
            if (footage == null) return null;

            // Width and height are truncated to whole pixels; the old footage is disposed only
            // after the layer points at the new one.
            GraphFootage newFootage = new GraphFootage((int)footage.width, (int)footage.height);
            layer.sourceItem = newFootage;
            footage.Dispose();
            return newFootage;
        }
    }
}
