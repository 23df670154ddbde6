/*
 * Bottom-bar gacha button that plays a button sound on each push and shows a notification badge
 * when a message is given. Every instance registers itself in a static list, so
 * AdjustNotificationPosition can reposition all live badges at once; Dispose takes the instance
 * off that list and releases the badge.
 */
namespace Menu.Internal
{
    using System.Collections.Generic;
    using UnityEngine;
    using MJM;
    using MJM.SystemUI.Notification;
    using AEWidget;

    /// <summary>
    /// ガチャボタン。
    /// </summary>
    internal class GachaButton : BottomBarButtonBase<GachaButton>
    {
        /// <summary>ガチャメニューボタン。</summary>
        public GachaButton(string noticeMessage)
            : base("MJガチャ", IconType.Gacha)
        {
            // Registered in the constructor, so the sound plays on every push, whatever other
            // listeners do.
            OnPush.AddEventListener(_ => {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2,
                    SoundManager.SourceCategory.SE_2D, false);
            });

            // バッジの表示
            if (noticeMessage != null)
            {
                // Any non-null message, even an empty one, turns the badge on; null hides it.
                this.badge.Notify(noticeMessage);
                this.badge.IsEnable = true;
            }
            else
            {
                this.badge.IsEnable = false;
            }

            // The instance stays in the static list until Dispose runs, so an undisposed button
            // keeps being adjusted.
            GachaButton.instances.Add(this);
        }

        /// <summary>
        /// ベースのパーセント座標の初期位置が変更されたことにより、
        /// バッジなどの位置を再調整させます。
        /// </summary>
        public static void AdjustNotificationPosition()
        {
            foreach (GachaButton instance in GachaButton.instances)
            {
                // Skips instances already disposed through the base class without going through
                // this Dispose.
                if (instance.IsDisposed == false)
                {
                    instance.badge.AdjustPosition();
                }
            }
        }

        /// <summary>
        /// 関連の資源を破棄し、本インスタンスを再利用不可能な状態にします。
        /// </summary>
        public override void Dispose()
        {
            // The flag makes Dispose run only once, so repeated calls don't dispose the badge or
            // base twice.
            if (this.isDisposed == false)
            {
                // Matches by reference, so only this object is removed, whatever equality the type
                // defines.
                GachaButton.instances.RemoveAll(instance => ReferenceEquals(instance, this));

                this.isDisposed = true;
                this.badge.Dispose();
                base.Dispose();
            }
        }

        private bool isDisposed;
        private Badge<GachaButton> badge = new Badge<GachaButton>(3);

        /// <summary>
        /// ベースのパーセント座標の初期位置が変更されたことにより、
        /// バッジなどの位置を再調整する必要があるオブジェクトを、保持しているリスト。
        /// </summary>
        private static List<GachaButton> instances = new List<GachaButton>();
    }
}
