/*
 * PlusVoiceDownloader binds AddonSoundDownloader to the PLUS_VOICE sound group.
 * PlusVoiceAssetBundleDownloader starts a global coroutine in its constructor that waits for any
 * running AddonSoundDownloadChecker check on that group and returns early if the data is already
 * complete. Otherwise it asks the user, downloads with a progress dialog on Yes, and re-runs the
 * checker to judge success. Skipping and failure both end with the same dialog text, and only
 * failure resets PlusVoiceUtil.IsSystemFlagDecided. Success changes no further settings. Every
 * dialog here is a MessageDialog_IgnoreBackKey.
 */
using System.Collections;
using MJM;

namespace Sound
{
  /// <summary>
  /// 追加ボイスのダウンローダー
  /// </summary>
  class PlusVoiceDownloader : AddonSoundDownloader
  {
    /// <summary>
    /// Usage is passed through and defaults to DEFAULT.
    /// </summary>
    public PlusVoiceDownloader( AddonSoundDownloader.Usage in_usage = AddonSoundDownloader.Usage.DEFAULT )
      : base( AddonSoundInfo.SoundGroup.PLUS_VOICE, in_usage )
    {
    }
  }

  /// <summary>
  /// Polled through IsDLDone; IsError is initialised to false in the constructor.
  /// </summary>
  public class PlusVoiceAssetBundleDownloader
  {
    /// <summary>
    /// 終了通知時のコールバック
    /// </summary>
    OnEndFunc_PlusVoiceAssetBundleDownloader m_end_delegate;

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
    public PlusVoiceAssetBundleDownloader( OnEndFunc_PlusVoiceAssetBundleDownloader in_end_delegate = null )
    {
      //初期化
      this.IsDLDone             = false;
      this.IsError              = false;
      // Optional callback invoked exactly once, on both the early-complete path and the normal
      // end.
      this.m_end_delegate        = in_end_delegate;

      // The coroutine handle is not kept, so the flow runs until it ends on its own.
      GlobalSceneManager.StartGlobalCoroutine(dlTask());
    }

    /// <summary>
    /// ダウンロードの実行
    /// </summary>
    /// <returns></returns>
    private IEnumerator dlTask()
    {
      // Waits so the completion flag below reflects any check already in progress.
      while ( AddonSoundDownloadChecker.IsCheckBusy( AddonSoundInfo.SoundGroup.PLUS_VOICE ) == true )
      {
        yield return new UnityEngine.WaitForEndOfFrame();
      }
      
      // Data already complete: finishes without showing any dialog.
      if ( AddonSoundDownloadChecker.IsDownloadCompleted( AddonSoundInfo.SoundGroup.PLUS_VOICE ) == true )
      {
        this.IsDLDone = true;
        if ( m_end_delegate != null ) { m_end_delegate(); }
        yield break;
      }
      
      MJM.SystemUI.MessageDialog dialog = null;
      bool isWaiting = true;
      bool skip_download = false;

      //確認ダイアログの作成
      using ( dialog = new Menu.MessageDialog_IgnoreBackKey( MjWords.SP_CHARA_WITH_VOICE + "のボイスデータを\nダウンロードしますか？", MJM.SystemUI.MessageDialog.ButtonType.Yes, MJM.SystemUI.MessageDialog.ButtonType.No ) )
      {
        // No only marks the download as skipped and leaves PlusVoiceUtil unchanged. Yes sets
        // IsSystemEnable to true but does not touch IsSystemFlagDecided.
        dialog.OnPush.AddEventListener( ( button ) =>
        {
          if ( button == MJM.SystemUI.MessageDialog.ButtonType.No )
          {
            skip_download = true;
          }
          else if ( button == MJM.SystemUI.MessageDialog.ButtonType.Yes )
          {
            PlusVoiceUtil.IsSystemEnable  = true;
          }

          isWaiting = false;
        } );

        while ( isWaiting == true )
        {
          yield return new UnityEngine.WaitForEndOfFrame();
        }
      }
      dialog = null;

      //ダウンロード開始
      if ( skip_download == false )
      {
        using ( PlusVoiceDownloader fetcher = new PlusVoiceDownloader() )
        {
          fetcher.DownloadToDLResources();

          using ( new MJM.SystemUI.BusyAuth("PlusVoiceDownloader") )
          {
            //ダウンロード待機
            while ( fetcher.IsLoading == true )
            {
              string message;
              // The item counter is shown only when more than one item is loading. For example,
              // LoadingCount 1 of 4 at progress 0.25 shows "1/4" then "25%".
              if ( fetcher.LoadingCountMax > 1 )
              {
                message = string.Format("{0}のボイスデータを\nダウンロード中\n{1,2}/{2,-2}\n{3}%",
                        MJM.MjWords.SP_CHARA_WITH_VOICE, fetcher.LoadingCount, fetcher.LoadingCountMax, UnityEngine.Mathf.CeilToInt(fetcher.Progress * 100));
              }
              else
              {
                message = string.Format("{0}のボイスデータを\nダウンロード中\n{1}%",
                        MJM.MjWords.SP_CHARA_WITH_VOICE, UnityEngine.Mathf.CeilToInt(fetcher.Progress * 100));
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
                if ( dialog == null )
                {
                  // The progress dialog is created on the first frame and then updated only when
                  // the text changes.
                  dialog = new Menu.MessageDialog_IgnoreBackKey( message );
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

        // The progress dialog is closed after the BusyAuth and the fetcher have been released.
        if ( dialog != null )
        {
          dialog.Dispose();
        }

        // Success is judged by a fresh check of the group rather than by the fetcher's own state.
        AddonSoundDownloadChecker.RequestDownloadCheck( AddonSoundInfo.SoundGroup.PLUS_VOICE );
        while ( AddonSoundDownloadChecker.IsCheckBusy( AddonSoundInfo.SoundGroup.PLUS_VOICE ) == true )
        {
          yield return new UnityEngine.WaitForEndOfFrame();
        }
      }

      // 終了ダイアログを表示
      if ( skip_download == true )
      {
        //ダウンロードダイアログの作成
        isWaiting = true;
        // Skip path: the same message as the failure path, telling the user that only data already
        // obtained can be played.
        using ( dialog = new Menu.MessageDialog_IgnoreBackKey( "ダウンロードを中断しました。\n取得済データのみ再生できます。", MJM.SystemUI.MessageDialog.ButtonType.OK ) )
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
      else if ( AddonSoundDownloadChecker.IsDownloadCompleted( AddonSoundInfo.SoundGroup.PLUS_VOICE ) == false )
      {
        //失敗ダイアログの作成
        PlusVoiceUtil.IsSystemFlagDecided       = false;

        // Failure path: IsSystemFlagDecided was just reset to false, so the choice counts as
        // undecided again.
        isWaiting = true;
        using ( dialog = new Menu.MessageDialog_IgnoreBackKey( "ダウンロードを中断しました。\n取得済データのみ再生できます。", MJM.SystemUI.MessageDialog.ButtonType.OK ) )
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
