#region Using


#endregion
namespace MJM.Network
{
	/// <summary>
	/// 牌譜カウントを保持するクラス
	/// </summary>
	internal static class ReportCountHolder
	{
		/// <summary>
		/// 現時点で見れる次の牌譜の最大値を設定する
		/// </summary>
		/// <param name="nextReportCount"></param>
		public static void Set(int nextReportCount)
		{
			// Overwrites the value with no check; the last caller wins.
			ReportCountHolder.nextReportCount = nextReportCount;
		}

		private static int nextReportCount;

		/// <summary>
		/// 現時点で閲覧可能な牌譜の最大値の取得
		/// </summary>
		public static int NextReportCount
		{
			get { return nextReportCount; }
		}
	}
}
