/*
 * Base for the login sub-sequences. Each subclass states its own finish condition and next step,
 * but a sequence stored in this class's private next field overrides both. That field is set by a
 * banner press, by a resume or custom-URL reset while a replay URL is stored, or by replay setup,
 * which queues either the game scene or an error dialog. The class also holds the account data and
 * checks whether a stored replay URL is playable. It maps a replay's player count, length and rule
 * to a game mode before applying the rule.
 */
using UnityEngine;
using Regist;
using Sound;
using BribeVex;
using MJM;
using MJM.InAppPurchase;
using MJM.Avatar;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Event;
using MJM.Sequence;
using MJM.CardItem;
using Menu.Internal;
namespace Login
{

	/// <summary>
	/// LoginSequenceのサブシーケンスの基底型。<br />
	/// 基本的に、DBたた欠けをしたりはしない。
	/// </summary>
	/// <remarks>
	/// DBたたかない/ データ持たないが原則
	/// </remarks>
	internal abstract class LoginSequenceBase :
		SequenceBase<LoginSequenceManager>
	{
		protected AccountData accountData;
		/// <summary>
		/// Private and separate from any next field a subclass declares; when it is set, it wins in
		/// IsFinish and CreateNextSequence.
		/// </summary>
		SequenceBase<LoginSequenceManager> next;


		public LoginSequenceBase(AccountData data, LoginSequenceManager parent)
		: base(parent)
		{
			accountData = data;
		}


		/// <summary>
		/// シーケンスの終了条件を本関数で設定。
		/// ログインシーケンスの基底クラス側でシーケンスを中断したいときに、trueを返す
		/// </summary>
		protected abstract bool isFinish();

		/// <summary>
		/// 次のシーケンスを作る
		/// </summary>
		protected abstract SequenceBase<LoginSequenceManager> createNextSequence();

		/// <summary>
		/// リプレイ再生するかどうか
		/// </summary>
		/// <returns><c>true</c>, リプレイファイルのパスが設定されていた場合, <c>false</c> その他。</returns>
		protected bool isReplayRequested()
		{
			if (!PlayerPrefs.HasKey(MJM.Replay.Mobile.Settings.ReplayURLKey)) {
				return false;
			}

			if (!isUrlPossible()) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// URLがリプレイ用の形式か。
		/// </summary>
		/// <returns><c>true</c>, URLがリプレイ用だった場合, <c>false</c> その他。</returns>
		protected bool isUrlPossible()
		{
			if (PlayerPrefs.HasKey(MJM.Replay.Mobile.Settings.ReplayURLKey)) {
				return ReplayUtil.IsReplayURL(PlayerPrefs.GetString(MJM.Replay.Mobile.Settings.ReplayURLKey));
			}
			return false;
		}

		/// <summary>
		/// リプレイを再生する場合、プレイヤー数をシステム側に登録する。<br />
		/// GameInfoTableの初期化も行う。<br />
		/// リプレイファイルが入っていない場合、エラーをだす
		/// </summary>
		protected void setupReplay()
		{
			// The game scene is queued only when the mobile setup succeeds. Otherwise the method
			// returns, and the sequence carries on unless the mobile setup has already queued an
			// error dialog.
			bool isSetup = false;
			//MOBILE用リプレイ処理
			if (isReplayRequested()) {
				isSetup = setupReplay_Mobile();
			}
			if (!isSetup) {
				return;
			}

			// ルール登録
			NpcManager.createCharacters();
			AvatarUtil.Start((short)SpAPI.GetMyID());

			next = new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(MJM.SceneName.Game, parent);
		}
		/// <summary>
		/// Mobile用の設定
		/// </summary>
		private bool setupReplay_Mobile()
		{
			ReplayUtil.setUrlReplay();

			if(isUrlPossible()) {
				int playerNum = ReplayUtil.PlayerNumFromUrl(PlayerPrefs.GetString(MJM.Replay.Mobile.Settings.ReplayURLKey));
				// Any player count other than 4, for example 3, selects FreeSingle3NinHanchan; the
				// rule is then applied from the stored mode.
				if(playerNum == 4) {
					UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle4NinTonpu);
				} else {
					UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle3NinHanchan);
				}
				Game.Rule.SetRule();

				SpAPI.SetGSEReplay(true);
				SpAPI.Init(default(SpAPI.VsPlayerData), false);
			} else {
				// The unplayable URL is deleted so that EntryLoginSequence, reached after the
				// dialog, does not detect the same replay request again.
				PlayerPrefs.DeleteKey(MJM.Replay.Mobile.Settings.ReplayURLKey);
				next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("このリプレイは再生できません。", new EntryLoginSequence(parent), parent);
				return false;
			}
			return true;
		}
		/// <summary>
		/// PC用の設定
		/// </summary>
		private bool setupReplay_Windows()
		{
			// A missing path file or an unknown type clears the stored path and queues the error
			// dialog. A URL file is copied into PlayerPrefs and handled as a mobile replay, while
			// raw or binary files are handed to SpAPI directly.
			bool isSetup = true;

			if (!MJM.Replay.Windows.ReplayFilePathManager.IsExistReplayFile) {
				isSetup = false;
			}

			string file = MJM.Replay.Windows.ReplayFilePathManager.ReplayFilePath;

			MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType type = MJM.Replay.Windows.ReplayFilePathManager.CheckFileType(file);

			if (type != MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType.URL &&
				type != MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType.Raw &&
				type != MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType.Binary
				) { //Windows用リプレイ読み込み
				isSetup = false;
			}

			if (!isSetup) {
				MJM.Replay.Windows.ReplayFilePathManager.RemoveFilePath();
				next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("このリプレイは再生できません。", new EntryLoginSequence(parent), parent);
				return false;
			}

			if (type == MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType.URL) {
				var url = MJM.Replay.Windows.ReplayFilePathManager.GetURL(file);

				PlayerPrefs.SetString(MJM.Replay.Mobile.Settings.ReplayURLKey, url);
				MJM.Replay.Windows.ReplayFilePathManager.RemoveFilePath();

				return setupReplay_Mobile();
			} else if (type == MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType.Raw || type == MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType.Binary) {
				SpAPI.SetReplayFileName(file, type == MJM.Replay.Windows.ReplayFilePathManager.ReplayFileType.Raw);
				var PlayerNum = SpAPI.GetReplayNbPlayers();
				var Length = SpAPI.GetReplayLength();

				// Three players always gives FreeSingle3NinHanchan. With other counts, a length
				// equal to HANCHAN gives FreeSingle4NinHanchan and any other length gives
				// FreeSingle4NinTonpu. An M_LEAGUE rule then replaces whichever mode was chosen.
				if (PlayerNum == 3) {
					UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle3NinHanchan);
				} else if (Length == (int)Game.Rule.Length.HANCHAN) {
					UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle4NinHanchan);
				} else {
					UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle4NinTonpu);
				}

				if (SpAPI.GetReplayRule() == SpAPI.ReplayRule.M_LEAGUE) {
					UserDataManager.SetData(UserDataType.GameMode, GameMode.FreePvMLeague4NinHanchan);
				}

				Game.Rule.SetRule();

				SpAPI.SetGSEReplay(true);
				SpAPI.Init(default(SpAPI.VsPlayerData), false);
			}

			return true;
		}


		#region SequenceBase override

		sealed public override bool IsFinish()
		{
			// A next stored by this base class ends the sequence at once, whatever the subclass
			// reports.
			if (next != null) {
				return true;
			}
			return isFinish();
		}


		sealed public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			if (next != null) {
				return next;
			}
			return createNextSequence();
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// With the default property, banner presses are wired only where WebView is
			// unsupported. A press then opens the event info page with EntryLoginSequence as its
			// return, or falls back to the system browser.
			if (isAllowOpenEventInfoWeb) {
				if (parent.Banner.IsEnable && parent.Banner.IsLoaded()) {
					parent.Banner.OnPush = new AEWidget.EventHandlerObject();
					parent.Banner.OnPush.AddEventListener((sender) => {
						SoundManager.requestSystemSE(SoundDefines.SYS_SE_TOUCH_DECIDE);
						if (MJM.WebView.IsWebViewSupported) {//WebViewを使えるプラットフォームでは起動時広告を押したときログインボタンの状態に戻るように
							next = EventInfoWindowPageSequence.Create(new EntryLoginSequence(parent), parent);
						} else {//WebViewを使えないプラットフォームではシステムのブラウザにジャンプ
							EventInfoWindowPageSequence.OpenBrowser();
						}
					});
				}
			}

			// Assigned on every entry, so the reset handler always belongs to the sequence that is
			// currently active.
			CustomURLSchemeSetter.resetLoginSequence = OnResetReplayData;
		}

		public override void OnExit()
		{
			// Clears the banner handler so a later press cannot set next on a sequence that has
			// already exited.
			parent.Banner.OnPush = null;
			base.OnExit();
		}

		sealed public override void OnApplicationPause(bool pause)
		{
			base.OnApplicationPause(pause);

			// On resume, a stored replay request restarts the flow at EntryLoginSequence before
			// the subclass hook runs.
			if (!pause && isReplayRequested()) {
				next = new EntryLoginSequence(parent);
			}

			onApplicationPause(pause);
		}

		#endregion

		void OnResetReplayData()
		{
			if (isReplayRequested()) {
				next = new EntryLoginSequence(parent);
			}
		}
		/// <summary>
		/// デフォルトで起動時広告を押してWebViewを開けるかを返す
		/// </summary>
		/// <value><c>true</c> if is allow open event info web; otherwise, <c>false</c>.</value>
		virtual protected bool isAllowOpenEventInfoWeb {
			get {
				// WebView が立ち上がるプラットフォームの場合はログインボタンが押せなく
				if (MJM.WebView.IsWebViewSupported) {
					return false;
				}
				return true;
			}
		}
		/// <summary>
		/// Hook for subclasses; the public override is sealed, so the replay check there always
		/// runs first.
		/// </summary>
		virtual protected void onApplicationPause(bool pause)
		{
		}
	}
}
