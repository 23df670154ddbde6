/*
 * Downloads addon resources in a global coroutine that the constructor starts, while the caller
 * polls IsDLDone, IsCanceled and IsError. The coroutine first checks whether any of the four lists
 * needs work. It then drops files that are already downloaded, adds up the sizes and asks for
 * confirmation. Next it keeps the screen awake while AddonFileFetcher runs with a progress dialog,
 * and waits for each external delivery file to appear. It shows any fetcher error, and finally
 * runs the sound and raw asset tasks. Dispose puts the sleep timeout back only when this instance
 * changed it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using AEU = DraveBex;

using ZENROTOR;
using MJM.Sequence;
using MJM.AssetBundleUtil;
using Sound;



namespace MJM.Delivery
{
    internal partial class AddonResourceDownloader : IDisposable
    {
        /// <summary>
        /// The coroutine starts here, so the object is returned before anything is downloaded, and
        /// state must be read through the three flags.
        /// </summary>
        public AddonResourceDownloader(DownloadList dlList,
            DownloadList externalDlList,
            AddonSoundDownloadList soundDlList,
            AssetDownloadList rawAssetDlList){

            GlobalSceneManager.StartGlobalCoroutine(dlTask(dlList,
                externalDlList,
                soundDlList,
                rawAssetDlList));
		}

        public AddonResourceDownloader(DownloadList dlList)
            : this(dlList, null, null, null)
		{

		}
        /// <summary>
        /// Set only at the end of dlTask. A cancel exits before that line, so IsDLDone stays false
        /// and callers must also watch IsCanceled.
        /// </summary>
        public bool IsDLDone { get; private set; }
        public bool IsError { get; private set; }
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Records whether this instance switched the screen to NeverSleep, so that Dispose undoes
        /// only its own change.
        /// </summary>
        private bool IsNeverSleepSet;

        public void Dispose()
        {

            if (IsNeverSleepSet)
            {
                // Restores SleepTimeout.SystemSetting, not the value that was set before the
                // download began.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                IsNeverSleepSet = false;
            }
        }




        private IEnumerator dlTask(DownloadList dlList,
            DownloadList externalDlList,
            AddonSoundDownloadList soundDlList,
            AssetDownloadList rawAssetDlList)
        {


            // When no list needs anything, the whole block is skipped and IsDLDone is set with no
            // dialog.
            if ( AddonFileFetcher.IsNeedDownload(dlList) ||
                AddonFileFetcher.IsNeedDownload(externalDlList) ||
                AddonSoundUtil.IsNeedDownload(soundDlList) ||
                AssetBundleUtil.Functions.IsNeedDownload(rawAssetDlList)
                )
            {
                //既にダウンロード済みのFlieは除去する
                dlList = AddonFileFetcher.RemoveUnnecessaryFiles(dlList);
                externalDlList = AddonFileFetcher.RemoveUnnecessaryFiles(externalDlList);

                rawAssetDlList = AssetBundleUtil.Functions.RemoveDownloadedFiles(rawAssetDlList);

                //ダウンロードサイズの表示獲得
                long totalSoundFileSize = AddonSoundUtil.GetTotalFileSize(soundDlList);
                int rawAssetDownloadSize = AssetBundleUtil.Functions.GetTotalFileSizeToDownload(rawAssetDlList);

                // Adds the sizes of the four kinds of download; the int raw asset size is widened
                // to long.
                long totalSize = dlList.TotalFileSize + externalDlList.TotalFileSize +
                    totalSoundFileSize + rawAssetDownloadSize;

                // Example: 3,145,728 bytes gives kbSize 3072 and mbSize 3.0, shown as "3.0 MB".
                // 51,200 bytes gives mbSize of about 0.049, so the KB branch shows "50.0 KB". 100
                // bytes gives kbSize of about 0.098, so the size is shown in bytes.
                float kbSize = totalSize / 1024.0f;
                float mbSize = (float)kbSize / 1024.0f;
                string viewSize = null;

                if (mbSize > 0.1f) { viewSize = mbSize.ToString("N1") + " MB"; }
                else if ((kbSize > 0.1f)) { viewSize = kbSize.ToString("N1") + " KB"; }
                else { viewSize = totalSize.ToString("N") + " B"; }

                //確認ダイアログ
                SystemUI.MessageDialog dialog = null;
                bool isWaiting = true;
                // With a total of zero, the message leaves out the size part.
                string dlConfirmMsg = (totalSize > 0L) ?
                    "追加ファイルをダウンロードします。\n（合計 " + viewSize + "）" : "追加ファイルをダウンロードします。";
                using (dialog = new SystemUI.MessageDialog(dlConfirmMsg,
                    SystemUI.MessageDialog.ButtonType.OK, SystemUI.MessageDialog.ButtonType.Cancel))
                {
                    // Any button other than Cancel just ends the wait and lets the download go
                    // ahead.
                    dialog.OnPush.AddEventListener(btn =>
                    {
                        if (btn == SystemUI.MessageDialog.ButtonType.Cancel)
                        {
                            IsCanceled = true;
                        }
                        isWaiting = false;
                    });

                    // Checks once per frame until a button is pressed. The dialog is disposed when
                    // the using block ends.
                    while (isWaiting)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                // Cleared so the progress loop below starts with no dialog and creates its own.
                dialog = null;

                if (IsCanceled) { yield break; }


                //メインのダウンロード本体
				IsNeverSleepSet = false;
                // The screen is switched only when it is not already NeverSleep, so Dispose will
                // not reset a setting made elsewhere.
                if(Screen.sleepTimeout != SleepTimeout.NeverSleep)
				{
					IsNeverSleepSet = true;
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
				}

                // While the fetcher is busy, one dialog mirrors its ProgressMessage: an empty
                // message closes the dialog, and a new message creates it or updates its text.
                AddonFileFetcher fetcher = new AddonFileFetcher(dlList);
                using (new SystemUI.BusyAuth("AddonResourceDownloader"))
                {
                    while (fetcher.IsBusy)
                    {
                        if (string.IsNullOrEmpty(fetcher.ProgressMessage))
                        {
                            if (dialog != null)
                            {
                                dialog.Dispose();
                                dialog = null;
                            }
                        }
                        else
                        {
                            if (dialog == null)
                            {

                                dialog = new SystemUI.MessageDialog(fetcher.ProgressMessage);
                            }
                            else if (dialog.Message != fetcher.ProgressMessage)
                            {
                                dialog.Message = fetcher.ProgressMessage;
                            }
                        }
                        yield return new WaitForEndOfFrame();
                    }
                }

                //外部ファイルのダウンロード
                DownloadFileData[] exlist =  externalDlList.GetDownloadFiles();
                // Runs only when the external list has entries and still needs downloading. The
                // delivery files are requested again before waiting on them.
                if ( exlist.Length > 0 && AddonFileFetcher.IsNeedDownload(externalDlList))
                {
                    GlobalSceneManager.ReacquireDeliveryFiles();

                    using (new SystemUI.BusyAuth("AddonResourceDownloader_external"))
                    {
                        //メインのダウンロードPROGRESSを消す
                        if (dialog!=null) {dialog.Dispose(); dialog = null;}
                        bool interrupt = false;
                        for (int i = 0; i < exlist.Length; ++i )
                        {

                            // The counter is padded to fixed widths. For example, i = 0 with 5
                            // files shows " 1/5 ".
                            string msg = string.Format("ファイルをダウンロードしています。\n{0,2}/{1,-2}",i+1,exlist.Length);
                            if (dialog == null)
                            {
                                dialog = new SystemUI.MessageDialog(msg);
                            }
                            else 
                            {
                                dialog.Message = msg;
                            }
                            // Waits, one frame at a time, until the delivery file with this name
                            // exists, then moves on to the next entry.
                            while (!DeliveryFileUtil.IsExistDeliveryFile(exlist[i].Name) && !interrupt)
                            {
                                yield return new WaitForEndOfFrame();
                            }

                    

                        }

                    }
                }

                // Closes whatever progress dialog is still open before any error is reported.
                if (dialog != null) { dialog.Dispose(); }

                if (IsCanceled) {  yield break;}
                // A fetcher error sets IsError and waits for OK, but the method still goes on to
                // the sound and raw asset tasks and sets IsDLDone.
                if (!string.IsNullOrEmpty(fetcher.ErrorMessage))
                {
                    IsError = true;

                    isWaiting = true;
                    using (dialog = new SystemUI.MessageDialog(fetcher.ErrorMessage,
                        SystemUI.MessageDialog.ButtonType.OK))
                    {
                        dialog.OnPush.AddEventListener(btn =>
                        {
                            isWaiting = false;
                        });

                        while (isWaiting)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                // Yielding the enumerator runs the sound task to its end before the raw asset
                // check.
                yield return addonSoundDlTask(soundDlList);

                if (AssetBundleUtil.Functions.IsNeedDownload(rawAssetDlList))
                {
                    yield return rawAssetDlTask(rawAssetDlList);
                }
            }

            IsDLDone = true;
        }

    }
}
