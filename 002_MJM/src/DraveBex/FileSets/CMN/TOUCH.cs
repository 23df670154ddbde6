/*
 * Forwards loading, state queries and unloading for the "CMN/TOUCH" file set to one shared
 * AEFileSetManager, and names its two entries, NG and OK, in CompList.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.CMN {
	internal static class TOUCH {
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
		/// Reading a CompList entry triggers this initializer first, so the entries never see a
		/// null manager.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("CMN/TOUCH");

		public static class CompList {
			public static readonly CompData NG = new CompData(_fileMan, "NG", true);

			public static readonly CompData OK = new CompData(_fileMan, "OK", true);
		}
	}
}
