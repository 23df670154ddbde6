/*
 * Downloads the addon-sound asset bundles of one sound group into its cache folder, or, with
 * DOWNLOADED_CHECKER, only reports whether they are already cached. DownloadToDLResources keeps
 * the screen awake and starts dlTask. dlTask refreshes the voice list from the server, loads that
 * list bundle from the cache, and hands it to dlSoundTask, which fetches each missing,
 * filter-matching bundle one after another. Callers poll IsLoading, the counts, Progress and the
 * error fields while the coroutines update them. Dispose stops a running task and restores the
 * sleep setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MJM.AssetBundleUtil;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// 追加音Assetbundleのダウンロードを行うクラスです.
    /// </summary>
    internal class AddonSoundDownloader : IDisposable
    {
        /// <summary>
        /// 用途を表す値です.
        /// </summary>
        public enum Usage
        {
            /// <summary>
            /// ダウンロード済か？のチェック用途以外
            /// </summary>
            DEFAULT,
            /// <summary>
            /// ダウンロード済か？のチェック用途
            /// </summary>
            DOWNLOADED_CHECKER,
        }

        /// <summary>
        /// 用途
        /// </summary>
        private Usage m_usage;

        /// <summary>
        /// ダウンロード対象の追加音グループ
        /// </summary>
        private readonly AddonSoundInfo.SoundGroup m_group;

        /// <summary>
        /// ダウンロードが成功したか？のフラグ
        /// </summary>
        private bool m_is_all_downloaded;

        /// <summary>
        /// 現在ロードを完了している追加音アセットの数
        /// </summary>
        private int m_loading_count;

        /// <summary>
        /// ロードするアセットの数の最大値
        /// </summary>
        private int m_max_count;

        /// <summary>
        /// プログレス(ロードページカウント値ではない点に注意)
        /// </summary>
        private float m_progress;

        /// <summary>
        /// ロード中かどうか
        /// </summary>
        private bool m_is_loading;

        /// <summary>
        /// エラー発生したかどうか
        /// </summary>
        private bool m_is_error;

        /// <summary>
        /// エラー発生時のエラーメッセージ
        /// </summary>
        private string m_error_message;

        /// <summary>
        /// 常時ロードを設定したかどうか
        /// </summary>
        private bool IsNeverSleepSet;

        /// <summary>
        /// ソフトロードのためのCoroutine
        /// </summary>
        private Coroutine m_dl_task;

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        /// <param name="in_usage">用途</param>
        public AddonSoundDownloader(AddonSoundInfo.SoundGroup in_group, Usage in_usage = Usage.DEFAULT)
        {
            m_group = in_group;
            // The usage stays fixed for the instance's life; DOWNLOADED_CHECKER makes dlSoundTask
            // skip every download and only compute IsAllDownloaded.
            m_usage = in_usage;
            m_is_all_downloaded = false;
            m_is_loading = false;
            m_loading_count = 0;
            m_max_count = 0;
            m_progress = 0.0f;
            m_is_loading = false;
            m_is_error = false;
            m_error_message = string.Empty;
        }

        /// <summary>
        /// ダウンロードが成功したか？のフラグを取得します.
        /// </summary>
        public bool IsAllDownloaded { get { return m_is_all_downloaded; } }

        /// <summary>
        /// ロードページカウント値を取得します.
        /// </summary>
        public int LoadingCount { get { return m_loading_count; } }

        /// <summary>
        /// ロードページカウントの最大値を取得します.
        /// </summary>
        public int LoadingCountMax { get { return m_max_count; } }

        /// <summary>
        /// プログレスを取得します. (ロードページカウント値ではない点に注意)
        /// </summary>
        public float Progress { get { return m_progress; } }

        /// <summary>
        /// ロード中かどうかを取得します.
        /// </summary>
        public bool IsLoading { get { return m_is_loading; } }

        /// <summary>
        /// エラーが発生したかどうかを取得します.
        /// </summary>
        public bool IsError { get { return m_is_error; } }

        /// <summary>
        /// エラー発生時のエラーメッセージを取得します.
        /// </summary>
        public string ErrorMessage { get { return m_error_message; } }

        /// <summary>
        /// Disposeの実装です.
        /// </summary>
        public void Dispose()
        {
            // ロード中に破棄された場合に備えてロード処理を中断する
            if (this.m_dl_task != null) {
                // Stopping the coroutine ends any wait in progress and leaves m_is_loading, the
                // counts and Progress at whatever values they had.
                CoroutineBeh.StopCoroutine(this.m_dl_task);
                this.m_dl_task = null;
            }

            // 常時点灯を OFFにする
            if (this.IsNeverSleepSet) {
                // This runs only when this instance switched the screen to NeverSleep itself, so a
                // NeverSleep setting made elsewhere is left alone. The setting stays changed after
                // the download finishes, until Dispose runs.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                this.IsNeverSleepSet = false;
            }
        }

        /// <summary>
        /// ダウンロードを開始します.
        /// </summary>
        /// <param name="in_match_pattern">保存済追加音のファイル名検索フィルタ</param>
        public void DownloadToDLResources(AddonSoundDefines.MatchPatternOrder in_match_pattern = null)
        {
            // The guard reads m_is_loading, which dlTask sets on its first step and clears on each
            // of its exit paths.
            if (this.m_is_loading == true) {
                // ロード中なので二重にロードを行わないようにする
                return;
            }

            // ロードを開始する
            this.m_is_error = false;

            // ロード開始したら常時点灯する
            this.IsNeverSleepSet = false;
            // If the screen is already NeverSleep, IsNeverSleepSet stays false, so Dispose will
            // not reset it.
            if (Screen.sleepTimeout != SleepTimeout.NeverSleep) {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                this.IsNeverSleepSet = true;
            }

            // 順に処理を行っていく
            this.m_dl_task = CoroutineBeh.StartCoroutine(this.dlTask(in_match_pattern));
        }

        /// <summary>
        /// ソフトロードのためのCoroutineです.
        /// </summary>
        /// <param name="in_match_pattern">保存済追加音のファイル名検索フィルタ</param>
        public IEnumerator dlTask(AddonSoundDefines.MatchPatternOrder in_match_pattern)
        {
            // ロード開始
            AddonSoundUtil.TimeoutSettings timeout_setting = AddonSoundUtil.GetTimeoutSettings(this.m_group);
            // IsLoading becomes true only once the coroutine runs. Both the failure exit and the
            // normal end below clear it again.
            this.m_is_loading = true;

            // 最新のボイスリストファイルをダウンロードする
            string voice_list_filename;
            // The voice-list downloader starts its server request as soon as it is built and
            // overwrites the cached list file on success. If the request fails, an earlier cached
            // list, if one exists, is what gets loaded next. The using block disposes the
            // downloader once the wait ends.
            using (AddonSoundVoiceListDownloader voice_list_downloader = new AddonSoundVoiceListDownloader(this.m_group)) {
                while (voice_list_downloader.IsLoading == true) {
                    yield return new WaitForEndOfFrame();
                }
                // Only the file name is taken here; the list content is read back from the cache
                // below.
                voice_list_filename = voice_list_downloader.VoiceListFileName;
            }

            // パス情報を取得しておく
            string WWW_PATH   = AddonSoundUtil.GetWebReadPath(this.m_group);
            // Both paths are group roots; dlSoundTask appends each asset's SubPath to each of
            // them.
            string CACHE_PATH = AddonSoundUtil.GetCachePath(this.m_group);

            // ロード状況を更新する
            this.m_loading_count = 1;
            // A count of 1 of 1 is reported while the list bundle loads. It is then reset to 0 of
            // 0 until dlSoundTask sets the real total.
            this.m_max_count = 1;

            // ボイスリストファイルをロードする
            TextAsset voice_list_file = null;
            // The list bundle is read from the cache folder, not the web path, within the group's
            // LoadVoiceListTimeout.
            using (AssetBundleLoader list_loader = new AssetBundleLoader()) {
                // ロードを開始する
                list_loader.StartLoad(voice_list_filename, CACHE_PATH, timeout_setting.LoadVoiceListTimeout);

                // ロード終了まで待機する
                while (list_loader.IsLoading == true) {
                    yield return null;
                }

                // ロード結果を取得する
                if (list_loader.LoadedAsset != null) {
                    // The TextAsset inside the bundle is looked up by the voice-list name without
                    // the bundle suffix. If the bundle or the asset is missing, voice_list_file
                    // stays null.
                    voice_list_file = list_loader.LoadedAsset.LoadAsset<TextAsset>(AddonSoundUtil.GetVoiceListFileName(this.m_group));
                }
            }

            // ロード状況を更新する
            this.m_loading_count = 0;
            this.m_max_count = 0;

            // ロードが失敗してたら中断する
            if (voice_list_file == null) {
                // A failed list load sets IsError but leaves ErrorMessage unchanged. The screen
                // sleep setting is restored only in Dispose, not here.
                this.m_is_error = true;
                // 後始末
                this.m_is_loading = false;
                this.m_dl_task = null;
                yield break;
            }

            // ボイスリストファイルを基にダウンロードをおこなう
            yield return this.dlSoundTask(WWW_PATH, CACHE_PATH, voice_list_file, in_match_pattern, timeout_setting.DownloadDataTimeout);

            // ロード終了
            this.m_is_loading = false;
            // This is reached even after some bundle downloads failed, because dlSoundTask records
            // errors without stopping its loop.
            this.m_dl_task = null;
        }

        /// <summary>
        /// ボイスリストファイルを基にダウンロードをおこないます.
        /// </summary>
        /// <param name="WWW_PATH">Web 参照パス</param>
        /// <param name="CACHE_PATH">キャッシュディレクトリパス</param>
        /// <param name="voice_list_file">ボイスリストファイル</param>
        /// <param name="in_match_pattern">保存済追加音のファイル名検索フィルタ</param>
        /// <param name="in_data_timeout">追加音データファイルのダウンロードのタイムアウト</param>
        /// <returns>処理遅延用</returns>
        private IEnumerator dlSoundTask(string WWW_PATH, string CACHE_PATH, TextAsset voice_list_file, AddonSoundDefines.MatchPatternOrder in_match_pattern, TimeSpan in_data_timeout)
        {
            // ボイスリストファイルから情報を取得する
            List<AddonSoundAssetInfo> voice_list = AddonSoundUtil.DecodeVoiceList(voice_list_file);

            // 戻り判定用のフラグ
            bool is_all_downloaded = true;

            // ロード数を更新する
            this.m_max_count = voice_list.Count;

            // m_max_count counts every listed asset, including ones the filter skips.
            // m_loading_count rises by one per asset whether it matched or not, so 5 listed assets
            // with 2 filtered out still end at 5 of 5.
            foreach (AddonSoundAssetInfo info in voice_list) {
                // 各種ファイルパスの組み立て
                string asset_filename = info.AssetFileName + Functions.GetAssetBundleSuffix();
                // asset_filename is the bare bundle name used for the server request, while
                // cache_filename includes the SubPath. With cache root C, SubPath "se" and name
                // "pack01", it is "C/se/pack01" plus the suffix.
                string cache_filename = CACHE_PATH + "/" + info.AssetFileNameWithSubPath + Functions.GetAssetBundleSuffix();

                // プログレス更新
                this.m_progress = 0.0f;

                // ファイル名フィルタが有効ならマッチングチェックをしておく
                bool is_matching = true;
                if (in_match_pattern != null) {
                    // The filter sees AssetFileName without SubPath or suffix.
                    is_matching = in_match_pattern.IsMatched(info.AssetFileName);
                }

                // フィルタアウトされたものは対象外
                if (is_matching == true && File.Exists(cache_filename) == false)
                {
                    // ダウンロード対象発見したのでダウンロードフラグをfalseにしておく
                    is_all_downloaded = false;

                    // ダウンロード済か？のチェック用途以外ならダウンロードする
                    if (this.m_usage != Usage.DOWNLOADED_CHECKER)
                    {
                        // 追加音アセットデータファイルをダウンロードしてみる
                        // キャッシュも用意しておく
                        string www_path = WWW_PATH;
                        // SubPath is appended to both the server path and the cache folder, so the
                        // bundle lands where cache_filename expects it. The file name itself
                        // carries no subfolder.
                        if (string.IsNullOrEmpty(info.SubPath) == false)
                        {
                            www_path = www_path + "/" + info.SubPath;
                        }
                        string cache_path = CACHE_PATH;
                        if (string.IsNullOrEmpty(info.SubPath) == false)
                        {
                            cache_path = cache_path + "/" + info.SubPath;
                        }

                        // ダウンロードを開始する
                        using (AssetBundleDownloader data_downloader = new AssetBundleDownloader()) {
                            // ダウンロードプログレス更新用
                            data_downloader.OnDownloadProgressChanged += (DownloadProgressChangeEventArgs in_data) => {
                                // Progress covers only the bundle currently downloading and is
                                // reset to 0 at the start of each loop pass.
                                this.m_progress = in_data.Progress;
                            };

                            // ダウンロードを開始する
                            data_downloader.StartDownload(asset_filename, www_path, asset_filename, cache_path, in_data_timeout);

                            // ダウンロード終了まで待機する
                            while (data_downloader.IsLoading == true) {
                                // Bundles download one at a time; the next starts only after this
                                // one stops loading.
                                yield return null;
                            }

                            // エラーが発生していたら記録しておく
                            if (data_downloader.IsError == true) {
                                // The error is recorded and the loop moves on, so when several
                                // bundles fail, ErrorMessage holds the last failure.
                                this.m_is_error = true;
                                this.m_error_message = data_downloader.ErrorMessage;
                            }
                        }
                    }
                }

                // ロード数を更新する
                this.m_loading_count += 1;
            }

            // 全てダウンロード済ならフラグを立てる
            if (is_all_downloaded == true) {
                // is_all_downloaded went false as soon as any matching bundle was missing before
                // this pass. IsAllDownloaded therefore becomes true only when nothing needed
                // downloading, even if every download here succeeded.
                this.m_is_all_downloaded = true;
            }

            // プログレスを完了にしておく
            this.m_progress = 1.0f;
        }
    }
}
