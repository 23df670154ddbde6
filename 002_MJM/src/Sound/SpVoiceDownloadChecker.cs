/*
 * Checks in the background whether all Sp voice data is downloaded, keeping two static flags that
 * callers poll. RequestDownloadCheck marks the check busy and starts a global coroutine. That
 * coroutine runs a checker-mode downloader until it stops loading and sets the completed flag only
 * when everything was downloaded. Clear resets the flags between checks while no check is running.
 */
using System.Collections;

namespace Sound
{
	public static class SpVoiceDownloadChecker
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
			// A Clear call during a running check is ignored, so the busy flag stays true until
			// the coroutine ends.
			if (m_is_check_busy) {
				return;
			}
			
			m_is_check_busy = false;
			m_is_download_completed = false;
		}
		
		public static void RequestDownloadCheck()
		{
			// A finished check makes later requests return at once, until Clear resets it.
			if (IsDownloadCompleted()) {
				return;
			}
			
			m_is_check_busy = true;
			m_is_download_completed = false;
			
			GlobalSceneManager.StartGlobalCoroutine(CheckIsDownloaded());
		}
		
		private static IEnumerator CheckIsDownloaded()
		{
			using(SpVoiceDownloader downloader = new SpVoiceDownloader(SpVoiceDownloader.Usage.DOWNLOADED_CHECKER)) {
				downloader.DownloadToDLResources();
				while(downloader.IsLoading) {
					yield return null;
				}
				
				if(downloader.IsAllDownloaded) {
					m_is_download_completed = true;
				}
			}
			m_is_check_busy = false;
		}
	}
	
	/// <summary>
	/// Handler for Sp voice load completion, which takes the same event args type as the plus voice
	/// handler.
	/// </summary>
	public delegate void SpVoiceLoadFinishEventHandler(CharaVoiceLoadFinishEventArgs in_data);
}
