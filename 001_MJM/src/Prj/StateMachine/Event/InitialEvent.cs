/*
 * An event type that carries no data; only its type identifies it.
 */
namespace Prj.StateMachine.Event
{
    /// <summary>
    /// 初期化イベント
    /// </summary>
    public class InitialEvent : IEvent
    {
        public InitialEvent()
        {
        }
    }
}
