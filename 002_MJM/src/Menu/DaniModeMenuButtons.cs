/*
 * Builds the menu's game-mode buttons. Each public class wraps a private ButtonImpl that loads its
 * own composition from the given file set, centres it, snaps it onto a named position layer of the
 * shared base image, plays a press sound and fills three number compositions with a fee. The outer
 * class gives the menu three things: the impl's push-animation-ended event as OnPush, a
 * Destination sequence built once in its constructor, and a Dispose that forwards to the impl. In
 * five of the six buttons, a one-shot push-end listener stores the chosen GameMode and a Normal
 * attribute in UserDataManager. The hanchan variant routes through a check sequence that may ask
 * the player to confirm spending MJ chips and GOLD when play tickets are short.
 */
using MJM;
using System.Linq;
using System;
using MJM.Network.Playdata;
using AEU = DraveBex;

namespace Menu {
  /// <summary>
  /// Menu entry whose push ends in FinishSelectGameModeSequence. Its fee display comes from the
  /// GameModeSetting matching decideMode.
  /// </summary>
  class DaniModeMenuButton : Internal.MenuButton {
    /// <summary>
    /// Created once in the constructor. It supplies the push event and is what Dispose releases.
    /// </summary>
    private ButtonImpl buttonImpl;
    /// <summary>
    /// Built once in the constructor, so Destination returns the same sequence instance on every
    /// read.
    /// </summary>
    private MJM.Sequence.SequenceBase<MenuSequenceManager> dest;
    #region private_field
    /// <summary>
    /// Kept to pass into ButtonImpl, which builds the button composition from it.
    /// </summary>
    AEAuthFileSet fileSet;
    /// <summary>
    /// Loop-push button built from the composition named buttonCompName. All layout, sound,
    /// user-data and fee wiring happens in its constructor.
    /// </summary>
    private class ButtonImpl : AEWidget.LoopPushMarkerButton {
      /// <summary>
      /// Priority 2 and the menu's user screen manager are the same for every button in this file.
      /// </summary>
      public ButtonImpl(GameMode decideMode, GameModeSetting setting, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet) : base(fileSet, buttonCompName, priority: 2, screen: Internal.MenuAEManager.Instance.UserScreenManager) {
        DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
        // Moves this button's transform to where positionLayerName sits in baseImagePlayer, after
        // the anchor has been centred.
        DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);
        // Runs once, when the push animation finishes rather than at the press, and records the
        // chosen mode with the attribute reset to Normal.
        this.OnPushAnimEnded.AddOnceEventListener((o) => {
          MJM.UserDataManager.SetData(MJM.UserDataType.GameMode, decideMode);
          MJM.UserDataManager.SetData(MJM.UserDataType.GameModeAttribute, MJM.GameModeAttribute.Normal);
        });
        // 押下SE
        this.OnPush.AddEventListener((o) => {
          SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
        });
        // The fee display is only written when the setting has a deposit or a fee. With both at 0,
        // this code leaves the NUM layers untouched.
        bool hasSetting = setting.Deposit > 0 || setting.Fee > 0;
        if (hasSetting) {
          // The number compositions are looked up as children of SANKASHIKAKU__POS inside this
          // button's own composition.
          AE.ILayer parent_layer = DraveBex.AEFunctions.FindLayer(this.aePlayer, "SANKASHIKAKU__POS");
          // Returns the composition behind a named child layer. It gives null when the layer is
          // missing or when its source is not a composition, because of the as cast.
          Func<string, AE.IComposition> TryGetComp = (name) => {
            AE.ILayer layer = parent_layer.FindLayerByName(name);

            return layer != null
              ? layer.sourceItem as AE.IComposition
              : null;
          };

          // The three compositions are handed to SetNumberLayer together in this order: NUM0,
          // NUM00, NUM000.
          AE.IComposition[] num_layers = new AE.IComposition[]{
            TryGetComp("NUM0"),
            TryGetComp("NUM00"),
            TryGetComp("NUM000"),
          };

          // All three must be found. One missing layer skips the update, so SetNumberLayer never
          // receives a null entry.
          bool set_number_layer_if_all_found =
            num_layers.All((comp) => comp != null);

          if (set_number_layer_if_all_found) {
            // Shows setting.Fee even when the branch was entered on Deposit alone: Deposit 500
            // with Fee 0 displays 0.
            AEU.AEFunctions.SetNumberLayer(
              setting.Fee,
              false,
              num_layers
            );
          } else {
            // no posiibility to set the number but it could happen
            // in case name changed, but just do nothing.
          }
        }
      }
    }
    #endregion
    /// <summary>
    /// Finds the GameModeSetting whose GameMode equals decideMode in the manager's list; ButtonImpl
    /// reads Deposit and Fee from it.
    /// </summary>
    public DaniModeMenuButton(GameMode decideMode, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet) : base(baseImagePlayer, manager) {
      this.fileSet = fileSet;

      GameModeSetting setting = manager.gameModeSettings.Find( (MJM.Network.Playdata.GameModeSetting x) => { return x.GameMode == decideMode; } );

      this.buttonImpl = new ButtonImpl(decideMode, setting, buttonCompName, positionLayerName, baseImagePlayer, this.fileSet);

      // The destination is created against the base class's Manager at construction, not when the
      // button is pushed.
      this.dest = new FinishSelectGameModeSequence(this.Manager);
    }

