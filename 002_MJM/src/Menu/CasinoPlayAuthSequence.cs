/*
 * Asks the server whether the chosen casino mode may be played, and picks the next step from the
 * answer. OnEntry sends the request, and its callback sets the flags that IsFinish and
 * CreateNextSequence read. On approval the callback also stores the auth key and matching host,
 * marks casino as the last authorized game, and creates the casino game manager for the session's
 * user. Create wraps the sequence in a BusyAuthDecorator.
 */
using MJM;
using MJM.Network;
using MJM.Network.CasinoPlay;
using MJM.Sequence;
using MJM.SystemUI;
using BribeVex;

namespace Menu
{
	/// <summary>
	/// カジノ実行認証シーケンス
	/// </summary>
	class CasinoPlayAuthSequence : SequenceBase<MenuSequenceManager>
	{
		/// <summary>
		/// 最後に認証通過したカジノのモードID
		/// </summary>
		public static int? LastAuthModeID { get; private set; }

		// Casinoモードの情報
		private readonly CasinoModeMenu.ModeData modeData;

		// 通信処理が終了したかどうか
		private bool isFinish;

		// 認証に成功したかどうか
		private bool isAuthOK;

		// メッセージがあれば表示する
		private string authMessage;

		// 毎回、ログアウトが必要かどうか
		private bool needLogout;

		//-----------------------------------------------------------------------
		//-----------------------------------------------------------------------
		private CasinoPlayAuthSequence(CasinoModeMenu.ModeData modeData, MenuSequenceManager parent) : base(parent)
		{
			this.modeData = modeData;
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			SequenceBase<MenuSequenceManager> next = null;

			// Approval goes to the game. Without approval it goes to a logout if the server asked
			// for one, and otherwise back to a fresh casino menu.
			if(isAuthOK)
			{
				next = EntryCasinoSequence.Create(this.modeData, this.parent);
			}
			else if(needLogout)
			{
				next = new LogoutSequence(this.parent);
			} 
			else
			{
				next = CasinoModeMenu.Create(this.parent);
			}

			// メッセージがあれば表示する
			if (!string.IsNullOrEmpty(authMessage))
			{
				next = new MessageDialogSequence<MenuSequenceManager>(authMessage, next, this.parent);
			}

			return next;
		}

		public override bool IsFinish()
		{
			return this.isFinish;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// Cleared before each request, so it holds a mode id only after this request is
			// approved.
			LastAuthModeID = null;

			ApplicationServerAPI.RequestCasinoPlayAuth(modeData.id, modeData.configHash, (success, statusCode, authOK, message, authKey, matchingServerHost, needLogout) =>
			{
				// Setting isFinish lets IsFinish end the sequence on its next check.
				isFinish = true;
				isAuthOK = authOK;
				authMessage = message;
				this.needLogout = needLogout;

				if (authOK)
				{
					LastAuthModeID = modeData.id;

					CasinoGameManager.SetAuthKey(authKey);
					CasinoGameManager.SetMsHostName(matchingServerHost);

					MenuSequenceManager.LastAutholizedGame = MenuSequenceManager.LastPlayAutholizedGameType.CASINO;
					uint userId = (uint)NetworkSessionManager.sessionData.UserID;
					GlobalSceneManager.CreateCasinoGameManager(userId, modeData.gameRule.Game);
				}
			});
		}

		//--------------------------------------------
		// StaticMethod
		//--------------------------------------------
		public static SequenceBase<MenuSequenceManager> Create(CasinoModeMenu.ModeData modeData, MenuSequenceManager manager)
		{
			return new BusyAuthDecorator<MenuSequenceManager>(new CasinoPlayAuthSequence(modeData, manager), manager);
		}
	}
}
