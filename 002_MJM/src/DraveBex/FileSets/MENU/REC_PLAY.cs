/*
 * Static front for the one file set stored at "MENU/REC_PLAY". Every property and method hands its
 * work to the single AEFileSetManager in _fileMan. CompList names the compositions of that set.
 * Each entry is built against the same manager, so the entries refer to whatever that manager has
 * loaded. Code that uses the record menu reads FileSet and these entries together.
 */
using AEU = DraveBex;

using DraveBex;
using DraveBex.FileManage;
using DraveBex.FileSets.MENU;
using AE;


namespace DraveBex.FileSets.MENU
{
    static internal class REC_PLAY
    {
        #region prop
        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static FileManage.AEFileSetManager Manager { get { return _fileMan; } }


        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }
        #endregion

        #region method
        /// <summary>
        /// Every loader passes isErrorOnFailed through unchanged, and its default is true in every
        /// case.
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
        #endregion


        #region var
        /// <summary>
        /// This is the only manager for this set. FileSet, Manager, IsLoaded, IsLoading and every
        /// CompList entry read through it.
        /// </summary>
        private static FileManage.AEFileSetManager
            _fileMan = new FileManage.AEFileSetManager(@"MENU/REC_PLAY");
        #endregion


        #region AE CompsInSetFile
        public static class CompList
        {
            /// <summary>
            /// The initializers of this nested class read _fileMan, which runs REC_PLAY's static
            /// initializer before any entry is created. All seven entries pass true as the third
            /// argument.
            /// </summary>
            public static readonly FileManage.CompData
                BUTTON_CLOSE = new FileManage.CompData(_fileMan, @"BUTTON_CLOSE", true),
                BUTTON_DELETE = new FileManage.CompData(_fileMan, @"BUTTON_DELETE", true),
                BUTTON_PLAY = new FileManage.CompData(_fileMan, @"BUTTON_PLAY", true),
                PLAY_BASE = new FileManage.CompData(_fileMan, @"PLAY_BASE", true),
                BUTTON_REC = new FileManage.CompData(_fileMan, @"BUTTON_REC", true),
                BUTTON_REC_CANCEL = new FileManage.CompData(_fileMan, @"BUTTON_REC_CANCEL", true),
                REC_BASE = new FileManage.CompData(_fileMan, @"REC_BASE", true);
        }
        #endregion
    }
}
