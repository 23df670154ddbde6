/*
 * Builds the in-memory training book from JSON text assets: chapters hold steps, steps hold pages,
 * and pages are text, quiz or practice. ChapterDataLoader reads every TextAsset under a resource
 * folder and sorts each parsed object by its tag. It then folds quiz and practice pages into the
 * text step with the same chapter and step numbers, and attaches the sorted steps to their
 * chapters. Each CreateFromJSONObject reads most fields through the NoExeption helpers, so a
 * missing number becomes 0 and a missing array becomes an empty list. CheckMachihaiQuiz is an
 * optional checker that, once Init has run, compares quiz answers with the waiting tiles computed
 * from the hand in the question.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MJM;

/*! トレーニング中に使用する構造体 */
namespace Training
{
    public class ChapterData
    {
        /// <summary>
        /// Used both for sorting and for matching text steps to this chapter in ChapterDataLoader.
        /// </summary>
        public readonly int m_chapter_num;
		public readonly string m_chapter_title;
		public readonly string m_desc;
		/// <summary>
		/// Replaced by the constructor argument; the loader appends matched text steps after any
		/// steps that came from the chapter JSON.
		/// </summary>
		public readonly List<StepData> m_step_list = new List<StepData>();
		public ChapterData(int chapter_num, string chapter_title, string desc, List<StepData> step_list)
		{
            m_chapter_num = chapter_num;
			m_chapter_title = chapter_title;
			m_desc = desc;
			m_step_list = step_list;
		}

		public static ChapterData CreateFromJSONObject(Hashtable json)
		{
            if (json == null) return null;

            // A missing chapter_num becomes 0, so that chapter only collects steps whose chapter
            // number is also 0.
            int chapter_num = (int?)JSONUtil.NoExeption.GetNumberFromJSON(json, "chapter_num") ?? 0;
            string title = JSONUtil.NoExeption.GetStringFromJSON(json, "chapter_title");
            string desc = JSONUtil.NoExeption.GetStringFromJSON(json, "desc");

            var step_list = new List<StepData>();
            ArrayList ja_steps = JSONUtil.NoExeption.GetArrayFromJSON(json, "step_list");
            if (ja_steps != null)
            {
                Hashtable[] jo_steps = ja_steps.ToArray(typeof(Hashtable)) as Hashtable[];
                foreach (var st in jo_steps)
                {
                    var data = StepData.CreateFromJSONObject(st);
                    // StepData.CreateFromJSONObject returns null only for a null object, and such
                    // results are skipped.
                    if (data != null)
                    {
                        step_list.Add(data);
                    }
                }
            }

            return new ChapterData(chapter_num, title, desc, step_list);
        }

		public static int CompareChapter(ChapterData a, ChapterData b)
		{
			// The difference of chapter numbers gives ascending order when passed to Sort.
			return a.m_chapter_num - b.m_chapter_num;
		}
    }

    public class ChapterDataLoader : IDisposable
    {
        /// <summary>
        /// Pairs an asset name with its text so that decode errors can name the file.
        /// </summary>
        private class CodeData
        {
			private string m_filename;
            private string m_code;
			public CodeData(string in_filename, string in_code)
			{
				m_filename = in_filename;
                m_code = in_code;
            }

			public string FileName { get { return m_filename; } }
            public string Code { get { return m_code; } }
        }

        private List<ChapterData> m_chapter_data = new List<ChapterData>();
        /// <summary>
        /// Collects one line per problem, and ErrorMessage returns all of them.
        /// </summary>
        private StringBuilder m_error_messages = new StringBuilder();
		private bool m_is_loaded = false;
        private bool m_is_error = false;
        /// <summary>
        /// Set for skipped files; it does not set IsError, so loading still completes with the
        /// remaining files.
        /// </summary>
        private bool m_is_decode_error = false;

        public ChapterDataLoader() { }

		public List<ChapterData> LoadedData { get { return m_chapter_data; } }
        public bool IsLoaded
        {
            get { return m_is_loaded; }
        }
        public bool IsError
        {
            get { return m_is_error; }
        }
        public bool IsDecodeError
        {
            get { return m_is_decode_error; }
        }
        public string ErrorMessage
        {
            get { return m_error_messages.ToString(); }
        }

