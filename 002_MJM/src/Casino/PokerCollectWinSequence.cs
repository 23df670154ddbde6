/*
 * Runs the poker win-collection step: a sequence wraps CollectWinStateMachine, starts it on entry,
 * disposes it on exit and hands over to a PokerAttractSequence once the machine reaches
 * FinishState. The machine polls the poker API for the collect result, then rebuilds the player
 * status from the returned fundage and level while keeping the win count. It then counts the win
 * up into the displayed chip total, a count-up a touch can skip. Afterwards the win count is
 * zeroed, session data is updated through the parent manager, and the machine finishes. The shared
 * PokerGeneralStatus carries player status between states and on to the next sequence.
 */
using UnityEngine;
using CasinoDisp;
using static CasinoDisp.Defines;
using BribeVex;
using MJM.Sequence;
using System.Collections;
using Prj.StateMachine;
using Prj.StateMachine.State;
using Prj.StateMachine.Event;
using CasinoDisp.Card.Poker;
using AEU = DraveBex;

namespace Casino {

  class PokerCollectWinSequence: CasinoPlaySequenceBase {
    /// <summary>
    /// Null until the machine finishes; being non-null both ends this sequence and names its
    /// successor.
    /// </summary>
    SequenceBase<CasinoSequenceManager> next;


    private CollectWinStateMachine m_state_machine;
    private PokerGeneralStatus m_general_status;


    public PokerCollectWinSequence( PokerGeneralStatus generalStatus, PokerSequenceManager parent ) : base( parent )
    {
      this.m_general_status = generalStatus;
      this.m_state_machine = new CollectWinStateMachine( m_general_status, parent, this );
    }


    /// <summary>
    /// The base class stores the parent without its poker type, so it is cast back to build the
    /// next poker sequence.
    /// </summary>
    private PokerSequenceManager parent_as_poker_manager {
      get {
        return parent as PokerSequenceManager;
      }
    }


    public override SequenceBase<CasinoSequenceManager> CreateNextSequence_Derived()
    {
      return next;
    }


    public override bool IsFinish_Derived()
    {
      return !( next == null );
    }


    public override void OnEntry()
    {
      base.OnEntry();

      m_state_machine.Start();
    }


    public override void OnExit()
    {
      base.OnExit();

      m_state_machine.Dispose();
    }


    /// <summary>
    /// Polled every frame; the null guard makes sure only one PokerAttractSequence is created after
    /// FinishState is reached.
    /// </summary>
    public override void OnUpdate()
    {
      base.OnUpdate();

      if( ( m_state_machine.CurrentState is CollectWinStateMachine.FinishState ) && ( next == null ) )
        next = new PokerAttractSequence( m_general_status, parent_as_poker_manager );
    }


    public override void OnGUI()
    {
      base.OnGUI();
    }


    /// <summary>
    /// Factory matching the constructor, for callers that pick sequences by delegate.
    /// </summary>
    public static SequenceBase<CasinoSequenceManager> Create( PokerGeneralStatus generalStatus, PokerSequenceManager manager )
    {
      return new PokerCollectWinSequence( generalStatus, manager );
    }
  }


  /// <summary>
  /// Linear flow: init, wait for collect result, apply result, play count-up demo, finish; dispose
  /// is possible from any state.
  /// </summary>
  class CollectWinStateMachine: StateMachineBase<CollectWinStateMachine>, System.IDisposable {
    
    protected override System.Type InitialStateType { get { return typeof( InitState ); } }

    protected override TransitionTable<CollectWinStateMachine> transitionTable
    {
      get
      {
        TransitionTable<CollectWinStateMachine> table = new TransitionTable<CollectWinStateMachine>(
          new ITransitionRow[]
          {
            new TransitionRow<CollectWinStateMachine, InitState, DoneEvent, GetCollectResultState>(),
            new TransitionRow<CollectWinStateMachine, GetCollectResultState, GetCollectResultDoneEvent, InitDemoState>(),
            new TransitionRow<CollectWinStateMachine, InitDemoState, DoneEvent, PlayDemoState>(),
            new TransitionRow<CollectWinStateMachine, PlayDemoState, DoneEvent, FinishState>(),
            new TransitionRowAnyState<CollectWinStateMachine, DisposeEvent, DisposedState>()
          }
          );
        return table;
      }
    }


    public CollectWinStateMachine( PokerGeneralStatus generalStatus, PokerSequenceManager parent, CasinoPlaySequenceBase sequence )
    {
      this.m_general_status = generalStatus;
      this.m_parent = parent;
      this.m_sequence = sequence;
    }


    public class DisposeEvent: IEvent
    {
      public DisposeEvent() { }
    }


