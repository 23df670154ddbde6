using UnityEngine;
using MJM.Network;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.Net;
using Prj;
using Prj.Tar;
using System.Text;
using System.Threading;
using MJM.Item.Treasure;
using MJM.Avatar;

namespace MJM.Item {
    /// <summary>
    /// ローカルアイテムDATAの取扱窓口
    /// </summary>
    public static class LocalItemDB {
		
        #region NestedTypes

        /// <summary>
        /// 受信：アイテム
        /// </summary>
        public delegate void ReceiveItemCallback(CharacterType characterType, ItemHeader header, TarFile tarFile);
        /// <summary>
        /// 受信：アイテムリスト（ページ単位）
        /// </summary>
        public delegate void ReceiveItemListCallback(CharacterType characterType, ItemCategory itemCategory, int page, int totalItemCount, ItemHeader[] headers);
        /// <summary>
        /// 受信：アイテムリスト（ページ単位）
        /// </summary>
        public delegate void ReceiveTemporaryItemListCallback(int index, int count, int totalItemCount, ITreasureData[] items);
        /// <summary>
        /// 受信：アイテムリスト（インデックス指定）
        /// </summary>
        public delegate void ReceiveLocationItemListCallback(CharacterType characterType, ItemCategory itemCategory, int index, int count, ItemSort itemSort, int totalItemCount, ItemHeader[] headers);
        /// <summary>
        /// 受信：装備コーデ
        /// </summary>
        public delegate void ReceiveItemLocationListCallback(ItemLocation[] locations);
        /// <summary>
        /// 受信：默认装备アイテム
        /// </summary>
        public delegate void ReceiveDefaultItemListCallback(CharacterType characterType, ItemHeader[] headers);
        /// <summary>
        /// 受信：アバター装備装備アイテム
        /// </summary>
        public delegate void ReceiveEquipItemListCallback(CharacterType characterType, ItemHeader[] headers);
        /// <summary>
        /// 受信：カードアイテムリスト（インデックス指定）
        /// </summary>
        public delegate void ReceiveCardBinderItemListCallback(int index, int count, ItemSort itemSort, int totalItemCount, bool existUsedCard, CardItem.CardBinderCardItem[] cardItems);
        /// <summary>
        /// 受信:カードアイテム画像
        /// </summary>
        public delegate void ReceiveCardItemTextureCallback(CardItem.CardItemHeader header, AEWidget.IClipTexture clipTexture);
        /// <summary>
        /// Receives the shop array from RequestShopList, or null once onReceiveShopList has used up
        /// its retries.
        /// </summary>
        public delegate void ReceiveShopListCallback(ShopData[] shops);
        /// <summary>
        /// On final failure, products and exchangeToken are null, while totalItemCount carries
        /// whatever the last failed reply reported.
        /// </summary>
        public delegate void ReceiveMedalExchangeShopItemListCallback(ShopData shop, int index, int count, ItemSort sort, int totalItemCount,
                                                                      MedalExchangeShopProduct[] products, string exchangeToken);

        /// <summary>
        /// A generic disk cache holding one texture per data item. Each item is stored as a tar
        /// file named makeCacheFileName(data) inside CachePathName. The file holds the image under
        /// TextureEntryName and the data's JSON under AdditionalEntryName. cachedDatas records
        /// which items are on disk: Contains consults it, Request reads the file, and Save writes
        /// the file and registers it. Subclasses must override the virtual hooks, because the
        /// defaults return empty or default values and IsSameData returns false.
        /// </summary>
        public class TextureCacheBase<DataType, KeyType>
        {
            /// <summary>
            /// The texture argument is null when the file lacks the image entry or the bytes fail
            /// to decode.
            /// </summary>
            public delegate void ReceiveTextureCallback(DataType in_data, Texture2D texture);
            /// <summary>
            /// Set once by the constructor. These are the directory and the two entry names that
            /// Save writes and the loaders look for.
            /// </summary>
            private string m_cache_path_name;
            private string m_texture_entry_name;
            private string m_additional_entry_name;
			/// <summary>
			/// Maps GetKey(data) to the data saved with the file. Save and LoadAllCacheTask add
			/// entries; Contains removes stale ones.
			/// </summary>
			protected Dictionary<KeyType, DataType> cachedDatas = new Dictionary<KeyType, DataType>();
            public TextureCacheBase(string in_cache_path_name, string in_texture_entry_name, string in_additional_entry_name) {
                m_cache_path_name = in_cache_path_name;
                m_texture_entry_name = in_texture_entry_name;
                m_additional_entry_name = in_additional_entry_name;
            }
			/// <summary>
			/// Every subclass shown here returns makeCacheFileName(data), so the dictionary key and
			/// the file name coincide.
			/// </summary>
			public virtual KeyType GetKey(DataType in_data) { return default(KeyType); }
			/// <summary>
			/// With this default, Contains discards any stored entry it finds and reports a miss,
			/// so a subclass must override it to get hits.
			/// </summary>
			public virtual bool IsSameData(DataType in_cached, DataType in_data) { return false; }
            public virtual string makeCacheFileName(DataType in_data) { return string.Empty; }
            /// <summary>
            /// DataToJSON and GetDataFromJSON must round-trip. LoadAllCacheTask rebuilds the data
            /// from the stored JSON and computes its key again, so the rebuilt data must give the
            /// same GetKey as the original.
            /// </summary>
            public virtual Hashtable DataToJSON(DataType in_data) { return null; }
            public virtual DataType GetDataFromJSON(Hashtable in_data) { return default(DataType); }
            public string CachePathName { get { return m_cache_path_name; } }
            public string TextureEntryName { get { return m_texture_entry_name; } }
            public string AdditionalEntryName { get { return m_additional_entry_name; } }
            /// <summary>
            /// True only while LoadAllCacheTask walks an existing directory. StartWatchingCacheLoad
            /// polls it.
            /// </summary>
            public bool IsAllCacheHeaderLoading { get; private set; }
			/// <summary>
			/// A hit needs the key to be present and IsSameData to accept the stored data. On a
			/// mismatch the entry is dropped and false is returned. For example, a
			/// ShopIconDataCache holding "shopicon_5", asked about shop 5 whose IsSameShopData now
			/// fails, removes "shopicon_5". The caller then downloads and Save writes the same file
			/// name again.
			/// </summary>
			public bool Contains(DataType in_data) {
                var key = GetKey(in_data);
                lock (mainThreadTasksLock)
                {
                    if (!cachedDatas.ContainsKey(key))
						return false;

					if (IsSameData(cachedDatas[key], in_data))
						return true;

					cachedDatas.Remove(key);
					return false;
				}
			}
			/// <summary>
			/// The file read runs on a thread-pool thread, so a found image reaches onReceive
			/// later, from Update.
			/// </summary>
			public void Request(DataType in_data, ReceiveTextureCallback onReceive) {
				var _args = TupleUtil.Make(in_data, onReceive);
				ThreadPool.QueueUserWorkItem(loadTarFileTask, _args);
			}
			/// <summary>
			/// Reads the whole tar file and keeps the content of the entry named TextureEntryName.
			/// When several entries share that name, the last one wins, because the loop keeps
			/// overwriting png.
			/// </summary>
			private void loadTarFileTask(object argsObj) {
				var args = (Prj.Tuple<DataType, ReceiveTextureCallback>)argsObj;
                DataType in_data = args.Item1;
				var onReceive      = args.Item2;

                // This path must match the one Save writes to, so both use CachePathName plus
                // makeCacheFileName.
                var fileName = string.Format("{0}/{1}", CachePathName, makeCacheFileName(in_data));
				var tar      = TarFile.Read(fileName);

				byte[] png            = null;

				foreach (var entry in tar.Entries) {
					if (entry.Name == TextureEntryName) {
						png = entry.Content;
						continue;
					}
				}

				// エントリーが見つからない場合は失敗とする
				if (png == null) {
					// A missing entry is reported through the main-thread queue, the same way as
					// success, so the callback runs inside Update.
					AddMainThreadTask(() => {
                        onReceive(in_data, null);
					});
					return;
				}

				try {
					// Creating the Texture2D and calling LoadImage are Unity calls, so they are
					// deferred into the queued task, which captures png. The 8×8 size is replaced
					// by the image's own size when LoadImage succeeds.
					AddMainThreadTask(() => {
						var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                        tex.name = "cache:" + makeCacheFileName(in_data);

						// LoadImage returns false for bytes it cannot decode as an image, and the
						// callback then gets null.
						var result = tex.LoadImage(png);
						if (result == false) {
                            onReceive(in_data, null);
							return;
						}

                        onReceive(in_data, tex);
					});
				} catch {

                    onReceive(in_data, null);
				}
			}
			/// <summary>
			/// キャッシュ保存
			/// </summary>
            public void Save(DataType in_data, TarFile tarFile) {
				// ディレクトリがなければ作る
                if (!Directory.Exists(CachePathName)) {
                    // If the directory still does not exist after CreateDirectory, Save returns
                    // without writing, and the item stays uncached.
                    var dirInfo = Directory.CreateDirectory(CachePathName);
					if (dirInfo.Exists == false)
						return;
				}

                var fileName = makeCacheFileName(in_data);
				try {
  
                    // The metadata entry is added to the caller's tarFile itself, so the tar that
                    // was passed in now carries it. ASCII is used both here and when the entry is
                    // read back, so the JSON text must stay within ASCII to survive the round
                    // trip.
                    tarFile.AddEntry(AdditionalEntryName, System.Text.Encoding.ASCII.GetBytes(global::NewJSON.JsonEncode( DataToJSON(in_data))));
					var path = string.Format("{0}/{1}", CachePathName, fileName);
					tarFile.Write(path);
					// キャッシュヘッダーに登録
                    var key = GetKey(in_data);
                    // The key is registered only after Write returns. If anything in the try
                    // throws, cachedDatas is untouched, so Contains keeps missing and the next
                    // request fetches again.
                    cachedDatas[key] = in_data;

				} catch {

					// 書き込みエラーが出ても何もしない
				}
			}
            /// <summary>
            /// A coroutine that reads the directory's files one at a time, waiting a frame at a
            /// time for each AsyncTarFile read. For each file it takes the last AdditionalEntryName
            /// entry, decodes its JSON into a Hashtable and rebuilds the data with GetDataFromJSON.
            /// The data is registered under its key unless that key is already present. Files
            /// without the entry, or whose JSON is not an object, are skipped.
            /// </summary>
            public IEnumerator LoadAllCacheTask()
            {
                // The directory check comes before IsAllCacheHeaderLoading is set, so the flag
                // stays false and the watcher does not wait on this cache.
                if (!Directory.Exists(CachePathName)) {
					// 格納先ディレクトリがまだない場合は全件読込み済みとして扱う
                    yield break;
				}

                IsAllCacheHeaderLoading = true;
                var fileNames = Directory.GetFiles(CachePathName);
				foreach (string fileName in fileNames)
				{
					var tar = AsyncTarFile.Read(fileName);

					// 非同期が終わるのを待つ
					while (tar.CurrentStatus == AsyncTarFile.Status.Reading) {
						yield return new WaitForEndOfFrame();
					}


                    var neededEntry = tar.TarFileData.Entries.LastOrDefault(entry => entry.Name == AdditionalEntryName);
					if (neededEntry != null)
					{
                        //ヘッダ取得
                        var json = System.Text.Encoding.ASCII.GetString(neededEntry.Content);
                        Hashtable table = NewJSON.JsonDecode(json) as Hashtable;
                        if (table != null)
                        {
                            var data = GetDataFromJSON(table);

                            //キャッシュヘッダーに登録（すでに存在する場合は既存のものを優先）
                            var key = GetKey(data);
                            lock (mainThreadTasksLock)
                            {
                                var cacheFileName = Path.GetFileName(fileName);
                                // An entry already present wins over the disk copy. This covers,
                                // for example, one that Save registered while this coroutine was
                                // waiting on a frame.
                                if (cachedDatas.ContainsKey(key))
                                {
                                    continue;
                                }
                                //キャッシュヘッダーに登録
                                cachedDatas[key] = data;
                            }
                        }
					}
				}

                // Reset only after every file has been handled, so callers see true for the whole
                // walk.
                IsAllCacheHeaderLoading = false;
			}
			/// <summary>
			/// Clears the in-memory index only; the files are deleted separately by
			/// DeleteAllLocalItemResource.
			/// </summary>
			public void ClearCacheDatas() {
                cachedDatas?.Clear();
			}
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// These directories sit directly under persistentDataPath, as does oldTournamentDataPath.
        /// Start deletes all five of them recursively.
        /// </summary>
        private static readonly string itemDataPath_Unity4       = Application.persistentDataPath + "/item";
        private static readonly string shopDataPath_Unity4       = Application.persistentDataPath + "/shop";
        private static readonly string loginBonusDataPath_Unity4 = Application.persistentDataPath + "/login_bonus";
        private static readonly string tournamentV2DataPath_Unity4 = Application.persistentDataPath + "/tournament_v2";
        private static readonly string oldTournamentDataPath = Application.persistentDataPath + "/tournament";

