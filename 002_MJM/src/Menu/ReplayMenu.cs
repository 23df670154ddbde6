/*
 * Menu screen for replays, built on MenuNode: it supplies the REPLAY_MENU base image, a MainMenu
 * back button and seven menu buttons, and forwards per-frame update and exit to a ReplayMenuDisp.
 * Create wraps a new node in decorators for official info, AE file loading, file-list observation
 * restart and updated-addon download, with MainMenu.Create as the second sequence given to the
 * last one.
 */
using System.Collections.Generic;
using AE;
using AEU = DraveBex;
using DraveBex;
using AEWidget;
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;
using UnityEngine;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;

namespace Menu
{
	internal class ReplayMenu : Internal.MenuNode {
		private ReplayMenu(MenuSequenceManager parent) : base(parent){}
		private ReplayMenuDisp disp;

		protected override FileManage.CompData BaseImageCompName{
			get{ 
				return FileSets.MENU.ITEM.CompList.REPLAY_MENU;
			}
		}

		protected override AEAuthFileSet BaseImageFileSet{
			get{
				return FileSets.MENU.ITEM.FileSet;
			}
		}

		protected override string BackButtonLabel{
			get{
				return "MainMenu";
			}
		}

		protected override AEWidget.LoopPushMarkerButton CreateBackButton (){
			return new MainMenuButton();
		}

		protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence (){
			return MainMenu.Create (this.parent);
		}

		protected override List<Internal.MenuButton> CreateButtons(AEPlayer baseImagePlayer){
			// disp is made here, so OnUpdate and OnExit forward to it only after the buttons have
			// been built.
			this.disp = new ReplayMenuDisp(this.parent, baseImagePlayer);

			List<Internal.MenuButton> list = new List<Internal.MenuButton>();
			//設定ボタン
			list.Add( new ConfigButton(this.parent, Create (this.parent)) );
			//お知らせボタン
			list.Add( new MenuMailBoxButton(Create (this.parent), this.parent) );
			//マイデータ
			list.Add( new MenuMyDataButton(Create (this.parent), this.parent));
			//リプレイボタン
			Replay.MenuReplayButton bForReplay = new Replay.MenuReplayButton(this.parent);
			// The replay entry blinks and takes no touches on this screen.
			bForReplay.IsBlink = true;
			bForReplay.IsTouchable = false;
			list.Add (bForReplay);
			//マイアイテム
			list.Add( new Item.MenuMyItemButton(this.parent) );
			//アイテムショップ
			list.Add( new Item.MenuShopButton(this.parent) );
			//アイテムガチャ
			list.Add( new Item.MenuGachaButton(this.parent, this.parent.GachaNoticeMessage) );

			return list;
		}

		public override void OnEntry (){
			base.OnEntry();
		}

		public override void OnUpdate (){
			base.OnUpdate ();
			if(this.disp != null){
				this.disp.OnUpdate();
			}
		}

		public override void OnExit (){
			base.OnExit();
			if(this.disp != null){
				this.disp.OnExit();
			}
		}

		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent){
			// The factory ()=>Create(parent) rebuilds the whole chain, so each call yields a new
			// ReplayMenu with fresh decorators; the buttons above likewise each receive a new
			// chain.
			OfficialInfoButtonDecorator<MenuSequenceManager> next = new OfficialInfoButtonDecorator<MenuSequenceManager>(new ReplayMenu(parent), ()=>Create(parent), parent);

			List<FileManage.AEFileSetManager> managers = new List<FileManage.AEFileSetManager>();
			// Only the MENU.ITEM file set is handed to the loader.
			managers.Add(FileSets.MENU.ITEM.Manager);

			//ロードシーケンス作成
			LoadAEFileDecorator<MenuSequenceManager> loadAE = new LoadAEFileDecorator<MenuSequenceManager>(next, managers, parent);

			//メインメニュー更新対応
			DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator restart = new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator( loadAE, parent );

			//updateチェック
			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(restart, MainMenu.Create(parent), parent);
		}
	}
}