    public class DoneEvent : IEvent
    {
      public DoneEvent() { }
    }


    public class GetCollectResultDoneEvent: IEvent
    {
      public readonly CasinoAPI.spCollectResult Result;


      public GetCollectResultDoneEvent( CasinoAPI.spCollectResult result )
      {
        this.Result = result;
      }
    }


    /// <summary>
    /// The state check lets the owner's OnExit dispose safely after the machine already reached
    /// DisposedState.
    /// </summary>
    public void Dispose()
    {
      if( !( CurrentState is DisposedState ) )
        ProcessEvent( new DisposeEvent() );
    }


    public class InitState: IState<CollectWinStateMachine>
    {
      public InitState() { }


      /// <summary>
      /// Advances at once, so starting the machine goes straight to waiting for the collect result.
      /// </summary>
      public void OnEntry( IEvent e, CollectWinStateMachine machine )
      {
        machine.ProcessEvent( new DoneEvent() );
      }
      

      public void OnExit( IEvent e, CollectWinStateMachine machine ) { }
    }


    public class GetCollectResultState: IState<CollectWinStateMachine>
    {
      private CollectWinStateMachine machine;
      private Coroutine m_main_task;

      public GetCollectResultState() { }

      /// <summary>
      /// The machine is kept in a field because the coroutine and OnExit both need it; the busy
      /// reservation is released in OnExit.
      /// </summary>
      public void OnEntry( IEvent e, CollectWinStateMachine machine )
      {
        this.machine = machine;

        PokerDispBase disp_base = this.machine.m_general_status.DispBase;
        disp_base.ReserveDispBusyAuth();

        m_main_task = CoroutineBeh.StartCoroutine( mainTask() );
      }


      /// <summary>
      /// Only polls for the result each end of frame; after the timeout check passes it may raise
      /// the sequence's timeout dialog on any later frame.
      /// </summary>
      private IEnumerator mainTask()
      {
        PokerAPI poker_api = GlobalSceneManager.GetPokerAPI();

        CasinoAPI.CheckTimeout checkTimeout = new CasinoAPI.CheckTimeout();

        CasinoAPI.spCollectResult result;
        while( ( result = poker_api.GetSpCollectResult() ) == null )
        {
          if( checkTimeout.IsTimeout() )
            machine.m_sequence.CreateTimeoutDialog();

          yield return new UnityEngine.WaitForEndOfFrame();
        }

        // The collect result travels inside the event to InitDemoState instead of being stored on
        // the status.
        machine.ProcessEvent( new GetCollectResultDoneEvent( result ) );
      }
      

      public void OnExit( IEvent e, CollectWinStateMachine machine )
      {
        if( m_main_task != null )
        {
          CoroutineBeh.StopCoroutine( m_main_task );
          m_main_task = null;
        }

        PokerDispBase disp_base = this.machine.m_general_status.DispBase;
        disp_base.CancelDispBusyAuth();
      }
    }


    public class InitDemoState: IState<CollectWinStateMachine>
    {
      public InitDemoState() { }


      /// <summary>
      /// Only GetCollectResultDoneEvent enters this state, so the cast yields that event's server
      /// result.
      /// </summary>
      public void OnEntry( IEvent e, CollectWinStateMachine machine )
      {
        CasinoAPI.spCollectResult result = ( e as GetCollectResultDoneEvent ).Result;

        PokerDispBase disp_base = machine.m_general_status.DispBase;
        // The paid counter starts at "0" and the win field shows the pending win before the
        // count-up.
        disp_base.SetPaidNumDisp( "0" );

        disp_base.SetWinNum( machine.m_general_status.PlayerStatus.WinNum );

        CasinoPlayerStatus status = machine.m_general_status.PlayerStatus;
        // Replaces the player status with the server's chips, gold, casino chips and level but
        // keeps the current WinNum, which PlayDemoState counts up next.
        CasinoPlayerStatus used_status = new CasinoPlayerStatus(
          new Fundage( result.mjchip, result.gold, result.cchip ),
          result.level,
          status.WinNum
          );
        machine.m_general_status.PlayerStatus = used_status;

        machine.ProcessEvent( new DoneEvent() );
      }
      

      public void OnExit( IEvent e, CollectWinStateMachine machine ) { }

    }


    public class PlayDemoState: IState<CollectWinStateMachine>
    {
      private CollectWinStateMachine machine;
      private Coroutine m_main_task;


      public PlayDemoState() { }


      public void OnEntry( IEvent e, CollectWinStateMachine machine )
      {
        this.machine = machine;
        m_main_task = CoroutineBeh.StartCoroutine( mainTask() );
      }


