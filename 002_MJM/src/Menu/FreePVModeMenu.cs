/*
 * Runs the private-room menu: besides the create, re-entry and decide buttons, it lets the player
 * type a group key, fetch that group's info and confirm it to enter. The entry button's listener
 * opens an InputGroupKeyWindow, and its search button starts a GroupInfoFetcher. OnUpdate polls
 * that fetcher each frame, showing an error dialog or a GroupInfoWindow and disposing the busy
 * indicator once the fetch is no longer busy. Listeners never dispose windows themselves; they set
 * request flags that OnUpdate consumes on the next update. When built with authFailed set, OnEntry
 * reopens the key window with the stored key and fetches again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AEU = DraveBex;
using DraveBex;
using MJM.Network.Playdata;

namespace Menu
{
	internal class FreePVModeMenu : Menu.Internal.MenuNode
	{
		/// <summary>
		/// This is static, so it is shared by all instances. It is read only when CreateButtons
		/// runs, so a change affects the next build of the button list, not one already shown.
		/// </summary>
		public static bool IsReEntryEnable = false;

		private AEPlayer baseImagePlayer;
		private PV.EntryRoomButton entryRoomButton;
		private PV.InputGroupKeyWindow inputWindow;
		/// <summary>
		/// The three request flags are set from event listeners and cleared in OnUpdate, which then
		/// disposes the matching window or dialog.
		/// </summary>
		private bool requestCloseInputWindow;
		private PV.GroupInfoFetcher groupInfoFetcher;
		private bool requestCloseInfoWindow;
		private PV.GroupInfoWindow groupInfoWindow;
		private PV.DecideRoomButton decideRoomButton;
		private MJM.SystemUI.MessageDialog dialog;
		private bool requestCloseDialog;
		private MJM.SystemUI.BusyAuth busyAuth;
		/// <summary>
		/// Set from the constructor, OnEntry uses it to restart the group-key flow after a password
		/// authentication failure.
		/// </summary>
		private bool failedPlayAuthByPasswd;

		private FreePVModeMenu(MenuSequenceManager parent, bool authFailedByPasswd)
			:base(parent)
		{
			this.failedPlayAuthByPasswd = authFailedByPasswd;
		}

		protected override DraveBex.FileManage.CompData BaseImageCompName { get { return DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PV_MENU; } }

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
			this.baseImagePlayer = baseImagePlayer;

			var buttonList = new List<Menu.Internal.MenuButton>();

			// 部屋を作る
			buttonList.Add(new PV.CreateRoomButton(Create(parent), baseImagePlayer, BaseImageFileSet, parent));

			// 部屋に入る
			entryRoomButton = new PV.EntryRoomButton(baseImagePlayer);
			// The listener opens the key input window only if none is open, so repeated pushes
			// reuse the existing window.
			entryRoomButton.OnPushAnimEnded.AddEventListener((object sender) =>
			{
				if (this.inputWindow == null)
					this.inputWindow = CreateInputGroupKeyWindow();
			});

			// 再入室
			if (IsReEntryEnable)
			{
				buttonList.Add(new PV.ReEntryButton(Create(parent), baseImagePlayer, BaseImageFileSet, parent));
			}

			// 部屋でゲーム開始ボタン
			decideRoomButton = new PV.DecideRoomButton(parent);
			buttonList.Add(decideRoomButton);

			if (!MJM.GameModeUtil.IsOfflineMode())
			{
				//アイテム一覧
				buttonList.Add(new Menu.Item.MenuMyItemButton(parent));
				//アイテムショップ
				buttonList.Add(new Menu.Item.MenuShopButton(parent));
				//ガシャ
				buttonList.Add(new Menu.Item.MenuGachaButton(parent, parent.GachaNoticeMessage));

				// マイデータ
				buttonList.Add(new MenuMyDataButton(Create(parent, false), parent));
				//メールボックス
				buttonList.Add(new MenuMailBoxButton(Create(parent, false), parent));
				// 牌譜検討
				buttonList.Add(new Menu.Replay.MenuReplayButton(parent));
			}

			// 設定
			buttonList.Add(new ConfigButton(parent, Create(parent, false)));

			return buttonList;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// 認証失敗後なら、グループ認証情報の残りを復元して再試行へ
			MJM.Network.Playdata.PVGroupMatchInfo groupMatchInfo;
			// All three conditions must hold: the flag is set, no window is open yet, and a stored
			// PVGroupInfo exists. Otherwise entry proceeds as a normal menu.
			if (failedPlayAuthByPasswd && inputWindow == null && MJM.UserDataManager.GetData(MJM.UserDataType.PVGroupInfo, out groupMatchInfo))
			{
				inputWindow = CreateInputGroupKeyWindow(groupMatchInfo.Key);
				// The fetch starts at once with the stored key, without a search push and without
				// creating busyAuth.
				groupInfoFetcher = new PV.GroupInfoFetcher(groupMatchInfo.Key);
			}
		}

		public override void OnExit()
		{
			if (dialog != null)
			{
				dialog.Dispose();
				dialog = null;
			}
			if (groupInfoWindow != null)
			{
				groupInfoWindow.Dispose();
				groupInfoWindow = null;
			}
			if (inputWindow != null)
			{
				inputWindow.Dispose();
				inputWindow = null;
			}
			// The entry button is disposed only if it is not already disposed, and it is the only
			// member checked this way.
			if (this.entryRoomButton != null && !this.entryRoomButton.IsDisposed)
			{
				entryRoomButton.Dispose();
				entryRoomButton = null;
			}
			if (this.busyAuth != null)
			{
				this.busyAuth.Dispose();
				this.busyAuth = null;
			}
			base.OnExit();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// Each close flag is reset before disposing. The null check covers a window that
			// OnExit or an earlier update already removed.
			if (this.requestCloseInputWindow)
			{
				this.requestCloseInputWindow = false;
				if (this.inputWindow != null)
				{
					this.inputWindow.Dispose();
					this.inputWindow = null;
				}
			}
			if (this.requestCloseInfoWindow)
			{
				this.requestCloseInfoWindow = false;
				if (this.groupInfoWindow != null)
				{
					this.groupInfoWindow.Dispose();
					this.groupInfoWindow = null;
				}
			}
			if (this.requestCloseDialog)
			{
				this.requestCloseDialog = false;
				if (this.dialog!=null)
				{
					dialog.Dispose();
					dialog = null;
				}
			}
			// [OTK-109] グループ情報が表示されている間は行って！ボタン(GroupInfoButton)しか操作させないようにマスクをかける
			if (this.inputWindow != null)
			{
				// This runs every frame: the mask is enabled exactly while no group info window
				// exists, and switched off while one is shown.
				this.inputWindow.SetMaskEnable(this.groupInfoWindow == null);
			}
			if (this.groupInfoFetcher != null)
			{
				// Error is checked before IsDone, so an errored fetch opens only the dialog, never
				// the info window.
				if (this.groupInfoFetcher.IsError)
				{
					// 多重表示の心配はない。同じモーダルウィンドウ上での表示なので
					if (this.dialog == null)
					{
						this.dialog = new MJM.SystemUI.MessageDialog(this.groupInfoFetcher.Message, MJM.SystemUI.MessageDialog.ButtonType.OK);
						this.dialog.OnPush.AddEventListener( btn =>
						{
							this.requestCloseDialog = true;
							// Dropping the fetcher stops the polling below, and the next search
							// then starts a new fetch.
							this.groupInfoFetcher = null;
						});
					}
				}
				else if (this.groupInfoFetcher.IsDone)
				{
					// The window is created once per fetch; later frames see it and skip this.
					if (this.groupInfoWindow == null)
					{
						this.groupInfoWindow = new PV.GroupInfoWindow(this.groupInfoFetcher.GroupInfo, this.baseImagePlayer);
						this.groupInfoWindow.OnPushCancelButton.AddEventListener((object sender) =>
						{
							this.requestCloseInfoWindow = true;
							this.groupInfoFetcher = null;
						});
						// [OTK-109] OKボタンはパスワードが必要かによって挙動が変化する
						this.groupInfoWindow.OnPushOKButton.AddEventListener((object sender) =>
						{
							// パスワードが必要な場合は、入力があるときだけ進む
							if (!this.groupInfoWindow.NeedPassword || !string.IsNullOrEmpty(this.groupInfoWindow.Password))
							{
								// UserData にセットする
								MJM.UserDataManager.SetData(MJM.UserDataType.GameMode, this.groupInfoFetcher.GroupInfo.Mode);
								// This is reached only when no password is needed or one was
								// typed. With NeedPassword true and an empty field, pushing OK
								// does nothing and the window stays open. With no password needed,
								// whatever the field holds is stored.
								MJM.UserDataManager.SetData(MJM.UserDataType.GameModeAttribute, this.groupInfoFetcher.GroupInfo.Attribute);
								MJM.UserDataManager.SetData(MJM.UserDataType.PVGroupPassword, this.groupInfoWindow.Password);
								MJM.UserDataManager.SetData(MJM.UserDataType.PVGroupInfo, this.groupInfoFetcher.GroupInfo);

								// Rule を設定してから GameWindow に行きたいので Game.Rule.SetRule 使って設定する
								Game.Rule.SetRule();

								// 確定して部屋へ
								this.decideRoomButton.Push();
							}
						});
					}
				}

				// busyAuth is released once the fetcher is not busy, whether it ended in error or
				// success; this check runs only while groupInfoFetcher is non-null.
				if (!this.groupInfoFetcher.IsBusy)
				{
					if (this.busyAuth != null)
					{
						this.busyAuth.Dispose();
						this.busyAuth = null;
					}
				}
			}
		}

		private PV.InputGroupKeyWindow CreateInputGroupKeyWindow(string groupKey = "")
		{
			// The key field starts with groupKey, which OnEntry supplies from the stored group
			// info.
			var result = new PV.InputGroupKeyWindow(this.baseImagePlayer, groupKey);
			result.OnPushCloseButton.AddEventListener((object s) => { this.requestCloseInputWindow = true; });
			result.OnPushSearchButton.AddEventListener((object s) =>
			{
				// 通信 0 バイト再現のため、念の為空文字列なら検索させない
				if (!string.IsNullOrEmpty(this.inputWindow.GroupKey))
				{
					// 同時押し対策。通信中のほうがいいだろう
					if (this.groupInfoFetcher == null || !this.groupInfoFetcher.IsBusy)
					{
						// A new search is blocked while a fetch is busy; a finished or failed
						// fetcher is simply replaced. The handler reads this.inputWindow, the
						// window currently stored, rather than the result built here.
						this.groupInfoFetcher = new PV.GroupInfoFetcher(this.inputWindow.GroupKey);
						// Only one busy indicator exists at a time, and it is named after this
						// class.
						if (this.busyAuth == null)
							this.busyAuth = new MJM.SystemUI.BusyAuth(GetType().Name, true);
					}
				}
			});
			return result;
		}

		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent, bool authFailed = false)
		{
			// This uses the same decorator nesting as the free multi-player menu. authFailed goes
			// to the node and is captured by the factory lambda, so a rebuilt sequence keeps the
			// same flag.
			MJM.Sequence.SequenceDecorator<MenuSequenceManager> result =
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(

				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(

				new MJM.ReloadButtonDecorator<MenuSequenceManager>(

				new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
					new FreePVModeMenu(parent, authFailed), () => { return Create(parent, authFailed); }, parent),

				parent.playerInfoWindow, parent),
				parent), parent);

			// The result is loaded with the GAME_ONLINE file set manager and wrapped in the add-on
			// download decorator, together with a newly built main menu sequence.
			var list = new List<DraveBex.FileManage.AEFileSetManager>();
			list.Add(DraveBex.FileSets.MENU.GAME_ONLINE.Manager);
			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
				new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(result, list, parent),
				MainMenu.Create(parent),
				parent);
		}
	}
}
