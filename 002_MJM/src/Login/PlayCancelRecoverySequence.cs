/*
 * Cancels the interrupted play on the server with reason RECOVERY. On success it goes to the menu
 * scene; otherwise it shows a communication-failure dialog that returns to login entry. onReceive
 * sets next, which ends the sequence.
 */
using MJM.Sequence;
using MJM.Network;

namespace Login
{
	internal class PlayCancelRecoverySequence : RecoverySequenceBase
	{
		SequenceBase<LoginSequenceManager> next = null;
		
		public PlayCancelRecoverySequence(RecoveryData data, LoginSequenceManager parent)
				: base(data, parent)
		{
		}

		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override void OnEntry()
		{
			ApplicationServerAPI.RequestPlayCancel(MJM.Network.Playdata.PlayCancelReason.RECOVERY,
				new MJM.Network.Playdata.ReceivePlayCancelCallback(this.onReceive));
		}

		public void onReceive(bool success, System.Net.HttpStatusCode statusCode
				, MJM.Network.Playdata.PlayCancelStatusCode playCancelStatusCode)
		{
			// Only the success flag decides the branch; statusCode and playCancelStatusCode are
			// not read.
			if (success)
			{
				next = new LoadLevelWithResourceSequence(MJM.SceneName.Menu, parent);
			}
			else
			{
				next = new MessageDialogSequence<LoginSequenceManager>("通信に失敗しました。"
						, new EntryLoginSequence(parent),parent);
			}
		}

		public override bool IsFinish()
		{
			return next != null;
		}
	}
}
