/*
 * Gives the rest of the program one shared AEFileSetManager for the "MENU/GACHA" file set and a
 * fixed list of CompData entries bound to it. Every static property and method forwards straight
 * to that manager, so loading, unloading and the IsLoaded and IsLoading state are the same
 * whichever caller reaches them.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.MENU
{
    // AEFileSetツールによる自動生成クラスです
    internal static class GACHA
    {
        /// <summary>
        /// Created once, when the class is first touched; every CompData below and every forwarding
        /// member share this one instance, so an Unload here affects all of them at once.
        /// </summary>
        private static AEFileSetManager _fileMan = new AEFileSetManager("MENU/GACHA");

        /// <summary>
        /// Each entry is built with the shared manager, a name string identical to its field name,
        /// and the flag true; renaming a field without changing its string breaks that match.
        /// </summary>
        public static class CompList
        {
            public static readonly CompData BTN_FREE = new CompData(_fileMan, "BTN_FREE", true);

            public static readonly CompData BTN_FREE_DISABLE = new CompData(_fileMan, "BTN_FREE_DISABLE", true);

            public static readonly CompData BTN_GOLD = new CompData(_fileMan, "BTN_GOLD", true);

            public static readonly CompData BTN_GOLD_DISABLE = new CompData(_fileMan, "BTN_GOLD_DISABLE", true);

            public static readonly CompData BTN_GOLD_REPLAY = new CompData(_fileMan, "BTN_GOLD_REPLAY", true);

            public static readonly CompData BTN_GOLD_REPLAY_DISABLE = new CompData(_fileMan, "BTN_GOLD_REPLAY_DISABLE", true);

            public static readonly CompData BTN_MENU = new CompData(_fileMan, "BTN_MENU", true);

            public static readonly CompData BTN_MENU_DISABLE = new CompData(_fileMan, "BTN_MENU_DISABLE", true);

            public static readonly CompData BTN_TICKET = new CompData(_fileMan, "BTN_TICKET", true);

            public static readonly CompData BTN_TICKET_DISABLE = new CompData(_fileMan, "BTN_TICKET_DISABLE", true);

            public static readonly CompData BTN_TICKET_REPLAY = new CompData(_fileMan, "BTN_TICKET_REPLAY", true);

            public static readonly CompData BTN_TICKET_REPLAY_DISABLE = new CompData(_fileMan, "BTN_TICKET_REPLAY_DISABLE", true);

            public static readonly CompData GACHA_BG = new CompData(_fileMan, "GACHA_BG", true);

            public static readonly CompData GACHA_NORMAL = new CompData(_fileMan, "GACHA_NORMAL", true);

            public static readonly CompData GACHA_SP = new CompData(_fileMan, "GACHA_SP", true);

            public static readonly CompData MENU = new CompData(_fileMan, "MENU", true);

            public static readonly CompData NEXTPLAY = new CompData(_fileMan, "NEXTPLAY", true);
        }

        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static AEFileSetManager Manager { get { return _fileMan; } }

        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }

        /// <summary>
        /// isErrorOnFailed defaults to true and is handed on unchanged, as in LoadFrom and
        /// LoadSync; these wrappers neither check the current state nor catch anything themselves.
        /// </summary>
        public static void Load(bool isErrorOnFailed = true)
        {
            _fileMan.Load(isErrorOnFailed);
        }

		public static void LoadFrom ( string path , bool isErrorOnFailed = true)
		{
			_fileMan.LoadFrom( path , isErrorOnFailed );
		}

        public static void LoadSync(bool isErrorOnFailed = true)
        {
            _fileMan.LoadSync(isErrorOnFailed);
        }

        public static void Unload()
        {
            _fileMan.Unload();
        }
    }
}
