/*
 * Runs the SP voice download flow in a global coroutine started by the constructor; callers poll
 * IsDLDone or pass an end callback. dlTask waits for AddonSoundDownloadChecker to finish checking
 * SP_VOICE and ends early if the data is complete. Otherwise it asks with a Yes/No dialog, runs an
 * SpVoiceDownloader behind a progress dialog and requests a new check. If the user declined or
 * data is still incomplete, a one-button notice is shown before finishing.
 */
using System;
using System.Collections;
using UnityEngine;

using MJM.SystemUI;
using AEWidget.Generic;

namespace Sound
{
    /// <summary>
    /// Invoked once, when dlTask sets IsDLDone, on both the early exit and the normal end.
    /// </summary>
    public delegate void OnEndFunc_SpVoiceAssetBundleDownloader();
    public class SpVoiceAssetBundleDownloader
    {
        private OnEndFunc_SpVoiceAssetBundleDownloader m_end_delegate;
        public SpVoiceAssetBundleDownloader(OnEndFunc_SpVoiceAssetBundleDownloader in_end_delegate = null)
        {
            IsDLDone = false;
            IsError = false;

            m_end_delegate = in_end_delegate;

            // The download starts as soon as the object is built; the caller needs no further call
            // and only polls IsDLDone.
            GlobalSceneManager.StartGlobalCoroutine(dlTask());
        }
        public bool IsDLDone { get; private set; }

        public bool IsError { get; private set; }

        private IEnumerator dlTask()
        {
            // IsDownloadCompleted is not read while a check for SP_VOICE is still running.
            while (AddonSoundDownloadChecker.IsCheckBusy(AddonSoundInfo.SoundGroup.SP_VOICE))
            {
                yield return new WaitForEndOfFrame();
            }

            if (AddonSoundDownloadChecker.IsDownloadCompleted(AddonSoundInfo.SoundGroup.SP_VOICE))
            {
                IsDLDone = true;
                if (m_end_delegate != null)
                {
                    m_end_delegate();
                }
                yield break;
            }

            MJM.SystemUI.MessageDialog dialog = null;
            // These locals are captured by the button listeners below; isWaiting is reused for
            // each dialog and set back to true before each one.
            bool isWaiting = true;
            bool skip_download = false;

            using (
                dialog =
                    new Menu.MessageDialog_IgnoreBackKey("最新のSPボイスデータを\nダウンロードしますか？",
                        new MessageDialog.ButtonType[] {
                        MessageDialog.ButtonType.Yes,
                        MessageDialog.ButtonType.No
                        }))
            {
                dialog.OnPush.AddEventListener((btn) =>
                {
                    if (btn == MessageDialog.ButtonType.Yes)
                    {
                        // Yes turns the SP voice system on in SpVoiceUtil before downloading; No
                        // skips the download and leads to the notice further down.
                        SpVoiceUtil.IsSystemEnable = true;
                    }
                    else if (btn == MessageDialog.ButtonType.No)
                    {
                        skip_download = true;
                    }
                    isWaiting = false;
                });
                while (isWaiting)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            // The question dialog was disposed by its using block; clearing the reference makes
            // the progress loop create a fresh dialog on its first pass.
            dialog = null;

            if (!skip_download)
            {
                using (var fetcher = new SpVoiceDownloader())
                {
                    fetcher.DownloadToDLResources();
                    using (var auth = new MJM.SystemUI.BusyAuth("SpVoiceDownloader"))
                    {
                        while (fetcher.IsLoading)
                        {
                            string message;
                            if (fetcher.LoadingCountMax > 1)
                            {
                                // For example 2 of 5 files at Progress 0.421 gives ' 2/5 ' (count
                                // right-aligned, total left-aligned, both two wide) and 43%, since
                                // CeilToInt rounds 42.1 up.
                                message = string.Format("SPボイスデータをダウンロード中\n{0,2}/{1,-2}\n{2}%",
                                    fetcher.LoadingCount, fetcher.LoadingCountMax, Mathf.CeilToInt(fetcher.Progress * 100));
                            }
                            else
                            {
                                message = string.Format("SPボイスデータをダウンロード中\n{0}%",
                                    Mathf.CeilToInt(fetcher.Progress * 100));
                            }
                            if (string.IsNullOrEmpty(message))
                            {
                                if (dialog != null)
                                {
                                    dialog.Dispose();
                                    dialog = null;
                                }
                            }
                            else if (dialog == null)
                            {
                                dialog = new Menu.MessageDialog_IgnoreBackKey(message);
                            }
                            else if (dialog.Message != message)
                            {
                                dialog.Message = message;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }    // インスタンスごとにあったほうがいい気がした
                // The progress dialog outlives the fetcher's using block and is disposed here,
                // after the last loading frame.
                if (dialog != null) dialog.Dispose();

                // A new check is requested so the completion test below sees the state after this
                // download.
                AddonSoundDownloadChecker.RequestDownloadCheck(AddonSoundInfo.SoundGroup.SP_VOICE);
                while (AddonSoundDownloadChecker.IsCheckBusy(AddonSoundInfo.SoundGroup.SP_VOICE))
                {
                    yield return new WaitForEndOfFrame();
                }
            }


            if (skip_download)
            {
                isWaiting = true;
                using (dialog =new Menu.MessageDialog_IgnoreBackKey("ダウンロードを中断しました。\n取得済データのみ再生できます。", new MessageDialog.ButtonType[1]))
                {
                    dialog.OnPush.AddEventListener((btn) =>
                    {
                        isWaiting = false;
                    });
                    while (isWaiting)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
            else if (!AddonSoundDownloadChecker.IsDownloadCompleted(AddonSoundInfo.SoundGroup.SP_VOICE))
            {
                // An incomplete download clears IsSystemFlagDecided in SpVoiceUtil before the
                // notice appears.
                SpVoiceUtil.IsSystemFlagDecided = false;

                isWaiting = true;
                using (dialog = new Menu.MessageDialog_IgnoreBackKey("ダウンロードを中断しました。\n取得済データのみ再生できます。", new MessageDialog.ButtonType[1]))
                {
                    dialog.OnPush.AddEventListener((btn) =>
                    {
                        isWaiting = false;
                    });
                    while (isWaiting)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            // Reached on every path past the first check: declined, finished, or ended incomplete.
            IsDLDone = true;
            if (m_end_delegate != null)
            {
                m_end_delegate();
            }
        }

    }
}
