/*
 * Cancels a match. On entry it sends a play-cancel request with the given reason, tears down the
 * versus network state if it is active, deletes the matching info, turns off the default table and
 * paints the camera background black. The step finishes only when the server response reaches
 * onReceive. It then moves to the Menu scene, or, if the request failed, to a message dialog
 * followed by the Login scene. The static IsBusy stays true from OnEntry until OnExit.
 */
using System.Net;
using MJM.Network.Playdata;
using MJM.Sequence;

namespace Matching
{
    class MatchingCancelSequence : MJM.Sequence.SequenceBase<MatchingSequenceManager>
	{
		/// <summary>
		/// Shared by all instances; true while any cancel step is between OnEntry and OnExit.
		/// </summary>
		public static bool IsBusy = false;

		private bool isFinish = false;
		private MJM.Sequence.SequenceBase<MatchingSequenceManager> next = null;
		private PlayCancelReason cancelReason = PlayCancelReason.Unknown;

		public MatchingCancelSequence(PlayCancelReason reason,MatchingSequenceManager parent) : base(parent)
		{
			this.cancelReason = reason;
		}

		public override bool IsFinish()
		{
			// Remains false until onReceive runs, so the step waits as long as the response takes.
			return isFinish;
		}

		public override SequenceBase<MatchingSequenceManager> CreateNextSequence()
		{
			// After a successful response `next` is still null, so control goes to the Menu scene.
			if (next != null) { return next; }
			return new LoadLevelSequence<MatchingSequenceManager>(MJM.SceneName.Menu, parent);

		}

		public override void OnEntry()
		{
			// 二重処理の防止
			IsBusy = true;

			base.OnEntry();
			// マッチングキャンセル処理
			MJM.Network.ApplicationServerAPI.RequestPlayCancel(
				this.cancelReason,
				this.onReceive
			);

			// The network teardown runs only when versus networking is on, and leaves it switched
			// off.
			if (BribeVex.SpAPI.IsVsNetwork())
			{
				BribeVex.SpAPI.Finish(false);
				BribeVex.SpAPI.ClrVsPlayerData();
				BribeVex.SpAPI.ClrBusyAuth();
				BribeVex.SpAPI.SetVsNetwork(false);
			}

			BribeVex.SpAPI.DeleteMatchingInfo();

			DispManager.deactivateDefaultTaku();

			DispManager.setMainCameraBgColor(UnityEngine.Color.black);
		}

		/// <summary>
		/// マッチングキャンセルのレスポンス
		/// </summary>
		public void onReceive(bool success, HttpStatusCode statusCode, PlayCancelStatusCode playCancelStatusCode)
		{
			if (success)
			{
				//通信成功
			}
			else
			{
				//通信失敗
				this.next = new MessageDialogSequence<MatchingSequenceManager>(
                    "通信に失敗しました。",
					new MJM.Sequence.LoadLevelSequence<MatchingSequenceManager>(MJM.SceneName.Login,parent),
					parent
				);
			}
			// Set in both branches, so a failed request still ends the step, through the dialog
			// path.
			isFinish = true;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public override void OnExit()
		{
			base.OnExit();
			// Disposes the parent's opening player if an earlier step left one, then resets
			// MatchingAEManager.
			if (this.parent.matchingAuthPlayer != null)
			{
				this.parent.matchingAuthPlayer.Dispose();
				this.parent.matchingAuthPlayer = null;
			}
			MatchingAEManager.Reset();

			IsBusy = false;
		}

	}

}
