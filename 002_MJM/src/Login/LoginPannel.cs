/*
 * Builds the login window with ID and password fields and a login button, keeping the typed text
 * in editData through change listeners. When the button's push animation ends, requestLogin
 * creates the login request sequence at most once. The owner reads NextSequence and IsProcessing
 * to move on and calls Dispose to free the widgets.
 */
using System;
using DraveBex;
using DraveBex.FileSets.MENU;
using MJM.Sequence;
using Regist;

namespace Login
{
	/// <summary>
	/// ID・パスワードを入力してログインするパネル。
	/// ログインボタンが押されると（または自動ログイン指定時は表示してすぐ）入力内容でログインリクエストへ進む。
	/// </summary>
	internal class LoginPannel : IDisposable
	{
		private AEPlayer window;
		private AEWidget.AEWidgetTextField idField;
		private AEWidget.AEWidgetTextField passwordField;
		private AEWidget.LoopPushMarkerButton loginButton;
		private LoginSequenceManager parent;

		/// <summary>
		/// 入力中のID・パスワード
		/// </summary>
		private LoginData editData;

		/// <summary>
		/// 入力内容を反映したアカウント情報（元のアカウント情報が無い場合は新しく作る）
		/// </summary>
		public AccountData EditedAccountData { get; private set; }

		/// <summary>
		/// ログインへ進む処理中か
		/// </summary>
		public bool IsProcessing { get; private set; }

		/// <summary>
		/// 次のシーケンス（決まるまではnull）
		/// </summary>
		public SequenceBase<LoginSequenceManager> NextSequence { get; private set; }

		public LoginPannel(AccountData data, LoginSequenceManager parent, LoginData editData, bool isAutoLogin)
		{
			this.parent = parent;
			// A null editData becomes an empty ID and password, so the fields start blank and
			// requestLogin waits until both are typed.
			this.editData = editData ?? new LoginData { ID = string.Empty, Password = string.Empty };
			// EditedAccountData is never null: without account data a fresh AccountData is made.
			EditedAccountData = (data == null) ? new AccountData() : new AccountData(data);

			window = AEItemCreator.CreateAEPlayar(LOGIN.CompList.WINDOW_LOGIN, LOGIN.FileSet, parent.UserScreen);
			window.priority = 1;
			window.Pause();

			idField = new AEWidget.AEWidgetTextField(LOGIN.FileSet, LOGIN.CompList.TEXTFIELD, 2, parent.UserScreen, "MAIN__TEXT", "LOOP", "INPUT");
			idField.WriteTargetText = this.editData.ID;
			// Each change writes the field's text back to editData, which requestLogin reads
			// later.
			idField.OnTextChange.AddEventListener((System.Object sender) => { this.editData.ID = idField.WriteTargetText; });
			snap("TEXTFIELD_ID__POS", idField.transform);

			passwordField = new AEWidget.AEWidgetTextField(LOGIN.FileSet, LOGIN.CompList.TEXTFIELD, 2, parent.UserScreen, "MAIN__TEXT", "LOOP", "INPUT");
			passwordField.Secure = true;
			passwordField.WriteTargetText = this.editData.Password;
			passwordField.OnTextChange.AddEventListener((System.Object sender) => { this.editData.Password = passwordField.WriteTargetText; });
			snap("TEXTFIELD_PASS__POS", passwordField.transform);

			loginButton = new AEWidget.LoopPushMarkerButton(LOGIN.FileSet, LOGIN.CompList.BUTTON_LOGIN, 4, parent.UserScreen);
			snap("BUTTON_LOGIN__POS", loginButton.transform);
			loginButton.OnPush.AddEventListener((System.Object sender) => {
				SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
			});
			// Login starts only after the push animation ends; the push itself just plays the
			// sound.
			loginButton.OnPushAnimEnded.AddEventListener((System.Object sender) => { requestLogin(); });

			// 利用規約に同意して戻ってきた場合などは入力済みの内容ですぐにログインする
			if (isAutoLogin) {
				requestLogin();
			}
		}

		private void snap(string layerName, UnityEngine.Transform target)
		{
			// A missing position layer leaves the widget where it was created instead of failing.
			if (AEFunctions.FindLayer(window, layerName) != null) {
				AEFunctions.SnapToAELayer(window, layerName, target);
			}
		}

		/// <summary>
		/// ID・パスワードが入力されていればログインリクエストへ進む
		/// </summary>
		private void requestLogin()
		{
			// Stops a second request, for example an auto login followed by a button press.
			if (IsProcessing || NextSequence != null) {
				return;
			}
			// With either value empty the press does nothing and shows no message.
			if (string.IsNullOrEmpty(editData.ID) || string.IsNullOrEmpty(editData.Password)) {
				return;
			}

			IsProcessing = true;
			// Passes a new LoginData built from editData's current values, so later typing does
			// not change this request object.
			NextSequence = RequestLoginSequence.Create(
				new LoginData { ID = editData.ID, Password = editData.Password, AccountType = editData.AccountType, IsForceLogin = editData.IsForceLogin },
				EditedAccountData, parent);
		}

		public void Update()
		{
		}

		public void Dispose()
		{
			// Frees the widgets in reverse order of creation, the window last, clearing each
			// reference so a second Dispose does nothing.
			if (loginButton != null) { loginButton.Dispose(); loginButton = null; }
			if (passwordField != null) { passwordField.Dispose(); passwordField = null; }
			if (idField != null) { idField.Dispose(); idField = null; }
			if (window != null) { window.Dispose(); window = null; }
		}
	}
}
