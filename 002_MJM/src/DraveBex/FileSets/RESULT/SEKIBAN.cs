/*
 * Exposes the "RESULT/SEKIBAN" file set through a static facade over one AEFileSetManager, which
 * is built the first time the class or its CompList is used. FileSet, IsLoaded and IsLoading read
 * from that manager. Load, LoadFrom, LoadSync and Unload forward to it, passing the caller's flag
 * and path unchanged. CompList binds forty-eight CompData entries to the same manager, and Manager
 * hands that field to callers directly.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	internal static class SEKIBAN
	{
		/// <summary>
		/// One manager serves this whole class, and every SEKIBAN member and all CompList entries
		/// use this instance, so they share its load state.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/SEKIBAN");

		public static AEAuthFileSet FileSet
		{
			get
			{
				return _fileMan.FileSet;
			}
		}

		/// <summary>
		/// Returns the field the wrappers use, so calls made on it directly act on the same state
		/// reported here.
		/// </summary>
		public static AEFileSetManager Manager
		{
			get
			{
				return SEKIBAN._fileMan;
			}
		}

		public static bool IsLoaded
		{
			get
			{
				return _fileMan.IsLoaded;
			}
		}

		public static bool IsLoading
		{
			get
			{
				return _fileMan.IsLoading;
			}
		}

		/// <summary>
		/// With no argument, isErrorOnFailed is true. Pass false to give the manager the other
		/// setting.
		/// </summary>
		public static void Load(bool isErrorOnFailed = true)
		{
			_fileMan.Load(isErrorOnFailed);
		}

		/// <summary>
		/// The path is neither checked nor altered here before it reaches the manager.
		/// </summary>
		public static void LoadFrom(string path, bool isErrorOnFailed = true)
		{
			_fileMan.LoadFrom(path, isErrorOnFailed);
		}

		/// <summary>
		/// Same parameters and default as Load; only the manager method called differs.
		/// </summary>
		public static void LoadSync(bool isErrorOnFailed = true)
		{
			_fileMan.LoadSync(isErrorOnFailed);
		}

		public static void Unload()
		{
			_fileMan.Unload();
		}

		/// <summary>
		/// All entries are created together the first time CompList is touched. Reading _fileMan
		/// there runs the outer initializer first, so none receive null.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// The CLASS_ entries form five groups of four, each sharing a middle word (GOD, JYAN,
			/// KING, MONO, RYU) and sorted alphabetically within the group. Two SAIKYOUI entries
			/// follow, making twenty-two in all.
			/// </summary>
			public static readonly CompData CLASS_GOD_FUJIN = new CompData(_fileMan, "CLASS_GOD_FUJIN", true);
			public static readonly CompData CLASS_GOD_KIJIN = new CompData(_fileMan, "CLASS_GOD_KIJIN", true);
			public static readonly CompData CLASS_GOD_MAJIN = new CompData(_fileMan, "CLASS_GOD_MAJIN", true);
			public static readonly CompData CLASS_GOD_RAIJIN = new CompData(_fileMan, "CLASS_GOD_RAIJIN", true);
			public static readonly CompData CLASS_JYAN_JYANROU = new CompData(_fileMan, "CLASS_JYAN_JYANROU", true);
			public static readonly CompData CLASS_JYAN_JYANSEI = new CompData(_fileMan, "CLASS_JYAN_JYANSEI", true);
			public static readonly CompData CLASS_JYAN_JYANSYO = new CompData(_fileMan, "CLASS_JYAN_JYANSYO", true);
			public static readonly CompData CLASS_JYAN_JYANTEI = new CompData(_fileMan, "CLASS_JYAN_JYANTEI", true);
			public static readonly CompData CLASS_KING_HAOU = new CompData(_fileMan, "CLASS_KING_HAOU", true);
			public static readonly CompData CLASS_KING_KENOU = new CompData(_fileMan, "CLASS_KING_KENOU", true);
			public static readonly CompData CLASS_KING_TEIOU = new CompData(_fileMan, "CLASS_KING_TEIOU", true);
			public static readonly CompData CLASS_KING_TOUOU = new CompData(_fileMan, "CLASS_KING_TOUOU", true);
			public static readonly CompData CLASS_MONO_HAJYA = new CompData(_fileMan, "CLASS_MONO_HAJYA", true);
			public static readonly CompData CLASS_MONO_KENJYA = new CompData(_fileMan, "CLASS_MONO_KENJYA", true);
			public static readonly CompData CLASS_MONO_OUJYA = new CompData(_fileMan, "CLASS_MONO_OUJYA", true);
			public static readonly CompData CLASS_MONO_TSUWAMONO = new CompData(_fileMan, "CLASS_MONO_TSUWAMONO", true);
			public static readonly CompData CLASS_RYU_FUKURYU = new CompData(_fileMan, "CLASS_RYU_FUKURYU", true);
			public static readonly CompData CLASS_RYU_HIRYU = new CompData(_fileMan, "CLASS_RYU_HIRYU", true);
			public static readonly CompData CLASS_RYU_SINRYU = new CompData(_fileMan, "CLASS_RYU_SINRYU", true);
			public static readonly CompData CLASS_RYU_SYORYU = new CompData(_fileMan, "CLASS_RYU_SYORYU", true);
			/// <summary>
			/// The plain and _W names are two distinct entries, each passed its own string.
			/// </summary>
			public static readonly CompData CLASS_SAIKYOUI = new CompData(_fileMan, "CLASS_SAIKYOUI", true);
			public static readonly CompData CLASS_SAIKYOUI_W = new CompData(_fileMan, "CLASS_SAIKYOUI_W", true);
			/// <summary>
			/// LV_NUM stands alone between the class entries and the ball entries.
			/// </summary>
			public static readonly CompData LV_NUM = new CompData(_fileMan, "LV_NUM", true);
			/// <summary>
			/// The ball entries pair each colour with a _PACK version for BLUE, GOLD, PURPLE and
			/// RED, with BALL_FLASH between BLUE and GOLD.
			/// </summary>
			public static readonly CompData BALL_BLUE = new CompData(_fileMan, "BALL_BLUE", true);
			public static readonly CompData BALL_BLUE_PACK = new CompData(_fileMan, "BALL_BLUE_PACK", true);
			public static readonly CompData BALL_FLASH = new CompData(_fileMan, "BALL_FLASH", true);
			public static readonly CompData BALL_GOLD = new CompData(_fileMan, "BALL_GOLD", true);
			public static readonly CompData BALL_GOLD_PACK = new CompData(_fileMan, "BALL_GOLD_PACK", true);
			public static readonly CompData BALL_PURPLE = new CompData(_fileMan, "BALL_PURPLE", true);
			public static readonly CompData BALL_PURPLE_PACK = new CompData(_fileMan, "BALL_PURPLE_PACK", true);
			public static readonly CompData BALL_RED = new CompData(_fileMan, "BALL_RED", true);
			public static readonly CompData BALL_RED_PACK = new CompData(_fileMan, "BALL_RED_PACK", true);
			/// <summary>
			/// From BALL_COUNT to the end, the entries run in alphabetical order, so a new one can
			/// be placed by name.
			/// </summary>
			public static readonly CompData BALL_COUNT = new CompData(_fileMan, "BALL_COUNT", true);
			/// <summary>
			/// Three CLASS_CHANGE entries differ only by suffix: AE, HALF and X2.
			/// </summary>
			public static readonly CompData CLASS_CHANGE_AE = new CompData(_fileMan, "CLASS_CHANGE_AE", true);
			public static readonly CompData CLASS_CHANGE_HALF = new CompData(_fileMan, "CLASS_CHANGE_HALF", true);
			public static readonly CompData CLASS_CHANGE_X2 = new CompData(_fileMan, "CLASS_CHANGE_X2", true);
			public static readonly CompData GAUGE_IN = new CompData(_fileMan, "GAUGE_IN", true);
			public static readonly CompData GEN_BLUE_WIN = new CompData(_fileMan, "GEN_BLUE_WIN", true);
			public static readonly CompData LEVEL_UP_AE = new CompData(_fileMan, "LEVEL_UP_AE", true);
			public static readonly CompData LV1_ANA = new CompData(_fileMan, "LV1_ANA", true);
			public static readonly CompData LV1_LARGE = new CompData(_fileMan, "LV1_LARGE", true);
			public static readonly CompData LV1_SMALL = new CompData(_fileMan, "LV1_SMALL", true);
			public static readonly CompData SEKIBAN_IN = new CompData(_fileMan, "SEKIBAN_IN", true);
			/// <summary>
			/// The WATER_WIN colours match the four ball colours, with EFF added as a fifth entry.
			/// </summary>
			public static readonly CompData WATER_WIN_BLUE = new CompData(_fileMan, "WATER_WIN_BLUE", true);
			public static readonly CompData WATER_WIN_EFF = new CompData(_fileMan, "WATER_WIN_EFF", true);
			public static readonly CompData WATER_WIN_GOLD = new CompData(_fileMan, "WATER_WIN_GOLD", true);
			public static readonly CompData WATER_WIN_PURPLE = new CompData(_fileMan, "WATER_WIN_PURPLE", true);
			/// <summary>
			/// The last of forty-eight entries. Every one passes the same manager and true.
			/// </summary>
			public static readonly CompData WATER_WIN_RED = new CompData(_fileMan, "WATER_WIN_RED", true);
		}
	}
}
