/*
 * Declares seven static holders. Each binds one FileManage.AEFileSetManager to a fixed set path
 * and exposes named FileManage.CompData handles that refer back to that same manager. Every holder
 * has the same shape: read-only properties and load/unload methods that forward straight to a
 * private manager, plus a nested CompList whose fields are built from that manager and a literal
 * name. Callers go through a holder's Load, LoadFrom or LoadSync, then read FileSet or the
 * CompList entries; the holder itself keeps no state beyond the manager reference. The RESULT and
 * SPECIALMODE namespaces are opened several times, and C# merges each into one namespace under
 * DraveBex.FileSets.
 */
namespace DraveBex.FileSets
{
    namespace RESULT
    {
        /// <summary>
        /// Fronts the manager for the "RESULT/SHOKAKU" set. Being internal, it is visible only
        /// inside this assembly; being static, it gives every caller the same shared manager rather
        /// than one per user.
        /// </summary>
        internal static class SHOKAKU
        {
            /// <summary>
            /// Reads the manager's FileSet on every access instead of caching it, so after Unload
            /// or a later load a caller sees whatever the manager holds at that moment; no null
            /// check is made here.
            /// </summary>
            public static AEAuthFileSet FileSet { get => _fileMan.FileSet; }
            /// <summary>
            /// Hands out the manager itself, so outside code can call anything the manager exposes,
            /// not only the forwarded methods below; both routes reach the same instance and so the
            /// same load state.
            /// </summary>
            public static FileManage.AEFileSetManager Manager { get => _fileMan; }
            /// <summary>
            /// IsLoaded and IsLoading are read from the manager separately on each call and are
            /// never combined here, so any check such as "neither loaded nor loading" is left to
            /// the caller.
            /// </summary>
            public static bool IsLoaded { get => _fileMan.IsLoaded; }
            public static bool IsLoading { get => _fileMan.IsLoading; }

            /// <summary>
            /// isErrorOnFailed defaults to true and is passed on unchanged; what a failed load does
            /// with it is decided by the manager. None of the load methods adds a guard or ordering
            /// of its own, so a call made while IsLoading is true is handled, or not, entirely by
            /// the manager.
            /// </summary>
            public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
            /// <summary>
            /// The caller's path is passed through as given; this class does not combine it with
            /// the set path given to the constructor below.
            /// </summary>
            public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
            public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
            /// <summary>
            /// Forwards with no IsLoaded check. The CompList fields are readonly and built once, so
            /// they keep pointing at this same manager after an unload and after any reload.
            /// </summary>
            public static void Unload() { _fileMan.Unload(); }

            /// <summary>
            /// The only static field in the class. C# runs static field initializers in textual
            /// order, so a static field added above this one whose initializer read _fileMan would
            /// see null. With no static constructor the runtime may run this initializer at any
            /// point before the field is first read, not exactly at first use. The path literal has
            /// no setter, so pointing the holder at another set means editing this string.
            /// </summary>
            static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("RESULT/SHOKAKU");

