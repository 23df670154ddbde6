/*
 * Shows an error message in a dialog with a single OK button. Once OK is pushed, control goes back
 * to the sequence passed as prev. The class derives from SequenceBase directly, so it overrides
 * the public CreateNextSequence and IsFinish. Create wraps it in OfficialInfoButtonDecorator.
 */
using MJM.Sequence;
using MJM.SystemUI;
using AEWidget.Generic;

namespace Login
{
	/// <summary>
	/// ログインエラー表示
	/// ダイアログを表示して次の画面に遷移する
	/// </summary>
	internal class LoginErrorSequence : MJM.Sequence.SequenceBase<LoginSequenceManager>
	{
		#region private member
		private SequenceBase<LoginSequenceManager> next = null;
		private SequenceBase<LoginSequenceManager> prev = null;
		private MessageDialog dialog = null;
		private string message = string.Empty;
		#endregion

		#region Unity
		protected LoginErrorSequence(string message, SequenceBase<LoginSequenceManager> prev, LoginSequenceManager parent) : base(parent)
		{
			this.message = message;
			this.prev = prev;
		}
		#endregion

		#region SequenceBase
		public override SequenceBase<LoginSequenceManager > CreateNextSequence ()
		{
			return next;
		}

		public override bool IsFinish ()
		{
			return next != null;
		}

		public override void OnEntry ()
		{
			base.OnEntry ();

			dialog = new MessageDialog( message, MessageDialog.ButtonType.OK );
			dialog.OnPush.AddOnceEventListener(
				(MessageDialog.ButtonType button) => {
					// IsFinish only turns true when next holds a sequence, so finishing depends on
					// prev being non-null.
					next = prev;
				} );
		}

		public override void OnExit ()
		{
			base.OnExit ();
			// The dialog is created in OnEntry, so this assumes OnEntry ran first.
			dialog.Dispose ();
		}
		#endregion

		#region public static member
		static public MJM.Sequence.SequenceBase<LoginSequenceManager> Create(string message, SequenceBase<LoginSequenceManager> prev, LoginSequenceManager parent)
		{
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>((new LoginErrorSequence(message, prev, parent)), parent);
		}
		#endregion
	}

}
