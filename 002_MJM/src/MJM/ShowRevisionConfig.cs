/*
 * Watches for a hidden tap sequence near the screen corner and calls onFinishFunc once it is
 * completed. A state machine starts in InitialState, which waits for one push followed by a
 * release inside a 200×200 area at (width−200, height−200). Each CommandTriggered event, carrying
 * a count and a time, then leads to CheckCommand, which waits for a tap in a 50×50 cell that steps
 * 50 pixels further along x each time. When the count reaches CommandTapCount, FinishCommandState
 * calls the finish action and resets. A timeout goes back to InitialState, and Dispose goes to
 * DisposedState.
 */
using System.Collections;
using Prj.StateMachine;
using Prj.StateMachine.State;
using Prj.StateMachine.Event;
using TouchWrapper;
using MJM.Collider2D;
using UnityEngine;
using System;

namespace MJM
{
  partial class ShowRevisionConfig : IDisposable
  {
    /// <summary>
    /// The time allowed between one accepted tap and the next; it is measured per tap, not over the
    /// whole sequence.
    /// </summary>
    private static readonly TimeSpan CommandTimeoutTime = new TimeSpan( 0, 0, 3 );
    /// <summary>
    /// isFinished ends the sequence once the count reaches this value, so one initial tap plus ten
    /// cell taps are needed.
    /// </summary>
    private static readonly int CommandTapCount = 10;
    /// <summary>
    /// Size of the top-right corner area taken by the first tap; each later tap uses a quarter
    /// cell of it.
    /// </summary>
    private const int TOUCHAREA_WIDTH = 200;
    private const int TOUCHAREA_HEIGHT = 200;
    /// <summary>
    /// The state machine starts immediately, and its coroutines run on the given MonoBehaviour.
    /// </summary>
    public ShowRevisionConfig( MonoBehaviour beh, Action onFinishFunc )
    {
      this.stateMachine = new CommandStateMachine( task => beh.StartCoroutine( task ),
                                                   onFinishFunc );
      this.stateMachine.Start();
    }

    public void Dispose()
    {
      if ( this.stateMachine != null ) {
        this.stateMachine.Dispose();
        this.stateMachine = null;
      }
    }

    private class CommandStateMachine : StateMachineBase<CommandStateMachine>, IDisposable
    {
      public CommandStateMachine( Action<IEnumerator> startCoroutineFunc,
                                  Action onFinishFunc )
      {
        this.StartCoroutine = startCoroutineFunc;
        this.OnFinish = onFinishFunc;
      }
      public readonly Action< IEnumerator > StartCoroutine;
      public readonly Action OnFinish;

      public void Dispose()
      {
        // Guards against sending Disposed a second time when Dispose is called again.
        if ( !(base.CurrentState is DisposedState) ) {
          base.ProcessEvent( new Disposed() );
        }
      }

      /// <summary>
      /// Base for states that do their work as a coroutine. OnEntry remembers the triggering event
      /// and starts manageTask, which steps stateTask and passes its wait instructions on to the
      /// runner. OnExit clears the task, so its loop stops stepping once the state is left.
      /// </summary>
      abstract class CoroutineState : StateBase<CommandStateMachine>
      {
        protected IEvent triggerEvent;
        protected abstract IEnumerator stateTask();

        public override void OnEntry( IEvent e, CommandStateMachine machine )
        {
          base.OnEntry( e, machine );
          this.sm = machine;
          // Kept so CheckCommand can read the count and time of the tap that led into it.
          this.triggerEvent = e;
          machine.StartCoroutine( manageTask() );
        }

        public override void OnExit( IEvent e, CommandStateMachine machine )
        {
          this.coroutine = null;
          base.OnExit(e, machine);
        }

        protected void ProcessEvent( IEvent ev )
        {
          this.sm.ProcessEvent( ev );
        }

        private CommandStateMachine sm;

        IEnumerator manageTask()
        {
          this.coroutine = this.stateTask();
          if ( this.coroutine == null ) {
            yield break;
          }
          do {
            yield return this.coroutine.Current;
          } while ( this.coroutine != null && this.coroutine.MoveNext() );
        }