        /// <summary>
        /// Current caches live under dataRootPath. leagueDataPath is the exception and sits
        /// directly under persistentDataPath.
        /// </summary>
        private static readonly string dataRootPath = Application.persistentDataPath + "/data";
        private static readonly string itemDataPath          = dataRootPath + "/item";
        private static readonly string shopDataPath          = dataRootPath + "/shop";
        private static readonly string loginBonusDataPath    = dataRootPath + "/login_bonus";
        private static readonly string tournamentV2DataPath  = dataRootPath + "/tournament_v2";
        private static readonly string leagueDataPath  = Application.persistentDataPath + "/league";
        /// <summary>
        /// Each retrying handler reissues a request while retryCount &lt; retryMax. Trace: a
        /// failure at count 0 retries with 1, then 2, then 3; a failure at 3 gives up. That makes
        /// four server calls at most before the final failure callback.
        /// </summary>
        private static readonly int retryMax = 3;
        #endregion

        #region Header Cahce

        /// <summary>
        /// キャラ個別アイテムデータキャッシュ
        /// </summary>
        private class CustomizeItemDataCache
        {
            /// <summary>
            /// Save adds this entry to hold the ItemHeader JSON, and loadTarFileTask strips it
            /// before handing the tar to callers.
            /// </summary>
            private static readonly string headerEntryName = "header";
			/// <summary>
			/// Static and keyed by cache file name, so every instance shares it. Start creates one
			/// instance.
			/// </summary>
			private static Dictionary<string, ItemHeader> headerCache = new Dictionary<string, ItemHeader>();
            /// <summary>
            /// Static, like headerCache. It is set only by LoadAllCacheHeaderTask.
            /// </summary>
            public static bool IsAllCacheHeaderLoading { get; private set; }
			/// <summary>
			/// ヘッダーを持っているかをチェック
			/// </summary>
			public bool Contains(CharacterType characterType, ItemHeader itemHeader) {
                // The key is the file name built from the character type, category and ID.
                // Equality of the whole ItemHeader decides whether the cached file is current.
                var key = makeCacheFileName(characterType, itemHeader);
				if (headerCache.ContainsKey(key)) {
					if (itemHeader.Equals(headerCache[key])) {
						// ヘッダまで同じならキャッシュあるよ
						return true;

					} else {
                        // The removal is made under the same lock that LoadAllCacheHeaderTask and
                        // Save hold when they write headerCache.
                        lock (mainThreadTasksLock)
                        {
                            // ヘッダが違うならファイル変わったのでキャッシュない
                            headerCache.Remove(key);
                        }
						return false;
					}
				}
				return false;
			}
			/// <summary>
			/// キャッシュを使用したリクエスト
			/// </summary>
			public void Request(CharacterType characterType, ItemHeader itemHeader, ReceiveItemCallback onReceive) {
				// QueueUserWorkItem takes a single object, so the three arguments travel as one
				// tuple and are unpacked in loadTarFileTask.
				var _args = TupleUtil.Make(characterType, itemHeader, onReceive);
				ThreadPool.QueueUserWorkItem(loadTarFileTask, _args);
			}
			/// <summary>
			/// キャッシュ保存
			/// </summary>
			public static void Save(CharacterType characterType, ItemHeader itemHeader, TarFile tarFile) {

				// ディレクトリがなければ作る
				if (!Directory.Exists(itemDataPath)) {
						var dirInfo = Directory.CreateDirectory(itemDataPath);
						if (dirInfo.Exists == false) {
						return;
					}
				}

				// Adds the header entry, writes the file, then removes the entry again. In
				// onReceiveAvatarParts the same tarFile has already been passed to onReceive, so
				// the caller's tar returns to the entries the server sent.
				var fileName = makeCacheFileName(characterType, itemHeader);
				try {

					tarFile.AddEntry(headerEntryName, System.Text.Encoding.ASCII.GetBytes(NewJSON.JsonEncode(itemHeader.ToJSONObject())));
					var path = string.Format("{0}/{1}", itemDataPath, fileName);
					tarFile.Write(path);
					tarFile.RemoveEntry(headerEntryName);
					// キャッシュヘッダーに登録
					lock (mainThreadTasksLock) {
						// Registered under fileName, which is the same string Contains computes as
						// its key.
						headerCache[fileName] = itemHeader;
					}
				} catch {

					// 書き込みエラーが出ても何もしない
				}
			}
            /// <summary>
            /// キャッシュファイル名
            /// </summary>
            private static string makeCacheFileName(CharacterType characterType, ItemHeader itemHeader) {
				return makeCacheFileName(characterType, itemHeader.Category, itemHeader.ID);
			}
            /// <summary>
            /// キャッシュファイル名
            /// </summary>
            private static string makeCacheFileName(CharacterType characterType, ItemCategory itemCategory, uint itemID) {
				// BG and Waku names ignore characterType. For example, BG item 7 becomes "cbg0007"
				// for every character, so all characters share one file.
				if (itemCategory == ItemCategory.BG) {
					return string.Format("cbg{0:D4}", itemID);
				}
				if (itemCategory == ItemCategory.Waku) {
					return string.Format("cwk{0:D4}", itemID);
				}

                // Each listed category adds its one-letter suffix; any other category adds
                // nothing.
                string lsp1Category = null;
				switch (itemCategory) {
					case ItemCategory.Head: lsp1Category = "a";break;	//あ
					case ItemCategory.Acce: lsp1Category = "b";break;	//い
					case ItemCategory.Face: lsp1Category = "c";break;	//う
					case ItemCategory.Deco: lsp1Category = "d";break;	//え
					case ItemCategory.Outer: lsp1Category = "e";break;	//お
					case ItemCategory.Inner: lsp1Category = "f";break;	//か
                    default: lsp1Category = string.Empty; break;        // 無し
				}
                // Worked example: characterType value 0, Head, ID 12 gives "chr01a_0012". Value 2,
                // an unlisted category, ID 12345 gives "chr03_12345", because D4 pads to four
                // digits but does not truncate. The ",0" alignment adds no padding.
                return string.Format("chr{0,0:D2}{1}_{2,0:D4}", (int)characterType+1, lsp1Category, itemID);
			}
			/// <summary>
			/// Runs on a thread-pool thread. It reads the cached tar and removes the header entry
			/// so the caller sees the same entries as a server download. The callback is then
			/// queued for Update.
			/// </summary>
			private static void loadTarFileTask(object argsObj) {
				var args = (Prj.Tuple<CharacterType, ItemHeader, ReceiveItemCallback>)argsObj;
				
				var characterType = args.Item1;
				var itemHeader    = args.Item2;
				var onReceive     = args.Item3;
				
				var fileName = string.Format("{0}/{1}", itemDataPath, makeCacheFileName(characterType, itemHeader));
				var tar      = TarFile.Read(fileName);
				tar.RemoveEntry(headerEntryName);

				AddMainThreadTask(() => {
					onReceive(characterType, itemHeader, tar);
				});
			}
            /// <summary>
			/// キャッシュヘッダーをロード
			/// </summary>
			public static IEnumerator LoadAllCacheHeaderTask() {

				// ディレクトリがなかった場合は
				// キャッシュが一つもないことになるのでそのまま終了
				if (!Directory.Exists(itemDataPath)) {
					// Returning here leaves IsAllCacheHeaderLoading false, so
					// StartWatchingCacheLoad does not wait for this cache.
					yield break;
				}

				IsAllCacheHeaderLoading = true;

				// キャッシュファイルを全部読み込む
				var fileNames = Directory.GetFiles(itemDataPath);
				foreach (string fileName in fileNames) {
					// Files are read one at a time. Each read is polled once per frame until it
					// leaves the Reading state.
					var tar = AsyncTarFile.Read(fileName);

					// 非同期が終わるのを待つ
					while (tar.CurrentStatus == AsyncTarFile.Status.Reading) {
						yield return new WaitForEndOfFrame();
					}

					// The last entry named header is used if the file holds more than one.
					var headerEntry = tar.TarFileData.Entries.LastOrDefault((entry) => {
						return entry.Name == headerEntryName;
					});
						
					if (headerEntry != null) {
						//ヘッダ取得
						var json = System.Text.Encoding.ASCII.GetString(headerEntry.Content);
						Hashtable table = NewJSON.JsonDecode(json) as Hashtable;
						if (table != null) {
							var header = ItemHeader.CreateFromJSONObject(table);

							//キャッシュヘッダーに登録
							lock (mainThreadTasksLock) {
								var cacheFileName = Path.GetFileName(fileName);
								// Unlike TextureCacheBase.LoadAllCacheTask, this overwrites any
								// existing entry. The key is the file's own name, not one computed
								// from the decoded header.
								headerCache[cacheFileName] = header;
							}
						}
					}
				}

				IsAllCacheHeaderLoading = false;
			}
			/// <summary>
			/// Clears memory only; the files in itemDataPath remain until
			/// DeleteAllLocalItemResource deletes them.
			/// </summary>
			public static void ClearHeaderCache() {
				if (headerCache != null) {
					headerCache.Clear();
				}
			}
		}
        #endregion

