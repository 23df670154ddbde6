/*
 * Wraps a target sequence so that it starts only after the agari-effect assets are on the device.
 * OnEntry checks whether anything is missing and, if so, runs dlTask. dlTask shows a confirmation
 * dialog, downloads each missing item with a progress dialog, reports cancellation or failure, and
 * then starts the target. The isAllowExecTarget property gates every forwarded call. When an
 * incomplete sequence is supplied, a cancel or a failure finishes this decorator and
 * CreateNextSequence returns that sequence. Without one, the target still starts after a cancel or
 * failure.
 */
using UnityEngine;
using MJM;
using MJM.Sequence;
using MJM.SystemUI;

namespace MJM
{
  namespace AgariEffectItem
  {
    /// <summary>
    /// アガリエフェクト(ガチャアイテム使用演出)のダウンロード処理
    /// </summary>
    class DownloadAgariEffectItemAssetsDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {
      /// <summary>
      /// Set when no download is needed or when dlTask has finished, whatever the outcome.
      /// </summary>
      bool          isDLDone;
      /// <summary>
      /// Ensures base.OnEntry runs at most once, from either OnEntry or dlTask.
      /// </summary>
      bool          isTargetBegin;

      bool          isError;
      bool          isCancelled;

      /// <summary>
      /// The dialog currently on screen (confirmation, progress or result), kept so OnExit can
      /// close it.
      /// </summary>
      Menu.MessageDialog_IgnoreBackKey dialog;

      /// <summary>
      /// Optional sequence to move to on cancel or error; its presence also switches the dialog
      /// wording and buttons.
      /// </summary>
      SequenceBase<T> incompletedSequence;

      Coroutine mainTask;
      /// <summary>
      /// The iterator itself is kept so OnExit can dispose it, in addition to stopping the
      /// coroutine handle.
      /// </summary>
      System.Collections.IEnumerator mainTaskRoutine;

      public DownloadAgariEffectItemAssetsDecorator(SequenceBase<T> target, 
                                                    SequenceBase<T> onDownloadIncompletedSequence,
                                                    T parent) : base(target, parent)
      {
        this.incompletedSequence = onDownloadIncompletedSequence;
      }

      public override void OnEntry()
      {
        // Checked before any dialog is shown, so when every asset is already downloaded the target
        // starts straight away below.
        if (AgariEffectItemUtil.IsAllAssetsDownloaded())
        {
          isDLDone = true;
        }

        // ダウンロード処理
        if (!isDLDone)
        {
          mainTaskRoutine = dlTask();
          mainTask = global::CoroutineBeh.StartCoroutine(mainTaskRoutine);
        }

        // ダウンロード不要か、ダウンロード処理が終了していたら毎フレーム更新が呼ばれるModelインスタンスを生成
        if (isAllowExecTarget && !isTargetBegin)
        {
          // Runs here only when no download was needed; otherwise dlTask starts the target when it
          // ends.
          base.OnEntry();
          isTargetBegin = true;
        }
      }

      public override void OnExit()
      {
        // Disposing the iterator runs the pending finally blocks of its using statements, which
        // releases an in-progress item downloader and its BusyAuth when the sequence is left
        // mid-download.
        if (mainTask != null)
        {
          global::CoroutineBeh.StopCoroutine(mainTask);
          mainTask = null;
          var routineDisposable = mainTaskRoutine as System.IDisposable;
          if (routineDisposable != null)
          {
            routineDisposable.Dispose();
          }
          mainTaskRoutine = null;
        }

        // Closes whichever dialog dlTask had open when it was stopped.
        if (dialog != null)
        {
          dialog.Dispose();
          dialog = null;
        }

        base.OnExit();
      }

