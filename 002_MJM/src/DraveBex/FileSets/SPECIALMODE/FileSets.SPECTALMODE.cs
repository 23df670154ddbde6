/*
 * Exposes the SPECIALMODE/SPECIALMODE_TITLE file set through static members. A single
 * AEFileSetManager is created when the class is first used, and the properties and the load and
 * unload methods all forward to it.
 */
namespace DraveBex.FileSets.SPECIALMODE
{
    static class SPECIALMODE_TITLE
    {
        static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("SPECIALMODE/SPECIALMODE_TITLE");

        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static DraveBex.FileManage.AEFileSetManager Manager { get { return _fileMan; } }
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }

        public static void Load(bool isErrorOnFailed = true)
        {
            _fileMan.Load(isErrorOnFailed);
        }
        public static void LoadFrom(string path, bool isErrorOnFailed = true)
        {
            _fileMan.LoadFrom(path, isErrorOnFailed);
        }
        public static void LoadSync(bool isErrorOnFailed = true)
        {
            _fileMan.LoadSync(isErrorOnFailed);
        }
        public static void Unload()
        {
            _fileMan.Unload();
        }

        public static class CompList
        {
            /// <summary>
            /// Each entry is built once, from the shared manager and a composition name. Building
            /// the first entry reads _fileMan, which runs the outer class's static initializer, so
            /// the manager exists before any entry is made. CompData receives the string, not the
            /// field name.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData TITLE = new DraveBex.FileManage.CompData(_fileMan, "TITLE", true);
            public static readonly DraveBex.FileManage.CompData TITLE_1 = new DraveBex.FileManage.CompData(_fileMan, "TITLE_1", true);
            public static readonly DraveBex.FileManage.CompData TITLE_2 = new DraveBex.FileManage.CompData(_fileMan, "TITLE_2", true);
            public static readonly DraveBex.FileManage.CompData TITLE_3 = new DraveBex.FileManage.CompData(_fileMan, "TITLE_3", true);
            public static readonly DraveBex.FileManage.CompData TITLE_4 = new DraveBex.FileManage.CompData(_fileMan, "TITLE_4", true);
        }
    }
}
