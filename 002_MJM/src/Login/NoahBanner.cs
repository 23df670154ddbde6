/*
 * Shows and hides a Noah banner while the login scene runs. The static constructor asks the
 * Android activity once whether the device is a tablet, and that choice picks the banner size.
 * OnUpdate calls RequestOpen until IsRequested is set, so a banner that is not yet allowed is
 * retried on every update. OnSceneStart, OnSuspended, OnDestroy and RequestClose all clear the
 * flag, so the next update can open the banner again.
 */
using DraveBex;
using MJM;
using MJM.Network;
using System;
using UnityEngine;

using MJM.Banner;
using NoahUnity;

namespace Login
{
	public static class NoahBanner
	{
		// アンドロイドプラグインから取ってこないといけないので、起動時に一度取ってしまえばずっといい
		public static Boolean IsTablet = false;
		
		public static Boolean IsRequested = false;

		/// <summary>
		/// アンドロイドプラグインからタブレットかどうか取ってくることが必要あるため、
		/// 起動の時に一度だけ実行される
		/// </summary>
		static NoahBanner() 
		{
			// Runs on the first use of any NoahBanner member and calls straight into the Android
			// activity.
			AndroidJavaClass _jClass = new AndroidJavaClass("jp.co.dorbetor.am2.mjmobile.ExtendedUnityPlayerActivity");
			AndroidJavaObject activity = _jClass.GetStatic<AndroidJavaObject>("currentActivity");
			
			if (activity.Call<Boolean>("IsTabletDevice")) {
				IsTablet = true;
			}
		}
		
		public static void OnSceneStart()
		{
			IsRequested = false;
		}

		
		/// <summary>
		/// Updateは異常なまでに呼ばれるので、適当に間引きする
		/// </summary>
		public static void OnUpdate()
		{
			if( IsRequested ) {
				return;
			}
			RequestOpen();
		}

		
		/// <summary>
		/// アプリが非アクティブの時に呼ばれる、ホーム画面に戻ったときの対応
		/// </summary>
		public static void OnSuspended()
		{
			RequestClose();
		}


		public static void OnDestroy()
		{
			RequestClose();

		}
	
		/// <summary>
		/// バナーの開始命令
		/// </summary>
		private static void RequestOpen()
		{
			// If the plugin is missing or its banner flag is off, IsRequested stays false and the
			// next update tries again.
			if (Noah.Instance != null && Noah.Instance.GetBannerFlag()) {
				// An existing web view blocks the banner without setting IsRequested, so the
				// banner opens on a later update once the web view is gone.
				if( WebView.IsExist ) {
					return;
				}
				
				// Set before showing so that later OnUpdate calls return early.
				IsRequested = true;

				// バナー位置オフセット取得
				int offsetY = BannerManagerLogin.getBannerOffsetPixelY();

				// 通常モード(携帯サイズ)
				Noah.BannerSize bannerSize = Noah.BannerSize.Horizontal320x50;
				// タブレットサイズのバナー
				if ( IsTablet ) {
					bannerSize = Noah.BannerSize.SpecifiedValueSize;
				}
				Vector2 size = Noah.Instance.GetBannerSize( bannerSize );
				Noah.Instance.SetOfferWebViewOrientation (Noah.Orientation.LandscapeWithRotated);
				// x is the safe-area right edge minus the banner width, so the banner's right side
				// meets the edge. For example, xMax 1280 and width 320 give x 960. y is the
				// safe-area yMin plus the login banner offset.
				Noah.Instance.ShowBannerView( bannerSize, 
				                			 Mathf.CeilToInt( ScreenUtil.SAFE_AREA.xMax - size.x ), 
				                			 Mathf.CeilToInt( ScreenUtil.SAFE_AREA.yMin + offsetY ), 
				                            null );
			}
		}

		/// <summary>
		/// バナー表示の終了命令
		/// </summary>
		public static void RequestClose()
		{
			if (Noah.Instance != null) {
				Noah.Instance.CloseBanner();
			}
			// Cleared even when Noah.Instance is null, so the next OnUpdate asks again.
			IsRequested = false;
		}
	}
}
