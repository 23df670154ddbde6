/*
 * Downloads the asset bundle for one agari-effect item. StartDownload looks up the item's asset
 * info and runs dlTask on the shared CoroutineBeh host. dlTask drives an AssetBundleDownloader and
 * copies its Progress, IsError and ErrorMessage into this object's properties. Callers poll
 * IsDownloading until it turns false, then read IsError. Dispose stops a task that is still
 * running.
 */
using System.Collections;
using MJM.AssetBundleUtil;
using MJM.Network;

namespace MJM
{
  namespace AgariEffectItem
  {
    /// <summary>
    /// アガリエフェクト(ガチャアイテム使用演出) ダウンローダー
    /// </summary>
    public class AgariEffectItemDownloader : System.IDisposable
    {
      /// <summary>
      /// Handle of the running dlTask so that Dispose can stop it; dlTask sets it back to null when
      /// it finishes.
      /// </summary>
      UnityEngine.Coroutine mainTask;

      /// <summary>
      /// ダウンロード中フラグ
      /// </summary>
      public bool IsDownloading
      {
        get;
        private set;
      }

      /// <summary>
      /// エラーが発生しているかフラグ
      /// </summary>
      public bool IsError
      {
        get;
        private set;
      }

      /// <summary>
      /// エラーメッセージ
      /// </summary>
      public string ErrorMessage
      {
        get;
        private set;
      }

      /// <summary>
      /// ダウンロードの進捗
      /// </summary>
      public float Progress
      {
        get;
        private set;
      }

      public AgariEffectItemDownloader()
      {
      }

      /// <summary>
      /// ダウンロード実行
      /// </summary>
      public void StartDownload(int item_no)
      {
        // Every call resets all status properties, so stale results from an earlier download on
        // this instance are not carried over.
        IsDownloading = true;
        IsError       = false;
        ErrorMessage  = string.Empty;

        Progress      = 0.0f;

        //アセットの情報取得
        AgariEffectItemAssetInfo info = AgariEffectItemListLoader.GetItemAssetInfo(item_no);
        // When the item has no asset info, no coroutine starts and the call returns already
        // finished with IsError true and ErrorMessage left empty.
        if (info == null)
        {
          IsDownloading = false;
          IsError       = true;
        }
        else
        {
          mainTask = global::CoroutineBeh.StartCoroutine(dlTask(info));
        }
      }

      public void Dispose()
      {
        if (mainTask != null)
        {
          global::CoroutineBeh.StopCoroutine(mainTask);
          mainTask = null;
        }
      }

      private IEnumerator dlTask(AgariEffectItemAssetInfo info)
      {
        using (AssetBundleDownloader downloader = new AssetBundleDownloader())
        {
          // The same file name is passed as both the remote name and the cache name, and the
          // item's SubPath is appended to both the web and the cache roots.
          string fileName   = info.AssetFileName + Functions.GetAssetBundleSuffix();
          string wwwPath    = string.Format("{0}/{1}", AgariEffectItemUtil.GetWebReadPath(), info.SubPath);
          string cachePath  = string.Format("{0}/{1}", AgariEffectItemUtil.GetAssetCachePath(), info.SubPath);

          // Five minutes (0 h, 5 min, 0 s) for this one bundle.
          System.TimeSpan timeOut = new System.TimeSpan(0, 5, 0);

          downloader.StartDownload(fileName, wwwPath, fileName, cachePath, timeOut);

          // ロード待ち
          while (downloader.IsLoading)
          {
            this.Progress = downloader.Progress;
            yield return null;
          }

          // Read once more after the loop so the final progress value is kept even when the loop
          // ran no frames.
          this.Progress = downloader.Progress;

          if (downloader.IsError)
          {
            IsError       = true;
            ErrorMessage  = downloader.ErrorMessage;
          }

          // Cleared only after the error fields are set, so a caller that sees IsDownloading false
          // already sees the final error state.
          this.IsDownloading  = false;
        }

        this.mainTask       = null;
      }
    }
  }
}
