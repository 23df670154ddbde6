/*
 * Forwards loading, state checks and unloading of the "EVENT/EVENT_BUTTON" file set to one
 * AEFileSetManager, and exposes its one entry, MAIN_BUTTON_EVENT, in CompList.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.EVENT {
	internal static class EVENT_BUTTON {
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
		/// The path joins the namespace segment "EVENT" with the class name.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("EVENT/EVENT_BUTTON");

		public static class CompList {
			public static readonly CompData MAIN_BUTTON_EVENT = new CompData(_fileMan, "MAIN_BUTTON_EVENT", true);
		}
	}
}