        #region DB

        /// <summary>
        /// キャラ個別アイテムデータDB（サーバーと通信する）
        /// </summary>
        private class CustomizeItemDataDB
        {
            #region Public Methods

            /// <summary>
            /// リクエスト
            /// </summary>
            public void Request(CharacterType characterType, ItemHeader itemHeader, ReceiveItemCallback onReceive) {
                // The first attempt passes retryCount 0 to onReceiveAvatarParts, which decides
                // between delivering, retrying and giving up.
                ApplicationServerAPI.RequestDownloadAvatarParts(characterType, itemHeader.Category, itemHeader.ID, (success, statusCode, tarFile) => {
                    onReceiveAvatarParts(success, statusCode, 0, characterType, itemHeader, tarFile, onReceive);
                });
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// On success the callback runs first, and then a non-empty tar is saved, so the caller
            /// gets the data before any disk write. On failure the download is repeated with
            /// retryCount one higher until retryMax is reached. After that the callback gets a null
            /// tar.
            /// </summary>
            private void onReceiveAvatarParts(bool success, HttpStatusCode statusCode, int retryCount, CharacterType characterType, ItemHeader itemHeader, TarFile tarFile, ReceiveItemCallback onReceive)
            {
                if (success)
                {
                    onReceive(characterType, itemHeader, tarFile);

                    // An empty tar is delivered but not cached, so the next request for that item
                    // goes to the server again.
                    if (tarFile.Count > 0)
                    {
                        CustomizeItemDataCache.Save(characterType, itemHeader, tarFile);
                    }
                }
                else if (retryCount < retryMax)
                {
                    // retryCount is this call's own copy. It is incremented before the lambda
                    // captures it, so the next handler sees the new count.
                    retryCount++;
                    ApplicationServerAPI.RequestDownloadAvatarParts(characterType, itemHeader.Category, itemHeader.ID, (_success, _statusCode, _tarFile) => {
                        onReceiveAvatarParts(_success, _statusCode, retryCount, characterType, itemHeader, _tarFile, onReceive);
                    });
                }
                else
                {
                    onReceive(characterType, itemHeader, null);
                }
            }

            #endregion
        }

        /// <summary>
        /// アバター画像受取DB
        /// </summary>
        private class AvatarImageRender
        {
            /// <summary>
            /// リクエスト
            /// </summary>
            public void Request(string in_name_prefix, int user_id, TextureCacheBase<int, string> in_cache, TextureCacheBase<int, string>.ReceiveTextureCallback onReceive) {
                // Downloads the image for user_id. A failed call, a non-OK status or null bytes
                // give a null texture. Otherwise the bytes are decoded and re-encoded as PNG into
                // a fresh tar that in_cache saves under the user's file name, and then the
                // callback receives the texture.
                ApplicationServerAPI.RequestDownloadAvatar(user_id, (success, statusCode, imageData) => {
                    if (!success || statusCode != HttpStatusCode.OK || imageData == null) {
                        if (onReceive != null) {
                            onReceive(user_id, null);
                        }
                        return;
                    }

                    var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                    tex.LoadImage(imageData);
                    tex.name = in_name_prefix + "(id:" + user_id + ")";

                    if (tex != null) {
                        var tarFile = new TarFile();
                        // The cache stores a PNG produced from the decoded texture, not the bytes
                        // the server sent.
                        var png = tex.EncodeToPNG();
                        tarFile.AddEntry(in_cache.TextureEntryName, png);
                        // キャッシュ保存
                        in_cache.Save(user_id, tarFile);
                    }

                    if (onReceive != null) {
                        onReceive(user_id, tex);
                    }
                });
            }
        }

        /// <summary>
        /// One file per user, "usericon_&lt;id&gt;" (for example "usericon_42"), with the ID stored
        /// in the "user_id" entry. IsSameData compares IDs that already match whenever the keys
        /// match, so any existing file is a hit. A refresh needs is_overwrite in
        /// RequestLeagueAvatarImage.
        /// </summary>
        private class AvatarImageCache : TextureCacheBase<int, string>
        {
            public AvatarImageCache(string in_save_path) : base(in_save_path, "texture.png", "user_id") { }
            public override string GetKey(int in_data) { return makeCacheFileName(in_data); }
            public override bool IsSameData(int in_cached, int in_data) { return in_cached == in_data; }
            public override string makeCacheFileName(int in_data) { return "usericon_" + in_data.ToString(); }
            public override Hashtable DataToJSON(int in_data)
            {
                Hashtable table = new Hashtable();
                table.Add("UserID", in_data);
                return table;
            }
            /// <summary>
            /// Reads back the "UserID" number that DataToJSON stored, so LoadAllCacheTask can
            /// rebuild the key.
            /// </summary>
            public override int GetDataFromJSON(Hashtable in_table) { return (int)JSONUtil.GetNumberFromJSON(in_table, "UserID"); }
        }
        /// <summary>
        /// A clip texture that owns the Texture2D decoded from a card cache file, so the receiver
        /// can release it by calling Dispose.
        /// </summary>
        public sealed class CacheClipTexture : AEWidget.ClipTexture, IDisposable
        {
            private bool isDisposed;

            public CacheClipTexture(Texture2D texture,
                                     int width, int height, float u, float v)
                : base(texture, width, height, u, v)
            { }

            /// <summary>
            /// The isDisposed flag makes repeated Dispose calls do nothing after the first destroys
            /// the texture.
            /// </summary>
            public override void Dispose() {
                if (isDisposed) {
                    return;
                }

                if (texture != null) {
                    GameObject.Destroy(texture);
                }

                isDisposed = true;
            }
        }
        /// <summary>
        /// カードアイテムキャッシュ管理
        /// </summary>
        private class CardItemDataCache
        {
            #region Private Fields
            /// <summary>
            /// Public so that CardItemDataRender writes exactly the entry names that
            /// loadTarFileTask looks for.
            /// </summary>
            public static readonly string TextureEntryName = "texture.png";
            public static readonly string ClipInfoEntryName = "clipinfo";
            private static readonly string headerEntryName = "header";
            /// <summary>
            /// Keyed by CardID string. It starts empty and is filled only by Save, so a card is
            /// read from disk only after it was rendered and saved during the same run.
            /// </summary>
            private static Dictionary<string, CardItem.CardItemHeader> headerCache = new Dictionary<string, CardItem.CardItemHeader>();
            #endregion

            #region Public Methods
            /// <summary>
            /// ヘッダーを持っているかをチェック
            /// </summary>
            public bool Contains(CardItem.CardItemHeader header) {
                // A null header counts as not cached. RequestCardItemImage then passes it to
                // CardItemDataRender, which answers null straight away.
                if (header == null)
                    return false;
                var key = makeCacheFileName(header);

				lock(mainThreadTasksLock)
				{
					if (!headerCache.ContainsKey(key))
						return false;

					// ヘッダまで同じならキャッシュあるよ
					if (header.IsSameCardData(headerCache[key]))
						return true;

					// ヘッダが違うならファイル変わったのでキャッシュない
					headerCache.Remove(key);
					return false;
				}
			}
            /// <summary>
			/// キャッシュを使用したリクエスト
			/// </summary>
			public void Request(CardItem.CardItemHeader header, ReceiveCardItemTextureCallback onReceive) {
				// The header and callback travel as one tuple to the thread-pool read.
				var _args = TupleUtil.Make(header, onReceive);
                ThreadPool.QueueUserWorkItem(loadTarFileTask, _args);
            }
            /// <summary>
			/// キャッシュ保存
			/// </summary>
			public static void Save(CardItem.CardItemHeader header, TarFile tarFile) {

				// ディレクトリがなければ作る
				if (!Directory.Exists(itemDataPath)) {
						var dirInfo = Directory.CreateDirectory(itemDataPath);
						if (dirInfo.Exists == false) {
						return;
					}
				}

                // The file name is just the CardID, for example 305 gives "305". It sits in
                // itemDataPath beside the customize item files, whose names begin with letters.
                var fileName = makeCacheFileName(header);
				try {

                    // Unlike CustomizeItemDataCache.Save, the header entry stays in tarFile. The
                    // tar here is built locally by waitRenderTask, so no caller sees it.
                    tarFile.AddEntry(headerEntryName, System.Text.Encoding.ASCII.GetBytes(NewJSON.JsonEncode(header.ToJSONObject())));
					var path = string.Format("{0}/{1}", itemDataPath, fileName);
					tarFile.Write(path);
					// キャッシュヘッダーに登録
					headerCache[fileName] = header;

				} catch {

					// 書き込みエラーが出ても何もしない
				}
			}
			public static void ClearHeaderCache()
			{
				if (headerCache != null)
				{
					headerCache.Clear();
				}
			}
			#endregion

			#region Private Methods
            /// <summary>
            /// キャッシュファイル名
            /// </summary>
            private static string makeCacheFileName(CardItem.CardItemHeader header) { return header.CardID.ToString(); }

