using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	/// <summary>
	/// Static front for the RESULT/GENKYU_WATER file set. All state lives in the shared _fileMan.
	/// </summary>
	internal static class GENKYU_WATER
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
		/// This is the default path for Load and LoadSync. It must exist before the CompList
		/// entries are built.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/GENKYU_WATER");

		/// <summary>
		/// RESULT/GENKYU_WATER で定義された参照情報を格納しているクラスです.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// One entry shares the set's own name, "GENKYU_WATER". It is still only a composition
			/// lookup inside the set.
			/// </summary>
			public static readonly CompData GENKYU_WATER = new CompData(_fileMan, "GENKYU_WATER", true);
			public static readonly CompData GET_GENKYU = new CompData(_fileMan, "GET_GENKYU", true);
			public static readonly CompData LOST_GENKYU = new CompData(_fileMan, "LOST_GENKYU", true);

		}

	}
}
