/*
 * Component on a camera that, after that camera renders, sets up an orthographic GL state with its
 * own material and calls every subscriber of GLDrawCallback with itself. The material is created
 * once per component from a shader looked up once and shared by all instances, and it is destroyed
 * with the component.
 */
using UnityEngine;
using System;

namespace AEWidget.Footage.Impl
{
    [RequireComponent(typeof(Camera))]
    public class GLDrawer : MonoBehaviour
    {
        public event GLDraw GLDrawCallback;

        public Vector2 texSize = Vector2.zero;
        Material material = null;

        static Shader m_shader = null;

        //
        // methods
        //
        bool genMaterial()
        {
            // Reuses the material once it exists; Start and every OnRenderObject call this.
            if (material != null) return true;

            if (m_shader == null)
            {
                m_shader = Shader.Find("Lines/Colored Blended");
            }
            Material mat = new Material(m_shader);
            // The material is hidden and not saved with the scene.
            mat.hideFlags = HideFlags.HideAndDontSave;
            mat.shader.hideFlags = HideFlags.HideAndDontSave;
            if (mat != null)
            {
                material = mat;
                return true;
            }
            else
            {
                Debug.LogError("material generate error");
            }

            return false;
        }

        void  OnRenderObject()
        {
            if (!genMaterial()) return;

            GL.PushMatrix();
            GL.LoadOrtho();//ここで行列(ortho)に射影行列(上下左右1)を設定
            // Pass 0 of the material applies to all GL drawing done by the callbacks.
            material.SetPass(0);

            // The inner push and pop undo any matrix changes made by callbacks before the outer
            // state is restored.
            GL.PushMatrix();
            if (GLDrawCallback != null)
            {
                GLDrawCallback(this);
            }
            GL.PopMatrix();
            GL.PopMatrix();
        }

        //-------------------------------
        //! ゲームオブジェクトの破壊時
        //-------------------------------
        void OnDestroy()
        {
            if (material != null)
            {
                UnityEngine.Object.Destroy(material);
                material = null;
            }
        }

        void Start()
        {
            genMaterial();
        }

        public delegate void GLDraw(GLDrawer render);
    }
}
