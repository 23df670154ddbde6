/*
 * Wraps one AEFileSetManager built for "RESULT/RESULTBG" in a static facade. Every property and
 * every load or unload call forwards to that single shared instance, and CompList binds one
 * CompData entry to it.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	internal static class RESULTBG
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/RESULTBG");

		public static AEAuthFileSet FileSet
		{
			get
			{
				return _fileMan.FileSet;
			}
		}

		public static AEFileSetManager Manager
		{
			get
			{
				return RESULTBG._fileMan;
			}
		}

		public static bool IsLoaded
		{
			get
			{
				return _fileMan.IsLoaded;
			}
		}

		public static bool IsLoading
		{
			get
			{
				return _fileMan.IsLoading;
			}
		}

		public static void Load(bool isErrorOnFailed = true)
		{
			_fileMan.Load(isErrorOnFailed);
		}

		public static void LoadFrom(string path, bool isErrorOnFailed = true)
		{
			_fileMan.LoadFrom(path, isErrorOnFailed);
		}

		public static void LoadSync(bool isErrorOnFailed = true)
		{
			_fileMan.LoadSync(isErrorOnFailed);
		}

		public static void Unload()
		{
			_fileMan.Unload();
		}

		public static class CompList
		{
			/// <summary>
			/// CompList's initializer reads _fileMan, which runs the outer class's field
			/// initializer first, so the manager passed here has already been constructed.
			/// </summary>
			public static readonly CompData RESULT_BG = new CompData(_fileMan, "RESULT_BG", true);
		}
	}
}
