/*
 * Declares an internal observer that receives an update notice as a single message string.
 */
namespace MJM.SystemUI.Notification {

	/// <summary>
	/// アップデート通知を受け取る監視者
	/// </summary>
	internal interface IUpdateObserver {
		void Notify (string message);
	}
}
