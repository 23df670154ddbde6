/*
 * Gives the rest of the assembly one shared handle on the file set keyed "RESULT/JACKPOT". Every
 * property and every load or unload method forwards directly to one AEFileSetManager. Callers that
 * check IsLoaded or IsLoading see the effect of any Load, LoadFrom, LoadSync or Unload made
 * anywhere through this class. CompList exposes the set's ten named entries as readonly CompData
 * objects tied to that same manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	/// <summary>
	/// The class is static and internal, so its single manager is shared across the assembly and
	/// hidden outside it.
	/// </summary>
	internal static class JACKPOT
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
		/// The key string here picks the file set. Both the forwarding members above and every
		/// CompList entry below use this one instance.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/JACKPOT");

		/// <summary>
		/// RESULT/JACKPOT で定義された参照情報を格納しているクラスです.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// Reading any of these fields runs JACKPOT's type initializer no later than that read,
			/// so _fileMan is non-null when each CompData receives it. The identifier JACKPOT is
			/// allowed here because the nested class gives it a separate scope from the outer class
			/// of the same name.
			/// </summary>
			public static readonly CompData BAIMAN = new CompData(_fileMan, "BAIMAN", true);
			public static readonly CompData BAIMAN3 = new CompData(_fileMan, "BAIMAN3", true);
			public static readonly CompData HAN1 = new CompData(_fileMan, "HAN1", true);
			public static readonly CompData HAN2 = new CompData(_fileMan, "HAN2", true);
			public static readonly CompData HAN3 = new CompData(_fileMan, "HAN3", true);
			public static readonly CompData HAN4 = new CompData(_fileMan, "HAN4", true);
			public static readonly CompData HANEMAN = new CompData(_fileMan, "HANEMAN", true);
			public static readonly CompData JACKPOT = new CompData(_fileMan, "JACKPOT", true);
			public static readonly CompData JACKPOT_SP = new CompData(_fileMan, "JACKPOT_SP", true);
			public static readonly CompData MANGAN = new CompData(_fileMan, "MANGAN", true);

		}

	}
}
