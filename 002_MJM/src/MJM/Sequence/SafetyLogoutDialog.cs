/*
 * Emergency-logout message dialog that holds the MessageDialog lock from construction until it is
 * disposed through IDisposable. Its setVisible override is empty, so the dialog never hides or
 * shows itself.
 */
namespace MJM.Sequence {
    using System;
    using SystemUI;

    /// <summary>緊急ログアウト情報のダイアログクラス</summary>
    public class SafetyLogoutDialog : MessageDialog, IDisposable {
        public SafetyLogoutDialog(string message)
            : base(message, new ButtonType[1]) {
            // ダイアログのロック
            MessageDialog.LockForSafetyLogoutDialog();
        }

        #region IDisposable implements
        /// <summary>
        /// This method is reachable only through an IDisposable cast. It releases the lock after
        /// the base disposal.
        /// </summary>
        void IDisposable.Dispose() {
            base.Dispose();
            // ロック解除
            MessageDialog.UnlockForSafetyLogoutDialog();
        }
        #endregion

        #region override functions
        /// <summary>出し入れしない</summary>
        protected override void setVisible(bool isVisible) { }
        #endregion
    }
}
