/*
 * Builds the free-play menu for online multi-player tables. Create nests a new FreeMultiModeMenu
 * node inside a chain of sequence decorators. The base MenuNode calls the overridden members to
 * get the base image, back button, previous sequence and button list. CreateButtons always offers
 * a four-player and a three-player mode button, plus Config. The item, shop, gacha, my-data,
 * mailbox and replay buttons are added only when not in offline mode.
 */
using UnityEngine;
using System.Collections.Generic;
using AEU = DraveBex;
using DraveBex;

namespace Menu
{
	internal class FreeMultiModeMenu : Menu.Internal.MenuNode
	{
		private FreeMultiModeMenu(MenuSequenceManager parent)
			:base(parent)
		{
		}

		protected override DraveBex.FileManage.CompData BaseImageCompName { get { return DraveBex.FileSets.MENU.GAME_ONLINE.CompList.FREE_MENU; } }

		protected override AEAuthFileSet BaseImageFileSet { get { return DraveBex.FileSets.MENU.GAME_ONLINE.FileSet; } }

		protected override string BackButtonLabel { get { return "MainMenu"; } }

		protected override AEWidget.LoopPushMarkerButton CreateBackButton()
		{
			return new MainMenuButton();
		}

		protected override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(parent);
		}

		protected override List<Menu.Internal.MenuButton> CreateButtons(AEPlayer baseImagePlayer)
		{
			var buttonList = new List<Menu.Internal.MenuButton>();

			// TON
			var tonButton = new ModeMenuButtonSimple(MJM.GameMode.FreeMulti4NinTonpu, MJM.GameModeAttribute.Normal, "FREE_BTN_TON", "BTN_TON__POS", baseImagePlayer, parent, BaseImageFileSet);
			// 3MA
			var sanmaButton = new ModeMenuButtonSimple(MJM.GameMode.FreeMulti3NinHanchan, MJM.GameModeAttribute.Normal, "FREE_BTN_3MA", "BTN_3MA__POS", baseImagePlayer, parent, BaseImageFileSet);

			buttonList.Add(tonButton);
			buttonList.Add(sanmaButton);

			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				//アイテム一覧
				buttonList.Add(new Menu.Item.MenuMyItemButton(parent));
				//アイテムショップ
				buttonList.Add(new Menu.Item.MenuShopButton(parent));
				//ガシャ
				buttonList.Add(new Menu.Item.MenuGachaButton(parent, parent.GachaNoticeMessage));
			}

			// This uses the same condition as the block above, so offline play leaves only the two
			// mode buttons and Config.
			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				//マイデータ
				buttonList.Add(new MenuMyDataButton(Create(parent), parent));
				//メールボックス
				buttonList.Add(new MenuMailBoxButton(Create(parent), parent));
				//牌譜検討
				buttonList.Add(new Menu.Replay.MenuReplayButton(parent));
			}

			//設定
			buttonList.Add(new ConfigButton(parent, Create(parent)));

			return buttonList;
		}

		public override void OnEntry()
		{
			base.OnEntry();
		}

		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			// Decorators wrap from the inside out: the node is wrapped by the official-info layer,
			// whose factory lambda rebuilds the complete sequence through Create. Then come the
			// reload layer (given the player info window), the file-list observation layer and the
			// sound download layer.
			MJM.Sequence.SequenceDecorator<MenuSequenceManager> result =
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(

				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(

				new MJM.ReloadButtonDecorator<MenuSequenceManager>(

				new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
					new FreeMultiModeMenu(parent), () => { return Create(parent);}, parent),

				parent.playerInfoWindow, parent),
				parent), parent);

			// The decorated sequence is then loaded with the GAME_ONLINE file set manager and
			// wrapped in the add-on download decorator, which also receives a newly built main
			// menu sequence.
			var list = new	List<DraveBex.FileManage.AEFileSetManager>();
			list.Add(DraveBex.FileSets.MENU.GAME_ONLINE.Manager);
			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
				new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(result, list, parent),
				MainMenu.Create(parent),
				parent);
		}
	}
}
