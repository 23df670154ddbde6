using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	/// <summary>
	/// Static front for the RESULT/GENMV_GOLD file set. It holds only GENKYU_MOVE, the same name
	/// used by the other GENMV colour sets.
	/// </summary>
	internal static class GENMV_GOLD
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
		/// The path is the only thing that tells this colour apart from the other GENMV sets. Each
		/// manager loads and unloads on its own.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/GENMV_GOLD");

		/// <summary>
		/// RESULT/GENMV_GOLD で定義された参照情報を格納しているクラスです.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// This name is also used in the other GENMV sets. The entry resolves only against this
			/// set's manager, so GENMV_GOLD must be loaded first.
			/// </summary>
			public static readonly CompData GENKYU_MOVE = new CompData(_fileMan, "GENKYU_MOVE", true);

		}

	}
}
