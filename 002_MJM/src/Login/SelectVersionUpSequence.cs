/*
 * Shows the version-too-old dialog with the server's message. Any button push ends the sequence,
 * and a new LoadRegistDataSequence follows. Create wraps it in OfficialInfoButtonDecorator.
 */
using MJM.Sequence;

namespace Login
{
	/// <summary>
	/// バージョンを上げる選択ダイアログ
	/// </summary>
	internal class SelectVersionUpSequence : LoginSequenceBase
	{
		#region private member
		private string message;
		private MJM.SystemUI.VersionOldDialog dialog;
		private bool isDialogFinish;
		#endregion

		#region SequenceBase
		protected SelectVersionUpSequence(Regist.AccountData data, string message, LoginSequenceManager parent) : base(data, parent)
		{
			this.message = message;
		}

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			// Builds a new LoadRegistDataSequence on each call instead of keeping one in a field.
			return LoadRegistDataSequence.Create(parent);
		}

		protected sealed override bool isFinish()
		{
			return isDialogFinish;
		}

		public override void OnEntry ()
		{
			base.OnEntry ();

			dialog = new MJM.SystemUI.VersionOldDialog(message);
			dialog.OnPush.AddOnceEventListener(
				(MJM.SystemUI.MessageDialog.ButtonType btn) => {
					// The pushed button is ignored, so every choice leads to the same next
					// sequence.
					isDialogFinish = true;
				}
			);
		}

		public override void OnExit()
		{
			base.OnExit();

			// The dialog is created in OnEntry, so OnExit expects OnEntry to have run.
			dialog.Dispose();
		}
		#endregion

		static public SequenceBase<LoginSequenceManager> Create(Regist.AccountData data, string message, LoginSequenceManager parent)
		{
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>((new SelectVersionUpSequence(data, message, parent)), parent);
		}
	}
}