      /// <summary>
      /// 次のシーケンス生成
      /// </summary>
      /// <returns></returns>
      public override SequenceBase<T> CreateNextSequence()
      {
        // 設定されていれば、ダウンロード失敗時、エラー時は異常系シーケンスを返す
        if (incompletedSequence != null)
        {
          // Without an incomplete sequence, cancel and error fall through to the normal next
          // sequence.
          if (isError || isCancelled)
          {
            return incompletedSequence;
          }
        }

        return base.CreateNextSequence();
      }

      System.Collections.IEnumerator dlTask()
      {
        bool isSkip                    = false;
        bool isFailedDownload          = false;
        bool isShowInterruptionDialog  = false;
        string faildMessage            = string.Empty;

        // With an incomplete sequence, the wording states that the download will happen and the
        // buttons are OK and Cancel. Without one, it asks the user and offers Yes and No.
        string dialogMessage = incompletedSequence != null ?
          string.Format("{0}を\nダウンロードします", MjWords.AGARI_EFFECT) :
          string.Format("{0}を\nダウンロードしますか？", MjWords.AGARI_EFFECT);

        MessageDialog.ButtonType[] buttonTypes = incompletedSequence != null ?
          new MessageDialog.ButtonType[]{ MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel } :
          new MessageDialog.ButtonType[]{ MessageDialog.ButtonType.Yes, MessageDialog.ButtonType.No };

        //確認ダイアログの作成
        {
          bool isWaiting = true;
          dialog = new Menu.MessageDialog_IgnoreBackKey(dialogMessage, buttonTypes);
          // Yes and OK simply proceed. No skips and queues an interruption dialog. Cancel skips
          // with no further dialog.
          dialog.OnPush.AddEventListener((button) =>
          {
            if (button == MessageDialog.ButtonType.No)
            {
              isSkip                    = true;
              isShowInterruptionDialog  = true;
              faildMessage = "ダウンロードを中断しました。";
            }
            else if (button == MessageDialog.ButtonType.Cancel)
            {
              isSkip                    = true;
            }

            isWaiting = false;
          });


          while (isWaiting)
          {
            // Polled once per frame until a button is pressed.
            yield return new WaitForEndOfFrame();
          }
        }
        dialog.Dispose();
        dialog = null;

        //ダウンロード開始
        if (!isSkip)
        {
          // 事前にアセットの総数を割り出しておく
          var info_list = AgariEffectItemListLoader.LoadedAssetInfo;
          // Items are counted before downloading so the progress text can show position out of
          // total. For example, 5 listed items with 2 already present give a total of 3, shown as
          // 1/3 through 3/3.
          int total_item_num = 0;
          foreach (var info in info_list)
          {
            if (AgariEffectItemUtil.IsAssetDownloaded(info)) { continue; }
            total_item_num++;
          }

          // ダウンロード
          int count = 0;
          foreach (var info in info_list)
          {
            // Uses the same filter as the counting pass so count and total_item_num stay
            // consistent.
            if (AgariEffectItemUtil.IsAssetDownloaded(info)) { continue; }
            count++;
            using (AgariEffectItemDownloader downloader = new AgariEffectItemDownloader())
            {
              downloader.StartDownload(info.ItemID);

              // The BusyAuth is held only while waiting for this item and is released before its
              // error is examined.
              using (new BusyAuth("AgariEffectItemDownloader"))
              {
                //ダウンロード待機
                while (downloader.IsDownloading)
                {
                  // The count is right-aligned and the total left-aligned in two columns each, and
                  // the percentage is rounded up. For example, progress 0.421 shows as 43%.
                  string message = string.Format("{0}を\nダウンロード中\n{1,2}/{2,-2}\n{3}%", 
                                                 MjWords.AGARI_EFFECT, count, total_item_num, Mathf.CeilToInt(downloader.Progress * 100));

                  // The progress dialog is created on the first frame and then updated only when
                  // the text changes.
                  if (dialog == null)
                  {
                    dialog = new Menu.MessageDialog_IgnoreBackKey(message);
                  }
                  else
                  {
                    if (dialog.Message != message)
                    {
                      dialog.Message = message;
                    }
                  }
                  yield return new WaitForEndOfFrame();
                }

                // Each item's progress dialog is closed before moving to the next item.
                if (dialog != null)
                {
                  dialog.Dispose();
                  dialog = null;
                }
              }

              // A failed item does not stop the loop. The remaining items are still attempted, and
              // the last error message is the one shown.
              if (downloader.IsError)
              {
                faildMessage              = downloader.ErrorMessage;
                isFailedDownload          = true;
                isShowInterruptionDialog  = true;
              }
            }
          }
        }


        //ダウンロード失敗時、ダウンロード中止時のダイアログを表示
        if (isSkip || isFailedDownload)
        {
          bool isWaiting = true;
          // The Cancel path reaches here without the interruption dialog and only sets
          // isCancelled.
          if (isShowInterruptionDialog)
          {
            dialog = new Menu.MessageDialog_IgnoreBackKey(faildMessage, MessageDialog.ButtonType.OK);

            dialog.OnPush.AddEventListener((button) =>
            {
              isWaiting = false;
            });

            // ダイアログが消えるまで待機
            while (isWaiting)
            {
              yield return new WaitForEndOfFrame();
            }

            dialog.Dispose();
            dialog = null;
          }

          if (isSkip){ this.isCancelled = true; }

          if (isFailedDownload) { isError = true; }
        }

        // ダウンロード終了
        this.isDLDone = true;

        //ダウンロード失敗時でなければターゲットを開始
        if (isAllowExecTarget && !isTargetBegin)
        {
          // Reached even after a cancel or failure. When no incomplete sequence is set,
          // isAllowExecTarget ignores those flags, so the target still starts.
          base.OnEntry();
          isTargetBegin = true;
        }

        // Cleared so that a later OnExit does not stop a coroutine that has already ended.
        this.mainTask = null;
      }

