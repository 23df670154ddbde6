using System.Collections.Generic;

namespace Game.Internal
{
	/// <summary>
	/// Waits for conditions in the order they were added: each Update polls the first predicate and,
	/// once it returns true, runs its action, drops it and goes on to the next one.
	/// </summary>
	public class PredicateListener
	{
		public static class Data
		{
			public delegate bool Predicate();
			public delegate void Action();
		}

		private struct Entry
		{
			public Data.Predicate predicate;
			public Data.Action action;
		}

		private List<Entry> entries = new List<Entry>();

		public void Add(Data.Predicate predicate, Data.Action action)
		{
			entries.Add(new Entry { predicate = predicate, action = action });
		}

		public void Update()
		{
			while (entries.Count > 0)
			{
				Entry entry = entries[0];
				if (entry.predicate != null && !entry.predicate())
				{
					return;
				}
				entries.RemoveAt(0);
				if (entry.action != null)
				{
					entry.action();
				}
			}
		}
	}
}
