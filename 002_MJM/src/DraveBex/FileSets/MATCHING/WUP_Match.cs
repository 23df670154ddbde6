/*
 * Gives a fixed static handle on the "MATCHING/WUP_MATCH" file set, forwarding every call to one
 * shared AEFileSetManager; CompList binds its single component to that manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MATCHING
{
	internal static class WUP_MATCH
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("MATCHING/WUP_MATCH");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			/// <summary>
			/// Unlike several sibling classes, the entry name does not repeat the class name; it
			/// passes "EVENT_MATCH" to CompData.
			/// </summary>
			public static readonly CompData EVENT_MATCH = new CompData( _fileMan, "EVENT_MATCH", true );
		}
	}
}
