/*
 * Gives the rest of the assembly one shared handle on the file set keyed "RESULT/CHIP". Every
 * property and every load or unload method passes straight through to the single AEFileSetManager
 * in _fileMan, so all callers see one loading state. The nested CompList turns each named entry of
 * the set into a readonly CompData bound to that same manager. Entries and loading therefore
 * always meet in one object.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	/// <summary>
	/// Being static, this class holds exactly one copy of its state per application domain. Being
	/// internal, it is reachable only from inside this assembly.
	/// </summary>
	internal static class CHIP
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
		/// The type initializer of CHIP creates this value. The key string is the only link between
		/// this class and its file set. Every CompList entry below reads this field while it is
		/// being built.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/CHIP");

		/// <summary>
		/// RESULT/CHIP で定義された参照情報を格納しているクラスです.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// Reading any CompList field makes the runtime run CHIP's type initializer no later
			/// than that access, so _fileMan is already set when these entries are built. Each
			/// entry passes its own name string, and true is the third argument on all fourteen of
			/// them.
			/// </summary>
			public static readonly CompData AVATAR_P0 = new CompData(_fileMan, "AVATAR_P0", true);
			public static readonly CompData AVATAR_P1 = new CompData(_fileMan, "AVATAR_P1", true);
			public static readonly CompData AVATAR_P2 = new CompData(_fileMan, "AVATAR_P2", true);
			public static readonly CompData AVATAR_P3 = new CompData(_fileMan, "AVATAR_P3", true);
			public static readonly CompData MAIN_SEQUENCE = new CompData(_fileMan, "MAIN_SEQUENCE", true);
			public static readonly CompData TITLE = new CompData(_fileMan, "TITLE", true);
			public static readonly CompData YA_0_DROP = new CompData(_fileMan, "YA_0_DROP", true);
			public static readonly CompData YA_0_GET = new CompData(_fileMan, "YA_0_GET", true);
			public static readonly CompData YA_1_DROP = new CompData(_fileMan, "YA_1_DROP", true);
			public static readonly CompData YA_1_GET = new CompData(_fileMan, "YA_1_GET", true);
			public static readonly CompData YA_2_DROP = new CompData(_fileMan, "YA_2_DROP", true);
			public static readonly CompData YA_2_GET = new CompData(_fileMan, "YA_2_GET", true);
			public static readonly CompData YA_3_DROP = new CompData(_fileMan, "YA_3_DROP", true);
			public static readonly CompData YA_3_GET = new CompData(_fileMan, "YA_3_GET", true);

		}

	}
}
