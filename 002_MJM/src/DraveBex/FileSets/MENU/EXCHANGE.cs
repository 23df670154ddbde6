/*
 * Wraps the "MENU/EXCHANGE" file set in the same way: a static class whose members all forward to
 * one shared AEFileSetManager, plus six CompData entries in CompList that are tied to that
 * manager.
 */
using UnityEngine;

namespace DraveBex.FileSets.MENU
{
    internal static class EXCHANGE
    {
        private static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("MENU/EXCHANGE");
        public static AEAuthFileSet FileSet
        {
            get { return _fileMan.FileSet; }
        }

        /// <summary>
        /// Returns the same instance the other members use, so any load or unload done through it
        /// shows up in IsLoaded, IsLoading and FileSet here.
        /// </summary>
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

        public static void Load(bool isErrorOnFailed = true)
        {
            _fileMan.Load(isErrorOnFailed);
        }

        /// <summary>
        /// The path is handed to the manager untouched. Nothing here checks it, so how an empty or
        /// null path is treated is up to the manager.
        /// </summary>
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
        /// The initializers below read EXCHANGE._fileMan, and C# runs EXCHANGE's type initializer
        /// before that read. Each entry is therefore built with the manager already constructed.
        /// BUTTON_CLOSE and HELP_BTN share names with entries in other sets, but they are separate
        /// objects bound to this manager.
        /// </summary>
        public static class CompList
        {
            public static readonly FileManage.CompData BUTTON_CAUTION = new FileManage.CompData(_fileMan, "BUTTON_CAUTION", true);
            public static readonly FileManage.CompData BUTTON_CLOSE = new FileManage.CompData(_fileMan, "BUTTON_CLOSE", true);
            public static readonly FileManage.CompData BUTTON_ITUNES = new FileManage.CompData(_fileMan, "BUTTON_ITUNES", true);
            public static readonly FileManage.CompData BUTTON_YEN = new FileManage.CompData(_fileMan, "BUTTON_YEN", true);
            public static readonly FileManage.CompData EXCHANGE_BASE = new FileManage.CompData(_fileMan, "EXCHANGE_BASE", true);
            public static readonly FileManage.CompData HELP_BTN = new FileManage.CompData(_fileMan, "HELP_BTN", true);
        }
    }
}