            /// <summary>
            /// Nested so its fields can reach the private _fileMan. Its static fields are
            /// initialized when CompList is first touched; reading _fileMan from there makes the
            /// runtime initialize SHOKAKU first, so each CompData receives the constructed manager,
            /// not null.
            /// </summary>
            public static class CompList
            {
                /// <summary>
                /// Every entry in this file passes the manager, a string equal to its own field
                /// name, and true. The string is a separate literal, so renaming a field leaves the
                /// name passed to CompData unchanged; the two must be edited together to stay
                /// matched.
                /// </summary>
                public static readonly FileManage.CompData DOWN_DAN_1 = new FileManage.CompData(_fileMan, "DOWN_DAN_1", true);
                public static readonly FileManage.CompData DOWN_DAN_2 = new FileManage.CompData(_fileMan, "DOWN_DAN_2", true);
                public static readonly FileManage.CompData DOWN_DAN_3 = new FileManage.CompData(_fileMan, "DOWN_DAN_3", true);
                public static readonly FileManage.CompData DOWN_DAN_4 = new FileManage.CompData(_fileMan, "DOWN_DAN_4", true);
                public static readonly FileManage.CompData DOWN_DAN_5 = new FileManage.CompData(_fileMan, "DOWN_DAN_5", true);
                public static readonly FileManage.CompData DOWN_DAN_6 = new FileManage.CompData(_fileMan, "DOWN_DAN_6", true);
                public static readonly FileManage.CompData DOWN_DAN_7 = new FileManage.CompData(_fileMan, "DOWN_DAN_7", true);
                public static readonly FileManage.CompData DOWN_DAN_8 = new FileManage.CompData(_fileMan, "DOWN_DAN_8", true);
                public static readonly FileManage.CompData DOWN_DAN_9 = new FileManage.CompData(_fileMan, "DOWN_DAN_9", true);
                public static readonly FileManage.CompData DOWN_DAN_10 = new FileManage.CompData(_fileMan, "DOWN_DAN_10", true);
                /// <summary>
                /// Within each group, the numbered DAN and KYU runs come first and the named
                /// entries follow in alphabetical order, so position in the source says nothing
                /// about rank; each handle is reached only by its field name.
                /// </summary>
                public static readonly FileManage.CompData DOWN_GOD_FUJIN = new FileManage.CompData(_fileMan, "DOWN_GOD_FUJIN", true);
                public static readonly FileManage.CompData DOWN_GOD_KIJIN = new FileManage.CompData(_fileMan, "DOWN_GOD_KIJIN", true);
                public static readonly FileManage.CompData DOWN_GOD_MAJIN = new FileManage.CompData(_fileMan, "DOWN_GOD_MAJIN", true);
                public static readonly FileManage.CompData DOWN_GOD_RAIJIN = new FileManage.CompData(_fileMan, "DOWN_GOD_RAIJIN", true);
                public static readonly FileManage.CompData DOWN_JYAN_JYANROU = new FileManage.CompData(_fileMan, "DOWN_JYAN_JYANROU", true);
                public static readonly FileManage.CompData DOWN_JYAN_JYANSEI = new FileManage.CompData(_fileMan, "DOWN_JYAN_JYANSEI", true);
                public static readonly FileManage.CompData DOWN_JYAN_JYANSYO = new FileManage.CompData(_fileMan, "DOWN_JYAN_JYANSYO", true);
                public static readonly FileManage.CompData DOWN_JYAN_JYANTEI = new FileManage.CompData(_fileMan, "DOWN_JYAN_JYANTEI", true);
                public static readonly FileManage.CompData DOWN_KING_HAOU = new FileManage.CompData(_fileMan, "DOWN_KING_HAOU", true);
                public static readonly FileManage.CompData DOWN_KING_KENOU = new FileManage.CompData(_fileMan, "DOWN_KING_KENOU", true);
                public static readonly FileManage.CompData DOWN_KING_TEIOU = new FileManage.CompData(_fileMan, "DOWN_KING_TEIOU", true);
                public static readonly FileManage.CompData DOWN_KING_TOUOU = new FileManage.CompData(_fileMan, "DOWN_KING_TOUOU", true);
                /// <summary>
                /// The DOWN and UP groups are not mirror images, so code pairing them by suffix
                /// cannot assume a counterpart exists. DOWN runs KYU_1 to KYU_10 while UP stops at
                /// KYU_9. The HAJYA entry is DOWN_MONO_MONO_HAJYA in one group and UP_MONO_HAJYA in
                /// the other. Only UP has a SAIKYOUI_EISEI entry.
                /// </summary>
                public static readonly FileManage.CompData DOWN_KYU_1 = new FileManage.CompData(_fileMan, "DOWN_KYU_1", true);
                public static readonly FileManage.CompData DOWN_KYU_2 = new FileManage.CompData(_fileMan, "DOWN_KYU_2", true);
                public static readonly FileManage.CompData DOWN_KYU_3 = new FileManage.CompData(_fileMan, "DOWN_KYU_3", true);
                public static readonly FileManage.CompData DOWN_KYU_4 = new FileManage.CompData(_fileMan, "DOWN_KYU_4", true);
                public static readonly FileManage.CompData DOWN_KYU_5 = new FileManage.CompData(_fileMan, "DOWN_KYU_5", true);
                public static readonly FileManage.CompData DOWN_KYU_6 = new FileManage.CompData(_fileMan, "DOWN_KYU_6", true);
                public static readonly FileManage.CompData DOWN_KYU_7 = new FileManage.CompData(_fileMan, "DOWN_KYU_7", true);
                public static readonly FileManage.CompData DOWN_KYU_8 = new FileManage.CompData(_fileMan, "DOWN_KYU_8", true);
                public static readonly FileManage.CompData DOWN_KYU_9 = new FileManage.CompData(_fileMan, "DOWN_KYU_9", true);
                public static readonly FileManage.CompData DOWN_KYU_10 = new FileManage.CompData(_fileMan, "DOWN_KYU_10", true);
                public static readonly FileManage.CompData DOWN_MONO_KENJYA = new FileManage.CompData(_fileMan, "DOWN_MONO_KENJYA", true);
                public static readonly FileManage.CompData DOWN_MONO_MONO_HAJYA = new FileManage.CompData(_fileMan, "DOWN_MONO_MONO_HAJYA", true);
                public static readonly FileManage.CompData DOWN_MONO_OUJYA = new FileManage.CompData(_fileMan, "DOWN_MONO_OUJYA", true);
                public static readonly FileManage.CompData DOWN_MONO_TSUWAMONO = new FileManage.CompData(_fileMan, "DOWN_MONO_TSUWAMONO", true);
                public static readonly FileManage.CompData DOWN_RYU_FUKURYU = new FileManage.CompData(_fileMan, "DOWN_RYU_FUKURYU", true);
                public static readonly FileManage.CompData DOWN_RYU_HIRYU = new FileManage.CompData(_fileMan, "DOWN_RYU_HIRYU", true);
                public static readonly FileManage.CompData DOWN_RYU_SINRYU = new FileManage.CompData(_fileMan, "DOWN_RYU_SINRYU", true);
                public static readonly FileManage.CompData DOWN_RYU_SYORYU = new FileManage.CompData(_fileMan, "DOWN_RYU_SYORYU", true);
                public static readonly FileManage.CompData DOWN_SAIKYOUI = new FileManage.CompData(_fileMan, "DOWN_SAIKYOUI", true);
                /// <summary>
                /// The UP block starts here. With the 41 DOWN entries above, the list holds 82
                /// handles, all created from the one shared _fileMan.
                /// </summary>
                public static readonly FileManage.CompData UP_DAN_1 = new FileManage.CompData(_fileMan, "UP_DAN_1", true);
                public static readonly FileManage.CompData UP_DAN_2 = new FileManage.CompData(_fileMan, "UP_DAN_2", true);
                public static readonly FileManage.CompData UP_DAN_3 = new FileManage.CompData(_fileMan, "UP_DAN_3", true);
                public static readonly FileManage.CompData UP_DAN_4 = new FileManage.CompData(_fileMan, "UP_DAN_4", true);
                public static readonly FileManage.CompData UP_DAN_5 = new FileManage.CompData(_fileMan, "UP_DAN_5", true);
                public static readonly FileManage.CompData UP_DAN_6 = new FileManage.CompData(_fileMan, "UP_DAN_6", true);
                public static readonly FileManage.CompData UP_DAN_7 = new FileManage.CompData(_fileMan, "UP_DAN_7", true);
                public static readonly FileManage.CompData UP_DAN_8 = new FileManage.CompData(_fileMan, "UP_DAN_8", true);
                public static readonly FileManage.CompData UP_DAN_9 = new FileManage.CompData(_fileMan, "UP_DAN_9", true);
                public static readonly FileManage.CompData UP_DAN_10 = new FileManage.CompData(_fileMan, "UP_DAN_10", true);
                public static readonly FileManage.CompData UP_GOD_FUJIN = new FileManage.CompData(_fileMan, "UP_GOD_FUJIN", true);
                public static readonly FileManage.CompData UP_GOD_KIJIN = new FileManage.CompData(_fileMan, "UP_GOD_KIJIN", true);
                public static readonly FileManage.CompData UP_GOD_MAJIN = new FileManage.CompData(_fileMan, "UP_GOD_MAJIN", true);
                public static readonly FileManage.CompData UP_GOD_RAIJIN = new FileManage.CompData(_fileMan, "UP_GOD_RAIJIN", true);
                public static readonly FileManage.CompData UP_JYAN_JYANROU = new FileManage.CompData(_fileMan, "UP_JYAN_JYANROU", true);
                public static readonly FileManage.CompData UP_JYAN_JYANSEI = new FileManage.CompData(_fileMan, "UP_JYAN_JYANSEI", true);
                public static readonly FileManage.CompData UP_JYAN_JYANSYO = new FileManage.CompData(_fileMan, "UP_JYAN_JYANSYO", true);
                public static readonly FileManage.CompData UP_JYAN_JYANTEI = new FileManage.CompData(_fileMan, "UP_JYAN_JYANTEI", true);
                public static readonly FileManage.CompData UP_KING_HAOU = new FileManage.CompData(_fileMan, "UP_KING_HAOU", true);
                public static readonly FileManage.CompData UP_KING_KENOU = new FileManage.CompData(_fileMan, "UP_KING_KENOU", true);
                public static readonly FileManage.CompData UP_KING_TEIOU = new FileManage.CompData(_fileMan, "UP_KING_TEIOU", true);
                public static readonly FileManage.CompData UP_KING_TOUOU = new FileManage.CompData(_fileMan, "UP_KING_TOUOU", true);
                /// <summary>
                /// There is no array or dictionary over these fields, so a caller that turns a
                /// numeric level into a handle must branch to the matching field itself. Here that
                /// branch has nine UP_KYU targets against ten DOWN_KYU ones.
                /// </summary>
                public static readonly FileManage.CompData UP_KYU_1 = new FileManage.CompData(_fileMan, "UP_KYU_1", true);
                public static readonly FileManage.CompData UP_KYU_2 = new FileManage.CompData(_fileMan, "UP_KYU_2", true);
                public static readonly FileManage.CompData UP_KYU_3 = new FileManage.CompData(_fileMan, "UP_KYU_3", true);
                public static readonly FileManage.CompData UP_KYU_4 = new FileManage.CompData(_fileMan, "UP_KYU_4", true);
                public static readonly FileManage.CompData UP_KYU_5 = new FileManage.CompData(_fileMan, "UP_KYU_5", true);
                public static readonly FileManage.CompData UP_KYU_6 = new FileManage.CompData(_fileMan, "UP_KYU_6", true);
                public static readonly FileManage.CompData UP_KYU_7 = new FileManage.CompData(_fileMan, "UP_KYU_7", true);
                public static readonly FileManage.CompData UP_KYU_8 = new FileManage.CompData(_fileMan, "UP_KYU_8", true);
                public static readonly FileManage.CompData UP_KYU_9 = new FileManage.CompData(_fileMan, "UP_KYU_9", true);
                public static readonly FileManage.CompData UP_MONO_HAJYA = new FileManage.CompData(_fileMan, "UP_MONO_HAJYA", true);
                public static readonly FileManage.CompData UP_MONO_KENJYA = new FileManage.CompData(_fileMan, "UP_MONO_KENJYA", true);
                public static readonly FileManage.CompData UP_MONO_OUJYA = new FileManage.CompData(_fileMan, "UP_MONO_OUJYA", true);
                public static readonly FileManage.CompData UP_MONO_TSUWAMONO = new FileManage.CompData(_fileMan, "UP_MONO_TSUWAMONO", true);
                public static readonly FileManage.CompData UP_RYU_FUKURYU = new FileManage.CompData(_fileMan, "UP_RYU_FUKURYU", true);
                public static readonly FileManage.CompData UP_RYU_HIRYU = new FileManage.CompData(_fileMan, "UP_RYU_HIRYU", true);
                public static readonly FileManage.CompData UP_RYU_SINRYU = new FileManage.CompData(_fileMan, "UP_RYU_SINRYU", true);
                public static readonly FileManage.CompData UP_RYU_SYORYU = new FileManage.CompData(_fileMan, "UP_RYU_SYORYU", true);
                public static readonly FileManage.CompData UP_SAIKYOUI = new FileManage.CompData(_fileMan, "UP_SAIKYOUI", true);
                public static readonly FileManage.CompData UP_SAIKYOUI_EISEI = new FileManage.CompData(_fileMan, "UP_SAIKYOUI_EISEI", true);
            }
        }
    }

