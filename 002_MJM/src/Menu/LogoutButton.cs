/*
 * A bottom-bar logout button that plays a click sound when pressed and lets the Android back key
 * trigger it for as long as it exists.
 */
using MJM;
using MJM.SystemUI.Android;
using System;

namespace Menu
{
    class LogoutButton : BottomBarButtonBase<LogoutButton>,
        IAndroidBackButton
    {
        static AEWidget.EventHandler onPush = (object sender) => SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);

        public LogoutButton()
            : base("Logout", BottomBarButtonBase<LogoutButton>.IconType.Logout)
        {
            this.OnPush.AddEventListener(onPush);
            // Stays registered for the back key until Dispose pops it.
            BackButtonEventManager.getInstance().pushButton(this);
        }

        #region IAndroidBackButton


        public void onAndroidBackButtonPush()
        {
            // Fires the animation-ended event directly, without raising OnPush first.
            this.OnPushAnimEnded.Exec(this);
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            BackButtonEventManager.getInstance().popMatchButton(this);
        }
    }
}
