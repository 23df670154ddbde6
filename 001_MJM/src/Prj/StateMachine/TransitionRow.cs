using System;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;

namespace Prj.StateMachine
{
    /// <summary>
    /// 遷移テーブル
    /// </summary>
    /// <typeparam name="state_machine_type">ステートマシンの型</typeparam>
    /// <typeparam name="source_state_type">遷移前のステート</typeparam>
    /// <typeparam name="event_type">イベント</typeparam>
    /// <typeparam name="target_state_type">遷移後のステート</typeparam>
    public class TransitionRow<
        state_machine_type,
        source_state_type,
        event_type,
        target_state_type
        > : ITransitionRow
        where state_machine_type : StateMachineBase<state_machine_type>
        where source_state_type : IState<state_machine_type>
        where event_type : IEvent
        where target_state_type : IState<state_machine_type>
    {

        /// <summary>
        /// Holds no state. The transition is described by the type arguments alone, read back as
        /// Type objects.
        /// </summary>
        public TransitionRow()
        {
        }

        /// <summary>
        /// 遷移前のステートを取得
        /// </summary>
        public System.Type SourceStateType 
		{ 
			get { return typeof(source_state_type); } 
		}

        /// <summary>
        /// 遷移後のステートを取得
        /// </summary>
        public System.Type TargetStateType 
		{ 
			get { return typeof(target_state_type); } 
		}

        /// <summary>
        /// イベントを取得
        /// </summary>
        public System.Type EventType 
		{ 
			get { return typeof(event_type); } 
		}

        /// <summary>
        /// 遷移のガード名
        /// </summary>
        public virtual string GuardName 
		{ 
			// An empty name means the row has no named guard.
			get { return string.Empty; } 
		} // guard conditions name, if anyone needed

        /// <summary>
        /// ガード判定
        /// </summary>
        public virtual bool Guard(
            IEvent e // the event
            )
        {
            return true; // true for unconditional transition
        }


    }

}
