/*
 * Describes one state machine transition by its source state, target state and event types, with a
 * named guard that returns whether a given event passes.
 */
using System;
using Prj.StateMachine.Event;

namespace Prj.StateMachine
{
    public interface ITransitionRow
    {
        Type SourceStateType {get;}
        Type TargetStateType {get;}
        Type EventType {get;}

        string GuardName { get; }

        bool Guard(IEvent e);
    }
}
