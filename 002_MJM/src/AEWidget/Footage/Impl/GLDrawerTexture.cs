/*
 * Render texture filled by immediate-mode GL drawing. All instances share one hidden camera that
 * carries a GLDrawer. When a dirty instance is read, it points that camera at its own render
 * texture and subscribes its GLDraw for one synchronous Render, then unsubscribes. GLDraw sets an
 * orthographic projection scaled to the used Width and Height and invokes DrawCallback, where
 * owners put their drawing.
 */
using UnityEngine;
using System;
using AEWidget.TextureRenderer;

namespace AEWidget.Footage.Impl
{
    class GLDrawerTexture : ClipRenderTexture
    {
        /// <summary>
        /// 描画に使用するカメラ
        ///
        /// 全ての GLDrawerTexture は同じカメラ、エフェクト(GLDrawer)を共有する
        /// </summary>
        static Camera camera;
        static GLDrawer render;

        /// <summary>
        /// Set again by the constructor after the first render and cleared by UpdateTexture.
        /// </summary>
        protected bool dirty = true; // true で次回アクセス時に描画処理を行う

        public GLDrawerTexture(int width, int height)
            :base(width, height)
        {
            UpdateTexture();
            dirty = true; // drawn again at the next access, after the owner has attached DrawCallback
        }

        public override Texture Texture
        {
            get
            {
                // Redraws only when dirty, so repeated reads render once.
                UpdateTexture();
                return _renderTexture;
            }
        }

        public event DrawTexture DrawCallback;

        protected Matrix4x4 FormatedOrthoMatrix()
        {
            Vector2 scale;
            // Uniform scale from the larger of Width and Height against the render texture; e.g.
            // Width 300 and Height 200 on a 512×256 texture give 300/512 ≈ 0.586 for both axes and
            // a y offset of m13 = 1 − 200/256 = 0.21875.
            if (Width > Height)
            {
                float subScale = (float)Width / _renderTexture.width;
                scale = Vector2.one * subScale;
            }
            else
            {
                float subScale = (float)Height / _renderTexture.height;
                scale = Vector2.one * subScale;
            }
            Matrix4x4 mat = Matrix4x4.Scale(scale);
            mat.m13 = 1f - (float)Height / _renderTexture.height;

            return mat;
        }

        protected Matrix4x4 FormatedPixelMatrix()
        {
            Vector2 scale;
            if (Width > Height)
            {
                float subScale = (float)Width / _renderTexture.width;
                scale = Vector2.one * subScale;
            }
            else
            {
                float subScale = (float)Height / _renderTexture.height;
                scale = Vector2.one * subScale;
            }
            Matrix4x4 mat = Matrix4x4.Scale(scale);
            // Same scale, but the y offset is in pixels: 256 − 200 = 56 in the same example.
            mat.m13 = (float)_renderTexture.height - Height;

            return mat;
        }

        protected virtual void GLDraw(GLDrawer render)
        {
            GL.PushMatrix();
            GL.LoadOrtho(); // gl 用の射影行列に設定
            // The callback draws inside this scaled space.
            GL.MultMatrix(FormatedOrthoMatrix());

            // for user
            if (DrawCallback != null) DrawCallback(this);
            GL.PopMatrix();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (render != null)
            {
                // Removes GLDraw from the shared drawer in case it is still subscribed.
                render.GLDrawCallback -= GLDraw;
            }
        }

        public void UpdateTexture()
        {
            if (!dirty) return;

            if (!camera)
            {
                // Created once, the first time any instance renders, and kept across scene loads.
                camera = new GameObject("graphDraw_camera", new Type[] { typeof(Camera) }).GetComponent<Camera>();
                camera.gameObject.hideFlags = HideFlags.DontSave;
                UnityEngine.Object.DontDestroyOnLoad(camera.gameObject);
                render = camera.gameObject.AddComponent<GLDrawer>();
            }

            camera.gameObject.SetActive(true);

            camera.cullingMask = 0; // マスクを空に(乗ってるオブジェクトを描画させない)
            // Set on every render because the camera is shared between instances.
            camera.targetTexture = _renderTexture;

            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color(0, 0, 0, 0);

            camera.gameObject.layer = 0; // default レイヤーに固定

            //交差しないようにカメラを既定の場所に移動..
            camera.transform.Translate(0, 1, 0);

            // Subscribed only around Render, so the shared GLDrawer draws only this texture's
            // content into this target.
            render.GLDrawCallback += GLDraw;
            camera.Render(); // editor mode 時にはここで非同期レンダリングされません
            render.GLDrawCallback -= GLDraw;
            // The camera is deactivated between renders so it does not render on its own.
            camera.gameObject.SetActive(false);
            dirty = false;
        }

        public delegate void DrawTexture(GLDrawerTexture render);
    }
}
