/*
 * Carries the BUID, redirect URL and opt-out flag for install tracking, and relays the Java
 * completion callback as onTrackComplete.
 */
using System;
using Galtavex.Common;

namespace Galtavex {
	// FOX SDK初期化オプション.
	// 現在は遷移先URL（広告加盟）とBUID（ブログ加盟）のセットが可能.
	public class FoxTrackOption : IFoxTrackListener
	{
        /// <summary>
        /// Starting with an empty handler lets the event be raised without a null check.
        /// </summary>
        public event EventHandler<EventArgs> onTrackComplete = (a, b) => {};

		// setBuid() メソッドで指定するユーザ識別ID.
		public String buid;

		// addRedirectUrl() メソッドに指定する遷移先URL.
		public String redirectURL;

        // 恐らくトラッキングをとめるためのoptout.
        // trueであればoptoutメソッド発火.
		public bool optout;

		void IFoxTrackListener.LoadTrackComplete (){
			onTrackComplete (this, EventArgs.Empty);
		}
	}
}