      public override bool IsFinish()
      {
        //異常系の判定をしておかないと正常系の判定が起こりえるのでここで異常系判定をおこなっておく
        if (incompletedSequence != null)
        {
          // With an incomplete sequence, a cancel or error ends this decorator at once, so
          // CreateNextSequence can switch to that sequence.
          if (isCancelled)
          {
            return true;
          }
          else if (isError)
          {
            return true;
          }
        }

        // The target's IsFinish is consulted only after the download has ended and the target has
        // started.
        if (!isDLDone)
        {
          return false;
        }

        if (!isTargetBegin)
        {
          return false;
        }

        return base.IsFinish();
      }

      /// <summary>
      /// 毎フレーム呼ばれる更新処理
      /// </summary>
      public override void OnUpdate()
      {
        // Frame updates are not forwarded to the target until it has been started.
        if (!isTargetBegin)
        {
          return;
        }

        if (!isAllowExecTarget)
        {
          return;
        }

        base.OnUpdate();
      }

      public override void OnGUI()
      {
        if (!isTargetBegin)
        {
          return;
        }

        if (!isAllowExecTarget)
        {
          return;
        }

        base.OnGUI();
      }

      public override void OnApplicationPause(bool pause)
      {
        // 此処でポーズ処理を行うとダウンロード途中でエラーとなったりするので、何もさせない様にします。
        if (!isTargetBegin)
        {
          // Pause events are swallowed until the target has started, so a pause cannot reach it
          // while the download is still running.
          return;
        }

        if (!isAllowExecTarget)
        {
          return;
        }

        base.OnApplicationPause(pause);
      }

      /// <summary>
      /// True once the download has ended, unless an incomplete sequence is set and the download
      /// was cancelled or failed.
      /// </summary>
      bool isAllowExecTarget
      {
        get
        {
          // 設定されていたら異常系シーケンスをチェック
          if (incompletedSequence != null)
          {
            if (isCancelled)
            {
              return false;
            }
            else if (isError)
            {
              return false;
            }
          }

          if (!isDLDone)
          {
            return false;
          }

          return true;
        }
      }
    }
  }
}
