/*
 * Defines the exception type for a state machine that finds no transition, with the usual message,
 * inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Prj.StateMachine
{
  [System.Serializable]
  public class NoTransitionException : Exception
  {
    public NoTransitionException() { }
    public NoTransitionException(string message) : base(message) { }
    public NoTransitionException(string message, Exception inner) : base(message, inner) { }
    protected NoTransitionException(
      SerializationInfo info,
      StreamingContext context) : base(info, context) { }
  }
}
