/*
 * Measures free device memory in KB at three checkpoints (Menu, Yaku, Result) and compares it with
 * a per-checkpoint requirement. The requirement comes from RequireMemoryManager, or from a
 * positive debug-menu value that replaces it. When free memory is below the requirement, it
 * reports to the server, counts a LowMemory error and returns true so the caller can show
 * MenuMessage and OpenBrowser. It keeps two static trackers: the largest free amount seen at Menu
 * checks and the smallest seen through RecordFreeMemGame. Their difference, from GetUseMemMax, is
 * the peak in-game usage. SetEnableFlag sets the optional allocation flags that every later check
 * reads.
 */
using System.Net;

using UnityEngine;

namespace Global
{
	/// <summary>
	/// メモリチェック
	/// </summary>
	public static class MemCheck
	{
		/// <summary>
		/// メモリチェックのタイミングです.
		/// </summary>
		public enum CheckType
		{
			Menu,
			Yaku,
			Result
		}

        /// <summary>
        /// Both flags stay false until SetEnableFlag is called.
        /// </summary>
        private static bool	preallocMemory	= false;					//	メモリチェックを事前確保ありで行うかのフラッグ.
        private static bool	loadMemory		= false;					//	メモリチェックをロード系で行うかのフラッグ.

        /// <summary>
        /// メモリ不足時の案内ページのパスです.
        /// </summary>
        private static readonly string url_suffix = "info/support/android.html";

		/// <summary>
		/// メニュー警告メッセージです.
		/// </summary>
		public static readonly string MenuMessage
			= "十分な空きメモリがないためプレイできません。\n詳細情報を確認しますか？";

		//-----------------------------------------------------
		// member
		//-----------------------------------------------------
		private static string URL => MJM.Network.Settings.ApplicationServerURL + url_suffix;

		/// <summary>
		/// 空きメモリ量の取得(KB)
		/// </summary>
		public static long FreeMemKB
		{
			// The -1 "unknown" value from the device passes through unchanged. Other values are
			// bytes truncated to KB, e.g. 2,097,152 becomes 2048.
			get
			{
				long free = MJM.DeviceInfo.GetFreeMemory();
				return (free == -1) ? -1 : free / 1024;
			}
		}

		/// <summary>
		/// 総メモリ量の取得(KB)
		/// </summary>
		public static long TotalMemKB
		{
			get
			{
				long total = MJM.DeviceInfo.GetTotalMemory();
				return (total == -1) ? -1 : total / 1024;
			}
		}

		//ゲーム終了後に使えるメモリ最大量.

		private static long freeMemPlayAuthMax = -1;
		/// <summary>
		/// -1 means nothing recorded yet. Both this and freeMemPlayAuthMax must be set before
		/// GetUseMemMax returns a real value.
		/// </summary>
		private static long freeMemGameMin = -1;


		/// <summary>
		/// メモリチェック処理
		/// </summary>
        public static bool MemoryCheck(CheckType type)
        {
            // The error counter is bumped only when a warning was actually sent.
            bool hasWarn = MemoryCheck(type, preallocMemory, loadMemory);
            if (hasWarn)
                MJM.ErrorCounter.Countup(MJM.ErrorCounter.ErrorType.LowMemory);
            return hasWarn;
        }

