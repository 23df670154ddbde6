/*
 * Exposes the "MENU/LOGIN_REND" file set through a static facade. Every property and every load or
 * unload method forwards to one private AEFileSetManager, so all callers in the assembly share
 * that manager's state. The nested CompList holds a CompData for each named component of the set,
 * each built from the same manager and a name string. CompList's initializers read
 * LOGIN_REND._fileMan, so touching any entry runs LOGIN_REND's static initializer first and the
 * manager exists before any CompData is built. IsLoaded and IsLoading only report what the manager
 * returns, because this class keeps no state of its own.
 */
namespace DraveBex.FileSets
{
	namespace MENU
	{
		/// <summary>
		/// Because the class is internal and static, it is reachable only inside this assembly and
		/// holds one shared manager. Nothing here tracks callers, so two callers that Load and
		/// Unload on their own act on the same manager.
		/// </summary>
		internal static class LOGIN_REND
		{
			/// <summary>
			/// FileSet is read from the manager on every access rather than cached, so it reflects
			/// whatever the manager holds after a later Load or Unload.
			/// </summary>
			public static AEAuthFileSet FileSet => _fileMan.FileSet;
			/// <summary>
			/// Manager hands out the shared instance itself, so code that holds it can act on the
			/// set without going through this facade's methods.
			/// </summary>
			public static DraveBex.FileManage.AEFileSetManager Manager => _fileMan;
			public static bool IsLoaded => _fileMan.IsLoaded;
			public static bool IsLoading => _fileMan.IsLoading;
			/// <summary>
			/// Load, LoadFrom and LoadSync pass isErrorOnFailed straight through. It defaults to
			/// true, and the manager decides what happens on failure in either case.
			/// </summary>
			public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
			/// <summary>
			/// path is forwarded unchanged, with no null or empty check at this level.
			/// </summary>
			public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
			public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
			/// <summary>
			/// Unload acts on the same manager instance that every CompList entry was constructed
			/// with.
			/// </summary>
			public static void Unload() => _fileMan.Unload();

			/// <summary>
			/// The string joins the MENU namespace and the class name. The field is not readonly,
			/// but each CompData was handed the manager present when CompList was initialized, so
			/// assigning a new manager here afterwards would not reach those entries.
			/// </summary>
			private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("MENU/LOGIN_REND");
			
			/// <summary>
			/// Each entry is static readonly, so it is created once, when CompList is first
			/// touched, and cannot be replaced. Initializers run in the order written, so the
			/// CompData constructors are called top to bottom, each with true as its third
			/// argument.
			/// </summary>
			public static class CompList
			{
				/// <summary>
				/// Every name string matches its field name. Renaming a field changes only the C#
				/// identifier and not the string passed to CompData.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BOX_BLACK        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_BLACK", true);
				public static readonly DraveBex.FileManage.CompData BOX_GOLD         = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_GOLD", true);
				public static readonly DraveBex.FileManage.CompData BOX_OPEN_GOLD    = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_OPEN_GOLD", true);
				public static readonly DraveBex.FileManage.CompData BOX_OPEN_SILVER  = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_OPEN_SILVER", true);
				public static readonly DraveBex.FileManage.CompData BOX_OPEN_SP      = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_OPEN_SP", true);
				public static readonly DraveBex.FileManage.CompData BOX_OPEN_WOOD    = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_OPEN_WOOD", true);
				public static readonly DraveBex.FileManage.CompData BOX_SILVER       = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_SILVER", true);
				public static readonly DraveBex.FileManage.CompData BOX_SP           = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_SP", true);
				public static readonly DraveBex.FileManage.CompData BOX_WOOD         = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "BOX_WOOD", true);
				public static readonly DraveBex.FileManage.CompData CARD_ALL         = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "CARD_ALL", true);
				public static readonly DraveBex.FileManage.CompData CASINO_CHIP      = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "CASINO_CHIP", true);
				public static readonly DraveBex.FileManage.CompData CHIP             = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "CHIP", true);
				public static readonly DraveBex.FileManage.CompData GACHA_COIN       = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "GACHA_COIN", true);
				public static readonly DraveBex.FileManage.CompData HAISIN_ITEM      = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "HAISIN_ITEM", true);
				public static readonly DraveBex.FileManage.CompData ICON_ACCE        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_ACCE", true);
				public static readonly DraveBex.FileManage.CompData ICON_BG          = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_BG", true);
				public static readonly DraveBex.FileManage.CompData ICON_BGM         = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_BGM", true);
				public static readonly DraveBex.FileManage.CompData ICON_CHARA       = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_CHARA", true);
				public static readonly DraveBex.FileManage.CompData ICON_DECO        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_DECO", true);
				public static readonly DraveBex.FileManage.CompData ICON_FACE        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_FACE", true);
				public static readonly DraveBex.FileManage.CompData ICON_HEAD        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_HEAD", true);
				public static readonly DraveBex.FileManage.CompData ICON_INNER       = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_INNER", true);
				public static readonly DraveBex.FileManage.CompData ICON_OUTER       = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_OUTER", true);
				public static readonly DraveBex.FileManage.CompData ICON_SURFACE     = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_SURFACE", true);
				public static readonly DraveBex.FileManage.CompData ICON_TOPS        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_TOPS", true);
				public static readonly DraveBex.FileManage.CompData ICON_VOICE       = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_VOICE", true);
				public static readonly DraveBex.FileManage.CompData ICON_WAKU        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "ICON_WAKU", true);
				public static readonly DraveBex.FileManage.CompData MEDAL_BRONZE     = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "MEDAL_BRONZE", true);
				public static readonly DraveBex.FileManage.CompData MEDAL_GOLD       = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "MEDAL_GOLD", true);
				public static readonly DraveBex.FileManage.CompData MEDAL_SILVER     = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "MEDAL_SILVER", true);
				public static readonly DraveBex.FileManage.CompData MULTIPLY         = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "MULTIPLY", true);
				public static readonly DraveBex.FileManage.CompData STAMP_EFF        = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "STAMP_EFF", true);
				public static readonly DraveBex.FileManage.CompData TICKET_EVENT     = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "TICKET_EVENT", true);
				public static readonly DraveBex.FileManage.CompData TICKET_GACHA     = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "TICKET_GACHA", true);
				public static readonly DraveBex.FileManage.CompData TICKET_GACHA_SP  = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "TICKET_GACHA_SP", true);
				public static readonly DraveBex.FileManage.CompData TICKET_PLAY      = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "TICKET_PLAY", true);
				public static readonly DraveBex.FileManage.CompData TICKET_SAIKYO    = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "TICKET_SAIKYO", true);
				public static readonly DraveBex.FileManage.CompData TICKET_TOUR      = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "TICKET_TOUR", true);
				/// <summary>
				/// This TITLE is only a field of CompList. The enclosing class is LOGIN_REND, so
				/// the short form LOGIN_REND._fileMan still resolves here.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData TITLE            = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "TITLE", true);
				public static readonly DraveBex.FileManage.CompData WAKU             = new DraveBex.FileManage.CompData(LOGIN_REND._fileMan, "WAKU", true);
			}
		}
	}

}
