/*
 * Wraps the "EVENT/EVENT_SEISEKI" file set in static members that pass straight through to one
 * AEFileSetManager. Callers load the set here, check IsLoaded or IsLoading, and use CompList
 * entries, which all point at the same manager. CompList holds twenty-five entries: ten prefixed
 * BUNPU_ and groups whose names end in 4, 8 and 16. Unload releases the manager's files; the
 * CompData fields remain in place, since static readonly fields can't be cleared.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.EVENT {
	internal static class EVENT_SEISEKI {
		public static AEAuthFileSet FileSet {
			get { return _fileMan.FileSet; }
		}

		public static DraveBex.FileManage.AEFileSetManager Manager {
			get { return _fileMan; }
		}

		public static bool IsLoaded {
			get { return _fileMan.IsLoaded; }
		}

		public static bool IsLoading {
			get { return _fileMan.IsLoading; }
		}

		/// <summary>
		/// With the default of true, a failed load raises an error. C# copies this default into
		/// each caller when it is built.
		/// </summary>
		public static void Load(bool isErrorOnFailed = true) {
			_fileMan.Load(isErrorOnFailed);
		}

		public static void LoadFrom(string path, bool isErrorOnFailed = true) {
			_fileMan.LoadFrom(path, isErrorOnFailed);
		}

		public static void LoadSync(bool isErrorOnFailed = true) {
			_fileMan.LoadSync(isErrorOnFailed);
		}

		public static void Unload() {
			_fileMan.Unload();
		}

		/// <summary>
		/// Set once by the static initializer; Manager returns this same instance on each call.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("EVENT/EVENT_SEISEKI");

		public static class CompList {
			/// <summary>
			/// Each name string repeats its field name exactly, so the field and the string lookup
			/// agree.
			/// </summary>
			public static readonly CompData BUNPU_ARROW_DOWN = new CompData(_fileMan, "BUNPU_ARROW_DOWN", true);

			public static readonly CompData BUNPU_ARROW_UP = new CompData(_fileMan, "BUNPU_ARROW_UP", true);

			public static readonly CompData BUNPU_BAR_BLUE = new CompData(_fileMan, "BUNPU_BAR_BLUE", true);

			public static readonly CompData BUNPU_BAR_GRAY = new CompData(_fileMan, "BUNPU_BAR_GRAY", true);

			public static readonly CompData BUNPU_BAR_GREEN = new CompData(_fileMan, "BUNPU_BAR_GREEN", true);

			public static readonly CompData BUNPU_BAR_PURPLE = new CompData(_fileMan, "BUNPU_BAR_PURPLE", true);

			public static readonly CompData BUNPU_BAR_RED = new CompData(_fileMan, "BUNPU_BAR_RED", true);

			public static readonly CompData BUNPU_GRAPH = new CompData(_fileMan, "BUNPU_GRAPH", true);

			public static readonly CompData BUNPU_YOU = new CompData(_fileMan, "BUNPU_YOU", true);

			public static readonly CompData BUNPU_YOU_POS = new CompData(_fileMan, "BUNPU_YOU_POS", true);

			public static readonly CompData ARROW = new CompData(_fileMan, "ARROW", true);

			public static readonly CompData ARROW_DOWN = new CompData(_fileMan, "ARROW_DOWN", true);

			public static readonly CompData ARROW_EVEN = new CompData(_fileMan, "ARROW_EVEN", true);

			public static readonly CompData ARROW_UP = new CompData(_fileMan, "ARROW_UP", true);

			public static readonly CompData BEST_LIGHT = new CompData(_fileMan, "BEST_LIGHT", true);

			public static readonly CompData GOKEI_LIGHT = new CompData(_fileMan, "GOKEI_LIGHT", true);

			public static readonly CompData HIKARI = new CompData(_fileMan, "HIKARI", true);

			public static readonly CompData SIAI_LIGHT = new CompData(_fileMan, "SIAI_LIGHT", true);

			/// <summary>
			/// SIAI_LIGHT_4, _8 and _16 sit beside WINDOW_4, _8 and _16, so code choosing an entry
			/// by suffix finds all three sizes in both groups.
			/// </summary>
			public static readonly CompData SIAI_LIGHT_4 = new CompData(_fileMan, "SIAI_LIGHT_4", true);

			public static readonly CompData SIAI_LIGHT_8 = new CompData(_fileMan, "SIAI_LIGHT_8", true);

			public static readonly CompData SIAI_LIGHT_16 = new CompData(_fileMan, "SIAI_LIGHT_16", true);

			public static readonly CompData WINDOW_4 = new CompData(_fileMan, "WINDOW_4", true);

			public static readonly CompData WINDOW_8 = new CompData(_fileMan, "WINDOW_8", true);

			public static readonly CompData WINDOW_16 = new CompData(_fileMan, "WINDOW_16", true);

			/// <summary>
			/// WINDOW_KEKKA is the only WINDOW_ entry without a number suffix.
			/// </summary>
			public static readonly CompData WINDOW_KEKKA = new CompData(_fileMan, "WINDOW_KEKKA", true);
		}
	}
}
