namespace Prj.StateMachine.Event
{
    /// <summary>
    /// イベントインターフェース
    /// </summary>
    public interface IEvent
    {
    }
}
