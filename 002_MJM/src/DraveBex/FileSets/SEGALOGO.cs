/*
 * Gives the "MENU/SEGALOGO" file set a static facade that forwards all state and load calls to one
 * private AEFileSetManager, with CompList holding a CompData for each of its two named components.
 */
namespace DraveBex.FileSets
{
	namespace MENU
	{
		internal static class SEGALOGO
		{
			public static AEAuthFileSet FileSet => _fileMan.FileSet;
			public static DraveBex.FileManage.AEFileSetManager Manager => _fileMan;
			public static bool IsLoaded => _fileMan.IsLoaded;
			public static bool IsLoading => _fileMan.IsLoading;
			public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
			public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
			public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
			public static void Unload() => _fileMan.Unload();

			private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("MENU/SEGALOGO");
			
			public static class CompList
			{
				/// <summary>
				/// The fully qualified path is required because, inside CompList, the simple name
				/// SEGALOGO binds to the field declared on the next line and not to the enclosing
				/// class.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData CAUTION = new DraveBex.FileManage.CompData(DraveBex.FileSets.MENU.SEGALOGO._fileMan, "CAUTION", true);
				public static readonly DraveBex.FileManage.CompData SEGALOGO = new DraveBex.FileManage.CompData(DraveBex.FileSets.MENU.SEGALOGO._fileMan, "SEGALOGO", true);
			}
		}
	}

}
