/*
 * Static accessor for the "MATCHING/COMPLETE" file set; all members forward to one
 * AEFileSetManager, and CompList binds three named components to it.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MATCHING
{
	internal static class COMPLETE
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("MATCHING/COMPLETE");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		/// <summary>
		/// Both flags are read from the manager on each access rather than stored here, so they
		/// also track any load or unload started through Manager.
		/// </summary>
		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			public static readonly CompData KAISHI = new CompData( _fileMan, "KAISHI", true );
			/// <summary>
			/// KAISHI and KAISHI_OFFLINE are separate entries. KAISHI also appears in
			/// JAPANMAP.CompList, where it is bound to a different manager.
			/// </summary>
			public static readonly CompData KAISHI_OFFLINE = new CompData( _fileMan, "KAISHI_OFFLINE", true );
			public static readonly CompData TITLE = new CompData( _fileMan, "TITLE", true );
		}
	}
}
