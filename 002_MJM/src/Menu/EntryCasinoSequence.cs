/*
 * Moves from the menu into a casino game scene. The sequence finishes as soon as it is entered,
 * after clearing the menu manager. Its next sequence loads the scene chosen from the mode's game
 * and rule.
 */
using System;
using MJM;
using MJM.Casino;
using MJM.Sequence;

namespace Menu
{
	/// <summary>
	/// ゲーム画面に移行するシーケンス
	/// </summary>
	class EntryCasinoSequence : SequenceBase<MenuSequenceManager>
	{
		private CasinoModeMenu.ModeData modeData;

		//-----------------------------------------------------------------------
		private EntryCasinoSequence(CasinoModeMenu.ModeData modeData, MenuSequenceManager parent) : base(parent)
		{
			this.modeData = modeData;
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			// Stays null for a rule without a case, which ends in NotImplementedException below.
			// For example, Poker with JokersWild gives SceneName.JokersWild, and SelnoLix uses
			// SelnolixGame whatever its rule. makeCompName in CasinoModeMenu maps the same rules
			// to buttons, so a new rule needs a case in both places.
			SceneName? sceneName = null;

			switch (modeData.gameRule.Game)
			{
				case MJM.Casino.CasinoGame.Slot:
				{
					switch ((SlotRule)modeData.gameRule.Rule)
					{
						case MJM.Casino.SlotRule.TimeToSpinDouble:
							sceneName = MJM.SceneName.TimeToSpinDouble;
							break;
						case MJM.Casino.SlotRule.TimeToSpinWild:
							sceneName = MJM.SceneName.TimeToSpinWild;
							break;
						case MJM.Casino.SlotRule.TimeToSpinRush:
							sceneName = MJM.SceneName.TimeToSpinRush;
							break;
						case MJM.Casino.SlotRule.TimeToSpinExtreme:
							sceneName = MJM.SceneName.TimeToSpinExtreme;
							break;
					}
				}
				break;
				case MJM.Casino.CasinoGame.Poker:
				{
					switch ((PokerRule)modeData.gameRule.Rule)
					{
						case MJM.Casino.PokerRule.JokersDouble:
							sceneName = MJM.SceneName.JokersDouble;
							break;
						case MJM.Casino.PokerRule.JokersWild:
							sceneName = MJM.SceneName.JokersWild;
							break;
					}
				}
				break;
				case MJM.Casino.CasinoGame.SelnoLix:
				{
					sceneName = MJM.SceneName.SelnolixGame;
				}
				break;
			}

			if(sceneName == null)
			{
				throw new NotImplementedException();
			}


			return new MJM.Sequence.LoadLevelSequence<MenuSequenceManager>(sceneName.Value, this.parent);
		}

		public override bool IsFinish()
		{
			// There is nothing to wait for, so the switch happens at once.
			return true;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// Clears the menu manager before the scene load sequence takes over.
			parent.Clear();
		}

		//--------------------------------------------
		// StaticMethod
		//--------------------------------------------
		public static SequenceBase<MenuSequenceManager> Create(CasinoModeMenu.ModeData modeData, MenuSequenceManager parent)
		{
			return new EntryCasinoSequence(modeData, parent);
		}
	}
}
