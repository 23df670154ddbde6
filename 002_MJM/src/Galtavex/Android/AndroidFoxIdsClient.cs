/*
 * Reads the xuniq identifier through the Java Ids class, passing the current Unity activity. Both
 * Java handles are static: they are created once, when the class is first used, and shared by
 * every instance.
 */
using System;
using UnityEngine;

namespace Galtavex.Android 
{
	// Xuniqの値を保持するクラス.
	public class AndroidFoxIdsClient 
	{
        private const string KEY_XUNIQ = "xuniq";

        private static AndroidJavaObject foxIds = new AndroidJavaObject ("co.cyberz.fox.extra.Ids");
        private static AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");
        
		public AndroidFoxIdsClient () 
		{
            
		}

        public string getXuniq () {
            return foxIds.CallStatic<String>("get", currentActivity, KEY_XUNIQ);
        }
	}

}
