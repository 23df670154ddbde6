namespace AEWidget.Generic
{
	/// <summary>
	/// One listener held by EventHandlerObject: runs it, and once-only listeners mark themselves
	/// dead after their first run so the handler drops them.
	/// </summary>
	public class EventListenerObject<T>
	{
		public enum EventType
		{
			Continues,
			Once,
			Dead
		}

		private EventHandler<T> listener;

		public EventType eventType { get; private set; }

		public bool IsAlive
		{
			get { return this.eventType != EventType.Dead && this.listener != null; }
		}

		public EventListenerObject(EventHandler<T> listener, EventType eventType)
		{
			this.listener = listener;
			this.eventType = eventType;
		}

		public void Exec(T sender)
		{
			if (this.eventType == EventType.Dead)
				return;
			// A once-only listener is marked dead before it runs, so it stays dead even if it throws.
			if (this.eventType == EventType.Once)
				this.eventType = EventType.Dead;
			this.listener(sender);
		}
	}
}
