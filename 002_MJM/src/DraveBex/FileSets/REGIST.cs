/*
 * Gives the "MENU/REGIST" file set the same static facade: its state properties and its load and
 * unload methods all forward to one private AEFileSetManager, and CompList holds a CompData for
 * each named component, all built from that manager. CompList's initializers read REGIST._fileMan,
 * so touching any entry first runs REGIST's static initializer, and no entry is built with a null
 * manager.
 */
namespace DraveBex.FileSets
{
	namespace MENU
	{
		/// <summary>
		/// Internal and static, so the one manager it wraps is shared by every caller in the
		/// assembly.
		/// </summary>
		internal static class REGIST
		{
			/// <summary>
			/// FileSet is fetched from the manager each time it is read, so it can differ from one
			/// access to the next if Load or Unload runs in between.
			/// </summary>
			public static AEAuthFileSet FileSet => _fileMan.FileSet;
			public static DraveBex.FileManage.AEFileSetManager Manager => _fileMan;
			public static bool IsLoaded => _fileMan.IsLoaded;
			public static bool IsLoading => _fileMan.IsLoading;
			/// <summary>
			/// The load methods add no checks of their own. Calling one while IsLoading is true is
			/// handled, or not, by the manager alone.
			/// </summary>
			public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
			public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
			public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
			public static void Unload() => _fileMan.Unload();

			/// <summary>
			/// The path string is fixed at type initialization. The CompData entries receive this
			/// instance, so a later reassignment of the non-readonly field would leave them on the
			/// old manager.
			/// </summary>
			private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("MENU/REGIST");
			
			/// <summary>
			/// Entries are not in alphabetical order. Initializers run top to bottom, so reordering
			/// lines changes the order in which the CompData constructors are called.
			/// </summary>
			public static class CompList
			{
				/// <summary>
				/// Each string is the only identifying value given to CompData besides the manager,
				/// and it is kept identical to the field name.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BUTTON_OK          = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_OK", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_ACNT_OK     = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_ACNT_OK", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CAMERA      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CAMERA", true);
				public static readonly DraveBex.FileManage.CompData WIN_HOZON          = new DraveBex.FileManage.CompData(REGIST._fileMan, "WIN_HOZON", true);
				public static readonly DraveBex.FileManage.CompData WINDOW_ACCOUNT     = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_ACCOUNT", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AGREE       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AGREE", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_DISAGREE    = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_DISAGREE", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_KIYAKU      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_KIYAKU", true);
				public static readonly DraveBex.FileManage.CompData WINDOW_AGREEMENT   = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_AGREEMENT", true);
				public static readonly DraveBex.FileManage.CompData WINDOW_CHROK       = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_CHROK", true);
				public static readonly DraveBex.FileManage.CompData TEXTFIELD          = new DraveBex.FileManage.CompData(REGIST._fileMan, "TEXTFIELD", true);
				public static readonly DraveBex.FileManage.CompData WINDOW_NEWREG      = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_NEWREG", true);
				/// <summary>
				/// AREA01 through AREA08 are separate fields with no array or lookup over them.
				/// Code that picks one by number must map the number to a field itself, and adding
				/// a ninth means adding a field here.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA01      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA01", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA02      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA02", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA03      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA03", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA04      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA04", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA05      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA05", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA06      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA06", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA07      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA07", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_AREA08      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_AREA08", true);
				public static readonly DraveBex.FileManage.CompData WINDOW_SELAREA     = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_SELAREA", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CHARA       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHARA", true);
				/// <summary>
				/// CHR01 through CHR06 follow the same pattern: six independent fields, none linked
				/// to the others by the code.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BUTTON_CHR01       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHR01", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CHR02       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHR02", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CHR03       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHR03", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CHR04       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHR04", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CHR05       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHR05", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CHR06       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHR06", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_CHROK       = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_CHROK", true);
				/// <summary>
				/// COORD01 through COORD04 are likewise plain fields. Nothing here enforces that
				/// the numbering is contiguous.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BUTTON_COORD01     = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_COORD01", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_COORD02     = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_COORD02", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_COORD03     = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_COORD03", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_COORD04     = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_COORD04", true);
				public static readonly DraveBex.FileManage.CompData WINDOW_CHR         = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_CHR", true);
				public static readonly DraveBex.FileManage.CompData WINDOW_SELCHR      = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_SELCHR", true);
				public static readonly DraveBex.FileManage.CompData BUTTON_SELKEN      = new DraveBex.FileManage.CompData(REGIST._fileMan, "BUTTON_SELKEN", true);
				/// <summary>
				/// Like every entry above, this one passes true as the third CompData argument.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData WINDOW_SELKEN      = new DraveBex.FileManage.CompData(REGIST._fileMan, "WINDOW_SELKEN", true);
			}
		}
	}

}
