/*
 * Builds the menu screens for event modes on the shared EVENTC base image, plus a button and
 * WebView sequence for an event group page. Each menu's CreateButtons reads event settings from
 * UserDataManager, hides all rule and item layers, then turns on only the layers its mode needs.
 * It then builds a mode button with deposit data and appends the common item, shop, gacha, config,
 * data, mailbox and replay buttons. Each static Create wraps a new menu in a chain of sequence
 * decorators and loads the EVENTC AE file set first. IkkyokuModeMenu keeps eventData and its rate
 * buttons in fields that the rate-button handlers change after the screen is built, and its OnExit
 * disposes those buttons before calling base.OnExit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AEW = AEWidget;
using MJM;
using MJM.Sequence;
using MJM.Event;
using MJM.SpMode;
using DLFileList;
using Sound;
using AEU = DraveBex;

namespace Menu
{
	/// <summary>
	/// Menu node used for both OfficialEventC and OfficialEventD; modeType decides which settings
	/// source CreateButtons reads and which buttons it builds.
	/// </summary>
	internal class IkkyokuModeMenu : Menu.Internal.MenuNode
	{
		/// <summary> レート用の定数 </summary>
		private const int RATE_NUM = 5;
		/// <summary>
		/// Index into the EventD settings list, used when no table is selected or the selected
		/// table ID is not found; it stays in range because the list is required to hold at least
		/// RATE_NUM entries.
		/// </summary>
		private const int DEFAULT_RATE = 2;

		/// <summary>
		/// Set once in the constructor; it chooses the button builder in CreateButtons and is
		/// passed on to every nested Create call.
		/// </summary>
		private MainModeType	modeType;
		/// <summary>
		/// Settings currently shown on screen. In the EventD path the rate-button handlers replace
		/// it after the screen is built, so it can differ from what CreateButtons first chose.
		/// </summary>
		private SpecialModeData eventData = null;

		/// <summary>
		/// Filled only by CreateEventDButtons; entries stay null in the EventC path, and OnExit
		/// skips null entries.
		/// </summary>
		private AEWidget.LoopPushGrayMarkerButton[] rateButton = new AEWidget.LoopPushGrayMarkerButton[ RATE_NUM ];

		/// <summary>
		/// Set by CreateIkkyokuMenuButtons and disposed in OnExit.
		/// </summary>
		private AEWidget.LoopPushMarkerButton helpButton;

		/// <summary>
		/// Pairs each reward type with the text layer that shows its amount. Order does not matter,
		/// since each entry writes its own layer; a layer that is not found is skipped, and a
		/// reward absent from the table is shown as "---".
		/// </summary>
		private readonly List<Prj.Tuple<SpecialModeData.IkkyokuData.RewardType, string>> data_list = new List< Prj.Tuple<SpecialModeData.IkkyokuData.RewardType, string> >() {
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Han1,     "NO1__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Han2,     "NO2__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Han3,     "NO3__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Han4,     "NO4__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Mangan,   "NO5__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Haneman,  "NO6__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Baiman,   "NO7__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Sanbaiman,"NO8__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.Jackpot,  "JP__TEXT"),
			Prj.TupleUtil.Make(SpecialModeData.IkkyokuData.RewardType.SuperJackpot,"SJP__TEXT"),
		};

		#region コンストラクタ
		/// <summary> コンストラクタ </summary>
		private IkkyokuModeMenu( MenuSequenceManager parent, MainModeType mainModeType ) : base( parent )
		{
			this.modeType = mainModeType;
		}
		#endregion

		#region コンストラクタ オーバーライド
		/// <summary> BaseImage の AEComp 名を取得する </summary>
		protected override DraveBex.FileManage.CompData		BaseImageCompName				{ get { return DraveBex.FileSets.MENU.EVENTC.CompList.EVENTC_MENU;				} }
		protected override AEAuthFileSet			BaseImageFileSet				{ get { return DraveBex.FileSets.MENU.EVENTC.FileSet;						} }
		protected override String						BackButtonLabel					{ get { return "MainMenu";												} }

		protected override AEW.LoopPushMarkerButton	CreateBackButton						() { return new MainMenuButton();											}
		protected override MJM.Sequence.SequenceBase<MenuSequenceManager>		CreatePreviousSequence					() { return MainMenu.Create( this.parent );								}
		protected override MainModeType?				getMainModeType							() { return this.modeType;													}

		/// <summary>
		/// Hides every rule and item layer first so that only the layers turned on by the mode path
		/// are visible. For a modeType other than the two event types, result stays the empty list
		/// and only the common buttons are added.
		/// </summary>
		protected override List<Internal.MenuButton>	CreateButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			EventCModeMenuUtil.DisableAllRuleLayers( baseImagePlayer );
			EventCModeMenuUtil.DisableEventCItemLayers( baseImagePlayer );

			List<Internal.MenuButton> result = new List<Internal.MenuButton>();

			// Both checks run, but modeType can match at most one of them, so at most one builder
			// replaces result.
			if( this.modeType == MainModeType.OfficialEventC  )	result = CreateEventCButtons(baseImagePlayer);
			if( this.modeType == MainModeType.OfficialEventD ) result = CreateEventDButtons(baseImagePlayer);

			result.Add( new Item.MenuMyItemButton(parent) );

			result.Add( new Item.MenuShopButton( parent ) );

			result.Add( new Item.MenuGachaButton( parent, parent.GachaNoticeMessage ) );

			// Config, MyData and MailBox each get their own newly built Create(parent, modeType)
			// chain, so one CreateButtons call builds three separate sequences.
			result.Add( new ConfigButton( parent, Create( parent, modeType ) ) );

			result.Add( new MenuMyDataButton( Create( parent, modeType ), parent ) );

			result.Add( new MenuMailBoxButton( Create( parent, modeType ), parent ) );

			result.Add( new Menu.Replay.MenuReplayButton( parent ) );
			
			return result;
		}

		private List<Internal.MenuButton> CreateEventCButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			// Settings without an Ikkyoku part count as absent. When GetData returns false,
			// eventData keeps its earlier value, which is null on a newly built menu.
			if(MJM.UserDataManager.GetData<SpecialModeData>( MJM.UserDataType.EventCSetting, out eventData ))
			{
				if ( eventData != null && eventData.Ikkyoku == null ) eventData = null;
			}

			//フレンド招待の環境では存在しない
			List<Internal.MenuButton> result = new List<Internal.MenuButton>();
			// With no settings, no mode button or reward text is set up here; CreateButtons still
			// appends the common buttons.
			if( eventData == null ) return result;

			Menu.EventCModeMenuButton modeButton;
			// CreateIkkyokuMenuButtons already fills the reward texts through SetupDividendAmount,
			// and the loop below writes the same layers again from eventData.
			CreateIkkyokuMenuButtons( eventData, baseImagePlayer,out modeButton);
			result.Add( modeButton );

			// Called without the date type argument that the three-kyoku and four-kyoku menus
			// pass.
			EventCModeMenuUtil.SetDateText(baseImagePlayer,eventData);

			//「一局」報酬

			foreach( var item in data_list )
			{
				var payoutType = item.Item1;
				var layerName = item.Item2;

				var textLayer = baseImagePlayer.FindTextLayer( layerName );
				if(textLayer != null)
				{
					int v;
					if( eventData.Ikkyoku.RewardTable.TryGetValue( payoutType, out v ) )
					{
						// The amount is written as a plain integer, so 1200 shows as "1200".
						textLayer.Text = String.Format("{0}",v);
					}
					else
					{
						textLayer.Text = "---";
					}
				}
			}

			//「一局ルール」
			var bodaiChangeLayer = DraveBex.AEFunctions.FindLayerByNameInAComp( baseImagePlayer.composition, "1KYOKU_RULE" );
			// In EventC mode the BADAI_CHANGE switch inside the 1KYOKU_RULE composition is hidden.
			DraveBex.AEFunctions.SetVisibleLayerSwitch( bodaiChangeLayer, "BADAI_CHANGE", false );
			return result;
		}

		/// <summary>
		/// Needs at least RATE_NUM settings, and the first RATE_NUM must all carry an Ikkyoku part.
		/// The shown entry is chosen by SpAPI.select_table_id. For example, with table IDs 11 to 15
		/// and a selected ID of 14, index 3 is used. With a selected ID of 0 or 99, DEFAULT_RATE
		/// gives index 2, which is table 13.
		/// </summary>
		private List<Internal.MenuButton> CreateEventDButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			List<SpecialModeData> modeSetting = null;
			// Cleared before reading so that a failed read or a rejected list leaves no earlier
			// selection behind.
			eventData = null;
			if( MJM.UserDataManager.GetData<List<SpecialModeData>>( MJM.UserDataType.EventDSetting, out modeSetting ) )
			{
				// Only the first RATE_NUM entries are checked; one missing Ikkyoku part discards
				// the whole list.
				if(modeSetting != null && modeSetting.Count >= RATE_NUM)
				{
					for(int i = 0; i < RATE_NUM; i++)
					{
						if(modeSetting[i].Ikkyoku == null)
						{
							modeSetting = null;
							break;
						}
					}

					if (modeSetting != null)
					{
						// A select_table_id of 0 means no table is selected yet.
						if (BribeVex.SpAPI.select_table_id == 0)
						{
							eventData = modeSetting[ DEFAULT_RATE ];
						}
						else
						{
							// 何かが選択されているが存在しなくなっている場合はデフォルトテーブルを選択する
							bool find = false;
							// Scans the whole list, not only the first RATE_NUM entries. If table
							// IDs repeat, the last match wins.
							for (int i = 0; i < modeSetting.Count; i++)
							{
								if (modeSetting[i].TableID == BribeVex.SpAPI.select_table_id)
								{
									eventData = modeSetting[i];
									find = true;
								}
							}

							if (!find)
							{
								eventData = modeSetting[ DEFAULT_RATE ];
							}
						}
					}
				}
			}

			//フレンド招待の環境では存在しない
			List<Internal.MenuButton> result = new List<Internal.MenuButton>();
			// Both checks are needed, because modeSetting may have been set to null after the
			// read.
			if(eventData == null || modeSetting == null) return result;

			// Writes the choice back, so a fallback to DEFAULT_RATE becomes the stored selection.
			BribeVex.SpAPI.select_table_id    = eventData.TableID;
			BribeVex.SpAPI.select_bet_rate    = eventData.MJChipCharge;

			Menu.EventCModeMenuButton modeButton;
			CreateIkkyokuMenuButtons( eventData, baseImagePlayer,out modeButton);
			result.Add( modeButton );

			//「レートボタン」
			for(int i = 0; i < RATE_NUM; ++i)
			{
				// Builds names from 1 to RATE_NUM. For example, i = 0 gives "SET100G_BTN", placed
				// at "1KYOKU_RULE/SET100G_BTN__POS", and i = 4 gives "SET500G_BTN".
				var rateButtonCompName = string.Format("SET{0}00G_BTN",(i + 1).ToString());
				rateButton[ i ] = new AEW.LoopPushGrayMarkerButton( BaseImageFileSet, rateButtonCompName, 2, Internal.MenuAEManager.Instance.UserScreenManager );
				DraveBex.AEFunctions.SnapToAELayer( baseImagePlayer, "1KYOKU_RULE/"+rateButtonCompName+"__POS", rateButton[i].aeItem );

				// 現在のボタンをグレーにする
				if(eventData.TableID == modeSetting[i].TableID) rateButton[ i ].SetGray();

				// Copies the loop index because a C# for-loop variable is shared across
				// iterations. Capturing i directly would leave every handler seeing RATE_NUM.
				var rate = i;
				// On push, plays the button sound, sets every other rate button to loop, switches
				// eventData to this entry, refreshes the deposit and reward texts, and stores the
				// new table ID and bet rate. The pushed button itself is not changed here.
				rateButton[i].OnPush.AddEventListener(
					sender =>
					{
						SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false);

						// 他のボタンをループさせる
						for (int j = 0; j < RATE_NUM; j++)
						{
							if (j == rate) continue;
							rateButton[j].SetLoop();
						}

						// 新しいデータを接続
						eventData = modeSetting[rate];

						// modeButton is the local captured by this handler. It is the same
						// instance added to result, so the new deposit values reach the displayed
						// button.
						SetupDeposit(modeButton, eventData);
						SetupDividendAmount(baseImagePlayer, eventData);

						BribeVex.SpAPI.select_table_id = eventData.TableID;
						BribeVex.SpAPI.select_bet_rate = eventData.MJChipCharge;
					}
				);
			}

			return result;
		}

		/// <summary>
		/// Shows 1KYOKU_RULE and its rule title layer, builds the help button, fills the reward
		/// texts, and creates the mode button with its deposit data. Callers pass settings whose
		/// Ikkyoku part is non-null.
		/// </summary>
		private void CreateIkkyokuMenuButtons( SpecialModeData ikkyokuData, DraveBex.AEPlayer baseImagePlayer, out Menu.EventCModeMenuButton modeButton )
		{
			//一局ルール
			var topRuleNode = DraveBex.AEFunctions.SetVisibleLayerSwitch( baseImagePlayer.composition, "1KYOKU_RULE", true );
			// If the layer's source is not a composition, the rule title step is skipped and the
			// rest still runs.
			var comp = topRuleNode.sourceItem as AE.IComposition;
			if(comp != null)
			{
				var node = comp.FindLayerByName( "1KYOKU_TITLE" );
				var rule = node.sourceItem as AE.IComposition;
				if(rule != null)
				{
					var matchName="RULE_DEFAULT";
					// Checks run in order and the first true one wins; when none match,
					// RULE_DEFAULT is shown.
					if(GameModeUtil.IsAka2MaiRule(ikkyokuData.Mode))		matchName = "RULE_WAKA";
					else if(GameModeUtil.IsDoubleDoraRule(ikkyokuData.Mode))	matchName = "RULE_WDORA";
					else if(GameModeUtil.IsAka2MaiDoubleDoraRule(ikkyokuData.Mode))matchName = "RULE_BAKUDORA";

					DraveBex.AEFunctions.SetVisibleLayer( rule, matchName, true );
				}
			}

			// Replaces the field on every call; CreateButtons reaches this method at most once per
			// build.
			helpButton = new AEW.LoopPushMarkerButton( BaseImageFileSet, "HELP_BTN", 2, Internal.MenuAEManager.Instance.UserScreenManager );
			DraveBex.AEFunctions.SnapToAELayer( baseImagePlayer, "HELP_BTN__POS", helpButton.aeItem );
			helpButton.OnPush.AddEventListener(sender =>{
				//ボタン音をならす
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false);
				// Opens ApplicationServerURL followed by "help/ikkyoku" in the external browser.
				MJM.Network.NetworkUtil.OpenBrowser(MJM.Network.Settings.ApplicationServerURL+"help/ikkyoku");
			});

			SetupDividendAmount( baseImagePlayer, ikkyokuData );

			modeButton = null;
			var modeButtonCompName = "BTN_4MA";
			// Sanma modes use the "BTN_3MA" composition; all other modes keep "BTN_4MA".
			if(GameModeUtil.IsSanma( ikkyokuData.Mode ))
			{
				modeButtonCompName = "BTN_3MA";
			}

			// Placed at MAIN_BTN__POS, while the three-kyoku and four-kyoku menus use
			// MAIN_BTN2__POS.
			modeButton = new EventCModeMenuButton(ikkyokuData.Mode, GameModeAttribute.Normal, modeButtonCompName, "MAIN_BTN__POS", baseImagePlayer, this.parent,BaseImageFileSet);

			SetupDeposit(modeButton, ikkyokuData);
		}

		/// <summary>
		/// Copies charge, deposit and rate from the settings into a new GameModeSetting and hands
		/// it to the button; a null button makes this do nothing.
		/// </summary>
		private void SetupDeposit(EventCModeMenuButton mode_button,SpecialModeData mode_setting)
		{
			if( mode_button == null ) return;

			var deposit = new MJM.Network.Playdata.GameModeSetting();
			deposit.Fee = mode_setting.MJChipCharge;
			deposit.Deposit = mode_setting.MJChipDeposit;
			deposit.Rate = mode_setting.MJChipRate;
			mode_button.SetupDeposit( deposit );
		}
		/// <summary>
		/// Writes each reward amount from mode_setting into its text layer. It reads
		/// mode_setting.Ikkyoku, which both callers have checked is non-null.
		/// </summary>
		private void SetupDividendAmount(DraveBex.AEPlayer baseImagePlayer,SpecialModeData mode_setting)
		{
			//「一局」報酬
			foreach( var item in data_list )
			{
				var payoutType = item.Item1;
				var layerName = item.Item2;

				var textLayer = baseImagePlayer.FindTextLayer( layerName );
				if(textLayer != null)
				{
					int v;
					if( mode_setting.Ikkyoku.RewardTable.TryGetValue( payoutType, out v ) )
					{
						textLayer.Text = String.Format("{0}",v);
					}
					else
					{
						textLayer.Text = "---";
					}
				}
			}
		}
		#endregion

		#region MenuNode	オーバーライド
		/// <summary> 進入した </summary>
		public override void	OnEntry		()
		{
			base.OnEntry();
		}

		/// <remarks>
		/// BaseImagePlayerが参照するレイヤーはボタンに渡したものも含まれます。<br>
		/// ボタンがKillされてからPlayerのDisposeが呼ばれます。<br>
		/// 意識的にボタン以前にPlayerのDisposeを呼ばるような削除処理を書くと、ここでコケます。 <br>
		/// ※他のリソースは、ゲームメニュー関連はシーケンスの最後で、
		/// 読み込んだアセットとAE関連はそのほかのシステムと一緒に一番後でKillされます。<br>
		/// </remarks>

		/// <summary> 退場した </summary>
		public override void	OnExit		()
		{
			// As the remarks above require, these buttons are disposed before base.OnExit. Nulling
			// them makes a second OnExit skip them.
			if( helpButton != null )
			{
				helpButton.Dispose();
				helpButton = null;
			}

			for(int i = 0; i < RATE_NUM; ++i)
			{
				if(rateButton[i] != null)
				{
					rateButton[i].Dispose();
					rateButton[i] = null;
				}
			}

			base.OnExit();

			//onResultRemoveDisposableSourceRootsはDecoratorで対応する。
		}

		#endregion

		#region 公開メソッド
		/// <summary> このシーケンスモジュールを作成する </summary>
		/// <remarks> このシーケンスが必要とするリソースのダウンロードと展開（AEファイルもを含む）を先方にして行います。</remarks>
		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create( MenuSequenceManager	parent,MainModeType mainModeType )
		{
			// From the inside out, the chain is: the menu, the official info button (with a
			// factory that rebuilds this menu), the reload button, mode data loading for
			// mainModeType, file list observation restart, and asset sound download. Only this
			// menu adds GetModeDataSequenceDecorator.
			var chain = 
				SoundUtil.CreateAssetSoundsDownloadDecorator( 
					new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
						new GetModeDataSequenceDecorator(
							new MJM.ReloadButtonDecorator<MenuSequenceManager>(
								new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
									new IkkyokuModeMenu( parent , mainModeType ),
									() => { return Create( parent, mainModeType ); },
									parent ),
								parent.playerInfoWindow,
								//起動時のみ、ユーザー情報を表示する為にplayerInfoWindowを渡す必要がある
								parent ),
							mainModeType,
							parent
						),
						parent // 通信エラー発生時のシーケンスを実行する為に渡す
					),
					parent
				);

			//通常の戻る先
			var backSeq = MainMenu.Create(parent);

			// Only the EVENTC file set is loaded. The load step wraps the chain, and the outer
			// updated-addons download uses MainMenu as its back sequence.
			var list = new List<DraveBex.FileManage.AEFileSetManager>();
			list.Add( DraveBex.FileSets.MENU.EVENTC.Manager );
			return SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator( new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>( chain, list,parent ), backSeq,parent );
		}

		#endregion
	}

	/// <summary>
	/// Event menu that accepts EventC settings only when their Mode is OfficialEventC3Kyokusen.
	/// </summary>
	internal class SankyokuModeMenu : Menu.Internal.MenuNode
	{
		private AEW.LoopPushMarkerButton helpButton;

		#region コンストラクタ
		/// <summary> コンストラクタ </summary>
		private SankyokuModeMenu( MenuSequenceManager parent ) : base( parent )
		{
		}
		#endregion

		#region コンストラクタ オーバーライド
		/// <summary> BaseImage の AEComp 名を取得する </summary>
		protected override DraveBex.FileManage.CompData		BaseImageCompName				{ get { return DraveBex.FileSets.MENU.EVENTC.CompList.EVENTC_MENU;				} }
		protected override AEAuthFileSet		BaseImageFileSet				{ get { return DraveBex.FileSets.MENU.EVENTC.FileSet;						} }
		protected override String						BackButtonLabel					{ get { return "MainMenu";												} }

		protected override AEW.LoopPushMarkerButton	CreateBackButton						() { return new MainMenuButton();											}
		protected override MJM.Sequence.SequenceBase<MenuSequenceManager>		CreatePreviousSequence					() { return MainMenu.Create( this.parent );								}

		/// <summary>
		/// Same layout steps as the other menus. When the settings are absent, only the common
		/// buttons are returned.
		/// </summary>
		protected override List<Internal.MenuButton>	CreateButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			EventCModeMenuUtil.DisableAllRuleLayers( baseImagePlayer );
			EventCModeMenuUtil.DisableEventCItemLayers( baseImagePlayer );

			SpecialModeData modeData = null;
			if(MJM.UserDataManager.GetData<SpecialModeData>( MJM.UserDataType.EventCSetting, out modeData ))
			{
				// Settings for any other mode are treated as absent.
				if ( modeData != null && modeData.Mode != GameMode.OfficialEventC3Kyokusen ) modeData = null;
			}

			//フレンド招待の環境では存在しない
			List<Internal.MenuButton> result = new List<Internal.MenuButton>();
			if( modeData != null )
			{
				//三局ルール
				if(GameModeUtil.Is3KyokuRule(modeData.Mode))
				{
					// 3KYOKU_RULE is shown only when Is3KyokuRule holds for the mode.
					DraveBex.AEFunctions.SetVisibleLayerSwitch( baseImagePlayer.composition, "3KYOKU_RULE", true );
				}

				// The helper stores the new button in helpButton through ref, which lets OnExit
				// dispose it; the help path is "help/sankyoku".
				EventCModeMenuUtil.CreateHelpButton( ref helpButton, BaseImageFileSet, baseImagePlayer, "help/sankyoku" );
				EventCModeMenuUtil.SetDateText( baseImagePlayer, modeData, EventCModeMenuUtil.DATE_TEXT_TYPE.DATE2 );

				var modeButtonCompName = "BTN_4MA";
				if (GameModeUtil.IsSanma(modeData.Mode))
				{
					modeButtonCompName = "BTN_3MA";
				}

				// Sanma modes use "BTN_3MA" and others "BTN_4MA", placed at MAIN_BTN2__POS.
				var modeButton = new EventCModeMenuButton(modeData.Mode, GameModeAttribute.Normal, modeButtonCompName, "MAIN_BTN2__POS", baseImagePlayer, parent, BaseImageFileSet);

				EventCModeMenuUtil.SetDepositData( modeButton, modeData);

				result.Add( modeButton );

				EventCModeMenuUtil.SetRateLayer( baseImagePlayer,modeData );
			}

			result.Add( new Item.MenuMyItemButton(parent) );

			result.Add( new Item.MenuShopButton( parent ) );

			result.Add( new Item.MenuGachaButton( parent, parent.GachaNoticeMessage ) );

			// Each of these three buttons gets its own newly built Create(parent) chain.
			result.Add( new ConfigButton( parent, Create( parent ) ) );

			result.Add( new MenuMyDataButton( Create( parent ), parent ) );

			result.Add( new MenuMailBoxButton( Create( parent ), parent ) );

			result.Add( new Menu.Replay.MenuReplayButton( parent ) );
			
			return result;
		}

		#endregion

		#region MenuNode	オーバーライド
		/// <summary> 進入した </summary>
		public override void	OnEntry		()
		{
			base.OnEntry();
		}

		/// <remarks>
		/// BaseImagePlayerが参照するレイヤーはボタンに渡したものも含まれます。<br>
		/// ボタンがKillされてからPlayerのDisposeが呼ばれます。<br>
		/// 意識的にボタン以前にPlayerのDisposeを呼ばるような削除処理を書くと、ここでコケます。 <br>
		/// ※他のリソースは、ゲームメニュー関連はシーケンスの最後で、
		/// 読み込んだアセットとAE関連はそのほかのシステムと一緒に一番後でKillされます。<br>
		/// </remarks>

		/// <summary> 退場した </summary>
		public override void	OnExit		()
		{
			// The help button is disposed before base.OnExit, as the remarks above require.
			if( helpButton != null )
			{
				helpButton.Dispose();
				helpButton = null;
			}

			base.OnExit();

			//onResultRemoveDisposableSourceRootsはDecoratorで対応する。
		}

		#endregion

		#region 公開メソッド
		/// <summary> このシーケンスモジュールを作成する </summary>
		/// <remarks> このシーケンスが必要とするリソースのダウンロードと展開（AEファイルもを含む）を先方にして行います。</remarks>
		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create( MenuSequenceManager	parent )
		{

			// Same decorator chain as IkkyokuModeMenu.Create, minus the mode data decorator.
			var chain = 
				SoundUtil.CreateAssetSoundsDownloadDecorator( 
					new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
						new MJM.ReloadButtonDecorator<MenuSequenceManager>(
							new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
								new SankyokuModeMenu( parent ),
								() => { return Create( parent ); },
								parent ),
							parent.playerInfoWindow,
							//起動時のみ、ユーザー情報を表示する為にplayerInfoWindowを渡す必要がある
							parent ),
						parent // 通信エラー発生時のシーケンスを実行する為に渡す
					),
					parent
				);

			//通常の戻る先
			var backSeq = MainMenu.Create(parent);

			var list = new List<DraveBex.FileManage.AEFileSetManager>();
			list.Add( DraveBex.FileSets.MENU.EVENTC.Manager );
			return SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator( new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>( chain, list, parent ), backSeq, parent );
		}

		#endregion
	}

	/// <summary>
	/// Same as SankyokuModeMenu, but it requires OfficialEventC4Kyokusen, shows 4KYOKU_RULE and
	/// opens "help/yonkyoku".
	/// </summary>
	internal class YonkyokuModeMenu : Menu.Internal.MenuNode
	{
		private AEW.LoopPushMarkerButton helpButton;

		#region コンストラクタ
		/// <summary> コンストラクタ </summary>
		private YonkyokuModeMenu( MenuSequenceManager parent ) : base( parent )
		{
		}
		#endregion

		#region コンストラクタ オーバーライド
		/// <summary> BaseImage の AEComp 名を取得する </summary>
		protected override DraveBex.FileManage.CompData		BaseImageCompName				{ get { return DraveBex.FileSets.MENU.EVENTC.CompList.EVENTC_MENU;				} }
		protected override AEAuthFileSet		BaseImageFileSet				{ get { return DraveBex.FileSets.MENU.EVENTC.FileSet;						} }
		protected override String						BackButtonLabel					{ get { return "MainMenu";												} }

		protected override AEW.LoopPushMarkerButton	CreateBackButton						() { return new MainMenuButton();											}
		protected override MJM.Sequence.SequenceBase<MenuSequenceManager>		CreatePreviousSequence					() { return MainMenu.Create( this.parent );								}

		protected override List<Internal.MenuButton>	CreateButtons(DraveBex.AEPlayer baseImagePlayer)
		{
			EventCModeMenuUtil.DisableAllRuleLayers( baseImagePlayer );
			EventCModeMenuUtil.DisableEventCItemLayers( baseImagePlayer );

			SpecialModeData modeData = null;
			if(MJM.UserDataManager.GetData<SpecialModeData>( MJM.UserDataType.EventCSetting, out modeData ))
			{
				// Settings for any other mode are treated as absent.
				if ( modeData != null && modeData.Mode != GameMode.OfficialEventC4Kyokusen ) modeData = null;
			}

			//フレンド招待の環境では存在しない
			List<Internal.MenuButton> result = new List<Internal.MenuButton>();
			if( modeData != null )
			{
				//四局ルール
				if(GameModeUtil.Is4KyokuRule(modeData.Mode))
				{
					// 4KYOKU_RULE is shown only when Is4KyokuRule holds for the mode.
					DraveBex.AEFunctions.SetVisibleLayerSwitch( baseImagePlayer.composition, "4KYOKU_RULE", true );
				}

				// The help path for this menu is "help/yonkyoku"; the button is kept in helpButton
				// for OnExit.
				EventCModeMenuUtil.CreateHelpButton( ref helpButton, BaseImageFileSet, baseImagePlayer, "help/yonkyoku" );
				EventCModeMenuUtil.SetDateText( baseImagePlayer, modeData, EventCModeMenuUtil.DATE_TEXT_TYPE.DATE2 );

				var modeButtonCompName = "BTN_4MA";
				if (GameModeUtil.IsSanma(modeData.Mode))
				{
					modeButtonCompName = "BTN_3MA";
				}

				var modeButton = new EventCModeMenuButton(modeData.Mode, GameModeAttribute.Normal, modeButtonCompName, "MAIN_BTN2__POS", baseImagePlayer, parent,BaseImageFileSet);

				EventCModeMenuUtil.SetDepositData( modeButton, modeData);

				result.Add( modeButton );

				EventCModeMenuUtil.SetRateLayer( baseImagePlayer,modeData );
			}

			result.Add( new Item.MenuMyItemButton(parent) );

			result.Add( new Item.MenuShopButton( parent ) );

			result.Add( new Item.MenuGachaButton( parent, parent.GachaNoticeMessage ) );

			// Each of these three buttons gets its own newly built Create(parent) chain.
			result.Add( new ConfigButton( parent, Create( parent ) ) );

			result.Add( new MenuMyDataButton( Create( parent ), parent ) );

			result.Add( new MenuMailBoxButton( Create( parent ), parent ) );

			result.Add( new Menu.Replay.MenuReplayButton( parent ) );
			
			return result;
		}

		#endregion

		#region MenuNode	オーバーライド
		/// <summary> 進入した </summary>
		public override void	OnEntry		()
		{
			base.OnEntry();
		}

		/// <remarks>
		/// BaseImagePlayerが参照するレイヤーはボタンに渡したものも含まれます。<br>
		/// ボタンがKillされてからPlayerのDisposeが呼ばれます。<br>
		/// 意識的にボタン以前にPlayerのDisposeを呼ばるような削除処理を書くと、ここでコケます。 <br>
		/// ※他のリソースは、ゲームメニュー関連はシーケンスの最後で、
		/// 読み込んだアセットとAE関連はそのほかのシステムと一緒に一番後でKillされます。<br>
		/// </remarks>

		/// <summary> 退場した </summary>
		public override void	OnExit		()
		{
			if( helpButton != null )
			{
				helpButton.Dispose();
				helpButton = null;
			}

			base.OnExit();

			//onResultRemoveDisposableSourceRootsはDecoratorで対応する。
		}

		#endregion

		#region 公開メソッド
		/// <summary> このシーケンスモジュールを作成する </summary>
		/// <remarks> このシーケンスが必要とするリソースのダウンロードと展開（AEファイルもを含む）を先方にして行います。</remarks>
		public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create( MenuSequenceManager	parent )
		{
			// Same decorator chain as SankyokuModeMenu.Create, wrapping a YonkyokuModeMenu.
			var chain = 
				SoundUtil.CreateAssetSoundsDownloadDecorator( 
					new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
						new MJM.ReloadButtonDecorator<MenuSequenceManager>(
							new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
								new YonkyokuModeMenu( parent ),
								() => { return Create( parent ); },
								parent ),
							parent.playerInfoWindow,
							//起動時のみ、ユーザー情報を表示する為にplayerInfoWindowを渡す必要がある
							parent ),
						parent // 通信エラー発生時のシーケンスを実行する為に渡す
					),
					parent
				);

			//通常の戻る先
			var backSeq = MainMenu.Create(parent);

			var list = new List<DraveBex.FileManage.AEFileSetManager>();
			list.Add( DraveBex.FileSets.MENU.EVENTC.Manager );
			return SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator( new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>( chain, list, parent ), backSeq, parent );
		}

		#endregion
	}

	/// <summary>
	/// Menu button for the event group page. With WebView support it leads to an
	/// EventGroupWindowPage sequence; without it, a push opens the page in the browser.
	/// </summary>
	internal class EventGroupButton : Menu.Internal.MenuButton
	{
		#region 変数
		AEAuthFileSet fileSet;

		ButtonImpl buttonImpl;

		MJM.Sequence.SequenceBase<MenuSequenceManager> dest;

		AEW.EventHandlerObject onPushDummy = new AEW.EventHandlerObject();
		#endregion

		public EventGroupButton( MJM.Sequence.SequenceBase<MenuSequenceManager> prevSeq, MenuSequenceManager manager,string buttonCompName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet ) : base(baseImagePlayer, manager)
		{
			this.fileSet = fileSet;

			//どの週に参加していても同じボタンなので焼き変える必要はなし
			buttonImpl = new ButtonImpl( buttonCompName, buttonCompName + "__POS", baseImagePlayer, this.fileSet);
			// The destination is built when the button is constructed and returns to prevSeq when
			// it finishes.
			dest = EventGroupWindowPage.Create( prevSeq,this.Manager );
			// Without WebView, the push opens the browser directly, and OnPush below returns
			// onPushDummy, which nothing in this class raises.
			if(!MJM.WebView.IsWebViewSupported)
			{
				buttonImpl.OnPush.AddEventListener( _ => EventGroupWindowPage.OpenBrowser() );
			}
		}

		/// <summary>
		/// Anchors the button bottom-left, snaps it to its position layer and plays the TYPE3
		/// button sound on push.
		/// </summary>
		private class ButtonImpl : AEW.LoopPushMarkerButton
		{
			public ButtonImpl( string buttonCompName, string positionLayerName,DraveBex.AEPlayer baseImagePlayer,AEAuthFileSet fileSet) : base(fileSet,buttonCompName, 2, Internal.MenuAEManager.Instance.UserScreenManager)
			{
				DraveBex.AEFunctions.SetAnchorPoint( aePlayer, AEU.LayoutPivot.BottomLeft );			
				DraveBex.AEFunctions.SnapToAELayer( baseImagePlayer, positionLayerName, this.transform );			

				OnPush.AddEventListener( sender =>
				{
					//ボタン音をならす
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false);
				});
			}

		}

		public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination  { get { return dest; } }
		/// <summary>
		/// Disposes only buttonImpl; the dest sequence is not disposed here.
		/// </summary>
		public override void		   Dispose      				()					{ buttonImpl.Dispose(); }
		public override AEW.EventHandlerObject OnPush          { get
			{
				// With WebView, navigation listens to the push animation's end rather than the
				// push itself.
				return MJM.WebView.IsWebViewSupported ? buttonImpl.OnPushAnimEnded : onPushDummy;
			}
		}
	}

	#region 任意のイベントをwebviewで開くためのシーケンス
	/// <summary>
	/// Sequence that shows the event group page in a skinned WebView and, when it finishes, returns
	/// to the sequence given at construction.
	/// </summary>
	internal class EventGroupWindowPage : MJM.Sequence.SequenceBase<MenuSequenceManager>
	{
		public EventGroupWindowPage( MJM.Sequence.SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent ) : base( parent )
		{
			this.next = prev;
		}
		
		/// <summary>
		/// Does nothing when there is no session; otherwise it passes the relative URI from makeURI
		/// to OpenAPIWithBrowser.
		/// </summary>
		static public void OpenBrowser()
		{
			var sessionData = MJM.Network.NetworkSessionManager.sessionData;

			if (sessionData != null )
			{
				MJM.Network.NetworkUtil.OpenAPIWithBrowser( makeURI( sessionData) );
			}
			else
			{
				//エラー
			}
		}

		/// <summary>
		/// Finishes once webView is null or reports that it is disposed; the next sequence is then
		/// the stored prev.
		/// </summary>
		public override bool					IsFinish				   ()					{ return webView == null ? true : webView.IsDisposed; }
		public override SequenceBase<MenuSequenceManager>	CreateNextSequence() { return next; }

		MJM.Sequence.SequenceBase<MenuSequenceManager> next;

		MJM.WebViewWithSkin webView;

		public override void OnEntry()
		{
			base.OnEntry();

			// If makeURI returns an empty string, the URL is the bare ApplicationServerURL.
			string url = MJM.Network.Settings.ApplicationServerURL + makeURI( MJM.Network.NetworkSessionManager.sessionData );
			webView = new MJM.WebViewWithSkin( url, true );
		}
		
		public override void OnExit()
		{
			base.OnExit();
			// Unlike the menus, base.OnExit runs before the WebView is disposed.
			if( webView != null ) { webView.Dispose(); webView = null; }
		}

		/// <summary>
		/// Wraps the page in OfficialInfoButtonDecorator.
		/// </summary>
		public static SequenceBase<MenuSequenceManager>	Create						( SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent ) { return new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>( new EventGroupWindowPage(prev,parent), parent ); }

		/// <summary>
		/// Returns "event_group_view/index?" followed by a query that EncodeHttpPostQuery builds
		/// from ver and event_package_id, using only the first open event. It returns an empty
		/// string when there is no session, the event list is null, or the list is empty.
		/// </summary>
		private static string makeURI( MJM.Network.NetworkSessionManager.SessionData sessionData )
		{
			if (sessionData != null )
			{
				var eventList = MJM.Event.EventManager.GetOpenEventInfoList();
				if(eventList != null)
				{
					if(eventList.Count() > 0)
					{
						var queryCollection = new System.Collections.Specialized.NameValueCollection();
						// A null AppVersion is sent as an empty value.
						queryCollection.Add("ver",MJM.PrjConfig.AppVersion ?? string.Empty);
						queryCollection.Add("event_package_id",eventList.First().PackageID.ToString());

						var queryText = MJM.Network.Internal.HttpPostUtil.EncodeHttpPostQuery(queryCollection);
						return string.Format("{0}?{1}","event_group_view/index",queryText);
					}
					else
					{
				    	return string.Empty;
					}
				}
				else
				{
				    return string.Empty;
				}
			}
			else
			{
				//エラー
				return string.Empty;
			}
		}
	}
	#endregion
}
