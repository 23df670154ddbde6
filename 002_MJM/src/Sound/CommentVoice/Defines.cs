/*
 * Holds the fixed names for the commentary voice list file, its web base path and its cache base
 * path.
 */
namespace Sound.CommentVoice
{
	public static class Defines
	{
		// リストを格納しているファイル名
		public static readonly string VOICE_LIST_FILE_NAME = "cva_537";
		// Webのベースパス名
		public static readonly string WEB_PATH_NAME = "comment";
		// キャッシュのベースパス名
		public static readonly string CACHE_PATH_NAME = "cva7";
	}
}
