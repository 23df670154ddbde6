/*
 * Asks whether to log in anyway after a warning penalty. An OK/Cancel dialog appears on entry, and
 * onDialogButtonPushed decides next from the pushed button. Subclasses may override that method,
 * while isFinish and createNextSequence are sealed to the next field.
 */
using MJM.Sequence;
using Regist;
using AEWidget.Generic;
using MJM.SystemUI;

namespace Login
{
	/// <summary>
	/// 警告ペナルティ強制ログインシーケンス
	/// </summary>
	internal class SelectForceLoginSequence : LoginSequenceBase
	{
		protected SequenceBase<LoginSequenceManager> next;
		protected LoginData loginData;
		private MessageDialog dialog;
		private string message, oneTimeKey;

		#region MJM.Sequence
		protected SelectForceLoginSequence(LoginData loginData, string message, AccountData data, LoginSequenceManager parent, string oneTimeKey) : base(data, parent )
		{
			this.message = message;
			this.loginData = loginData;
			this.oneTimeKey = oneTimeKey;
		}

		protected sealed override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return next;
		}

		protected sealed override bool isFinish()
		{
			return ( next != null );
		}

		public override void OnEntry ()
		{
			base.OnEntry ();

			dialog = new MessageDialog(message, MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel);
			dialog.OnPush.AddOnceEventListener(
				(MessageDialog.ButtonType btn) => onDialogButtonPushed(btn)
			);
		}

		public override void OnExit()
		{
			base.OnExit();
			dialog.Dispose();
		}
		#endregion

		protected virtual void onDialogButtonPushed(MessageDialog.ButtonType btn)
		{
			// OK retries with force login; any other button, Cancel included, returns to
			// LoadRegistDataSequence.
			if (btn == MessageDialog.ButtonType.OK)
			{
				// 強制ログインで再リクエスト
				loginData.IsForceLogin = true;

				// IsForceLogin was set on the shared LoginData object itself. This then sends a
				// new request with the stored one-time key, which may be null.
				next = RequestLoginSequence.Create(loginData, accountData, oneTimeKey, parent);
			}
			else
			{
				// キャンセルの場合はID入力を促す
				next = LoadRegistDataSequence.Create(parent);
			}
		}

		/// <summary>
		/// oneTimeKey defaults to null, and RequestLoginSequence then passes that null to its
		/// LoginAgent.
		/// </summary>
		static public SequenceBase<LoginSequenceManager> Create(LoginData loginData, string message, AccountData data, LoginSequenceManager parent, string oneTimeKey = null)
		{
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>((new SelectForceLoginSequence(loginData, message, data, parent, oneTimeKey)), parent);
		}
	}
}