            /// <summary>
            /// Reads the tar on a thread-pool thread and keeps the last texture entry and the last
            /// clipinfo entry. Both are required; if either is missing, null is queued. The clip
            /// numbers are read on the worker thread, and the queued task only creates and decodes
            /// the texture and then wraps it in a CacheClipTexture.
            /// </summary>
            private static void loadTarFileTask(object argsObj) {
				var args = (Prj.Tuple<CardItem.CardItemHeader, ReceiveCardItemTextureCallback>)argsObj;

				var header    = args.Item1;
				var onReceive = args.Item2;

				var fileName = string.Format("{0}/{1}", itemDataPath, makeCacheFileName(header));
				var tar      = TarFile.Read(fileName);

				byte[] png         = null;
				Hashtable clipInfo = null;

				foreach (var entry in tar.Entries) {
					if (entry.Name == TextureEntryName) {
						png = entry.Content;
					}
					if (entry.Name == ClipInfoEntryName) {
						var json = System.Text.Encoding.ASCII.GetString(entry.Content);
						clipInfo = NewJSON.JsonDecode(json) as Hashtable;
					}
				}

				// エントリーが見つからない場合は失敗とする
				if (png == null || clipInfo == null) {
					AddMainThreadTask(() => {
						onReceive(header, null);
					});
					return;
				}

				try {
					// These four keys are the ones waitRenderTask writes, so a cached card
					// reproduces the clip rectangle and UV of the rendered one.
					int width  = (int)JSONUtil.GetNumberFromJSON(clipInfo, "Width");
					int height = (int)JSONUtil.GetNumberFromJSON(clipInfo, "Height");
					float u    = (float)JSONUtil.GetNumberFromJSON(clipInfo, "U");
					float v    = (float)JSONUtil.GetNumberFromJSON(clipInfo, "V");

					AddMainThreadTask(() => {
						var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
						tex.name = "cache:" + header.ShortName;

						var result = tex.LoadImage(png);
						if (result == false) {
							onReceive(header, null);
							return;
						}

						// The new CacheClipTexture owns tex, so the receiver is responsible for
						// disposing it.
						onReceive(header, new CacheClipTexture(tex, width, height, u, v));
					});
				} catch {

					onReceive(header, null);
				}
			}
            #endregion
        }

        /// <summary>
        /// カードアイテムデータ書き込み
        /// </summary>
        private class CardItemDataRender
        {
            #region Public Methods
            /// <summary>
            /// A null header is answered at once with null. Otherwise a texture generator is chosen
            /// by card type, and the as-cast confirms that the header object matches that type. Any
            /// other type, or a failed cast, leaves asyncTex null and yields a null callback.
            /// </summary>
            public void Request(CardItem.CardItemHeader header, ReceiveCardItemTextureCallback onReceive) {
                if (header == null) {
                    onReceive.Invoke(header, null);
                    return;
                }

                AsyncTexture.IAsyncTexture asyncTex = null;
                switch (header.Type) {
                    case CardItem.CardType.Bingo:
                        CardItem.CardItemBingo bingo = header as CardItem.CardItemBingo;
                        if (bingo != null)
                        {
                            asyncTex = new ItemTexture.Card.BingoCardTexture(bingo, null);
                        }
                        break;
                    case CardItem.CardType.Challenge:
                        CardItem.CardItemChallenge challenge = header as CardItem.CardItemChallenge;
                        if (challenge != null) {
                            asyncTex = new ItemTexture.Card.ChallegeCardThumbTexture(challenge, null);
                        }
                        break;
                    default:
                        break;

                }

                if (asyncTex != null) {
                    // The render happens over several frames in a global coroutine, so the
                    // callback comes later.
                    GlobalSceneManager.StartGlobalCoroutine(waitRenderTask(asyncTex, header, onReceive));
                } else {
                    onReceive(header, null);
                }
            }
            #endregion

            #region Private Methods
            /// <summary>
            /// asyncTex must also be an IClipTexture; otherwise it is disposed and null is
            /// delivered. The coroutine polls each frame until the texture is ready or reports an
            /// error, and disposes it on error. When ready and backed by a Texture2D, the PNG and
            /// clip data are saved to the card cache. The callback then receives asyncTex itself,
            /// undisposed, so ownership passes to the receiver.
            /// </summary>
            private static IEnumerator waitRenderTask(AsyncTexture.IAsyncTexture asyncTex,
                                                     CardItem.CardItemHeader header,
                                                     ReceiveCardItemTextureCallback onReceive) {
                // AEWidget.IClipTexture 以外は今のところ対応していないためここではじく
                var clipTexture = asyncTex as AEWidget.IClipTexture;
                if (clipTexture == null) {
                    asyncTex.Dispose();
                    onReceive(header, null);
                    yield break;
                }

                while (asyncTex.IsReady == false && asyncTex.Error == AsyncTexture.AsyncError.None) {
                    yield return new WaitForEndOfFrame();
                }
                if (asyncTex.Error != AsyncTexture.AsyncError.None) {
                    asyncTex.Dispose();
                    onReceive(header, null);
                    yield break;
                }

                var tex2d = asyncTex.Texture as Texture2D;
                if (tex2d != null) {
                    var tarFile   = new TarFile();
                    var png       = tex2d.EncodeToPNG();
                    // U and V come from UV1. Together with Width and Height they are what
                    // loadTarFileTask feeds to CacheClipTexture on a later cache hit.
                    var clipInfo = new Hashtable() {
                        { "Width",  clipTexture.Width },
                        { "Height", clipTexture.Height },
                        { "U", clipTexture.UV1.x },
                        { "V", clipTexture.UV1.y },
                    };
                    var json      = NewJSON.JsonEncode(clipInfo);
                    tarFile.AddEntry(CardItemDataCache.TextureEntryName, png);
                    tarFile.AddEntry(CardItemDataCache.ClipInfoEntryName, System.Text.Encoding.ASCII.GetBytes(json));

                    // キャッシュ保存
                    CardItemDataCache.Save(header, tarFile);
                }

                // The callback runs even when the texture is not a Texture2D; in that case nothing
                // is saved, and the next request renders again.
                onReceive(header, clipTexture);
            }
			#endregion
		}

        #endregion

        #region Private Fields

        /// <summary>
        /// These static instances stay null until Start assigns them, so any Request before Start
        /// fails on a null reference.
        /// </summary>
        private static CustomizeItemDataCache itemDataCache;
        private static CustomizeItemDataDB itemDataDB;
        #endregion

        #region Card Item Fields
        private static CardItemDataRender cardItemDataRender;
        private static CardItemDataCache cardItemDataCache;
        /// <summary>
        /// Guards mainThreadTasks and is also taken around cache dictionary work, so worker threads
        /// and coroutines do not interleave those changes.
        /// </summary>
        private static object mainThreadTasksLock = new object();
        /// <summary>
        /// Worker threads append here through AddMainThreadTask. Update swaps the list for a new
        /// one and runs the old one.
        /// </summary>
        private static List<Action> mainThreadTasks = new List<Action>();
        #endregion

        #region Shop Icon Fields
        private static ShopIconDataCache shopIconDataCache;
        private static ShopIconRender shopIconRender;
        /// <summary>
        /// One file per shop, "shopicon_&lt;ShopID&gt;" (for example "shopicon_3"), with the
        /// ShopData JSON in the "shop_data" entry. Freshness is decided by IsSameShopData, so
        /// changed shop data with the same ID leads to a new download.
        /// </summary>
        private class ShopIconDataCache : TextureCacheBase<ShopData, string>
        {
            public ShopIconDataCache() : base(shopDataPath, "texture.png", "shop_data") { }
            public override string GetKey(ShopData in_data) { return makeCacheFileName(in_data); }
            public override bool IsSameData(ShopData in_cached, ShopData in_data) { return in_cached.IsSameShopData(in_data); }
            public override string makeCacheFileName(ShopData in_data) { return "shopicon_" + in_data.ShopID.ToString(); }
            public override Hashtable DataToJSON(ShopData in_data) { return in_data.ToJSONObject(); }
            public override ShopData GetDataFromJSON(Hashtable in_table) { return ShopData.CreateFromJSONObject(in_table); }
        }
        private class ShopIconRender
        {
            /// <summary>
            /// Mirrors AvatarImageRender: a failure yields null; a success decodes the bytes, saves
            /// a re-encoded PNG through in_cache and returns the texture.
            /// </summary>
            public void Request(ShopData shop_data, TextureCacheBase<ShopData, string> in_cache, TextureCacheBase<ShopData, string>.ReceiveTextureCallback onReceive) {
                ApplicationServerAPI.RequestGetShopIcon((int)shop_data.ShopID, (success, statusCode, imageData) => {
                    if (!success || statusCode != HttpStatusCode.OK || imageData == null) {
                        if (onReceive != null) {
                            onReceive(shop_data, null);
                        }
                        return;
                    }

                    var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                    tex.LoadImage(imageData);
                    tex.name = "SHOP_ICON(id:" + shop_data.ShopID + ")";

                    if (tex != null) {
                        var tarFile = new TarFile();
                        var png = tex.EncodeToPNG();
                        tarFile.AddEntry(in_cache.TextureEntryName, png);
                        // キャッシュ保存
                        in_cache.Save(shop_data, tarFile);
                    }

                    if (onReceive != null) {
                        onReceive(shop_data, tex);
                    }
                });
            }
        }
        #endregion

