//----------------------------------------------------------------------
// 公式戦の選択モードメニュー.4maと3maへ進むかが選択出来る.
//----------------------------------------------------------------------
using UnityEngine;
using AEU = DraveBex;
using System;
using System.Collections.Generic;


namespace Menu
{
	/// <summary>
	/// Marked Obsolete, so references to this class from other code draw a compiler warning. It
	/// still builds a full menu for the OfficialDani four-player and three-player choices.
	/// </summary>
	[Obsolete]
	internal class OfficialDaniSanmaSelectMenu : Menu.Internal.MenuNode
	{
		private OfficialDaniSanmaSelectMenu(MenuSequenceManager parent) : base(parent) {}

		static private System.Action bmk;

		protected override DraveBex.FileManage.CompData BaseImageCompName{get{return DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PRE_DANININTEI_MENU;}}
		protected override AEAuthFileSet BaseImageFileSet{get{return DraveBex.FileSets.MENU.GAME_ONLINE.FileSet;}}
		protected override string BackButtonLabel{get {return "MainMenu";}}

		protected override AEWidget.LoopPushMarkerButton CreateBackButton(){
			return new MainMenuButton();
		}

		protected override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return MainMenu.Create(parent);
		}
		
		protected override List<Menu.Internal.MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer){
			var result = new List<Menu.Internal.MenuButton>();

			//入室可能
			if (IsOpen(MJM.GameMode.OfficialDani4NinTonpu, MJM.GameModeAttribute.Normal)){
				// Each mode button is added only when IsOpen reports that mode open with the
				// Normal attribute; if neither is open, the list starts with the shared buttons.
				// The boolean is false for the four-player button and true for the three-player
				// one.
				result.Add (new DaniSanmaSelectMenuButton(false, DraveBex.FileSets.MENU.GAME_ONLINE.CompList.DANI_BTN_4MA, "BTN_4MA__POS",
				                                          baseImagePlayer, parent, BaseImageFileSet )
				            );
			}
			if (IsOpen(MJM.GameMode.OfficialDani3NinHanchan, MJM.GameModeAttribute.Normal)){
				result.Add (new DaniSanmaSelectMenuButton(true, DraveBex.FileSets.MENU.GAME_ONLINE.CompList.DANI_BTN_3MA, "BTN_3MA__POS",
				                                          baseImagePlayer, parent, BaseImageFileSet )
				            );
			}

			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				//アイテム一覧
				result.Add(new Menu.Item.MenuMyItemButton(parent));
				//アイテムショップ
				result.Add(new Menu.Item.MenuShopButton(parent));
				//ガシャ
				result.Add(new Menu.Item.MenuGachaButton(parent, parent.GachaNoticeMessage));
			}

			// This uses the same offline condition as the block above, so offline only the open
			// mode buttons and Config are left.
			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				//マイデータ
				result.Add(new MenuMyDataButton(Create(parent), parent));
				//メールボックス
				result.Add(new MenuMailBoxButton(Create(parent), parent));
				//牌譜検討
				result.Add(new Menu.Replay.MenuReplayButton(parent));
			}

			//設定
			result.Add(new ConfigButton(parent, Create(parent)));

			return result;
		}

		static Menu.Internal.MenuButton createGameModeButton(DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet baseImageFileSet, MenuSequenceManager manager, string buttonCompName , MJM.GameMode decideGameMode)
		{
			// The position component name is the button name plus "__POS", so "BTN_4MA" would give
			// "BTN_4MA__POS". The attribute is fixed to Normal.
			return new ModeMenuButtonSimple(decideGameMode, MJM.GameModeAttribute.Normal, buttonCompName, buttonCompName + "__POS",baseImagePlayer, manager, baseImageFileSet);
		}
		
		public override void OnEntry(){
			base.OnEntry();

			// Notice requests are skipped entirely while menu notice demos are busy.
			if (!MJM.DispUtil.IsMenuNoticeDemosBusy())
			{
				// The league check is passed as the callback of the tournament-result check, so it
				// runs only when that check invokes it.
				Menu.TournamentResult.Notice.CheckAndRequest(()=> {
					MJM.LeagueUtil.LeagueNotice.CheckAndRequest();
				});
			}
		}

		public override void OnUpdate(){
			base.OnUpdate();
		}

		public override void OnExit(){
			base.OnExit();
		}
		
		
		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			// Unlike the free menus, a GetModeDataSequenceDecorator for MainModeType.OfficialDani
			// sits between the reload layer and the file-list observation layer. The official-info
			// factory lambda rebuilds the whole sequence through Create.
			MJM.Sequence.SequenceDecorator<MenuSequenceManager> result =
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(

				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(

				new GetModeDataSequenceDecorator(

				new MJM.ReloadButtonDecorator<MenuSequenceManager>(

				new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
					new OfficialDaniSanmaSelectMenu(parent), ()=>{return Create(parent);}, parent),

				parent.playerInfoWindow, parent
				),
				MainModeType.OfficialDani,
				parent),
				parent), parent);

			// The result is loaded with the GAME_ONLINE file set manager and wrapped in the add-on
			// download decorator, along with a newly built main menu sequence.
			var list = new	List<DraveBex.FileManage.AEFileSetManager>();
			list.Add(DraveBex.FileSets.MENU.GAME_ONLINE.Manager);
			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
				new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(result, list, parent),
				MainMenu.Create(parent),
				parent);
		}

		private DraveBex.AEPlayer createMenuParts(string compName, string positionCompName, DraveBex.AEPlayer baseImagePlayer, int priority)
		{
			// Creates a looping player for compName from this menu's file set on the menu screen
			// manager and starts it with the given priority. It then sets the anchor to
			// middle-left before snapping its transform onto the positionCompName layer of the
			// base image player.
			var result = DraveBex.AEItemCreator.CreateAEPlayar(compName, this.BaseImageFileSet, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
			result.wrapMode = AEU.WrapMode.Loop;
			result.priority = priority;
			result.Play();
			DraveBex.AEFunctions.SetAnchorPoint(result, AEU.LayoutPivot.MiddleLeft);
			DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionCompName, result.transform);
			return result;
		}
	}
}
