/*
 * Forwards all loading and state queries for the "EVENT/EVENT_TITLE" file set to one
 * AEFileSetManager, and names its one entry in CompList.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.EVENT {
	internal static class EVENT_TITLE {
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

		private static AEFileSetManager _fileMan = new AEFileSetManager("EVENT/EVENT_TITLE");

		public static class CompList {
			/// <summary>
			/// Within CompList, the simple name EVENT_TITLE resolves to this field, not to the
			/// outer class.
			/// </summary>
			public static readonly CompData EVENT_TITLE = new CompData(_fileMan, "EVENT_TITLE", true);
		}
	}
}
