/*
 * Gives the rest of the assembly one shared handle on the file set keyed "RESULT/RANKING". All
 * properties and load or unload methods forward to one AEFileSetManager, so every caller shares
 * the same loading state. CompList wraps eight named entries as readonly CompData objects bound to
 * that manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	/// <summary>
	/// Static and internal: there is one manager per application domain, reachable only inside this
	/// assembly.
	/// </summary>
	internal static class RANKING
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
		/// The key string set here is what separates this set from the others in this namespace
		/// that use the same member layout.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/RANKING");

		/// <summary>
		/// RESULT/RANKING で定義された参照情報を格納しているクラスです.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// CHIP also declares AVATAR_P0 to AVATAR_P3 and MAIN_SEQUENCE with the same strings.
			/// Those are different objects bound to CHIP's own manager, so loading one class does
			/// nothing to the other's entries. Reading any field here runs RANKING's type
			/// initializer first, so _fileMan is already set.
			/// </summary>
			public static readonly CompData AVATAR_P0 = new CompData(_fileMan, "AVATAR_P0", true);
			public static readonly CompData AVATAR_P1 = new CompData(_fileMan, "AVATAR_P1", true);
			public static readonly CompData AVATAR_P2 = new CompData(_fileMan, "AVATAR_P2", true);
			public static readonly CompData AVATAR_P3 = new CompData(_fileMan, "AVATAR_P3", true);
			public static readonly CompData MAIN_SEQUENCE = new CompData(_fileMan, "MAIN_SEQUENCE", true);
			public static readonly CompData SPOTLIGHT = new CompData(_fileMan, "SPOTLIGHT", true);
			public static readonly CompData YOUWIN = new CompData(_fileMan, "YOUWIN", true);
			public static readonly CompData YOUWIN_BG = new CompData(_fileMan, "YOUWIN_BG", true);

		}

	}
}
