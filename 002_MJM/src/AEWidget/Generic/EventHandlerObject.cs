/*
 * Keeps a list of listeners, each added as continuous or one-shot, and calls all of them on Exec.
 * After each pass, entries whose state has become Dead are removed; EventListenerObject sets that
 * state.
 */
namespace AEWidget.Generic
{
	using System;
	using System.Collections.Generic;

	public class EventHandlerObject<T>
	{
		private List<EventListenerObject<T>> list = new List<EventListenerObject<T>>();
		
		public EventHandlerObject()
		{
			
		}
		
		public void AddEventListener(EventHandler<T> listener)
		{
			EventListenerObject<T> object2 = new EventListenerObject<T>(listener, EventListenerObject<T>.EventType.Continues);
			this.list.Add(object2);
		}
		
		public void AddOnceEventListener(EventHandler<T> listener)
		{
			EventListenerObject<T> object2 = new EventListenerObject<T>(listener, EventListenerObject<T>.EventType.Once);
			this.list.Add(object2);
		}
		
		private static bool IsEventListenerObjectDead(EventListenerObject<T> obj)
		{
			return obj.eventType == EventListenerObject<T>.EventType.Dead;
		}
		
		private void RemoveEvents()
		{
			this.list.RemoveAll(IsEventListenerObjectDead);
		}
		
		/// <summary>
		/// For debug
		/// </summary>
		public void WatchAlive()
		{
			if(this.list.Count == 0)
				return;
			
			foreach( EventListenerObject<T> listenerObject in list )
			{
				UnityEngine.Debug.Log("listener alive : " + listenerObject.IsAlive);
			}
		}
		
		/// <summary>
		/// Enumerates the list directly, so a listener that adds a listener during Exec makes the
		/// foreach throw. A NullReferenceException from one listener is logged as a warning, and
		/// the remaining listeners still run.
		/// </summary>
		public void Exec(T sender)
		{
			if(this.list.Count == 0)
				return;
			
			foreach(EventListenerObject<T> obj in this.list)
			{
				try
				{
					obj.Exec(sender);
				}
				catch(System.NullReferenceException)
				{
					UnityEngine.Debug.LogWarning(sender.GetType().ToString() + " : event delegate reference is disconnected.");
				}
			}

			// Dead entries are pruned after the loop, because removing them while enumerating
			// would throw.
			this.RemoveEvents();
		}
	}
}
