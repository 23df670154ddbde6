/*
 * Exposes the "CASINO/CASINO_CMN" file set through a static facade over a single AEFileSetManager.
 * Every property and method passes straight through to that manager, including isErrorOnFailed,
 * which defaults to true. CompList declares the set's components as CompData handles made with
 * that manager, each with the flag true. Other casino sets, such as CASINO_MENU, hold their own
 * managers, so entries with similar names there do not refer to this set.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.CASINO
{
	/// <summary>
	/// Auto Generated File: Do Not Modify!
	/// </summary>
	internal static class CASINO_CMN
	{
		/// <summary>
		/// Created once, with the set path as its only argument. All members and CompList entries
		/// here read this field.
		/// </summary>
		private static readonly AEFileSetManager _fileMan = new AEFileSetManager( "CASINO/CASINO_CMN" );
		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }
		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }


		/// <summary>
		/// Auto Generated Component: Do Not Modify!
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// Button entries share the BTN_ prefix. BTN_AUTO and BTN_AUTO_OFF are two distinct
			/// components rather than two states of one handle.
			/// </summary>
			public static readonly CompData BOTTOMBAR = new CompData( _fileMan, "BOTTOMBAR", true );
			public static readonly CompData BTN_AUTO = new CompData( _fileMan, "BTN_AUTO", true );
			public static readonly CompData BTN_AUTO_OFF = new CompData( _fileMan, "BTN_AUTO_OFF", true );
			public static readonly CompData BTN_BET = new CompData( _fileMan, "BTN_BET", true );
			public static readonly CompData BTN_CENTER = new CompData( _fileMan, "BTN_CENTER", true );
			public static readonly CompData BTN_COLLECT = new CompData( _fileMan, "BTN_COLLECT", true );
			public static readonly CompData BTN_DOUBLEUP = new CompData( _fileMan, "BTN_DOUBLEUP", true );
			public static readonly CompData BTN_DRAW = new CompData( _fileMan, "BTN_DRAW", true );
			public static readonly CompData BTN_EXIT = new CompData( _fileMan, "BTN_EXIT", true );
			public static readonly CompData BTN_LEFT = new CompData( _fileMan, "BTN_LEFT", true );
			public static readonly CompData BTN_MENU = new CompData( _fileMan, "BTN_MENU", true );
			public static readonly CompData BTN_RIGHT = new CompData( _fileMan, "BTN_RIGHT", true );
			public static readonly CompData BTN_SPIN = new CompData( _fileMan, "BTN_SPIN", true );
			/// <summary>
			/// The string is passed exactly as written, so the field name and the component name
			/// stay identical.
			/// </summary>
			public static readonly CompData BOUNS_DOUBLE = new CompData( _fileMan, "BOUNS_DOUBLE", true );
			public static readonly CompData SELNOLIX = new CompData( _fileMan, "SELNOLIX", true );
			public static readonly CompData JOKERS_DOUBLE = new CompData( _fileMan, "JOKERS_DOUBLE", true );
			public static readonly CompData JOKERS_WILD = new CompData( _fileMan, "JOKERS_WILD", true );
			public static readonly CompData MAIN = new CompData( _fileMan, "MAIN", true );
			public static readonly CompData MAINTENANCE = new CompData( _fileMan, "MAINTENANCE", true );
			/// <summary>
			/// TIME_TO_SPIN_ uses the suffixes D, E, R and W. CASINO_MENU's BTN_SPIN_ entries use
			/// the same letters, but they belong to that set's manager.
			/// </summary>
			public static readonly CompData TIME_TO_SPIN_D = new CompData( _fileMan, "TIME_TO_SPIN_D", true );
			public static readonly CompData TIME_TO_SPIN_E = new CompData( _fileMan, "TIME_TO_SPIN_E", true );
			public static readonly CompData TIME_TO_SPIN_R = new CompData( _fileMan, "TIME_TO_SPIN_R", true );
			public static readonly CompData TIME_TO_SPIN_W = new CompData( _fileMan, "TIME_TO_SPIN_W", true );
			/// <summary>
			/// TITLE_CHANCE is the last entry. Adding one here changes no other entry, since each
			/// is built independently from the same manager.
			/// </summary>
			public static readonly CompData TITLE_CHANCE = new CompData( _fileMan, "TITLE_CHANCE", true );
		}
	}
}
