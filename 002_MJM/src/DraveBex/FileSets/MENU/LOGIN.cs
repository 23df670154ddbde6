/*
 * Static access point for the file set at "MENU/LOGIN", built the same way as the other menu sets:
 * one AEFileSetManager is created from that path, the properties and load methods forward to it,
 * and CompList names twelve CompData entries built from that manager with their own names as keys.
 */
using UnityEngine;
using DraveBex.FileManage;


namespace DraveBex.FileSets.MENU
{
    static class LOGIN
    {
        /// <summary>
        /// Created once at type initialization and not reassigned here, so Unload followed by Load
        /// reuses the same manager that every CompList entry holds.
        /// </summary>
        static AEFileSetManager _fileMan = new AEFileSetManager("MENU/LOGIN");

        public static AEAuthFileSet FileSet
        {
            get { return _fileMan.FileSet; }
        }

        public static AEFileSetManager Manager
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
        /// Touching CompList reads _fileMan, which makes the outer static field initialize first.
        /// Each key text equals its field name; for example, WINDOW_LOGIN is built with
        /// "WINDOW_LOGIN".
        /// </summary>
        public static class CompList
        {
            public static readonly CompData BUTTON_DELETE = new CompData(_fileMan, "BUTTON_DELETE");
            public static readonly CompData BUTTON_IDKIRIKAE = new CompData(_fileMan, "BUTTON_IDKIRIKAE");
            public static readonly CompData BUTTON_LOGIN = new CompData(_fileMan, "BUTTON_LOGIN");
            public static readonly CompData BUTTON_NEW = new CompData(_fileMan, "BUTTON_NEW");
            public static readonly CompData BUTTON_REPLAY = new CompData(_fileMan, "BUTTON_REPLAY");
            public static readonly CompData BUTTON_TITLELOGIN = new CompData(_fileMan, "BUTTON_TITLELOGIN");
            public static readonly CompData CHECKBOX = new CompData(_fileMan, "CHECKBOX");
            public static readonly CompData LAYOUT = new CompData(_fileMan, "LAYOUT");
            public static readonly CompData LOGIN_PANEL = new CompData(_fileMan, "LOGIN_PANEL");
            public static readonly CompData TEXTFIELD = new CompData(_fileMan, "TEXTFIELD");
            public static readonly CompData TOGGLE_IDKIRIKAE = new CompData(_fileMan, "TOGGLE_IDKIRIKAE");
            public static readonly CompData WINDOW_LOGIN = new CompData(_fileMan, "WINDOW_LOGIN");
        }
    }

}
