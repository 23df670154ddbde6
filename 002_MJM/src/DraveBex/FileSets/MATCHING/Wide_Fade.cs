/*
 * Static handle on the "MATCHING/WIDE_FADE" file set: every member forwards to one
 * AEFileSetManager, and CompList binds the single MATCH_FADE component to it.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MATCHING
{
	internal static class WIDE_FADE
	{
		/// <summary>
		/// Exposed by Manager, so code outside this class can drive this same instance directly.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("MATCHING/WIDE_FADE");

		/// <summary>
		/// Fetched from the manager on each read, so callers get whatever the manager holds at that
		/// moment.
		/// </summary>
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
			public static readonly CompData MATCH_FADE = new CompData( _fileMan, "MATCH_FADE", true );
		}
	}
}