        void OnDecodeError(string in_filename, string in_reason)
        {
            m_is_decode_error = true;
            m_error_messages.Append(in_filename + " ファイルを解釈できません (" + in_reason + ")\n");
        }

		public void LoadFromResources(string in_root_path)
		{
			var files = Resources.LoadAll(in_root_path);
            if (files == null || files.Length == 0)
            {
                // Only an empty result is a hard error, and IsLoaded then stays false.
                m_is_error = true;
                m_error_messages.AppendLine("txtファイルが見つからない");
                return;
            }

			List<CodeData> code_list = new List<CodeData>();
			foreach (var file in files)
			{
				var text_asset = file as TextAsset;
				if (text_asset == null)
				{
					// Non-text assets are logged and skipped rather than stopping the load.
					OnDecodeError(file != null ? file.name : string.Empty, "TextAssetではない");
					continue;
				}

				code_list.Add(new CodeData(text_asset.name, text_asset.text));
            }
			createChapterData_Inner(code_list);
		}
        private void createChapterData_Inner(List<CodeData> in_codes)
        {
            // A second call after a successful build returns early, so chapters are never appended
            // twice.
            if (m_is_loaded) return;

            var chapter_list = new List<ChapterData>();
			var text_list = new List<StepData>();
			var quiz_list = new List<StepData>();
            var practice_list = new List<StepData>();

            // This counter only numbers the log line; matching uses the chapter number from the
            // JSON.
            int chapter_num = 1;
            foreach (var code in in_codes)
            {
				var json = JSONUtil.ToJSONObject(code.Code);
				if (json == null)
                {
                    OnDecodeError(code.FileName, "JSON文法エラー");
                    continue;
                }

				var tag = Util.getTrainingDataTag(json);
				// The ifs are separate, but one tag matches at most one branch; a tag value
				// outside these five adds nothing and records no error.
				if (tag == Util.TrainingDataTag.CHAPTER)
				{
                    CheckMachihaiQuiz.Log(string.Format("<<<<< Chapter:{0} >>>>>", chapter_num++));
					chapter_list.Add(ChapterData.CreateFromJSONObject(json));
				}
				if (tag == Util.TrainingDataTag.STEP_TEXT)
				{
					text_list.Add(StepData.CreateFromJSONObject(json));
				}
				if (tag == Util.TrainingDataTag.STEP_QUIZ)
				{
					quiz_list.Add(StepData.CreateFromJSONObject(json));
				}
                if (tag == Util.TrainingDataTag.STEP_PRACTICE)
				{
					practice_list.Add(StepData.CreateFromJSONObject(json));
				}
				if (tag == Util.TrainingDataTag.UNKNOWN)
				{
                    OnDecodeError(code.FileName, "tagが不明");
				}
            }

			// StepData同士を合体
			foreach (var txt in text_list)
			{
				foreach (var quiz in quiz_list)
				{
					// Quiz pages are appended after the text step's own pages when both chapter
					// and step match, and a quiz step with no matching text step is never
					// attached. Example: text step (2,3) with four pages plus quiz step (2,3) with
					// two pages gives six pages, text first.
					if (txt.m_chapter_num != quiz.m_chapter_num)
                    {
                        continue;
                    }
					if (txt.m_step_num != quiz.m_step_num)
                    {
                        continue;
                    }
					txt.m_page_list.AddRange(quiz.m_page_list);
				}
            }

			// Runs after the quiz merge, so a merged step holds text pages, then quiz pages, then
			// practice pages.
			foreach (var txt in text_list)
			{
				foreach (var prac in practice_list)
				{
					if (txt.m_chapter_num != prac.m_chapter_num)
                    {
                        continue;
                    }
					if (txt.m_step_num != prac.m_step_num)
                    {
                        continue;
                    }
					txt.m_page_list.AddRange(prac.m_page_list);
				}
            }

            // StepData同士を並び変え
			text_list.Sort(StepData.CompareChapterStep);


			// StepData を ChapterData に登録
			foreach (var chapter in chapter_list)
			{
				// The text steps are already sorted, so each chapter receives its steps in step
				// order; a step whose chapter number matches no chapter file is dropped.
				foreach (var st in text_list)
				{
					if (chapter.m_chapter_num != st.m_chapter_num)
                    {
                        continue;
                    }
					chapter.m_step_list.Add(st);
				}
				// A chapter is added even when no step matches it.
				m_chapter_data.Add(chapter);
            }

            // ChapterData を並び変え
            m_chapter_data.Sort(ChapterData.CompareChapter);

            // Set last, so IsLoaded becomes true only after the chapters are built and sorted; the
            // waiting coroutine depends on this.
            m_is_loaded = true;
        }

