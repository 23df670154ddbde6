/*
 * Loads the card resource sets that a game or result scene needs, then hands over to a level load
 * for that scene. OnEntry picks the file sets from the current card item and starts loading them.
 * IsFinish polls them until none is still loading. CreateNextSequence returns the
 * LoadLevelSequence built in the constructor.
 */
using System.Collections.Generic;
using DraveBex;
using FileSets = DraveBex.FileSets;
using DraveBex.FileManage;
using MJM;
using MJM.CardItem;
using MJM.Sequence;

namespace Login
{
	internal class LoadLevelWithResourceSequence : SequenceBase<LoginSequenceManager>
	{
		private List<AEFileSetManager> loadManagers = new List<AEFileSetManager>();

		private LoadLevelSequence<LoginSequenceManager> next;
		SceneName scene;

		public LoadLevelWithResourceSequence( SceneName scene, LoginSequenceManager parent) : 	base(parent)
		{
			this.next = new LoadLevelSequence<LoginSequenceManager>(scene, parent);
			this.scene = scene;
			switch (scene)
			{
				case SceneName.Menu:
					break;
				case SceneName.Game:
				case SceneName.Result:
				{
					break;
				}
			}
		}	

		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override void OnEntry()
		{
			base.OnEntry ();

			// Menu needs no extra files, so loadManagers stays empty and IsFinish is true at once.
			switch (scene)
			{
				case SceneName.Menu:
					break;
				case SceneName.Game:
				case SceneName.Result:
				{
					CardItemHeader card = CardItemManager.GetCardItem();

					// With no card item, or a card type other than Bingo or Challenge, nothing is
					// added and the scene loads without card files.
					if (card != null)
					{
						if (card.Type == CardType.Bingo)
						{
							loadManagers.Add( FileSets.CARD.BINGO.Manager );
						} 
						else if (card.Type == CardType.Challenge)
						{
							loadManagers.Add( FileSets.CARD.CHALLENGE.Manager );
						} 
						else 
						{
							// 現状は対応するカード以外は出ない。（以前はアイテムなしカードの出現するかもしれないから通過しても何もしなかった）
						}
					}
					break;
				}
			}

			// Load(true) only starts each set; completion is found by polling IsLoading in
			// IsFinish.
			foreach (AEFileSetManager manager in loadManagers)
			{
				manager.Load(true);
			}
		}

		public override bool IsFinish()
		{
			foreach (AEFileSetManager manager in loadManagers)
			{
				if (manager.IsLoading)
				{
					return false;
				}
			}
			return true;
		}
	}
}
