/*
 * Gives the rest of the assembly one shared handle on the file set keyed "RESULT/GAUGE". The
 * properties and the Load, LoadFrom, LoadSync and Unload methods add no logic of their own: each
 * forwards to the one AEFileSetManager stored in _fileMan. Because of that, IsLoaded and IsLoading
 * read the same state that the load calls change. The nested CompList holds forty readonly
 * CompData entries, all built from that same manager, a name string and true.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	/// <summary>
	/// As a static class it can't be instantiated. Its whole state is the single manager field,
	/// which is shared by every caller in the assembly.
	/// </summary>
	internal static class GAUGE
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
		/// Set once by the type initializer, and not assigned anywhere in this class afterwards.
		/// The key string passed here selects the file set that the forwarding members and all
		/// CompList entries work on.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/GAUGE");

		/// <summary>
		/// RESULT/GAUGE で定義された参照情報を格納しているクラスです.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// CompList has no static constructor, so the runtime builds all forty entries together
			/// at some point no later than the first read of any one of them. Building them reads
			/// GAUGE._fileMan, which makes the outer type initialize first. The field therefore
			/// already holds its manager when these entries are created.
			/// </summary>
			public static readonly CompData GAUGEM_0 = new CompData(_fileMan, "GAUGEM_0", true);
			public static readonly CompData GAUGEM_MINUS = new CompData(_fileMan, "GAUGEM_MINUS", true);
			public static readonly CompData FONT_EXP = new CompData(_fileMan, "FONT_EXP", true);
			public static readonly CompData FONT_GAUGE_MINUS = new CompData(_fileMan, "FONT_GAUGE_MINUS", true);
			public static readonly CompData FONT_GAUGE_PLUS = new CompData(_fileMan, "FONT_GAUGE_PLUS", true);
			/// <summary>
			/// C# identifiers cannot begin with a digit. So this field and the five after it carry
			/// a leading underscore, while the string handed to CompData keeps the name as written,
			/// here "3MA_DAI". Look a field up by its string, not by its identifier, when matching
			/// it to an entry name.
			/// </summary>
			public static readonly CompData _3MA_DAI = new CompData(_fileMan, "3MA_DAI", true);
			public static readonly CompData _3MA_EXPTABLE = new CompData(_fileMan, "3MA_EXPTABLE", true);
			public static readonly CompData _3MA_GAUGE_L = new CompData(_fileMan, "3MA_GAUGE_L", true);
			public static readonly CompData _4MA_DAI = new CompData(_fileMan, "4MA_DAI", true);
			public static readonly CompData _4MA_EXPTABLE = new CompData(_fileMan, "4MA_EXPTABLE", true);
			public static readonly CompData _4MA_GAUGE_L = new CompData(_fileMan, "4MA_GAUGE_L", true);
			public static readonly CompData ARROW = new CompData(_fileMan, "ARROW", true);
			public static readonly CompData AWA = new CompData(_fileMan, "AWA", true);
			public static readonly CompData BONUS_GET = new CompData(_fileMan, "BONUS_GET", true);
			public static readonly CompData DOWN_ALL = new CompData(_fileMan, "DOWN_ALL", true);
			public static readonly CompData EXP_CHANGE_TABLE = new CompData(_fileMan, "EXP_CHANGE_TABLE", true);
			public static readonly CompData EXP_COUNT = new CompData(_fileMan, "EXP_COUNT", true);
			public static readonly CompData EXP_WAKU_COLOR = new CompData(_fileMan, "EXP_WAKU_COLOR", true);
			public static readonly CompData EXP2GEN_EFF = new CompData(_fileMan, "EXP2GEN_EFF", true);
			public static readonly CompData EXP2OIL = new CompData(_fileMan, "EXP2OIL", true);
			public static readonly CompData FLAG_DOWN = new CompData(_fileMan, "FLAG_DOWN", true);
			public static readonly CompData FLAG_UP = new CompData(_fileMan, "FLAG_UP", true);
			public static readonly CompData FLAG_ZERO = new CompData(_fileMan, "FLAG_ZERO", true);
			public static readonly CompData GAUGE_MASK = new CompData(_fileMan, "GAUGE_MASK", true);
			/// <summary>
			/// A digit that comes after the first character needs no prefix, so this field name
			/// matches its string exactly.
			/// </summary>
			public static readonly CompData GEN_3MA_EXPTABLE = new CompData(_fileMan, "GEN_3MA_EXPTABLE", true);
			public static readonly CompData GEN_4MA_EXPTABLE = new CompData(_fileMan, "GEN_4MA_EXPTABLE", true);
			public static readonly CompData GEN_CHANGE_TABLE = new CompData(_fileMan, "GEN_CHANGE_TABLE", true);
			public static readonly CompData GEN_EXP_COUNT = new CompData(_fileMan, "GEN_EXP_COUNT", true);
			public static readonly CompData GEN3MA_DAI = new CompData(_fileMan, "GEN3MA_DAI", true);
			public static readonly CompData GEN4MA_DAI = new CompData(_fileMan, "GEN4MA_DAI", true);
			public static readonly CompData GENEXP_COUNT = new CompData(_fileMan, "GENEXP_COUNT", true);
			public static readonly CompData HENDOEXP_COUNT = new CompData(_fileMan, "HENDOEXP_COUNT", true);
			public static readonly CompData JUNNI_LIGHT = new CompData(_fileMan, "JUNNI_LIGHT", true);
			public static readonly CompData RAINBOW = new CompData(_fileMan, "RAINBOW", true);
			public static readonly CompData SDT_3MA_EXPTABLE = new CompData(_fileMan, "SDT_3MA_EXPTABLE", true);
			public static readonly CompData SDT_4MA_EXPTABLE = new CompData(_fileMan, "SDT_4MA_EXPTABLE", true);
			public static readonly CompData SDT_SP = new CompData(_fileMan, "SDT_SP", true);
			public static readonly CompData UP_ALL = new CompData(_fileMan, "UP_ALL", true);
			public static readonly CompData WATER_MOV = new CompData(_fileMan, "WATER_MOV", true);
			/// <summary>
			/// Last entry. A new one follows the same pattern: a public static readonly CompData
			/// built with _fileMan, the entry's name as a string, and true.
			/// </summary>
			public static readonly CompData WINDOW_GAUGE = new CompData(_fileMan, "WINDOW_GAUGE", true);

		}

	}
}
