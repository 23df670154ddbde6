namespace AEWidget
{
	/// <summary>
	/// The widgets' event: listeners take the sender as an object (AEWidget.EventHandler).
	/// </summary>
	public class EventHandlerObject : Generic.EventHandlerObject<object>
	{
		public void AddEventListener(EventHandler listener)
		{
			base.AddEventListener(new Generic.EventHandler<object>(listener));
		}

		public void AddOnceEventListener(EventHandler listener)
		{
			base.AddOnceEventListener(new Generic.EventHandler<object>(listener));
		}
	}
}
