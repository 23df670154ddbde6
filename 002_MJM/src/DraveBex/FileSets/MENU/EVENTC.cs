/*
 * Gives the menu code one fixed entry point to the "MENU/EVENTC" file set. Every property and
 * method here hands straight on to a single AEFileSetManager held in a static field, so all
 * callers share one load state. CompList names ten components of that set, and each is bound to
 * the same manager.
 */
using UnityEngine;

namespace DraveBex.FileSets.MENU
{
    internal static class EVENTC
    {
        /// <summary>
        /// The type initializer builds this once, and the path string here is all that ties this
        /// class to its file set. CompList reads this field when its own entries are created.
        /// </summary>
        private static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("MENU/EVENTC");
        public static AEAuthFileSet FileSet
        {
            get { return _fileMan.FileSet; }
        }

        public static FileManage.AEFileSetManager Manager
        {
            get { return _fileMan; }
        }

        public static bool IsLoaded
        {
            get { return _fileMan.IsLoaded; }
        }

        public static bool IsLoading
        {
            get { return _fileMan.IsLoading; }
        }

        /// <summary>
        /// Load, LoadFrom and LoadSync each pass isErrorOnFailed through unchanged and default it
        /// to true, so the only difference between them is which manager method runs.
        /// </summary>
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

        /// <summary>
        /// Each entry's string equals its field name. That string, not the field name, is what goes
        /// to the manager, so renaming a field alone leaves the looked-up component the same.
        /// </summary>
        public static class CompList
        {
            public static readonly FileManage.CompData BTN_3MA = new FileManage.CompData(_fileMan, "BTN_3MA", true);
            public static readonly FileManage.CompData BTN_4MA = new FileManage.CompData(_fileMan, "BTN_4MA", true);
            public static readonly FileManage.CompData BTN_TON = new FileManage.CompData(_fileMan, "BTN_TON", true);
            public static readonly FileManage.CompData EVENTC_MENU = new FileManage.CompData(_fileMan, "EVENTC_MENU", true);
            public static readonly FileManage.CompData HELP_BTN = new FileManage.CompData(_fileMan, "HELP_BTN", true);
            public static readonly FileManage.CompData SET100G_BTN = new FileManage.CompData(_fileMan, "SET100G_BTN", true);
            public static readonly FileManage.CompData SET200G_BTN = new FileManage.CompData(_fileMan, "SET200G_BTN", true);
            public static readonly FileManage.CompData SET300G_BTN = new FileManage.CompData(_fileMan, "SET300G_BTN", true);
            public static readonly FileManage.CompData SET400G_BTN = new FileManage.CompData(_fileMan, "SET400G_BTN", true);
            public static readonly FileManage.CompData SET500G_BTN = new FileManage.CompData(_fileMan, "SET500G_BTN", true);
        }
    }
}
