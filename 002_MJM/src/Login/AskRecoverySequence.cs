/*
 * Asks the application server how an unfinished earlier game should be settled, then picks the
 * login step that follows from the answer. OnEntry sends the request and at once shuts down the
 * match session. The reply later arrives in onReceive, which sets next. The sequence counts as
 * finished once next is set, and CreateNextSequence hands next back.
 */
using MJM.Network;
using MJM.Sequence;
using BribeVex;

namespace Login
{
	internal class AskRecoverySequence : RecoverySequenceBase
	{
		private SequenceBase<LoginSequenceManager> next = null;

		public AskRecoverySequence(RecoveryData data, LoginSequenceManager parent)
				: base(data, parent)	
		{
		}
		
		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public void onReceive(bool success, System.Net.HttpStatusCode statusCode, MJM.Network.Login.RecoverStatusCode recoverStatus, string oneTimeKey)
		{
			
			// A failed transport or any HTTP status other than OK shows error 1100 and returns to
			// login entry, before recoverStatus is looked at.
			if (success == false || statusCode != System.Net.HttpStatusCode.OK ) {
				next = new MessageDialogSequence<LoginSequenceManager>(
						"サーバーが応答しません。\n1100",
						new EntryLoginSequence(parent),parent);
			} else {
				// NO_COUNT and FORCE_END both let the player confirm a forced login with the
				// one-time key. They differ only in the message: the earlier game is either not
				// counted or scored as last place.
				if (recoverStatus == MJM.Network.Login.RecoverStatusCode.NO_COUNT) {
					next = SelectForceLoginSequence.Create(
							recoveryData.loginData,
							"前回の試合が正常に終了していません。\nこのままLOGINすると前回の試合結果はノーカウ\nントとなります。宜しいですか？",
							recoveryData.accountData, parent,oneTimeKey);
				} else if (recoverStatus == MJM.Network.Login.RecoverStatusCode.FORCE_END) {
					next = SelectForceLoginSequence.Create(
							recoveryData.loginData,
			        		"前回の試合が正常に終了していません。\nこのままLOGINすると前回の試合結果は最下位と\nして処理されます。宜しいですか？",
							recoveryData.accountData, parent,oneTimeKey);
				} else if (recoverStatus == MJM.Network.Login.RecoverStatusCode.FORCE_RESULT) {
					// FORCE_RESULT goes on to upload a result for the earlier game.
					next = new PlayResultRecoverySequence(recoveryData,parent);
				} else if (recoverStatus == MJM.Network.Login.RecoverStatusCode.ERROR) {
					next = new MessageDialogSequence<LoginSequenceManager>(
						"サーバーが応答しません。\n1101",
						new EntryLoginSequence(parent),parent);
				} else if (MJM.Network.Login.RecoverStatusCode.Unknown == recoverStatus) {
					next = new MessageDialogSequence<LoginSequenceManager>(
						"サーバーが応答しません。\n1102",
						new EntryLoginSequence(parent),parent);
				}
			}
		}
		
		public override void OnEntry()
		{
			// The error kind, set earlier by StartRecoverySequence, is sent as its enum name. The
			// answer comes back through onReceive.
			ApplicationServerAPI.RequestRecoverStatus(
				recoveryData.errorKind.ToString(), 
				new MJM.Network.Login.ReceiveRecoverStatusCallback(this.onReceive));

			// These calls run right after sending, without waiting for the reply, and end the
			// match session and its matching info.
			SpAPI.Finish();
			SpAPI.DeleteMatchingInfo();
			SpAPI.SetVsNetwork( false );			// 通信終了
		}

		public override bool IsFinish()
		{
			return next != null;
		}
	}
}
