/*
 * Gives the rest of the assembly one shared handle on the file set keyed "RESULT/MOVIE_CM". All
 * members forward to the single AEFileSetManager in _fileMan, so the loading state is held in one
 * place. The four CompList entries are readonly CompData objects built against that same manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	internal static class MOVIE_CM
	{
		/// <summary>
		/// 認証情報へアクセスするためのプロパティです.
		/// </summary>
		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		/// <summary>
		/// 参照情報を管理するファイルマネージャのプロパティです.
		/// </summary>
		public static AEFileSetManager Manager { get { return _fileMan; } }
		/// <summary>
		/// ファイルセットの読み込みが完了しているかどうかを取得するプロパティです.
		/// </summary>
		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		/// <summary>
		/// 現在ファイルセットの読み込み処理を行っているかどうかを取得するプロパティです.
		/// </summary>
		public static bool IsLoading { get { return _fileMan.IsLoading; } }

		/// <summary>
		/// ファイルセットを非同期で読み込みます.
		/// ファイルパスは既定の値が使用されます.
		/// </summary>
		/// <param name="isErrorOnFailed">ファイルの読み込みに失敗した時にエラーにするかどうか</param>
		public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
		/// <summary>
		/// ファイルセットを非同期で読み込みます.
		/// ファイルパスは指定されたものが使用されます.
		/// </summary>
		/// <param name="path">ファイルパス</param>
		/// <param name="isErrorOnFailed">ファイルの読み込みに失敗した時にエラーにするかどうか</param>
		public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path,isErrorOnFailed); }
		/// <summary>
		/// ファイルセットを同期で読み込みます.
		/// ファイルパスは既定の値が使用されます.
		/// </summary>
		/// <param name="isErrorOnFailed">ファイルの読み込みに失敗した時にエラーにするかどうか</param>
		public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
		/// <summary>
		/// 読み込んだファイルセットを削除します.
		/// </summary>
		public static void Unload() { _fileMan.Unload(); }

		/// <summary>
		/// Created once by the type initializer with the set's key. Load, LoadSync and Unload pass
		/// no path, so the path they use is left to this manager.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/MOVIE_CM");

		/// <summary>
		/// RESULT/MOVIE_CM で定義された参照情報を格納しているクラスです.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// Each entry gets the shared manager, its own name string and true. All four fields
			/// are fixed once CompList's type initializer has run, which happens no later than the
			/// first read of any of them.
			/// </summary>
			public static readonly CompData BUTTON_PLAY = new CompData(_fileMan, "BUTTON_PLAY", true);
			public static readonly CompData BUTTON_PLAY_EFF = new CompData(_fileMan, "BUTTON_PLAY_EFF", true);
			public static readonly CompData MOVIE_CM_WIN = new CompData(_fileMan, "MOVIE_CM_WIN", true);
			public static readonly CompData SIAI_X = new CompData(_fileMan, "SIAI_X", true);

		}

	}
}
