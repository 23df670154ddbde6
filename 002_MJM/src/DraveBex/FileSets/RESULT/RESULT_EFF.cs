/*
 * Exposes the "RESULT/RESULT_EFF" file set through a static class that owns one AEFileSetManager
 * and forwards every call to it. Callers start loading with Load, LoadSync or LoadFrom, check
 * IsLoaded or IsLoading, and read FileSet, while Unload goes to the same manager. The nested
 * CompList holds fifty-four CompData entries in six numbered families, each built with that
 * manager and a name string. All state lives in the manager, so anyone holding Manager sees and
 * acts on the same state as these static members.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.RESULT
{
	internal static class RESULT_EFF
	{
		/// <summary>
		/// Created once, when the class is first used. Every member below, including each CompList
		/// entry, reads this same field, so they all share one load state.
		/// </summary>
		private static AEFileSetManager _fileMan = new AEFileSetManager("RESULT/RESULT_EFF");

		public static AEAuthFileSet FileSet
		{
			get
			{
				return _fileMan.FileSet;
			}
		}

		/// <summary>
		/// Returns the same field the other members use, so calls made through it act on the state
		/// these wrappers report.
		/// </summary>
		public static AEFileSetManager Manager
		{
			get
			{
				return RESULT_EFF._fileMan;
			}
		}

		/// <summary>
		/// Read from the manager on each access and never cached here, so the value can differ
		/// between two reads.
		/// </summary>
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

		/// <summary>
		/// Passes isErrorOnFailed through untouched. The default is true, so a caller must pass
		/// false explicitly to give the manager the other setting.
		/// </summary>
		public static void Load(bool isErrorOnFailed = true)
		{
			_fileMan.Load(isErrorOnFailed);
		}

		/// <summary>
		/// The path reaches the manager exactly as given, with no check here for null or empty
		/// values.
		/// </summary>
		public static void LoadFrom(string path, bool isErrorOnFailed = true)
		{
			_fileMan.LoadFrom(path, isErrorOnFailed);
		}

		/// <summary>
		/// Takes the same flag with the same default as Load, but calls the manager's LoadSync
		/// instead.
		/// </summary>
		public static void LoadSync(bool isErrorOnFailed = true)
		{
			_fileMan.LoadSync(isErrorOnFailed);
		}

		/// <summary>
		/// Only forwards to the manager. Nothing in this class is reset, and the readonly CompList
		/// entries are not rebuilt.
		/// </summary>
		public static void Unload()
		{
			_fileMan.Unload();
		}

		/// <summary>
		/// These fields are readonly and set once, when CompList is first touched. Reading _fileMan
		/// runs the outer initializer first, so no entry receives null.
		/// </summary>
		public static class CompList
		{
			/// <summary>
			/// Four entries, numbered 1 to 4, so the number in the family name matches its count,
			/// as with the 8 and 16 families below. CompData receives the string, not the field
			/// name.
			/// </summary>
			public static readonly CompData LIGHT_4_MOVE_1 = new CompData(_fileMan, "LIGHT_4_MOVE_1", true);
			public static readonly CompData LIGHT_4_MOVE_2 = new CompData(_fileMan, "LIGHT_4_MOVE_2", true);
			public static readonly CompData LIGHT_4_MOVE_3 = new CompData(_fileMan, "LIGHT_4_MOVE_3", true);
			public static readonly CompData LIGHT_4_MOVE_4 = new CompData(_fileMan, "LIGHT_4_MOVE_4", true);
			/// <summary>
			/// Eight entries, numbered 1 to 8. There is no array, so code that picks one by index
			/// must map the number to the field itself.
			/// </summary>
			public static readonly CompData LIGHT_8_MOVE_1 = new CompData(_fileMan, "LIGHT_8_MOVE_1", true);
			public static readonly CompData LIGHT_8_MOVE_2 = new CompData(_fileMan, "LIGHT_8_MOVE_2", true);
			public static readonly CompData LIGHT_8_MOVE_3 = new CompData(_fileMan, "LIGHT_8_MOVE_3", true);
			public static readonly CompData LIGHT_8_MOVE_4 = new CompData(_fileMan, "LIGHT_8_MOVE_4", true);
			public static readonly CompData LIGHT_8_MOVE_5 = new CompData(_fileMan, "LIGHT_8_MOVE_5", true);
			public static readonly CompData LIGHT_8_MOVE_6 = new CompData(_fileMan, "LIGHT_8_MOVE_6", true);
			public static readonly CompData LIGHT_8_MOVE_7 = new CompData(_fileMan, "LIGHT_8_MOVE_7", true);
			public static readonly CompData LIGHT_8_MOVE_8 = new CompData(_fileMan, "LIGHT_8_MOVE_8", true);
			/// <summary>
			/// Sixteen entries. For example, the tenth step is LIGHT_16_MOVE_10, whose string ends
			/// in the same number as the field.
			/// </summary>
			public static readonly CompData LIGHT_16_MOVE_1 = new CompData(_fileMan, "LIGHT_16_MOVE_1", true);
			public static readonly CompData LIGHT_16_MOVE_2 = new CompData(_fileMan, "LIGHT_16_MOVE_2", true);
			public static readonly CompData LIGHT_16_MOVE_3 = new CompData(_fileMan, "LIGHT_16_MOVE_3", true);
			public static readonly CompData LIGHT_16_MOVE_4 = new CompData(_fileMan, "LIGHT_16_MOVE_4", true);
			public static readonly CompData LIGHT_16_MOVE_5 = new CompData(_fileMan, "LIGHT_16_MOVE_5", true);
			public static readonly CompData LIGHT_16_MOVE_6 = new CompData(_fileMan, "LIGHT_16_MOVE_6", true);
			public static readonly CompData LIGHT_16_MOVE_7 = new CompData(_fileMan, "LIGHT_16_MOVE_7", true);
			public static readonly CompData LIGHT_16_MOVE_8 = new CompData(_fileMan, "LIGHT_16_MOVE_8", true);
			public static readonly CompData LIGHT_16_MOVE_9 = new CompData(_fileMan, "LIGHT_16_MOVE_9", true);
			public static readonly CompData LIGHT_16_MOVE_10 = new CompData(_fileMan, "LIGHT_16_MOVE_10", true);
			public static readonly CompData LIGHT_16_MOVE_11 = new CompData(_fileMan, "LIGHT_16_MOVE_11", true);
			public static readonly CompData LIGHT_16_MOVE_12 = new CompData(_fileMan, "LIGHT_16_MOVE_12", true);
			public static readonly CompData LIGHT_16_MOVE_13 = new CompData(_fileMan, "LIGHT_16_MOVE_13", true);
			public static readonly CompData LIGHT_16_MOVE_14 = new CompData(_fileMan, "LIGHT_16_MOVE_14", true);
			public static readonly CompData LIGHT_16_MOVE_15 = new CompData(_fileMan, "LIGHT_16_MOVE_15", true);
			public static readonly CompData LIGHT_16_MOVE_16 = new CompData(_fileMan, "LIGHT_16_MOVE_16", true);
			/// <summary>
			/// A second run of sixteen entries with the LINE_ prefix, numbered 1 to 16 just like
			/// the LIGHT_16 family.
			/// </summary>
			public static readonly CompData LINE_LIGHT_16_MOVE_1 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_1", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_2 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_2", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_3 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_3", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_4 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_4", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_5 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_5", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_6 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_6", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_7 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_7", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_8 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_8", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_9 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_9", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_10 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_10", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_11 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_11", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_12 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_12", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_13 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_13", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_14 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_14", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_15 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_15", true);
			public static readonly CompData LINE_LIGHT_16_MOVE_16 = new CompData(_fileMan, "LINE_LIGHT_16_MOVE_16", true);
			/// <summary>
			/// Eight entries with no count in the name, numbered 1 to 8.
			/// </summary>
			public static readonly CompData LIGHT_MOVE_1 = new CompData(_fileMan, "LIGHT_MOVE_1", true);
			public static readonly CompData LIGHT_MOVE_2 = new CompData(_fileMan, "LIGHT_MOVE_2", true);
			public static readonly CompData LIGHT_MOVE_3 = new CompData(_fileMan, "LIGHT_MOVE_3", true);
			public static readonly CompData LIGHT_MOVE_4 = new CompData(_fileMan, "LIGHT_MOVE_4", true);
			public static readonly CompData LIGHT_MOVE_5 = new CompData(_fileMan, "LIGHT_MOVE_5", true);
			public static readonly CompData LIGHT_MOVE_6 = new CompData(_fileMan, "LIGHT_MOVE_6", true);
			public static readonly CompData LIGHT_MOVE_7 = new CompData(_fileMan, "LIGHT_MOVE_7", true);
			public static readonly CompData LIGHT_MOVE_8 = new CompData(_fileMan, "LIGHT_MOVE_8", true);
			/// <summary>
			/// Only two entries, and they end the list. With the families above they make
			/// fifty-four.
			/// </summary>
			public static readonly CompData LIGHT_TOUR_MOVE_1 = new CompData(_fileMan, "LIGHT_TOUR_MOVE_1", true);
			public static readonly CompData LIGHT_TOUR_MOVE_2 = new CompData(_fileMan, "LIGHT_TOUR_MOVE_2", true);
		}
	}
}