        private IEnumerator coroutine;
      }

      class DisposableTouchArea : TouchArea, IDisposable
      {
        public DisposableTouchArea( String name, ICollider2D collider, int priority )
          : base( name, collider, priority )
        {
          base.IsPassThrough = true;
          // A touch that begins here is a push, one that ends here a release, and one that leaves
          // the area is cancelled.
          base.FingerTouchBeginEventHandler += ( sender, touch ) => this.OnPush.Invoke( sender, touch );
          base.FingerTouchEndEventHandler += ( sender, touch ) => this.OnRelease.Invoke( sender, touch );
          base.FingerTouchExitedEventHandler += ( sender, touch ) => this.OnCancel.Invoke( sender, touch );
          // The area is registered in the System group as soon as it is built; Dispose removes it
          // once and ignores later calls.
          TouchManager.AddTouchArea( this, TouchAreaGroupName.System );
        }

        public readonly TouchEvent OnPush = new TouchEvent();
        public readonly TouchEvent OnRelease = new TouchEvent();
        public readonly TouchEvent OnCancel = new TouchEvent();

        public class TouchEvent
        {
          private TouchAreaEventHandler listeners;
          public void AddListener( TouchAreaEventHandler listener ) { this.listeners += listener; }
          /// <summary>
          /// Nothing is called when no listener was added.
          /// </summary>
          public void Invoke( object sender, ITouch touch ) { if ( this.listeners != null ) this.listeners( sender, touch ); }
        }

        public void Dispose()
        {
          if ( this.disposed == false ) {
            TouchManager.RemoveTouchArea( this );
            this.disposed = true;
          }
        }

        private bool disposed;
      }

      class InitialState : CoroutineState
      {
        protected override IEnumerator stateTask()
        {
          var touchArea = new Rect( new Vector2( Screen.width - TOUCHAREA_WIDTH,
                                                 Screen.height - TOUCHAREA_HEIGHT ),
                                    new Vector2( TOUCHAREA_WIDTH, TOUCHAREA_HEIGHT ) );
          using ( var touchAreaCollider = new DisposableTouchArea( "ShowRevision",
                                                                   new RectCollider( touchArea ),
                                                                   int.MinValue ) )
          {
            bool pushed = false;
            bool released = false;

            // A tap counts only when a release follows a push; leaving the area clears both flags,
            // so the touch must start again.
            touchAreaCollider.OnPush.AddListener( ( sender, touch ) => { pushed = true; } );
            touchAreaCollider.OnRelease.AddListener( ( sender, touch ) =>
            {
              if ( pushed ) {
                released = true;
              }
            } );
            touchAreaCollider.OnCancel.AddListener( ( sender, touch ) => { pushed = released = false; } );

            while (true) {
              if ( pushed && released ) {
                // One more frame passes before leaving, just as in CheckCommand.
                yield return new WaitForEndOfFrame();
                break;
              }
              yield return new WaitForEndOfFrame();
            }
          }

          // count stays at its default 0, and the time starts the first timeout window.
          base.ProcessEvent( new CommandTriggered { triggeredTime = DateTime.UtcNow } );
        }
      }