    namespace RESULT
    {
        /// <summary>
        /// Same structure as SHOKAKU but bound to "RESULT/SHOUDAN_BONUS". Its _fileMan is a
        /// different instance, so loading or unloading one holder changes nothing in another
        /// through this code.
        /// </summary>
        internal static class SHOUDAN_BONUS
        {
            public static AEAuthFileSet FileSet { get => _fileMan.FileSet; }
            public static FileManage.AEFileSetManager Manager { get => _fileMan; }
            public static bool IsLoaded { get => _fileMan.IsLoaded; }
            public static bool IsLoading { get => _fileMan.IsLoading; }

            public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
            public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
            public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
            public static void Unload() { _fileMan.Unload(); }

            /// <summary>
            /// As with every path in this file, the literal is the enclosing namespace and the
            /// class name joined by a slash, which lets a reader find the holder for a given set
            /// path.
            /// </summary>
            static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("RESULT/SHOUDAN_BONUS");

            /// <summary>
            /// Only two entries. Like the other lists, they are plain readonly fields with no
            /// collection behind them, so code needing every entry has to name each one.
            /// </summary>
            public static class CompList
            {
                /// <summary>
                /// The two literals differ in more than a prefix letter (SHOUDAN against SHODAN),
                /// so code that builds one name from the other by string editing would not produce
                /// the passed value.
                /// </summary>
                public static readonly FileManage.CompData SHOUDAN_TELOP = new FileManage.CompData(_fileMan, "SHOUDAN_TELOP", true);
                public static readonly FileManage.CompData WSHODAN_TELOP = new FileManage.CompData(_fileMan, "WSHODAN_TELOP", true);
            }
        }
    }

