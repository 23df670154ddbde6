/*
 * Plain settings holder. The Android client needs a positive androidAppId with non-null key and
 * salt, and writes the server URLs only when they are non-null.
 */
using System;

namespace Galtavex
{
	public class FoxConfig
	{
		public int iOSAppId;
		public String iOSAppKey;
		public String iOSAppSalt;
		public bool iOSWebViewTrackingEnabled;

		public int androidAppId;
        public String androidAppKey;
        public String androidAppSalt;
        
		public String serverUrl = null;
		public String analyticsServerUrl = null;

		public bool isDebug;

		public FoxConfig ()
		{
		}
	}
}
