/*
 * AE player component that, on disposal, also disposes its composition and clears the reference
 * after the base cleanup.
 */
using AEWidget;
using UnityEngine;

namespace DraveBex
{
    /// <summary>
    /// AE再生用プレイヤー
    /// </summary>
    [AddComponentMenu("DraveBex/AEPlayer")]
    public class AEPlayer : AEWidgetPlayer
    {
        #region implementation

        /// <summary>
        /// 廃棄処理
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // The null check lets Dispose run again without touching a released composition.
            if (null != composition)
            {
                composition.Dispose();
                composition = null;
            }
        }

        /// <summary>
        /// リセット
        /// スクリプトのリロードとプレハブからの生成時に呼ばれます。（複数回呼ばれる可能性がありますので注意して下さい。）
        /// </summary>
        public override void Reset()
        {
            base.Reset();
        }

        #endregion //implementation
    }
}
