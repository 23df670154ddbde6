/*
 * Fetches the agari-effect item list as soon as it is constructed. An AssetBundleListDownloader of
 * type AGARI_EFFECT_ITEM runs inside a CoroutineBeh coroutine, and IsDownloading stays true until
 * that downloader reports it is done. No error state is exposed, so callers can only wait for the
 * flag. Dispose stops the coroutine.
 */
using System.Collections;
using UnityEngine;
using MJM.AssetBundleUtil;
using MJM.Network;

namespace MJM
{
  namespace AgariEffectItem
  { 
    /// <summary>
    /// アガリエフェクト(ガチャアイテム演出) 一覧データローダー
    /// </summary>
    public class AgariEffectItemListDownloader : System.IDisposable
    {
      Coroutine mainTask;

      /// <summary>
      /// ダウンロード中フラグ
      /// </summary>
      public bool IsDownloading
      {
        get;
        private set;
      }

      public AgariEffectItemListDownloader()
      {
        // Set before StartCoroutine because Unity runs a coroutine synchronously up to its first
        // yield. If the list were already complete, dlTask would clear the flag inside that call,
        // and setting it afterwards would leave it stuck at true.
        IsDownloading = true;
        mainTask      = global::CoroutineBeh.StartCoroutine(dlTask());
      }

      public void Dispose()
      {
        if (mainTask != null)
        {
          global::CoroutineBeh.StopCoroutine(mainTask);
          mainTask = null;
        }
      }

      private IEnumerator dlTask()
      {
        string            fileName  = Defines.VOICE_LIST_FILE_NAME + Functions.GetAssetBundleSuffix();
        string            wwwPath   = AgariEffectItemUtil.GetWebReadPath();
        string            cachePath = AgariEffectItemUtil.GetAssetCachePath();
        // Five seconds (0 h, 0 min, 5 s) is passed to the list downloader.
        System.TimeSpan   span      = new System.TimeSpan(0, 0, 5);

        using (AssetBundleListDownloader downloader = new AssetBundleListDownloader(ApplicationServerAPI.SoundListType.AGARI_EFFECT_ITEM,
                                                                                    fileName,
                                                                                    wwwPath,
                                                                                    cachePath,
                                                                                    span))
        {
          //ロード待ち
          while (downloader.IsDownloading)
          {
            yield return null;
          }
        }

        // Cleared only after the using block has disposed the list downloader, whatever its
        // outcome.
        IsDownloading = false;

        mainTask = null;
        yield break;
      }
    }
  }
}
