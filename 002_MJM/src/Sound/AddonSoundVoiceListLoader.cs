/*
 * Loads each group's voice list from its cached bundle, decodes it and keeps the result in a
 * static dictionary shared by every caller. A missing entry means not loaded or the last load
 * failed, a null value means loading, and a list means loaded. LoadVoiceList drives these states,
 * and the query methods only read them. AddonSoundLoader reads LoadedVoiceList to decide whether
 * sounds can be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZENROTOR;
using MJM.AssetBundleUtil;
using MJM.Network;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// ボイスリストファイルのロード管理を行うクラスです.
    /// </summary>
    public static class AddonSoundVoiceListLoader
    {
        /// <summary>
        /// ボイスリストアセットの読み込みのタイムアウト
        /// </summary>
        private static readonly TimeSpan VOICE_LIST_LOAD_TIMEOUT = new TimeSpan(0, 0, 5);

        /// <summary>
        /// ロード済アセットのリスト(差分ダウンロードを行った場合はkeyのグループに対する値を差し替えないとダメ)
        /// ※nullが設定されているkeyはロード中.
        /// </summary>
        private static Dictionary<AddonSoundInfo.SoundGroup, List<AddonSoundAssetInfo>> s_dic = new Dictionary<AddonSoundInfo.SoundGroup, List<AddonSoundAssetInfo>>();

        /// <summary>
        /// ボイスリストファイルのロードを開始します
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        public static void LoadVoiceList(AddonSoundInfo.SoundGroup in_group)
        {
            // A load already in progress for the group makes the call do nothing. A finished list
            // is discarded and loaded again, so LoadedVoiceList returns null until the reload
            // completes.
            if (IsVoiceListLoading(in_group) == true) {
                // 二重ロードを防ぐためロード中のケースは無視する
                return;
            }
            s_dic.Remove(in_group);

            // The null value marks the group as loading, which IsVoiceListLoading and the early
            // return above rely on.
            s_dic.Add(in_group, null);        // 一旦 null で登録して、ロード中扱いにしておく
            CoroutineBeh.StartCoroutine(loadVoiceListTask(in_group));
        }

        /// <summary>
        /// ボイスリストファイルのロードタスクです.
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        private static IEnumerator loadVoiceListTask(AddonSoundInfo.SoundGroup in_group)
        {
            string CACHE_PATH = AddonSoundUtil.GetCachePath(in_group);
            // This is the same file name that the voice-list downloader writes into this cache
            // folder.
            string voice_list_filename = AddonSoundUtil.GetVoiceListFileName(in_group) + MJM.AssetBundleUtil.Functions.GetAssetBundleSuffix();

            // ロード成功フラグ
            bool is_asset_loaded = false;

            // ボイスリストファイルをロードする
            using (AssetBundleLoader list_loader = new AssetBundleLoader()) {
                // ロードを開始する
                list_loader.StartLoad(voice_list_filename, CACHE_PATH, VOICE_LIST_LOAD_TIMEOUT);
                
                // ロード終了まで待機する
                while (list_loader.IsLoading == true) {
                    yield return null;
                }

                // A failed load removes the entry and returns the group to the not-loaded state,
                // so a later LoadVoiceList call can try again.
                if (list_loader.LoadedAsset == null) {
                    // dictionary entryを消しておく
                    s_dic.Remove(in_group);
                }
                else {
                    // The TextAsset is looked up by the voice-list name without the suffix, and
                    // its decoded list replaces the null placeholder.
                    TextAsset voice_list_file = list_loader.LoadedAsset.LoadAsset<TextAsset>(AddonSoundUtil.GetVoiceListFileName(in_group));

                    // ボイスリストファイルを読み取ってから保持しておく
                    s_dic[in_group] = AddonSoundUtil.DecodeVoiceList(voice_list_file);

                    // ロード成功フラグ
                    is_asset_loaded = true;
                }
            }

            // ロードに成功した場合は未使用アセットを開放する
            if (is_asset_loaded == true) {
                // Unused assets are freed only after a successful load. The list is already
                // visible as loaded while this step is still running.
                AsyncOperation async_op = Resources.UnloadUnusedAssets();
                while (async_op.isDone == false) {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// ロード済のボイスリストを取得します.
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        /// <returns>ボイスリストのロード結果：ロード済アセットのリストを保持したもの. 未ロードの場合はnull.</returns>
        public static List<AddonSoundAssetInfo> LoadedVoiceList(AddonSoundInfo.SoundGroup in_group)
        {
            List<AddonSoundAssetInfo> result;
            // A missing key and a loading null both return null here, so callers cannot tell them
            // apart from this result.
            if (s_dic.TryGetValue(in_group, out result) == false) {
                // entryなし【未ロード】
                return null;
            }

            return result;
        }

        /// <summary>
        /// ボイスリストのロード中かどうかを取得します.
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        /// <returns>true : ロード中  / false : 未ロードまたはロード中以外</returns>
        public static bool IsVoiceListLoading(AddonSoundInfo.SoundGroup in_group)
        {
            List<AddonSoundAssetInfo> result;
            if (s_dic.TryGetValue(in_group, out result) == false) {
                // entryなし【ロード中】ではない
                return false;
            }

            if (result == null) {
                // 値なし=【ロード中】
                return true;
            }

            // 値がある場合はロード終了してるのでロード中ではない
            return false;
        }

        /// <summary>
        /// ボイスリストのロードが完了しているかどうかを取得します.
        /// </summary>
        /// <param name="in_group">追加音グループ</param>
        /// <returns>true : 完了  / false : 未ロード,ロード中</returns>
        public static bool IsVoiceListLoaded(AddonSoundInfo.SoundGroup in_group)
        {
            List<AddonSoundAssetInfo> result;
            if (s_dic.TryGetValue(in_group, out result) == false) {
                // entryなし【ロード中】ではない
                return false;
            }

            if (result == null) {
                // 値なし=【ロード中】
                return false;
            }

            // 値がある場合はロード終了してるので【ロード終了】
            return true;
        }
    }
}
