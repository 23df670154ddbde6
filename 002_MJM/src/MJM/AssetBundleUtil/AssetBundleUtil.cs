using MJM;

namespace MJM.AssetBundleUtil
{
	/// <summary>
	/// ダウンロードの種類
	/// </summary>
	public enum DownloadMode
	{
		/// <summary>
		/// Chooses between plain WWW download and the add-on download plugin.
		/// </summary>
		USE_WWW = 0,			// WWWを使用してダウンロードする
		USE_ADDON_DOWNLOAD,		// AODプラグインを使用してダウンロードする
	};

	/// <summary>
	/// AODプラグインのダウンロード進捗通知イベントハンドラ
	/// </summary>
	public delegate void AddonDownloadProgressChangeEventHandler( AddonDownloadProgressChangeEventArgs in_data );

	/// <summary>
	/// ダウンロード進捗通知イベントハンドラ
	/// </summary>
	public delegate void DownloadProgressChangeEventHandler ( DownloadProgressChangeEventArgs in_data );

	/// <summary>
	/// WWW ダウンロード開始イベントハンドラ
	/// </summary>
	public delegate void WWWDownloadStartEventHandler( WWWDownloadStartEventArgs in_data );

	/// <summary>
	/// ロード進捗通知イベントハンドラ
	/// </summary>
	public delegate void LoadProgressChangeEventHandler ( LoadProgressChangeEventArgs in_data );
}
