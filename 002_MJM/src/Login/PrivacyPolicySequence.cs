/*
 * Shows the privacy policy for acceptance, then restarts the login step that led here. When web
 * views are supported it opens a PrivacyPolicyWindow and waits for it. Otherwise it opens the
 * external browser and finishes at once, since no window exists. Create records the previous
 * sequence's type, which selects the next step: NewLoginSequence again, or LoginButtonSequence
 * with the account data.
 */
using UnityEngine;
using Regist;
using MJM;
using MJM.Sequence;
using DraveBex;
using MJM.OfficialInfo;
using DLFileList;
using MJM.Network;
using MJM.Banner;



namespace Login
{
	/// <summary>
	/// プライバシーポリシー権受諾のシーケンス
	/// </summary>
	class PrivacyPolicySequence : LoginSequenceBase
	{	
		private PrivacyPolicyWindow window;

		private System.Type prevSeqType;

		private PrivacyPolicySequence( System.Type type, AccountData data, LoginSequenceManager parent )
			: base( data, parent )
		{
			prevSeqType = type;
		}

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			// NewLoginSequence is rebuilt from the manager alone and does not receive accountData.
			if( prevSeqType == typeof( NewLoginSequence ) ) {
				return NewLoginSequence.Create( parent );
			}
			if( prevSeqType == typeof( LoginButtonSequence ) ) {
				return LoginButtonSequence.Create( accountData, parent );
			}
			// Any unrecognised type also falls back to LoginButtonSequence.
			return LoginButtonSequence.Create( accountData, parent );
		}

		protected override bool isFinish()
		{
			if( window == null ) {
				return true;
			}
			return window.IsFinish;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			if( WebView.IsWebViewSupported ) {
				window = new PrivacyPolicyWindow(  );
			}
			else {
				PrivacyPolicyWindow.OpenBrowser();
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			if( window != null ) {
				window.Dispose();
				// Nulling after disposal keeps a second OnExit from disposing the window again.
				window = null;
			}
		}

		//---------------------------------------------------

		public static SequenceBase<LoginSequenceManager> Create( System.Type prevSeqType, AccountData data, LoginSequenceManager parent )
		{
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>( new PrivacyPolicySequence( prevSeqType, data, parent ), parent );
		}
	}
}
