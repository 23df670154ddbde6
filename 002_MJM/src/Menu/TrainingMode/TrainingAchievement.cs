/*
 * Tracks per-step training progress for three training books and caches each book's loaded chapter
 * data for the menu. AchievementInfo keeps a dictionary keyed by (chapter, step) whose fields only
 * ever grow, and persists it through LocalStorage as a hashtable holding an achieve_data_list
 * array. GlobalTrainingStatus holds one AchievementInfo per book and chooses among them with
 * CurrentTrainingBook, so that property must be set before Achievement, LoadChapterData or
 * GetCurrentTrainingDataOnDB are used. SetupOnMainMenu loads or creates every save file. Chapter
 * data comes either from the per-book cache or from a coroutine that fills that cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MJM;
using Training;

namespace Menu.TrainingMode
{
    /*! 達成状況を保持します */
    public class AchievementInfo
    {
        /// <summary>
        /// Storage path passed to LocalStorage; it is fixed at construction, so each instance reads
        /// and writes exactly one file.
        /// </summary>
        readonly string m_save_path;
		/// <summary>
		/// Progress per (chapter, step) key; Load replaces it wholesale, and otherwise only
		/// TryUpdateStatus changes it.
		/// </summary>
		private Dictionary<Prj.Tuple<int, int>, AchieveData> m_achieve_list
            = new Dictionary<Prj.Tuple<int, int>, AchieveData>();

        public AchievementInfo(string in_save_path)
        {
            m_save_path = in_save_path;
        }
		/// <summary>
		/// Private, so every usable instance is built with a save path.
		/// </summary>
		private AchievementInfo()
		{
		}

		/*! 初期化後、データが取得できる前に呼んで Dictionary に埋めておく */
        public void TryFillAchievementsOfAllChapter(List<Training.ChapterData> in_chapter_data_list)
        {
            // A null list does nothing; otherwise every step gets an entry, including a step with
            // no quiz or practice pages (count 0).
            if (in_chapter_data_list == null) return;

			foreach (var chapter_data in in_chapter_data_list)
			{
				foreach (var step_data in chapter_data.m_step_list)
				{
                    // 問題の存在判定
					int count = 0;
					foreach (var page_data in step_data.m_page_list)
					{
						// Only pages that can be attempted are counted, and text pages are
						// ignored; a step with two quiz pages and one practice page yields 3.
						if (page_data.Tag == Training.Util.TrainingDataTag.STEP_QUIZ
                            || page_data.Tag == Training.Util.TrainingDataTag.STEP_PRACTICE)
                        {
                            count++;
                        }
					}

					// Goes through the max-merge, so an existing entry keeps its status and
					// success count and only has its challenge number raised to at least the page
					// count.
					TryUpdateStatus(step_data.m_chapter_num, step_data.m_step_num,
                                    new AchieveData(AchieveStat.NONE, count, 0));
				}
			}
        }

        /// <summary>
        /// A missing key reports NONE, the same as a registered step that has not been attempted.
        /// </summary>
        public AchieveStat GetStatus(int in_chapter, int in_step)
        {
            AchieveData wok;
			if (m_achieve_list.TryGetValue(new Prj.Tuple<int, int>(in_chapter, in_step), out wok))
            {
                return wok.Stat;
            }
            return AchieveStat.NONE;
        }

        public bool TryUpdateStatusAndSave(int in_chapter, int in_step, AchieveData in_data,
                                           List<Training.ChapterData> in_chapter_data_list)
        {
            // Nothing is written to storage when the merge changes no field.
            bool updated = TryUpdateStatus(in_chapter, in_step, in_data);
            if (updated)
            {
                // Refilling after the update ensures every step of every chapter has an entry
                // before the whole dictionary is saved.
                TryFillAchievementsOfAllChapter(in_chapter_data_list);
                Save();
            }
            return updated;
        }

        public void Save()
        {
            // The full dictionary is serialized on each save.
            Hashtable save_data = ToJSONObject(m_achieve_list);
            LocalStorage.Write(m_save_path, save_data);
        }

        public bool IsSaveFileExist()
        {
            return LocalStorage.Exist(m_save_path);
        }

		public void Load()
		{
            // Without a save file, the entries already in memory are left unchanged.
            if (!IsSaveFileExist()) return;

            m_achieve_list.Clear();

            var json = LocalStorage.Read(m_save_path);
            // Swaps in a dictionary built only from storage, so entries filled before Load are
            // lost unless the file has them.
            m_achieve_list = CreateFromJSONObject(json);
		}

		private bool TryUpdateStatus(int in_chapter, int in_step, AchieveData in_data)
		{
			var key = new Prj.Tuple<int, int>(in_chapter, in_step);

			bool ret = false;
			AchieveData data;
			if (m_achieve_list.TryGetValue(key, out data))
            {
				// Each field is merged by taking the larger value, so progress never goes down,
				// and the status with the larger numeric enum value wins. Example: stored (stat 1,
				// challenge 3, success 0) and incoming (stat 0, challenge 2, success 1) become (1,
				// 3, 1), and the method returns true.
				AchieveStat stat = (AchieveStat)Mathf.Max((int)data.Stat, (int)in_data.Stat);
				int challenge = Mathf.Max(data.ChallengeNum, in_data.ChallengeNum);
				int success = Mathf.Max(data.SuccessNum, in_data.SuccessNum);
				if (stat != data.Stat || challenge != data.ChallengeNum || success != data.SuccessNum)
				{
					m_achieve_list.Remove(key);
                    m_achieve_list.Add(key, new AchieveData(stat, challenge, success));
                    ret = true;
				}
            }
            else
            {
                // staus 未登録なら追加
                m_achieve_list.Add(key, in_data);
                ret = true;
            }

			return ret;
		}

		private Hashtable ToJSONObject(Dictionary<Prj.Tuple<int, int>, AchieveData> in_achieve_list)
		{
			List<Hashtable> achieve_data_list = new List<Hashtable>();
			foreach (var kv in in_achieve_list)
			{
                var achieve_data = new Hashtable();
				// Each entry flattens its key and value into one record with five fields;
				// CreateFromJSONObject reads the same field names back.
				achieve_data.Add("chapter", kv.Key.Item1);
				achieve_data.Add("step", kv.Key.Item2);

				var wok = kv.Value;
				achieve_data.Add("achieve_stat", (int)wok.Stat);

				achieve_data.Add("challenge_num", kv.Value.ChallengeNum);
				achieve_data.Add("success_num", kv.Value.SuccessNum);

				achieve_data_list.Add(achieve_data);
			}

            var json = new Hashtable();
			// The records sit in an array under a single top-level key.
			json.Add("achieve_data_list", achieve_data_list.ToArray());
			return json;
		}

		private Dictionary<Prj.Tuple<int, int>, AchieveData> CreateFromJSONObject(Hashtable json)
		{
			var ret = new Dictionary<Prj.Tuple<int, int>, AchieveData>();

			// A missing array yields an empty dictionary rather than an error.
			ArrayList ja_achieves = JSONUtil.NoExeption.GetArrayFromJSON(json, "achieve_data_list");
			if (ja_achieves != null)
			{
				Hashtable[] jo_achieves = ja_achieves.ToArray(typeof(Hashtable)) as Hashtable[];
				if (jo_achieves != null)
				{
					foreach (var ach in jo_achieves)
					{
						// chapter, step and achieve_stat use the helper outside NoExeption, while
						// challenge_num and success_num fall back to 0 when absent.
						int chapter = (int)JSONUtil.GetNumberFromJSON(ach, "chapter");
						int step = (int)JSONUtil.GetNumberFromJSON(ach, "step");
						var status = (AchieveStat)((int)JSONUtil.GetNumberFromJSON(ach, "achieve_stat"));

						int challlenge_num = (int?)JSONUtil.NoExeption.GetNumberFromJSON(ach, "challenge_num") ?? 0;
						int success_num = (int?)JSONUtil.NoExeption.GetNumberFromJSON(ach, "success_num") ?? 0;

						// Dictionary.Add throws if the file holds two records for the same chapter
						// and step.
						ret.Add(new Prj.Tuple<int, int>(chapter, step),
                                new AchieveData(status, challlenge_num, success_num));
					}
				}
			}

			return ret;
		}
	}

    public static class GlobalTrainingStatus
    {
		/// <summary>
		/// Selects the active training book; Achievement maps None to the Beginner file.
		/// </summary>
		public enum BookName
		{
			None,
			Beginner,
			MachiQuiz,
			TensuuQuiz,
        };

        public static bool IsPracticeBusy = false;
    	private static BookName s_current_training_book = BookName.None;
        public static BookName CurrentTrainingBook
        {
            get { return s_current_training_book; }
            set
            {
                // While the bookmark is valid, assignments are ignored and the current book stays
                // as it was.
                if (BookMark.IsValid)
                {
                    // 前の掲載書のデータを引き継げない
                }
                else
                {
                    s_current_training_book = value;
                }
            }
        }

        /// <summary>
        /// Resource folders holding each book's chapter text; loading itself reads
        /// BookMark.ChapterDataRootDir.
        /// </summary>
        public static readonly string CHAPTER_DATA_ROOT_DIR_BEGINNER = "TRAINING/BEGINNER/TEXT";
        public static readonly string CHAPTER_DATA_ROOT_DIR_MACHIQUIZ = "TRAINING/MACHIQUIZ/TEXT";
        public static readonly string CHAPTER_DATA_ROOT_DIR_TENSUUQUIZ = "TRAINING/TENSUUQUIZ/TEXT";

		public static TrainingBookmark BookMark = new TrainingBookmark();
        /// <summary>
        /// Keeps the current bookmark's root directory and replaces the bookmark with a new one at
        /// the given chapter, step and page (page defaults to 0).
        /// </summary>
        public static void MoveBookmarkLocationInBook(int chapter, int step, int page=0)
        {
            var path = BookMark.ChapterDataRootDir;
            BookMark = new TrainingBookmark(path, chapter, step, page);
        }

        /// <summary>
        /// One achievement file per book; each is reached only through Achievement once
        /// CurrentTrainingBook has been set.
        /// </summary>
        private static AchievementInfo Achievement_Beginner = new AchievementInfo("data/TAI.bin");
        private static AchievementInfo Achievement_MachiQuiz = new AchievementInfo("data/TAI2.bin");
        private static AchievementInfo Achievement_TensuuQuiz = new AchievementInfo("data/TAI3.bin");
        public static AchievementInfo Achievement
        {
            get
            {
                switch (CurrentTrainingBook)
                {
                case BookName.Beginner: return Achievement_Beginner;
                case BookName.MachiQuiz: return Achievement_MachiQuiz;
                case BookName.TensuuQuiz: return Achievement_TensuuQuiz;
				default: return Achievement_Beginner;
                }
			}
        }

        /*! 達成状況をセットアップ  戻り値:初回か */
        public static bool SetupOnMainMenu()
        {
            // Acts on whatever Achievement resolves to when called; if the file is missing, saving
            // the empty dictionary creates it.
            System.Func<bool> create_data = () =>
            {
                if (Achievement.IsSaveFileExist())
                {
                    Achievement.Load();
                    return true;
                }
                else
                {
                    Achievement.Save();
                    return false;
                }
            };

            // true means first run: it turns false only when the Beginner save file already
            // existed, and the other two books do not affect the result.
            bool ret = true;

            CurrentTrainingBook = BookName.Beginner;
			if (create_data())
            {
                ret = false;
            }

            CurrentTrainingBook = BookName.MachiQuiz;
            create_data();

            CurrentTrainingBook = BookName.TensuuQuiz;
            create_data();

            // Reset so the menu starts with no book selected.
            CurrentTrainingBook = BookName.None;

            return ret;
        }

		/// <summary>
		/// Chapter lists cached per book for the life of the menu scene.
		/// </summary>
		private static Dictionary<BookName, List<ChapterData>> s_training_data_db = new Dictionary<BookName, List<ChapterData>>();
        public static void OnExitMenuScene()
        {
            stopLoadChapterData();
            // Clearing the lists also empties them for any caller still holding the same reference
            // from LoadChapterData.
            foreach (var kv in s_training_data_db) kv.Value.Clear();
            s_training_data_db.Clear();
        }

		private static void tryAddTrainingDataDB(BookName in_book_name, List<ChapterData> in_chapter_data_list)
        {
			// The first list stored for a book is kept, and later loads for the same book do not
			// replace it.
			if (!s_training_data_db.ContainsKey(in_book_name))
			{
				s_training_data_db.Add(in_book_name, in_chapter_data_list);
			}
        }
        private static List<ChapterData> getTrainingDataOnDB(BookName in_book_name)
        {
            List<ChapterData> ret;
            if (!s_training_data_db.TryGetValue(in_book_name, out ret))
            {
                // The fresh empty list is returned but not stored, so a count of 0 tells
                // LoadChapterData that loading is needed.
                ret = new List<ChapterData>();
            }

            return ret;
        }
        public static List<ChapterData> GetCurrentTrainingDataOnDB()
        {
            return getTrainingDataOnDB(CurrentTrainingBook);
        }

        public delegate void OnLoadChapterEnded(List<ChapterData> in_chapter_data_list, bool in_is_error);

		/*! Chapter情報をロードする */
		public static void LoadChapterData(OnLoadChapterEnded in_func)
        {
            // On a cache hit the callback runs synchronously with no error; otherwise it runs
            // later from the coroutine.
            var training_data = GetCurrentTrainingDataOnDB();
            if (training_data.Count > 0)
			{
				in_func(training_data, false);
			}
            else
            {
				// The enumerator is kept so stopLoadChapterData can cancel it.
				s_load_chapter_task = loadChapterTask(in_func);
				CoroutineBeh.StartCoroutine(s_load_chapter_task);
                return;
            }
        }
		private static IEnumerator loadChapterTask(OnLoadChapterEnded in_func)
		{
			using (var loader = new ChapterDataLoader())
			{
                // The folder comes from the bookmark, but the cache key below is
                // CurrentTrainingBook, so both must refer to the same book.
                loader.LoadFromResources(BookMark.ChapterDataRootDir);

				// ファイル読み込み完了待ち
				while (!loader.IsLoaded && !loader.IsError) { yield return new WaitForEndOfFrame(); }

                if (!loader.IsError)
                {
                    // Only successful loads are cached, so a failed load is tried again on the
                    // next request.
                    tryAddTrainingDataDB(CurrentTrainingBook, loader.LoadedData);
                }

				if (in_func != null)
				{
					// The callback receives the loader's list even on error, and that list can
					// then be empty.
					in_func(loader.LoadedData, loader.IsError);
				}
			}
			// Cleared when finished so a later stop does not act on a completed coroutine.
			s_load_chapter_task = null;
		}
		private static IEnumerator s_load_chapter_task = null;
		private static void stopLoadChapterData()
		{
			if (s_load_chapter_task != null)
			{
				CoroutineBeh.StopCoroutine(s_load_chapter_task);
				s_load_chapter_task = null;
			}
        }
    }
}
