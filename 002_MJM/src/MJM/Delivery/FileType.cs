namespace MJM.Delivery
{
	/// <summary>
	/// Separates add-on files from delivery files so each can be handled on its own download path.
	/// </summary>
	public enum FileType
	{
		Addon,		// アドオン
		Delivery	// デリバリー
	};
}
