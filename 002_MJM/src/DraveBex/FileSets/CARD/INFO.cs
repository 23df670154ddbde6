/*
 * Exposes the "CARD/INFO" file set through its own AEFileSetManager, with every property and
 * method forwarding to that manager. CompList holds two CompData handles. BINGO and CHALLENGE
 * share their names with entries in CHALLENGE.CompList, but they are bound to this set's manager,
 * so they are separate handles on a different set.
 */
using DraveBex.FileManage;

namespace DraveBex.FileSets.CARD
{
	/// <summary>
	/// Auto Generated File: Do Not Modify!
	/// </summary>
	internal static class INFO
	{
		private static readonly AEFileSetManager _fileMan = new AEFileSetManager( "CARD/INFO" );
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
			public static readonly CompData BINGO = new CompData( _fileMan, "BINGO", true );
			public static readonly CompData CHALLENGE = new CompData( _fileMan, "CHALLENGE", true );
		}
	}
}
