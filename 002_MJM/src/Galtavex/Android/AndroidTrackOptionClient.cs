/*
 * Builds the Java track option from a FoxTrackOption. The BUID and redirect URL are added only
 * when non-null and non-empty, opt-out only when the flag is true, and the option object itself is
 * wrapped as the tracking-state listener. The caller takes the finished Java object from
 * getAndroidTrackOptionClient.
 */
using System;
using Galtavex.Common;
using UnityEngine;

namespace Galtavex.Android {
	// FOX SDKオプションクラスの変換クラス.
	class AndroidTrackOptionClient
	{
		private AndroidJavaObject option;

		public AndroidTrackOptionClient(FoxTrackOption tOption) {
            option = new AndroidJavaObject ("co.cyberz.fox.FoxTrackOption");

			if (!isEmpty (tOption.buid)) {
				addBuid (tOption.buid);
			}

			if (!isEmpty (tOption.redirectURL)) {
				addRedirectUrl (tOption.redirectURL);
			}

			if (tOption.optout) {
				doOptOut ();
			}

			if (tOption != null) {
				// FoxTrackOption implements IFoxTrackListener, so the option is its own listener,
				// and its onTrackComplete event is raised when the Java side reports completion.
				setTrackingStateListener (tOption);
			}
        }

		// SDK初期化用のオプションを取得する.
        public AndroidJavaObject getAndroidTrackOptionClient(){
            return option;
        }

		private bool isEmpty (String str) {
            if (str != null && 0 < str.Length) {
                return false;
            }

            return true;
        }

		// 遷移先URLをセットする.
        private void addRedirectUrl (String redirectUrl){
            option.Call<AndroidJavaObject> ("addRedirectUrl", redirectUrl);
        }

		// BUIDをセットする.
        private void addBuid (String buid) {
            option.Call<AndroidJavaObject> ("addBuid", buid);
        }

		// オプトアウト.
        private void doOptOut (){
			option.Call<AndroidJavaObject> ("addOptOut", true);
        }

		// Observer関連.
		private void setTrackingStateListener (IFoxTrackListener listener) {
			option.Call<AndroidJavaObject>("setTrackingStateListener", new TrackingStateListener(listener));
		}
	}
}
