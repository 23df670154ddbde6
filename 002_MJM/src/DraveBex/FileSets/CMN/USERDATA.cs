/*
 * Gives static access to the "CMN/USERDATA" file set through one AEFileSetManager that every
 * member forwards to. State such as IsLoaded is read from the manager on each call rather than
 * stored here. CompList lists fourteen entries, each built with the shared manager, its own name
 * string and true.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.CMN {
	internal static class USERDATA {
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
		/// With the default of true, a failed load raises an error; pass false to suppress it. C#
		/// copies that default into each caller when it is built.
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
		/// The path is the namespace segment "CMN" joined with the class name.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("CMN/USERDATA");

		public static class CompList {
			/// <summary>
			/// Entries are static readonly, so each field is set once when CompList is first used
			/// and can't be reassigned afterwards.
			/// </summary>
			public static readonly CompData BASE = new CompData(_fileMan, "BASE", true);

			public static readonly CompData DANI_3MA_WAKU = new CompData(_fileMan, "DANI_3MA_WAKU", true);

			public static readonly CompData DANI_4MA_WAKU = new CompData(_fileMan, "DANI_4MA_WAKU", true);

			public static readonly CompData G_BUTTON = new CompData(_fileMan, "G_BUTTON", true);

			public static readonly CompData GOLD = new CompData(_fileMan, "GOLD", true);

			public static readonly CompData IGOLD = new CompData(_fileMan, "IGOLD", true);

			public static readonly CompData IMJCHIP = new CompData(_fileMan, "IMJCHIP", true);

			public static readonly CompData MEDAL = new CompData(_fileMan, "MEDAL", true);

			public static readonly CompData MJCHIP = new CompData(_fileMan, "MJCHIP", true);

			public static readonly CompData MRANK_BUTTON_BASIC = new CompData(_fileMan, "MRANK_BUTTON_BASIC", true);

			public static readonly CompData MRANK_BUTTON_DIAMOND = new CompData(_fileMan, "MRANK_BUTTON_DIAMOND", true);

			public static readonly CompData MRANK_BUTTON_GOLD = new CompData(_fileMan, "MRANK_BUTTON_GOLD", true);

			public static readonly CompData MRANK_BUTTON_NORMAL = new CompData(_fileMan, "MRANK_BUTTON_NORMAL", true);

			public static readonly CompData MRANK_BUTTON_SILVER = new CompData(_fileMan, "MRANK_BUTTON_SILVER", true);
		}
	}
}
