/*
 * Exposes one file set, addressed by the relative name "MENU/TOUR_KEKKA", through static members.
 * A single private AEFileSetManager holds the loading state, and every public property and load
 * method passes straight through to it. The nested CompList holds one CompData per component key,
 * and each is built against that same manager, so the handles and the load calls always refer to
 * one instance. CompList's initializers read the outer private field, so the first use of any
 * CompList member forces the outer class's static initialization, and the manager exists before
 * any CompData is constructed. Nothing here makes loading happen before a handle is used: callers
 * pick Load, LoadFrom or LoadSync, can check IsLoaded or IsLoading, and call Unload, each of which
 * goes unchanged to the manager.
 */
using System.Linq;
using DraveBex.FileManage;
using UnityEngine;

namespace DraveBex.FileSets.MENU
{
    /// <summary>
    /// Definition of file: `tours/MENU/TOUR_KEKKA.xml`
    /// </summary>
    internal static class TOUR_KEKKA
    {
        /// <summary>
        /// This class is to get component data from it's key.
        /// </summary>
        public static class CompList
        {
            #region Components
            /// <summary>
            /// Building this first field is what first reads _fileMan from the outer class. C# runs
            /// the outer class's static field initializers before that read, so this handle and
            /// every one below it receive the constructed manager and not a default null. Every
            /// entry in this list passes canDuplicate: true, and each passes its own field name as
            /// the key string.
            /// </summary>
            public static readonly CompData CHIP = new CompData(_fileMan, "CHIP", canDuplicate: true);
            /// <summary>
            /// CD01 through CD20 form a run of twenty keys with two-digit numbers from 01 to 20.
            /// CompData receives the quoted string, not the field name, so renaming a field keeps
            /// its key, while editing the string changes the key it carries.
            /// </summary>
            public static readonly CompData CD01 = new CompData(_fileMan, "CD01", canDuplicate: true);
            public static readonly CompData CD02 = new CompData(_fileMan, "CD02", canDuplicate: true);
            public static readonly CompData CD03 = new CompData(_fileMan, "CD03", canDuplicate: true);
            public static readonly CompData CD04 = new CompData(_fileMan, "CD04", canDuplicate: true);
            public static readonly CompData CD05 = new CompData(_fileMan, "CD05", canDuplicate: true);
            public static readonly CompData CD06 = new CompData(_fileMan, "CD06", canDuplicate: true);
            public static readonly CompData CD07 = new CompData(_fileMan, "CD07", canDuplicate: true);
            public static readonly CompData CD08 = new CompData(_fileMan, "CD08", canDuplicate: true);
            public static readonly CompData CD09 = new CompData(_fileMan, "CD09", canDuplicate: true);
            public static readonly CompData CD10 = new CompData(_fileMan, "CD10", canDuplicate: true);
            /// <summary>
            /// The run continues past 10 with the same zero-padded two-digit form, so the keys sort
            /// in numeric order as plain strings.
            /// </summary>
            public static readonly CompData CD11 = new CompData(_fileMan, "CD11", canDuplicate: true);
            public static readonly CompData CD12 = new CompData(_fileMan, "CD12", canDuplicate: true);
            public static readonly CompData CD13 = new CompData(_fileMan, "CD13", canDuplicate: true);
            public static readonly CompData CD14 = new CompData(_fileMan, "CD14", canDuplicate: true);
            public static readonly CompData CD15 = new CompData(_fileMan, "CD15", canDuplicate: true);
            public static readonly CompData CD16 = new CompData(_fileMan, "CD16", canDuplicate: true);
            public static readonly CompData CD17 = new CompData(_fileMan, "CD17", canDuplicate: true);
            public static readonly CompData CD18 = new CompData(_fileMan, "CD18", canDuplicate: true);
            public static readonly CompData CD19 = new CompData(_fileMan, "CD19", canDuplicate: true);
            public static readonly CompData CD20 = new CompData(_fileMan, "CD20", canDuplicate: true);
            /// <summary>
            /// The LOSE_ run repeats the same twenty numbers, 01 to 20, and puts the LOSE_ prefix
            /// on both the field and its key string.
            /// </summary>
            public static readonly CompData LOSE_CD01 = new CompData(_fileMan, "LOSE_CD01", canDuplicate: true);
            public static readonly CompData LOSE_CD02 = new CompData(_fileMan, "LOSE_CD02", canDuplicate: true);
            public static readonly CompData LOSE_CD03 = new CompData(_fileMan, "LOSE_CD03", canDuplicate: true);
            public static readonly CompData LOSE_CD04 = new CompData(_fileMan, "LOSE_CD04", canDuplicate: true);
            public static readonly CompData LOSE_CD05 = new CompData(_fileMan, "LOSE_CD05", canDuplicate: true);
            public static readonly CompData LOSE_CD06 = new CompData(_fileMan, "LOSE_CD06", canDuplicate: true);
            public static readonly CompData LOSE_CD07 = new CompData(_fileMan, "LOSE_CD07", canDuplicate: true);
            public static readonly CompData LOSE_CD08 = new CompData(_fileMan, "LOSE_CD08", canDuplicate: true);
            public static readonly CompData LOSE_CD09 = new CompData(_fileMan, "LOSE_CD09", canDuplicate: true);
            public static readonly CompData LOSE_CD10 = new CompData(_fileMan, "LOSE_CD10", canDuplicate: true);
            /// <summary>
            /// The field name and the key string stay identical in the LOSE_ run too, so a search
            /// for either one finds the other.
            /// </summary>
            public static readonly CompData LOSE_CD11 = new CompData(_fileMan, "LOSE_CD11", canDuplicate: true);
            public static readonly CompData LOSE_CD12 = new CompData(_fileMan, "LOSE_CD12", canDuplicate: true);
            public static readonly CompData LOSE_CD13 = new CompData(_fileMan, "LOSE_CD13", canDuplicate: true);
            public static readonly CompData LOSE_CD14 = new CompData(_fileMan, "LOSE_CD14", canDuplicate: true);
            public static readonly CompData LOSE_CD15 = new CompData(_fileMan, "LOSE_CD15", canDuplicate: true);
            public static readonly CompData LOSE_CD16 = new CompData(_fileMan, "LOSE_CD16", canDuplicate: true);
            public static readonly CompData LOSE_CD17 = new CompData(_fileMan, "LOSE_CD17", canDuplicate: true);
            public static readonly CompData LOSE_CD18 = new CompData(_fileMan, "LOSE_CD18", canDuplicate: true);
            public static readonly CompData LOSE_CD19 = new CompData(_fileMan, "LOSE_CD19", canDuplicate: true);
            public static readonly CompData LOSE_CD20 = new CompData(_fileMan, "LOSE_CD20", canDuplicate: true);
            /// <summary>
            /// The WIN_ run matches the LOSE_ and plain CD runs number for number. For each nn from
            /// 01 to 20 there are three fields, CDnn, LOSE_CDnn and WIN_CDnn, all built on the same
            /// manager.
            /// </summary>
            public static readonly CompData WIN_CD01 = new CompData(_fileMan, "WIN_CD01", canDuplicate: true);
            public static readonly CompData WIN_CD02 = new CompData(_fileMan, "WIN_CD02", canDuplicate: true);
            public static readonly CompData WIN_CD03 = new CompData(_fileMan, "WIN_CD03", canDuplicate: true);
            public static readonly CompData WIN_CD04 = new CompData(_fileMan, "WIN_CD04", canDuplicate: true);
            public static readonly CompData WIN_CD05 = new CompData(_fileMan, "WIN_CD05", canDuplicate: true);
            public static readonly CompData WIN_CD06 = new CompData(_fileMan, "WIN_CD06", canDuplicate: true);
            public static readonly CompData WIN_CD07 = new CompData(_fileMan, "WIN_CD07", canDuplicate: true);
            public static readonly CompData WIN_CD08 = new CompData(_fileMan, "WIN_CD08", canDuplicate: true);
            public static readonly CompData WIN_CD09 = new CompData(_fileMan, "WIN_CD09", canDuplicate: true);
            public static readonly CompData WIN_CD10 = new CompData(_fileMan, "WIN_CD10", canDuplicate: true);
            /// <summary>
            /// As in the other runs, the number in the field name and the number in the key string
            /// match, so WIN_CD11 carries the key "WIN_CD11".
            /// </summary>
            public static readonly CompData WIN_CD11 = new CompData(_fileMan, "WIN_CD11", canDuplicate: true);
            public static readonly CompData WIN_CD12 = new CompData(_fileMan, "WIN_CD12", canDuplicate: true);
            public static readonly CompData WIN_CD13 = new CompData(_fileMan, "WIN_CD13", canDuplicate: true);
            public static readonly CompData WIN_CD14 = new CompData(_fileMan, "WIN_CD14", canDuplicate: true);
            public static readonly CompData WIN_CD15 = new CompData(_fileMan, "WIN_CD15", canDuplicate: true);
            public static readonly CompData WIN_CD16 = new CompData(_fileMan, "WIN_CD16", canDuplicate: true);
            public static readonly CompData WIN_CD17 = new CompData(_fileMan, "WIN_CD17", canDuplicate: true);
            public static readonly CompData WIN_CD18 = new CompData(_fileMan, "WIN_CD18", canDuplicate: true);
            public static readonly CompData WIN_CD19 = new CompData(_fileMan, "WIN_CD19", canDuplicate: true);
            public static readonly CompData WIN_CD20 = new CompData(_fileMan, "WIN_CD20", canDuplicate: true);
            /// <summary>
            /// From here on the entries are single keys, not numbered runs. Each is still built
            /// with the shared manager and canDuplicate: true.
            /// </summary>
            public static readonly CompData PROVS_BASE = new CompData(_fileMan, "PROVS_BASE", canDuplicate: true);
            /// <summary>
            /// STAGE_LOSE and STAGE_WIN have no stage number and sit apart from the numbered
            /// STAGEnn entries that follow.
            /// </summary>
            public static readonly CompData STAGE_LOSE = new CompData(_fileMan, "STAGE_LOSE", canDuplicate: true);
            public static readonly CompData STAGE_WIN = new CompData(_fileMan, "STAGE_WIN", canDuplicate: true);
            /// <summary>
            /// Stages 01 to 03 each declare three keys in the same order: GIVEUP, LOSE, WIN.
            /// </summary>
            public static readonly CompData STAGE01_GIVEUP = new CompData(_fileMan, "STAGE01_GIVEUP", canDuplicate: true);
            public static readonly CompData STAGE01_LOSE = new CompData(_fileMan, "STAGE01_LOSE", canDuplicate: true);
            public static readonly CompData STAGE01_WIN = new CompData(_fileMan, "STAGE01_WIN", canDuplicate: true);
            /// <summary>
            /// Stage 02 keeps the GIVEUP, LOSE, WIN order used by stage 01, so these nine entries
            /// differ only in the two-digit stage number.
            /// </summary>
            public static readonly CompData STAGE02_GIVEUP = new CompData(_fileMan, "STAGE02_GIVEUP", canDuplicate: true);
            public static readonly CompData STAGE02_LOSE = new CompData(_fileMan, "STAGE02_LOSE", canDuplicate: true);
            public static readonly CompData STAGE02_WIN = new CompData(_fileMan, "STAGE02_WIN", canDuplicate: true);
            public static readonly CompData STAGE03_GIVEUP = new CompData(_fileMan, "STAGE03_GIVEUP", canDuplicate: true);
            public static readonly CompData STAGE03_LOSE = new CompData(_fileMan, "STAGE03_LOSE", canDuplicate: true);
            public static readonly CompData STAGE03_WIN = new CompData(_fileMan, "STAGE03_WIN", canDuplicate: true);
            /// <summary>
            /// Stage 04 declares GIVEUP, RANK and WIN. There is no STAGE04_LOSE field, so no handle
            /// with that key exists in this list.
            /// </summary>
            public static readonly CompData STAGE04_GIVEUP = new CompData(_fileMan, "STAGE04_GIVEUP", canDuplicate: true);
            public static readonly CompData STAGE04_RANK = new CompData(_fileMan, "STAGE04_RANK", canDuplicate: true);
            public static readonly CompData STAGE04_WIN = new CompData(_fileMan, "STAGE04_WIN", canDuplicate: true);
            /// <summary>
            /// This is the last entry. New keys belong inside the Components region, where
            /// CompList's static initialization builds them along with the other handles. Being
            /// static readonly, a handle cannot be reassigned after that point.
            /// </summary>
            public static readonly CompData VS_INAZMA = new CompData(_fileMan, "VS_INAZMA", canDuplicate: true);
            #endregion Components
        }

