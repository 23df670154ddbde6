using System.Linq;
using DraveBex.FileManage;
using UnityEngine;

namespace DraveBex.FileSets.MENU
{
    /// <summary>
    /// Definition of file: `tours/MENU/TRAINING.xml`
    /// </summary>
    internal static class TRAINING
    {
        /// <summary>
        /// This class is to get component data from it's key.
        /// </summary>
        public static class CompList
        {
            #region Components
            /// <summary>
            /// Every entry passes canDuplicate as true, the same as in the other catalogues. The
            /// string key, not the field name, picks the part inside TRAINING. Reading any field
            /// first builds the whole list, and that reads _fileMan, so the outer manager always
            /// exists before these entries use it.
            /// </summary>
            public static readonly CompData BUTTON_BACK = new CompData(_fileMan, "BUTTON_BACK", canDuplicate: true);
            public static readonly CompData BUTTON_BEFORE = new CompData(_fileMan, "BUTTON_BEFORE", canDuplicate: true);
            public static readonly CompData BUTTON_FA = new CompData(_fileMan, "BUTTON_FA", canDuplicate: true);
            public static readonly CompData BUTTON_FA_G = new CompData(_fileMan, "BUTTON_FA_G", canDuplicate: true);
            public static readonly CompData BUTTON_NEXT = new CompData(_fileMan, "BUTTON_NEXT", canDuplicate: true);
            public static readonly CompData BUTTON_OK = new CompData(_fileMan, "BUTTON_OK", canDuplicate: true);
            /// <summary>
            /// The CHECK_BUTTON and QUIZ_BUTTON groups each have a plain key and _M and _S
            /// variants. Each variant is its own key in the file, not a setting on the plain one.
            /// </summary>
            public static readonly CompData CHECK_BUTTON = new CompData(_fileMan, "CHECK_BUTTON", canDuplicate: true);
            public static readonly CompData CHECK_BUTTON_M = new CompData(_fileMan, "CHECK_BUTTON_M", canDuplicate: true);
            public static readonly CompData CHECK_BUTTON_S = new CompData(_fileMan, "CHECK_BUTTON_S", canDuplicate: true);
            public static readonly CompData EXP_MENU = new CompData(_fileMan, "EXP_MENU", canDuplicate: true);
            public static readonly CompData KEKKA_O = new CompData(_fileMan, "KEKKA_O", canDuplicate: true);
            public static readonly CompData KEKKA_X = new CompData(_fileMan, "KEKKA_X", canDuplicate: true);
            public static readonly CompData MENU_BUTTON1 = new CompData(_fileMan, "MENU_BUTTON1", canDuplicate: true);
            public static readonly CompData MENU_BUTTON2 = new CompData(_fileMan, "MENU_BUTTON2", canDuplicate: true);
            public static readonly CompData MENU_BUTTON3 = new CompData(_fileMan, "MENU_BUTTON3", canDuplicate: true);
            /// <summary>
            /// The single-letter keys O and X are kept exactly as the file names them. They are
            /// separate entries from KEKKA_O and KEKKA_X.
            /// </summary>
            public static readonly CompData O = new CompData(_fileMan, "O", canDuplicate: true);
            public static readonly CompData QUIZ_BUTTON = new CompData(_fileMan, "QUIZ_BUTTON", canDuplicate: true);
            public static readonly CompData QUIZ_BUTTON_M = new CompData(_fileMan, "QUIZ_BUTTON_M", canDuplicate: true);
            public static readonly CompData QUIZ_BUTTON_S = new CompData(_fileMan, "QUIZ_BUTTON_S", canDuplicate: true);
            public static readonly CompData QUIZ_GOOD = new CompData(_fileMan, "QUIZ_GOOD", canDuplicate: true);
            public static readonly CompData QUIZ_KEKKA = new CompData(_fileMan, "QUIZ_KEKKA", canDuplicate: true);
            public static readonly CompData QUIZ_MENU = new CompData(_fileMan, "QUIZ_MENU", canDuplicate: true);
            public static readonly CompData QUIZ_OP = new CompData(_fileMan, "QUIZ_OP", canDuplicate: true);
            public static readonly CompData QUIZ_PERFECT = new CompData(_fileMan, "QUIZ_PERFECT", canDuplicate: true);
            public static readonly CompData QUIZ_SEIKAI = new CompData(_fileMan, "QUIZ_SEIKAI", canDuplicate: true);
            public static readonly CompData SELECT_BUTTON_WIDE = new CompData(_fileMan, "SELECT_BUTTON_WIDE", canDuplicate: true);
            public static readonly CompData SELECT_MENU = new CompData(_fileMan, "SELECT_MENU", canDuplicate: true);
            /// <summary>
            /// The key "SPRITES" also appears in PAIMOJI00. Each entry holds its own catalogue's
            /// manager, so the two fields find parts in different files even though the key is the
            /// same.
            /// </summary>
            public static readonly CompData SPRITES = new CompData(_fileMan, "SPRITES", canDuplicate: true);
            public static readonly CompData VS_FAIL = new CompData(_fileMan, "VS_FAIL", canDuplicate: true);
            public static readonly CompData VS_MENU = new CompData(_fileMan, "VS_MENU", canDuplicate: true);
            public static readonly CompData VS_OP = new CompData(_fileMan, "VS_OP", canDuplicate: true);
            public static readonly CompData VS_SUCCESS = new CompData(_fileMan, "VS_SUCCESS", canDuplicate: true);
            public static readonly CompData X = new CompData(_fileMan, "X", canDuplicate: true);
            #endregion Components
        }

        /// <summary>
        /// This member retains the file set.<br></br>
        /// Use this to load the file by your own way.
        /// </summary>
        public static AEAuthFileSet FileSet
        { get => _fileMan.FileSet; }

        /// <summary>
        /// This member retains the file manager instance.
        /// </summary>
        public static DraveBex.FileManage.AEFileSetManager Manager
        { get => _fileMan; }

        /// <summary>
        /// Get if the file is laoded or not.
        /// </summary>
        public static bool IsLoaded
        { get => _fileMan.IsLoaded; }
        /// <summary>
        /// Get if loading is effective or not.
        /// </summary>
        public static bool IsLoading
        { get => _fileMan.IsLoading; }

        #region Methods

        /// <summary>
        /// Load file. (Auto path)
        /// </summary>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
        /// <summary>
        /// Load file from specified path.
        /// </summary>
        /// <param name="path">Specify the path that file is located.</param>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
        /// <summary>
        /// Load file synchronously. (Auto path)
        /// </summary>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);

        /// <summary>
        /// Unload file.
        /// </summary>
        public static void Unload() => _fileMan.Unload();

        #endregion Methods

        /// <summary>
        /// This member retains the file manager instance.
        /// This is internal class.<br></br>
        /// We highly recommend to use static class from `DraveBex.FileSets.MENU`<br></br> 
        /// that has the same name as this manager's file name.
        /// </summary>
        private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("MENU/TRAINING");
    }
}
