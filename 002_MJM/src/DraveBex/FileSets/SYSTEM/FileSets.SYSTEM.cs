/*
 * Exposes the SYSTEM/MESSAGE file set through static members. Every property and method forwards
 * to one AEFileSetManager, which is created on the class's first use.
 */
namespace DraveBex.FileSets.SYSTEM
{
    static class MESSAGE
    {
        static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("SYSTEM/MESSAGE");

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
            /// All five entries share this class's manager and pass the flag true, so they differ
            /// only in their name strings. Reading _fileMan from CompList's initializer guarantees
            /// the outer static field is assigned before these entries are built.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData ERROR = new DraveBex.FileManage.CompData(_fileMan, "ERROR", true);
            public static readonly DraveBex.FileManage.CompData WAITING_L = new DraveBex.FileManage.CompData(_fileMan, "WAITING_L", true);
            public static readonly DraveBex.FileManage.CompData WAITING_M = new DraveBex.FileManage.CompData(_fileMan, "WAITING_M", true);
            public static readonly DraveBex.FileManage.CompData WAITING_S = new DraveBex.FileManage.CompData(_fileMan, "WAITING_S", true);
            public static readonly DraveBex.FileManage.CompData WARNING = new DraveBex.FileManage.CompData(_fileMan, "WARNING", true);
        }
    }
}
