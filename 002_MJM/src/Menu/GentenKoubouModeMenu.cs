/*
 * Builds the GentenKoubou EventC mode menu on the same EVENTC base composition as the
 * chip-competition menu. CreateButtons resets all rule and item layers. Only when the stored
 * EventC setting carries GentenKoubou data does it show the GENTEN_RULE panel, a help button, the
 * schedule, a table of chip changes per row and rank, and a mode button. It then always adds the
 * fixed bottom buttons. Create builds the decorated, file-loading sequence, and OnExit disposes
 * the help button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AE;
using AEU = DraveBex;
using AEWidget;
using AEWidget.Footage;
using AEFunc = DraveBex.AEFunctions;
using MJM.Network;
using MJM.Network.Playdata;
using UserDataManager = MJM.UserDataManager;
using MJSequence = MJM.Sequence;
using MJM.SpMode;
using MJM;
using Sound;

namespace Menu {
  using Internal;
  using Item;

  class GentenKoubouModeMenu : MenuNode {
    /// <summary>
    /// Set only when GentenKoubou data exists, so it may be null; OnExit disposes and clears it.
    /// </summary>
    private LoopPushMarkerButton helpButton;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private GentenKoubouModeMenu(MenuSequenceManager parent)
      : base(parent) {
    }

    /// <summary>
    /// ベースとなるAEのコンポジション・ファイルの指定
    /// </summary>
    protected override AEU.FileManage.CompData BaseImageCompName { get { return DraveBex.FileSets.MENU.EVENTC.CompList.EVENTC_MENU; } }
    protected override AEAuthFileSet BaseImageFileSet { get { return DraveBex.FileSets.MENU.EVENTC.FileSet; } }

    protected override string BackButtonLabel { get { return "MainMenu"; } }

    protected override LoopPushMarkerButton CreateBackButton() {
      return new MainMenuButton();
    }

    protected override MJSequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence() {
      return MainMenu.Create(parent);
    }

    protected override List<MenuButton> CreateButtons(AEU.AEPlayer baseImagePlayer) {
      List<MenuButton> buttons = new List<MenuButton>();

      // ボタンの配置レイアウトは aftereffectsのプロジェクトをみて確認する

      EventCModeMenuUtil.DisableAllRuleLayers(baseImagePlayer);
      EventCModeMenuUtil.DisableEventCItemLayers(baseImagePlayer);

      SpecialModeData modeSetting;
      // A stored setting without GentenKoubou data is treated as none, so only the fixed buttons
      // are built.
      if (UserDataManager.GetData(UserDataType.EventCSetting, out modeSetting) && modeSetting != null) {
        if(modeSetting.GentenKoubou == null){
          modeSetting = null;
        }
      }

      if(modeSetting != null) {
        //原点ルールを表示
        AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "GENTEN_RULE", true);

        //ヘルプページを開くボタン
        helpButton = new LoopPushMarkerButton(BaseImageFileSet, "HELP_BTN", 2, MenuAEManager.Instance.UserScreenManager);
        // Pushing the help button plays a sound and opens a help path appended to the application
        // server URL.
        AEFunc.SnapToAELayer(baseImagePlayer, "HELP_BTN__POS", helpButton.aeItem);
        helpButton.OnPush.AddEventListener(delegate(object sender) {
          SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
          NetworkUtil.OpenBrowser(Settings.ApplicationServerURL + "help/genten");
        });


        //---------------------------------------


        // 開催日時
        EventCModeMenuUtil.SetDateText(baseImagePlayer, modeSetting);

        //----------
        //テキストから+-の色を取得
        Color color_even, color_minus;

        // The zero and negative colors come from two text layers of the AE project; positive
        // values keep each layer's own color.
        FontFootage color_even_text = baseImagePlayer.FindTextLayer("COLOR_EVEN__TEXT");
        color_even = color_even_text.FontColor;

        FontFootage color_minus_text = baseImagePlayer.FindTextLayer("COLOR_MINUS__TEXT");
        color_minus = color_minus_text.FontColor;

        //----------
        string[] hand = new string[] {"", "1ST", "2ND", "3RD", "4TH"};

        //麻雀の種類
        int playerNum = 4;
        // Sanma modes count three players, which selects the 3MA line and blanks the fourth
        // column; all other modes count four.
        if (GameModeUtil.IsSanma(modeSetting.Mode)) {
          playerNum = 3;
        }

        AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "GENTEN_RULE/3MA_LINE", playerNum == 3);
        AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "GENTEN_RULE/4MA_LINE", playerNum == 4);


        int enchiinchip = modeSetting.GentenKoubou.ChipVariation;


        // Rows 1 to 3 and columns 1 to 4 are used, so index 0 of each dimension stays zero.
        int[,] rateLayerNum = new int[4,5];

        //Valueが移動チップの差分
        for(int i = 1; i <= 3; i++) {
          // For every pair j<k, the lower-numbered position j gains enchiinchip and k loses it. A
          // pair split by row i (j at or above i, k below it) moves the amount a second time. Each
          // row therefore sums to zero.
          for(int j = 1; j <= playerNum; j++) {
            for(int k = j + 1; k <= playerNum; k++) {

              rateLayerNum[i, j] += enchiinchip;
              rateLayerNum[i, k] -= enchiinchip;


              // Example with four players and enchiinchip 1: row 1 gives +6, 0, -2, -4; row 2
              // gives +5, +3, -3, -5; row 3 gives +4, +2, 0, -6. With three players, row 3 has no
              // split pairs and stays +2, 0, -2.
              if(j <= i && k > i) {
                rateLayerNum[i, j] += enchiinchip;
                rateLayerNum[i, k] -= enchiinchip;
              }
            }
          }
        }



        // Each text layer NO{row}_{rank}__TEXT is looked up inside the GENTEN_RULE layer; a layer
        // that is missing or is not font footage is skipped.
        ILayer market_selectLayer = baseImagePlayer.composition.FindLayerByName("GENTEN_RULE");
        for(int i = 1; i <= 3; i++) {
          for(int k = 1; k <= 4; k++) {

            FontFootage footage = null;

            ILayer layer = market_selectLayer.FindLayerByName("NO" + i + "_" + hand[k] + "__TEXT");
            if (layer != null) footage = layer.sourceItem as FontFootage;

            if (footage == null) {
              continue;
            }

            // Columns beyond the player count are blanked and given the zero color.
            if(i > 3 || k > playerNum) {
              footage.FontColor = color_even;
              footage.Text = String.Empty;
            } else {
              int point = rateLayerNum[i,k];

              if(point < 0) {
                footage.FontColor = color_minus;
                footage.Text = String.Format("{0}",  point);
              } else if(point == 0) {
                footage.FontColor = color_even;
                footage.Text = String.Format("±{0}",  point);
              } else {
                footage.Text = String.Format("+{0}",  point);
              }
            }
          }
        }


        //---------------------------------------


        // メニューボタン作成
        string btnName = "BTN_TON";
        if (GameModeUtil.IsSanma(modeSetting.Mode)) btnName = "BTN_3MA";

        // Sanma modes use the BTN_3MA composition and all others use BTN_TON, placed at
        // MAIN_BTN__POS and given the setting's fee, deposit and rate.
        var mode_button = new EventCModeMenuButton(modeSetting.Mode, GameModeAttribute.Normal, btnName, "MAIN_BTN__POS", baseImagePlayer, parent, BaseImageFileSet);
        mode_button.SetupDeposit(new GameModeSetting {
          Fee = modeSetting.MJChipCharge, 
          Deposit = modeSetting.MJChipDeposit,
          Rate = modeSetting.MJChipRate,
        });

        buttons.Add(mode_button);
      }

      //---------------------------------------
      // 固定項目
      //---------------------------------------
      {
        /// 持ち物
        buttons.Add(new MenuMyItemButton(parent));

        /// ショップ
        buttons.Add(new MenuShopButton(parent));

        /// ガチャ
        buttons.Add(new MenuGachaButton(parent, parent.GachaNoticeMessage));

        /// 設定
        buttons.Add(new Menu.ConfigButton(parent, Create(parent)));

        /// My成績
        buttons.Add(new MenuMyDataButton(Create(parent), parent));

        /// メールボックス
        buttons.Add(new MenuMailBoxButton(Create(parent), parent));

        /// リプレイ
        buttons.Add(new Menu.Replay.MenuReplayButton(parent));
      }

      // The config, my-data and mailbox buttons above each receive a newly built sequence of this
      // menu from Create.
      return buttons;
    }

    public override void OnEntry() {
      base.OnEntry();
    }

    public override void OnExit() {
      // Nulling after disposal keeps a later exit from disposing the help button twice.
      if (helpButton != null) {
        helpButton.Dispose();
        helpButton = null;
      }

      base.OnExit();
    }

    /// <summary>
    /// 靴を履くように初期化するシーケンスの作成
    /// </summary>
    public static MJSequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent) {
      // Innermost, the menu is wrapped in an official-info decorator whose callback builds a new
      // sequence of this menu. Outside that come the reload-button, mode-data (for
      // MainModeType.OfficialEventC), file-list observation and asset-sound download decorators.
      var seq = Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
        new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
          new GetModeDataSequenceDecorator(
              new ReloadButtonDecorator<MenuSequenceManager>(
              	new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(new GentenKoubouModeMenu(parent), () => {
              return Create(parent);
            }, parent), parent.playerInfoWindow, parent
            ), MainModeType.OfficialEventC, parent
            ), parent
            ), parent
            );

      var fileSets = new List<DraveBex.FileManage.AEFileSetManager>();
      fileSets.Add(DraveBex.FileSets.MENU.EVENTC.Manager);

      // Outermost, the EVENTC AE file set is loaded around the chain, and an updated-addons
      // download decorator wraps it with a main menu sequence as its second argument.
      return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
        new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(
          seq,
          fileSets,
        parent), MainMenu.Create(parent), parent);
    }
  }
}
