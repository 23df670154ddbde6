/*
 * Wraps the "CMN/STATUSBAR" file set in a static class whose members each forward to one
 * AEFileSetManager. Load, LoadFrom and LoadSync start loading, IsLoaded and IsLoading report the
 * manager's state, and Unload releases what it holds. CompList names nine entries of the set, all
 * tied to that one manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.CMN {
	internal static class STATUSBAR {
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
		/// Created once by the static initializer; Manager returns this same instance on every
		/// call.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("CMN/STATUSBAR");

		public static class CompList {
			/// <summary>
			/// Each name string matches its field name, so code that searches by string and code
			/// that uses the field reach the same entry.
			/// </summary>
			public static readonly CompData CLOSE_BUTTON = new CompData(_fileMan, "CLOSE_BUTTON", true);

			public static readonly CompData COMPASS = new CompData(_fileMan, "COMPASS", true);

			public static readonly CompData FULL = new CompData(_fileMan, "FULL", true);

			public static readonly CompData FULL_BASE = new CompData(_fileMan, "FULL_BASE", true);

			public static readonly CompData FULL_LEFT = new CompData(_fileMan, "FULL_LEFT", true);

			public static readonly CompData FULL_RIGHT = new CompData(_fileMan, "FULL_RIGHT", true);

			public static readonly CompData INFO_BUTTON = new CompData(_fileMan, "INFO_BUTTON", true);

			public static readonly CompData RELOAD_BUTTON = new CompData(_fileMan, "RELOAD_BUTTON", true);

			public static readonly CompData MINI = new CompData(_fileMan, "MINI", true);
		}
	}
}
