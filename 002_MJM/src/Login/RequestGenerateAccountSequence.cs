/*
 * Asks the application server to create a new account. When the network settings report offline,
 * it first fetches the application server URL and only then sends the request. onResponse turns
 * the result into next. Create wraps it in OfficialInfoButtonDecorator and then in
 * BusyAuthDecorator.
 */
using UnityEngine;
using MJM.Sequence;

namespace Login
{
	/// <summary>
	/// ID生成リクエスト
	/// </summary>
	internal class RequestGenerateAccountSequence : LoginSequenceBase
	{
		#region private member
		private SequenceBase<LoginSequenceManager> next = null;
		#endregion

		#region Unity
		private RequestGenerateAccountSequence(LoginSequenceManager parent)
		:base( null, parent )
		{
		}

		#endregion

		#region SequenceBase
		protected override SequenceBase<LoginSequenceManager > createNextSequence ()
		{
			return next;
		}

		protected override bool isFinish ()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			if( MJM.Network.Settings.IsOnline == false )
			{
				// The loading effect count goes up by one here and down by one in the callback on
				// both paths. The decrement runs right after the request starts, so the effect
				// covers only the URL lookup.
				MJM.Item.ItemDispUtil.addNowLoadingEffect(1);
				MJM.Network.GetAppServerURL.GetApplicationURL(
					(bool _success, System.Net.HttpStatusCode status) => {
						if (_success) {
							MJM.Network.ApplicationServerAPI.RequestGenerateAccount(onResponse);
						} else {
							// A failed URL lookup returns to a new registration screen without
							// showing a dialog.
							next = NewLoginSequence.Create( parent );
						}
						MJM.Item.ItemDispUtil.decNowLoadingEffect(1);
					}, true);
			}
			else
			{
				MJM.Network.ApplicationServerAPI.RequestGenerateAccount(onResponse);
			}
		}

		#endregion

		// 通信終了
		void onResponse(bool success, System.Net.HttpStatusCode statusCode, string mjmID, string password)
		{
			// A false success flag, or any status other than 200 OK, counts as failure. It shows a
			// dialog before returning to new registration.
			if (!success || statusCode != System.Net.HttpStatusCode.OK) {
				// 生成失敗
				next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。", NewLoginSequence.Create(parent), parent);
			} else {
				next = SaveGeneratedAccountSequence.Create(new LoginData { ID = mjmID, Password = password, AccountType = Regist.AccountData.AccountType.MJM_ID }, parent);
			}
		}


		#region public static member
		public static SequenceBase<LoginSequenceManager> Create(LoginSequenceManager parent)
		{
			return new MJM.Sequence.BusyAuthDecorator<LoginSequenceManager>(new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>(new RequestGenerateAccountSequence(parent), parent ), parent );
		}
		#endregion
	}

}
