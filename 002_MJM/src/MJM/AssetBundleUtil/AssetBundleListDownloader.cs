/**
 * @file AssetBundleListDownloader.cs
 * @ボイスリスト/トークリストのダウンロードクラス
 */
using System;
using System.Collections;
using System.IO;
using MJM.Network;
using UnityEngine;

namespace MJM.AssetBundleUtil
{
    /// <summary>
    /// Starts downloading a sound list through ApplicationServerAPI as soon as it is constructed
    /// and writes the bytes to CachePath/FileName; callers poll IsDownloading and IsDownloaded to
    /// follow it.
    /// </summary>
    public class AssetBundleListDownloader : System.IDisposable
    {
        /// <summary> ダウンロード処理を制御するコルーチン </summary>
        private Coroutine dlTask;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="listType">音源リストタイプ</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="wwwPath">ダウンロード先のパス</param>
        /// <param name="cachePath">ダウンロード後に保存するパス</param>
        /// <param name="timeOut">ダウンロードのタイムアウト秒</param>
        public AssetBundleListDownloader(Network.ApplicationServerAPI.SoundListType listType, string fileName, string wwwPath, string cachePath, System.TimeSpan timeOut)
        {
            this.ListType = listType;
            this.FileName = fileName;
            this.WWWPath = wwwPath;
            this.CachePath = cachePath;
            this.TimeOut = timeOut;
            // Set before the coroutine starts, so a caller checking right after construction sees
            // the download as running.
            this.IsDownloading = true;
            this.IsDownloaded = false;
            this.dlTask = CoroutineBeh.StartCoroutine(this.downloadTask());
        }

        /// <summary> 音源リストタイプ </summary>
        public Network.ApplicationServerAPI.SoundListType ListType { get; private set; }

        /// <summary> ファイル名 </summary>
        public string FileName { get; private set; }

        /// <summary> ダウンロード先のパス </summary>
        public string WWWPath { get; private set; }

        /// <summary> ダウンロード後に保存するパス </summary>
        public string CachePath { get; private set; }

        /// <summary> ダウンロードのタイムアウト秒 </summary>
        public System.TimeSpan TimeOut { get; private set; }

        /// <summary> ダウンロード中かどうか </summary>
        public bool IsDownloading { get; private set; }

        /// <summary> ダウンロードが終了したかどうか </summary>
        public bool IsDownloaded { get; private set; }

        #region IDisposable

        public void Dispose()
        {
            // Stopping the coroutine leaves IsDownloaded false; the handle is cleared so repeated
            // calls do nothing.
            if (this.dlTask != null)
            {
                CoroutineBeh.StopCoroutine(this.dlTask);
                this.dlTask = null;
            }
        }

        #endregion

        public IEnumerator downloadTask()
        {
            if (!System.IO.Directory.Exists(this.CachePath))
            {
                System.IO.Directory.CreateDirectory(this.CachePath);
            }

            // The target path is built before the request so the callback can use it; for example,
            // cache "c" and name "v" give "c/v".
            string filename = this.CachePath + "/" + this.FileName;

            Network.ApplicationServerAPI.RequestGetAssetBundleSoundList(this.ListType, delegate (bool success, System.Net.HttpStatusCode statusCode, byte[] bytes)
             {
                 // Only a successful response that has bytes is written, and FileMode.Create
                 // replaces any existing file. In every case the flag below then ends the wait
                 // loop.
                 if (success && bytes != null)
                 {
                     using (var fileStream = new System.IO.FileStream(filename, FileMode.Create, FileAccess.Write))
                     {
                         fileStream.Write(bytes, 0, bytes.Length);
                     }
                 }

                 this.IsDownloading = false;
             });

            // Waits one frame at a time until the callback clears IsDownloading.
            while (this.IsDownloading) { yield return null; }

            this.IsDownloading = false;
            // IsDownloaded means only that the request finished, whether or not a file was
            // written; a caller that needs the file must check that it exists.
            this.IsDownloaded = true;
            this.dlTask = null;
        }
    }
}