      class CheckCommand : CoroutineState
      {
        protected override IEnumerator stateTask()
        {
          // CheckCommand is only entered through a CommandTriggered row, so this cast has the
          // event carrying the previous count.
          var currentTriggeredEvent = triggerEvent as CommandTriggered;
          var count = currentTriggeredEvent.count;

          // After one frame, the wait since the previous tap is checked; 3 seconds or more resets
          // to InitialState.
          yield return new WaitForEndOfFrame();

          // タイムアウトチェック
          if ( CommandTimeoutTime <= DateTime.UtcNow - currentTriggeredEvent.triggeredTime ) {
            base.ProcessEvent( new Reset() );
            yield break;
          }

          // Cell n spans x from W−50n to W−50(n−1) and y from H−200 to H−150. n=1 is at the far x
          // edge, n=4 reaches the left edge of the first area, and n=10 lies at W−500.
          var nextRequiredCount = count + 1;
          var touchArea = new Rect(
            new Vector2( Screen.width - ( TOUCHAREA_WIDTH / 4 * nextRequiredCount ),
                         Screen.height - TOUCHAREA_HEIGHT ),
            new Vector2( TOUCHAREA_WIDTH / 4, TOUCHAREA_HEIGHT / 4 ) );


          // The name carries the step number, so each step's area has its own name.
          using ( var touchAreaCollider
            = new DisposableTouchArea( "ShowRevisionCheckCommand" + nextRequiredCount,
                                       new RectCollider( touchArea ),
                                       int.MinValue ) )
          {
            bool pushed = false;
            bool released = false;

            touchAreaCollider.OnPush.AddListener( ( sender, touch ) => { pushed = true; } );
            touchAreaCollider.OnRelease.AddListener( ( sender, touch ) =>
            {
              if ( pushed ) {
                released = true;
              }
            } );
            touchAreaCollider.OnCancel.AddListener( ( sender, touch ) => { pushed = released = false; } );

            while (true) {
              if ( pushed && released ) {
                yield return new WaitForEndOfFrame();  // for skip last event

                // The count is raised by one here; isFinished then decides whether the next state
                // is CheckCommand again or FinishCommandState.
                base.ProcessEvent( new CommandTriggered { triggeredTime = DateTime.UtcNow,
                  count = nextRequiredCount } );
                yield break;
              }

              // タイムアウトチェック
              if (DateTime.UtcNow - currentTriggeredEvent.triggeredTime >= CommandTimeoutTime) {
                // The timeout is also checked every frame while waiting, so a slow tap resets the
                // sequence even with the cell still shown.
                base.ProcessEvent( new Reset() );
                yield break;
              }
              yield return new WaitForEndOfFrame();
            }
          }
        }
      }

      /// <summary>
      /// Calls the finish action and then sends Reset at once, returning to InitialState so the
      /// command can be entered again.
      /// </summary>
      class FinishCommandState : StateBase<CommandStateMachine>
      {
        public override void OnEntry( IEvent e, CommandStateMachine machine )
        {
          base.OnEntry( e, machine );
          machine.OnFinish();
          machine.ProcessEvent(new Reset());
        }
      }

      /// <summary>
      /// Entered on Dispose; it starts no task of its own.
      /// </summary>
      class DisposedState : StateBase<CommandStateMachine>
      {
      }


      protected override System.Type InitialStateType
      {
        get
        {
          return typeof( InitialState );
        }
      }

      /// <summary>
      /// A new table is built on each access. The two guarded rows split CheckCommand by count, and
      /// the any-state rows let Disposed and Reset apply from every state.
      /// </summary>
      protected override TransitionTable<CommandStateMachine> transitionTable
      {
        get
        {
          return new TransitionTable<CommandStateMachine>(
            new TransitionRow<CommandStateMachine, InitialState,
                              CommandTriggered, CheckCommand>(),
            new TransitionRowWithGuard<CommandStateMachine, CheckCommand,
                                       CommandTriggered, CheckCommand>(
                                         e => !isFinished( e ) ),
            new TransitionRowWithGuard<CommandStateMachine, CheckCommand,
                                       CommandTriggered, FinishCommandState>( isFinished ),
            new TransitionRowAnyState<CommandStateMachine, 
                                          Disposed, DisposedState>(),
            new TransitionRowAnyState<CommandStateMachine,
                                          Reset, InitialState>() );
        }
      }

      class CommandTriggered : IEvent
      {
        public int count;
        public DateTime triggeredTime;
      }
      class Disposed : IEvent
      {
      }
      class Reset : IEvent
      {
      }
      /// <summary>
      /// Returns false for any other event type. Count 9 stays in CheckCommand, while count 10 or
      /// more finishes.
      /// </summary>
      private static bool isFinished( IEvent e )
      {
        var current = e as CommandTriggered;
        if ( current == null ) return false;

        if ( current.count < CommandTapCount ) return false;

        return true;
      }
    }
    /// <summary>
    /// Cleared by Dispose, so a second Dispose call does nothing.
    /// </summary>
    private CommandStateMachine stateMachine;
  }
}
