/*
 * Exposes the "CASINO/CASINO_MENU" file set through a static facade whose properties and methods
 * all forward to its own AEFileSetManager. Load, LoadFrom, LoadSync and Unload pass their
 * arguments through unchanged. CompList names this set's menu components as CompData handles tied
 * to that manager, so they load and unload together with this set and apart from CASINO_CMN.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.CASINO
{
	/// <summary>
	/// Auto Generated File: Do Not Modify!
	/// </summary>
	internal static class CASINO_MENU
	{
		/// <summary>
		/// This manager is separate from CASINO_CMN's, even though both sets share the CASINO
		/// folder in their paths.
		/// </summary>
		private static readonly AEFileSetManager _fileMan = new AEFileSetManager( "CASINO/CASINO_MENU" );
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
			/// Entries are bound to this set's manager, so they belong to CASINO_MENU even where
			/// their names look like CASINO_CMN ones, such as BTN_SELNOLIX next to SELNOLIX.
			/// </summary>
			public static readonly CompData BET_MENU = new CompData( _fileMan, "BET_MENU", true );
			/// <summary>
			/// The BTN_BET_ entries pair with the game buttons below: SELNOLIX and POKER, SLOT,
			/// plus BTN_JOKERS and BTN_JOKERS_DOUBLE. Each is a separate component name.
			/// </summary>
			public static readonly CompData BTN_BET_SELNOLIX = new CompData( _fileMan, "BTN_BET_SELNOLIX", true );
			public static readonly CompData BTN_BET_POKER = new CompData( _fileMan, "BTN_BET_POKER", true );
			public static readonly CompData BTN_BET_SLOT = new CompData( _fileMan, "BTN_BET_SLOT", true );
			public static readonly CompData BTN_SELNOLIX = new CompData( _fileMan, "BTN_SELNOLIX", true );
			public static readonly CompData BTN_JOKERS = new CompData( _fileMan, "BTN_JOKERS", true );
			public static readonly CompData BTN_JOKERS_DOUBLE = new CompData( _fileMan, "BTN_JOKERS_DOUBLE", true );
			public static readonly CompData BTN_RANKING = new CompData( _fileMan, "BTN_RANKING", true );
			/// <summary>
			/// BTN_SPIN_D, _E, _R and _W carry the same letter suffixes as CASINO_CMN's
			/// TIME_TO_SPIN_ entries.
			/// </summary>
			public static readonly CompData BTN_SPIN_D = new CompData( _fileMan, "BTN_SPIN_D", true );
			public static readonly CompData BTN_SPIN_E = new CompData( _fileMan, "BTN_SPIN_E", true );
			public static readonly CompData BTN_SPIN_R = new CompData( _fileMan, "BTN_SPIN_R", true );
			public static readonly CompData BTN_SPIN_W = new CompData( _fileMan, "BTN_SPIN_W", true );
			public static readonly CompData HELP_BTN = new CompData( _fileMan, "HELP_BTN", true );
			/// <summary>
			/// CASINO_MAIN_MENU is distinct from CASINO_CMN's MAIN, because each is bound to a
			/// different manager.
			/// </summary>
			public static readonly CompData CASINO_MAIN_MENU = new CompData( _fileMan, "CASINO_MAIN_MENU", true );
		}
	}
}
