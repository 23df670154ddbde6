/*
 * Implements the Java TrackingStateListener interface as a proxy. A Java onComplete call is
 * matched by method name and forwarded to the listener's LoadTrackComplete.
 */
using Galtavex.Common;
using UnityEngine;

namespace Galtavex.Android {
	// Foxのトラッキング処理コールバック関係.
	class TrackingStateListener : AndroidJavaProxy
	{
		private IFoxTrackListener listener;

		internal TrackingStateListener(IFoxTrackListener listener)
		: base("co.cyberz.fox.FoxTrackOption$TrackingStateListener")
		{
			this.listener = listener;
		}

		void onComplete(){
			listener.LoadTrackComplete ();
		}
	}
}
