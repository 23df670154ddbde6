/*
 * Loads the cached addon-sound bundles of one group, registers each clip with SoundManager and
 * reports the result through a callback. getValidAddonSoundInfo_Inner filters the group's decoded
 * voice list, which AddonSoundVoiceListLoader must already hold, by category, group and name
 * pattern, then checks that every matching bundle is cached. GetLoadingReadyStatus runs that check
 * alone. LoadFromDLResources starts loadTask, which stops early unless the status is LOAD_READY.
 * Otherwise it loads each bundle in turn, pairs clips with their voice-list entries and optional
 * play-info text, and calls the end delegate once. Bundles holding streaming clips stay open until
 * Dispose.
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
    /// ロード終了通知時の引数クラスです.
    /// </summary>
    public class AddonSoundLoadEndArgs
    {
        /// <summary>
        /// エラーフラグ
        /// </summary>
        private readonly bool m_is_error;

        /// <summary>
        /// ロードしてきたサウンド情報
        /// </summary>
        private readonly List<AddonSoundInfo> m_info;

        /// <summary>
        /// ロード終了通知時の引数クラスのコンストラクターです.
        /// </summary>
        /// <param name="in_is_error">エラーフラグ</param>
        /// <param name="in_info">ロードしてきたサウンド情報のリスト</param>
        public AddonSoundLoadEndArgs(bool in_is_error, List<AddonSoundInfo> in_info)
        {
            // The list is stored by reference. On a failed ready check the loader passes an empty
            // list rather than null.
            this.m_is_error = in_is_error;
            this.m_info = in_info;
        }

        /// <summary>
        /// エラーフラグを取得します.
        /// </summary>
        public bool IsError { get { return this.m_is_error; } }

        /// <summary>
        /// ロードしてきたサウンド情報を取得します.
        /// </summary>
        public List<AddonSoundInfo> Info { get { return this.m_info; } }
    }

    /// <summary>
    /// 追加音Assetbundleのロードを行うクラスです.
    /// </summary>
    public class AddonSoundLoader : IDisposable
    {
        /// <summary>
        /// 追加音Assetbundleのロード準備完了ステータスです.
        /// </summary>
        public enum ReadyStatus
        {
            /// <summary>
            /// ボイスリストファイル情報が空。
            /// </summary>
            VOICE_LIST_IS_EMPTY,

            /// <summary>
            /// ロード対象のサウンドファイル情報がボイスリストファイルに見つからなかった場合。
            /// </summary>
            NOT_FOUND_IN_VOICE_LIST,

            /// <summary>
            /// まだダウンロードを完了していないサウンドアセットが見つかった場合。
            /// </summary>
            NOT_DOWNLOADED_YET,

            /// <summary>
            /// ロード可能状態の場合。
            /// </summary>
            LOAD_READY,
        }

        /// <summary>
        /// ロード対象の追加音グループ
        /// </summary>
        public readonly AddonSoundInfo.SoundGroup AddonSoundGroup;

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
        /// キャンセルフラグ
        /// </summary>
        private bool m_is_cancelled;

        /// <summary>
        /// エラーフラグ
        /// </summary>
        private bool m_is_error;

        /// <summary>
        /// 中断リクエストが発生したかどうか
        /// </summary>
        private bool m_is_interrupt_requested;

        /// <summary>
        /// ストリーミング音声判定時にアセットバンドルのunloadを遅らせる為持っておくリスト
        /// </summary>
        private List<AssetBundle> m_streaming_sound_asset_list = new List<AssetBundle>();

        /// <summary>
        /// ロードが終了した際に実行するデリゲート
        /// </summary>
        private Action<AddonSoundLoadEndArgs> m_action_on_load_end;

        /// <summary>
        /// ソフトロードのためのCoroutine
        /// </summary>
        private Coroutine m_load_task;

        /// <summary>
        /// コンストラクターです.
        /// </summary>
        /// <param name="soundGroup">追加音グループ</param>
        public AddonSoundLoader(AddonSoundInfo.SoundGroup soundGroup)
        {
            // No load starts here. The group's voice list has to be loaded through
            // AddonSoundVoiceListLoader before any ready check can pass.
            this.AddonSoundGroup = soundGroup;
            this.m_is_loading = false;
            this.m_loading_count = 0;
            this.m_max_count = 0;
            this.m_progress = 0.0f;
            this.m_is_loading = false;
            this.m_is_cancelled = false;
            this.m_is_error = false;
            this.m_is_interrupt_requested = false;
        }

        /// <summary>
        /// アセットバンドルからロードする場合に参照する情報を取得する共通処理です.
        /// </summary>
        /// <param name="in_category">カテゴリ</param>
        /// <param name="in_match_pattern">保存済追加音のファイル名検索フィルタ</param>
        /// <param name="out_info">結果のセットされるInfo</param>
        /// <returns>ロードに用いるステータス状態</returns>
        private ReadyStatus getValidAddonSoundInfo_Inner(AddonSoundInfo.SoundCategory in_category, AddonSoundDefines.MatchPatternOrder in_match_pattern, out List<AddonSoundAssetInfo> out_info)
        {
            // A null result covers both a list never loaded and one still loading. Both report
            // VOICE_LIST_IS_EMPTY, just like a list with no entries.
            List<AddonSoundAssetInfo> all_info = AddonSoundVoiceListLoader.LoadedVoiceList(this.AddonSoundGroup);
            out_info = new List<AddonSoundAssetInfo>();

            if (all_info == null || all_info.Count == 0) {
                return ReadyStatus.VOICE_LIST_IS_EMPTY;
            }

            bool is_found_in_voice_list = false;    // ボイスリストから存在を認識できているか

            bool is_all_downloaded                       = true; // ダウンロード完了済か
            foreach (AddonSoundAssetInfo get_sound_asset_info in all_info) {
                // Each asset is copied with an empty SoundList, so the shared decoded list is
                // never modified. Only the sound entries that pass the filters are added to the
                // copy.
                AddonSoundAssetInfo saved_sound_asset = new AddonSoundAssetInfo();

                saved_sound_asset.AssetFileName = get_sound_asset_info.AssetFileName;
                saved_sound_asset.SubPath = get_sound_asset_info.SubPath;
                saved_sound_asset.FileSize = get_sound_asset_info.FileSize;

                // This path matches where AddonSoundDownloader stores bundles: the group cache
                // root, the SubPath if any, then the asset name and the bundle suffix.
                string target_asset_path = AddonSoundUtil.GetCachePath(this.AddonSoundGroup) + "/" + get_sound_asset_info.AssetFileNameWithSubPath + Functions.GetAssetBundleSuffix();
                bool is_voice_list_matching                  = true;    // ボイスリストにヒットしているか
                if (in_match_pattern != null) {
                    // A name that fails the filter skips the asset entirely, so it counts neither
                    // as found nor as missing.
                    is_voice_list_matching = in_match_pattern.IsMatched(get_sound_asset_info.AssetFileName);
                }
                if (is_voice_list_matching == false) {
                    continue;
                }

                // 該当者を保持しておく
                foreach (AddonSoundFileInfo get_sound_info in get_sound_asset_info.SoundList) {
                    // category フィルタチェック
                    if (in_category != AddonSoundInfo.SoundCategory.ANY_CATEGORY && (in_category != get_sound_info.Category)) {
                        // ANY_CATEGORY turns this filter off. For example, asking for VOICE from a
                        // bundle with one BGM and one VOICE entry keeps only the VOICE entry.
                        continue;
                    }

                    // group フィルタチェック
                    if (this.AddonSoundGroup != AddonSoundInfo.SoundGroup.ANY_GROUP && (this.AddonSoundGroup != get_sound_info.Group)) {
                        // Likewise, a loader created with ANY_GROUP accepts sounds of every group.
                        continue;
                    }

                    is_found_in_voice_list = true;
                    saved_sound_asset.SoundList.Add(get_sound_info);

                    // The file check runs once per matching sound, so a bundle with no matching
                    // sounds never affects the download status.
                    if (File.Exists(target_asset_path) == false) {
                        is_all_downloaded = false;
                    }
                }

                // Assets left with no matching sounds are left out of out_info, so loadTask never
                // opens them.
                if (saved_sound_asset.SoundList.Count > 0) {
                    out_info.Add(saved_sound_asset);
                }
            }

            // When nothing matched, this status is returned whatever the cache holds. A missing
            // file matters only once at least one sound has matched.
            if (is_found_in_voice_list == false) {
                return ReadyStatus.NOT_FOUND_IN_VOICE_LIST;
            }

            if (is_all_downloaded == false) {
                return ReadyStatus.NOT_DOWNLOADED_YET;
            }

            return ReadyStatus.LOAD_READY;
        }

        /// <summary>
        /// アセットバンドルからのロードが可能な状態かどうかのクエリ補助メソッドです
        /// ※このメソッドを挟む事でロードの成功が100%は保証はされないので、ロードの成否はメソッドの戻り値とロード終了時のデリゲートの引数を組み合わせて判断してください.
        /// </summary>
        /// <param name="in_category">カテゴリ</param>
        /// <param name="in_match_pattern">保存済追加音のファイル名検索フィルタ</param>
        /// <returns>ロードに用いるステータス状態</returns>
        public ReadyStatus GetLoadingReadyStatus(AddonSoundInfo.SoundCategory in_category, AddonSoundDefines.MatchPatternOrder in_match_pattern = null)
        {
            // Runs the same filtering and file checks as loadTask, but discards the filtered list
            // and opens no bundle.
            List<AddonSoundAssetInfo> dummy_job = new List<AddonSoundAssetInfo>();
            return getValidAddonSoundInfo_Inner(in_category, in_match_pattern, out dummy_job);
        }

        /// <summary>
        /// ロードを完了した数を取得します.
        /// </summary>
        public int LoadingCount { get { return this.m_loading_count; } }

        /// <summary>
        /// ロードする数の最大値を取得します.
        /// </summary>
        public int LoadingCountMax { get { return this.m_max_count; } }

        /// <summary>
        /// プログレス(ロードページカウント値ではない点に注意)を取得します.
        /// </summary>
        public float Progress { get { return this.m_progress; } }

        /// <summary>
        /// ロード中かどうかを取得します.
        /// </summary>
        public bool IsLoading { get { return this.m_is_loading; } }

        /// <summary>
        /// キャンセルかどうかを取得します.
        /// </summary>
        public bool IsCancelled { get { return this.m_is_cancelled; } }

        /// <summary>
        /// エラーが発生したかどうかを取得します.
        /// </summary>
        public bool IsError { get { return this.m_is_error; } }

        /// <summary>
        /// ロードが終了した際に実行するデリゲートを設定します.
        /// </summary>
        /// <param name="in_action_on_load_end">ロードが終了した際に実行されるデリゲート</param>
        public void SetActionOnLoadEnd(Action<AddonSoundLoadEndArgs> in_action_on_load_end)
        {
            // loadTask calls the delegate at most once per run. After a failed ready check it
            // receives an empty list.
            this.m_action_on_load_end = in_action_on_load_end;
        }

        /// <summary>
        /// Disposeの実装です.
        /// </summary>
        public void Dispose()
        {
            // ロード中に破棄された場合に備えてロード処理を中断する
            if (this.m_load_task != null) {
                // Stopping mid-load skips the end callback and leaves IsLoading as it was.
                CoroutineBeh.StopCoroutine(this.m_load_task);
                this.m_load_task = null;
            }

            // 保持しているストリーミング音源用アセットバンドルを開放
            foreach (AssetBundle get_asset_bundle in this.m_streaming_sound_asset_list) {
                if (get_asset_bundle != null) {
                    // Unload(false) closes the bundle but keeps the objects already loaded from
                    // it, so clips registered with SoundManager remain in memory.
                    get_asset_bundle.Unload(false);
                }
            }
            this.m_streaming_sound_asset_list.Clear();

            // ロードが終了した際に実行されるデリゲートセットを破棄する
            if (this.m_action_on_load_end != null) {
                // Once cleared, a later run on this instance reports to no one unless
                // SetActionOnLoadEnd is called again.
                this.m_action_on_load_end = null;
            }
        }

        /// <summary>
        /// アセットバンドルからロードを行います.
        /// </summary>
        /// <param name="in_category">カテゴリ</param>
        /// <param name="in_scope">ロードシーンタイプ</param>
        /// <param name="in_match_pattern">保存済追加音のファイル名検索フィルタ</param>
        /// <returns>true : ロード開始 / false : ロード開始失敗</returns>
        public bool LoadFromDLResources(AddonSoundInfo.SoundCategory in_category, SoundManager.SoundDataScope in_scope, AddonSoundDefines.MatchPatternOrder in_match_pattern = null)
        {
            // The return value is always true. Readiness problems show up later through IsError
            // and the end delegate.
            this.m_load_task = CoroutineBeh.StartCoroutine(this.loadTask(in_category, in_scope, in_match_pattern));
            return true;
        }

        /// <summary>
        /// このローダに対して中断リクエストを送ります.
        /// </summary>
        public void Interrupt()
        {
            // This only sets flags; loadTask polls the interrupt flag while each bundle loads and
            // interrupts that bundle's loader. Neither flag is cleared in this class, so each
            // remaining bundle in the run is interrupted once it starts waiting. The end delegate
            // still fires with the sounds registered so far.
            this.m_is_interrupt_requested = true;
            this.m_is_cancelled = true;
        }

        /// <summary>
        /// ソフトロードのためのCoroutineです.
        /// </summary>
        /// <param name="category">カテゴリ</param>
        /// <param name="in_scope">ロードシーンタイプ</param>
        /// <param name="in_match_pattern">保存済追加音のファイル名検索フィルタ</param>
        private IEnumerator loadTask(AddonSoundInfo.SoundCategory category, SoundManager.SoundDataScope in_scope, AddonSoundDefines.MatchPatternOrder in_match_pattern)
        {
            List<AddonSoundAssetInfo> asset_info_list = new List<AddonSoundAssetInfo>();
            ReadyStatus ready_status = this.getValidAddonSoundInfo_Inner(category, in_match_pattern, out asset_info_list);
            if (ready_status != AddonSoundLoader.ReadyStatus.LOAD_READY) {
                // For any status other than LOAD_READY, IsError is set and the delegate gets an
                // empty list. IsLoading is never set true on this path.
                this.m_is_error = true;
                // ロード完了通知を行う
                if (this.m_action_on_load_end != null) {
                    this.m_action_on_load_end(new AddonSoundLoadEndArgs(this.m_is_error, new List<AddonSoundInfo>()));
                }
                this.m_is_loading = false;
                this.m_load_task = null;
                yield break;
            }

            // ロード開始
            this.m_is_loading = true;

            // パス情報を取得しておく
            string CACHE_PATH = AddonSoundUtil.GetCachePath(this.AddonSoundGroup);

            // ロードしたサウンド情報保持用リスト
            List<AddonSoundInfo> loaded_sound_list = new List<AddonSoundInfo>();

            // アセットバンドルのロードを行いつつ登録を行う
            foreach (AddonSoundAssetInfo asset_info in asset_info_list) {
                // ファイル名フィルタが有効ならマッチングチェックをしておく
                if (in_match_pattern != null) {
                    if (in_match_pattern.IsMatched(asset_info.AssetFileName) == false) {
                        // フィルタアウトされたので対象外
                        continue;
                    }
                }

                // ロード対象のアセットバンドルをロードする
                using (ResidentAssetBundleLoader list_loader = new ResidentAssetBundleLoader()) {
                    // 各種情報を取得する
                    string filename   = asset_info.AssetFileName + Functions.GetAssetBundleSuffix();
                    // SubPath is added to the cache folder only, and the file name is the bare
                    // asset name plus the suffix. This is where the downloader stored the bundle.
                    string cache_path = CACHE_PATH;
                    if (string.IsNullOrEmpty(asset_info.SubPath) == false) {
                        cache_path = cache_path + "/" + asset_info.SubPath;
                    }
                    // The group's voice-list load timeout is reused for every sound bundle.
                    TimeSpan timeout  = AddonSoundUtil.GetTimeoutSettings(this.AddonSoundGroup).LoadVoiceListTimeout;
                    
                    // ロードを開始する
                    list_loader.StartLoad(filename, cache_path, timeout);
                    
                    // ロード終了まで待機する
                    while (list_loader.IsLoading == true) {
                        // The interrupt request is checked every frame while waiting, so an
                        // Interrupt call takes effect by the next frame.
                        if (this.m_is_interrupt_requested == true) {
                            // 中断リクエストが発生！
                            list_loader.Interrupt();
                        }
                        yield return null;
                    }

                    // ロードに成功したかを取得する
                    if (list_loader.LoadedAsset != null) {
                        // ロードしてきたアセットオブジェクトリスト
                        AssetBundleRequest allAssetLoadRequest = list_loader.LoadedAsset.LoadAllAssetsAsync();
                        // All assets load asynchronously, and allAssets is read only after the
                        // request finishes.
                        yield return allAssetLoadRequest;
                        
                        // オブジェクトごとに分解しておく
                        List<AudioClip> audio_clip_list = new List<AudioClip>();
                        List<TextAsset> text_asset_list = new List<TextAsset>();
                        // Objects other than AudioClip and TextAsset are ignored.
                        foreach (UnityEngine.Object get_obj in allAssetLoadRequest.allAssets) {
                            // AudioClip ?
                            AudioClip get_audio_clip = get_obj as AudioClip;
                            if (get_audio_clip != null) {
                                audio_clip_list.Add(get_audio_clip);
                                continue;
                            }

                            // TextAsset ?
                            TextAsset get_text_asset = get_obj as TextAsset;
                            if (get_text_asset != null) {
                                text_asset_list.Add(get_text_asset);
                                continue;
                            }
                        }

                        // サウンドファイルのファイル名とマッチする再生情報ファイルを捕捉しながらサウンドの登録を行う
                        bool is_streaming_sound_exist = false;
                        foreach (AudioClip audio_clip in audio_clip_list) {
                            // サウンドファイルのファイル名と再生情報を一致するか
                            List<AddonSoundFileInfo> sound_info_list = asset_info.SoundList.FindAll((AddonSoundFileInfo x) => {
                                // Clips are matched by name against each entry's FileName with the
                                // directory and extension removed. For example, the entry
                                // "voice/v001.ogg" pairs with a clip named "v001".
                                return Path.GetFileNameWithoutExtension(x.FileName) == audio_clip.name;
                            });
                            if (sound_info_list.Count == 0) {
                                // A clip with no voice-list entry is not registered. This also
                                // drops clips whose entries were removed by the category or group
                                // filter.
                                continue;
                            }
                            if (sound_info_list.Count > 1) {
                                // A clip name that matches two or more entries is ambiguous, so
                                // the clip is skipped rather than registered more than once.
                                continue;
                            }

                            AddonSoundFileInfo sound_info      = sound_info_list[0];
                            // The defaults are ONE_SHOT and a rewind of 0, with FileName passed
                            // unchanged. The text-asset constructor, by contrast, strips the
                            // directory and extension.
                            AddonSoundInfo     addon_sound_info = new AddonSoundInfo(sound_info.FileName, sound_info.Group, sound_info.Category, AddonSoundInfo.WrapType.ONE_SHOT, 0.0f);
                            if (string.IsNullOrEmpty(sound_info.InfoFileName) == false) {
                                // 再生情報をアセットファイルから各種読み込む
                                string play_info_name = Path.GetFileNameWithoutExtension(sound_info.InfoFileName);
                                List<TextAsset> play_info_list = text_asset_list.FindAll((TextAsset x) => {
                                    return x.name == play_info_name;
                                });
                                // The play-info file is used only when exactly one text asset has
                                // its name. When there are none or several, the defaults stay.
                                if (play_info_list.Count == 1) {
                                    TextAsset play_info = play_info_list[0];
                                    addon_sound_info = new AddonSoundInfo(play_info, sound_info.Group, sound_info.Category);
                                }
                            }

                            // SoundManager へ登録
                            SoundManager.addAddonSound(addon_sound_info, asset_info.AssetFileName, audio_clip, in_scope);

                            // リストへ追加しておく
                            loaded_sound_list.Add(addon_sound_info);
                            
                            // ストリーミング音源を含むか判定する
                            if (audio_clip.loadType == AudioClipLoadType.Streaming) {
                                // A single streaming clip is enough to keep the whole bundle open.
                                is_streaming_sound_exist = true;
                            }
                        }

                        // ストリーミング音源が含まれている場合、AssetBundleの破棄を遅らせないと音切れが発生するので、破棄タイミングをずらす
                        if (is_streaming_sound_exist == true) {
                            // Bundles kept here are unloaded only in Dispose.
                            this.m_streaming_sound_asset_list.Add(list_loader.LoadedAsset);
                        }
                        else {
                            // Bundles without streaming clips are closed at once, keeping the
                            // objects already loaded from them.
                            list_loader.LoadedAsset.Unload(false);
                        }
                    }
                }
            }

            // ロード完了通知を行う
            if (this.m_action_on_load_end != null) {
                // A bundle that fails to load or is interrupted simply leaves its sounds out of
                // loaded_sound_list. The delegate is still called.
                this.m_action_on_load_end(new AddonSoundLoadEndArgs(this.m_is_error, loaded_sound_list));
            }

            // ロード終了
            this.m_is_loading = false;
            this.m_load_task = null;
        }
    }
}
