/*
 * Wraps the Java SDK configuration object. The object is created, together with the current Unity
 * activity, only when androidAppId is positive and both key and salt are non-null; otherwise
 * foxConfig stays null and activate does nothing. Optional server URLs are copied only when set,
 * while the debug flag is always written.
 */
using System;
using UnityEngine;

namespace Galtavex.Android 
{
	// SDK初期化に関わる情報を管理するクラス.
	public class AndroidFoxConfigClient 
	{
		private AndroidJavaObject foxConfig;

		// UnityPlayer生成時にContextを参照可能.
		private AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");

		public AndroidFoxConfigClient (FoxConfig config) 
		{
			if (0 < config.androidAppId && 
				config.androidAppKey != null && 
				config.androidAppSalt != null) {
				foxConfig = new AndroidJavaObject ("co.cyberz.fox.FoxConfig",
                            currentActivity, config.androidAppId,
				                     config.androidAppKey, config.androidAppSalt);

				createFoxConfig (config);
			}
		}

		// SDKの初期化処理を完了させる.
		public void activate (){
			if (foxConfig != null) {
				foxConfig.Call ("activate");
			}
		}

		// SDKの初期化時に、詳細設定を反映させる.
		private void createFoxConfig (FoxConfig config){
			if (config.serverUrl != null) {
				foxConfig.Set<String> ("serverUrl", config.serverUrl);
			}

			if (config.analyticsServerUrl != null) {
				// The Java field is named aServerUrl, not analyticsServerUrl.
				foxConfig.Set<String> ("aServerUrl", config.analyticsServerUrl);
			}

			foxConfig.Set<bool> ("isDebug", config.isDebug);
		}
	}
}
