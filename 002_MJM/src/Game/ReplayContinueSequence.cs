/*
 * After a replay ends, shows a "play again" dialog and chooses the next sequence from the answer.
 * The first onUpdate opens the dialog and moves to WAIT_DIALOG, so the dialog is created only
 * once. After that nothing changes until the callback. OK sets the restart flags and picks
 * StartGameSequence; any other button picks QuitReplaySequence. Either answer disposes the dialog
 * and sets _isFinish.
 */
using Game.Console;

namespace Game
{
	class ReplayContinueSequence : GameSequenceBase
	{
		MJM.Sequence.SequenceBase<GameSequenceManager> next;
		MJM.SystemUI.MessageDialog restartDialog;

		enum Step {
			INIT_DIALOG,
			WAIT_DIALOG,
			FINISH
		}
		Step replay_step;
		bool _isFinish = false;

		public ReplayContinueSequence(GameSequenceManager parent) : base(parent) {
		}

		override public void OnEntry()
		{
			base.OnEntry();
			// Both are reset on entry, so a reused instance opens the dialog again.
			replay_step = Step.INIT_DIALOG;
			_isFinish = false;
		}

		override public void OnExit()
		{
			base.OnExit();
		}

		protected override void onUpdate()
		{
			switch (replay_step) {
			case Step.INIT_DIALOG:
				MJM.SequenceAuthController.SkipManager.SkipEnd();
				restartDialog = new MJM.SystemUI.MessageDialog("もう一度再生しますか？", new MJM.SystemUI.MessageDialog.ButtonType[] {
					MJM.SystemUI.MessageDialog.ButtonType.OK,
					MJM.SystemUI.MessageDialog.ButtonType.Cancel,
				});
				restartDialog.OnPush.AddOnceEventListener(
					delegate (MJM.SystemUI.MessageDialog.ButtonType btn) {
						if (btn == MJM.SystemUI.MessageDialog.ButtonType.OK) {
							GameConsole.IsRestartReplayRequested = false;
							GameConsole.IsReplayRestarting = true;
							next = new StartGameSequence(parent);
						} else {
							next = new QuitReplaySequence(parent);
						}

						if (restartDialog != null) {
							restartDialog.Dispose();
							restartDialog = null;
						}
						
						_isFinish = true;
						replay_step = Step.FINISH;
					}
				);
				replay_step = Step.WAIT_DIALOG;
				break;
			case Step.WAIT_DIALOG:
				break;
			case Step.FINISH:
				break;
			}
		}

		override protected bool isFinish() {
			return _isFinish;
		}

		override protected MJM.Sequence.SequenceBase<GameSequenceManager> createNextSequence() {
			if (next != null) { return next; }
			// Reached only if the sequence finishes without a dialog answer.
			return new QuitReplaySequence(parent);
		}
	}
}
