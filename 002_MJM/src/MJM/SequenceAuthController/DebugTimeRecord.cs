/*
 * Measures how long tagged sections take in real time, keeping one record per tag in recordList.
 * StartRecord stamps a start time, and EndRecord adds the elapsed seconds to that tag's total,
 * count, min and max and returns the run in milliseconds. WriteLogRecord formats every record as
 * one text line. EndRecord only counts a run when StartRecord for the same tag came before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * デバッグ用プロファイラー
 */

namespace MJM.SequenceAuthController
{
    public class DebugTimeRecord
    {
        //--ミリ秒
        const int milli = 1000;

        /*
         * レコードごとの構造体
         */
        class Record
        {
            public float totalTime;
            public int count;
            public int overCount;
            public string tag = "";
            /// <summary>
            /// -1 means no run is in progress; EndRecord resets to it, so a second EndRecord
            /// without a new StartRecord returns 0 and records nothing.
            /// </summary>
            public float startTime = -1f;
            /// <summary>
            /// 999 and -1 are sentinels that the first measurement replaces.
            /// </summary>
            public float minTime = 999f;
            public float maxTime = -1f;
            /// <summary>
            /// A threshold in milliseconds, unlike the other times, which are seconds; zero or less
            /// turns over counting off.
            /// </summary>
            public float overTimeMsec = -1f;
        }

        //--リスト記録
        List<Record> recordList = new List<Record>();
        /**
         * 計測開始
         */
        public void StartRecord(string tag, float overTimeMsec = -1)
        {
            var nowTime = Time.realtimeSinceStartup;
            int i = 0;
            for (; i < recordList.Count; i++) {
                if (recordList[i].tag == tag) {
                    // Restarting an existing tag keeps its first overTimeMsec and discards any run
                    // still in progress.
                    recordList[i].startTime = nowTime;
                    return;
                }
            }
            if (i == recordList.Count) {
                var record = new Record();
                record.tag = tag;
                record.startTime = nowTime;
                record.overTimeMsec = overTimeMsec;
                recordList.Add(record);
            }
        }
        public float EndRecord(string tag)
        {
            for (int i = 0; i < recordList.Count; i++) {
                if (recordList[i].tag == tag) {
                    //--未スタート検知
                    if (recordList[i].startTime < 0) return 0;
                    //--スタートした時間から現在までを取得
                    var sec = Time.realtimeSinceStartup - recordList[i].startTime;
                    recordList[i].totalTime += sec;
                    if (recordList[i].maxTime < sec) recordList[i].maxTime = sec;
                    if (recordList[i].minTime > sec) recordList[i].minTime = sec;
                    recordList[i].count++;
                    recordList[i].startTime = -1;
                    //--overTime以上
                    if (recordList[i].overTimeMsec > 0 && recordList[i].overTimeMsec <= sec * milli) recordList[i].overCount++;
                    return sec * milli;
                }
            }
            // An unknown tag also returns 0, the same as an unstarted one, so 0 alone does not
            // tell the cases apart.
            return 0;
        }
        /**
         * ログ用の文字列を作る
         */
        public string WriteLogRecord()
        {
            var retString = $"timeRecord[mesc]\r\n";
            foreach (var record in recordList) {
                var str = $" {record.tag, -20} : ";
                // A single run shows only its time; averages, max and over counts appear from two
                // runs on.
                if (record.count == 1) {
                    str += $"{record.totalTime * milli, 8:0.000}";
                }
                else {
                    var averageTime = record.totalTime / record.count;
                    str += $"{averageTime * milli, 8:0.000} [max{record.maxTime * milli, 8:0.000}] [count {record.count}]";
                    // The threshold is printed as stored without scaling, since it is already in
                    // milliseconds.
                    if (record.overTimeMsec > 0) str += $" [over {record.overTimeMsec,5:0.000}msec count {record.overCount}]";
                }
                retString += str + "\r\n";
            }
            return retString;
        }
    }

}
