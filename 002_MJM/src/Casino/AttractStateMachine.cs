/*
 * Runs the idle poker table screen as a state machine that shows the last main-game hand, and the
 * last double-up round when there is one, until the player bets. InitState draws the common
 * background and creates a bet button. When the funds cover the base bet the button starts a bet;
 * otherwise it opens a funds-failure dialog. InitState then routes to the double-up or main-game
 * display, building a placeholder main-game result first when neither result exists. While a
 * double-up result exists, each display state starts a 20-second coroutine that flips to the
 * other. A bet moves to GetMainDealState, which sends the bet, polls the poker API for the deal
 * and stores it in the shared PokerGeneralStatus before reaching FinishState.
 */
using UnityEngine;
using CasinoDisp;
using static CasinoDisp.Defines;
using BribeVex;
using MJM.Sequence;
using System.Collections;
using DraveBex;
using Prj.StateMachine;
using Prj.StateMachine.State;
using Prj.StateMachine.Event;
using System.Linq;
using CasinoDisp.Card;
using CasinoDisp.Card.Poker;
using MJM.Casino;
using MJM;
using static MJM.SystemUI.MessageDialog;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Casino {

  /// <summary>
  /// Owns the attract flow for one poker sequence; IDisposable so the owner can stop its coroutines
  /// and close its dialog from any state.
  /// </summary>
  class AttractStateMachine : StateMachineBase<AttractStateMachine>, System.IDisposable {

    /// <summary>
    /// InitState always fires a transition event from its OnEntry, so the machine never rests
    /// there.
    /// </summary>
    protected override System.Type InitialStateType { get { return typeof( InitState ); } }

    /// <summary>
    /// BetButtonPushedEvent is accepted only from the two attract display states, the two display
    /// states can swap with each other, and DisposeEvent leads to DisposedState from any state.
    /// </summary>
    protected override TransitionTable<AttractStateMachine> transitionTable {
      get {
        TransitionTable<AttractStateMachine> table = new TransitionTable<AttractStateMachine>(
          new ITransitionRow[]
          {
            new TransitionRow<AttractStateMachine, InitState, TurnIntoMainGameAttractEvent, MainGameAttractState>(),
            new TransitionRow<AttractStateMachine, InitState, TurnIntoDoubleUpAttractEvent, DoubleUpAttractState>(),
            new TransitionRow<AttractStateMachine, MainGameAttractState, TurnIntoDoubleUpAttractEvent, DoubleUpAttractState>(),
            new TransitionRow<AttractStateMachine, MainGameAttractState, BetButtonPushedEvent, GetMainDealState>(),
            new TransitionRow<AttractStateMachine, DoubleUpAttractState, TurnIntoMainGameAttractEvent, MainGameAttractState>(),
            new TransitionRow<AttractStateMachine, DoubleUpAttractState, BetButtonPushedEvent, GetMainDealState>(),
            new TransitionRow<AttractStateMachine, GetMainDealState, GetMainDealDoneEvent, FinishState>(),
            new TransitionRowAnyState<AttractStateMachine, DisposeEvent, DisposedState>()
          }
          );
        return table;
      }
    }


    /// <summary>
    /// The general status is both read and overwritten by the states; the sequence is used only to
    /// raise the timeout dialog while waiting for the deal.
    /// </summary>
    public AttractStateMachine( PokerGeneralStatus generalStatus, PokerSequenceManager parent, CasinoPlaySequenceBase sequence )
    {
      this.m_general_status = generalStatus;
      this.m_parent = parent;
      this.m_sequence = sequence;
    }


    public class DisposeEvent: IEvent
    {
      public DisposeEvent() { }
    }


    public class DoneEvent: IEvent
    {
      public DoneEvent() { }
    }


    public class TurnIntoMainGameAttractEvent: IEvent
    {
      public TurnIntoMainGameAttractEvent( ) { }
    }


    public class TurnIntoDoubleUpAttractEvent: IEvent
    {
      public TurnIntoDoubleUpAttractEvent( ) { }
    }
    
    
    /// <summary>
    /// Carries which display was active at the press, so GetMainDealState knows whether the
    /// main-game background still has to be drawn.
    /// </summary>
    public class BetButtonPushedEvent: IEvent
    {
      public readonly bool IsPushedAtMainGameAttract;

    
      public BetButtonPushedEvent( bool isPushedAtMainGameAttract )
      {
        this.IsPushedAtMainGameAttract = isPushedAtMainGameAttract;
      }
    }


    public class GetMainDealDoneEvent: IEvent
    {
      public GetMainDealDoneEvent( ) { }
    }


    /// <summary>
    /// The state check lets Dispose be called more than once; the dialog coroutine is stopped
    /// before the dialog is disposed so it cannot resume and touch a cleared field.
    /// </summary>
    public void Dispose()
    {
      if( ! ( CurrentState is DisposedState ) )
        ProcessEvent( new DisposeEvent() );

      if( m_dialog_task != null )
      {
        CoroutineBeh.StopCoroutine( m_dialog_task );
        m_dialog_task = null;
      }

      disposeDialog();
    }


    /// <summary>
    /// A non-null task means a dialog is already open, so repeated presses on the unfunded bet
    /// button open only one dialog.
    /// </summary>
    public void RequestFundageCheckFailureDialog()
    {
      if( m_dialog_task == null )
        m_dialog_task = CoroutineBeh.StartCoroutine( dialogTask() );
    }


    /// <summary>
    /// Opens a one-button message dialog, polls once per end of frame until that button is pushed,
    /// then disposes it and clears the task so a later request can open a new one.
    /// </summary>
    private IEnumerator dialogTask()
    {
      m_message_dialog = new Menu.MessageDialog_IgnoreBackKey( MJM.MjWords.CASINO_FUNDAGE_CHECK_IS_FAILED, new ButtonType[ 1 ] );
      bool is_waiting = true;
      // The once-only listener flips a local captured by the lambda, which ends the polling loop
      // below.
      m_message_dialog.OnPush.AddOnceEventListener( ( btn => is_waiting = false ) );
      while( is_waiting )
        yield return new WaitForEndOfFrame();
      disposeDialog();
      m_dialog_task = null;
    }


    /// <summary>
    /// Null-checked and clears the field, so both Dispose and dialogTask may call it in either
    /// order.
    /// </summary>
    private void disposeDialog()
    {
      if( m_message_dialog != null )
      {
        m_message_dialog.Dispose();
        m_message_dialog = null;
      }
    }


    public class InitState: IState<AttractStateMachine>
    {
      public InitState() { }

      public void OnEntry( IEvent e, AttractStateMachine machine )
      {
        CasinoDisp.Card.Poker.PokerDispBase disp_base = machine.m_general_status.DispBase;
        disp_base.setupBgDispCommon( machine.m_general_status.Config );

        // Funds count as enough when Functions.CheckFundageEnough accepts the MJ chips, gold and
        // casino chips against the configured base bet.
        bool has_chip = false;
        {
          Fundage fundage = machine.m_general_status.PlayerStatus.CurrentFundage;
          int bet = machine.m_general_status.Config.Bet.BaseBet;
          if( Functions.CheckFundageEnough( fundage.MjChip, fundage.Gold, fundage.CasinoChip, bet ) )
            has_chip = true;
        }

        if( has_chip )
        {
          // With enough funds the looping "please bet" message is shown and the button starts a
          // bet.
          disp_base.ReplaceMainMessage( AEItemCreator.CreateAEPlayar( FileSets.CASINO.CASINO_POKER.CompList.TEXT_PLEASE_BET, AEScreens.User ), AEU.WrapMode.Loop );
          disp_base.CreatePokerBetButton(
            machine.m_general_status.Config.Bet.BaseBet,
            () => {
                // The button is removed first so it cannot fire a second BetButtonPushedEvent; the
                // current state is read at press time, so it reflects whichever display state is
                // showing then.
                disp_base.DisposeBetButton();
                machine.ProcessEvent( new BetButtonPushedEvent( machine.CurrentState is MainGameAttractState ) );
              }
            );
        } else
        {
          // Without enough funds the "insert chips" message loops and the button stays, opening
          // the fundage-failure dialog on each press.
          disp_base.ReplaceMainMessage( AEItemCreator.CreateAEPlayar( FileSets.CASINO.CASINO_POKER.CompList.TEXT_INSERT_CHIPS, AEScreens.User ), AEU.WrapMode.Loop );
          disp_base.CreatePokerBetButton(
            machine.m_general_status.Config.Bet.BaseBet,
            () => machine.RequestFundageCheckFailureDialog()
            );
        }

        // A stored double-up result takes priority over a main-game result when choosing the first
        // display state.
        if( machine.m_general_status.DoubleUpResult != null )
        {
          machine.ProcessEvent( new TurnIntoDoubleUpAttractEvent() );
        } else if( machine.m_general_status.MainGameResult != null )
        {
          machine.ProcessEvent( new TurnIntoMainGameAttractEvent() );
        } else
        {
          // With no previous result, a display-only main-game result is built from the current
          // gold, MJ chips, casino chips and casino level, in MAIN mode with five fixed cards and
          // all five flags false.
          Fundage prev_fundage = machine.m_general_status.PlayerStatus.CurrentFundage;
          machine.m_general_status.MainGameResult = new MainGameResult(
            new PokerAPI.spPokerMainGameResult(
              prev_fundage.Gold,
              prev_fundage.MjChip,
              prev_fundage.CasinoChip,
              machine.m_general_status.PlayerStatus.CasinoLevel,
              false,
              0,
              0,
              PokerAPI.PokerMode.MAIN,
              PokerAPI.PokerHandName.THREE_OF_A_KIND,
              new System.Collections.Generic.List<int>{
                PokerAPI.GetPokerSuitSymbol( PokerAPI.PokerSuit.CLUBS, PokerAPI.PokerSymbol.ACE ),
                PokerAPI.GetPokerSuitSymbol( PokerAPI.PokerSuit.SPADES, PokerAPI.PokerSymbol.CARD_3 ),
                PokerAPI.GetPokerSuitSymbol( PokerAPI.PokerSuit.HEARTS, PokerAPI.PokerSymbol.CARD_5 ),
                PokerAPI.GetPokerSuitSymbol( PokerAPI.PokerSuit.DIAMONDS, PokerAPI.PokerSymbol.CARD_7 ),
                PokerAPI.GetPokerSuitSymbol( PokerAPI.PokerSuit.HEARTS, PokerAPI.PokerSymbol.CARD_10 )
                },
              new System.Collections.Generic.List<bool>{ false, false, false, false, false }
            )
          );
          machine.ProcessEvent( new TurnIntoMainGameAttractEvent() );
        }
      }


      public void OnExit( IEvent e, AttractStateMachine machine ) { }
    }


    public class MainGameAttractState: IState<AttractStateMachine>
    {
      private Coroutine m_wait_task;

      public MainGameAttractState() { }

      /// <summary>
      /// Draws the main-game background and the stored main-game hand face up under a black mask.
      /// </summary>
      public void OnEntry( IEvent e, AttractStateMachine machine )
      {
        PokerGeneralStatus general_status = machine.m_general_status;
        PokerDispBase disp_base = general_status.DispBase;

        disp_base.setupBgDispMainGame( general_status.Config, general_status.PlayerStatus );

        // For the JokersDouble rule the DOUBLE card pack is loaded only around SetMyHand; the
        // NORMAL pack is reloaded right after, whatever the rule.
        if( (PokerRule)machine.m_parent.GameRule.Rule == PokerRule.JokersDouble )
          general_status.DispBase.ReloadCardPack( CardForDisp.CardPack.DOUBLE );
        
        disp_base.SetMyHand(
          general_status.MainGameResult.PlayerCardInfoList.Select( x => x.Info ).ToList()
          );
        disp_base.ReloadCardPack( CardForDisp.CardPack.NORMAL );
        
        foreach( PokerDispBase.PlayerCard card in disp_base.PlayerHand )
        {
          card.Open();
          card.SetBlackMask();
        }

        // The flip timer starts only when a double-up result exists; otherwise this display stays
        // until a bet or dispose.
        if( general_status.DoubleUpResult != null )
          m_wait_task = CoroutineBeh.StartCoroutine( mainTask( machine ) );
      }


      /// <summary>
      /// The task field is cleared before the event is sent, so OnExit, which runs during that
      /// transition, does not stop the coroutine that is still executing.
      /// </summary>
      private IEnumerator mainTask( AttractStateMachine machine )
      {
        yield return new WaitForSeconds( ATTRACT_FLIPPING_INTERVAL__SEC );

        m_wait_task = null;

        machine.ProcessEvent( new TurnIntoDoubleUpAttractEvent() );
      }


      /// <summary>
      /// Stops a pending flip when the state is left by a bet or dispose, so no stale
      /// TurnIntoDoubleUpAttractEvent reaches the next state.
      /// </summary>
      public void OnExit( IEvent e, AttractStateMachine machine )
      {
        if( m_wait_task != null )
        {
          CoroutineBeh.StopCoroutine( m_wait_task );
          m_wait_task = null;
        }
      }
    }


    public class DoubleUpAttractState: IState<AttractStateMachine>
    {
      private Coroutine m_wait_task;

      public DoubleUpAttractState() { }

      /// <summary>
      /// Redraws the double-up round: background with its wager, dealer and player hands, the unlit
      /// selection mark and an unlit dealer mark, with every card masked.
      /// </summary>
      public void OnEntry( IEvent e, AttractStateMachine machine )
      {
        PokerGeneralStatus general_status = machine.m_general_status;
        PokerDispBase disp_base = general_status.DispBase;
        CasinoDisp.Card.Poker.DoubleUpResult result = general_status.DoubleUpResult;

        disp_base.setupBgDispDoubleUp( general_status.Config, general_status.PlayerStatus, result.DoubleUpWager );
        disp_base.SetDealerHand( result.DealerHand );
        disp_base.SetMyHand(
          result.PlayerCardInfoList.Select( x => x.Info ).ToList()
          );

        disp_base.CreatePlayerCardEffect_EndTime( PokerDispBase.PlayerCardEffectType.UNLIT_PLAYER_MARK, result.Selection );
        disp_base.ChangeDealerMarkMode( PokerDispBase.DealerMarkMode.UNLIT );
        disp_base.DealerHand.SetBlackMask();
        foreach( PokerDispBase.PlayerCard card in disp_base.PlayerHand )
          card.SetBlackMask();

        // Always starts the timer back to the main game, so when both results exist the screen
        // alternates every 20 seconds.
        m_wait_task = CoroutineBeh.StartCoroutine( mainTask( machine ) );
      }


      /// <summary>
      /// Same clearing order as the main-game flip: the field is nulled before the event so OnExit
      /// does not stop this coroutine.
      /// </summary>
      private IEnumerator mainTask( AttractStateMachine machine )
      {
        yield return new WaitForSeconds( ATTRACT_FLIPPING_INTERVAL__SEC );

        m_wait_task = null;

        machine.ProcessEvent( new TurnIntoMainGameAttractEvent() );
      }


      public void OnExit( IEvent e, AttractStateMachine machine )
      {
        if( m_wait_task != null )
        {
          CoroutineBeh.StopCoroutine( m_wait_task );
          m_wait_task = null;
        }
      }
    }


    public class GetMainDealState: IState<AttractStateMachine>
    {
      private Coroutine m_wait_task;

      public GetMainDealState() { }


      /// <summary>
      /// Only transitions triggered by BetButtonPushedEvent enter this state, so e is that event
      /// type here.
      /// </summary>
      public void OnEntry( IEvent e, AttractStateMachine machine )
      {
        BetButtonPushedEvent bb_event = e as BetButtonPushedEvent;
        if( ! bb_event.IsPushedAtMainGameAttract )
        {
          PokerGeneralStatus general_status = machine.m_general_status;
          // When the bet came from the double-up display, the main-game background is drawn now;
          // from the main-game display it is already up.
          general_status.DispBase.setupBgDispMainGame( general_status.Config, general_status.PlayerStatus );
        }
        
        PokerDispBase disp_base = machine.m_general_status.DispBase;
        // The busy reservation made here is cancelled in OnExit however the state is left,
        // including by dispose.
        disp_base.ReserveDispBusyAuth();

        m_wait_task = CoroutineBeh.StartCoroutine( mainTask( machine ) );
      }


      /// <summary>
      /// Sends the bet once, then polls for the deal every end of frame; while waiting, the timeout
      /// check runs on each pass and can raise the sequence's timeout dialog.
      /// </summary>
      private IEnumerator mainTask( AttractStateMachine machine )
      {
        PokerGeneralStatus general_status = machine.m_general_status;
        PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();

        poker_api.sendActionBet( general_status.Config.Bet.BaseBet );

        CasinoAPI.CheckTimeout checkTimeout = new CasinoAPI.CheckTimeout();

        PokerAPI.spPokerMainGameDeal deal;
        while( ( deal = poker_api.GetSpPokerMainDeal() ) == null )
        {
          if( checkTimeout.IsTimeout() )
            machine.m_sequence.CreateTimeoutDialog();

          yield return new WaitForEndOfFrame();
        }

        // Storing the deal and clearing both old results means a later InitState finds neither
        // result and builds its placeholder.
        general_status.MainGameDeal = new MainGameDeal( deal );
        general_status.MainGameResult = null;
        general_status.DoubleUpResult = null;

        // Cleared before the event so OnExit does not stop this running coroutine.
        m_wait_task = null;

        machine.ProcessEvent( new GetMainDealDoneEvent() );
      }


      public void OnExit( IEvent e, AttractStateMachine machine )
      {
        if( m_wait_task != null )
        {
          CoroutineBeh.StopCoroutine( m_wait_task );
          m_wait_task = null;
        }

        PokerDispBase disp_base = machine.m_general_status.DispBase;
        disp_base.CancelDispBusyAuth();
      }
    }


    /// <summary>
    /// Terminal state after the deal is stored; the table has no row leaving it except dispose.
    /// </summary>
    public class FinishState: IState<AttractStateMachine>
    {
      public FinishState() { }
      public void OnEntry( IEvent e, AttractStateMachine machine ) { }
      public void OnExit( IEvent e, AttractStateMachine machine ) { }
    }


    /// <summary>
    /// Terminal state reached from any state by DisposeEvent.
    /// </summary>
    public class DisposedState: IState<AttractStateMachine>
    {
      public DisposedState() { }
      public void OnEntry( IEvent e, AttractStateMachine machine ) { }
      public void OnExit( IEvent e, AttractStateMachine machine ) { }
    }


    /// <summary>
    /// Seconds each attract display stays before flipping to the other.
    /// </summary>
    private static readonly float ATTRACT_FLIPPING_INTERVAL__SEC = 20f;


    /// <summary>
    /// Shared with the other poker sequences through the objects passed in; states read results
    /// from it and GetMainDealState rewrites them.
    /// </summary>
    private PokerGeneralStatus m_general_status;
    readonly PokerSequenceManager m_parent;
    readonly CasinoPlaySequenceBase m_sequence;


    /// <summary>
    /// Set only while the fundage-failure dialog is open; both fields are cleared by dialogTask or
    /// Dispose.
    /// </summary>
    private Menu.MessageDialog_IgnoreBackKey m_message_dialog;
    private Coroutine m_dialog_task;
  }
}
