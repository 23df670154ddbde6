/*
 * Static access point for the "MATCHING/TOUR_STG" file set. All load, unload and state members
 * forward to a single AEFileSetManager, and CompList binds two named components to it.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MATCHING
{
	internal static class TOUR_STG
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("MATCHING/TOUR_STG");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		/// <summary>
		/// Forwards like Load and differs from it only in which manager method it calls.
		/// </summary>
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			public static readonly CompData TOUR_MATCH = new CompData( _fileMan, "TOUR_MATCH", true );
			public static readonly CompData TOUR_STAGE = new CompData( _fileMan, "TOUR_STAGE", true );
		}
	}
}
