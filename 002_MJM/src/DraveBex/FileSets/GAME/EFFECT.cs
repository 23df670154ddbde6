/*
 * Gives the program one shared manager for the "GAME/EFFECT" set, with static members that pass
 * straight through to it. CompList binds one CompData per effect name to that manager when
 * CompList is first accessed. Loading and unloading go through the same single manager, so they
 * affect every caller.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.GAME
{
    static class EFFECT
    {
        /// <summary>
        /// Never reassigned in this class; CompList reads it, so CONSOLE-style static
        /// initialization runs first and the CompData fields get a non-null manager.
        /// </summary>
        private static AEFileSetManager _fileMan = new AEFileSetManager("GAME/EFFECT");

        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static AEFileSetManager Manager { get { return _fileMan; } }
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }
        public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
        public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
        public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
        public static void Unload() { _fileMan.Unload(); }

        /// <summary>
        /// The fields are built in the order written, on first access to CompList; all of them pass
        /// true and differ only by name.
        /// </summary>
        public static class CompList
        {
            public static readonly CompData PAI_INAZMA = new CompData(_fileMan, "PAI_INAZMA", true);
            public static readonly CompData DORAFLASH = new CompData(_fileMan, "DORAFLASH", true);
            public static readonly CompData GODHAND = new CompData(_fileMan, "GODHAND", true);
            /// <summary>
            /// Three size names for LIGHTNING: L, M and S; TSUMO below uses the same three letters
            /// plus TWINKLE.
            /// </summary>
            public static readonly CompData LIGHTNING_L = new CompData(_fileMan, "LIGHTNING_L", true);
            public static readonly CompData LIGHTNING_M = new CompData(_fileMan, "LIGHTNING_M", true);
            public static readonly CompData LIGHTNING_S = new CompData(_fileMan, "LIGHTNING_S", true);
            public static readonly CompData PAI_LOCK_GOLD = new CompData(_fileMan, "PAI_LOCK_GOLD", true);
            public static readonly CompData PAI_LOCK_SILVER = new CompData(_fileMan, "PAI_LOCK_SILVER", true);
            public static readonly CompData MASK_GODHAND = new CompData(_fileMan, "MASK_GODHAND", true);
            /// <summary>
            /// Each SPOT_ position (CENTER, LEFT, RIGHT, TSUMO) has a plain name and a separate
            /// _LOOP name, and each is its own entry.
            /// </summary>
            public static readonly CompData SPOT_CENTER = new CompData(_fileMan, "SPOT_CENTER", true);
            public static readonly CompData SPOT_CENTER_LOOP = new CompData(_fileMan, "SPOT_CENTER_LOOP", true);
            public static readonly CompData SPOT_LEFT = new CompData(_fileMan, "SPOT_LEFT", true);
            public static readonly CompData SPOT_LEFT_LOOP = new CompData(_fileMan, "SPOT_LEFT_LOOP", true);
            public static readonly CompData SPOT_RIGHT = new CompData(_fileMan, "SPOT_RIGHT", true);
            public static readonly CompData SPOT_RIGHT_LOOP = new CompData(_fileMan, "SPOT_RIGHT_LOOP", true);
            public static readonly CompData SPOT_TSUMO = new CompData(_fileMan, "SPOT_TSUMO", true);
            public static readonly CompData SPOT_TSUMO_LOOP = new CompData(_fileMan, "SPOT_TSUMO_LOOP", true);
            public static readonly CompData TSUMO_L = new CompData(_fileMan, "TSUMO_L", true);
            public static readonly CompData TSUMO_M = new CompData(_fileMan, "TSUMO_M", true);
            public static readonly CompData TSUMO_S = new CompData(_fileMan, "TSUMO_S", true);
            public static readonly CompData TSUMO_TWINKLE = new CompData(_fileMan, "TSUMO_TWINKLE", true);
            /// <summary>
            /// The last entry; adding one means adding another field of the same form here.
            /// </summary>
            public static readonly CompData TVOFF = new CompData(_fileMan, "TVOFF", true);
        }
    }
}
