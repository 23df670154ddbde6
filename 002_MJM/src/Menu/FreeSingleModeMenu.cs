/*
 * Builds the menu that offers the FreeSingle four-player and three-player modes from the
 * GAME_OFFLINE file set. Item and account buttons appear only when not in offline mode, and Config
 * always appears. Create nests a new node in the official-info, reload, file-list observation and
 * sound download decorators, then wraps that in the add-on download decorator. Unlike the online
 * menus, it adds no LoadAEFileDecorator.
 */
using UnityEngine;
using System.Collections.Generic;
using AEU = DraveBex;
using DraveBex;

namespace Menu
{
	internal class FreeSingleModeMenu : Menu.Internal.MenuNode
	{
		private FreeSingleModeMenu(MenuSequenceManager parent)
			:base(parent)
		{
		}

		protected override DraveBex.FileManage.CompData BaseImageCompName { get { return DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.CPU_MENU; } }

		protected override AEAuthFileSet BaseImageFileSet { get { return DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet; } }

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
			buttonList.Add(new ModeMenuButton(MJM.GameMode.FreeSingle4NinTonpu, MJM.GameModeAttribute.Normal, DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.CPU_BTN_TON, baseImagePlayer, parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
			// 3MA
			buttonList.Add(new ModeMenuButton(MJM.GameMode.FreeSingle3NinHanchan, MJM.GameModeAttribute.Normal, DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.CPU_BTN_3MA, baseImagePlayer, parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));

			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				//アイテム一覧
				buttonList.Add(new Menu.Item.MenuMyItemButton(parent));
				//アイテムショップ
				buttonList.Add(new Menu.Item.MenuShopButton(parent));
				//ガシャ
				buttonList.Add(new Menu.Item.MenuGachaButton(parent, parent.GachaNoticeMessage));
			}

			// This repeats the offline check above; offline, only the two mode buttons and Config
			// remain.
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

		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			// The official-info factory lambda rebuilds the whole sequence through Create. The
			// outer decorator also receives a newly built main menu sequence.
			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(

				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(

				new MJM.ReloadButtonDecorator<MenuSequenceManager>(

				new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
					new FreeSingleModeMenu(parent), () => { return Create(parent); }, parent),

				parent.playerInfoWindow, parent),
				parent), parent),
				MainMenu.Create(parent),
				parent);
		}
	}
}
