namespace Result.ResultDani
{
	/// <summary>
	/// One sound of a dan action: the scene SE name and its delay in seconds from the start of the
	/// animation.
	/// </summary>
	public class DaniActSeTbl
	{
		public string seName;
		public float delay;

		public DaniActSeTbl(string seName, float delay)
		{
			this.seName = seName;
			this.delay = delay;
		}
	}

	public static class DaniActSeUtility
	{
		/// <summary>
		/// Queues every entry of a table as a scene SE with its own delay, so a table plays as a
		/// timed sequence from a single call.
		/// </summary>
		public static void RequestSeTable(DaniActSeTbl[] seTables)
		{
			if (seTables == null)
			{
				return;
			}

			foreach (DaniActSeTbl currentSeTbl in seTables)
			{
				SoundManager.requestSceneSE(currentSeTbl.seName, SoundManager.SourceCategory.SE_2D, false, currentSeTbl.delay, null);
			}
		}
	}
}
