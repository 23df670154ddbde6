/*
 * Builds a temporary offscreen copy of an existing screen, so that widgets placed on it render
 * into a RenderTexture instead of the main view. The constructor finds the original screen's
 * camera → root → screen chain and creates a matching chain under a new camera aimed at the
 * caller's texture. It keeps the new screen manager, which ScreenManager hands out for callers to
 * add content to. Dispose destroys the objects that setup created. The texture stays with the
 * caller, who must release it after disposing.
 */
using AEU = DraveBex;
namespace DraveBex
{
    using System;
    using UnityEngine;

    public class ClippedScreenRenderer : IDisposable
    {
        //----------------------------------------------------------------------
        // メンバ変数
        //----------------------------------------------------------------------
        private AEAuthScreenManager m_tex_render_manager = null;
        /// <summary>
        /// These are created in the order camera, root, screen, pivot and nested in that order;
        /// each stays null if setup returns before reaching it, so discardTempRenderScreen checks
        /// each one.
        /// </summary>
        private GameObject m_ranking_camera_gobj = null;
        private GameObject m_ranking_root_gobj = null;
        private GameObject m_ranking_screen_gobj = null;
        private GameObject m_ranking_pivot_gobj = null;

        //----------------------------------------------------------------------
        // パブリックメソッド
        //----------------------------------------------------------------------
        public ClippedScreenRenderer(string in_screen_name, 
                                     RenderTexture in_target_texture, 
                                     AEScreens in_original_screen, 
                                     int in_cam_depth,
                                     bool in_cancel_resolution_scale)
        {
            // Gets null, with no objects created, when the original screen has no manager, lacks
            // two parent levels, or its grandparent carries no Camera; ScreenManager then returns
            // null as well.
            this.m_tex_render_manager = this.setupTempRenderScreen(in_screen_name, 
                                                                    in_target_texture, 
                                                                    in_original_screen, 
                                                                    in_cam_depth,
                                                                    in_cancel_resolution_scale);
        }

        //----------------------------------------------------------------------
        // インターフェース実装
        //----------------------------------------------------------------------
        #region インターフェース IDisposable

        /// <summary>
        /// 視野領域を描画するための画面
        /// </summary>
        public AEAuthScreenManager ScreenManager
        {
            get { return this.m_tex_render_manager; }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // Each field is nulled after its Destroy, so a second call finds nothing left and does
            // nothing.
            this.discardTempRenderScreen();
        }
        #endregion