    public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
      get { return this.dest; }
    }
    /// <summary>
    /// Gives the menu the animation-ended event, so anything it attaches fires once the push
    /// animation finishes, not at the moment of the press.
    /// </summary>
    public override AEWidget.EventHandlerObject OnPush {
      get { return this.buttonImpl.OnPushAnimEnded; }
    }

    /// <summary>
    /// Forwards disposal to the impl button created in the constructor.
    /// </summary>
    public override void Dispose() {
      this.buttonImpl.Dispose();
    }
  }

  /// <summary>
  /// Behaves like DaniModeMenuButton, with an extra constructor that derives the position layer
  /// name.
  /// </summary>
  class HighRankModeMenuButton : Internal.MenuButton {
    private ButtonImpl buttonImpl;
    private MJM.Sequence.SequenceBase<MenuSequenceManager> dest;
    #region private_field
    AEAuthFileSet fileSet;
    private class ButtonImpl : AEWidget.LoopPushMarkerButton {
      public ButtonImpl(GameMode decideMode, GameModeSetting setting, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet) : base(fileSet, buttonCompName, priority: 2, screen: Internal.MenuAEManager.Instance.UserScreenManager) {
        DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
        DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);
        this.OnPushAnimEnded.AddOnceEventListener((o) => {
          MJM.UserDataManager.SetData(MJM.UserDataType.GameMode, decideMode);
          MJM.UserDataManager.SetData(MJM.UserDataType.GameModeAttribute, MJM.GameModeAttribute.Normal);
        });
        // 押下SE
        this.OnPush.AddEventListener((o) => {
          SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
        });
        // Same gate as the other buttons: a deposit or a fee above 0 is needed before the number
        // layers are looked up.
        bool hasSetting = setting.Deposit > 0 || setting.Fee > 0;
        if (hasSetting) {
          AE.ILayer parent_layer = DraveBex.AEFunctions.FindLayer(this.aePlayer, "SANKASHIKAKU__POS");
          Func<string, AE.IComposition> TryGetComp = (name) => {
            AE.ILayer layer = parent_layer.FindLayerByName(name);

            return layer != null
              ? layer.sourceItem as AE.IComposition
              : null;
          };

          AE.IComposition[] num_layers = new AE.IComposition[]{
            TryGetComp("NUM0"),
            TryGetComp("NUM00"),
            TryGetComp("NUM000"),
          };

          bool set_number_layer_if_all_found =
            num_layers.All((comp) => comp != null);

          // Displays the fee only, with the same all-three-found requirement on NUM0, NUM00 and
          // NUM000.
          if (set_number_layer_if_all_found) {
            AEU.AEFunctions.SetNumberLayer(
              setting.Fee,
              false,
              num_layers
            );
          } else {
            // no posiibility to set the number but it could happen
            // in case name changed, but just do nothing.
          }
        }
      }
    }
    #endregion
    /// <summary>
    /// Derives the position layer by suffixing __POS: buttonCompName "BTN_HIGH" snaps to the layer
    /// "BTN_HIGH__POS".
    /// </summary>
    public HighRankModeMenuButton(GameMode decideMode, string buttonCompName, AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet) : this(decideMode, buttonCompName, buttonCompName + "__POS", baseImagePlayer, manager, fileSet) { }
    public HighRankModeMenuButton(GameMode decideMode, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet) : base(baseImagePlayer, manager) {
      this.fileSet = fileSet;

      GameModeSetting setting = manager.gameModeSettings.Find( (MJM.Network.Playdata.GameModeSetting x) => { return x.GameMode == decideMode; } );

      this.buttonImpl = new ButtonImpl(decideMode, setting, buttonCompName, positionLayerName, baseImagePlayer, this.fileSet);

      // Like the dani button, the destination goes straight to FinishSelectGameModeSequence.
      this.dest = new FinishSelectGameModeSequence(this.Manager);
    }

    public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
      get { return this.dest; }
    }
    public override AEWidget.EventHandlerObject OnPush {
      get { return this.buttonImpl.OnPushAnimEnded; }
    }

    public override void Dispose() {
      this.buttonImpl.Dispose();
    }
  }

  /// <summary>
  /// Like the dani button, except its destination is a check sequence that weighs play tickets
  /// against GOLD and MJ chips before finishing mode selection.
  /// </summary>
  class DaniModeHanchanMenuButton : Internal.MenuButton {
    private ButtonImpl buttonImpl;
    private MJM.Sequence.SequenceBase<MenuSequenceManager> dest;
    #region private_field
    AEAuthFileSet fileSet;
    private class ButtonImpl : AEWidget.LoopPushMarkerButton {
      public ButtonImpl(GameMode decideMode, GameModeSetting setting, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet) : base(fileSet, buttonCompName, priority: 2, screen: Internal.MenuAEManager.Instance.UserScreenManager) {
        DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
        DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);
        this.OnPushAnimEnded.AddOnceEventListener((o) => {
          MJM.UserDataManager.SetData(MJM.UserDataType.GameMode, decideMode);
          MJM.UserDataManager.SetData(MJM.UserDataType.GameModeAttribute, MJM.GameModeAttribute.Normal);
        });
        // 押下SE
        this.OnPush.AddEventListener((o) => {
          SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
        });
        bool hasSetting = setting.Deposit > 0 || setting.Fee > 0;
        if (hasSetting) {
          AE.ILayer parent_layer = DraveBex.AEFunctions.FindLayer(this.aePlayer, "SANKASHIKAKU__POS");
          Func<string, AE.IComposition> TryGetComp = (name) => {
            AE.ILayer layer = parent_layer.FindLayerByName(name);

            return layer != null
              ? layer.sourceItem as AE.IComposition
              : null;
          };

          AE.IComposition[] num_layers = new AE.IComposition[]{
            TryGetComp("NUM0"),
            TryGetComp("NUM00"),
            TryGetComp("NUM000"),
          };

          bool set_number_layer_if_all_found =
            num_layers.All((comp) => comp != null);

          if (set_number_layer_if_all_found) {
            AEU.AEFunctions.SetNumberLayer(
              setting.Fee,
              false,
              num_layers
            );
          } else {
            // no posiibility to set the number but it could happen
            // in case name changed, but just do nothing.
          }
        }
      }
    }
    #endregion
    /// <summary>
    /// playTicket may be null, which the check counts as zero tickets.
    /// </summary>
    public DaniModeHanchanMenuButton(GameMode decideMode, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer,
      MenuSequenceManager manager, AEAuthFileSet fileSet, MJM.Item.PlayTicket? playTicket) : base(baseImagePlayer, manager)
    {
      this.fileSet = fileSet;

      GameModeSetting setting = manager.gameModeSettings.Find((MJM.Network.Playdata.GameModeSetting x) => { return x.GameMode == decideMode; });

      this.buttonImpl = new ButtonImpl(decideMode, setting, buttonCompName, positionLayerName, baseImagePlayer, this.fileSet);
      // The check sequence is constructed here, so its ticket and balance test runs when the
      // button is built, not when it is pushed.
      this.dest = new MoveFinishCheckSequence(this.Manager, setting, playTicket);
    }

    public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
      get { return this.dest; }
    }
    public override AEWidget.EventHandlerObject OnPush {
      get { return this.buttonImpl.OnPushAnimEnded; }
    }

    public override void Dispose() {
      this.buttonImpl.Dispose();
    }
    /// <summary>
    /// Decides whether to finish mode selection at once or first ask the player to confirm paying
    /// with chips. IsFinish stays false until next is set.
    /// </summary>
    private class MoveFinishCheckSequence : MJM.Sequence.SequenceBase<MenuSequenceManager> {
      /// <summary>
      /// Null until OnEntry or a dialog button assigns it; CreateNextSequence returns it.
      /// </summary>
      private MJM.Sequence.SequenceBase<MenuSequenceManager> next;
      /// <summary>
      /// Minimum ticket count for the test: 2 or more tickets means no dialog is offered.
      /// </summary>
      private const int HanchanUseGold = 2;
      /// <summary>
      /// Set only while the confirmation is on screen, and cleared to null once a button is
      /// pressed.
      /// </summary>
      private MJM.SystemUI.MessageDialog dialog;
      /// <summary>
      /// Result of the constructor's test, read later in OnEntry.
      /// </summary>
      private bool dialogFlag;

      public MoveFinishCheckSequence(MenuSequenceManager parent, GameModeSetting setting, MJM.Item.PlayTicket? playTicket) : base(parent)
      {
        // checkFlag is always true, so the comparison below reduces to hasEnoughChip.
        bool checkFlag = true;

        //Golds
        bool hasEnoughChip = false;
        MJM.PlayerProfileData tmpData;
        // When no profile is stored, hasEnoughChip stays false, dialogFlag ends up false and
        // OnEntry takes the no-dialog branch.
        if (MJM.UserDataManager.GetData<MJM.PlayerProfileData>(MJM.UserDataType.PlayerProfile, out tmpData))
        {
          // Gold and MJChip are summed against Fee: Gold 300 plus MJChip 200 makes 500, which
          // covers a Fee of 400.
          hasEnoughChip = (tmpData.Gold + tmpData.MJChip) >= setting.Fee;
        }
        //Ticket
        int ticketCount = playTicket != null ? playTicket.Value.Count : 0;
        // Holding exactly 2 tickets already counts as enough; with 1 ticket, or none, hasTicket is
        // false.
        bool hasTicket = ticketCount >= HanchanUseGold;

        // True only when tickets are short and the balance covers the fee. One ticket with 500
        // against Fee 400 gives true; 3 tickets, or 1 ticket with only 300, gives false.
        bool IsOK = hasTicket == false && (hasEnoughChip == checkFlag);
        this.dialogFlag = IsOK;
      }

      /// <summary>
      /// Dialog handler matching the inline listener in OnEntry, except that it leaves
      /// parent.UsePlayTicket as it is and treats every non-OK button as Cancel.
      /// </summary>
      public void onPushBTN(MJM.SystemUI.MessageDialog.ButtonType type)
      {
        this.dialog.Dispose();
        this.dialog = null;
        //OK
        if (type == MJM.SystemUI.MessageDialog.ButtonType.OK)
        {
          this.next = new FinishSelectGameModeSequence(this.parent);
        }
        //Cancel
        else
        {
          // Cancel sends the player back to a fresh OfficialDaniModeMenu sequence built with
          // false.
          this.next = OfficialDaniModeMenu.Create(this.parent, false);
        }
      }


      /// <summary>
      /// Returns next, which is null until OnEntry or a dialog choice sets it.
      /// </summary>
      public override MJM.Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence() { return this.next; }
      /// <summary>
      /// Finished once next is set: straight away in OnEntry's else branch, or after a dialog
      /// button.
      /// </summary>
      public override bool IsFinish() { return next != null; }
      public override void OnEntry() {
        base.OnEntry();

        // Both the manager's UsePlayTicket flag and the constructor's dialogFlag must be true for
        // the dialog to appear. Otherwise selection finishes at once.
        if(this.parent.UsePlayTicket && this.dialogFlag)
        {
          // The message says tickets are short and MJ chips and GOLD will be spent to start the
          // match, with OK and Cancel buttons.
          this.dialog = new MJM.SystemUI.MessageDialog(
            "チケットが不足している為、\nMJチップ・GOLDを消費して対局を開始します。",
            MJM.SystemUI.MessageDialog.ButtonType.OK, MJM.SystemUI.MessageDialog.ButtonType.Cancel
          );
          this.dialog.OnPush.AddEventListener((btn) =>
          {
            // The dialog is disposed before next is chosen, so it closes whichever button was
            // pushed.
            this.dialog.Dispose();
            this.dialog = null;
            //OK
            if (btn == MJM.SystemUI.MessageDialog.ButtonType.OK)
            {
              // OK clears the manager's UsePlayTicket flag before finishing selection.
              this.parent.UsePlayTicket = false;
              this.next = new FinishSelectGameModeSequence(this.parent);
            }
            //Cancel
            else if (btn == MJM.SystemUI.MessageDialog.ButtonType.Cancel)
            {
              this.next = OfficialDaniModeMenu.Create(this.parent, false);
            }
          });
        }else
        {
          // No dialog is needed: next is set here, so IsFinish is true right after entry.
          this.next = new FinishSelectGameModeSequence(this.parent);
        }
      }
      public override void OnUpdate() {
        base.OnUpdate();
      }
    }
  }

  /// <summary>
  /// Behaves like the dani button, plus a caller-supplied action run when the push animation ends.
  /// </summary>
  class DaniModeHalfSanmaMenuButton : Internal.MenuButton {
    private ButtonImpl buttonImpl;
    private MJM.Sequence.SequenceBase<MenuSequenceManager> dest;
    #region private_field
    AEAuthFileSet fileSet;
    private class ButtonImpl : AEWidget.LoopPushMarkerButton {
      public ButtonImpl(GameMode decideMode, GameModeSetting setting, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet, Action pushAction) : base(fileSet, buttonCompName, priority: 2, screen: Internal.MenuAEManager.Instance.UserScreenManager) {
        DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
        DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);
        this.OnPushAnimEnded.AddOnceEventListener((o) => {
          MJM.UserDataManager.SetData(MJM.UserDataType.GameMode, decideMode);
          MJM.UserDataManager.SetData(MJM.UserDataType.GameModeAttribute, MJM.GameModeAttribute.Normal);

          // pushAction runs after GameMode and the Normal attribute are stored, so it can already
          // read them from UserDataManager.
          pushAction();
        });
        // 押下SE
        this.OnPush.AddEventListener((o) => {
          SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
        });
        // Same deposit-or-fee gate as the other buttons before the fee numbers are written.
        bool hasSetting = setting.Deposit > 0 || setting.Fee > 0;
        if (hasSetting) {
          AE.ILayer parent_layer = DraveBex.AEFunctions.FindLayer(this.aePlayer, "SANKASHIKAKU__POS");
          Func<string, AE.IComposition> TryGetComp = (name) => {
            AE.ILayer layer = parent_layer.FindLayerByName(name);

            return layer != null
              ? layer.sourceItem as AE.IComposition
              : null;
          };

          AE.IComposition[] num_layers = new AE.IComposition[]{
            TryGetComp("NUM0"),
            TryGetComp("NUM00"),
            TryGetComp("NUM000"),
          };

          bool set_number_layer_if_all_found =
            num_layers.All((comp) => comp != null);

          if (set_number_layer_if_all_found) {
            AEU.AEFunctions.SetNumberLayer(
              setting.Fee,
              false,
              num_layers
            );
          } else {
            // no posiibility to set the number but it could happen
            // in case name changed, but just do nothing.
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// pushAction is passed through to the impl, whose one-shot listener invokes it.
    /// </summary>
    public DaniModeHalfSanmaMenuButton(GameMode decideMode, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet, System.Action pushAction) : base(baseImagePlayer, manager) {
      this.fileSet = fileSet;

      GameModeSetting setting = manager.gameModeSettings.Find( (MJM.Network.Playdata.GameModeSetting x) => { return x.GameMode == decideMode; } );

      this.buttonImpl = new ButtonImpl(decideMode, setting, buttonCompName, positionLayerName, baseImagePlayer, this.fileSet, pushAction);

      this.dest = new FinishSelectGameModeSequence(this.Manager);
    }

    public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
      get { return this.dest; }
    }
    public override AEWidget.EventHandlerObject OnPush {
      get { return this.buttonImpl.OnPushAnimEnded; }
    }

    public override void Dispose() {
      this.buttonImpl.Dispose();
    }
  }

  /// <summary>
  /// Button for a tournament stage. It shows the stage marker, the TON or 3MA marker, the fee
  /// numbers and a rate text built from the setting.
  /// </summary>
  class TournamentModeMenuButton : Internal.MenuButton {
    private ButtonImpl buttonImpl;
    private MJM.Sequence.SequenceBase<MenuSequenceManager> dest;
    #region private_field
    AEAuthFileSet fileSet;
    private class ButtonImpl : AEWidget.LoopPushMarkerButton {
      /// <summary>
      /// stageID only chooses which STG layer is visible. Mode, setting and layout are handled as
      /// in the other buttons.
      /// </summary>
      public ButtonImpl(GameMode decideMode, GameModeSetting setting, Tournament.StageID stageID, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet) : base(fileSet, buttonCompName, priority: 2, screen: Internal.MenuAEManager.Instance.UserScreenManager) {
        DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
        DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);
        this.OnPushAnimEnded.AddOnceEventListener((o) => {
          MJM.UserDataManager.SetData(MJM.UserDataType.GameMode, decideMode);
          MJM.UserDataManager.SetData(MJM.UserDataType.GameModeAttribute, MJM.GameModeAttribute.Normal);
        });
        // 押下SE
        this.OnPush.AddEventListener((o) => {
          SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
        });
        {
          // One of STG1 to STG4 is shown for Stage1, Stage2, Stage3 or Final. Any other stageID
          // hides all four.
          DraveBex.AEFunctions.FindLayer(this.aePlayer, "STG1").videoActive = stageID == Tournament.StageID.Stage1;
          DraveBex.AEFunctions.FindLayer(this.aePlayer, "STG2").videoActive = stageID == Tournament.StageID.Stage2;
          DraveBex.AEFunctions.FindLayer(this.aePlayer, "STG3").videoActive = stageID == Tournament.StageID.Stage3;
          DraveBex.AEFunctions.FindLayer(this.aePlayer, "STG4").videoActive = stageID == Tournament.StageID.Final;
        }
        // 東風 vs 3麻
        bool isSanma = MJM.GameModeUtil.IsSanma(decideMode);
        // IsSanma shows 3MA, otherwise TON; the two layers are always set to opposite values.
        DraveBex.AEFunctions.FindLayer(this.aePlayer, "TON").videoActive = !isSanma;
        DraveBex.AEFunctions.FindLayer(this.aePlayer, "3MA").videoActive = isSanma;
        // 参加費・レート
        string button_comp_name = "BTN";

        // Looked up whether or not a fee is shown. The NUM paths below are resolved relative to
        // this BTN layer.
        AE.ILayer baseLayer = DraveBex.AEFunctions.FindLayer(this.aePlayer, button_comp_name);

        bool hasSetting = setting.Deposit > 0 || setting.Fee > 0;
        if (hasSetting) {
          Func<string, AE.IComposition> TryGetComp = (name) => {
            // Paths such as "SANKASHIKAKU__POS/NUM0" are resolved from the BTN layer, not by a
            // direct child search as in the other buttons.
            AE.ILayer layer = DraveBex.AEFunctions.FindLayerByPath(baseLayer, name);

            return layer != null
              ? layer.sourceItem as AE.IComposition
              : null;
          };

          AE.IComposition[] num_layers = new AE.IComposition[]{
            TryGetComp("SANKASHIKAKU__POS/NUM0"),
            TryGetComp("SANKASHIKAKU__POS/NUM00"),
            TryGetComp("SANKASHIKAKU__POS/NUM000"),
          };

          bool set_number_layer_if_all_found =
            num_layers.All((comp) => comp != null);

          if (set_number_layer_if_all_found) {
            AEU.AEFunctions.SetNumberLayer(
              setting.Fee,
              false,
              num_layers
            );
          } else {
            // no posiibility to set the number but it could happen
            // in case name changed, but just do nothing.
          }
        }

        // The text has three outcomes, chosen by Rate and Fee.
        AEWidget.Footage.FontFootage footage = this.aePlayer.FindTextLayer("RATEANDBADAI__TEXT");
        if (setting.Rate > 0 || setting.Fee > 0) {
          // Rate 0 with Fee 100 gives the fixed "ノーレート / TOP 場代0G" text regardless of Deposit.
          if (setting.Rate == 0 && setting.Fee > 0) {
            footage.Text = "ノーレート / TOP 場代0G";
          } else {
            // With Rate 50 and Deposit 1000, the text is "レート 50G / 参加資格 1000G"; with Deposit 0,
            // "---" takes the number's place.
            string textRate = string.Format("レート {0}G", setting.Rate);
            string textDeposit = (setting.Deposit > 0) ? setting.Deposit.ToString() : "---";
            footage.Text = string.Format("{0} / 参加資格 {1}G", textRate, textDeposit);
          }
        } else {
          // Rate 0 and Fee 0 clear the text, even when Deposit is set.
          footage.Text = string.Empty;
        }
      }
    }
    #endregion
    public TournamentModeMenuButton(GameMode decideMode, Tournament.StageID stageID, string buttonCompName, AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet) : this(decideMode, stageID, buttonCompName, buttonCompName + "__POS", baseImagePlayer, manager, fileSet) { }
    public TournamentModeMenuButton(GameMode decideMode, Tournament.StageID stageID, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet) : base(baseImagePlayer, manager) {
      this.fileSet = fileSet;

      GameModeSetting setting = manager.gameModeSettings.Find( (MJM.Network.Playdata.GameModeSetting x) => { return x.GameMode == decideMode; } );

      this.buttonImpl = new ButtonImpl(decideMode, setting, stageID, buttonCompName, positionLayerName, baseImagePlayer, this.fileSet);

      this.dest = new FinishSelectGameModeSequence(this.Manager);
    }

    public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
      get { return this.dest; }
    }
    public override AEWidget.EventHandlerObject OnPush {
      get { return this.buttonImpl.OnPushAnimEnded; }
    }

    public override void Dispose() {
      this.buttonImpl.Dispose();
    }
  }

  //--------
  class WupChanceModeMenuButton : Internal.MenuButton {
    private ButtonImpl buttonImpl;
    private MJM.Sequence.SequenceBase<MenuSequenceManager> dest;
    #region private_field
    AEAuthFileSet fileSet;
    private class ButtonImpl : AEWidget.LoopPushMarkerButton {

      /// <summary>
      /// Takes fee and bet directly instead of a GameModeSetting, so nothing is looked up in the
      /// manager.
      /// </summary>
      public ButtonImpl(GameMode decideMode, int fee, int bet, string buttonCompName, string positionLayerName, AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet) : base(fileSet, buttonCompName, priority: 2, screen: Internal.MenuAEManager.Instance.UserScreenManager) {

        DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
        DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);

        // 押下SE
        this.OnPush.AddEventListener((o) => {
          SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
        });

        // レート・参加資格費用
        string button_comp_name = "BTN_WUP";
        // BTN_WUP is the layer the NUM paths are resolved from.
        AE.ILayer baseLayer = DraveBex.AEFunctions.FindLayer(this.aePlayer, button_comp_name);

        {
          // Unlike the other buttons, there is no deposit-or-fee gate here, so the fee numbers are
          // written even when fee is 0.
          Func<string, AE.IComposition> TryGetComp = (name) => {
            AE.ILayer layer = DraveBex.AEFunctions.FindLayerByPath(baseLayer, name);

            return layer != null
              ? layer.sourceItem as AE.IComposition
              : null;
          };

          AE.IComposition[] num_layers = new AE.IComposition[]{
            TryGetComp("SANKASHIKAKU__POS/NUM0"),
            TryGetComp("SANKASHIKAKU__POS/NUM00"),
            TryGetComp("SANKASHIKAKU__POS/NUM000"),
          };

          bool set_number_layer_if_all_found =
            num_layers.All((comp) => comp != null);

          if (set_number_layer_if_all_found) {
            // Shows fee alone. The bet appears separately and is added to it in the rate text.
            AEU.AEFunctions.SetNumberLayer(
               fee,
              false,
              num_layers
               
            );
          } else {
            // no posiibility to set the number but it could happen
            // in case name changed, but just do nothing.
          }
        }
        {
          AEWidget.Footage.FontFootage bet_rate_footage = this.aePlayer.FindTextLayer("BET_RATE__TEXT");
          // BET_RATE__TEXT is looked up and only written when found.
          if (bet_rate_footage != null) {
            // The "#,#" format groups thousands: bet 1500 gives "1,500G", while bet 0 formats as
            // an empty number and leaves just "G".
            bet_rate_footage.Text = string.Format("{0:#,#}G", bet);
          }
        }

        AEWidget.Footage.FontFootage footage = this.aePlayer.FindTextLayer("RATEANDBADAI__TEXT");
        // Shows the sum: fee 200 and bet 1500 give "ノーレート / 参加資格 1,700G".
        footage.Text = string.Format("ノーレート / 参加資格 {0:#,#}G" , fee + bet );

      }
    }
    #endregion
    /// <summary>
    /// charge becomes the fee, labelFile the button composition name and labelLayer the position
    /// layer passed to the impl.
    /// </summary>
    public WupChanceModeMenuButton(GameMode mode, int charge, int bet, string labelFile, string labelLayer, AEU.AEPlayer imagePlayer,
      MenuSequenceManager manager, AEAuthFileSet fileSet) : base(imagePlayer, manager) {
      this.fileSet = fileSet;

      this.buttonImpl = new ButtonImpl(mode, charge, bet, labelFile, labelLayer, imagePlayer, this.fileSet);

      // Always leads to FinishSelectGameModeSequence, created against the base class's Manager.
      this.dest = new FinishSelectGameModeSequence(this.Manager);
    }

    public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
      get { return this.dest; }
    }
    public override AEWidget.EventHandlerObject OnPush {
      get { return this.buttonImpl.OnPushAnimEnded; }
    }

    public override void Dispose() {
      this.buttonImpl.Dispose();
    }
  }
}
