/**
 * @file AssetBundleListLoader.cs
 * @ボイスリスト/トークリストのロードクラス
 */
using System;
using System.Collections;
using UnityEngine;

namespace MJM.AssetBundleUtil
{
    /// <summary>
    /// Reads a TextAsset out of a bundle already in CachePath and starts in its constructor.
    /// Nothing is downloaded here.
    /// </summary>
    public class AssetBundleListLoader : System.IDisposable
    {
        /// <summary>
        /// 文言リスト読み込みコルーチン
        /// </summary>
        private Coroutine loadTask;

        /// <summary>
        /// The task's bundle loader, which Dispose ends and releases when it stops the task.
        /// </summary>
        private AssetBundleLoader listLoader;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="fileName">文言リストのファイル名</param>
        /// <param name="assetName">アセットバンドルのファイル名</param>
        /// <param name="cachePath">キャッシュパス</param>
        /// <param name="timeOut">読み込みタイムアウト秒</param>
        public AssetBundleListLoader(string fileName, string assetName, string cachePath, TimeSpan timeOut)
        {
            this.FileName = fileName;
            this.AssetName = assetName;
            this.CachePath = cachePath;
            this.TimeOut = timeOut;
            this.IsLoading = true;
            this.IsLoaded = false;
            this.loadTask = CoroutineBeh.StartCoroutine(this.loadVoiceListTask());
        }

        /// <summary> ファイル名 </summary>
        public string FileName { get; private set; }

        /// <summary> アセットバンドルのファイル名 </summary>
        public string AssetName { get; private set; }

        /// <summary> キャッシュパス </summary>
        public string CachePath { get; private set; }

        /// <summary> 読み込みタイムアウト秒 </summary>
        public TimeSpan TimeOut { get; private set; }

        /// <summary> 読み込み中かどうか </summary>
        public bool IsLoading { get; private set; }

        /// <summary> 読み込みが終了したかどうか </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// 読み込んだアセットバンドルを返す
        /// </summary>
        public TextAsset LoadedAsset { get; private set; }

        #region IDisposable

        public void Dispose()
        {
            if (this.loadTask != null)
            {
                CoroutineBeh.StopCoroutine(this.loadTask);
                this.loadTask = null;
                // The stopped task never leaves its using block, so its loader is ended and released here.
                this.listLoader.Interrupt();
                this.listLoader.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// ボイスリストのダウンロード、ロードを制御するタスク
        /// </summary>
        /// <returns>コルーチン制御用</returns>
        private IEnumerator loadVoiceListTask()
        {
            string voice_list_filename = this.FileName;
            // AssetBundleLoader unloads its bundle with Unload(false) on Dispose, so the TextAsset
            // taken inside this block stays usable.
            using (var list_loader = this.listLoader = new AssetBundleLoader())
            {
                list_loader.StartLoad(voice_list_filename, this.CachePath, this.TimeOut);
                // If the cached file is missing, this still ends, with LoadedAsset null.
                while (list_loader.IsLoading) { yield return null; }

                // IsLoaded is set only when the bundle opened. LoadedAsset can still be null if
                // AssetName is not in the bundle.
                this.IsLoading = false;
                if (list_loader.LoadedAsset != null)
                {
                    this.IsLoaded = true;
                    this.LoadedAsset = list_loader.LoadedAsset.LoadAsset<TextAsset>(this.AssetName);
                }
            }

            this.loadTask = null;
        }
    }
}
