/*
 * Gives static access to the "EVENT/EVENT_MENU" file set through one AEFileSetManager that all
 * members forward to. Loading, state checks and unloading act on that manager, and the ten
 * CompList entries are built against it. The entries come in pairs whose names end in _3MA and
 * _TON, each pair written side by side.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.EVENT {
	internal static class EVENT_MENU {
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
		/// Created by the static initializer; reading any CompList entry runs it first, so entries
		/// get a non-null manager.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("EVENT/EVENT_MENU");

		public static class CompList {
			public static readonly CompData BTN_BASE_TICKET = new CompData(_fileMan, "BTN_BASE_TICKET", true);

			public static readonly CompData EVENT_BTN_3MA = new CompData(_fileMan, "EVENT_BTN_3MA", true);

			public static readonly CompData EVENT_BTN_TON = new CompData(_fileMan, "EVENT_BTN_TON", true);

			/// <summary>
			/// This field shares the outer class's name, so within CompList the name EVENT_MENU
			/// means this field.
			/// </summary>
			public static readonly CompData EVENT_MENU = new CompData(_fileMan, "EVENT_MENU", true);

			public static readonly CompData EVENT_PLT_3MA = new CompData(_fileMan, "EVENT_PLT_3MA", true);

			public static readonly CompData EVENT_PLT_TON = new CompData(_fileMan, "EVENT_PLT_TON", true);

			public static readonly CompData GROUP_BTN = new CompData(_fileMan, "GROUP_BTN", true);

			public static readonly CompData HELP_BTN = new CompData(_fileMan, "HELP_BTN", true);

			public static readonly CompData TICKET_SEED_3MA = new CompData(_fileMan, "TICKET_SEED_3MA", true);

			public static readonly CompData TICKET_SEED_TON = new CompData(_fileMan, "TICKET_SEED_TON", true);
		}
	}
}