        /// <summary>
        /// 使用可能なメモリ量が、必要幅以下の場合に警告をnetworkに投げる
        /// </summary>
        /// <param name="type">メモリチェックの場所</param>
        /// <param name="exec">事前にメモリ確保を実行するかのフラッグ.</param>
        /// <param name="load">ロード時にメモリ確保を実行するかのフラッグ.</param>
        /// <returns>警告を投げたか？</returns>
        private static bool MemoryCheck(CheckType type, bool exec, bool load)
        {
            // マイメモリを取得して、取得できない場合は何もしない
            long myMemory = FreeMemKB;
            // totalMemory is not checked for -1 and is sent to the server as it is.
            long totalMemory = TotalMemKB;
            if (myMemory == -1)
                return false;

            // PlayAuth用のメモリを記録しておきます
            if (type == CheckType.Menu)
            {
                // Only Menu checks feed the max tracker, so GetUseMemMax needs at least one Menu
                // check with a readable value.
                recordFreeMemPlayAuth(myMemory);
            }

            // 各種警告量を取得
            int needMemory = getLimitKB(type);

            // 事前にメモリ取得を試し、成功（=メモリ量大幅獲得）していたら以降の処理は何もしない
            bool isSuccess = false;
            // needMemory is in KB, so it is scaled to bytes before the allocation attempt. A
            // successful allocation suppresses the warning below.
            if (exec)
                isSuccess = MJM.DeviceInfo.MallocMemory(needMemory * 1024);

            // Requests an allocation sized to the whole current free amount, in bytes. Its result
            // does not affect the warning decision.
            if (load)
                MJM.DeviceInfo.MallocMemory2(myMemory * 1024);

            // A requirement of 0 turns the check off. That happens when the type is unmatched or
            // when the provider returns 0 and no debug override is set.
            if ((isSuccess == true) || (needMemory == 0))
            {
                return false;
            }

            // もし、警告量より少ないのならば、サーバへ情報を送信する.
            if (myMemory < needMemory)
            {
                // For example, with 150,000 KB free and 200,000 KB required, this sends type, free
                // and total and returns true. The response handler takes no action.
                MJM.Network.ApplicationServerAPI.RequestSendReportMemWarn(
                    (int)type,
                    myMemory,
                    totalMemory,
                    onReceive);
                return true;
            }

            return false;
        }

        /// <summary>
        /// リダイレクトするページを表示
        /// </summary>
		public static void OpenBrowser()
        {
            MJM.Network.NetworkUtil.OpenBrowser(URL);
        }


        /// <summary>
        /// Keeps the smallest free KB seen across calls. A -1 reading is stored like any other
        /// value, which makes GetUseMemMax report -1.
        /// </summary>
        public static void RecordFreeMemGame()
        {
            long freeKB = FreeMemKB;
            if (freeMemGameMin == -1)
            {
                freeMemGameMin = freeKB;
                return;
            }
            if (freeMemGameMin > freeKB)
            {
                freeMemGameMin = freeKB;
            }
        }

        /// <summary>
        /// Keeps the largest free KB seen at Menu checks. The caller has already filtered out -1.
        /// </summary>
        private static void recordFreeMemPlayAuth(long freeMem)
        {
            if (freeMemPlayAuthMax == -1)
            {
                freeMemPlayAuthMax = freeMem;
                return;
            }
            if (freeMemPlayAuthMax < freeMem)
            {
                freeMemPlayAuthMax = freeMem;
            }
        }
        /// <summary>
        /// Example: 800,000 KB free at the menu and a 300,000 KB in-game low give 500,000 KB of
        /// peak use.
        /// </summary>
        public static long GetUseMemMax()
        {
            if (freeMemGameMin == -1 || freeMemPlayAuthMax == -1)
                return -1;

            long memMax = freeMemPlayAuthMax - freeMemGameMin;
            return memMax;
        }