        /// <summary>
        /// Empty; it only lets the loader be used in a using block.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PageData
    {
		/// <summary>
		/// Fixed by each subclass constructor; AchievementInfo counts quiz and practice pages by
		/// reading it through Tag.
		/// </summary>
		protected readonly Util.TrainingDataTag m_tag;
        public PageData(Util.TrainingDataTag in_tag) { m_tag = in_tag; }
        public Util.TrainingDataTag Tag { get { return m_tag; } }
    }

    public class TextPageData : PageData
    {
        public readonly List<string> m_text_list = new List<string>();
        public TextPageData(List<string> text_list) : base(Util.TrainingDataTag.STEP_TEXT)
        {
            // A null list keeps the empty default, so m_text_list is never null.
            if (text_list != null)
            {
                m_text_list = text_list;
            }
        }

		public static TextPageData CreateFromJSONObject(Hashtable json)
		{
            if (json == null) return null;

            var text_list = new List<string>();
            ArrayList ja_text_array = JSONUtil.NoExeption.GetArrayFromJSON(json, "text_array");
            if (ja_text_array != null)
            {
                // ArrayList.ToArray(typeof(string)) throws if any element is not a string.
                string[] texts = ja_text_array.ToArray(typeof(string)) as string[];
                foreach (var str in texts)
                {
                    text_list.Add(str);
                }
            }

            return new TextPageData(text_list);
        }
    }

    public class QuizPageData : PageData
	{
        /// <summary>
        /// Read only when the answer list is non-empty; otherwise it stays 0.
        /// </summary>
        private readonly int m_quiz_uid;
		public readonly List<string> m_text_list = new List<string>();
        public readonly List<Answer> m_answer_list = new List<Answer>();
		public class Answer
		{
			public string m_answer_text;
			public bool m_is_correct;
            public Answer(string answer_text, bool is_correct)
            {
				m_answer_text = answer_text;
                m_is_correct = is_correct;
            }
        }

        public QuizPageData(int quiz_uid, List<string> text_list, List<Answer> answer_list) : base(Util.TrainingDataTag.STEP_QUIZ)
        {
            m_quiz_uid = quiz_uid;
            if (text_list != null)
            {
                m_text_list = text_list;
            }
			if (answer_list != null)
			{
				m_answer_list = answer_list;
			}
        }

        public int QuizUID { get { return m_quiz_uid; } }
        
        public static QuizPageData CreateFromJSONObject(Hashtable json)
        {
            if (json == null) return null;

            var text_list = new List<string>();
            ArrayList ja_text_array = JSONUtil.NoExeption.GetArrayFromJSON(json, "text_array");
            if (ja_text_array != null)
            {
                string[] texts = ja_text_array.ToArray(typeof(string)) as string[];
                foreach (var str in texts)
                {
                    text_list.Add(str);
                }
            }

            int quiz_uid = 0;
            var answer_list = new List<Answer>();
			ArrayList ja_answers = JSONUtil.NoExeption.GetArrayFromJSON(json, "answer_list");
			// The uid and the answers are read only when answer_list has entries.
			if (ja_answers != null && ja_answers.Count > 0)
			{
                quiz_uid = (int?)JSONUtil.NoExeption.GetNumberFromJSON(json, "quiz_uid") ?? 0;

				Hashtable[] jo_answers = ja_answers.ToArray(typeof(Hashtable)) as Hashtable[];
                foreach (var answer in jo_answers)
                {
					string text = JSONUtil.NoExeption.GetStringFromJSON(answer, "text");
					// is_correct is read with the helper outside NoExeption, unlike text.
					bool is_correct = JSONUtil.GetBooleanFromJSON(answer, "is_correct");
                    answer_list.Add(new Answer(text, is_correct));
                }
            }

            // Returns at once unless CheckMachihaiQuiz.Init has turned checking on, so normal
            // loading is not affected.
            CheckMachihaiQuiz.CheckAnswer(text_list, answer_list);

            return new QuizPageData(quiz_uid, text_list, answer_list);
        }
    }

