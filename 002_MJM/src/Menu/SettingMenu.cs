/*
 * Builds the settings menu screen. Its base image comes from the offline-game file set, its back
 * button leads to the main menu, and it offers three image-based buttons. Create wraps a new menu
 * in the official-info decorator, with a factory that rebuilds the menu the same way.
 */
using DraveBex;
using AEWidget;
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;
using System.Collections.Generic;
using Internal = Menu.Internal;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;

namespace Menu
{
	internal class SettingMenu : Internal.MenuNode
	{
		public SettingMenu(MenuSequenceManager parent)
			: base(parent)
		{
		}

		protected override FileManage.CompData BaseImageCompName
		{
			get
			{
				return FileSets.MENU.GAME_OFFLINE.CompList.SETTING;
			}
		}

		protected override AEAuthFileSet BaseImageFileSet
		{
			get
			{
				return FileSets.MENU.GAME_OFFLINE.FileSet;
			}
		}

		protected override string BackButtonLabel
		{
			get
			{
				return "MainMenu"; // not localized because it is english
			}
		}

		protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(this.parent);
		}

		protected override List<Internal.MenuButton> CreateButtons(AEPlayer baseImagePlayer)
		{
			var list = new List<Internal.MenuButton>();

			// Environment settings opens the config page, whose way back is a newly built settings
			// menu rather than this instance.
			list.Add(new Internal.JumpSequenceMenuButton(
				new SettingWindowConfigPage(Create(this.parent), this.parent),
				FileSets.MENU.GAME_OFFLINE.CompList.SETTING_BUTTON_ENVSETTING,
				baseImagePlayer,
				this.parent, FileSets.MENU.GAME_OFFLINE.FileSet));

			// The formal-login and arcade buttons both lead to a new settings menu.
			list.Add(new Internal.JumpSequenceMenuButton(
				Create(this.parent),
				FileSets.MENU.GAME_OFFLINE.CompList.SETTING_BUTTON_FORMALLOGIN,
				baseImagePlayer,
				this.parent, FileSets.MENU.GAME_OFFLINE.FileSet));

			list.Add(new Internal.JumpSequenceMenuButton(
				Create(this.parent),
				FileSets.MENU.GAME_OFFLINE.CompList.SETTING_BUTTON_ARCADE,
				baseImagePlayer,
				this.parent, FileSets.MENU.GAME_OFFLINE.FileSet));

			return list;
		}

		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			// The factory calls Create again, so each use yields a fresh decorated menu.
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new SettingMenu(parent),
				() => { return Create(parent); },
				parent);
		}
	}
}
