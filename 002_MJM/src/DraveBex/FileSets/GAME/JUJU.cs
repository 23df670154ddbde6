/*
 * Gives the program one shared manager for the "GAME/JUJU" set through static pass-through
 * members. CompList names seven entries of that set, each a CompData bound to the same manager.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
    static class JUJU
    {
        /// <summary>
        /// Assigned once here and never reassigned, so Load, Unload and the CompList entries all
        /// act on this single manager.
        /// </summary>
        private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/JUJU");

        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static AEFileSetManager Manager { get { return _fileMan; } }
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }
        public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
        public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
        public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
        public static void Unload() { _fileMan.Unload(); }

        /// <summary>
        /// The fields are built in the order written, on first access to CompList, and all of them
        /// pass true.
        /// </summary>
        public static class CompList
        {
            public static readonly CompData ARROW = new CompData(_fileMan, "ARROW", true);
            public static readonly CompData KAZE_SAN = new CompData(_fileMan, "KAZE_SAN", true);
            public static readonly CompData KAZE_TON = new CompData(_fileMan, "KAZE_TON", true);
            public static readonly CompData BG = new CompData(_fileMan, "BG", true);
            public static readonly CompData LAYOUT = new CompData(_fileMan, "LAYOUT", true);
            public static readonly CompData RATIO = new CompData(_fileMan, "RATIO", true);
            public static readonly CompData WUP_RENSHO = new CompData(_fileMan, "WUP_RENSHO", true);
        }
    }
}