    public class StepData
    {
        public readonly int m_chapter_num;
        public readonly int m_step_num;
		public readonly string m_step_title;
		public readonly List<PageData> m_page_list = new List<PageData>();
        public StepData(int chapter_num, int step_num, string title, List<PageData> page_text_list)
        {
            m_chapter_num = chapter_num;
            m_step_num = step_num;
			m_step_title = title;
			m_page_list = page_text_list;
        }

        public static StepData CreateFromJSONObject(Hashtable json)
        {
            if (json == null) return null;

            int chapter_num = (int?)JSONUtil.NoExeption.GetNumberFromJSON(json, "chapter_num") ?? 0;
            int step_num = (int?)JSONUtil.NoExeption.GetNumberFromJSON(json, "step_num") ?? 0;
            string title = JSONUtil.NoExeption.GetStringFromJSON(json, "step_title");

            var pages = new List<PageData>();

            ArrayList ja_pages = JSONUtil.NoExeption.GetArrayFromJSON(json, "page_list");
            if (ja_pages != null)
            {
                int count_Q = 1;

                Hashtable[] jo_pages = ja_pages.ToArray(typeof(Hashtable)) as Hashtable[];
                foreach (var jo_page in jo_pages)
                {
					// The tag is taken from the step object, not from each page, so every page in
					// a step has the same type, and a tag outside the three page types leaves the
					// page list empty.
					var tag = Util.getTrainingDataTag(json);
                    if (tag == Util.TrainingDataTag.STEP_QUIZ)
                    {
                        // count_Q only numbers the quiz pages in the log.
                        CheckMachihaiQuiz.Log(string.Format("  C:{0} S:{1} Q:{2}", chapter_num, step_num, count_Q++));
                    }
					switch (tag)
					{
					case Util.TrainingDataTag.STEP_TEXT:
                        pages.Add(TextPageData.CreateFromJSONObject(jo_page));
						break;
					case Util.TrainingDataTag.STEP_QUIZ:
						pages.Add(QuizPageData.CreateFromJSONObject(jo_page));
						break;
                    case Util.TrainingDataTag.STEP_PRACTICE:
						pages.Add(PracticePageData.CreateFromJSONObject(jo_page));
                        break;
					default:
                        break;
                    }
                }
            }

            return new StepData(chapter_num, step_num, title, pages);
        }

        public static int CompareChapterStep(StepData a, StepData b)
        {
            // Orders by chapter, then by step within a chapter; for example, (1,5) sorts before
            // (2,1).
            int judge = a.m_chapter_num - b.m_chapter_num;
            if (judge == 0)
            {
                judge = a.m_step_num - b.m_step_num;
            }
            return judge;
        }
    }

	public static class CheckMachihaiQuiz
    {
        /// <summary>
        /// Off by default; Init turns checking and logging on, and Finish turns them off.
        /// </summary>
        static bool exec = false;

        public static void Init()
        {
			exec = true;
			miss = 0;

			// Before a check run, Init also sets a game mode in user data and sets the log
			// writer's awake time to now.
			MJM.UserDataManager.SetData<MJM.GameMode>(MJM.UserDataType.GameMode, GameMode.FreeSingle4NinTonpu);
            MJM.PrjUtil.LogWriter.SetAwakeTime(DateTime.Now);
        }
        public static void Finish()
        {
            exec = false;
        }

