/*
 * Summarises achievement lists read from JSON. The factory groups entries by chapter, counts the
 * gold results in each chapter, and counts the chapters whose entries are all gold. Two update
 * methods sum success counts into the quiz totals of an existing instance. A parse failure makes
 * the factory return Empty, and makes the updates leave the current count as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace MJM.Network.Report
{
	public class TrainingReportData
	{
		/// <summary>
		/// json["achieve_data_list"]の要素を章ごとに集計した金条件達成数
		/// </summary>
		private readonly int[] beginnerChapterClearCounts;

		private int machiQuizSuccessCount;


		private int tenuuQuizSuccessCount;


		/// <summary>
		/// 入門講義の金条件達成数
		/// </summary>
		public readonly int BeginnerChapterCompleteCount;


		/// <summary>
		/// TrainingReportData.Empty を使いたいため直接生成はさせない
		/// </summary>
		/// <param name="clearCounts">beginnerChapterClearCounts</param>
		/// <param name="completeCount">BeginnerChapterCompleteCount</param>
		private TrainingReportData(int[] clearCounts, int completeCount)
		{
			// The input array is copied, so the caller can reuse it afterwards.
			beginnerChapterClearCounts = new int[clearCounts.Length];
			clearCounts.CopyTo(beginnerChapterClearCounts, 0);

			BeginnerChapterCompleteCount = completeCount;
		}




		public IEnumerable<int> BeginnerChapterClearCounts
		{
			get
			{
				return beginnerChapterClearCounts;
			}
		}


		public int MachiQuizSuccessCount { get { return machiQuizSuccessCount; } }


		public int TensuuQuizSuccessCount { get { return tenuuQuizSuccessCount; } }


		/// <summary>
		/// A new instance is built on each access, so updating quiz counts on one Empty does not
		/// affect another.
		/// </summary>
		public static TrainingReportData Empty { get { return new TrainingReportData(new int[0], 0); } }


		/// <summary>
		/// '1_レポート/【共通】基礎の表彰データ一度に取得（Androidはここまで）'のjsonを読み込んで反映する
		/// </summary>
		/// <param name="achieveDataListJSON">'1_レポート/【共通】基礎の表彰データ一度に取得（Androidはここまで）'のjson["achieve_data_list"]要素</param>
		public static TrainingReportData CreateFromAchieveDataList(Hashtable achieveDataListJSON)
		{
			if ( achieveDataListJSON == null ) { return TrainingReportData.Empty; }
			try
			{
				Hashtable[] dataList = JSONUtil.GetArrayFromJSON(achieveDataListJSON, "achieve_data_list").ToArray(typeof(Hashtable)) as Hashtable[];
				if ( dataList.Length == 0 ) { return TrainingReportData.Empty; }
				Dictionary<int, List<bool>> goldFlags = new Dictionary<int, List<bool>>();
				foreach ( Hashtable chapterData in dataList )
				{
					int chapterNum = (int)JSONUtil.GetNumberFromJSON(chapterData, "chapter");
					if ( !goldFlags.ContainsKey(chapterNum) )
					{
						goldFlags.Add(chapterNum, new List<bool>());
					}
					// An entry counts as gold only when achieve_stat equals 3.
					goldFlags[chapterNum].Add((int)JSONUtil.GetNumberFromJSON(chapterData, "achieve_stat") == 3);
				}

				// Chapters run from 1 up to the largest number seen, and missing chapters get 0.
				// Example: chapters 1 and 3 with 2 golds and 1 gold give [2, 0, 1]. A largest
				// chapter of 0 gives an empty array. A negative one makes Range throw, which is
				// caught and returns Empty.
				int[] average = Enumerable.Range(1, goldFlags.Keys.Max()).Aggregate(
					new List<int>(),
					(List<int> ret, int chapterNum) =>
					{
						ret.Add(goldFlags.ContainsKey(chapterNum) ? goldFlags[chapterNum].Count(hasGold => hasGold) : 0);
						return ret;
					}
				).ToArray();

				// Only chapters present in the data are counted, and each chapter whose entries
				// are all gold adds one.
				int goldCount = goldFlags.Count(x => x.Value.All(hasGold => hasGold));

				return new TrainingReportData(average, goldCount);
			}
			catch ( Exception )
			{
				return TrainingReportData.Empty;
			}
		}
		
		public void UpdateMachiQuizParamFromAchieveDataList(Hashtable achieveDataListJSON)
		{
			GetSuccessCountFromAchieveDataList(achieveDataListJSON, ref machiQuizSuccessCount);
		}
		
		public void UpdateTensuuQuizParamFromAchieveDataList(Hashtable achieveDataListJSON)
		{
			GetSuccessCountFromAchieveDataList(achieveDataListJSON, ref tenuuQuizSuccessCount);
		}
		
		
		/// <summary>
		/// The target is overwritten only after every entry has been read. An empty list or any
		/// exception leaves the previous count. A missing success_num counts as 0, so entries of 2,
		/// missing and 5 give 7.
		/// </summary>
		private void GetSuccessCountFromAchieveDataList(Hashtable achieveDataListJSON, ref int result_success_count)
		{
			if ( achieveDataListJSON == null ) { return; }
			try
			{
				Hashtable[] dataList = JSONUtil.GetArrayFromJSON(achieveDataListJSON, "achieve_data_list").ToArray(typeof(Hashtable)) as Hashtable[];
				if ( dataList.Length == 0 ) { return; }
				
				int success_counts = 0;
				foreach ( Hashtable data in dataList )
				{
#pragma warning disable 618
					success_counts += (int)(JSONUtil.NoExeption.GetNumberFromJSON(data, "success_num") ?? 0);
#pragma warning restore 618
				}
				result_success_count = success_counts;
			}
			catch ( Exception )
			{
			}
		}
	}
}
