namespace MJM
{
	/// <summary>
	/// Constants of the result screens.
	/// </summary>
	public static class Consts
	{
		/// <summary>Most players at one table (a four-player game).</summary>
		public const int PLAYER_MAX_COUNT = 4;
	}
}