        /// <summary>
        /// Running count of answers whose stored correctness disagrees with the computed waits;
        /// only Init resets it.
        /// </summary>
        static int miss = 0;
        public static int GetMiss()
        {
            return miss;
        }
        public static void CheckAnswer(List<string> q_list, List<QuizPageData.Answer> a_list)
        {
			List<PaiData> pais = new List<PaiData>();

			string tehai_log = "手牌"; // log 用

            string chr = "待牌"; // log 用

			// 問題文から手牌作成
			if (!exec) return;
			foreach (var text in q_list)
            {
				// Tile numbers from every question line are joined into one hand.
				var nums = MJM.RichText.RichTextUtil.createPaiNumList(text);
                if (nums.Count > 0)
                {
                    foreach (var num in nums)
                    {
						PaiData pai = new PaiData(num);
						pais.Add(pai);

                        tehai_log += " " + num;
                    }
                }
            }
			// Only a 13-tile hand is checked; any other count ends the check without adding a
			// miss.
			if (pais.Count != 13)
            {
                return;
            }
			
            // 手牌から待牌計算
			List<PaiNum> chr_ans = CalcShantenSync(pais);
            chr += string.Format("({0})", chr_ans.Count);
            foreach (var num in chr_ans)
            {
                chr += " " + num;
			}
			
			// log
            Log(tehai_log);
            Log(chr);

			int index = 0;
			// 解答から答え判定
            foreach (var ans in a_list)
            {
                // An answer is judged correct only if every tile it lists is a wait, and omitting
                // other waits does not matter. Example: with waits A and B, answer A is judged
                // true, while answer A and C is judged false and adds a miss if that answer is
                // marked correct.
                var nums = MJM.RichText.RichTextUtil.createPaiNumList(ans.m_answer_text);
				bool judge = false;
                // Answers whose text contains no tiles are not judged and never add a miss.
                if (nums.Count > 0)
                {
					judge = true;
                    for (int i = 0; i < nums.Count; ++i)
                    {
                        var num = nums[i];
						if (!chr_ans.Contains(num))
                        {
							judge = false;
                        }
						Log(string.Format("{0}:{1} {2} {3} ... {4}", index, i, (num), (ans.m_is_correct ? "○" : "×"), (ans.m_is_correct == judge ? "OK" : "NG")));
                    }

                    // Miss is counted once for the mismatching answer, on its whole judgment.
                    if (ans.m_is_correct != judge) miss++;
                }
				index++;
            }
        }
        private static List<PaiNum> CalcShantenSync(List<PaiData> pais)
        {
			Game.Bakyou bakyou = new Game.Bakyou(NORLATEC.MahjongDefine.Kaze.Ton, NORLATEC.MahjongDefine.Kaze.Ton, 0);
			Tehai tehai = new Tehai(pais);
			NORLATEC.ShantenWork shanten_work = new NORLATEC.ShantenWork();
			MahjongAnalyze analyze = new MahjongAnalyze();

			List<PaiNum> ret = new List<PaiNum>();
			// Waits are collected only when the analysis succeeds with a shanten number of 0
			// (ready); the waits from every decomposition are merged without duplicates.
			if (analyze.NorlatecChkShanten(bakyou, tehai, shanten_work) && shanten_work.shanten == 0)
            {
                foreach (var apb in shanten_work.apb)
                {
                    foreach (var ap in apb.all)
                    {
                        foreach (var pai in ap.machi_pai)
                        {
                            if (!ret.Contains(pai))
                            {
                                ret.Add(pai);
                            }
						}
                    }
                }
            }

            return ret;
        }
        public static void Log(string log)
        {
            if (exec)
            {
            }
        }
    }

    public class PracticePageData : PageData
	{
		/*! チャレンジを促す文言 */
		private readonly string m_challenge_text;
        private readonly List<string> m_text_list = new List<string>();
        public PracticePageData(string in_challenge_text, List<string> in_text_list) : base(Util.TrainingDataTag.STEP_PRACTICE)
        {
			m_challenge_text = in_challenge_text;
			// Unlike the other page types, a null list is stored as it is.
			m_text_list = in_text_list;
        }

        public string ChallengeText { get { return m_challenge_text; } }
        public List<string> SubText { get { return m_text_list; } }

		public static PracticePageData CreateFromJSONObject(Hashtable json)
		{
			if (json == null) return null;

			var challenge_text = JSONUtil.NoExeption.GetStringFromJSON(json, "challenge_text");

			var text_list = new List<string>();
			ArrayList ja_text_array = JSONUtil.NoExeption.GetArrayFromJSON(json, "text_array");
			if (ja_text_array != null)
			{
				string[] texts = ja_text_array.ToArray(typeof(string)) as string[];
				foreach (var str in texts)
				{
					text_list.Add(str);
				}
			}

			return new PracticePageData(challenge_text, text_list);
        }
	}
}
