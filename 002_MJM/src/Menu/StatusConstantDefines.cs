namespace MJM
{
	/// <summary>
	/// 所持金表示の上限値。値そのものは制限せず、画面に出すときだけこの範囲に収める。
	/// </summary>
	public static class StatusConstantDefines
	{
		/// <summary>メニューのMJチップ表示の上限</summary>
		public const int MENU_FUNDAGE_CHIP_MAX = 9999999;
		/// <summary>メニューのゴールド表示の上限</summary>
		public const int MENU_FUNDAGE_GOLD_MAX = 9999999;
		/// <summary>カジノメニューの資金表示（チップ・ゴールド・カジノチップ）の上限</summary>
		public const int CASINO_MENU_FUNDAGE_ALL_MAX = 9999999;
	}
}
