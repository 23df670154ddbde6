/*
 * Gives the program one shared manager for the "GAME/KYOKUKAISHI" set through static pass-through
 * members. CompList binds two CompData entries to it.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
    static class KYOKUKAISHI
    {
        private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/KYOKUKAISHI");

        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static AEFileSetManager Manager { get { return _fileMan; } }
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }
        public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
        public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
        public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
        public static void Unload() { _fileMan.Unload(); }

        public static class CompList
        {
            /// <summary>
            /// TITLE and TITLE_GOLD are separate strings, so each is its own entry in the set even
            /// though one name starts with the other.
            /// </summary>
            public static readonly CompData TITLE = new CompData(_fileMan, "TITLE", true);
            public static readonly CompData TITLE_GOLD = new CompData(_fileMan, "TITLE_GOLD", true);
        }
    }
}
