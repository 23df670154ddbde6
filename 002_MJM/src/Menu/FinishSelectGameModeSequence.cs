/*
 * Runs after game-mode selection: first a memory check that may show an OK/Cancel dialog, then a
 * choice of the next menu sequence. OK opens a browser and logs out, while Cancel rebuilds the
 * menu from the stored game mode, or the main menu if none is stored. With no dialog, a stored
 * game mode sets the network flag and rules and goes to play authorization for multiplayer or to
 * matching otherwise. With no stored mode, it logs out. The step field drives OnUpdate, and
 * IsFinish turns true once next is assigned.
 */
namespace Menu
{
	// SelectGameModeSequenceから返ってきた選択結果を基にメニューを作る。
	// GameModeが設定されていない場合はログアウトする
	internal class FinishSelectGameModeSequence : MJM.Sequence.SequenceBase<MenuSequenceManager>
	{
		private enum Step
		{
			MEM_CHECK,

			WAIT,
			ENTRY,
		}

		private MJM.Sequence.SequenceBase<MenuSequenceManager> next = null;
		private Step step;

		private MJM.SystemUI.MessageDialog win;

		public FinishSelectGameModeSequence(MenuSequenceManager parent)
			: base(parent)
		{
		}

		public void onPushBTN(MJM.SystemUI.MessageDialog.ButtonType type)
		{
			// The dialog is disposed before the next sequence is chosen, so the WAIT step ends
			// only through this callback.
			win.Dispose();
			win = null;

			if (type == MJM.SystemUI.MessageDialog.ButtonType.OK)
			{
				//　詳しくはヘルプを開くのが正しい処理だが、しょうがないのでブラウザを開く.
				Global.MemCheck.OpenBrowser();

				next = new LogoutSequence(parent);
			}
			else
			{
				next = CreateInitialSequence();
			}
		}

		public override MJM.Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override bool IsFinish()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			step = Step.MEM_CHECK;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			switch (step)
			{
				case Step.MEM_CHECK:
					if (Global.MemCheck.MemoryCheck(Global.MemCheck.CheckType.Menu))
					{
						win = new MJM.SystemUI.MessageDialog(Global.MemCheck.MenuMessage, MJM.SystemUI.MessageDialog.ButtonType.OK, MJM.SystemUI.MessageDialog.ButtonType.Cancel);
						win.OnPush.AddOnceEventListener(onPushBTN);
						step = Step.WAIT;
					}
					else
					{
						step = Step.ENTRY;
						// When no dialog is needed, falling through to ENTRY routes the sequence
						// in the same frame.
						goto case Step.ENTRY;
					}
					break;

				case Step.WAIT:
					break;

				case Step.ENTRY:
					if (MJM.UserDataManager.HasData<MJM.GameMode>(MJM.UserDataType.GameMode))
					{
						BribeVex.SpAPI.SetVsNetwork(MJM.GameModeUtil.IsMultiPlay());

						// 対戦相手がいるか調べる
						if (MJM.GameModeUtil.IsMultiPlay())
						{
							next = new MJM.Sequence.BusyAuthDecorator<MenuSequenceManager>(new RequestPlayAuthSequence(parent), parent);
						}
						else
						{
							next = new EntryMatchingSequence(parent);
						}

						Game.Rule.SetRule();
					}
					else
					{
						next = new LogoutSequence(parent);
					}
					break;
			}
		}


		private MJM.Sequence.SequenceBase<MenuSequenceManager> CreateInitialSequence()
		{
			MJM.GameMode? gameMode = MJM.UserDataManager.GetNullableData<MJM.GameMode>(MJM.UserDataType.GameMode);
			if (gameMode.HasValue)
			{
				return parent.CreateModeMenu(gameMode.Value, false);
			}

			return MainMenu.Create(parent);
		}
	}
}
