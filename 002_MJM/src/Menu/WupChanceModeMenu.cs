/*
 * Menu screen for the double-up chance mode, with left-side utility buttons and right-side match
 * buttons whose bets come from the mode setting and the player's win streak. CreateButtons reads
 * the setting and the streak from UserDataManager; if either is missing, it returns only the
 * utility buttons. A streak of 0 shows a single match button. Otherwise a normal-bet button and a
 * challenge button each open a confirmation dialog, and OK stores the chosen mode in
 * UserDataManager and fires a MySequenceChanger to leave the menu. The dialog is closed from
 * OnUpdate through a flag, and Create stacks download, reload and info decorators around the
 * screen.
 */
using System.Collections.Generic;
using System.Linq;

using MJM;
using MJM.OfficialInfo;
using MJM.Network.Internal;
using MJM.Sequence;
using MJM.SpMode;
using MJM.SystemUI;
using MJM.SystemUI.Android;

using Sound;

using Menu.Internal;

using AEU = DraveBex;

namespace Menu
{
	//対局・WUP選択
	//game / chance / chance_mode
	internal class WupChanceModeMenu: MenuNode
	{
		private WupChanceModeMenu(MenuSequenceManager parent)
			: base(parent)
		{

		}
		
		protected override AEU.FileManage.CompData BaseImageCompName {
			get { return AEU.FileSets.MENU.GAME_ONLINE.CompList.WUP_MENU; }
		}
		protected override AEAuthFileSet BaseImageFileSet {
			get { return AEU.FileSets.MENU.GAME_ONLINE.FileSet; }
		}

		protected override string BackButtonLabel { get { return "MainMenu"; } }
		protected override AEWidget.LoopPushMarkerButton CreateBackButton()
		{
			return new MainMenuButton();
		}

		protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			//対局選択（MAIN MENUに戻る）
			return MainMenu.Create(parent);
		}

		protected override List<MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			var buttons = new List<MenuButton>();

			if (!GameModeUtil.IsOfflineMode())
			{
				buttons.Add(new Item.MenuMyItemButton(parent));
				buttons.Add(new Item.MenuShopButton(parent));
				buttons.Add(new Item.MenuGachaButton(parent, parent.GachaNoticeMessage));
			}

			if (!GameModeUtil.IsOfflineMode())
			{
				// Each Create(parent) builds a fresh copy of this screen for the sub-page to
				// return to.
				buttons.Add(new MenuMyDataButton(Create(parent), parent));
				buttons.Add(new MenuMailBoxButton(Create(parent), parent));
				buttons.Add(new Replay.MenuReplayButton(parent));
			}

			buttons.Add(new ConfigButton(parent, Create(parent)));

			//幻牌荘、天牌荘模式固有の情報を取得する
			//取得できなかった場合はなにもせず終了
			var modeSettingRef = default(SpecialModeData);
			bool isSetModeError = false;
			// Failures only set the flag, so the streak is still read before the early return
			// below.
			if (!UserDataManager.GetData(UserDataType.EventCSetting, out modeSettingRef))
			{
				isSetModeError = true;
			}
			else if (modeSettingRef == null || modeSettingRef.Doubleup == null)
			{
				isSetModeError = true;
			}
			
			int straight_victories = 0;
			if (!UserDataManager.GetData(UserDataType.DoubleupStraightVictories, out straight_victories))
			{
				isSetModeError = true;
			}
			
			// On error the right-side buttons are never made, and the title, limit and date layers
			// stay untouched.
			if (isSetModeError)
			{
				return buttons;
			}

			//右側ボタン
			var doubleupSetting = modeSettingRef.Doubleup;
			// privateButtons is created only past the early return, which is why OnExit checks it
			// for null.
			this.privateButtons = new List<WupChanceModeMenuButton>();

			var isSingle = false;
			if (straight_victories == 0)
			{
				//連勝数0＝アップチャレンジなし
				isSingle = true;
			}

