/**
 * @file   AssetBundleDownloader.cs
 * @brief  アセットのダウンローダー
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.IO;
using MJM.Network;

namespace MJM.AssetBundleUtil {
	/**
	 * @brief  アセットのダウンローダー
	 */
	public class AssetBundleDownloader : IDisposable {

		/**
		 * @brief  ダウンロードの進捗
		 */
		private float m_progress;

		/**
		 * @brief  ダウンロード中か
		 */
		private bool m_is_loading;

		/**
		 * @brief  エラー発生中か
		 */
		private bool m_is_error;

		/**
		 * @brief  エラーメッセージ
		 */
		private string m_error_message;

		/**
		 * @brief  ダウンロードコルーチン
		 */
		private Coroutine m_download_task;

		/**
		 * @brief  コンストラクタ
		 */
		public AssetBundleDownloader() {
			this.m_progress = 0.0f;
			this.m_is_loading = false;
			this.m_is_error = false;
			this.m_error_message = string.Empty;
		}

		/**
		 * @brief  ダウンロードの進捗
		 */
		public float Progress {
			get {
				return this.m_progress;
			}
		}

		/**
		 * @brief  ダウンロード中か
		 */
		public bool IsLoading {
			get {
				return this.m_is_loading;
			}
		}

		/**
		 * @brief  エラー発生中か
		 */
		public bool IsError {
			get {
				return this.m_is_error;
			}
		}

		/**
		 * @brief  エラーメッセージ
		 */
		public string ErrorMessage {
			get {
				return this.m_error_message;
			}
		}

		#region IDisposable
		/**
		 * @brief  破棄処理
		 */
		public void Dispose() {
			// Stopping the coroutine ends the download loop; the handle is cleared so a second
			// Dispose does nothing.
			if (this.m_download_task != null) {
				CoroutineBeh.StopCoroutine(this.m_download_task);
				this.m_download_task = null;
			}
		}
		#endregion

		/**
		 * @brief  ダウンロードの開始
		 */
		public void StartDownload(string in_filename, string in_www_path, string in_local_filename, string in_cache_path, TimeSpan in_timeout) {
			// A call made while a download is running is ignored; the earlier task and its
			// parameters stay in effect.
			if (this.m_is_loading) {
				return;
			}

			// The handle is kept so Dispose can stop the coroutine; the coroutine clears it itself
			// when it reaches its end.
			this.m_download_task = CoroutineBeh.StartCoroutine(this.download(in_filename, in_www_path, in_local_filename, in_cache_path, in_timeout));
		}

		/**
		 * @brief  ダウンロードの状況変更があった時に呼ばれるイベントハンドラ
		 */
		public event DownloadProgressChangeEventHandler OnDownloadProgressChanged;

		/**
		 * @brief  ダンロードが開始した時に呼ばれるイベントハンドラ
		 */
		public event WWWDownloadStartEventHandler OnWWWDownloadStarted;

		/**
		 * @brief  アドオンダウンロードの状況変更があった時に呼ばれるイベントハンドラ
		 */
		public event AddonDownloadProgressChangeEventHandler OnAddonDownloadProgressChanged;

		/**
		 * @brief  ダウンロード
		 */
		public IEnumerator download(string in_filename, string in_www_path, string in_local_filename, string in_cache_path, TimeSpan in_timeout) {
			// All state is reset at the start, so a finished or failed earlier run leaves no stale
			// error or progress.
			this.m_is_loading = true;
			this.m_is_error = false;
			this.m_error_message = string.Empty;
			this.m_progress = 0.0f;
			if (!System.IO.Directory.Exists(in_cache_path)) {
				System.IO.Directory.CreateDirectory(in_cache_path);
			}

			// Both paths are joined with '/': for example, directory "p" and name "f" give "p/f".
			string dl_filename = in_www_path + "/" + in_filename;
			string cache_filename = in_cache_path + "/" + in_local_filename;

			// Addon.is_use_webclient chooses between the event-driven AddonDownLoad client and the
			// WWWWrapper, which is polled each frame; on success both write the whole response to
			// cache_filename.
			if (Addon.is_use_webclient) {

				bool dl_done = false;
				// dl_start_time is the last moment bytes were reported, so the wait loop below
				// measures a stall, not total duration.
				DateTime dl_start_time = System.DateTime.Now;
				using (var addon_down_load_async = new AddonDownLoad()) {
					addon_down_load_async.makeHeader(new System.Uri(dl_filename));
					addon_down_load_async.DownloadProgressChanged += delegate(System.Object sender, DownloadProgressChangedEventArgs e) {
						if (e.BytesReceived > 0) {
							dl_start_time = System.DateTime.Now;
						}

						// Each event adds its percentage as a fraction to the running total, so
						// events reporting 30 and then 60 give 0.3 and then 0.9. The cap at 0.999
						// keeps the value below full until the completion handler sets 1.0.
						this.m_progress += e.ProgressPercentage * 0.01f;
						this.m_progress = Mathf.Min(0.999f, this.m_progress);

						if (this.OnDownloadProgressChanged != null) {
							this.OnDownloadProgressChanged(new DownloadProgressChangeEventArgs(DownloadMode.USE_ADDON_DOWNLOAD, dl_filename, this.m_progress));
						}

						if (this.OnAddonDownloadProgressChanged != null) {
							this.OnAddonDownloadProgressChanged(new AddonDownloadProgressChangeEventArgs(dl_filename, e.ProgressPercentage, e.BytesReceived));
						}
					};

					// Runs when the request ends and sets dl_done so the wait loop stops. An error
					// flags the downloader, a cancellation leaves no error and no file, and
					// success replaces the cached file.
					addon_down_load_async.DownloadDataCompleted += delegate(System.Object sender, DownloadDataCompletedEventArgs e) {
						dl_done = true;
						if (e.Error != null) {
							Debug.LogWarning("failed to download asset bundle(" + e.Error + "):" + dl_filename);
							this.m_is_error = true;
							this.m_error_message = "ダウンロードに失敗しました。";
						}
						else if (e.Cancelled) {
							//キャンセル
						}
						else {
							// File.Delete does not throw when the file is absent, so a first
							// download works the same as a replacement.
							System.IO.File.Delete(cache_filename);
							System.IO.File.WriteAllBytes(cache_filename, e.Result);
							this.m_progress = 1.0f;
							if (this.OnDownloadProgressChanged != null) {
								this.OnDownloadProgressChanged(new DownloadProgressChangeEventArgs(DownloadMode.USE_ADDON_DOWNLOAD, dl_filename, this.m_progress));
							}
						}
					};

					//ダウンロードイベント
					if (this.OnWWWDownloadStarted != null) {
						this.OnWWWDownloadStarted(new WWWDownloadStartEventArgs(DownloadMode.USE_ADDON_DOWNLOAD, dl_filename));
					}

					addon_down_load_async.DownloadDataAsync(new System.Uri(dl_filename));

					// Checks once per frame until the completion handler runs or the stall limit
					// passes. The smaller of Addon.timeout_seconds and in_timeout is the effective
					// limit: with 30 and 10, eleven seconds without bytes ends in an error.
					// Breaking out leaves the using block, which disposes the client.
					while (!dl_done) {
						// 進捗が止まったら強制的に終了(ブロックされている可能性がある)
						System.TimeSpan time = new System.TimeSpan(DateTime.Now.Ticks - dl_start_time.Ticks);
						if (time.TotalSeconds > MJM.Network.Addon.timeout_seconds
							|| time.TotalSeconds > in_timeout.TotalSeconds) {
							this.m_is_error = true;
							this.m_error_message = "ダウンロードに失敗しました。\nサーバーの応答がありませんでした。";
							break;
						}

						yield return null;
					}
				}
			}
			else {
				if (OnWWWDownloadStarted != null) {
					this.OnWWWDownloadStarted(new WWWDownloadStartEventArgs(DownloadMode.USE_WWW, dl_filename));
				}

				using (var www = new MJM.Network.WWWWrapper(dl_filename, in_timeout)) {
					// Progress is shown up to at most 0.95 while the request runs; only the
					// success branch raises it to 1.0.
					while (!www.isDone && string.IsNullOrEmpty(www.error)) {
						this.m_progress = Mathf.Min(0.95f, www.progress);
						if (OnDownloadProgressChanged != null) {
							this.OnDownloadProgressChanged(new DownloadProgressChangeEventArgs(DownloadMode.USE_WWW, dl_filename, this.m_progress));
						}

						yield return null;
					}

					// An error gets a base message, extended for a timeout or for an error text
					// containing 404.
					if (www.isDone) {
						if (www.error != null) {
							Debug.LogWarning("failed to download asset(" + www.error + "):" + dl_filename);

							this.m_is_error = true;

							this.m_error_message = "ダウンロードに失敗しました。";

							if (www.isTimedout) {
								this.m_error_message += "\nサーバーの応答がありませんでした。";
							}
							else if (www.error.Contains("404")) {
								this.m_error_message += "\nサーバーに接続できませんでした。";
							}
						}
						else if (www.assetBundle == null) {
							Debug.LogWarning("downloaded file is not asset bundle:" + dl_filename);

							this.m_is_error = true;

							this.m_error_message = "ダウンロードに失敗しました。\nファイルを読み込めませんでした。";
						}
						else {
							System.IO.File.Delete(cache_filename);
							System.IO.File.WriteAllBytes(cache_filename, www.bytes);
							// The bundle was opened only to check the bytes; Unload(false)
							// releases it, and the bytes stay in the file just written.
							www.assetBundle.Unload(false);
							this.m_progress = 1.0f;
							if (this.OnDownloadProgressChanged != null) {
								this.OnDownloadProgressChanged(new DownloadProgressChangeEventArgs(DownloadMode.USE_WWW, dl_filename, this.m_progress));
							}
						}
					}
				}
			}

			// Cleared at the end of each run that gets this far, so StartDownload can begin a new
			// download.
			this.m_is_loading = false;
			this.m_download_task = null;
		}
	}
}
