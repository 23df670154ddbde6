/*
 * Gives static access to the "RESULT/SAIKYO" file set. One AEFileSetManager is built on first use,
 * the properties and the load and unload methods forward to it, and CompList ties two CompData
 * entries to that same manager.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	internal static class SAIKYO
	{
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/SAIKYO");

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
				return SAIKYO._fileMan;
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
			/// Both entries pass the same manager, their literal name and true, so both refer to
			/// whatever load state that one manager holds.
			/// </summary>
			public static readonly CompData KOKAKU = new CompData(_fileMan, "KOKAKU", true);
			public static readonly CompData SHOKAKU = new CompData(_fileMan, "SHOKAKU", true);
		}
	}
}