    namespace RESULT
    {
        /// <summary>
        /// Holder for "RESULT/WUPRESULT". The three RESULT holders share only the namespace; each
        /// has its own manager and its own load state.
        /// </summary>
        internal static class WUPRESULT
        {
            public static AEAuthFileSet FileSet { get => _fileMan.FileSet; }
            public static FileManage.AEFileSetManager Manager { get => _fileMan; }
            public static bool IsLoaded { get => _fileMan.IsLoaded; }
            public static bool IsLoading { get => _fileMan.IsLoading; }

            public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
            public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
            public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
            public static void Unload() { _fileMan.Unload(); }

            /// <summary>
            /// Like the other managers, this one is created during type initialization; merely
            /// touching CompList is enough to bring it into existence, with or without a call to
            /// Load.
            /// </summary>
            static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("RESULT/WUPRESULT");

            public static class CompList
            {
                /// <summary>
                /// Entries here are in alphabetical order of name, as in the other RESULT lists;
                /// the order has no effect in code, because each field is read by its own name.
                /// </summary>
                public static readonly FileManage.CompData BASE = new FileManage.CompData(_fileMan, "BASE", true);
                public static readonly FileManage.CompData COMP = new FileManage.CompData(_fileMan, "COMP", true);
                public static readonly FileManage.CompData DRAW = new FileManage.CompData(_fileMan, "DRAW", true);
                public static readonly FileManage.CompData FAILE = new FileManage.CompData(_fileMan, "FAILE", true);
                public static readonly FileManage.CompData GET_WIN = new FileManage.CompData(_fileMan, "GET_WIN", true);
                public static readonly FileManage.CompData RENSHO = new FileManage.CompData(_fileMan, "RENSHO", true);
                public static readonly FileManage.CompData SUCCESS = new FileManage.CompData(_fileMan, "SUCCESS", true);
            }
        }
    }

