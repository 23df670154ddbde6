/*
 * Public entry point for tracking: every static method forwards to FoxTrackPluginAndroid and
 * writes a debug log line. Actions log after the plugin call returns, so the line appears only if
 * the call did not throw. The getters for user info and xuniq log before the call, because its
 * result is returned directly, and isConversionCompleted logs nothing.
 */
using System;
using Galtavex.Android;

namespace Galtavex {

    public class Fox
    {

        public Fox ()
        {
        }

        public static void activate (FoxConfig config){
            // The plugin skips an incomplete config without error, yet this log line is still
            // written.
            FoxTrackPluginAndroid.activate (config);
			UnityEngine.Debug.Log( "FOX-LIB activate" );
        }

        public static void trackInstall () {
            FoxTrackPluginAndroid.trackInstall ();
			UnityEngine.Debug.Log( "FOX-LIB onLaunch" );
        }

        public static void trackInstall (FoxTrackOption option) {
            FoxTrackPluginAndroid.trackInstall (option);
			UnityEngine.Debug.Log( "FOX-LIB onLaunch with options" );
        }

        public static void trackSession () {
            FoxTrackPluginAndroid.trackSession ();
			UnityEngine.Debug.Log( "FOX-LIB session" );
        }

        public static void trackEvent (FoxEvent foxEvent) {
            FoxTrackPluginAndroid.trackEvent (foxEvent);
			UnityEngine.Debug.Log( "FOX-LIB sendEvent" );
        }

        public static void trackEventByBrowser (String url) {
			FoxTrackPluginAndroid.trackEventByBrowser (url);
			UnityEngine.Debug.Log( "FOX-LIB launch external browser" );
        }

        public static bool isConversionCompleted () {
            return FoxTrackPluginAndroid.isConversionCompleted ();
        }

        public static void setUserInfo (String userInfo) {
			FoxTrackPluginAndroid.setUserInfo (userInfo);
			UnityEngine.Debug.Log( "FOX-LIB set user info" );
        }

        public static String getUserInfo () {
			UnityEngine.Debug.Log( "FOX-LIB get user info" );
			return FoxTrackPluginAndroid.getUserInfo ();
        }

        public static String getXuniqId() {
            UnityEngine.Debug.Log("FOX-LIB get xuniq id");
            return FoxTrackPluginAndroid.getXuniqId();
        }
    }
}
