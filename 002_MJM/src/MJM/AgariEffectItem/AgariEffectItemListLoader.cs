/*
 * Loads the effect item list in the background and keeps it in a static list for lookup by item
 * ID. StartLoad sets IsLoading and runs loadTask as a coroutine. loadTask builds the bundle file
 * name from the list name plus the platform suffix and waits on an AssetBundleListLoader with a
 * five-second timeout. On success it replaces the list with the decoded entries. IsLoading is
 * cleared once the loader stops, whether or not it loaded, so callers should wait for it before
 * calling GetItemAssetInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MJM.AssetBundleUtil;
using MJM.AgariEffectItem;
using UnityEngine;

namespace MJM.AgariEffectItem
{
    public static class Defines
    {
        public static readonly string VOICE_LIST_FILE_NAME = "agla_537";   //ファイル名を変更したらバージョンを上げよう

	    /// <summary>アッセットの名前規定(アガリ演出)</summary>
		public static readonly string ASSET_NAME_PREFIX = "ag";

	    /// <summary>DL時のパス名(アガリ演出)</summary>
        public static readonly string WEB_PATH_NAME = "agari_effect";

	    /// <summary>キャッシュ時のパス名(アガリ演出)</summary>
        public static readonly string CACHE_PATH_NAME = "agari_effect";
    }

    /// <summary>
    /// エフェクトアイテムのリスト情報読み込み・管理のクラス
    /// </summary>
    public static class AgariEffectItemListLoader
	{
		static List<AgariEffectItemAssetInfo> loadedAssetInfo = new List<AgariEffectItemAssetInfo>();
        public static List<AgariEffectItemAssetInfo> LoadedAssetInfo
        { 
			get
			{
				return loadedAssetInfo;
			}
		}
		
		public static bool IsLoading{ get; private set;}
		
		public static void StartLoad()
		{
            IsLoading = true;
			mainTask = CoroutineBeh.StartCoroutine(loadTask());
		}

        static Coroutine mainTask = null;

        static IEnumerator loadTask()
		{
            // エフェクトボイスのアセットバンドルを読む
			string fileName = Defines.VOICE_LIST_FILE_NAME + AssetBundleUtil.Functions.GetAssetBundleSuffix();
			string assetName = Defines.VOICE_LIST_FILE_NAME;
            string cachePath = AgariEffectItemUtil.GetAssetCachePath();
            TimeSpan timeOut = new TimeSpan(0, 0, 5);
			// The loader is disposed when the using block ends, after its asset has been decoded.
			using (AssetBundleListLoader loader = new AssetBundleListLoader(fileName, assetName, cachePath, timeOut))
			{
				// 読み終わるまで待つ
				while (loader.IsLoading){
					yield return null;
				}
				
				// On failure or timeout the previous list stays in place; before any successful
				// load it is empty.
				if (loader.IsLoaded)
				{
					// アセットファイル情報を更新する
					loadedAssetInfo = AgariEffectItemUtil.DecodeAgariEffectItemAssetList(loader.LoadedAsset);
				}
				
				IsLoading = false;
			}
		}

        /// <summary>エフェクトアイテムのアセットの情報を取得する</summary>
		public static AgariEffectItemAssetInfo GetItemAssetInfo(int item_no)
		{
            // The list is replaced by whatever the decoder returns, so it is checked for null
            // before scanning. The scan returns the first entry whose ItemID matches, or null when
            // none does.
            if (loadedAssetInfo==null)
            {
                return null;
            }
			foreach (AgariEffectItemAssetInfo info in loadedAssetInfo)
            {
				if (info.ItemID == item_no)
				{
					return info;
				}
			}
			return null;
		}
    }
}
