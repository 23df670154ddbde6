/*
 * Builds the chip-competition EventC mode menu on the shared EVENTC base composition.
 * CreateButtons first hides every rule and EventC item layer. Only when the stored EventC setting
 * carries chip-competition data does it show the chip rule, a help button, the schedule, per-rank
 * chip changes and a mode button. It then always appends the fixed bottom buttons. Create wraps a
 * new instance in a chain of sequence decorators with the EVENTC AE file set loaded around it, and
 * OnExit disposes any help button that CreateButtons made.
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

  class ChipCompetitionModeMenu : MenuNode {
    /// <summary>
    /// Set only when chip-competition data exists, so it may be null; OnExit disposes and clears
    /// it.
    /// </summary>
    private LoopPushMarkerButton helpButton;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private ChipCompetitionModeMenu(MenuSequenceManager parent)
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
      // Both rule and item layers are hidden first, because the same base composition also serves
      // the GentenKoubou menu and each menu turns on only its own parts.
      EventCModeMenuUtil.DisableEventCItemLayers(baseImagePlayer);

      SpecialModeData modeSetting;
      // A stored setting without chip-competition data is treated as none, so the rule, help
      // button and mode button are skipped and only the fixed buttons are built.
      if (UserDataManager.GetData(UserDataType.EventCSetting, out modeSetting) && modeSetting != null) {
        if (modeSetting.ChipCompetition == null) {
          modeSetting = null;
        }
      }

      if (modeSetting != null) {
        //チップルールを表示
        AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "CHIP_RULE", true);

        //ヘルプページを開くボタン
        helpButton = new LoopPushMarkerButton(BaseImageFileSet, "HELP_BTN", 2, MenuAEManager.Instance.UserScreenManager);
        // The help button sits at the HELP_BTN__POS layer; pushing it plays a sound and opens a
        // help path appended to the application server URL.
        AEFunc.SnapToAELayer(baseImagePlayer, "HELP_BTN__POS", helpButton.aeItem);
        helpButton.OnPush.AddEventListener(delegate(object sender) {
          //効果音を再生
          SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);

          //ヘルプページを開く
          NetworkUtil.OpenBrowser(Settings.ApplicationServerURL + "help/chiphendou");
        });


        // 開催日時

        EventCModeMenuUtil.SetDateText(baseImagePlayer, modeSetting);

        //テキストから+-の色を取得
        Color color_even, color_minus;

        // The colors for zero and negative values are read from two text layers of the AE project
        // rather than set in code; positive values keep the rank layer's own color.
        FontFootage color_even_text = baseImagePlayer.FindTextLayer("COLOR_EVEN__TEXT");
        color_even = color_even_text.FontColor;

        FontFootage color_minus_text = baseImagePlayer.FindTextLayer("COLOR_MINUS__TEXT");
        color_minus = color_minus_text.FontColor;



        //麻雀の種類
        int playerNum = 4;

        // Sanma modes count three players: the 3MA line is shown and the fourth rank is emptied
        // below. All other modes count four.
        if (GameModeUtil.IsSanma(modeSetting.Mode)) {
          playerNum = 3;
        }
        AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "CHIP_RULE/3MA_LINE", playerNum == 3);
        AEFunc.SetVisibleLayerSwitch(baseImagePlayer.composition, "CHIP_RULE/4MA_LINE", playerNum == 4);


        // Ranks are indexed from 1, so slot 0 of each array is unused. Each multiplier set sums to
        // zero, so the chips won and lost across the ranks balance.
        string[] hand = new string[] {"", "1ST", "2ND", "3RD", "4TH"};
        //4人打ちの順位ごとの倍率
        int[] plus_num = new int[] {0, 2, 1, -1, -2};
        //3人打ちの順位ごとの倍率
        int[] minus_num = new int[] {0, 3, -1, -2, 0};





        for(int i = 1; i <= 4; i++) {
          //テキストレイヤーを取得する
          var text_layer = baseImagePlayer.FindTextLayer("NO1_" + hand[i] + "__TEXT");
          // A missing rank layer is skipped without affecting the others.
          if (text_layer == null) continue;


          //プレイヤー人数で表示するレイヤーを変える
          if(i > playerNum) {
            text_layer.Text = String.Empty;
          } else {
            //順位ごとのチップ増減
            int first_has_chip = modeSetting.ChipCompetition.ChipVariation;

            if(playerNum == 4) {
              // Example with ChipVariation 5: four players give +10, +5, -5 and -10 for ranks 1 to
              // 4. Three players use the other array and give +15, -5 and -10.
              first_has_chip = first_has_chip * plus_num[i];
            } else if(playerNum == 3) {
              first_has_chip = first_has_chip * minus_num[i];
            }

            //0未満ならマイナスの色へ
            if(first_has_chip < 0) {
              text_layer.FontColor = color_minus;
              text_layer.Text = first_has_chip.ToString();
            } else if(first_has_chip == 0) {
              text_layer.FontColor = color_even;
              // Zero is written as ±0 rather than 0.
              text_layer.Text = "±0";
            } else {
              text_layer.Text = "+" + first_has_chip.ToString();
            }
          }
        }



        // メニューボタン作成
        string btnName = "BTN_TON";
        if (GameModeUtil.IsSanma(modeSetting.Mode)) btnName = "BTN_3MA";
        // Sanma modes use the BTN_3MA composition and all others use BTN_TON, placed at
        // MAIN_BTN__POS; SetupDeposit then receives the setting's fee, deposit and rate.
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
      // sequence of this same menu. Outside that come the reload-button, mode-data (for
      // MainModeType.OfficialEventC), file-list observation and asset-sound download decorators.
      var seq = Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
        new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
          new GetModeDataSequenceDecorator(
              new ReloadButtonDecorator<MenuSequenceManager>(
                new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(new ChipCompetitionModeMenu(parent), () => {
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