        /// <summary>
        /// Draws an on-screen box with free and total memory, the device low-memory flag and
        /// threshold, and the three tracker values. It uses GUI.skin and GUI.Box, so it must run
        /// inside an OnGUI pass.
        /// </summary>
        public static void DebugMemoryDisp()
        {
            long freeMem = FreeMemKB;
            long freeHigh = 0;
            long freeLow = 0;
            divideNumMB(freeMem, out freeHigh, out freeLow);

            long totalMem = TotalMemKB;
            long totalHigh = 0;
            long totalLow = 0;
            divideNumMB(totalMem, out totalHigh, out totalLow);

            string info = string.Format("=== MEMORY INFO ===\n");
            info += string.Format("FREE : {0}.{1} MB\n", freeHigh, freeLow);
            info += string.Format("TOTAL : {0}.{1} MB\n", totalHigh, totalLow);
            string isLow = string.Format("IS_LOW_MEM: {0}(THRESHOLD{1:#,0})\n", MJM.DeviceInfo.IsLowMemory(), MJM.DeviceInfo.GetLowMemoryThreshold());
            info += isLow;
            info += string.Format("AUTH : {0} KB\n", freeMemPlayAuthMax);
            info += string.Format("GAME : {0} KB\n", freeMemGameMin);
            info += string.Format("MAX USE : {0} KB\n", GetUseMemMax());

            GUIStyle style = new GUIStyle(GUI.skin.box);
            // Font size follows the screen resolution scale so the text stays readable on larger
            // displays.
            style.fontSize = (int)(14 * MJM.ScreenUtil.getResolutionScale());
            style.fontStyle = FontStyle.Bold;
            style.alignment = TextAnchor.UpperLeft;
            Vector2 size = style.CalcSize(new GUIContent(info));

            GUI.Box(new Rect(50, 40 , size.x , size.y), info,style);
        }
        /// <summary>
        /// Splits a KB count into whole MB and one truncated decimal digit. For example, 1536 KB
        /// gives 1 and (512 * 10) / 1024 = 5, which prints as 1.5 MB. A -1 input yields 0 and 0.
        /// </summary>
        private static void divideNumMB(long num, out long intPart, out long decimalPart)
        {
            intPart = num / 1024;
            decimalPart = (num - (intPart * 1024)) * 10 / 1024;
        }
        /// <summary>
        /// メモリ量警報用の要求メモリ量を取得する.
        /// </summary>
        /// <param name="type">メモリチェックの場所</param>
        /// <returns>メモリ量[KB]</returns>
        private static int getLimitKB(CheckType type)
        {
            int needMemory = 0;
            int debugCount = 0;

            switch (type)
            {
                case CheckType.Menu:
                    needMemory = MJM.RequireMemoryManager.RequirePlayAuthMemoryKB();
                    debugCount = DebugMenu.GetCount(DebugMenu.MenuTitle.DEBUG_MEM_WARN_MENU , "MENU WARN(KB)");
                    break;
                case CheckType.Yaku:
                    needMemory = MJM.RequireMemoryManager.RequireYakuDisplayMemoryKB();
                    debugCount = DebugMenu.GetCount(DebugMenu.MenuTitle.DEBUG_MEM_WARN_MENU , "YAKU WARN(KB)");
                    break;
                case CheckType.Result:
                    needMemory = MJM.RequireMemoryManager.RequireResultMemoryKB();
                    debugCount = DebugMenu.GetCount(DebugMenu.MenuTitle.DEBUG_MEM_WARN_MENU, "RESULT WARN(KB)");
                    break;
            }

            // デバッグメニューが有効な場合は取得した値を上書きで利用する
            if (debugCount > 0)
            {
                // Any positive debug value replaces the manager's requirement, e.g. a 100000 entry
                // forces a 100,000 KB threshold.
                needMemory = debugCount;
            }
            return needMemory;
        }

        /// <summary>
        /// メモリ量警報を上げた際のレスポンスが来た際に実行される.
        /// </summary>
        /// <param name="success">成功したか</param>
        /// <param name="statusCode">ステータスコード</param>
        private static void onReceive(bool success, HttpStatusCode statusCode)
        {
        }

        /// <summary>
        /// 事前に確保を試すかと、ロード前に確保するかのフラッグ.
        /// </summary>
        /// <param name="prealloc">事前に確保するか</param>
        /// <param name="load">ロード時に確保するか</param>
        public static void SetEnableFlag(bool prealloc = false, bool load = false)
        {
            // Calling with no arguments turns both optional allocations off.
            preallocMemory = prealloc;
            loadMemory = load;
        }
    }
}
