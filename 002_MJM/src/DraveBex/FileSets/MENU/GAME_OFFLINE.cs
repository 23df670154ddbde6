/*
 * Wraps the "MENU/GAME_OFFLINE" file set behind static members that all delegate to a single
 * AEFileSetManager, so every caller of this class sees the same load state. Loading goes through
 * Load, LoadFrom or LoadSync, and release goes through Unload. IsLoaded, IsLoading and FileSet
 * only report what the manager currently holds. CompList holds thirty-three CompData entries, and
 * each is built with this manager and the flag true.
 */
using UnityEngine;

namespace DraveBex.FileSets.MENU
{
    internal static class GAME_OFFLINE
    {
        /// <summary>
        /// The CompList entries do not repeat this path. They reach the set only through this
        /// manager reference, so this string is the single place the set is named.
        /// </summary>
        private static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("MENU/GAME_OFFLINE");
        /// <summary>
        /// This is read from the manager on every access, so it reflects the latest Load or Unload
        /// rather than a value captured by this class.
        /// </summary>
        public static AEAuthFileSet FileSet
        {
            get { return _fileMan.FileSet; }
        }

        /// <summary>
        /// This exposes the shared instance itself, so code holding it can change the state that
        /// the other members of this class report.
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
        /// Of the loading methods, only LoadFrom lets the caller choose a source path; Load and
        /// LoadSync take none.
        /// </summary>
        public static void LoadFrom(string path, bool isErrorOnFailed = true)
        {
            _fileMan.LoadFrom(path, isErrorOnFailed);
        }

        public static void LoadSync(bool isErrorOnFailed = true)
        {
            _fileMan.LoadSync(isErrorOnFailed);
        }

        /// <summary>
        /// Nothing here touches CompList. Because its fields are readonly, the entries stay bound
        /// to the same manager object across Unload and any later load.
        /// </summary>
        public static void Unload()
        {
            _fileMan.Unload();
        }

