/*
 * Checks in the background whether all comment voice data is downloaded and keeps the answer in
 * two static flags that callers poll. RequestDownloadCheck sets the busy flag and starts a global
 * coroutine that runs a checker-mode downloader until it stops loading. The completed flag becomes
 * true only when everything was downloaded.
 */
using System.Collections;
using Commentary;

namespace Sound
{
	public static class CommentVoiceDownloadChecker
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
		
		public static void RequestDownloadCheck()
		{
			// After completion is found, later requests do nothing, because no member of this
			// class clears the completed flag.
			if (IsDownloadCompleted()) {
				return;
			}
			
			// If voice download is not possible by config, no check starts and both flags keep
			// their values.
			if (Commentary.Config.isVoiceDownloadPossible() == false) {
				return;
			}
			
			m_is_check_busy = true;
			m_is_download_completed = false;
			
			GlobalSceneManager.StartGlobalCoroutine(CheckIsDownloaded());
		}
		
		private static IEnumerator CheckIsDownloaded()
		{
			using(CommentVoiceDownloader downloader = new CommentVoiceDownloader(AddonSoundDownloader.Usage.DOWNLOADED_CHECKER)) {
				downloader.DownloadToDLResources();
				while(downloader.IsLoading) {
					yield return null;
				}
				
				if(downloader.IsAllDownloaded) {
					m_is_download_completed = true;
				}
			}
			// This runs after the using block, so the downloader is disposed before pollers see
			// the check as finished.
			m_is_check_busy = false;
		}
	}
}
