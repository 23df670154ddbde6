/*
 * Uploads a result for a game that was cut short, tells the player, then goes to the menu. OnEntry
 * builds an empty result and reads the saved mid-game and error game files for the logged-in ID.
 * It sends all of this with onReceive as the callback. onReceive picks the next sequence, and
 * IsFinish waits until it is set.
 */
using MJM;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.PlayCertify;
using MJM.Sequence;
using BribeVex;

namespace Login
{
	internal class PlayResultRecoverySequence : RecoverySequenceBase
	{
		private SequenceBase<LoginSequenceManager> next = null;

		public PlayResultRecoverySequence(RecoveryData data, LoginSequenceManager parent)
				: base(data, parent)	
		{
		}

		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override void OnEntry()
		{
			GameMode gameMode = (GameMode)SpAPI.GetGameMode();
			System.Collections.Generic.List<string> prm = new System.Collections.Generic.List<string>();
			PlayResultData result = new PlayResultData() {
				record = new PlayResultData.PlayRecord(),
				result = new PlayResultData.PlayResult (),
				style = new PlayResultData.PlayStyle(),
				misc = new PlayResultData.MiscRecord()
			};

			// The parameter list holds a single "0" and force_end is cleared. The character ID is
			// empty, the appearance type is 0 and the piece list is empty.
			prm.Add("0");
			result.result.force_end = false;
			GameResultSendData sendData = new GameResultSendData();


			// Both file names come from the session's LoginID, so the session data must already be
			// set.
			MidGameDataForRecovery middle = MidGameDataForRecovery.ReadFromFile(Util.getMiddleGameFileName(NetworkSessionManager.sessionData.LoginID));
			MidGameDataForRecovery error  = MidGameDataForRecovery.ReadFromFile(Util.getErrorGameFileName(NetworkSessionManager.sessionData.LoginID));

			string startMatchingResultCharaID = string.Empty;
			int startMatchingResultAppearanceType = 0;
			string startTimeString = SpAPI.GetStartTimeString();
			// This upload sets the retry flag, clears the disconnect flag and passes the optional
			// int as null.
			bool requestGameResultRetryFlag = true;
			bool requestDisconnectFlag = false;

			ApplicationServerAPI.RequestUploadGameResult(startMatchingResultCharaID, startMatchingResultAppearanceType, startTimeString, gameMode, prm, result, sendData, new System.Collections.Generic.List<PaiData>(), new ReceiveUploadGameResultCallback(onReceive), default(System.Nullable<int>), middle, error, requestGameResultRetryFlag, requestDisconnectFlag);
		}

		public void onReceive(bool success, System.Net.HttpStatusCode statusCode, bool isApply, GameResultReceiveData receiveData)
		{
			if (success)
			{
                string message;

                // A non-empty server message replaces the default notice; null and empty strings
                // both fall back to it.
                if (receiveData.ForceResultMessage != null && receiveData.ForceResultMessage.Length > 0) {
                        message = receiveData.ForceResultMessage;
                }else{
		                message = "前回のプレイ結果は履歴で確認できます。";
                }

				// On success the message dialog leads into a popup decorator with a one-second
				// span, which then leads into the menu scene load.
				next = new MessageDialogSequence<LoginSequenceManager>(message
						, new PopupWindowDecorator<LoginSequenceManager>(new LoadLevelWithResourceSequence(MJM.SceneName.Menu, parent)
							, "認証ＯＫ"
							, new System.TimeSpan(0, 0, 1)
							, parent)
						, parent);
			}
			else
			{
				// Failure returns to login entry; statusCode and isApply are not checked on this
				// path.
				next = new MessageDialogSequence<LoginSequenceManager>("通信に失敗しました。"
						, new EntryLoginSequence(parent)
						, parent);
			}
		}

		public override bool IsFinish()
		{
			return next != null;
		}
	}
}
