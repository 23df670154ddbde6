/*
 * Collects static helpers. One climbs a transform hierarchy to its root and keeps that root alive
 * across scene loads. Others hold CRC-check flags, load and poll five resident file sets, and
 * report a motion-skip setting only in network play. GlobalSequenceRecorder keeps a rolling
 * history of up to 50 operation strings in a local-storage file named after the login ID. init
 * must run first so the right file is used. Each write rewrites the whole file, and the history
 * getters read back from storage, not from the queue in memory.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MJM;

namespace Global
{
    public static class GlobalUtility
    {
        public static void
          DontDestroyOnLoadRecursive(Component component)
        {
            // The root is passed because Unity applies DontDestroyOnLoad only to root GameObjects,
            // and doing so keeps the whole hierarchy beneath it.
            GameObject.DontDestroyOnLoad(FindRootComponent(component));
        }
        /// <summary>
        /// 指定したGameObjectの一番上のComponentを取得する。入力と出力は同じComponent派生クラスのはず。
        /// </summary>
        public static Component FindRootComponent(Component comp)
        {
            if (comp.transform.parent == null) return comp;

            // Transform.parent is itself a Component, so the result is the input only when it is
            // already at the root; otherwise it is the root's Transform.
            return FindRootComponent(comp.transform.parent);
        }
    }

	/// <summary>
	/// Mutable static flags and a path string, with no logic of their own.
	/// </summary>
	public static class CRC_CheckUtil
	{
		public static bool is_end = false;
		public static bool is_error = false;
		public static string prss = string.Empty; //マルチ時CRC用のパス
	}

    public static class ResidentSetLoader
    {
        public static void Load()
        {
            // Each of the five sets is loaded with the same true argument; IsLoading polls the
            // same five sets.
            DraveBex.FileSets.CMN.TOUCH.Load(true);
            DraveBex.FileSets.CMN.AVATAR.Load(true);
            DraveBex.FileSets.CMN.SAIKYO_LV.Load(true);
            DraveBex.FileSets.CMN.CASINO_LV.Load(true);
            DraveBex.FileSets.SYSTEM.MESSAGE.Load(true);
        }

        /// <summary>
        /// 常駐セットのAEがロード中か否か
        /// </summary>
        public static bool IsLoading
        {
            get
            {
                // Reports true as soon as any set is still loading, and false only when none of
                // the five is.
                if (DraveBex.FileSets.CMN.TOUCH.IsLoading) return true;
                if (DraveBex.FileSets.CMN.AVATAR.IsLoading) return true;
                if (DraveBex.FileSets.CMN.SAIKYO_LV.IsLoading) return true;
                if (DraveBex.FileSets.CMN.CASINO_LV.IsLoading) return true;
                if (DraveBex.FileSets.SYSTEM.MESSAGE.IsLoading) return true;

                return false;
            }
        }
    }

    public static class GlobalSequenceRecorder
    {
        /// <summary>
        /// In-memory history, oldest entry first; save mirrors it to storage in this order.
        /// </summary>
        static Queue<string> recordQue = new Queue<string>();
        static int recordSize = 50; // save時にこのサイズ分保存する。
        /// <summary>
        /// Number of entries taken before the most recent start mark in
        /// getHistoryBySendSizeBeforeLogin.
        /// </summary>
        static int sendSize = 20;
        static string startMark = "Login"; // 途中から書き込む場合に、送信文字列の最終マークになるもの
        /// <summary>
        /// Used to build the storage file name until init replaces it.
        /// </summary>
        static string loginID = "zenrotor00000000";

        /// <summary>
        /// 記録クラスを初期化
        /// </summary>
        public static void init(string login_id)
        {
            // The login ID is set before anything is read, because it decides which file load_hash
            // opens. After the reload, init appends the start mark, which also saves the file.
            loginID = login_id;
            recordQue.Clear();

            //ファイルがあるなら呼び出す
            Hashtable hash = load_hash();

            if (hash != null)
            {
                // Reads the keys "0" through Count-1 in order, matching the keys save writes.
                for (int i = 0; i < hash.Count; i++)
                {
                    recordQue.Enqueue((string)hash[i.ToString()]);
                }
            }
            //最新にスタートマークをつける
            write(startMark);
        }

        /// <summary>
        /// 処理履歴記録
        /// </summary>
        /// <param name="message"></param>
        public static void write(string message)
        {
            // After enqueuing, entries are trimmed to recordSize: a 51st entry drops the oldest,
            // so at most 50 are kept and saved.
            recordQue.Enqueue(message);
            //キューレコードが最大値を超えたら古い順に削除
            while (recordQue.Count > recordSize)
            {
                recordQue.Dequeue();
            }

            save();
        }

        /// <summary>
        /// キューの全レコードを返す
        /// </summary>
        /// <returns></returns>
        public static string getAllHistory()
        {
            // Joins the stored entries with "->" and a trailing "->", so ["Login","A"] gives
            // "Login->A->". It returns an empty string when there is no file.
            string[] recordArray = load();
            string returnString = string.Empty;
            if (recordArray != null)
            {
                foreach (string record in recordArray)
                {
                    returnString += record;
                    returnString += "->";
                }
            }
            return returnString;
        }

        /// <summary>
        /// ログイン直前で送信する場合のキューの取得
        /// </summary>
        /// <returns></returns>
        public static string getHistoryBySendSizeBeforeLogin()
        {
            string[] recordArray = load();
            string returnString = string.Empty;
            int startMarkIndex = -1;

            if (recordArray != null)
            {
                //後ろから回してスタートマーク取得
                for (int i = recordArray.Length - 1; i > 0; i--)
                {
                    // Scans from the newest entry down to index 1, stopping at the most recent
                    // start mark.
                    if (startMark.CompareTo(recordArray[i]) == 0)
                    {
                        //スタートマークの位置
                        startMarkIndex = i;
                        break;
                    }
                }
                //スタートマークだけのファイルで終了して起動すると、スタートマークがない事になるので
                if (startMarkIndex == -1)
                {
                    // The result is this message instead of any history.
                    returnString = "startMark not found";
                }
                else
                {
                    //送信サイズの履歴データ取得。スタートマークの位置から逆算して取得。
                    int roopStartPoint = startMarkIndex - sendSize;
                    // Takes up to sendSize entries before the mark, plus the mark itself. A mark
                    // at index 30 starts at 10 and returns entries 10 to 30. A mark at index 5 is
                    // clamped to start at 0.
                    if (roopStartPoint < 0)
                    {
                        roopStartPoint = 0;
                    }

                    for (int i = roopStartPoint; i < recordArray.Length; i++)
                    {
                        returnString += recordArray[i];
                        returnString += "->";

                        // Stops after appending the mark, so entries recorded after it are left
                        // out.
                        if (i == startMarkIndex)
                        {
                            break;
                        }
                    }
                }
            }
            return returnString;
        }

        /// <summary>
        /// 最新のスタートマークから最後までのキューの取得
        /// </summary>
        /// <returns></returns>
        public static string getHistoryByLatestToLogin()
        {
            string[] recordArray = load();
            string returnString = string.Empty;

            if (recordArray != null && recordArray.Length > 0)
            {
                int searchStartPoint = recordArray.Length;
                // Defaults to 0, so if no mark is found past index 0, the whole stored history is
                // returned.
                int startMarkIndex = 0;

                //後ろから回してスタートマーク取得
                for (int i = searchStartPoint - 1; i > 0; i--)
                {
                    if (startMark.CompareTo(recordArray[i]) == 0)
                    {
                        //スタートマークの位置
                        startMarkIndex = i;
                        break;
                    }
                }
                // Returns everything from the mark through the newest entry: [A, Login, B, C]
                // gives "Login->B->C->".
                for (int i = startMarkIndex; i < searchStartPoint; i++)
                {
                    returnString += recordArray[i];
                    returnString += "->";
                }
            }
            return returnString;
        }

        /// <summary>
        /// グローバルシークエンスレコードのファイル名を取得。
        /// </summary>
        /// <returns></returns>
        static string getFileName()
        {
            // The file name depends on loginID, so each login ID has its own history file.
            string fileName = MJM.PlayCertify.Util.getGlobalSequenseRecorderFileName(loginID);

            return fileName;
        }

        #region ファイル操作
        static string[] load()
        {
            Hashtable hash = null;
            string[] recordArray = null;

            string fileName = GlobalSequenceRecorder.getFileName();

            // Returns null when no file exists; the getters treat that as empty history.
            if (LocalStorage.Exist(fileName))
            {
                hash = LocalStorage.Read(fileName);
                try
                {
                    // Any failure while copying is logged and not thrown. The returned array can
                    // then be null, or allocated with some slots still null.
                    recordArray = new string[hash.Count];
                    for (int i = 0; i < hash.Count; i++)
                    {
                        recordArray[i] = (string)hash[i.ToString()];
                    }
                }
                catch(System.Exception e)
                {
                    BribeVex.SpAPI.swrDebugPrint(e.Message);
                }
            }

            return recordArray;
        }

        /// <summary>
        /// Returns the raw table without converting it; init uses this to refill the queue.
        /// </summary>
        static Hashtable load_hash()
        {
            Hashtable hash = null;

            string fileName = GlobalSequenceRecorder.getFileName();

            if (LocalStorage.Exist(fileName))
            {
                hash = LocalStorage.Read(fileName);
            }

            return hash;
        }

        static void save()
        {
            // Rebuilds the whole table from the queue each time, keyed "0", "1", … oldest first.
            // Write failures are logged, not thrown.
            Hashtable setHash = new Hashtable();

            string[] list = recordQue.ToArray();
            string target = getFileName();

            int index = 0;
            foreach (string str in list)
            {
                setHash.Add(index.ToString(), str); 
                index += 1;
            }
            try
            {
                LocalStorage.Write(target, setHash);
            }
            catch(System.Exception e)
            {
                BribeVex.SpAPI.swrDebugPrint(e.Message);
            }
        }

        #endregion
    }

    /// <summary>
    /// アプリ設定値参照クラス
    /// </summary>
    public  static  class    GlobalSequenceAppConfig
    {
        #region プロパティー
        /// <summary>
        /// The stored value is kept whatever the network state; only the getter masks it.
        /// </summary>
        static int motion_skip = 0;
        /// <summary>
        /// モーションスキップ（GMB専用）
        /// </summary>
        public  static  int    MotionSkip
        {
	        get	
	        {
                // Reports the stored value only while IsVsNetwork is true; otherwise it reads 0.
                if (BribeVex.SpAPI.IsVsNetwork()) return motion_skip;
                else                                return 0;
	        }
            private set 
	        {
                motion_skip = value;
	        }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 設定
        /// </summary>
        public  static  void    SetAppConfig(int motion_skip)
        {
            // Stores the value unconditionally through the private setter.
            MotionSkip = motion_skip;
        }
        #endregion
    }
}