    namespace SPECIALMODE
    {
        /// <summary>
        /// First SPECIALMODE holder. Its list has a single entry, yet it still owns a full manager
        /// with load state separate from the other SPECIALMODE holders, so it must be loaded on its
        /// own.
        /// </summary>
        internal static class SPECIALMODE_BUTTON
        {
            public static AEAuthFileSet FileSet { get => _fileMan.FileSet; }
            public static FileManage.AEFileSetManager Manager { get => _fileMan; }
            public static bool IsLoaded { get => _fileMan.IsLoaded; }
            public static bool IsLoading { get => _fileMan.IsLoading; }

            public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
            public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
            public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
            public static void Unload() { _fileMan.Unload(); }

            static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("SPECIALMODE/SPECIALMODE_BUTTON");

            public static class CompList
            {
                /// <summary>
                /// The handle object exists as soon as CompList is initialized, whether or not Load
                /// has been called, because its creation here depends only on _fileMan having been
                /// constructed.
                /// </summary>
                public static readonly FileManage.CompData BUTTON = new FileManage.CompData(_fileMan, "BUTTON", true);
            }
        }
    }

    namespace SPECIALMODE
    {
        /// <summary>
        /// Holder for "SPECIALMODE/SPECIALMODE_MATCH", built exactly like SPECIALMODE_BUTTON; both
        /// have one-entry lists.
        /// </summary>
        internal static class SPECIALMODE_MATCH
        {
            public static AEAuthFileSet FileSet { get => _fileMan.FileSet; }
            public static FileManage.AEFileSetManager Manager { get => _fileMan; }
            public static bool IsLoaded { get => _fileMan.IsLoaded; }
            public static bool IsLoading { get => _fileMan.IsLoading; }

