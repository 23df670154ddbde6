/*
 * Runs the commentary voice download flow for the user, starting on a global coroutine as soon as
 * the object is constructed. It first waits for any running AddonSoundDownloadChecker check on
 * COMMENTARY. If the data is already complete, it finishes without showing a dialog. Otherwise it
 * asks the user and records the choice in Commentary.Config. On Yes it downloads with a progress
 * dialog and then re-runs the checker to decide the outcome. Skip, success and failure each end
 * differently before IsDLDone is set and the end callback runs.
 */
using System.Collections;

namespace Sound
{
  public class CommentVoiceAssetBundleDownloader
  {
    /// <summary>
    /// Optional callback invoked exactly once, on both the early-complete path and the normal end.
    /// </summary>
    OnEndFunc_CommentVoiceAssetBundleDownloader m_end_delegate;

    /// <summary>
    /// DL完了フラグプロパティ
    /// </summary>
    public bool IsDLDone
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
    /// ダウンローダ生成 (クラスの作成と同時にプロセスが開始する)
    /// </summary>
    /// <param name="in_end_delegate">終了時コールバック</param>
    public CommentVoiceAssetBundleDownloader( OnEndFunc_CommentVoiceAssetBundleDownloader in_end_delegate = null )
    {
      //初期化
      this.IsDLDone             = false;
      this.IsError              = false;
      m_end_delegate = in_end_delegate;

      // The coroutine handle is not kept, so this flow runs until it ends on its own.
      GlobalSceneManager.StartGlobalCoroutine(dlTask());
    }

