/*
 * Gives the "MENU/TITLE" file set a static facade: every state property and load or unload call
 * forwards to one private AEFileSetManager, and CompList holds a CompData for each of its four
 * named components.
 */
namespace DraveBex.FileSets
{
	namespace MENU
	{
		internal static class TITLE
		{
			public static AEAuthFileSet FileSet => _fileMan.FileSet;
			public static DraveBex.FileManage.AEFileSetManager Manager => _fileMan;
			public static bool IsLoaded => _fileMan.IsLoaded;
			public static bool IsLoading => _fileMan.IsLoading;
			public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
			public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
			public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
			public static void Unload() => _fileMan.Unload();

			private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("MENU/TITLE");
			
		public static class CompList
		{
			/// <summary>
			/// The full path DraveBex.FileSets.MENU.TITLE is needed because, inside CompList, the
			/// simple name TITLE resolves to the TITLE field on the next line rather than to the
			/// enclosing class.
			/// </summary>
			public static readonly DraveBex.FileManage.CompData COPYRIGHT = new DraveBex.FileManage.CompData(DraveBex.FileSets.MENU.TITLE._fileMan, "COPYRIGHT", true);
			public static readonly DraveBex.FileManage.CompData TITLE = new DraveBex.FileManage.CompData(DraveBex.FileSets.MENU.TITLE._fileMan, "TITLE", true);
			public static readonly DraveBex.FileManage.CompData TITLE_MOBILE = new DraveBex.FileManage.CompData(DraveBex.FileSets.MENU.TITLE._fileMan, "TITLE_MOBILE", true);
			public static readonly DraveBex.FileManage.CompData TITLE_PC = new DraveBex.FileManage.CompData(DraveBex.FileSets.MENU.TITLE._fileMan, "TITLE_PC", true);
		}
		}
	}
}