      private IEnumerator mainTask()
      {
        PokerGeneralStatus general_status = machine.m_general_status;
        PokerDispBase disp_base = general_status.DispBase;
        CasinoPlayerStatus player_status = general_status.PlayerStatus;

        // The count-up starts from the result's MJ chips minus the win and ends at those chips;
        // e.g. MjChip 1500 and win 300 start the display at 1200.
        int win_num = player_status.WinNum;
        Fundage current_fundage = player_status.CurrentFundage;
        int old_chip = current_fundage.MjChip - win_num;

        disp_base.ReplaceMainMessage(
          DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.CASINO.CASINO_POKER.CompList.TEXT_WINNER, DraveBex.AEScreens.User ),
          AEU.WrapMode.ClampForever
          );
        disp_base.ChangeSubMessageMode( PokerDispBase.SubMessageMode.PLAY_1_TO_X_CHIPS, general_status.Config.Bet.BaseBet );

        bool is_skip = false;
        
        // Speed is in units per second; each frame adds speed times deltaTime, capped at the win.
        float countup_speed = CasinoDisp.Slot.Functions.GetCollectSpeedPerSecond( win_num );
        CasinoDisp.Slot.Functions.RequestCoinCountUpSE( win_num );
        
        // A touch on the mask sets is_skip, which jumps the count straight to the full win on the
        // next frame.
        Functions.CreateSkipTouchMask( () => { is_skip = true; } );
        float paid_float = 0;
        // The loop body runs at least once; with a win of 0 the first frame leaves paid at 0,
        // which is not below 0, so it exits.
        do
        {
          yield return new UnityEngine.WaitForEndOfFrame();

          if( is_skip )
            paid_float = win_num;
          else
            paid_float = UnityEngine.Mathf.Min( win_num, paid_float + countup_speed * UnityEngine.Time.deltaTime );

          // Rounding up shows 0.4 as 1 and makes the last frame show exactly the win.
          disp_base.SetPaidNumDisp( UnityEngine.Mathf.CeilToInt( paid_float ).ToString() );
          
          int chip = UnityEngine.Mathf.CeilToInt( old_chip + paid_float );
          disp_base.CommonDisp.OverwriteFundage( new Fundage( chip, current_fundage.Gold, current_fundage.CasinoChip ) );
        }
        while( paid_float < win_num );

        // Keeps fundage and level but zeroes WinNum, so the win is recorded as collected before
        // session data is updated.
        CasinoPlayerStatus used_status = new CasinoPlayerStatus( player_status.CurrentFundage, player_status.CasinoLevel, 0 );
        general_status.PlayerStatus = used_status;
        
        // Restores the exact server fundage, replacing the last rounded value from the count-up.
        disp_base.CommonDisp.OverwriteFundage( current_fundage );
        CasinoDisp.Slot.Functions.StopCoinCountUpSE();
        machine.m_parent.UpdateMySpSessionData( general_status.PlayerStatus );

        // A short pause follows only a count-up that ran to its end, not a skipped one.
        if( !is_skip )
          yield return new UnityEngine.WaitForSeconds( 0.25f );
        
        disp_base.SetWinNum( 0 );

        machine.ProcessEvent( new DoneEvent() );
      }


      /// <summary>
      /// Stops an interrupted count-up and always removes the skip mask, also when left by dispose.
      /// </summary>
      public void OnExit( IEvent e, CollectWinStateMachine machine )
      {
        if( m_main_task != null )
        {
          CoroutineBeh.StopCoroutine( m_main_task );
          m_main_task = null;
        }

        Functions.DisposeSkipTouchMask();
      }
    }


    /// <summary>
    /// Terminal state that PokerCollectWinSequence.OnUpdate waits for before creating the attract
    /// sequence.
    /// </summary>
    public class FinishState: IState<CollectWinStateMachine>
    {
      public FinishState() { }

      public void OnEntry( IEvent e, CollectWinStateMachine machine )
      {
      }


      public void OnExit( IEvent e, CollectWinStateMachine machine )
      {
      }
    }


    public class DisposedState : IState<CollectWinStateMachine>
    {
      public DisposedState() { }

      public void OnEntry( IEvent e, CollectWinStateMachine machine ) { }
      public void OnExit( IEvent e, CollectWinStateMachine machine ) { }
    }


    /// <summary>
    /// Shared status rewritten by InitDemoState and PlayDemoState; the parent updates session data
    /// and the sequence raises the timeout dialog.
    /// </summary>
    PokerGeneralStatus m_general_status;
    readonly PokerSequenceManager m_parent;
    readonly CasinoPlaySequenceBase m_sequence;
  }
}
