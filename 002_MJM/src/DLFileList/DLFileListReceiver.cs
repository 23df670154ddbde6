/*
 * Downloads one asset file list (bundle, BGM or commentary) from the application server in a
 * coroutine that the constructor starts. It saves the received bytes to the local file list path,
 * replacing any earlier copy. The result arrives through a callback that clears a local flag, and
 * the coroutine polls that flag every frame inside a BusyAuth scope. Callers poll IsDownloading
 * and then read IsError. Dispose stops the coroutine early and disposes its enumerator.
 */
using MJM.Network;
using MJM.Network.Config;
using MJM.SystemUI;
using System.Collections;
using System.IO;
using UnityEngine;
using System;

namespace DLFileList
{
    /// <summary>
    /// DLFileListを受信する
    /// </summary>
    public class DLFileListReceiver : System.IDisposable
    {
        /// <summary>
        /// どのファイルリスト取得するか
        /// </summary>
        public enum AssetFileListType
        {
            Bundle,
            Bgm,
            Commentary,
        }

        /// <summary>
        /// 受信中かどうか
        /// </summary>
        public bool IsDownloading { get; private set; }     //受信中(Bundle,Auth,Others)
        public bool IsError { get; private set; }           //エラー発生しました
        private Coroutine m_dl_task = null;  //コルーチン
        /// <summary>
        /// Kept alongside the coroutine handle so Dispose can also dispose the iterator itself.
        /// </summary>
        private IEnumerator m_dl_enum = null;

        private readonly bool isDispBusyAuth;   // 受信中の認証ダイアログを表示するか

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DLFileListReceiver(AssetFileListType reqTarget, bool isDispBusyAuth = true)
        {
            this.isDispBusyAuth = isDispBusyAuth;
            // Set before the coroutine starts so a caller that checks right after construction
            // sees the download as running.
            IsDownloading = true;
            IsError = false;

            //ダウンロードを開始する
            m_dl_enum = this.dlTask(reqTarget);
            m_dl_task = CoroutineBeh.StartCoroutine(m_dl_enum);
        }

		public void Dispose()
		{
            if (m_dl_task != null)
            {
                CoroutineBeh.StopCoroutine(m_dl_task);
                m_dl_task = null;
                // Disposing a suspended C# iterator runs the finally blocks of the using
                // statements around its current yield, so the BusyAuth opened in dlTask is
                // released even though the coroutine is never resumed.
                IDisposable dlEnum = m_dl_enum as IDisposable;
                if (dlEnum != null)
                {
                    dlEnum.Dispose();
                }
                m_dl_enum = null;
                IsDownloading = false;
            }
		}

        /// <summary>
        /// リストダウンロード
        /// </summary>
        /// <returns></returns>
        public IEnumerator dlTask(AssetFileListType filelistType)
        {
            // 受信物の保存先
            string localPath = Util.GetAssetDLFileListPath();
            // The directory is created first so that the FileStream in the callback can create the
            // file.
            if (!(Directory.Exists(localPath)))
            {
                Directory.CreateDirectory(localPath);
            }

            MJM.Network.ApplicationServerAPI.SoundListType soundListType = MJM.Network.ApplicationServerAPI.SoundListType.Unknown;
            // Any value other than the three listed leaves the server list type as Unknown, which
            // is still sent in the request.
            switch (filelistType)
            {
            case AssetFileListType.Bundle:
                soundListType = MJM.Network.ApplicationServerAPI.SoundListType.BUNDLE_FILE_LIST;
                break;
            case AssetFileListType.Bgm:
                soundListType = MJM.Network.ApplicationServerAPI.SoundListType.BGM_FILE_LIST;
                break;
            case AssetFileListType.Commentary:
                soundListType = MJM.Network.ApplicationServerAPI.SoundListType.COMMENTARY_FILE_LIST;
                break;
            default:
                break;
            }

            string saveFilePath = Util.GetAssetDLFileListFullPath(filelistType);

            bool is_waiting = true;     // 待ってます
            // The BusyAuth stays open for the whole wait. When isDispBusyAuth is false it is
            // created and stopped at once, but it is still disposed when the using block ends.
            using (var busyAuth = new MJM.SystemUI.BusyAuth("DLFileListReceiver", true))
            {
                if ( !isDispBusyAuth )
                {
                    busyAuth.Stop();
                }

                ApplicationServerAPI.RequestGetAssetBundleSoundList(soundListType, (success, statusCode, bytes) =>
                {
                    // 成功した
                    if (success && bytes != null)
                    {
                        // FileMode.Create replaces an existing file with the received bytes.
                        using ( FileStream fs = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write) )
                        {
                            fs.Write(bytes, 0, bytes.Length);
                            fs.Close();
                        }
                    }
                    else
                    {
                        // A failure, or a success with no bytes, leaves the saved file as it was
                        // and sets IsError; IsDownloading still becomes false when the wait ends.
                        string statusCodeString = statusCode.ToString();
                        Util.WriteLogAndAddPlayLog(string.Format("ERR: DLFileListReceiver: failed to receive. ({0}){1}", statusCodeString, soundListType.ToString()));

                        IsError = true;
                    }
                    // Cleared on both paths so the polling loop always ends once the callback has
                    // run. If the callback runs before the loop starts, the loop does not wait at
                    // all.
                    is_waiting = false;     // 待たぬ
                    return;
                });

                // もらうまで待つ
                while (is_waiting)
                {
                    yield return null;
                }
            }

            // Reached only after the callback has run, so IsError is already final when a caller
            // sees IsDownloading become false.
            IsDownloading = false;
        }
    }
}
