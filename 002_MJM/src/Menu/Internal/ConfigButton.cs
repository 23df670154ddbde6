/*
 * Bottom-bar settings button with the settings icon, which plays the button sound when pushed;
 * Dispose is guarded so that repeated calls reach the base only once.
 */
using UnityEngine;
using MJM.Sequence;
using MJM;
using AEWidget;
using DraveBex;
using Sound;

namespace Menu {
  namespace Internal {
    /// <summary>
    /// 設定ボタン
    /// </summary>
    public class ConfigButton : BottomBarButtonBase<ConfigButton> {
      /// <summary>
      /// Set after the first Dispose so that later calls do nothing.
      /// </summary>
      bool isDisposed;

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public ConfigButton()
        : base("設定", BottomBarButtonBase<ConfigButton>.IconType.Setting) {
          isDisposed = false;

          // ボタン押下時の効果音を追加
          OnPush.AddEventListener(delegate(object sender) {
            SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
          });
      }

      /// <summary>
      /// 破棄
      /// </summary>
      public override void Dispose() {
        if (!isDisposed) {
          base.Dispose();
          isDisposed = true;
        }
      }
    }
  }
}
