/*
 * Wraps the "RESULT/SEISEKI" file set in a static class whose only state is one AEFileSetManager.
 * FileSet, IsLoaded and IsLoading read from it, and Load, LoadFrom, LoadSync and Unload forward to
 * it. CompList binds twenty-five CompData entries to that manager, so every entry shares one load
 * state.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	internal static class SEISEKI
	{
		/// <summary>
		/// Set before any member or CompList entry reads it, because static field initializers run
		/// on first access to the class.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/SEISEKI");

		public static AEAuthFileSet FileSet
		{
			get
			{
				return _fileMan.FileSet;
			}
		}

		public static AEFileSetManager Manager
		{
			get
			{
				return SEISEKI._fileMan;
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
		/// isErrorOnFailed defaults to true, so a call with no argument hands the manager true.
		/// </summary>
		public static void Load(bool isErrorOnFailed = true)
		{
			_fileMan.Load(isErrorOnFailed);
		}

		/// <summary>
		/// Forwards the caller's path unchanged, along with the same flag and default as Load.
		/// </summary>
		public static void LoadFrom(string path, bool isErrorOnFailed = true)
		{
			_fileMan.LoadFrom(path, isErrorOnFailed);
		}

		public static void LoadSync(bool isErrorOnFailed = true)
		{
			_fileMan.LoadSync(isErrorOnFailed);
		}

		public static void Unload()
		{
			_fileMan.Unload();
		}

		public static class CompList
		{
			/// <summary>
			/// Four ARROW entries: a plain one, then three with the suffixes DOWN, EVEN and UP.
			/// Each is a separate CompData with its own name string.
			/// </summary>
			public static readonly CompData ARROW = new CompData(_fileMan, "ARROW", true);
			public static readonly CompData ARROW_DOWN = new CompData(_fileMan, "ARROW_DOWN", true);
			public static readonly CompData ARROW_EVEN = new CompData(_fileMan, "ARROW_EVEN", true);
			public static readonly CompData ARROW_UP = new CompData(_fileMan, "ARROW_UP", true);
			public static readonly CompData FREE_SEISEKI = new CompData(_fileMan, "FREE_SEISEKI", true);
			public static readonly CompData GET_GOLD = new CompData(_fileMan, "GET_GOLD", true);
			public static readonly CompData GET_MJCHIP = new CompData(_fileMan, "GET_MJCHIP", true);
			public static readonly CompData GOKEI_LIGHT = new CompData(_fileMan, "GOKEI_LIGHT", true);
			public static readonly CompData GOKEI_LIGHT_NEW = new CompData(_fileMan, "GOKEI_LIGHT_NEW", true);
			public static readonly CompData HIKARI = new CompData(_fileMan, "HIKARI", true);
			public static readonly CompData LEAGUE_RANK_UNIT = new CompData(_fileMan, "LEAGUE_RANK_UNIT", true);
			public static readonly CompData LEAGUE_SEISEKI = new CompData(_fileMan, "LEAGUE_SEISEKI", true);
			public static readonly CompData LEAGUE_SEISEKI_BG = new CompData(_fileMan, "LEAGUE_SEISEKI_BG", true);
			public static readonly CompData MAP_BOX = new CompData(_fileMan, "MAP_BOX", true);
			public static readonly CompData PROVS_TITLE = new CompData(_fileMan, "PROVS_TITLE", true);
			public static readonly CompData PROVS_TITLE_OP = new CompData(_fileMan, "PROVS_TITLE_OP", true);
			/// <summary>
			/// Rank bar names come in pairs where a _TOUR variant exists. NORMAL and RED each have
			/// one, while BLUE and EFF do not.
			/// </summary>
			public static readonly CompData RANK_BAR_BLUE = new CompData(_fileMan, "RANK_BAR_BLUE", true);
			public static readonly CompData RANK_BAR_EFF = new CompData(_fileMan, "RANK_BAR_EFF", true);
			public static readonly CompData RANK_BAR_NORMAL = new CompData(_fileMan, "RANK_BAR_NORMAL", true);
			public static readonly CompData RANK_BAR_NORMAL_TOUR = new CompData(_fileMan, "RANK_BAR_NORMAL_TOUR", true);
			public static readonly CompData RANK_BAR_RED = new CompData(_fileMan, "RANK_BAR_RED", true);
			public static readonly CompData RANK_BAR_RED_TOUR = new CompData(_fileMan, "RANK_BAR_RED_TOUR", true);
			public static readonly CompData SHOUKIN = new CompData(_fileMan, "SHOUKIN", true);
			public static readonly CompData SIAI_LIGHT = new CompData(_fileMan, "SIAI_LIGHT", true);
			/// <summary>
			/// The last of twenty-five entries. Like all the others, it passes this class's manager
			/// and true.
			/// </summary>
			public static readonly CompData TOUR_SEISEKI = new CompData(_fileMan, "TOUR_SEISEKI", true);
		}
	}
}
