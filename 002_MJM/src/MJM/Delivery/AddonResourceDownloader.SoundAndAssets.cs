/*
 * Two coroutines download add-on content behind a progress dialog showing the item count and
 * percent: addonSoundDlTask walks sound groups and rawAssetDlTask walks asset bundles. Each holds
 * a BusyAuth while a download runs, reuses one dialog across items, and stops at the first
 * failure. It then closes the dialog and yields showErrorTask, which sets IsError and waits for
 * OK. Both advance one frame per step, so they must be driven by a coroutine runner.
 */
using System;
using System.Collections;

using UnityEngine;

using MJM.AssetBundleUtil;
using Sound;

namespace MJM.Delivery
{
    /// <summary>
    /// The sound and raw asset parts of the download, run after the add-on files.
    /// </summary>
    internal partial class AddonResourceDownloader
    {
        /// <summary>
        /// Downloads each listed sound group in turn with a progress dialog. A failure sets
        /// IsError, is shown until OK is pressed, and ends the sound downloads.
        /// </summary>
        private IEnumerator addonSoundDlTask(AddonSoundDownloadList soundDlList)
        {
            // Returns without any dialog when the list is null or AddonSoundUtil reports nothing
            // to fetch.
            if (soundDlList == null || soundDlList.DLList == null || !AddonSoundUtil.IsNeedDownload(soundDlList))
            {
                yield break;
            }

            string errorMessage = null;
            SystemUI.MessageDialog dialog = null;
            foreach (var group in soundDlList.DLList)
            {
                // The using block disposes each group's downloader before the next group starts,
                // even after a failure.
                using (var downloader = new AddonSoundDownloader(group))
                {
                    downloader.DownloadToDLResources();
                    using (new SystemUI.BusyAuth("AddonResourceDownloader(sound)"))
                    {
                        while (downloader.IsLoading)
                        {
                            // {0,2} right-aligns the count and {1,-2} left-aligns the maximum in
                            // two characters; a progress of 0.421 shows as 43%.
                            string message = string.Format("ファイルをダウンロードしています。\n{0,2}/{1,-2}\n{2}%",
                                downloader.LoadingCount, downloader.LoadingCountMax, Mathf.CeilToInt(downloader.Progress * 100));
                            // One dialog is made on the first frame and reused for every later
                            // group; its text is set only when it changes.
                            if (dialog == null)
                            {
                                dialog = new SystemUI.MessageDialog(message);
                            }
                            else if (dialog.Message != message)
                            {
                                dialog.Message = message;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    if (downloader.IsError)
                    {
                        errorMessage = downloader.ErrorMessage;
                    }
                }
                // The first failed group ends the loop, so later groups are not downloaded.
                if (errorMessage != null)
                {
                    break;
                }
            }
            // The progress dialog is closed before the error dialog opens, so the two are never
            // shown together.
            if (dialog != null)
            {
                dialog.Dispose();
            }

            if (errorMessage != null)
            {
                yield return showErrorTask(errorMessage);
            }
        }

        /// <summary>
        /// Downloads each asset bundle of the list that is not yet on the device, with a progress
        /// dialog. A failure sets IsError, is shown until OK is pressed, and ends the downloads.
        /// </summary>
        private IEnumerator rawAssetDlTask(AssetDownloadList rawAssetDlList)
        {
            // After filtering, total counts only the files still to fetch; an empty list ends with
            // no dialog and no error.
            rawAssetDlList = Functions.RemoveDownloadedFiles(rawAssetDlList);

            string errorMessage = null;
            SystemUI.MessageDialog dialog = null;
            int count = 0;
            int total = rawAssetDlList.DownloadInfoList.Count;
            foreach (var info in rawAssetDlList.DownloadInfoList)
            {
                // count is 1-based, so the dialog shows 1/3 while the first of three files loads.
                count++;
                using (var downloader = new AssetBundleDownloader())
                {
                    // Each asset bundle download has a 15 second timeout, as in the file list
                    // downloads.
                    downloader.StartDownload(info.FileName, info.WWW_Path, info.FileName, info.LocaPath, new TimeSpan(0, 0, 15));
                    using (new SystemUI.BusyAuth("AddonResourceDownloader(assets)"))
                    {
                        while (downloader.IsLoading)
                        {
                            string message = string.Format("ファイルをダウンロードしています。\n{0,2}/{1,-2}\n{2}%",
                                count, total, Mathf.CeilToInt(downloader.Progress * 100));
                            if (dialog == null)
                            {
                                dialog = new SystemUI.MessageDialog(message);
                            }
                            else if (dialog.Message != message)
                            {
                                dialog.Message = message;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    if (downloader.IsError)
                    {
                        errorMessage = downloader.ErrorMessage;
                        // Breaking inside the using block still disposes the downloader.
                        break;
                    }
                }
            }
            if (dialog != null)
            {
                dialog.Dispose();
            }

            if (errorMessage != null)
            {
                yield return showErrorTask(errorMessage);
            }
        }

        private IEnumerator showErrorTask(string errorMessage)
        {
            // IsError is set before the dialog appears and stays true whatever the user does.
            IsError = true;
            bool isWaiting = true;
            // A null or empty message falls back to a generic failure text.
            using (var dialog = new SystemUI.MessageDialog(string.IsNullOrEmpty(errorMessage) ? "ダウンロードに失敗しました。" : errorMessage,
                SystemUI.MessageDialog.ButtonType.OK))
            {
                dialog.OnPush.AddEventListener(btn =>
                {
                    isWaiting = false;
                });

                // Polls once per frame until the OK push clears isWaiting; the using block then
                // disposes the dialog.
                while (isWaiting)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
