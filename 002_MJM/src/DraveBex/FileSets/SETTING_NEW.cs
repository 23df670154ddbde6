/*
 * Gives the "MENU/SETTING_NEW" file set the same static facade as the other MENU sets: FileSet,
 * IsLoaded, IsLoading and the load and unload methods all forward to one private AEFileSetManager.
 * CompList holds a CompData for each named component, each built from that manager and a name
 * string. Reading any CompList entry first runs SETTING_NEW's static initializer through the
 * SETTING_NEW._fileMan reference, so the manager is constructed before the first CompData. The
 * flat list mixes several name prefixes, but the code gives them no grouping beyond the strings
 * themselves.
 */
namespace DraveBex.FileSets
{
	namespace MENU
	{
		/// <summary>
		/// Internal and static: one shared manager per application, reachable only within this
		/// assembly.
		/// </summary>
		internal static class SETTING_NEW
		{
			/// <summary>
			/// Nothing is cached here, so each read of FileSet, IsLoaded or IsLoading asks the
			/// manager afresh.
			/// </summary>
			public static AEAuthFileSet FileSet => _fileMan.FileSet;
			public static DraveBex.FileManage.AEFileSetManager Manager => _fileMan;
			public static bool IsLoaded => _fileMan.IsLoaded;
			public static bool IsLoading => _fileMan.IsLoading;
			/// <summary>
			/// Load and LoadSync differ only in which manager method they call. Both forward
			/// isErrorOnFailed, which defaults to true, and this class adds no waiting, locking or
			/// state checks.
			/// </summary>
			public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
			/// <summary>
			/// The path argument reaches the manager exactly as given, with no validation here.
			/// </summary>
			public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
			public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);
			/// <summary>
			/// After Unload the CompData entries still exist, because they are static readonly and
			/// were created independently of loading.
			/// </summary>
			public static void Unload() => _fileMan.Unload();

			/// <summary>
			/// The name combines the MENU namespace and the class name. The field is not readonly,
			/// but the entries below were constructed with the instance present at that time, so
			/// replacing it later would not update them.
			/// </summary>
			private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("MENU/SETTING_NEW");
			
			/// <summary>
			/// Fields are initialized once, top to bottom, when CompList is first accessed. Because
			/// every entry is readonly, none can be swapped afterwards.
			/// </summary>
			public static class CompList
			{
				/// <summary>
				/// Each string matches its field name character for character. Renaming a field
				/// leaves the string passed to CompData unchanged.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BTN_BACK                           = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_BACK", true);
				public static readonly DraveBex.FileManage.CompData BTN_CLOSE                          = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_CLOSE", true);
				public static readonly DraveBex.FileManage.CompData BTN_GREEN_LARGE                    = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_GREEN_LARGE", true);
				public static readonly DraveBex.FileManage.CompData CHECKBOX                           = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "CHECKBOX", true);
				public static readonly DraveBex.FileManage.CompData CHECKBOX_DISABLE                   = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "CHECKBOX_DISABLE", true);
				public static readonly DraveBex.FileManage.CompData BTN_GREEN                          = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_GREEN", true);
				public static readonly DraveBex.FileManage.CompData BTN_RED                            = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_RED", true);
				public static readonly DraveBex.FileManage.CompData CONFIRM_WINDOW                     = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "CONFIRM_WINDOW", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL                         = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_DORAHYOUJI              = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_DORAHYOUJI", true);
				/// <summary>
				/// Some components come as a base entry and an _OFF entry. Each is its own field,
				/// so code that switches between the two must reference both, since nothing here
				/// pairs them.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_DORAHYOUJI_OFF          = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_DORAHYOUJI_OFF", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_DORAMEKURI              = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_DORAMEKURI", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_GODHAND                 = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_GODHAND", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_GOODPAI                 = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_GOODPAI", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_JIKKYO                  = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_JIKKYO", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_RAKURAI                 = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_RAKURAI", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_SAFEPAI                 = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_SAFEPAI", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_SAFEPAI_OFF             = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_SAFEPAI_OFF", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_SPVOICE                 = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_SPVOICE", true);
				/// <summary>
				/// The _ALL entry is likewise a separate field beside BTN_DETAIL_SPVOICE, with no
				/// link between them in this code.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_SPVOICE_ALL             = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_SPVOICE_ALL", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_TAKU                    = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_TAKU", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_TAKU_OFF                = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_TAKU_OFF", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_VIBRATION               = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_VIBRATION", true);
				public static readonly DraveBex.FileManage.CompData BTN_DETAIL_VOICE                   = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_DETAIL_VOICE", true);
				public static readonly DraveBex.FileManage.CompData BTN_ETC_NICKNAME_HIDE              = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_ETC_NICKNAME_HIDE", true);
				public static readonly DraveBex.FileManage.CompData BTN_ETC_NICKNAME_SHOW              = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_ETC_NICKNAME_SHOW", true);
				/// <summary>
				/// BTN_INDEX_ entries sit in the same flat class as the BTN_DETAIL_ and BTN_ETC_
				/// ones. The prefixes exist only in the names.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_ETC_NICKNAME             = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_ETC_NICKNAME", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_DORAHYOUJI      = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_DORAHYOUJI", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_DORAMEKURI      = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_DORAMEKURI", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_DOUHAI          = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_DOUHAI", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_EVENTTAKU       = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_EVENTTAKU", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_GODHAND         = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_GODHAND", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_GOODPAI         = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_GOODPAI", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_JIKKYO          = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_JIKKYO", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_JIKKYO_VOICE    = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_JIKKYO_VOICE", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_KAISETSU_VOICE  = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_KAISETSU_VOICE", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_RAKURAI         = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_RAKURAI", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_SPVOICE         = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_SPVOICE", true);
				public static readonly DraveBex.FileManage.CompData BTN_INDEX_SETTINGS_VIBRATION       = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "BTN_INDEX_SETTINGS_VIBRATION", true);
				/// <summary>
				/// The MENU_ entries are ordinary CompData fields built exactly like the buttons,
				/// with the same manager and true as the third argument.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData MENU_ADDON                         = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "MENU_ADDON", true);
				public static readonly DraveBex.FileManage.CompData MENU_DETAIL                        = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "MENU_DETAIL", true);
				public static readonly DraveBex.FileManage.CompData MENU_REC                           = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "MENU_REC", true);
				public static readonly DraveBex.FileManage.CompData MENU_TOP                           = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "MENU_TOP", true);
				public static readonly DraveBex.FileManage.CompData MENU_VOLUME                        = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "MENU_VOLUME", true);
				/// <summary>
				/// WINDOW does not clash with the class name SETTING_NEW, so the short form
				/// SETTING_NEW._fileMan still resolves inside CompList.
				/// </summary>
				public static readonly DraveBex.FileManage.CompData WINDOW                             = new DraveBex.FileManage.CompData(SETTING_NEW._fileMan, "WINDOW", true);
			}
		}
	}

}
