/*
 * Gives static access to the "GAME/AGARI" file set through one AEFileSetManager that every member
 * forwards to. CompList names six entries that pair _LOOP with _PUSH names, each pair side by
 * side, all built with the shared manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME {
	internal static class AGARI {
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
		/// With the default of true, a failed load raises an error; pass false to suppress it.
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
		/// The path joins the namespace segment "GAME" with the class name.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/AGARI");

		public static class CompList {
			/// <summary>
			/// Reading this entry runs the outer static initializer first, so _fileMan is set when
			/// the CompData is built.
			/// </summary>
			public static readonly CompData AGARI_LOOP = new CompData(_fileMan, "AGARI_LOOP", true);

			public static readonly CompData AGARI_PUSH = new CompData(_fileMan, "AGARI_PUSH", true);

			public static readonly CompData AGARI_YAKUMAN_LOOP = new CompData(_fileMan, "AGARI_YAKUMAN_LOOP", true);

			public static readonly CompData AGARI_YAKUMAN_PUSH = new CompData(_fileMan, "AGARI_YAKUMAN_PUSH", true);

			public static readonly CompData PC_AGARI_LOOP = new CompData(_fileMan, "PC_AGARI_LOOP", true);

			public static readonly CompData PC_AGARI_PUSH = new CompData(_fileMan, "PC_AGARI_PUSH", true);
		}
	}
}
