/*
 * Builds the casino bottom bar: a paused, looping animation pinned to the bottom center of the
 * safe area and stretched to the main view width. It optionally adds one menu or exit button at
 * the bottom left. The button plays a sound on push and runs the caller's action once its push
 * animation ends. The button's touch area size is recorded when the button is created, and
 * GetCasinoMenuButtonAreaSize builds and disposes a temporary button to measure it if none has
 * been made yet.
 */
using AEU = DraveBex;
using DraveBex;
using AEWidget;
using MJM;
using System;
using UnityEngine;

namespace CasinoDisp
{
    public class CasinoBottomBar :
        IDisposable
    {
        public enum CasinoMenuButtonType
        {
            /// <summary>
            /// カジノメニュー（戻る）遷移
            /// </summary>
            CASINO_MENU,
            /// <summary>
            /// カジノ終了
            /// </summary>
            EXIT
        }

        /// <summary>
        /// Remains zero until a button has been created; GetCasinoMenuButtonAreaSize treats a zero
        /// size as not yet measured.
        /// </summary>
        private Vector2 m_casino_menu_button_area_size = Vector2.zero;
        private AEPlayer m_bottombar_auth;
        private LoopPushMarkerButton m_menu_button;
        private int m_base_priority;
        private int m_button_priority;

        public CasinoBottomBar()
        {
            this.m_base_priority = (int)Defines.Priority.BottomBar;
            this.m_button_priority = (int)Defines.Priority.BottomBarButton;

            {
                // Created paused, so the bar stays on its first frame.
                var auth = AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_CMN.CompList.BOTTOMBAR, AEScreens.User);
                auth.priority = this.m_base_priority;
                auth.wrapMode = AEU.WrapMode.Loop;
                auth.Pause();
                this.m_bottombar_auth = auth;
            }
            AEFunctions.ConnectToLayoutPivot(
                this.m_bottombar_auth.gameObject,
                AEScreens.User,
                LayoutBase.BOTTOM_CENTER,
                LayoutMode.SAFE_AREA
            );
            AEFunctions.SetAnchorPoint(this.m_bottombar_auth.gameObject, AEU.LayoutPivot.BottomCenter);
            // The x scale stretches the bar across the main view width. For example, content half
            // as wide as ORIGINAL_MAINVIEW_WIDTH gives an x scale of 2, while y stays at 1.
            this.m_bottombar_auth.transform.localScale = new Vector3(
                ScreenUtil.ORIGINAL_MAINVIEW_WIDTH / this.m_bottombar_auth.contentSize.x,
                1f,
                1f
            );
        }

        public void Dispose()
        {
            // The button is released before the bar.
            this.DisposeCasinoMenuButton();
            if(this.m_bottombar_auth != null)
            {
                this.m_bottombar_auth.Dispose();
                this.m_bottombar_auth = null;
            }
        }

        /// <summary>
        /// カジノメニュー遷移ボタンを作成する
        /// </summary>
        public void CreateCasinoMenuButton(Action in_action, CasinoMenuButtonType in_type = CasinoMenuButtonType.CASINO_MENU)
        {
            // The EXIT type uses the BTN_EXIT composition; every other value uses BTN_MENU.
            if(in_type == CasinoMenuButtonType.EXIT)
            {
                this.CreateCasinoMenuButton_Inner("BTN_EXIT", in_action);
            }
            else
            {
                this.CreateCasinoMenuButton_Inner("BTN_MENU", in_action);
            }
        }

        /// <summary>
        /// カジノメニュー遷移ボタンを作成する
        /// </summary>
        public void CreateCasinoMenuButton_Inner(string in_comp_name, Action in_action)
        {
            var btn = new LoopPushMarkerButton(
                DraveBex.FileSets.CASINO.CASINO_CMN.FileSet,
                in_comp_name,
                this.m_button_priority,
                AEFunctions.GetAEManager(AEScreens.User)
            );

            // カジノメニューへボタンの座標を左下に設定する
            AEFunctions.ConnectToLayoutPivot(
                btn.gameObject,
                AEScreens.User,
                LayoutBase.BOTTOM_LEFT,
                LayoutMode.SAFE_AREA
             );

            // Width is widened by a factor of 1.2 for the touch area. For example, content 100×40
            // gives 120×40, and the button is placed at (60, 20) from the bottom-left pivot.
            var esc_btn_size_x = btn.aeItem.contentSize.x * 1.2f;
            var esc_btn_size_y = btn.aeItem.contentSize.y;
            btn.transform.localPosition = new Vector3(esc_btn_size_x / 2f, esc_btn_size_y / 2f, 0f);

            // 遷移ボタンが押された時の処理登録
            btn.OnPush.AddOnceEventListener(
                (object obj) => {
                    SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
                }
            );
            btn.OnPushAnimEnded.AddOnceEventListener(
                (object obj) => {
                    // The null check allows GetCasinoMenuButtonAreaSize to build a button with no
                    // action.
                    if(in_action != null)
                        in_action.Invoke();
                }
            );

            this.m_menu_button = btn;
            // This recorded size is what GetCasinoMenuButtonAreaSize returns later.
            this.m_casino_menu_button_area_size = new Vector2(esc_btn_size_x, esc_btn_size_y);
        }

        /// <summary>
        /// カジノメニュー遷移ボタンを破棄する
        /// </summary>
        public void DisposeCasinoMenuButton()
        {
            if(this.m_menu_button != null)
            {
                this.m_menu_button.Dispose();
                this.m_menu_button = null;
            }
        }

        /// <summary>
        /// カジノメニュー遷移ボタンのタッチエリアサイズを取得する.
        /// 初回のみ、カジノメニューへボタンを生成し、サイズを取得した後に破棄する
        /// </summary>
        public Vector2 GetCasinoMenuButtonAreaSize()
        {
            // Measures only while either dimension is zero. The temporary button always uses
            // BTN_MENU (the default type), so the size reflects that composition.
            if(this.m_casino_menu_button_area_size.x == 0f || this.m_casino_menu_button_area_size.y == 0f)
            {
                this.CreateCasinoMenuButton(null);
                this.DisposeCasinoMenuButton();
            }

            return this.m_casino_menu_button_area_size;
        }
    }
}
