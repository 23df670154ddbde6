/*
 * A bottom-bar mailbox button whose notification badge and updater are static, so every instance
 * shares one badge. The static constructor builds, attaches and starts them once. Each instance
 * enables the badge and plays a system sound on push, and disposing an instance disables it again.
 * ResetNotification rebuilds the badge and updater while keeping the badge's enabled state, and
 * AdjustNotificationPosition moves the badge if it exists.
 */
using MJM;
using MJM.Network;
using MJM.Sequence;
using MJM.SystemUI;
using MJM.SystemUI.Notification;
using UnityEngine;
using MailNotification = MJM.SystemUI.MailNotification;

namespace Menu.Internal {
    internal class MailBoxButton : BottomBarButtonBase<MailBoxButton> {
        static MailBoxButton() {
            badge = new Badge<MailBoxButton>( 3 );
            updater = new MailNotification.Updater();
            updater.Attach( badge );
            updater.Start();
        }

        public MailBoxButton() : base( "受信BOX", IconType.MailBox ) {
            OnPush.AddEventListener(delegate( object sender ) {
                string se = Sound.SoundDefines.SYS_SE_BUTTON_TYPE2;
                SoundManager.requestSystemSE(
                    se, SoundManager.SourceCategory.SE_2D );
            });

            badge.IsEnable = true;
        }

        public override void Dispose() {
            // The flag makes repeated Dispose calls no-ops, so the shared badge is disabled and
            // the base disposal runs only once per instance.
            if( !isDisposed ) {
                isDisposed = true;
                badge.IsEnable = false;
                base.Dispose();
            }
        }

        public static void ResetNotification() {
            bool enabled = badge.IsEnable;
            // The old updater is detached and stopped before the badge is disposed, so it no
            // longer feeds a disposed badge; the enabled state saved above carries over to the
            // replacement.
            updater.Detach( badge );
            updater.Stop();
            badge.Dispose();

            badge = new Badge<MailBoxButton>(3);
            badge.IsEnable = enabled;
            updater = new MailNotification.Updater();
            updater.Attach( badge );
            updater.Start();
        }

        public static void AdjustNotificationPosition() {
            if ( badge != null ) {
                badge.AdjustPosition();
            }
        }

        private static Badge<MailBoxButton> badge;
        private static MailNotification.Updater updater;
        bool isDisposed;
    }
}