			// Three-player modes use the 3MA label and all other modes the TON label.
			bool isSanma = GameModeUtil.IsSanma(modeSettingRef.Mode);
			string playModeLabel = (string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.WUP_BTN_TON;
			if (isSanma)
			{
				//三麻の場合は三麻ボタンを出す
				playModeLabel = (string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.WUP_BTN_3MA;
			}

			//今回のベット額を計算する
			//初期ベットから配信された勝利数分だけ倍化
			//ベット上限額を超えた場合，上限値で打ち止め
			int next_bet = doubleupSetting.InitialBet;
			// The bet doubles once per win and stops at the first value at or above ChipLimit.
			// With InitialBet 1000, ChipLimit 5000 and a streak of 3, the steps are 2000, 4000 and
			// 8000, so the bet becomes 8000.
			for (int i = 0; i < straight_victories; ++i)
			{
				next_bet *= 2;
				if (next_bet >= doubleupSetting.ChipLimit)
				{
					//ベットがこれ以上上がる余地がないので打ち止め
					break;
				}
			}

			// The SINGLE and DOUBLE layers are switched oppositely, chosen by whether the streak
			// is 0.
			DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "SINGLE", isSingle);
			DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "DOUBLE", !isSingle);
			
			//シングルモード(ここを通るときは連勝数0が確定している)
			if (isSingle)
			{
				// The changer goes into buttons with FinishSelectGameModeSequence as its
				// destination, and its OnPush is executed only from handlers in this class.
				MySequenceChanger seq_changer = new MySequenceChanger(modeSettingRef, baseImagePlayer, parent);
				buttons.Add(seq_changer);

				var matchupButton = new WupChanceModeMenuButton(
						mode:			modeSettingRef.Mode,
						charge:			modeSettingRef.MJChipCharge,
						bet:			next_bet,
						labelFile:		playModeLabel,
						labelLayer:		"WUP_BTN_SINGLE__POS",
						imagePlayer:	baseImagePlayer,
						manager:		parent,
						fileSet:		BaseImageFileSet );
				// In single mode there is no confirmation; the push records the mode with
				// IsChallengeDoubleup set to true and leaves at once.
				matchupButton.OnPush.AddEventListener((sender) => 
				{
					//どうやら別のシーンに行くらしい
					UserDataManager.SetData(UserDataType.GameMode, modeSettingRef.Mode);
					UserDataManager.SetData(UserDataType.GameModeAttribute, modeSettingRef.Attribute);
					UserDataManager.SetData(UserDataType.IsChallengeDoubleup, true);
					UserDataManager.SetData(UserDataType.SpecialModeTableId, modeSettingRef.TableID);
					UserDataManager.SetData(UserDataType.SpecialModeScheduleId, modeSettingRef.ScheduleID);

					seq_changer.OnPush.Exec(this);
				});
				
				privateButtons.Add(matchupButton);

				// The win-count digits are hidden when there is no streak.
				DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "NUM0", false);
				DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "NUM00", false);
			}
			//ダブルアップチャレンジモード(ここを通るときは連勝数1以上が確定している)
			else
			{
				//ボタンとしては2つ
				//左が通常対戦， 右がチャレンジ
				MySequenceChanger left_seq_changer = new MySequenceChanger(modeSettingRef, baseImagePlayer, parent);
				buttons.Add(left_seq_changer);

				{
					// The left button always offers InitialBet. Confirming it passes false to
					// requestDialog, which then resets the stored streak to 0.
					var matchupButton = new WupChanceModeMenuButton(
							mode:			modeSettingRef.Mode,
							charge:			modeSettingRef.MJChipCharge,
							bet:			doubleupSetting.InitialBet,
							labelFile:		playModeLabel,
							labelLayer:		"WUP_BTN_DOUBLE1__POS",
							imagePlayer:	baseImagePlayer,
							manager:		parent,
							fileSet:		BaseImageFileSet );
					matchupButton.OnPush.AddEventListener((sender) =>
					{
						string confirm_msg = string.Format("通常ベットで対局を開始します。\n({0:#,#}Gベットします)\n\n連勝数はリセットされ、現在保持している\nダブルアップチャレンジの権利を失います。",
								doubleupSetting.InitialBet );
						requestDialog(confirm_msg, left_seq_changer, false );
					});
					
					privateButtons.Add(matchupButton);
				}

				MySequenceChanger right_seq_changer = new MySequenceChanger(modeSettingRef, baseImagePlayer, parent);
				buttons.Add(right_seq_changer);

				var button = new WupChanceModeMenuButton(
						mode:			modeSettingRef.Mode,
						charge:			modeSettingRef.MJChipCharge,
						bet:			next_bet,
						labelFile:		playModeLabel,
						labelLayer:		"WUP_BTN_DOUBLE2__POS",
						imagePlayer:	baseImagePlayer,
						manager:		parent,
						fileSet:		BaseImageFileSet);
				button.OnPush.AddEventListener((sender) => 
				{
					// The message shows the win being attempted, so a streak of 2 reads as a 3-win
					// challenge.
					string confirm_msg = string.Format("ダブルアップチャレンジ({0:D}連勝)に挑戦します。\n({1:#,#}Gベットします)", straight_victories + 1, next_bet);
					requestDialog(confirm_msg, right_seq_changer, true );
				});
				
				privateButtons.Add(button);

				DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "NUM0", true);
				DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "NUM00", true);

				//勝数表示
				//連勝数を数字画像表示に変換する
				System.Func<string, AE.IComposition> getComposition = ( name ) => {
					var targetLayer = DraveBex.AEFunctions.FindLayerByPath(baseImagePlayer.composition, name);
					if (targetLayer != null)
					{
						return targetLayer.sourceItem as AE.IComposition;
					}
					return null;
				};

				// NUM0 and NUM00 are the two digit slots; the streak plus one is drawn only if
				// both are found.
				var digitComps = new AE.IComposition[]{ getComposition("NUM0"), getComposition("NUM00") };
				if (digitComps.All((comp) => { return comp != null; }))
				{
					DraveBex.AEFunctions.SetNumberLayer(straight_victories + 1, false, digitComps );
				}
				else
				{
					//逆にいえば，3ケタ以上はきれいに表示できない
				}
			}
			
			
			//チャンス目出現率表示
			//名前が非常に漠然としているが
			//・Wドラ
			//・赤2枚
			//・赤2枚ドラ2倍
			//・ドラ増し
			//・割れ目
			//のいずれか
			var titleComp = string.Empty;
			// The rule checks run in order, and the first match picks the title layer; with no
			// match, no title layer is switched on.
			if ( GameModeUtil.IsDoubleDoraRule(modeSettingRef.Mode) )
			{
				titleComp = "TITLE_WDORA";
			}
			else if ( GameModeUtil.IsAka2MaiRule(modeSettingRef.Mode) )
			{
				titleComp = "TITLE_WAKA";
			}
			else if ( GameModeUtil.IsAka2MaiDoubleDoraRule(modeSettingRef.Mode) )
			{
				titleComp = "TITLE_BAKUDORA";
			}
			else if ( GameModeUtil.IsDoraZoushokuRule(modeSettingRef.Mode) )
			{
				titleComp = "TITLE_DORAMASHI";
			}
			else if ( GameModeUtil.IsInflationRule(modeSettingRef.Mode) )
			{
				titleComp = "TITLE_WAREME";
			}
			
			
			//見出し合成背景出現
			if ( !string.IsNullOrEmpty(titleComp) )
			{
				DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, titleComp, true);
			}
			
			//最高獲得点数
			var limitTextLayer = baseImagePlayer.FindTextLayerByPath("base_wup/BET_LIMIT__TEXT");
			if (limitTextLayer != null)
			{
				// The #,# format groups thousands, so a limit of 100000 shows as 100,000.
				limitTextLayer.Text = string.Format("獲得上限額：{0:#,#}G", doubleupSetting.ChipLimit);
			}

			//期間
			var dateTextLayer = baseImagePlayer.FindTextLayerByPath("base_wup/DATE__TEXT");
			if (dateTextLayer != null)
			{
				dateTextLayer.Text = DispUtil.GetFormattedScheduleString(modeSettingRef);
			}

			return buttons;
		}

		
		public override void OnEntry()
		{
			base.OnEntry();
		}
		
		public override void OnUpdate()
		{

			// The dialog's own handler only sets requestCloseDialog, so the dialog is disposed
			// here on the next update rather than inside its own event handler.
			if (requestCloseDialog)
			{
				if (dialog != null)
				{
					dialog.Dispose();
					dialog = null;
				}

				requestCloseDialog = false;
			}

			base.OnUpdate();
		}

		public override void OnExit()
		{
			// The match buttons are owned here, separately from the list returned to the base
			// class, so they must be disposed here.
			if (privateButtons != null)
			{
				foreach (var x in privateButtons)
				{
					if (x == null)
					{
						continue;
					}
					x.Dispose();
				}
				privateButtons.Clear();
				privateButtons = null;
			}
			
			if ( dialog != null )
			{
				dialog.Dispose();
				dialog = null;
			}
			
			base.OnExit();
		}

		private List<WupChanceModeMenuButton> privateButtons;
		
		/// <summary>
		/// Transition-only button. It holds the mode setting and a fixed
		/// FinishSelectGameModeSequence destination, exposes a handler object that is fired only by
		/// this class, and has nothing to dispose.
		/// </summary>
		private class MySequenceChanger : MenuButton
		{
			private SequenceBase<MenuSequenceManager> dest;
			private SpecialModeData m_setting;
			private AEWidget.EventHandlerObject OnPushDummy = new AEWidget.EventHandlerObject();

			public MySequenceChanger(SpecialModeData modeSetting, DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager)
				: base(baseImagePlayer, manager)
			{
				m_setting = modeSetting;
				dest = new FinishSelectGameModeSequence(manager);
			}

			public override SequenceBase<MenuSequenceManager> Destination {
				get { return dest; }
			}

			public override AEWidget.EventHandlerObject OnPush
			{
				get { return OnPushDummy; }
			}

			public override void Dispose()
			{
			}

			public SpecialModeData Setting
			{
				get { return m_setting; }
			}
		}
		
		private MJM.SystemUI.MessageDialog dialog;
		private bool requestCloseDialog = false;
		
		private void requestDialog(string in_message, MySequenceChanger in_seq_changer, bool in_is_challenge)
		{
			// Only one dialog exists at a time; pushes while one is open are ignored.
			if ( dialog != null )
			{
				//ダイアログ表示中は何もしない
				return;
			}

			dialog = new MJM.SystemUI.MessageDialog( in_message,
					MessageDialog.ButtonType.OK,
					MessageDialog.ButtonType.Cancel );
					
			dialog.OnPush.AddEventListener( (btn) => {
				if ( btn == MessageDialog.ButtonType.OK )
				{
					//どうやら次のシーンへ行くらしい
					UserDataManager.SetData(UserDataType.GameMode, in_seq_changer.Setting.Mode);
					UserDataManager.SetData(UserDataType.GameModeAttribute, in_seq_changer.Setting.Attribute);
					UserDataManager.SetData(UserDataType.IsChallengeDoubleup, in_is_challenge);

					UserDataManager.SetData(UserDataType.SpecialModeTableId, in_seq_changer.Setting.TableID);
					UserDataManager.SetData(UserDataType.SpecialModeScheduleId, in_seq_changer.Setting.ScheduleID);
					// Playing at the normal bet gives up the streak, so it is reset to 0 before
					// leaving.
					if ( !in_is_challenge )
					{
						UserDataManager.SetData(UserDataType.DoubleupStraightVictories, 0);
					}

					in_seq_changer.OnPush.Exec(this);
				}
				// This runs for both OK and Cancel, so either choice closes the dialog.
				requestCloseDialog = true;
			});
		}

		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
		{
			// The inner layers wrap the screen with info and reload buttons, mode data fetching,
			// file-list observation and asset-sound downloading. The info decorator is given a
			// factory so it can rebuild this screen.
			var sequence =
				Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
					new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
						new GetModeDataSequenceDecorator(
							new ReloadButtonDecorator<MenuSequenceManager>(
								new OfficialInfoButtonDecorator<MenuSequenceManager>(
									new WupChanceModeMenu(parent),
									() => {return Create(parent);},
									parent
								),
								parent.playerInfoWindow, parent
							),MainModeType.OfficialEventC , parent 
						), parent
					),
				parent );
			var myfileSet = new System.Collections.Generic.List<AEU.FileManage.AEFileSetManager>();
			myfileSet.Add(DraveBex.FileSets.MENU.GAME_ONLINE.Manager);
			// Around all of that, the online game AE file set is loaded, and the addon-download
			// decorator is given MainMenu.Create(parent) as its other sequence.
			return
				DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
					new LoadAEFileDecorator<MenuSequenceManager>(
						sequence,
						myfileSet,
						parent
					),
					MainMenu.Create(parent),
					parent);
		}
	}
}
