/*
 * Checks in the background whether all plus voice data is downloaded, using the same static busy
 * and completed flags that callers poll. A request starts a global coroutine that drives a
 * checker-mode downloader until it stops loading. Unlike the comment voice check, no config gate
 * applies, and Clear allows the check to run again.
 */
using System.Collections;
using Commentary;

namespace Sound
{
	public static class PlusVoiceDownloadChecker
	{
		private static bool m_is_check_busy = false;
		private static bool m_is_download_completed = false;
		
		public static bool IsCheckBusy()
		{
			return m_is_check_busy;
		}
		
		public static bool IsDownloadCompleted()
		{
			return m_is_download_completed;
		}
		
		public static void Clear()
		{
			// While a check is running, Clear does nothing. Otherwise both flags go back to false,
			// so the next request runs a fresh check.
			if (m_is_check_busy) {
				return;
			}
			
			m_is_check_busy = false;
			m_is_download_completed = false;
		}
		
		public static void RequestDownloadCheck()
		{
			// When completion has already been found, the request returns before the busy flag is
			// touched.
			if (IsDownloadCompleted()) {
				return;
			}
			
			m_is_check_busy = true;
			m_is_download_completed = false;
			
			GlobalSceneManager.StartGlobalCoroutine(CheckIsDownloaded());
		}
		
		private static IEnumerator CheckIsDownloaded()
		{
			using(PlusVoiceDownloader downloader = new PlusVoiceDownloader(PlusVoiceDownloader.Usage.DOWNLOADED_CHECKER)) {
				downloader.DownloadToDLResources();
				while(downloader.IsLoading) {
					yield return null;
				}
				
				if(downloader.IsAllDownloaded) {
					m_is_download_completed = true;
				}
			}
			// The busy flag clears after the downloader is disposed, whether or not everything was
			// downloaded.
			m_is_check_busy = false;
		}
	}
}
