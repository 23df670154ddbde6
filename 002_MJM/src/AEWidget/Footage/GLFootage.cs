/*
 * Footage that shows whatever GL drawing code produces. It owns a GLDrawerTexture whose draw
 * callback is GLDraw, and GenerateSprite reads that texture, which re-renders when dirty, and adds
 * it as one quad. Override swaps a layer's source item for a GLFootage of the same size.
 */
using UnityEngine;
using System;
using AE;
using AE.Impl;
using AEWidget.Footage.Impl;

namespace AEWidget.Footage
{
    /// <summary>
    /// GLで描画した内容を表示するフッテージ
    /// </summary>
    internal class GLFootage : AE.Impl.Footage
    {
        GLDrawerTexture glDrawerTexture;
        Material material;

        public GLFootage(int width, int height)
        {
            glDrawerTexture = new GLDrawerTexture(width, height);
            // The texture's constructor has already rendered once but left itself dirty, so the
            // first Texture read renders again with this callback attached.
            glDrawerTexture.DrawCallback += GLDraw;
            material = new Material(Shader.Find("AEAuth/Default"));
            material.mainTexture = glDrawerTexture.Texture;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (material != null)
            {
                UnityEngine.Object.DestroyImmediate(material);
            }
            if (glDrawerTexture != null)
            {
                glDrawerTexture.Dispose();
                glDrawerTexture = null;
            }
        }

        /// <summary>
        /// The default draws a blue quad over the unit square of the orthographic space that
        /// GLDrawerTexture sets up.
        /// </summary>
        public virtual void GLDraw(GLDrawerTexture render)
        {
            // このメソッドをオーバーライドして描画処理を書いてください
            GL.PushMatrix();
            GL.Begin(GL.QUADS);
            GL.Color(Color.blue);
            GL.Vertex3(0, 0, 0);
            GL.Vertex3(0, 1, 0);
            GL.Vertex3(1, 1, 0);
            GL.Vertex3(1, 0, 0);
            GL.End();
            GL.PopMatrix();
        }

        public override void GenerateSprite(MeshGenerator gen)
        {
            if (material == null) return;
            if (glDrawerTexture == null) return;

            // Reading Texture first renders the GL content if the texture is dirty.
            material.mainTexture = glDrawerTexture.Texture;

            Color color = globalColor;
            bool isAddBlend = this.globalBlending == Blending.Add;
            Matrix4x4 matrix = globalMatrix;

            color.r *= color.a;
            color.g *= color.a;
            color.b *= color.a;
            if (isAddBlend) color.a = 0;

            // V coordinates are flipped as 1 − v, e.g. a UV0.y of 0 becomes 1.
            gen.AddSprite(ref matrix,
                          0, 0,
                          glDrawerTexture.Width, glDrawerTexture.Height, ref color,
                          glDrawerTexture.UV0.x, 1f - glDrawerTexture.UV0.y, glDrawerTexture.UV1.x, 1f - glDrawerTexture.UV1.y,
                          glDrawerTexture.Texture);
        }

        public static GLFootage Override(ILayer layer)
        {
            IFootage footage = layer.sourceItem as IFootage;
            if (footage == null) return null;

            // The size is taken from the replaced footage and truncated to whole pixels.
            GLFootage newFootage = new GLFootage((int)footage.width, (int)footage.height);
            layer.sourceItem = newFootage;
            // The old footage is disposed only after the layer points at the new one.
            footage.Dispose();
            return newFootage;
        }
    }
}
