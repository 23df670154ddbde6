/*
 * Fetches the latest voice list for one group from the application server and writes it into the
 * group's cache folder, where AddonSoundDownloader then loads it. Construction starts the work at
 * once. Callers poll IsLoading and read VoiceListFileName, and Dispose stops the coroutine if it
 * is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using MJM.AssetBundleUtil;
using MJM.Network;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// ボイスリストファイルのダウンロードを行うクラスです.
    /// (なるべく最新のもので突き合わせが出来るように、AssetBundleダウンロード前に先行で実施する想定)
    /// </summary>
    public class AddonSoundVoiceListDownloader : IDisposable
    {
        /// <summary>
        /// ロード中フラグ
        /// </summary>
        private bool m_is_loading;

        /// <summary>
        /// ダウンロードするボイスリストファイル名
        /// </summary>
        private string m_voice_list_filename;

        /// <summary>
        /// ソフトロードのためのCoroutine
        /// </summary>
        private Coroutine m_dl_task;

        /// <summary>
        /// コンストラクターです.
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        public AddonSoundVoiceListDownloader(AddonSoundInfo.SoundGroup in_group)
        {
            // The name is the group's voice-list name plus the bundle suffix, the same file the
            // loaders later open from the cache.
            this.m_voice_list_filename = AddonSoundUtil.GetVoiceListFileName(in_group) + Functions.GetAssetBundleSuffix();
            this.m_dl_task = CoroutineBeh.StartCoroutine(this.dlTask(in_group));
        }

        /// <summary>
        /// ダウンロード中かどうかを取得します.
        /// </summary>
        public bool IsLoading { get { return this.m_is_loading; } }

        /// <summary>
        /// ロードするボイスリストファイル名を取得します.
        /// </summary>
        public string VoiceListFileName { get { return this.m_voice_list_filename; } }

        /// <summary>
        /// Disposeの実装です.
        /// </summary>
        public void Dispose()
        {
            // ロード中に破棄された場合に備えてロード処理を中断する
            if (this.m_dl_task != null) {
                CoroutineBeh.StopCoroutine(this.m_dl_task);
                this.m_dl_task = null;
            }
        }

        /// <summary>
        /// ソフトロードのためのCoroutineです.
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        public IEnumerator dlTask(AddonSoundInfo.SoundGroup in_group)
        {
            // ダウンロード開始
            this.m_is_loading = true;

            // キャッシュフォルダが無ければ作成しておく
            string CACHE_PATH = AddonSoundUtil.GetCachePath(in_group);
            // Creating the folder first gives the save below, and the later bundle downloads, a
            // place to write.
            if (Directory.Exists(CACHE_PATH) == false) {
                Directory.CreateDirectory(CACHE_PATH);
            }
            string filename = CACHE_PATH + "/" + this.m_voice_list_filename;

            // サーバからボイスリストをダウンロードしてくる
            ApplicationServerAPI.SoundListType sound_list_type = AddonSoundUtil.GetSoundListType(in_group);
            bool is_loading_voice_list = true;
            MJM.Network.ApplicationServerAPI.RequestGetAssetBundleSoundList(sound_list_type, (bool success, HttpStatusCode statusCode, byte[] bytes) => {
                // データが返却されていた場合はファイルに保存しておく
                if (success == true && bytes != null) {
                    // FileMode.Create overwrites any older list, so after a successful request the
                    // cache holds the server's copy. After a failure or null data, the previous
                    // file, if any, is left as it is.
                    FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();
                }

                // ダウンロード終了
                is_loading_voice_list = false;
            });

            // ボイスリストロード終了まで待機する
            while (is_loading_voice_list == true) {
                // This loop has no timeout of its own; it ends only when the request callback
                // runs.
                yield return null;
            }

            // ダウンロード終了
            this.m_is_loading = false;
        }
    }
}