    /// <summary>
    /// ダウンロードの実行
    /// </summary>
    /// <returns></returns>
    private IEnumerator dlTask()
    {
      // Waits so the completion flag below reflects any check already in progress.
      while ( AddonSoundDownloadChecker.IsCheckBusy( AddonSoundInfo.SoundGroup.COMMENTARY ) == true )
      {
        yield return new UnityEngine.WaitForEndOfFrame();
      }
      
      if ( AddonSoundDownloadChecker.IsDownloadCompleted( AddonSoundInfo.SoundGroup.COMMENTARY ) == true )
      {
        IsDLDone = true;
        if ( m_end_delegate != null ) { m_end_delegate(); }
        yield break;
      }

      MJM.SystemUI.MessageDialog dialog = null;
      bool isWaiting = true;
      bool skip_download = false;

      //確認ダイアログの作成
      using ( dialog = new MJM.SystemUI.MessageDialog( string.Format( "最新の{0}データを\nダウンロードしますか？", MJM.MjWords.JIKKYOU_VOICE ), MJM.SystemUI.MessageDialog.ButtonType.Yes, MJM.SystemUI.MessageDialog.ButtonType.No ) )
      {
        // No disables the commentary system and marks the choice as decided. Yes enables it and
        // marks it decided.
        dialog.OnPush.AddEventListener( ( button ) =>
        {
          if ( button == MJM.SystemUI.MessageDialog.ButtonType.No )
          {
            Commentary.Config.IsSystemEnable       = false;
            Commentary.Config.IsSystemFlagDecided  = true;
            skip_download = true;
          }
          else if ( button == MJM.SystemUI.MessageDialog.ButtonType.Yes )
          {
            Commentary.Config.IsSystemEnable       = true;
            Commentary.Config.IsSystemFlagDecided  = true;
          }

          isWaiting = false;
        } );

        while ( isWaiting == true )
        {
          yield return new UnityEngine.WaitForEndOfFrame();
        }
      }
      // The using block has already disposed the confirmation dialog; the variable is then reused
      // for the progress dialog.
      dialog = null;

      //ダウンロード開始
      if ( skip_download == false )
      {
        using ( CommentVoiceDownloader fetcher = new CommentVoiceDownloader() )
        {
          fetcher.DownloadToDLResources();

          using ( new MJM.SystemUI.BusyAuth( "CommentVoiceDownloader" ) )
          {
            //ダウンロード待機
            while ( fetcher.IsLoading == true )
            {
              string message;
              // The item counter is shown only when more than one item is loading. For example,
              // LoadingCount 2 of 3 at progress 0.5 shows "2/3" then "50%"; a single item shows
              // only the percentage.
              if ( fetcher.LoadingCountMax > 1 )
              {
                message = string.Format("{0}データをダウンロード中\n{1,2}/{2,-2}\n{3}%",
                                        MJM.MjWords.JIKKYOU_VOICE, fetcher.LoadingCount, fetcher.LoadingCountMax, UnityEngine.Mathf.CeilToInt(fetcher.Progress * 100));
              }
              else
              {
                message = string.Format("{0}データをダウンロード中\n{1}%",
                        MJM.MjWords.JIKKYOU_VOICE, UnityEngine.Mathf.CeilToInt(fetcher.Progress * 100));
              }

              if ( string.IsNullOrEmpty( message ) )
              {
                if ( dialog != null )
                {
                  dialog.Dispose();
                  dialog = null;
                }
              }
              else
              {
                // The dialog is created on the first frame and then updated only when the text
                // changes.
                if ( dialog == null )
                {
                  dialog = new MJM.SystemUI.MessageDialog( message );
                }
                else
                {
                  if ( dialog.Message != message )
                  {
                    dialog.Message = message;
                  }
                }
              }
              yield return new UnityEngine.WaitForEndOfFrame();
            }
          }
        }

        if ( dialog != null )
        {
          dialog.Dispose();
        }

        // Success is judged by a fresh check of the group rather than by the fetcher's own state,
        // and the flow waits for that check to finish.
        AddonSoundDownloadChecker.RequestDownloadCheck( AddonSoundInfo.SoundGroup.COMMENTARY );
        while ( AddonSoundDownloadChecker.IsCheckBusy( AddonSoundInfo.SoundGroup.COMMENTARY ) == true )
        {
          yield return new UnityEngine.WaitForEndOfFrame();
        }
      }


      // 終了ダイアログを表示
      if ( skip_download == true )
      {
        //ダウンロードダイアログの作成
        isWaiting = true;
        using ( dialog = new MJM.SystemUI.MessageDialog( string.Format( "{0}が利用できません。", MJM.MjWords.JIKKYOU_VOICE ), MJM.SystemUI.MessageDialog.ButtonType.OK ) )
        {
          dialog.OnPush.AddEventListener( ( button ) =>
          {
            isWaiting = false;
          } );

          while ( isWaiting == true )
          {
            yield return new UnityEngine.WaitForEndOfFrame();
          }
        }
      }
      else if ( AddonSoundDownloadChecker.IsDownloadCompleted( AddonSoundInfo.SoundGroup.COMMENTARY ) == true )
      {
        // On success the device-level commentary switch is turned on, and the config is saved only
        // when the value actually changes.
        if ( Config.ConfigWatcher.Config.Device.CommentSW == false )
        {
          Config.ConfigWatcher.Config.Device.CommentSW = true;
          Config.ConfigWatcher.Save( Config.ConfigWatcher.Config );
        }
      }
      else
      {
        //失敗ダイアログの作成
        Commentary.Config.IsSystemFlagDecided       = false;

        isWaiting = true;
        // Failure path: IsSystemFlagDecided was just reset to false, so the choice counts as
        // undecided again even though Yes was pressed.
        using ( dialog = new MJM.SystemUI.MessageDialog( string.Format("ダウンロードを中断しました。\n{0}が利用できません。", MJM.MjWords.JIKKYOU_VOICE),
                                        MJM.SystemUI.MessageDialog.ButtonType.OK ) )
        {
          dialog.OnPush.AddEventListener( ( button ) =>
          {
            isWaiting = false;
          } );

          while ( isWaiting == true )
          {
            yield return new UnityEngine.WaitForEndOfFrame();
          }
        }
      }

      // Set on every end path except the early return above, which sets it itself.
      this.IsDLDone = true;
      if ( m_end_delegate != null ) { m_end_delegate(); }
      yield break;
    }
  }
}
