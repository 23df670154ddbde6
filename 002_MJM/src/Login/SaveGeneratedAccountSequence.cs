/*
 * Stores an account generated by the server in the local account file, then loads the Regist
 * scene. All of this happens inside OnEntry. It reads the existing file and keeps its contents if
 * present, sets AutoRegistData from the new ID and password, and writes the file back.
 */
using UnityEngine;
using LoginType = Regist.AccountData.AccountType;
using RegistData = Regist.AccountData.RegistData;
using MJM.Sequence;

namespace Login
{
	/// <summary>
	/// 生成されたアカウントの保存
	/// </summary>
	internal class SaveGeneratedAccountSequence : LoginSequenceBase
	{
		#region private member
		private LoginData data = null;
		private SequenceBase<LoginSequenceManager> next = null;
		#endregion

		#region Unity
		private SaveGeneratedAccountSequence(LoginData loginData, LoginSequenceManager parent)
		: base(null, parent)
		{
			data = loginData;
		}

		#endregion

		#region SequenceBase
		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return next;
		}

		protected override bool isFinish()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			// Loading, building and saving all sit inside the try. Any exception therefore shows a
			// save-failure dialog and returns to new registration instead of loading the Regist
			// scene.
			try
			{
				Regist.AccountData accountData = null;
				Regist.AccountFileReader fileReader = new Regist.AccountFileReader();
				fileReader.Load();
				// If the file exists, its other settings are kept and only AutoRegistData is
				// replaced. If it is missing, fresh data is created with RememberMe on.
				if (fileReader.Exist)
				{
					// 変更前のデータにオートのID登録があればそれを引き継ぐ
					accountData = fileReader.Data;
				}
				else
				{
					// このファイルにはオートのID登録のみがあり、常に登録＋ログインの状態とする
					accountData = new Regist.AccountData() { RememberMe = true };
				}
				// The generated account is recorded with IsLastCertifyOK set to true.
				accountData.AutoRegistData = new Regist.AccountData.RegistData { LoginID = data.ID, Password = data.Password, IsLastCertifyOK = true };

				// ファイル保存
				Regist.AccountFileWriter fileWriter = new Regist.AccountFileWriter();
				fileWriter.Save(accountData);
				next = new LoadLevelSequence<LoginSequenceManager>(MJM.SceneName.Regist, parent);
			}
			catch (System.Exception)
			{
				// 保存失敗のダイアログを表示
				next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("Failed to save account!", NewLoginSequence.Create(parent), parent);
			}
		}

		#endregion
//-------------

		#region public static member
		static public SequenceBase<LoginSequenceManager> Create(LoginData loginData, LoginSequenceManager parent)
		{
			return new MJM.Sequence.BusyAuthDecorator<LoginSequenceManager>(new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>((new  SaveGeneratedAccountSequence(loginData, parent)), parent), parent );
		}
		#endregion
	}

}