        //----------------------------------------------------------------------
        #region プライベートメソッド
        private AEAuthScreenManager setupTempRenderScreen(
                                        string in_screen_name,
                                        RenderTexture in_target_texture,
                                        AEScreens in_original_screen,
                                        int in_cam_depth,
                                        bool in_cancel_resolution_scale)
        {
            // 描画先情報
            int target_width = in_target_texture.width;
            int target_height = in_target_texture.height;

            // 参照用でアタッチされているカメラ
            AEAuthScreenManager sample_screen_manager = Impl.GetAEManager(in_original_screen);
            if (sample_screen_manager == null) { return null; }
            GameObject sample_screen_gobj = sample_screen_manager.gameObject;

            // The original manager must sit two levels below its camera object (camera → root →
            // screen); these checks return before anything is created if that shape is missing.
            if (sample_screen_manager.transform.parent == null) { return null; }
            if (sample_screen_manager.transform.parent.parent == null) { return null; }

            GameObject sample_root_gobj = sample_screen_manager.transform.parent.gameObject;
            GameObject sample_camera_gobj = sample_screen_manager.transform.parent.parent.gameObject;
            Camera sample_camera = sample_camera_gobj.GetComponent<Camera>();
            if (sample_camera == null) { return null; }
            
            // 一時カメラの作成
            this.m_ranking_camera_gobj = new GameObject(in_screen_name + "_Camera");
            var ranking_cam = this.m_ranking_camera_gobj.AddComponent<Camera>();
            // DontSave, also set on the root and screen objects below, keeps these objects out of
            // the saved scene and alive across scene loads, so they last until Dispose destroys
            // them.
            ranking_cam.hideFlags = HideFlags.DontSave;
            // Clearing to transparent black leaves every pixel that no widget draws on fully
            // transparent in the texture.
            ranking_cam.clearFlags = CameraClearFlags.SolidColor;
            ranking_cam.backgroundColor = Color.clear;
            ranking_cam.depth = in_cam_depth; // 他ものと重ならないよう十分に離しておく
            ranking_cam.targetTexture = in_target_texture;

            // 位置をずらしておく（既存の普通の表示のほうに映らないように）
            var ranking_tf = ranking_cam.transform;
            var ranking_pos = sample_camera.transform.position;
            ranking_pos.x += 10000f;
            ranking_tf.position = ranking_pos;
            // The aspect follows the texture, not the display: a 600×300 texture gives 2.0.
            ranking_cam.aspect = (float)target_width / (float)target_height;

            ranking_cam.fieldOfView = sample_camera.fieldOfView;
            // The vertical field of view is scaled by texture height over TARGET_HEIGHT: with a
            // 60° source and a texture half TARGET_HEIGHT tall, it becomes 30°.
            ranking_cam.fieldOfView *= (float)target_height / (float)MJM.ScreenUtil.TARGET_HEIGHT;
            if(in_cancel_resolution_scale)
            {
            	// This is multiplied after the height ratio, so with a resolution scale of 1.5 the
            	// 30° of that example becomes 45°.
            	ranking_cam.fieldOfView *= MJM.ScreenUtil.getResolutionScale();
            }
            ranking_cam.nearClipPlane = sample_camera.nearClipPlane;
            ranking_cam.farClipPlane = sample_camera.farClipPlane;

            // Rebuilds the original's camera → root → screen nesting under the new camera; the
            // local positions copied below keep the screen at the same offset from its camera as
            // on the original.
            this.m_ranking_root_gobj = Impl.CreateUniqGameObject(this.m_ranking_camera_gobj.transform, "AE");
            this.m_ranking_root_gobj.hideFlags = HideFlags.DontSave;
            this.m_ranking_root_gobj.transform.localScale = Vector3.one;

            this.m_ranking_screen_gobj = Impl.CreateUniqGameObject(this.m_ranking_root_gobj.transform, in_screen_name + "_Root");
            this.m_ranking_screen_gobj.hideFlags = HideFlags.DontSave;
            var ranking_screen_manager = this.m_ranking_screen_gobj.AddComponent<AEWidget.AEWidgetScreenManager>();
            // The copy reports the original screen ID and screen size, so code reading them from
            // this manager sees the same values as on the original.
            ranking_screen_manager.aeScreen = in_original_screen;
            ranking_screen_manager.screenSize = sample_screen_manager.screenSize;


            this.m_ranking_root_gobj.transform.localPosition = sample_root_gobj.transform.localPosition;

            ranking_screen_manager.transform.localPosition = sample_screen_gobj.transform.localPosition;

            // 演出描画用に階層管理
            this.m_ranking_pivot_gobj = new GameObject("MIDDLE_CENTER");
            ObjDisp.ObjDispUtil.attachToParent_Origin(this.m_ranking_pivot_gobj,
                                                      this.m_ranking_screen_gobj);
            
            var ranking_pivot = this.m_ranking_pivot_gobj.AddComponent<AELayoutPivot>();
            // Used only if AddComponent returned a pivot. It is centred, left unstretched and
            // scaled by the resolution scale (a scale of 2 turns a unit scale into 2). It is then
            // updated at once so its layout holds before the manager is returned.
            if (ranking_pivot != null)
            {
                ranking_pivot.pivot = AEU.LayoutPivot.MiddleCenter;
                ranking_pivot.stretchType = AEU.StretchType.None;

                ranking_pivot.transform.localScale *= MJM.ScreenUtil.getResolutionScale();
                ranking_pivot.Update();
            }

            return ranking_screen_manager;
        }

        /// <summary>
        /// アタッチした一時描画シーンを破棄する
        /// </summary>
        private void discardTempRenderScreen()
        {
            // Destroys from the innermost object outward; Object.Destroy takes effect later in the
            // frame, while the fields are cleared at once so nothing here refers to the objects
            // afterwards.
            if (this.m_ranking_pivot_gobj != null)
            {
                UnityEngine.Object.Destroy(this.m_ranking_pivot_gobj);
                this.m_ranking_pivot_gobj = null;
            }

            if (this.m_ranking_screen_gobj != null)
            {
                UnityEngine.Object.Destroy(this.m_ranking_screen_gobj);
                this.m_ranking_screen_gobj = null;
            }

            if (this.m_ranking_root_gobj != null)
            {
                UnityEngine.Object.Destroy(this.m_ranking_root_gobj);
                this.m_ranking_root_gobj = null;
            }

            if (this.m_ranking_camera_gobj != null)
            {
                UnityEngine.Object.Destroy(this.m_ranking_camera_gobj);
                this.m_ranking_camera_gobj = null;
            }
        }
        #endregion
    }
}