            public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
            public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
            public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
            public static void Unload() { _fileMan.Unload(); }

            static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("SPECIALMODE/SPECIALMODE_MATCH");

            public static class CompList
            {
                /// <summary>
                /// Field name and literal are identical here, as everywhere in this file.
                /// </summary>
                public static readonly FileManage.CompData MATCH = new FileManage.CompData(_fileMan, "MATCH", true);
            }
        }
    }

    namespace SPECIALMODE
    {
        /// <summary>
        /// Holder for the menu set. Its eight entries mix the numbered BTN_ entries with named
        /// ones.
        /// </summary>
        internal static class SPECIALMODE_MENU
        {
            public static AEAuthFileSet FileSet { get => _fileMan.FileSet; }
            public static FileManage.AEFileSetManager Manager { get => _fileMan; }
            public static bool IsLoaded { get => _fileMan.IsLoaded; }
            public static bool IsLoading { get => _fileMan.IsLoading; }

            public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
            public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
            public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
            public static void Unload() { _fileMan.Unload(); }

            static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("SPECIALMODE/SPECIALMODE_MENU");

            public static class CompList
            {
                /// <summary>
                /// Nothing here ties BTN_1 to BTN_4 to a number, so code choosing a button by index
                /// has to map the index to the field itself, and index 0 or 5 has no field to map
                /// to.
                /// </summary>
                public static readonly FileManage.CompData BTN_1 = new FileManage.CompData(_fileMan, "BTN_1", true);
                public static readonly FileManage.CompData BTN_2 = new FileManage.CompData(_fileMan, "BTN_2", true);
                public static readonly FileManage.CompData BTN_3 = new FileManage.CompData(_fileMan, "BTN_3", true);
                public static readonly FileManage.CompData BTN_4 = new FileManage.CompData(_fileMan, "BTN_4", true);
                public static readonly FileManage.CompData BTN_HELP = new FileManage.CompData(_fileMan, "BTN_HELP", true);
                public static readonly FileManage.CompData BTN_RANKING = new FileManage.CompData(_fileMan, "BTN_RANKING", true);
                /// <summary>
                /// Not every entry here carries the BTN_ prefix; FONT_BADAI and MENU sit in the
                /// same list and are created from the same manager, so one Load of this holder
                /// covers them as well.
                /// </summary>
                public static readonly FileManage.CompData FONT_BADAI = new FileManage.CompData(_fileMan, "FONT_BADAI", true);
                public static readonly FileManage.CompData MENU = new FileManage.CompData(_fileMan, "MENU", true);
            }
        }
    }

    namespace SPECIALMODE
    {
        /// <summary>
        /// The largest SPECIALMODE holder, with 24 entries, all tied to the manager for
        /// "SPECIALMODE/SPECIALMODE_SEISEKI".
        /// </summary>
        internal static class SPECIALMODE_SEISEKI
        {
            public static AEAuthFileSet FileSet { get => _fileMan.FileSet; }
            public static FileManage.AEFileSetManager Manager { get => _fileMan; }
            public static bool IsLoaded { get => _fileMan.IsLoaded; }
            public static bool IsLoading { get => _fileMan.IsLoading; }

            public static void Load(bool isErrorOnFailed = true) { _fileMan.Load(isErrorOnFailed); }
            public static void LoadFrom(string path, bool isErrorOnFailed = true) { _fileMan.LoadFrom(path, isErrorOnFailed); }
            public static void LoadSync(bool isErrorOnFailed = true) { _fileMan.LoadSync(isErrorOnFailed); }
            public static void Unload() { _fileMan.Unload(); }

            static FileManage.AEFileSetManager _fileMan = new FileManage.AEFileSetManager("SPECIALMODE/SPECIALMODE_SEISEKI");

