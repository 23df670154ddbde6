/*
 * Static front for the "MATCHING/JAPANMAP" file set: every member delegates to the single
 * AEFileSetManager in _fileMan, and CompList binds five named components to it.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MATCHING
{
	internal static class JAPANMAP
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("MATCHING/JAPANMAP");

		public static AEAuthFileSet FileSet { get { return _fileMan.FileSet; } }
		public static AEFileSetManager Manager { get { return _fileMan; } }

		public static bool IsLoaded { get { return _fileMan.IsLoaded; } }
		public static bool IsLoading { get { return _fileMan.IsLoading; } }
		public static void Load( bool isErrorOnFailed = true ) { _fileMan.Load( isErrorOnFailed ); }
		public static void LoadFrom( string path, bool isErrorOnFailed = true ) { _fileMan.LoadFrom( path, isErrorOnFailed ); }
		public static void LoadSync( bool isErrorOnFailed = true ) { _fileMan.LoadSync( isErrorOnFailed ); }
		/// <summary>
		/// Goes through the same shared manager, so it affects every user of this file set, not
		/// only the caller.
		/// </summary>
		public static void Unload() { _fileMan.Unload(); }

		//■■　ファイル内に含まれるリソースコンポーネント　■■

		public static class CompList
		{
			/// <summary>
			/// The entries here are not in alphabetical order. Static initializers run in text
			/// order, so KAISHI's CompData is built first.
			/// </summary>
			public static readonly CompData KAISHI = new CompData( _fileMan, "KAISHI", true );
			public static readonly CompData ENTRY_COUNT = new CompData( _fileMan, "ENTRY_COUNT", true );
			public static readonly CompData KENSAKU = new CompData( _fileMan, "KENSAKU", true );
			public static readonly CompData JAPAN_LOOP = new CompData( _fileMan, "JAPAN_LOOP", true );
			public static readonly CompData JAPAN_OPENING = new CompData( _fileMan, "JAPAN_OPENING", true );
		}
	}
}