        /// <summary>
        /// The names fall into groups by prefix: CPU_ entries, MAIN_BUTTON_ entries,
        /// SETTING_BUTTON_ entries, and standalone ones such as BG, MAIN, SETTING and
        /// TREASURE_CHANCE. Each string must match a component name in the set exactly as written.
        /// </summary>
        public static class CompList
        {
            /// <summary>
            /// C# runs static initializers in textual order, so these entries are created top to
            /// bottom, no later than the first read of any CompList field.
            /// </summary>
            public static readonly FileManage.CompData BG = new FileManage.CompData(_fileMan, "BG", true);
            public static readonly FileManage.CompData CPU_BTN_3MA = new FileManage.CompData(_fileMan, "CPU_BTN_3MA", true);
            public static readonly FileManage.CompData CPU_BTN_TON = new FileManage.CompData(_fileMan, "CPU_BTN_TON", true);
            public static readonly FileManage.CompData CPU_MENU = new FileManage.CompData(_fileMan, "CPU_MENU", true);
            public static readonly FileManage.CompData GUIDE_BTN = new FileManage.CompData(_fileMan, "GUIDE_BTN", true);
            public static readonly FileManage.CompData MAIN = new FileManage.CompData(_fileMan, "MAIN", true);
            /// <summary>
            /// The 1KYOKU and WUP entries come in variants with suffixes. Each variant is its own
            /// component name, not a setting on a shared entry, so adding a variant means adding
            /// another field here.
            /// </summary>
            public static readonly FileManage.CompData MAIN_BUTTON_1KYOKU = new FileManage.CompData(_fileMan, "MAIN_BUTTON_1KYOKU", true);
            public static readonly FileManage.CompData MAIN_BUTTON_1KYOKU_BAKUDORA = new FileManage.CompData(_fileMan, "MAIN_BUTTON_1KYOKU_BAKUDORA", true);
            public static readonly FileManage.CompData MAIN_BUTTON_1KYOKU_WAKA = new FileManage.CompData(_fileMan, "MAIN_BUTTON_1KYOKU_WAKA", true);
            public static readonly FileManage.CompData MAIN_BUTTON_1KYOKU_WDORA = new FileManage.CompData(_fileMan, "MAIN_BUTTON_1KYOKU_WDORA", true);
            public static readonly FileManage.CompData MAIN_BUTTON_3KYOKU = new FileManage.CompData(_fileMan, "MAIN_BUTTON_3KYOKU", true);
            public static readonly FileManage.CompData MAIN_BUTTON_4KYOKU = new FileManage.CompData(_fileMan, "MAIN_BUTTON_4KYOKU", true);
            public static readonly FileManage.CompData MAIN_BUTTON_CASINO = new FileManage.CompData(_fileMan, "MAIN_BUTTON_CASINO", true);
            public static readonly FileManage.CompData MAIN_BUTTON_CHIP = new FileManage.CompData(_fileMan, "MAIN_BUTTON_CHIP", true);
            public static readonly FileManage.CompData MAIN_BUTTON_DANI = new FileManage.CompData(_fileMan, "MAIN_BUTTON_DANI", true);
            public static readonly FileManage.CompData MAIN_BUTTON_GENTEN = new FileManage.CompData(_fileMan, "MAIN_BUTTON_GENTEN", true);
            public static readonly FileManage.CompData MAIN_BUTTON_PV = new FileManage.CompData(_fileMan, "MAIN_BUTTON_PV", true);
            public static readonly FileManage.CompData MAIN_BUTTON_TOUR = new FileManage.CompData(_fileMan, "MAIN_BUTTON_TOUR", true);
            public static readonly FileManage.CompData MAIN_BUTTON_TRANING = new FileManage.CompData(_fileMan, "MAIN_BUTTON_TRANING", true);
            public static readonly FileManage.CompData MAIN_BUTTON_VSCPU = new FileManage.CompData(_fileMan, "MAIN_BUTTON_VSCPU", true);
            public static readonly FileManage.CompData MAIN_BUTTON_VSHUMAN = new FileManage.CompData(_fileMan, "MAIN_BUTTON_VSHUMAN", true);
            public static readonly FileManage.CompData MAIN_BUTTON_WUP = new FileManage.CompData(_fileMan, "MAIN_BUTTON_WUP", true);
            public static readonly FileManage.CompData MAIN_BUTTON_WUP_BAKUDORA = new FileManage.CompData(_fileMan, "MAIN_BUTTON_WUP_BAKUDORA", true);
            public static readonly FileManage.CompData MAIN_BUTTON_WUP_DORAMASHI = new FileManage.CompData(_fileMan, "MAIN_BUTTON_WUP_DORAMASHI", true);
            public static readonly FileManage.CompData MAIN_BUTTON_WUP_WAKA = new FileManage.CompData(_fileMan, "MAIN_BUTTON_WUP_WAKA", true);
            public static readonly FileManage.CompData MAIN_BUTTON_WUP_WAREME = new FileManage.CompData(_fileMan, "MAIN_BUTTON_WUP_WAREME", true);
            public static readonly FileManage.CompData MAIN_BUTTON_WUP_WDORA = new FileManage.CompData(_fileMan, "MAIN_BUTTON_WUP_WDORA", true);
            public static readonly FileManage.CompData MODE_KOUSHIKI_CATCHCOPY = new FileManage.CompData(_fileMan, "MODE_KOUSHIKI_CATCHCOPY", true);
            /// <summary>
            /// SETTING is an entry of its own, alongside the three SETTING_BUTTON_ entries that
            /// follow it.
            /// </summary>
            public static readonly FileManage.CompData SETTING = new FileManage.CompData(_fileMan, "SETTING", true);
            public static readonly FileManage.CompData SETTING_BUTTON_ARCADE = new FileManage.CompData(_fileMan, "SETTING_BUTTON_ARCADE", true);
            public static readonly FileManage.CompData SETTING_BUTTON_ENVSETTING = new FileManage.CompData(_fileMan, "SETTING_BUTTON_ENVSETTING", true);
            public static readonly FileManage.CompData SETTING_BUTTON_FORMALLOGIN = new FileManage.CompData(_fileMan, "SETTING_BUTTON_FORMALLOGIN", true);
            /// <summary>
            /// This is the last of the thirty-three entries. Adding a component to the set means
            /// adding a field in this same form, with the same manager and flag.
            /// </summary>
            public static readonly FileManage.CompData TREASURE_CHANCE = new FileManage.CompData(_fileMan, "TREASURE_CHANCE", true);
        }
    }
}
