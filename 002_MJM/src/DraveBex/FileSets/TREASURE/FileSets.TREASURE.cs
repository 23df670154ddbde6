/*
 * Declares three static accessors for file sets under TREASURE, each built the same way. Each has
 * a private AEFileSetManager made from its own path and read-only properties that forward to it.
 * Its Load, LoadFrom, LoadSync and Unload methods also forward to that manager. A nested CompList
 * holds CompData entries bound to the manager. Each class calls only its own manager. Entries are
 * static readonly, so each is created once and keeps pointing at the same manager across later
 * loads and unloads.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.TREASURE
{
    /// <summary>
    /// Accessor for the TREASURE/TREASURE_BOX set. Like the other classes here, it is static and
    /// can never be instantiated.
    /// </summary>
    static class TREASURE_BOX
    {
        /// <summary>
        /// Initialized on the class's first use; the path string is handed to the manager as
        /// written.
        /// </summary>
        static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("TREASURE/TREASURE_BOX");

        /// <summary>
        /// These properties read from the manager on each access, so they reflect its current state
        /// rather than a stored copy.
        /// </summary>
        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        /// <summary>
        /// Manager gives callers the underlying object directly, so they can act on it without
        /// going through this class.
        /// </summary>
        public static DraveBex.FileManage.AEFileSetManager Manager { get { return _fileMan; } }
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }

        /// <summary>
        /// isErrorOnFailed defaults to true and is passed through as given. The method adds no
        /// checks of its own, so a call made while IsLoading is true is handled entirely by the
        /// manager.
        /// </summary>
        public static void Load(bool isErrorOnFailed = true)
        {
            _fileMan.Load(isErrorOnFailed);
        }
        /// <summary>
        /// Passes a caller-supplied path along with the flag; how it relates to the path given at
        /// construction is decided by the manager.
        /// </summary>
        public static void LoadFrom(string path, bool isErrorOnFailed = true)
        {
            _fileMan.LoadFrom(path, isErrorOnFailed);
        }
        /// <summary>
        /// The same pass-through as Load, but it calls the manager's LoadSync; any difference in
        /// timing lies in the manager.
        /// </summary>
        public static void LoadSync(bool isErrorOnFailed = true)
        {
            _fileMan.LoadSync(isErrorOnFailed);
        }
        /// <summary>
        /// Forwards to the manager. The CompList entries still hold their reference to it
        /// afterwards.
        /// </summary>
        public static void Unload()
        {
            _fileMan.Unload();
        }

        /// <summary>
        /// Four entries, one per name string. Field names match the strings exactly, but CompData
        /// receives the string, so renaming a field alone does not change what is looked up.
        /// </summary>
        public static class CompList
        {
            /// <summary>
            /// The four box entries are listed alphabetically by name.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData BOX_GOLD = new DraveBex.FileManage.CompData(_fileMan, "BOX_GOLD", true);
            public static readonly DraveBex.FileManage.CompData BOX_SILVER = new DraveBex.FileManage.CompData(_fileMan, "BOX_SILVER", true);
            public static readonly DraveBex.FileManage.CompData BOX_SPECIAL = new DraveBex.FileManage.CompData(_fileMan, "BOX_SPECIAL", true);
            public static readonly DraveBex.FileManage.CompData BOX_WOOD = new DraveBex.FileManage.CompData(_fileMan, "BOX_WOOD", true);
        }
    }
}

namespace DraveBex.FileSets.TREASURE
{
    /// <summary>
    /// Same layout as TREASURE_BOX, but over TREASURE/TREASURE_BOX_EFFECT and with a separate
    /// manager instance.
    /// </summary>
    static class TREASURE_BOX_EFFECT
    {
        /// <summary>
        /// Created when this class is first used, independently of TREASURE_BOX's manager.
        /// </summary>
        static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("TREASURE/TREASURE_BOX_EFFECT");

        /// <summary>
        /// Like the other classes, these forward only to this class's own manager.
        /// </summary>
        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static DraveBex.FileManage.AEFileSetManager Manager { get { return _fileMan; } }
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }

        /// <summary>
        /// Calls only this class's manager; nothing here loads TREASURE_BOX or TREASURE_DISP
        /// alongside it.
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
        /// Nineteen entries, all built with the same manager and the flag true, so they differ only
        /// in the name string.
        /// </summary>
        public static class CompList
        {
            public static readonly DraveBex.FileManage.CompData BOX_INVISIBLE = new DraveBex.FileManage.CompData(_fileMan, "BOX_INVISIBLE", true);
            /// <summary>
            /// CASINO_ and CHIP_ each come in NORMAL, RARE and SR variants, and EFFECT_ has only
            /// NORMAL and SP.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData CASINO_NORMAL = new DraveBex.FileManage.CompData(_fileMan, "CASINO_NORMAL", true);
            public static readonly DraveBex.FileManage.CompData CASINO_RARE = new DraveBex.FileManage.CompData(_fileMan, "CASINO_RARE", true);
            public static readonly DraveBex.FileManage.CompData CASINO_SR = new DraveBex.FileManage.CompData(_fileMan, "CASINO_SR", true);
            public static readonly DraveBex.FileManage.CompData CHIP_NORMAL = new DraveBex.FileManage.CompData(_fileMan, "CHIP_NORMAL", true);
            public static readonly DraveBex.FileManage.CompData CHIP_RARE = new DraveBex.FileManage.CompData(_fileMan, "CHIP_RARE", true);
            public static readonly DraveBex.FileManage.CompData CHIP_SR = new DraveBex.FileManage.CompData(_fileMan, "CHIP_SR", true);
            public static readonly DraveBex.FileManage.CompData EFFECT_NORMAL = new DraveBex.FileManage.CompData(_fileMan, "EFFECT_NORMAL", true);
            public static readonly DraveBex.FileManage.CompData EFFECT_SP = new DraveBex.FileManage.CompData(_fileMan, "EFFECT_SP", true);
            /// <summary>
            /// MEDAL_BRONZ, MEDAL_GOLD and MEDAL_SILVER also appear in TREASURE_DISP.CompList.
            /// Those fields are separate objects tied to the other manager, so the two sets cannot
            /// stand in for each other.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData MEDAL_BRONZ = new DraveBex.FileManage.CompData(_fileMan, "MEDAL_BRONZ", true);
            public static readonly DraveBex.FileManage.CompData MEDAL_GOLD = new DraveBex.FileManage.CompData(_fileMan, "MEDAL_GOLD", true);
            public static readonly DraveBex.FileManage.CompData MEDAL_SILVER = new DraveBex.FileManage.CompData(_fileMan, "MEDAL_SILVER", true);
            public static readonly DraveBex.FileManage.CompData UNKNOWN = new DraveBex.FileManage.CompData(_fileMan, "UNKNOWN", true);
            /// <summary>
            /// WINDOW, WINDOW_TEMPORARY and WINDOW_WITH_LOCATION each have a plain form and an _L
            /// form; which one to use is left to the caller.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData WINDOW = new DraveBex.FileManage.CompData(_fileMan, "WINDOW", true);
            public static readonly DraveBex.FileManage.CompData WINDOW_L = new DraveBex.FileManage.CompData(_fileMan, "WINDOW_L", true);
            public static readonly DraveBex.FileManage.CompData WINDOW_TEMPORARY = new DraveBex.FileManage.CompData(_fileMan, "WINDOW_TEMPORARY", true);
            public static readonly DraveBex.FileManage.CompData WINDOW_TEMPORARY_L = new DraveBex.FileManage.CompData(_fileMan, "WINDOW_TEMPORARY_L", true);
            public static readonly DraveBex.FileManage.CompData WINDOW_WITH_LOCATION = new DraveBex.FileManage.CompData(_fileMan, "WINDOW_WITH_LOCATION", true);
            public static readonly DraveBex.FileManage.CompData WINDOW_WITH_LOCATION_L = new DraveBex.FileManage.CompData(_fileMan, "WINDOW_WITH_LOCATION_L", true);
        }
    }
}

namespace DraveBex.FileSets.TREASURE
{
    /// <summary>
    /// Largest of the three accessors, over TREASURE/TREASURE_DISP; its members match the other two
    /// one for one.
    /// </summary>
    static class TREASURE_DISP
    {
        /// <summary>
        /// A third, separate manager, created on first use of this class.
        /// </summary>
        static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("TREASURE/TREASURE_DISP");

        /// <summary>
        /// The class keeps no load state of its own; IsLoaded and IsLoading only report what the
        /// manager holds.
        /// </summary>
        public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
        public static DraveBex.FileManage.AEFileSetManager Manager { get { return _fileMan; } }
        public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
        public static bool IsLoading { get { return _fileMan.IsLoading; } }

        /// <summary>
        /// Load, LoadFrom and LoadSync differ only in which manager method they call; each passes
        /// isErrorOnFailed, default true, straight through.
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
        /// <summary>
        /// Unload forwards to the manager and leaves the CompList fields assigned.
        /// </summary>
        public static void Unload()
        {
            _fileMan.Unload();
        }

        /// <summary>
        /// Sixty-five entries, grouped by name prefix. Within a group the suffixes mark variants,
        /// but the groups do not all carry the same suffixes.
        /// </summary>
        public static class CompList
        {
            /// <summary>
            /// DISP_ and DISP_BGM_ each have six variants: COMMON, DEFAULT, RARE, SUPERRARE,
            /// UNCOMMON and UNKNOWN.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData DISP_COMMON = new DraveBex.FileManage.CompData(_fileMan, "DISP_COMMON", true);
            public static readonly DraveBex.FileManage.CompData DISP_DEFAULT = new DraveBex.FileManage.CompData(_fileMan, "DISP_DEFAULT", true);
            public static readonly DraveBex.FileManage.CompData DISP_RARE = new DraveBex.FileManage.CompData(_fileMan, "DISP_RARE", true);
            public static readonly DraveBex.FileManage.CompData DISP_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "DISP_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData DISP_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "DISP_UNCOMMON", true);
            public static readonly DraveBex.FileManage.CompData DISP_UNKNOWN = new DraveBex.FileManage.CompData(_fileMan, "DISP_UNKNOWN", true);
            public static readonly DraveBex.FileManage.CompData DISP_BGM_COMMON = new DraveBex.FileManage.CompData(_fileMan, "DISP_BGM_COMMON", true);
            public static readonly DraveBex.FileManage.CompData DISP_BGM_DEFAULT = new DraveBex.FileManage.CompData(_fileMan, "DISP_BGM_DEFAULT", true);
            public static readonly DraveBex.FileManage.CompData DISP_BGM_RARE = new DraveBex.FileManage.CompData(_fileMan, "DISP_BGM_RARE", true);
            public static readonly DraveBex.FileManage.CompData DISP_BGM_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "DISP_BGM_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData DISP_BGM_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "DISP_BGM_UNCOMMON", true);
            public static readonly DraveBex.FileManage.CompData DISP_BGM_UNKNOWN = new DraveBex.FileManage.CompData(_fileMan, "DISP_BGM_UNKNOWN", true);
            /// <summary>
            /// SELECT_BGM has no variants; the BINGO_ and CHALLENGE_ groups that follow have five
            /// each, with no DEFAULT.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData SELECT_BGM = new DraveBex.FileManage.CompData(_fileMan, "SELECT_BGM", true);
            public static readonly DraveBex.FileManage.CompData BINGO_COMMON = new DraveBex.FileManage.CompData(_fileMan, "BINGO_COMMON", true);
            public static readonly DraveBex.FileManage.CompData BINGO_RARE = new DraveBex.FileManage.CompData(_fileMan, "BINGO_RARE", true);
            public static readonly DraveBex.FileManage.CompData BINGO_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "BINGO_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData BINGO_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "BINGO_UNCOMMON", true);
            public static readonly DraveBex.FileManage.CompData BINGO_UNKNOWN = new DraveBex.FileManage.CompData(_fileMan, "BINGO_UNKNOWN", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGE_COMMON = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGE_COMMON", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGE_RARE = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGE_RARE", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGE_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGE_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGE_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGE_UNCOMMON", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGE_UNKNOWN = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGE_UNKNOWN", true);
            /// <summary>
            /// The ticket, chip, coin and medal entries are single names rather than variant sets.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData GACHA_TICKET = new DraveBex.FileManage.CompData(_fileMan, "GACHA_TICKET", true);
            public static readonly DraveBex.FileManage.CompData GACHASP_TICKET = new DraveBex.FileManage.CompData(_fileMan, "GACHASP_TICKET", true);
            public static readonly DraveBex.FileManage.CompData PLAY_TICKET = new DraveBex.FileManage.CompData(_fileMan, "PLAY_TICKET", true);
            public static readonly DraveBex.FileManage.CompData SOKO_TICKET = new DraveBex.FileManage.CompData(_fileMan, "SOKO_TICKET", true);
            public static readonly DraveBex.FileManage.CompData CASINO_CHIP = new DraveBex.FileManage.CompData(_fileMan, "CASINO_CHIP", true);
            public static readonly DraveBex.FileManage.CompData CG_COIN = new DraveBex.FileManage.CompData(_fileMan, "CG_COIN", true);
            public static readonly DraveBex.FileManage.CompData CHIP = new DraveBex.FileManage.CompData(_fileMan, "CHIP", true);
            /// <summary>
            /// The DISP_MEDAL_ names spell BRONZE while the plain MEDAL_ names spell BRONZ. Each
            /// string is passed to CompData exactly as written.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData DISP_MEDAL_BRONZE = new DraveBex.FileManage.CompData(_fileMan, "DISP_MEDAL_BRONZE", true);
            public static readonly DraveBex.FileManage.CompData DISP_MEDAL_GOLD = new DraveBex.FileManage.CompData(_fileMan, "DISP_MEDAL_GOLD", true);
            public static readonly DraveBex.FileManage.CompData DISP_MEDAL_SILVER = new DraveBex.FileManage.CompData(_fileMan, "DISP_MEDAL_SILVER", true);
            public static readonly DraveBex.FileManage.CompData MEDAL_BRONZ = new DraveBex.FileManage.CompData(_fileMan, "MEDAL_BRONZ", true);
            public static readonly DraveBex.FileManage.CompData MEDAL_GOLD = new DraveBex.FileManage.CompData(_fileMan, "MEDAL_GOLD", true);
            public static readonly DraveBex.FileManage.CompData MEDAL_SILVER = new DraveBex.FileManage.CompData(_fileMan, "MEDAL_SILVER", true);
            /// <summary>
            /// PAI_ has only DEFAULT and UNCOMMON, so a caller mapping a rarity to an entry here
            /// has no COMMON, RARE or SUPERRARE to pick.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData PAI_DEFAULT = new DraveBex.FileManage.CompData(_fileMan, "PAI_DEFAULT", true);
            public static readonly DraveBex.FileManage.CompData PAI_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "PAI_UNCOMMON", true);
            /// <summary>
            /// VOICE_ has the same six variants as DISP_.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData VOICE_COMMON = new DraveBex.FileManage.CompData(_fileMan, "VOICE_COMMON", true);
            public static readonly DraveBex.FileManage.CompData VOICE_DEFAULT = new DraveBex.FileManage.CompData(_fileMan, "VOICE_DEFAULT", true);
            public static readonly DraveBex.FileManage.CompData VOICE_RARE = new DraveBex.FileManage.CompData(_fileMan, "VOICE_RARE", true);
            public static readonly DraveBex.FileManage.CompData VOICE_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "VOICE_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData VOICE_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "VOICE_UNCOMMON", true);
            public static readonly DraveBex.FileManage.CompData VOICE_UNKNOWN = new DraveBex.FileManage.CompData(_fileMan, "VOICE_UNKNOWN", true);
            /// <summary>
            /// AVATAR_CHARA_ICON stands apart from the four rarity variants of AVATAR_, which have
            /// no DEFAULT or UNKNOWN.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData AVATAR_CHARA_ICON = new DraveBex.FileManage.CompData(_fileMan, "AVATAR_CHARA_ICON", true);
            public static readonly DraveBex.FileManage.CompData AVATAR_COMMON = new DraveBex.FileManage.CompData(_fileMan, "AVATAR_COMMON", true);
            public static readonly DraveBex.FileManage.CompData AVATAR_RARE = new DraveBex.FileManage.CompData(_fileMan, "AVATAR_RARE", true);
            public static readonly DraveBex.FileManage.CompData AVATAR_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "AVATAR_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData AVATAR_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "AVATAR_UNCOMMON", true);
            /// <summary>
            /// From here on, each PROPERTY_ and CARD group has exactly COMMON, RARE, SUPERRARE and
            /// UNCOMMON.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData PROPERTY_BGM_COMMON = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_BGM_COMMON", true);
            public static readonly DraveBex.FileManage.CompData PROPERTY_BGM_RARE = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_BGM_RARE", true);
            public static readonly DraveBex.FileManage.CompData PROPERTY_BGM_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_BGM_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData PROPERTY_BGM_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_BGM_UNCOMMON", true);
            public static readonly DraveBex.FileManage.CompData BINGOCARD_COMMON = new DraveBex.FileManage.CompData(_fileMan, "BINGOCARD_COMMON", true);
            public static readonly DraveBex.FileManage.CompData BINGOCARD_RARE = new DraveBex.FileManage.CompData(_fileMan, "BINGOCARD_RARE", true);
            public static readonly DraveBex.FileManage.CompData BINGOCARD_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "BINGOCARD_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData BINGOCARD_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "BINGOCARD_UNCOMMON", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGECARD_COMMON = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGECARD_COMMON", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGECARD_RARE = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGECARD_RARE", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGECARD_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGECARD_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData CHALLENGECARD_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "CHALLENGECARD_UNCOMMON", true);
            /// <summary>
            /// PROPERTY_SPVOICE_ closes the list. A new entry is another static readonly line built
            /// the same way, with the shared manager as its first argument.
            /// </summary>
            public static readonly DraveBex.FileManage.CompData PROPERTY_SPVOICE_COMMON = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_SPVOICE_COMMON", true);
            public static readonly DraveBex.FileManage.CompData PROPERTY_SPVOICE_RARE = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_SPVOICE_RARE", true);
            public static readonly DraveBex.FileManage.CompData PROPERTY_SPVOICE_SUPERRARE = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_SPVOICE_SUPERRARE", true);
            public static readonly DraveBex.FileManage.CompData PROPERTY_SPVOICE_UNCOMMON = new DraveBex.FileManage.CompData(_fileMan, "PROPERTY_SPVOICE_UNCOMMON", true);
        }
    }
}