        /// <summary>
        /// This member retains the file set.<br></br>
        /// Use this to load the file by your own way.
        /// </summary>
        public static AEAuthFileSet FileSet
        { get => _fileMan.FileSet; }

        /// <summary>
        /// This member retains the file manager instance.
        /// </summary>
        public static DraveBex.FileManage.AEFileSetManager Manager
        { get => _fileMan; }

        /// <summary>
        /// Get if the file is laoded or not.
        /// </summary>
        public static bool IsLoaded
        { get => _fileMan.IsLoaded; }
        /// <summary>
        /// Get if loading is effective or not.
        /// </summary>
        public static bool IsLoading
        { get => _fileMan.IsLoading; }

        #region Methods

        /// <summary>
        /// Load file. (Auto path)
        /// </summary>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void Load(bool isErrorOnFailed = true) => _fileMan.Load(isErrorOnFailed);
        /// <summary>
        /// Load file from specified path.
        /// </summary>
        /// <param name="path">Specify the path that file is located.</param>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void LoadFrom(string path, bool isErrorOnFailed = true) => _fileMan.LoadFrom(path, isErrorOnFailed);
        /// <summary>
        /// Load file synchronously. (Auto path)
        /// </summary>
        /// <param name="isErrorOnFailed">Throw error if load is failed.</param>
        public static void LoadSync(bool isErrorOnFailed = true) => _fileMan.LoadSync(isErrorOnFailed);

        /// <summary>
        /// Unload file.
        /// </summary>
        public static void Unload() => _fileMan.Unload();

        #endregion Methods

        /// <summary>
        /// This member retains the file manager instance.
        /// This is internal class.<br></br>
        /// We highly recommend to use static class from `DraveBex.FileSets.MENU`<br></br> 
        /// that has the same name as this manager's file name.
        /// </summary>
        private static DraveBex.FileManage.AEFileSetManager _fileMan = new DraveBex.FileManage.AEFileSetManager("MENU/TOUR_KEKKA");
    }
}