            public static class CompList
            {
                /// <summary>
                /// The BUNPU_ entries come first and the rest follow in alphabetical order, so,
                /// unlike the RESULT lists, this list is not sorted as a whole; the order still has
                /// no effect because each field is read by name.
                /// </summary>
                public static readonly FileManage.CompData BUNPU_ARROW_DOWN = new FileManage.CompData(_fileMan, "BUNPU_ARROW_DOWN", true);
                public static readonly FileManage.CompData BUNPU_ARROW_UP = new FileManage.CompData(_fileMan, "BUNPU_ARROW_UP", true);
                public static readonly FileManage.CompData BUNPU_BAR_BLUE = new FileManage.CompData(_fileMan, "BUNPU_BAR_BLUE", true);
                public static readonly FileManage.CompData BUNPU_BAR_GREEN = new FileManage.CompData(_fileMan, "BUNPU_BAR_GREEN", true);
                public static readonly FileManage.CompData BUNPU_BAR_PURPLE = new FileManage.CompData(_fileMan, "BUNPU_BAR_PURPLE", true);
                public static readonly FileManage.CompData BUNPU_BAR_RED = new FileManage.CompData(_fileMan, "BUNPU_BAR_RED", true);
                public static readonly FileManage.CompData BUNPU_GRAPH = new FileManage.CompData(_fileMan, "BUNPU_GRAPH", true);
                public static readonly FileManage.CompData BUNPU_YOU = new FileManage.CompData(_fileMan, "BUNPU_YOU", true);
                public static readonly FileManage.CompData BUNPU_YOU_POS = new FileManage.CompData(_fileMan, "BUNPU_YOU_POS", true);
                /// <summary>
                /// ARROW, ARROW_DOWN, ARROW_EVEN and ARROW_UP are four separate handles, distinct
                /// from the two BUNPU_ARROW ones above; picking one from a comparison result is
                /// left to the caller.
                /// </summary>
                public static readonly FileManage.CompData ARROW = new FileManage.CompData(_fileMan, "ARROW", true);
                public static readonly FileManage.CompData ARROW_DOWN = new FileManage.CompData(_fileMan, "ARROW_DOWN", true);
                public static readonly FileManage.CompData ARROW_EVEN = new FileManage.CompData(_fileMan, "ARROW_EVEN", true);
                public static readonly FileManage.CompData ARROW_UP = new FileManage.CompData(_fileMan, "ARROW_UP", true);
                public static readonly FileManage.CompData BEST_LIGHT = new FileManage.CompData(_fileMan, "BEST_LIGHT", true);
                public static readonly FileManage.CompData EVENT_SEISEKI = new FileManage.CompData(_fileMan, "EVENT_SEISEKI", true);
                public static readonly FileManage.CompData GOKEI_LIGHT = new FileManage.CompData(_fileMan, "GOKEI_LIGHT", true);
                public static readonly FileManage.CompData HIKARI = new FileManage.CompData(_fileMan, "HIKARI", true);
                public static readonly FileManage.CompData SIAI_LIGHT = new FileManage.CompData(_fileMan, "SIAI_LIGHT", true);
                /// <summary>
                /// SIAI_LIGHT and WINDOW each come in 4, 8 and 16 variants, and SIAI_LIGHT also has
                /// an unsuffixed entry. No lookup by number exists here, so a caller picking a
                /// variant from a count has to branch to the matching field, and a count other than
                /// 4, 8 or 16 has no suffixed match.
                /// </summary>
                public static readonly FileManage.CompData SIAI_LIGHT_4 = new FileManage.CompData(_fileMan, "SIAI_LIGHT_4", true);
                public static readonly FileManage.CompData SIAI_LIGHT_8 = new FileManage.CompData(_fileMan, "SIAI_LIGHT_8", true);
                public static readonly FileManage.CompData SIAI_LIGHT_16 = new FileManage.CompData(_fileMan, "SIAI_LIGHT_16", true);
                /// <summary>
                /// The WINDOW entries end the list. Adding a new size means adding a field with a
                /// matching literal; no other table here has to change.
                /// </summary>
                public static readonly FileManage.CompData WINDOW_4 = new FileManage.CompData(_fileMan, "WINDOW_4", true);
                public static readonly FileManage.CompData WINDOW_8 = new FileManage.CompData(_fileMan, "WINDOW_8", true);
                public static readonly FileManage.CompData WINDOW_16 = new FileManage.CompData(_fileMan, "WINDOW_16", true);
            }
        }
    }
}
