/*
 * Forwards loading, unloading and state for the "CMN/BOTTOMBAR" set to a single AEFileSetManager.
 * It defines 10 CompData handles on that manager, each passing its field's own name as the string
 * and true as the third argument.
 */
using DraveBex.FileManage;
using UnityEngine;
namespace DraveBex.FileSets.CMN {
	static class BOTTOMBAR {
		public static AEAuthFileSet FileSet => _fileMan.FileSet;
		public static AEFileSetManager Manager => _fileMan;
		public static bool IsLoaded => _fileMan.IsLoaded;
		public static bool IsLoading => _fileMan.IsLoading;
		public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
		public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
		public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
		public static void Unload() => _fileMan.Unload();

		private static AEFileSetManager _fileMan = new AEFileSetManager("CMN/BOTTOMBAR");

		public static class CompList {
			public static readonly CompData BASE = new CompData(_fileMan, "BASE", true);
			public static readonly CompData BTN_BLINK = new CompData(_fileMan, "BTN_BLINK", true);
			/// <summary>
			/// BTN_BLINK_8 and BTN_CENTERICON_8 are entries separate from BTN_BLINK and
			/// BTN_CENTERICON, with their own name strings rather than being derived from them.
			/// </summary>
			public static readonly CompData BTN_BLINK_8 = new CompData(_fileMan, "BTN_BLINK_8", true);
			public static readonly CompData BTN_CENTERICON = new CompData(_fileMan, "BTN_CENTERICON", true);
			public static readonly CompData BTN_CENTERICON_8 = new CompData(_fileMan, "BTN_CENTERICON_8", true);
			public static readonly CompData BTN_LEFTICON = new CompData(_fileMan, "BTN_LEFTICON", true);
			public static readonly CompData BTN_METAL = new CompData(_fileMan, "BTN_METAL", true);
			public static readonly CompData BTN_RIGHTICON = new CompData(_fileMan, "BTN_RIGHTICON", true);
			public static readonly CompData BTN_SKIP = new CompData(_fileMan, "BTN_SKIP", true);
			/// <summary>
			/// PC_BTN_SKIP is a separate name from BTN_SKIP, and nothing here picks between them,
			/// so the caller decides which one to use.
			/// </summary>
			public static readonly CompData PC_BTN_SKIP = new CompData(_fileMan, "PC_BTN_SKIP", true);
		}
	}
}
