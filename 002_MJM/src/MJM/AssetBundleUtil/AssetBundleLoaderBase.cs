/**
 * @file AssetBundleLoaderBase.cs
 * @brief アセットのロードを管理する,基底クラス
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace MJM.AssetBundleUtil
{
    /// <summary>
    /// ロードの進捗
    /// </summary>
    public class LoadProgressChangeEventArgs : System.EventArgs
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        private readonly string m_filename;

        /// <summary>
        /// ロードの進捗
        /// </summary>
        private readonly float m_progress;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_filename">ファイル名</param>
        /// <param name="in_progress">ロードの進捗</param>
        public LoadProgressChangeEventArgs(string in_filename, float in_progress)
        {
            // Filename is the name passed to load, not the file URL; progress runs from 0 to 1.
            this.m_filename = in_filename;
            this.m_progress = in_progress;
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string Filename
        {
            get
            {
                return this.m_filename;
            }
        }

        /// <summary>
        /// ロードの進捗
        /// </summary>
        public float Progress
        {
            get
            {
                return this.m_progress;
            }
        }
    }

    /// <summary>
    /// アセットのロードを管理する
    /// </summary>
    internal abstract class AssetBundleLoaderBase : System.IDisposable
    {
        /// <summary>
        /// ロード進捗
        /// </summary>
        private float m_progress;

        /// <summary>
        /// ロード中かどうか
        /// </summary>
        private bool m_is_loading;

        /// <summary>
        /// ロードを中断したかどうか
        /// </summary>
        private bool m_is_cancelled;

        /// <summary>
        /// エラー状態かどうか
        /// </summary>
        private bool m_is_error;

        /// <summary>
        /// Set by Interrupt and read by the load loop each frame. It is never cleared, so after an
        /// interrupt any later load on this instance also ends at once with no asset.
        /// </summary>
        private bool m_is_interrupt_requested;

        /// <summary>
        /// ロード済みアセット
        /// </summary>
        protected AssetBundle m_loaded_asset;

        /// <summary>
        /// ロードの進捗が更新された時に発行されるイベントハンドラ
        /// </summary>
        public event LoadProgressChangeEventHandler OnLoadProgressChanged;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AssetBundleLoaderBase()
        {
            this.m_progress = 0.0f;
            this.m_is_loading = false;
            this.m_is_cancelled = false;
            this.m_is_error = false;
            this.m_is_interrupt_requested = false;
            this.m_loaded_asset = null;
        }

        #region IDisposable

        /// <summary>
        /// 破棄処理
        /// </summary>
        public abstract void Dispose();

        #endregion

        /// <summary>
        /// ロードの進捗
        /// </summary>
        public float Progress
        {
            get
            {
                return this.m_progress;
            }
        }

        /// <summary>
        /// ロード中かどうか
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this.m_is_loading;
            }
        }

        /// <summary>
        /// ロードを中断したかどうか
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return this.m_is_cancelled;
            }
        }

        /// <summary>
        /// エラー状態かどうか
        /// </summary>
        public bool IsError
        {
            get
            {
                return this.m_is_error;
            }
        }

        /// <summary>
        /// ロードした AssetBundle
        /// </summary>
        public AssetBundle LoadedAsset
        {
            get
            {
                return this.m_loaded_asset;
            }
        }

        /// <summary>
        /// ロードを開始する
        /// </summary>
        /// <param name="in_filename">ファイル名</param>
        /// <param name="in_cache_path">キャッシュディレクトリ名</param>
        /// <param name="in_timeout">タイムアウト時間</param>
        public void StartLoad(string in_filename, string in_cache_path, System.TimeSpan in_timeout)
        {
            // A second call while loading is ignored.
            if (this.m_is_loading)
            {
                return;
            }

            // The coroutine runs on a global runner and its handle is not kept. Interrupt is
            // therefore the only way to end it early, and callers watch IsLoading to see it
            // finish.
            GlobalSceneManager.StartGlobalCoroutine(this.load(in_filename, in_cache_path, in_timeout));
        }

        public void Interrupt()
        {
            // The loop exits at its next check, and IsCancelled reports the stop; neither flag is
            // reset anywhere.
            this.m_is_interrupt_requested = true;
            this.m_is_cancelled = true;
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="in_filename">ファイル名</param>
        /// <param name="in_cache_path">キャッシュディレクトリ名</param>
        /// <param name="in_timeout">タイムアウト時間</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator load(string in_filename, string in_cache_path, System.TimeSpan in_timeout)
        {
            this.m_is_loading = true;

            string cache_filename = in_cache_path + "/" + in_filename;
            // A missing cache file is not an error: the coroutine only clears IsLoading, leaving
            // LoadedAsset null and IsError false.
            if (System.IO.File.Exists(cache_filename))
            {
                string CACHE_FILENAME_FOR_WWW_LOAD = Functions.GetLocalFilePrefix() + cache_filename;
                using (WWW www = new WWW(CACHE_FILENAME_FOR_WWW_LOAD))
                {
                    // Waits each frame until the request is done, reports an error or an interrupt
                    // is requested; progress is capped at 0.95 until success sets 1.0.
                    while (!www.isDone && string.IsNullOrEmpty(www.error) && !m_is_interrupt_requested)
                    {
                        this.m_progress = Mathf.Min(0.95f, www.progress);
                        if (this.OnLoadProgressChanged != null)
                        {
                            this.OnLoadProgressChanged(new LoadProgressChangeEventArgs(in_filename, this.m_progress));
                        }

                        yield return null;
                    }

                    // An interrupted load skips this block and leaves no result, even when the
                    // file arrived meanwhile.
                    if (www.isDone && !m_is_interrupt_requested)
                    {
                        // A load error is flagged and logged at Log level, while a file that is
                        // not a bundle logs a warning.
                        if (www.error != null)
                        {
                            UnityEngine.Debug.Log("failed to load asset(" + www.error + "):" + CACHE_FILENAME_FOR_WWW_LOAD);
                            this.m_is_error = true;
                        }
                        else if (www.assetBundle == null)
                        {
                            UnityEngine.Debug.LogWarning("loaded file is not asset bundle:" + CACHE_FILENAME_FOR_WWW_LOAD);
                            this.m_is_error = true;
                        }
                        else
                        {
                            // The bundle stays open in m_loaded_asset; whether it is unloaded
                            // later depends on the subclass's Dispose.
                            this.m_loaded_asset = www.assetBundle;
                            this.m_progress = 1.0f;
                            if (this.OnLoadProgressChanged != null)
                            {
                                this.OnLoadProgressChanged(new LoadProgressChangeEventArgs(in_filename, this.m_progress));
                            }
                        }
                    }
                }
            }

            // Cleared on every path, including a missing file, an error and an interrupt.
            this.m_is_loading = false;
        }
    }
}
