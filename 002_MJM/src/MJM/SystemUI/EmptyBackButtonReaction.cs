/*
 * Swallows the Android back button: construction pushes it onto the back-button manager, its
 * handler does nothing, and Dispose pops it.
 */
using System;

namespace MJM.SystemUI
{
	/// <summary>
	/// 表示している間、戻るボタンが押されても何もしないようにする。
	/// 生成時に戻るボタンの受け手として積まれ、Disposeで外れる。
	/// </summary>
	public class EmptyBackButtonReaction : Android.IAndroidBackButton, IDisposable
	{
		/// <summary>
		/// 開放処理が行われたか
		/// </summary>
		private bool isDisposed = false;

		public EmptyBackButtonReaction()
		{
			Android.BackButtonEventManager.getInstance().pushButton(this);
		}

		/// <summary>
		/// 戻るボタンが押されても何もしない。
		/// </summary>
		public void onAndroidBackButtonPush()
		{
		}

		public void Dispose()
		{
			// The flag turns a second Dispose into a no-op, so popMatchButton runs at most once.
			if (!isDisposed) {
				Android.BackButtonEventManager.getInstance().popMatchButton(this);
				isDisposed = true;
			}
		}
	}
}
