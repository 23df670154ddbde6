using UnityEngine;

namespace MJM.Def
{
	/// <summary>
	/// Log output of the result screens.
	/// </summary>
	public static class Log
	{
		public static void err(string message)
		{
			Debug.LogError(message);
		}
	}
}
