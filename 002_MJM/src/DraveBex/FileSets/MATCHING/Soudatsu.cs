/*
 * Wraps the "MATCHING/SOUDATSU" file set in static members that forward to one AEFileSetManager,
 * so its load state is shared program-wide. CompList binds nine named components to that manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.MATCHING
{
	internal static class SOUDATSU
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("MATCHING/SOUDATSU");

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
			/// The six INZM_ entries each carry two digits in their names and are separate fields.
			/// Code choosing one by those digits must map to the field itself, since nothing here
			/// builds them by index.
			/// </summary>
			public static readonly CompData INZM_0_1 = new CompData( _fileMan, "INZM_0_1", true );
			public static readonly CompData INZM_0_2 = new CompData( _fileMan, "INZM_0_2", true );
			public static readonly CompData INZM_1_2 = new CompData( _fileMan, "INZM_1_2", true );
			public static readonly CompData INZM_1_3 = new CompData( _fileMan, "INZM_1_3", true );
			public static readonly CompData INZM_2_3 = new CompData( _fileMan, "INZM_2_3", true );
			public static readonly CompData INZM_3_0 = new CompData( _fileMan, "INZM_3_0", true );
			/// <summary>
			/// Has the class's own name and is reached as SOUDATSU.CompList.SOUDATSU.
			/// </summary>
			public static readonly CompData SOUDATSU = new CompData( _fileMan, "SOUDATSU", true );
			public static readonly CompData SOUDATSU_ALL = new CompData( _fileMan, "SOUDATSU_ALL", true );
			public static readonly CompData SOUDATSU_SP = new CompData( _fileMan, "SOUDATSU_SP", true );
		}
	}
}