        #region Login Bonus Icon Fields
        /// <summary>
        /// Pairs an image URL with the expected SHA-1 of the downloaded bytes as a hex string.
        /// </summary>
        public struct UrlTextureInfo
        {
            private string m_url;
            private string m_sha1;
            public UrlTextureInfo(string in_url, string in_sha1) {
                m_url = in_url;
                m_sha1 = in_sha1;
            }
            public string Url { get { return m_url; } }
            public string Sha1 { get { return m_sha1; } }
            /// <summary>
            /// Compares both URL and hash. The cache uses IsSameUrl instead, so a changed hash with
            /// the same URL still counts as cached.
            /// </summary>
            public bool IsSameData(UrlTextureInfo in_opponent) {
                if (m_url != in_opponent.Url) { return false; }
                if (m_sha1 != in_opponent.Sha1) { return false; }
                return true;
            }
            public bool IsSameUrl(UrlTextureInfo in_opponent) {
                if (m_url != in_opponent.Url) { return false; }
                return true;
            }
            /// <summary>
            /// Hashes the URL's UTF-16 bytes (Encoding.Unicode) with SHA-1 and writes each of the
            /// 20 bytes as two lowercase hex digits, giving 40 characters. For example, a byte of
            /// value 10 becomes "0a". The result gives any URL a fixed-length, file-safe name.
            /// </summary>
            public string GetUniqueCode() {
                byte[] bytes;
                using (System.Security.Cryptography.SHA1CryptoServiceProvider cSpro = new System.Security.Cryptography.SHA1CryptoServiceProvider()) {
                    bytes = cSpro.ComputeHash(System.Text.Encoding.Unicode.GetBytes(m_url));
                }
                StringBuilder hash = new StringBuilder();
                foreach (byte data in bytes) {
                    hash.Append(string.Format("{0,0:x2}", data));
                }
                return hash.ToString();
            }
        }
        /// <summary>
        /// Files are named "urltxc_" plus the 40-character URL hash, and by default the URL and
        /// hash are stored in a "urltexinfo" entry.
        /// </summary>
        private class UrlTextureCache : TextureCacheBase<UrlTextureInfo, string>
        {
            public UrlTextureCache(string in_cache_path_name, string in_texture_entry_name = "texture.png", string in_additional_entry_name = "urltexinfo")
                : base(in_cache_path_name, in_texture_entry_name, in_additional_entry_name) { }
            public override string GetKey(UrlTextureInfo in_data) { return makeCacheFileName(in_data); }
            /// <summary>
            /// Only the URL decides freshness, so a new Sha1 for an already-cached URL is not
            /// downloaded.
            /// </summary>
            public override bool IsSameData(UrlTextureInfo in_cached, UrlTextureInfo in_data) { return in_cached.IsSameUrl(in_data); }
            public override string makeCacheFileName(UrlTextureInfo in_data) { return "urltxc_" + in_data.GetUniqueCode(); }
            public override Hashtable DataToJSON(UrlTextureInfo in_data) {
                Hashtable table = new Hashtable();
                table.Add("Url", in_data.Url);
                table.Add("Sha1", in_data.Sha1);
                return table;
            }
            public override UrlTextureInfo GetDataFromJSON(Hashtable in_table) {
                return new UrlTextureInfo(JSONUtil.GetStringFromJSON(in_table, "Url"), JSONUtil.GetStringFromJSON(in_table, "Sha1"));
            }
        }
        private class UrlTextureRender
        {
            public void Request(UrlTextureInfo in_info, TextureCacheBase<UrlTextureInfo, string> in_cache, TextureCacheBase<UrlTextureInfo, string>.ReceiveTextureCallback onReceive) {
                // The download needs frame-by-frame polling, so it runs as a global coroutine and
                // the callback comes later.
                GlobalSceneManager.StartGlobalCoroutine(InnerTask(in_info, in_cache, onReceive));
            }
            private IEnumerator InnerTask(UrlTextureInfo in_info, TextureCacheBase<UrlTextureInfo, string> in_cache, TextureCacheBase<UrlTextureInfo, string>.ReceiveTextureCallback onReceive) {
                // The using block disposes the wrapper once the callback has run. The loop yields
                // one frame at a time until the request is done or reports an error.
                using (WWWWrapper www = new WWWWrapper(in_info.Url, new TimeSpan(0,0,10))) {
                    while (!www.isDone && string.IsNullOrEmpty(www.error)) {
                        yield return new WaitForEndOfFrame();
                    }
                    Texture2D tex2d = new Texture2D(8, 8, TextureFormat.ARGB32, false);

                    if (www.isDone) {
                        www.LoadImageIntoTexture(tex2d);

                        #region テクスチャ度外視
                        // bool もし何かあったら、完全無視して、
                        // Jsonで来ていると想定した運用に持っていくための一時的な対応
                        bool is_ignore_texture = false;
                        #endregion


                        if (!is_ignore_texture) {
                            // ハッシュ計算と検証
                            byte[] bytes;
                            using (System.Security.Cryptography.SHA1CryptoServiceProvider cSpro = new System.Security.Cryptography.SHA1CryptoServiceProvider()) {
                                // The hash is taken over the raw downloaded bytes and compared as
                                // a lowercase hex string, so Sha1 must be given in lowercase. A
                                // mismatch sets tex2d to null, which skips the save and gives the
                                // callback null.
                                bytes = cSpro.ComputeHash(www.bytes);
                            }
                            StringBuilder hash = new StringBuilder();
                            foreach (byte data in bytes) {
                                hash.Append(string.Format("{0,0:x2}", data));
                            }
                        
                            // ハッシュが違ったらテクスチャあげない
                            if (in_info.Sha1 != hash.ToString()) {
                                tex2d = null;
                            }
                        }
                        if (tex2d != null) {
                            tex2d.name = "URL_TEXTURE(url:" + in_info.Url + " unique_code:" + in_info.GetUniqueCode() + ")";

                            var tarFile = new TarFile();
                            var png = tex2d.EncodeToPNG();
                            // As with the other downloaders, the saved file holds a PNG re-encoded
                            // from the texture rather than the downloaded bytes.
                            tarFile.AddEntry(in_cache.TextureEntryName, png);
                            // キャッシュ保存
                            in_cache.Save(in_info, tarFile);
                        }
                    }

                    if (onReceive != null) {
                        onReceive(in_info, tex2d);
                    }
                }
            }
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// True from Start until every cache's startup load has finished.
        /// DeleteAllLocalItemResource waits on it.
        /// </summary>
        public static bool IsAnyCacheDataLoading { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Must run once, before any request. It first deletes the older directories, then creates
        /// each cache and starts its load coroutine next to its downloader. The card cache has no
        /// load step, and the watcher coroutine starts last.
        /// </summary>
        public static void Start()
        {

            string[] pathArr = {
                oldTournamentDataPath,
                itemDataPath_Unity4,
                shopDataPath_Unity4,
                loginBonusDataPath_Unity4,
                tournamentV2DataPath_Unity4,
            };

            foreach (var path in pathArr)
            {
                // Delete with true removes each old directory together with all of its contents.
                if (System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.Delete(path, true);
                }
            }

            // Set before any coroutine starts, so a DeleteAllLocalItemResource started right after
            // Start already waits.
            IsAnyCacheDataLoading = true;

			itemDataCache = new CustomizeItemDataCache();
            // The customize item load is a static coroutine, because its header dictionary and
            // flag are static. The instance serves only Contains and Request.
            CoroutineBeh.StartCoroutine(CustomizeItemDataCache.LoadAllCacheHeaderTask());
            itemDataDB    = new CustomizeItemDataDB();

            cardItemDataCache = new CardItemDataCache();
            cardItemDataRender = new CardItemDataRender();


            shopIconDataCache = new ShopIconDataCache();
            CoroutineBeh.StartCoroutine(shopIconDataCache.LoadAllCacheTask());
            shopIconRender = new ShopIconRender();
            
            leagueAvatarDataCache = new AvatarImageCache(leagueDataPath);
            CoroutineBeh.StartCoroutine(leagueAvatarDataCache.LoadAllCacheTask());
            leagueAvatarRender = new AvatarImageRender();

            tournamentAvatarDataCache = new NewAvatarImageCache(tournamentV2DataPath + "/ranking", "usericon");
            CoroutineBeh.StartCoroutine(tournamentAvatarDataCache.LoadAllCacheTask());
            tournamentAvatarRender = new NewAvatarImageRender();

            proAvatarDataCache = new NewAvatarImageCache(tournamentV2DataPath + "/proicon", "proicon");
            CoroutineBeh.StartCoroutine(proAvatarDataCache.LoadAllCacheTask());
            proAvatarRender = new NewAvatarImageRender();

            proAvatarPartsCache = new AvatarPartsCache(tournamentV2DataPath + "/parts");
            CoroutineBeh.StartCoroutine(proAvatarPartsCache.LoadAllCacheTask());
            proAvatarPartsRender = new AvatarPartsRender();

            loginBonusTextureCache = new UrlTextureCache(loginBonusDataPath);
            CoroutineBeh.StartCoroutine(loginBonusTextureCache.LoadAllCacheTask());
            loginBonusTextureRender = new UrlTextureRender();

            CoroutineBeh.StartCoroutine(StartWatchingCacheLoad());
		}

        /// <summary>
        /// Polls once per frame until no cache reports loading. A cache whose directory was missing
        /// never set its flag, so it does not hold this up.
        /// </summary>
        private static IEnumerator StartWatchingCacheLoad()
        {
            IsAnyCacheDataLoading = true;

            while(CustomizeItemDataCache.IsAllCacheHeaderLoading ||
                  shopIconDataCache.IsAllCacheHeaderLoading ||
                  leagueAvatarDataCache.IsAllCacheHeaderLoading ||
                  tournamentAvatarDataCache.IsAllCacheHeaderLoading ||
                  proAvatarDataCache.IsAllCacheHeaderLoading ||
                  proAvatarPartsCache.IsAllCacheHeaderLoading ||
                  loginBonusTextureCache.IsAllCacheHeaderLoading)
            {
                yield return null;
            }

            IsAnyCacheDataLoading = false;
        }

        /// <summary>
        /// A coroutine that first waits for the startup loads, so they cannot re-register files
        /// while they are being removed. It then clears every in-memory index and deletes the files
        /// in the current cache directories. Card files live in itemDataPath and are removed with
        /// it.
        /// </summary>
        public static IEnumerator DeleteAllLocalItemResource()
        {
            while(IsAnyCacheDataLoading)
            {
                yield return null;
            }

            CustomizeItemDataCache.ClearHeaderCache();
            CardItemDataCache.ClearHeaderCache();
            shopIconDataCache.ClearCacheDatas();
            leagueAvatarDataCache.ClearCacheDatas();
            tournamentAvatarDataCache.ClearCacheDatas();
            proAvatarDataCache.ClearCacheDatas();
            proAvatarPartsCache.ClearCacheDatas();
            loginBonusTextureCache.ClearCacheDatas();

            var removePaths = new string[]
            {
                itemDataPath,
                shopDataPath,
                loginBonusDataPath,
                tournamentV2DataPath,
                leagueDataPath,
            };

            CacheClearManager.DeleteFilesInDirectory(removePaths);
        }

        /// <summary>
        /// Must be called every frame on the main thread; otherwise cache reads, which report
        /// through the queue, never reach their callbacks.
        /// </summary>
        public static void Update()
        {
            // The tasks run while the lock is held, so a task must not wait on another thread that
            // needs this lock. The same thread can take the lock again, so a task that queues a
            // new task adds it to a fresh list that runs on the next Update.
            lock (mainThreadTasksLock)
            {
                List<Action> tasks = mainThreadTasks;
                mainThreadTasks = new List<Action>();
                tasks.ForEach(task => 
                {
                    if(task != null)
                    {
                        task();
                    }
                 });
                tasks.Clear();
            }
        }

        /// <summary>
        /// 受信リクエスト（個別アイテム）
        /// </summary>
        public static void Request(CharacterType characterType, ItemHeader itemHeader, ReceiveItemCallback onReceive) {

            // A hit reads the cached tar on a worker thread, with no retry. A miss downloads with
            // retries and saves the result for the next time.
            if (itemDataCache.Contains(characterType, itemHeader)) {
                itemDataCache.Request(characterType, itemHeader, onReceive);
            } else {
                itemDataDB.Request(characterType, itemHeader, onReceive);
            }
        }
        /// <summary>
        /// 受信リクエスト（アイテムリスト）
        /// </summary>
        public static void RequestItemList(CharacterType characterType, ItemCategory itemCategory, int page, ReceiveItemListCallback onReceive) {

            // characterType is not sent to the server; it is passed through to the callback. The
            // sort is fixed to Default.
            ApplicationServerAPI.RequestGetItemHeaderList(itemCategory, page, ItemSort.Default,
                (success, statusCode, totalItemCount, headers) => {
                    onReceiveItemList(success, statusCode, 0, characterType, itemCategory, page, totalItemCount, headers, onReceive);
                });
        }
        /// <summary>
        /// 受信リクエスト（アイテムリスト：インデックス指定）
        /// </summary>
        public static void RequestItemList(CharacterType characterType, ItemCategory itemCategory, ItemLocation itemLocation, int index, int count, ItemSort itemSort, ReceiveLocationItemListCallback onReceive)
        {
            // The server returns ITreasureData, which the matching onReceiveItemList filters down
            // to ItemHeader entries before calling back.
            ApplicationServerAPI.RequestGetLocationItems(itemLocation, itemCategory, characterType, index, count, itemSort,
                (success, statusCode, totalItemCount, headers) =>
                {
                    onReceiveItemList(success, statusCode, 0, characterType, itemCategory, itemLocation, index, count, itemSort, totalItemCount, headers, onReceive);
                });
        }
        /// <summary>
        /// 受信リクエスト（一時アイテムリスト：インデックス指定）
        /// </summary>
        public static void RequestTemporaryItemList(ItemLocation itemLocation, int index, int count, ReceiveTemporaryItemListCallback onReceive)
        {
            // Sends fixed ItemCategory.Head, CharacterType.Street and ItemSort.Default. The
            // returned ITreasureData array is passed through unfiltered.
            ApplicationServerAPI.RequestGetLocationItems(itemLocation, ItemCategory.Head, CharacterType.Street, index, count, ItemSort.Default,
                (success, statusCode, totalItemCount, items) =>
                {
                    onReceiveTemporaryItemList(success, statusCode, 0, itemLocation, index, count, totalItemCount, items, onReceive);
                });
        }
        /// <summary>
        /// 受信リクエスト（アイテムLOCATIONリスト）
        /// </summary>
        public static void RequestItemLocationList(ReceiveItemLocationListCallback onReceive)
        {
            ApplicationServerAPI.RequestGetItemLocations(
                (success, statusCode, locations) => {
                    onReceiveItemLocationList(success, statusCode, 0, locations, onReceive);
                });
        }
        /// <summary>
        /// 受信リクエスト（默认アイテムリスト）
        /// </summary>
        public static void RequestDefaultItemList(CharacterType characterType, ReceiveDefaultItemListCallback onReceive)
        {
            ApplicationServerAPI.RequestGetDefaultItems(characterType,
                (success, statusCode, headers) => {
                    onReceiveDefaultItemList(success, statusCode, 0, characterType, headers, onReceive);
                });
        }
        /// <summary>
        /// 受信リクエスト（装備中アイテムリスト）
        /// </summary>
        public static void RequestEquipItemList(ReceiveDefaultItemListCallback onReceive)
        {
            // The callback's characterType comes from the server reply. On final failure it is the
            // value from the last failed reply.
            ApplicationServerAPI.RequestGetEquipItems(
                (success, statusCode, characterType, headers) =>
                {
                    onReceiveEquipItemList(success, statusCode, 0, characterType, headers, onReceive);
                });
        }
        /// <summary>
        /// 受信リクエスト（カードバインダーに収納されているアイテムリスト：インデックス指定）
        /// </summary>
        public static void RequestCardBinderItemList(int index, int count, ItemSort itemSort, 
                                                     CardItem.CardItemHeader initialEquipCard,
                                                     CardItem.CardItemHeader currentEquipCard,
                                                     ReceiveCardBinderItemListCallback onReceive)
        {
            // initialEquipCard and currentEquipCard are sent again on each retry, because the
            // handler carries them along.
            ApplicationServerAPI.RequestGetCardItems(index, count, itemSort, initialEquipCard, currentEquipCard,
                (success, statusCode, cardItems, existUsed, totalItemCount) =>
                {
                    onReceiveCardBinderItemList(success, statusCode, 0, index, count, itemSort, initialEquipCard, currentEquipCard, cardItems, existUsed, totalItemCount, onReceive);
                });
        }
        /// <summary>
        /// カードアイテム画像受け取り
        /// </summary>
        public static void RequestCardItemImage(CardItem.CardItemHeader cardItemHeader, ReceiveCardItemTextureCallback onReceive)
        {
            // A null header fails Contains and reaches CardItemDataRender, which calls back null
            // immediately.
            if (cardItemDataCache.Contains(cardItemHeader))
            {
                // すでにデータが存在する
                cardItemDataCache.Request(cardItemHeader, onReceive);
            }
            else
            {
                // 初めてなら普通に要求
                cardItemDataRender.Request(cardItemHeader, onReceive);
            }
        }

		public static void RequestShopList(ReceiveShopListCallback onReceive) {

			ApplicationServerAPI.RequestShopList(
				(success, statusCode, shops) => {
					onReceiveShopList(success, statusCode, 0, shops, onReceive);
				});
		}

        public static void RequestShopIconImage(ShopData shop_data, TextureCacheBase<ShopData, string>.ReceiveTextureCallback  onReceive) {
            // A miss downloads through ShopIconRender, which saves into shopIconDataCache so the
            // next request hits.
            if (shopIconDataCache.Contains(shop_data)) {
                shopIconDataCache.Request(shop_data, onReceive);
            } else {
                shopIconRender.Request(shop_data, shopIconDataCache, onReceive);
            }
        }
        #region Avatar Image
        private static AvatarImageCache leagueAvatarDataCache;
        private static AvatarImageRender leagueAvatarRender;
        /// <summary>
        /// A cached user with is_overwrite true is downloaded again and saved over the same file
        /// name. Otherwise a cached user is read from disk, and an uncached one is downloaded.
        /// </summary>
        public static void RequestLeagueAvatarImage(int user_id, TextureCacheBase<int, string>.ReceiveTextureCallback onReceive, bool is_overwrite) {
            if (leagueAvatarDataCache.Contains(user_id)) {
                if (is_overwrite) {
                    leagueAvatarRender.Request("LEAGUE_AVATAR", user_id, leagueAvatarDataCache, onReceive);
                } else {
                    leagueAvatarDataCache.Request(user_id, onReceive);
                }
            } else {
                leagueAvatarRender.Request("LEAGUE_AVATAR", user_id, leagueAvatarDataCache, onReceive);
            }
        }

        /// <summary>
        /// Keyed by user and round: the file is "&lt;prefix&gt;_&lt;user&gt;_&lt;round&gt;", for
        /// example prefix "usericon", user 42, round 7 gives "usericon_42_7". The key JSON is
        /// stored in "image_key". Each new round gets its own file, so files build up until
        /// DeleteUnusedCacheFiles removes the old rounds.
        /// </summary>
        private class NewAvatarImageCache : TextureCacheBase<AvatarImageCacheKey, string>
        {
            private readonly string m_filename_prefix;

            public NewAvatarImageCache(string in_save_path, string in_filename_prefix) : base(in_save_path, "texture.png", "image_key") {
                m_filename_prefix = in_filename_prefix;
            }
            public override string GetKey(AvatarImageCacheKey in_data) { return makeCacheFileName(in_data); }
            /// <summary>
            /// The key already contains both fields, so a key match implies equal fields. The
            /// stored key is therefore accepted whenever it is found.
            /// </summary>
            public override bool IsSameData(AvatarImageCacheKey in_cached, AvatarImageCacheKey in_data) { return in_cached.Equals(in_data); }
            public override string makeCacheFileName(AvatarImageCacheKey in_data) {
                return string.Format("{0}_{1}_{2}", m_filename_prefix, in_data.UserID, in_data.CacheRoundID);
            }
            public override Hashtable DataToJSON(AvatarImageCacheKey in_data) { return in_data.DataToJSON(); }
            public override AvatarImageCacheKey GetDataFromJSON(Hashtable in_table) { return new AvatarImageCacheKey(in_table); }

            /// <summary>
            /// Deletes the file and index entry of every cached item whose CacheRoundID is not in
            /// the list. For example, the list [7, 8] removes round 5 and keeps round 7. An empty
            /// list removes every indexed file. Files not in cachedDatas are left alone. Walking
            /// indices from the end means removing the current entry does not shift the entries
            /// still to visit.
            /// </summary>
            public void DeleteUnusedCacheFiles(List<int> in_cache_round_id_list) {
                if(!Directory.Exists(CachePathName)) {
                    return;
                }

                lock(mainThreadTasksLock) {
                    for(int i = cachedDatas.Count - 1; i >= 0; i--) {
                        var data = cachedDatas.ElementAt(i);

                        if(!in_cache_round_id_list.Contains(data.Value.CacheRoundID)) {
                            var file_path = CachePathName + Path.DirectorySeparatorChar + makeCacheFileName(data.Value);
                            if(File.Exists(file_path)) {
                                File.Delete(file_path);
                            }

                            cachedDatas.Remove(data.Key);
                        }
                    }
                }
            }
        }
        private class NewAvatarImageRender
        {
            /// <summary>
            /// The server is asked only for the user's image. The round ID serves to name the
            /// texture and to key the saved file, so the same image is stored under whichever round
            /// the caller gives.
            /// </summary>
            public void Request(string in_name_prefix, AvatarImageCacheKey image_key, TextureCacheBase<AvatarImageCacheKey, string> in_cache, TextureCacheBase<AvatarImageCacheKey, string>.ReceiveTextureCallback onReceive) {

                int user_id = image_key.UserID;
                int cache_round_id = image_key.CacheRoundID;

                ApplicationServerAPI.RequestDownloadAvatar(user_id, (success, statusCode, imageData) => {
                    if(!success || statusCode != HttpStatusCode.OK || imageData == null) {
                        if(onReceive != null) {
                            onReceive(image_key, null);
                        }
                        return;
                    }

                    var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                    tex.LoadImage(imageData);
                    tex.name = in_name_prefix + "(id:" + user_id + " cache_round:" + cache_round_id + ")";

                    if(tex != null) {
                        var tarFile = new TarFile();
                        var png = tex.EncodeToPNG();
                        tarFile.AddEntry(in_cache.TextureEntryName, png);
                        // キャッシュ保存
                        in_cache.Save(image_key, tarFile);
                    }

                    if(onReceive != null) {
                        onReceive(image_key, tex);
                    }
                });
            }
        }
        /// <summary>
        /// Identifies an avatar image by user and round. ToString gives
        /// "&lt;user&gt;_&lt;round&gt;", for example "42_7".
        /// </summary>
        public class AvatarImageCacheKey
        {
            public readonly int UserID;
            public readonly int CacheRoundID;

            public AvatarImageCacheKey(int user_id, int cache_round_id) {
                UserID = user_id;
                CacheRoundID = cache_round_id;
            }
            /// <summary>
            /// Reads the two numbers that DataToJSON writes, so a key rebuilt from a cache file
            /// matches the one used to save it.
            /// </summary>
            public AvatarImageCacheKey(Hashtable in_table) : this((int)JSONUtil.GetNumberFromJSON(in_table, "UserID"),
                                                                  (int)JSONUtil.GetNumberFromJSON(in_table, "CacheRoundID")) { }
            public override string ToString() {
                return UserID.ToString() + "_" + CacheRoundID.ToString();
            }
            public Hashtable DataToJSON() {
                Hashtable table = new Hashtable();
                table.Add("UserID", UserID);
                table.Add("CacheRoundID", CacheRoundID);
                return table;
            }

            /// <summary>
            /// Compares both fields. This is the comparison NewAvatarImageCache.IsSameData relies
            /// on.
            /// </summary>
            public bool Equals(AvatarImageCacheKey in_key) {
                if (UserID != in_key.UserID) { return false; }
                if (CacheRoundID != in_key.CacheRoundID) { return false; }
                return true;
            }
        }
        private static NewAvatarImageCache tournamentAvatarDataCache;
        private static NewAvatarImageRender tournamentAvatarRender;
        /// <summary>
        /// Same three-way choice as RequestLeagueAvatarImage, for the ranking avatar cache under
        /// tournamentV2DataPath.
        /// </summary>
        public static void RequestTournamentAvatarImage(AvatarImageCacheKey in_key, TextureCacheBase<AvatarImageCacheKey, string>.ReceiveTextureCallback onReceive, bool is_overwrite) {
            if (tournamentAvatarDataCache.Contains(in_key)) {
                if (is_overwrite) {
                    tournamentAvatarRender.Request("TOURNAMENT_AVATAR", in_key, tournamentAvatarDataCache, onReceive);
                } else {
                    tournamentAvatarDataCache.Request(in_key, onReceive);
                }
            } else {
                tournamentAvatarRender.Request("TOURNAMENT_AVATAR", in_key, tournamentAvatarDataCache, onReceive);
            }
        }
        /// <summary>
        /// Keeps only the rounds in the list; see NewAvatarImageCache.DeleteUnusedCacheFiles.
        /// </summary>
        public static void DeleteUnusedTournamentAvatarImage(List<int> in_cache_round_id_list) {
            tournamentAvatarDataCache.DeleteUnusedCacheFiles(in_cache_round_id_list);
        }

        private static NewAvatarImageCache proAvatarDataCache;
        private static NewAvatarImageRender proAvatarRender;
        public static void RequestTournamentProAvatarImage(AvatarImageCacheKey in_key, TextureCacheBase<AvatarImageCacheKey, string>.ReceiveTextureCallback onReceive, bool is_overwrite) {
            if (proAvatarDataCache.Contains(in_key)) {
                if (is_overwrite) {
                    proAvatarRender.Request("TOURNAMENT_AVATAR", in_key, proAvatarDataCache, onReceive);
                } else {
                    proAvatarDataCache.Request(in_key, onReceive);
                }
            } else {
                proAvatarRender.Request("TOURNAMENT_AVATAR", in_key, proAvatarDataCache, onReceive);
            }
        }
        public static void DeleteUnusedTournamentProAvatarImage(List<int> in_cache_round_id_list) {
            proAvatarDataCache.DeleteUnusedCacheFiles(in_cache_round_id_list);
        }
        /// <summary>
        /// Never downloads. A miss calls onReceive with null at once on the caller's thread, while
        /// a hit arrives later through Update.
        /// </summary>
        public static void RequestCachedProAvatarImage(AvatarImageCacheKey in_key, TextureCacheBase<AvatarImageCacheKey, string>.ReceiveTextureCallback onReceive) {
            if (proAvatarDataCache.Contains(in_key)) {
                proAvatarDataCache.Request(in_key, onReceive);
            } else {
                if (onReceive != null) {
                    onReceive(in_key, null);
                }
            }
        }

        public class AvatarPartsKey
        {
            // CharaType は現状使われていないが、protocolをややこしくしたくないので、現状存在させておく。
            public readonly CharacterType CharaType;
            public readonly ItemCategory Category;
            public readonly uint ItemID;
            public readonly int CacheRoundID; // キャッシュ管理用。ユニークで無いと古いキャッシュがユーザの追加コーデに適用されてしまう。

            public AvatarPartsKey(CharacterType chara_type, ItemCategory category, uint item_id, int cache_round_id) {
                CharaType = chara_type;
                Category = category;
                ItemID = item_id;
                CacheRoundID = cache_round_id;
            }
            public AvatarPartsKey(Hashtable in_table) : this((CharacterType)(int)JSONUtil.GetNumberFromJSON(in_table, "CharaType"),
                                                             (ItemCategory)(int)JSONUtil.GetNumberFromJSON(in_table, "Category"),
                                                             (uint)JSONUtil.GetNumberFromJSON(in_table, "ItemID"),
                                                             (int)JSONUtil.GetNumberFromJSON(in_table, "CacheRoundID")) { }
            /// <summary>
            /// Worked example: CharaType 1, ItemID 205, CacheRoundID 7 gives "001205_7". D3 pads
            /// the type to three digits, and the ID and round are written in full.
            /// </summary>
            public override string ToString() {
                return string.Format("{0:D3}{1:D}_{2}", (int)CharaType, ItemID, CacheRoundID);
            }
            public Hashtable DataToJSON() {
                Hashtable table = new Hashtable();
                table.Add("CharaType", (int)CharaType);
                table.Add("Category", (int)Category);
                table.Add("ItemID", ItemID);
                table.Add("CacheRoundID", CacheRoundID);
                return table;
            }

            public bool Equals(AvatarPartsKey in_key) {
                if (CharaType != in_key.CharaType) { return false; }
                if (Category != in_key.Category) { return false; }
                if (ItemID != in_key.ItemID) { return false; }
                if (CacheRoundID != in_key.CacheRoundID) { return false; }
                return true;
            }
        }
        private class AvatarPartsCache : TextureCacheBase<AvatarPartsKey, string>
        {
            public AvatarPartsCache(string in_save_path) : base(in_save_path, "texture.png", "parts_info") { }
            public override string GetKey(AvatarPartsKey in_data) { return makeCacheFileName(in_data); }
            public override bool IsSameData(AvatarPartsKey in_cached, AvatarPartsKey in_data) { return in_cached.Equals(in_data); }
            /// <summary>
            /// The file name is "parts_" followed by the key's ToString, for example
            /// "parts_001205_7".
            /// </summary>
            public override string makeCacheFileName(AvatarPartsKey in_data) { return string.Format("parts_" + in_data.ToString()); }
            public override Hashtable DataToJSON(AvatarPartsKey in_data) { return in_data.DataToJSON(); }
            public override AvatarPartsKey GetDataFromJSON(Hashtable in_table) { return new AvatarPartsKey(in_table); }

            /// <summary>
            /// Same pruning as NewAvatarImageCache.DeleteUnusedCacheFiles, keyed on the parts'
            /// CacheRoundID.
            /// </summary>
            public void DeleteUnusedCacheFiles(List<int> in_cache_round_id_list) {
                if(!Directory.Exists(CachePathName)) {
                    return;
                }

                lock(mainThreadTasksLock) {
                    for(int i = cachedDatas.Count - 1; i >= 0; i--) {
                        var data = cachedDatas.ElementAt(i);

                        if(!in_cache_round_id_list.Contains(data.Value.CacheRoundID)) {
                            var file_path = CachePathName + Path.DirectorySeparatorChar + makeCacheFileName(data.Value);
                            if(File.Exists(file_path)) {
                                File.Delete(file_path);
                            }

                            cachedDatas.Remove(data.Key);
                        }
                    }
                }
            }
        }
        private class AvatarPartsRender
        {
            /// <summary>
            /// Downloads the parts tar for the key's type, category and ID.
            /// AvatarUtil.getExItemTexture then extracts two textures. The second is destroyed; the
            /// first is saved as PNG and passed to the callback. If no first texture is extracted,
            /// nothing is saved and the callback gets null.
            /// </summary>
            public void Request(AvatarPartsKey in_key, TextureCacheBase<AvatarPartsKey, string> in_cache, TextureCacheBase<AvatarPartsKey, string>.ReceiveTextureCallback onReceive) {
                ApplicationServerAPI.RequestDownloadAvatarParts(in_key.CharaType, in_key.Category, in_key.ItemID, (success, statusCode, tarFile) => {
                    if (!success || statusCode != HttpStatusCode.OK || tarFile == null) {
                        if (onReceive != null) {
                            onReceive(in_key, null);
                        }
                        return;
                    }
                    Texture2D texture = null;
                    Texture2D texture_dmy = null;
                    AvatarUtil.getExItemTexture(tarFile, out texture, out texture_dmy);

                    // texture_dmy is not used here, so it is destroyed at once instead of being
                    // left for the caller.
                    if (texture_dmy != null) {
                        UnityEngine.GameObject.Destroy(texture_dmy);
                    }
                    if (texture != null) {
                        var _tarFile = new TarFile();
                        var png = texture.EncodeToPNG();
                        _tarFile.AddEntry(in_cache.TextureEntryName, png);
                        // キャッシュ保存
                        in_cache.Save(in_key, _tarFile);
                    }

                    if (onReceive != null) {
                        onReceive(in_key, texture);
                    }
                });
            }
        }

        private static AvatarPartsCache proAvatarPartsCache;
        private static AvatarPartsRender proAvatarPartsRender;
        /// <summary>
        /// Same three-way choice as the avatar requests, applied to the parts cache.
        /// </summary>
        public static void RequestTournamentProAvatarPartsImage(AvatarPartsKey in_key, TextureCacheBase<AvatarPartsKey, string>.ReceiveTextureCallback onReceive, bool is_overwrite) {
            if (proAvatarPartsCache.Contains(in_key)) {
                if (is_overwrite) {
                    proAvatarPartsRender.Request(in_key, proAvatarPartsCache, onReceive);
                } else {
                    proAvatarPartsCache.Request(in_key, onReceive);
                }
            } else {
                proAvatarPartsRender.Request(in_key, proAvatarPartsCache, onReceive);
            }
        }
        public static void DeleteUnusedTournamentProAvatarPartsImage(List<int> in_cache_round_id_list) {
            proAvatarPartsCache.DeleteUnusedCacheFiles(in_cache_round_id_list);
        }
        /// <summary>
        /// Uses the parts cache. A miss downloads through proAvatarPartsRender, unlike
        /// RequestCachedProAvatarImage, which answers null on a miss.
        /// </summary>
        public static void RequestCachedTournamentAvatarImage(AvatarPartsKey in_key, TextureCacheBase<AvatarPartsKey, string>.ReceiveTextureCallback onReceive) {
            if (proAvatarPartsCache.Contains(in_key)) {
                proAvatarPartsCache.Request(in_key, onReceive);
            } else {
                proAvatarPartsRender.Request(in_key, proAvatarPartsCache, onReceive);
            }
        }
        #endregion
        #region Login Bonus Image
        private static UrlTextureCache loginBonusTextureCache;
        private static UrlTextureRender loginBonusTextureRender;
        /// <summary>
        /// The cache check compares URLs only, so a changed expected hash for a known URL is served
        /// from disk.
        /// </summary>
        public static void RequestLoginBonusImage(UrlTextureInfo info, TextureCacheBase<UrlTextureInfo, string>.ReceiveTextureCallback onReceive) {
            if (loginBonusTextureCache.Contains(info)) {
                loginBonusTextureCache.Request(info, onReceive);
            } else {
                loginBonusTextureRender.Request(info, loginBonusTextureCache, onReceive);
            }
        }
        #endregion

        public static void RequestMedalExchangeShopItemList(ShopData shop, ItemCategory itemCategory, CharacterType charaType, int index, int count, ItemSort sort,
                                                            ReceiveMedalExchangeShopItemListCallback onReceive)
        {
            // The first attempt starts at retryCount 0. Retries reissue the same shop, category,
            // character, range and sort.
            ApplicationServerAPI.RequestGetShopItems(shop, itemCategory, charaType, index, count, sort, (success, statusCode, totalItemCount, products, token) =>
                {
                    onReceiveShopItemList(success, statusCode, 0, shop, itemCategory, charaType, index, count, sort, totalItemCount, products, token, onReceive);
                });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Final failure reports a totalItemCount of 0 and null headers, whatever the last reply
        /// held.
        /// </summary>
        private static void onReceiveItemList(bool success, HttpStatusCode statusCode, int retryCount, CharacterType characterType, ItemCategory itemCategory, int page, int totalItemCount, ItemHeader[] headers, ReceiveItemListCallback onReceive)
        {
            if (success)
            {
                onReceive(characterType, itemCategory, page, totalItemCount, headers);
            }
            else if (retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetItemHeaderList(itemCategory, page, ItemSort.Default, (_success, _statusCode, _totalItemCount, _headers) => {
                    onReceiveItemList(_success, _statusCode, retryCount, characterType, itemCategory, page, _totalItemCount, _headers, onReceive);
                });
            }
            else
            {
                onReceive(characterType, itemCategory, page, 0, null);
            }
        }
        /// <summary>
        /// On success only entries whose ItemType carries an ItemHeader are kept and cast. For
        /// example, three returned entries, one of another type, give two headers while
        /// totalItemCount stays as the server sent it. Final failure passes the last totalItemCount
        /// and null.
        /// </summary>
        private static void onReceiveItemList(bool success, HttpStatusCode statusCode, int retryCount, CharacterType characterType, ItemCategory itemCategory, ItemLocation itemLocation, int index, int count, ItemSort itemSort, int totalItemCount, ITreasureData[] treasureDatas, ReceiveLocationItemListCallback onReceive)
        {
            if (success)
            {
                //失敗を抑止するために、 ClothDataやアバターパーツ以外をthrowの原因にしない
                var headers = treasureDatas.Where(data => TreasureUtil.IsTreasureWithItemHeader(data.ItemType) == true).Select(data => (ItemHeader)data).ToArray();
                onReceive(characterType, itemCategory, index, count, itemSort, totalItemCount, headers);
            }
            else if (retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetLocationItems(itemLocation, itemCategory, characterType, index, count, itemSort, (_success, _statusCode, _totalItemCount, _treasureDatas) => {
                    onReceiveItemList(_success, _statusCode, retryCount, characterType, itemCategory, itemLocation, index, count, itemSort, _totalItemCount, _treasureDatas, onReceive);
                });
            }
            else
            {
                onReceive(characterType, itemCategory, index, count, itemSort, totalItemCount, null);
            }
        }
        /// <summary>
        /// Passes the ITreasureData array through as-is. Retries resend the same fixed category,
        /// character and sort as RequestTemporaryItemList.
        /// </summary>
        private static void onReceiveTemporaryItemList(bool success, HttpStatusCode statusCode, int retryCount, ItemLocation itemLocation, int index, int count, int totalItemCount, ITreasureData[] treasureDatas, ReceiveTemporaryItemListCallback onReceive)
        {
            if(success)
            {
                onReceive(index, count, totalItemCount, treasureDatas);
            }
            else if(retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetLocationItems(itemLocation, ItemCategory.Head, CharacterType.Street, index, count, ItemSort.Default, (_success, _statusCode, _totalItemCount, _items) =>
                {
                    onReceiveTemporaryItemList(_success, _statusCode, retryCount, itemLocation, index, count, _totalItemCount, _items, onReceive);
                });
            }
            else
            {
                onReceive(index, count, totalItemCount, null);
            }
        }
        /// <summary>
        /// The retry has no request parameters to carry, only the incremented count and the
        /// callback.
        /// </summary>
        private static void onReceiveItemLocationList(bool success, HttpStatusCode statusCode, int retryCount, ItemLocation[] locations, ReceiveItemLocationListCallback onReceive)
        {
            if (success)
            {
                onReceive(locations);
            }
            else if (retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetItemLocations((_success, _statusCode, _locations) => {
                    onReceiveItemLocationList(_success, _statusCode, retryCount, _locations, onReceive);
                });
            }
            else
            {
                onReceive(null);
            }
        }
        /// <summary>
        /// Final failure keeps the requested characterType and gives null headers.
        /// </summary>
        private static void onReceiveDefaultItemList(bool success, HttpStatusCode statusCode, int retryCount, CharacterType characterType, ItemHeader[] headers, ReceiveDefaultItemListCallback onReceive)
        {
            if (success)
            {
                onReceive(characterType, headers);
            }
            else if (retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetDefaultItems(characterType, (_success, _statusCode, _headers) => {
                    onReceiveDefaultItemList(_success, _statusCode, retryCount, characterType, _headers, onReceive);
                });
            }
            else
            {
                onReceive(characterType, null);
            }
        }
        private static void onReceiveEquipItemList(bool success, HttpStatusCode statusCode, int retryCount, CharacterType characterType, ItemHeader[] headers, ReceiveDefaultItemListCallback onReceive)
        {
            if (success)
            {
                onReceive(characterType, headers);
            }
            else if (retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetEquipItems((_success, _statusCode, _characterType, _headers) => {
                    onReceiveEquipItemList(_success, _statusCode, retryCount, _characterType, _headers, onReceive);
                });
            }
            else
            {
                onReceive(characterType, null);
            }
        }
        /// <summary>
        /// Final failure reports existUsed and totalItemCount from the last failed reply, with null
        /// card items.
        /// </summary>
        private static void onReceiveCardBinderItemList(bool success, HttpStatusCode statusCode, int retryCount, int index, int count, ItemSort itemSort, 
                                                        CardItem.CardItemHeader initialEquipCard,
                                                        CardItem.CardItemHeader currentEquipCard,
                                                        CardItem.CardBinderCardItem[] cardItems, bool existUsed, int totalItemCount,
                                                        ReceiveCardBinderItemListCallback onReceive)
        {
            if (success)
            {
                onReceive(index, count, itemSort, totalItemCount, existUsed, cardItems);
            }
            else if (retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetCardItems(index, count, itemSort, initialEquipCard, currentEquipCard, (_success, _statusCode, _cardItems, _existUsed, _totalItemCount) => {
                    onReceiveCardBinderItemList(_success, _statusCode, retryCount, index, count, itemSort, initialEquipCard, currentEquipCard, _cardItems, _existUsed, _totalItemCount, onReceive);
                });
            }
            else
            {
                onReceive(index, count, itemSort, totalItemCount, existUsed, null);
            }
        }
        /// <summary>
        /// Same retry pattern; the callback gets null after retryMax retries.
        /// </summary>
        private static void onReceiveShopList(bool success, HttpStatusCode statusCode, int retryCount, ShopData[] shopDatas, ReceiveShopListCallback onReceive) {

			if (success) {
				onReceive(shopDatas);

			} else if (retryCount < retryMax) {

				retryCount++;
				ApplicationServerAPI.RequestShopList((_success, _statusCode, _shopDatas) => {
					onReceiveShopList(_success, _statusCode, retryCount, _shopDatas, onReceive);
				});

			} else {

                onReceive(null);
			}
		}
        /// <summary>
        /// Final failure passes null for both products and exchangeToken.
        /// </summary>
        private static void onReceiveShopItemList(bool success, HttpStatusCode statusCode, int retryCount, ShopData shop, ItemCategory itemCategory, CharacterType charaType,
                                                  int index, int count, ItemSort itemSort, int totalItemCount, MedalExchangeShopProduct[] products, string exchangeToken,
                                                  ReceiveMedalExchangeShopItemListCallback onReceive)
        {
            if (success)
            {
                onReceive(shop, index, count, itemSort, totalItemCount, products, exchangeToken);
            }
            else if (retryCount < retryMax)
            {
                retryCount++;
                ApplicationServerAPI.RequestGetShopItems(shop, itemCategory, charaType, index, count, itemSort,
                                                         (_success, _statusCode, _totalItemCount, _products, _token) =>
                    {
                        onReceiveShopItemList(_success, _statusCode, retryCount, shop, itemCategory, charaType, index, count, itemSort, _totalItemCount, _products, _token, onReceive);
                    });
            }
            else
            {
                onReceive(shop, index, count, itemSort, totalItemCount, null, null);
            }
        }
        /// <summary>
        /// Callable from any thread. Null tasks are dropped, and each added task runs during the
        /// next Update call, in the order it was added.
        /// </summary>
        private static void AddMainThreadTask(Action task)
        {
            lock (mainThreadTasksLock)
            {
                if (task != null)
                {
                    mainThreadTasks.Add(task);
                }
            }
        }
        #endregion
	}
}
