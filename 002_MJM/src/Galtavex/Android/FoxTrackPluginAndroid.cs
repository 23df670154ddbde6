/*
 * Static bridge from C# to the Java Fox class. Each method converts its C# input into a Java
 * object where needed, through the config, event, option or ids clients. It then calls the
 * matching static Java method on a Fox instance created once for the class. Config activation does
 * nothing when the config lacks an app id, key or salt.
 */
using System;
using UnityEngine;

namespace Galtavex.Android 
{
	public class FoxTrackPluginAndroid
	{
        private static AndroidJavaObject foxTrack = new AndroidJavaObject ("co.cyberz.fox.Fox");
        
		public FoxTrackPluginAndroid () 
		{
			
		}

		// 初期化処理.
		public static void activate (FoxConfig config) {
			new AndroidFoxConfigClient (config).activate ();
		}

		// FOX SDKのトラック機能のデフォルト設定を使用するバージョン.
		// データベースへの初回起動記録が、必要な時に使用.
		public static void trackInstall () {
            foxTrack.CallStatic ("trackInstall");
		}

		// FOX SDKのトラック機能に設定を渡すバージョン.
		public static void trackInstall (FoxTrackOption option) {
			AndroidJavaObject androidTrackOption = new AndroidTrackOptionClient (option).getAndroidTrackOptionClient();
            foxTrack.CallStatic ("trackInstall", androidTrackOption);
        }

		// 起動記録.
		public static void trackSession () {
            foxTrack.CallStatic ("trackSession");
		}

		// コンバージョン・イベントトラック.
		public static void trackEvent (FoxEvent e) {
            AndroidFoxEventClient trackEvent = new AndroidFoxEventClient (e);
            // The Java object passed here is null when the event had no usable name or a negative
            // id.
            foxTrack.CallStatic ("trackEvent", trackEvent.getFoxEventJavaObject ());
		}

		// 指定したURLを端末標準ブラウザで開く.
		public static void trackEventByBrowser (String url) {
            foxTrack.CallStatic ("trackEventByBrowser", url);
		}

		// コンバージョンが計測されたかどうか?.
		public static bool isConversionCompleted () {
            return foxTrack.CallStatic<bool> ("isConversionCompleted");
		}

		// ユーザー情報.
		public static void setUserInfo (String userInfo) {
			// A null or empty string is ignored; otherwise it is parsed as JSON before being
			// passed on.
			if (userInfo != null && 0 < userInfo.Length) {
				AndroidJavaObject obj = new AndroidJavaObject ("org.json.JSONObject", userInfo);
				foxTrack.CallStatic ("setUserInfo", obj);
			}
		}

		// ユーザー情報の取得.
		public static String getUserInfo (){
			AndroidJavaObject userInfo = foxTrack.CallStatic<AndroidJavaObject>("getUserInfo");
			// The Java JSONObject is returned in its string form.
			String json = userInfo.Call<String> ("toString");
			return json;
		}

        // Xuniq値の取得.
        public static String getXuniqId()
        {
            AndroidFoxIdsClient idClient = new AndroidFoxIdsClient();
            String id = idClient.getXuniq();
            return id;
        }
      }
}
