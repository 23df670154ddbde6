/*
 * Gives static access to one AEFileSetManager for the "CMN/AVATAR" set, forwarding every load,
 * unload and state member straight to it. It also lists 11 CompData handles built with that
 * manager. The handles come into existence when CompList is first touched, independent of whether
 * anything has loaded.
 */
using DraveBex.FileManage;
using UnityEngine;
namespace DraveBex.FileSets.CMN {
	static class AVATAR {
		public static AEAuthFileSet FileSet => _fileMan.FileSet;
		public static AEFileSetManager Manager => _fileMan;
		public static bool IsLoaded => _fileMan.IsLoaded;
		public static bool IsLoading => _fileMan.IsLoading;
		public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
		public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
		public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
		public static void Unload() => _fileMan.Unload();

		private static AEFileSetManager _fileMan = new AEFileSetManager("CMN/AVATAR");

		public static class CompList {
			public static readonly CompData AVATARPLATE = new CompData(_fileMan, "AVATARPLATE", true);
			public static readonly CompData AVATARPLATE_RANK = new CompData(_fileMan, "AVATARPLATE_RANK", true);
			public static readonly CompData AVATARPLATE_RENDER_LAYOUT = new CompData(_fileMan, "AVATARPLATE_RENDER_LAYOUT", true);
			public static readonly CompData KATAGAKI = new CompData(_fileMan, "KATAGAKI", true);
			/// <summary>
			/// The four LEAGUE_ entries differ only in their colour suffix, and each passes a name
			/// string identical to its field name.
			/// </summary>
			public static readonly CompData LEAGUE_BLUE = new CompData(_fileMan, "LEAGUE_BLUE", true);
			public static readonly CompData LEAGUE_GREEN = new CompData(_fileMan, "LEAGUE_GREEN", true);
			public static readonly CompData LEAGUE_RED = new CompData(_fileMan, "LEAGUE_RED", true);
			public static readonly CompData LEAGUE_WHITE = new CompData(_fileMan, "LEAGUE_WHITE", true);
			public static readonly CompData NAMEPLATE = new CompData(_fileMan, "NAMEPLATE", true);
			public static readonly CompData NAMEPLATE_RENDER_LAYOUT = new CompData(_fileMan, "NAMEPLATE_RENDER_LAYOUT", true);
			public static readonly CompData TOUR_JUNI = new CompData(_fileMan, "TOUR_JUNI", true);
		}
	}
}
