/*
 * Runs one coroutine that fetches the commentary file list, downloads the commentary asset
 * bundles, and then loads their asset headers, reporting Ok, Cancelled or Error to a callback the
 * caller supplies. All state is static: one end action and one running coroutine. Each stage runs
 * only if no earlier stage failed or was cancelled. A file-list error shows a modal OK dialog
 * before the callback fires. DisposeProcess stops the coroutine and drops the callback, so that
 * run never reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prj;
using MJM;
using MJM.AssetBundleUtil;
using MJM.Delivery;
using MJM.Network;
using MJM.SystemUI;
using AEWidget;

namespace DLFileList
{
  public class ConfigSoundDownloader
  {
    public enum DLResult
    {
      Ok,
      Cancelled,
      Error
    }
    private static Action< DLResult > m_end_action = null;

    private static Coroutine m_dl_task;

    public static void StartProcess( Action< DLResult > in_end_action )
    {
      m_end_action = in_end_action;
      // Starting again overwrites the stored callback and coroutine handle without stopping a task
      // that is already running.
      m_dl_task = CoroutineBeh.StartCoroutine( dlTask() );
    }

    private static IEnumerator dlTask()
    {
      string errorMessage = null;
      var isError = false;
      var isCancelled = false;

      // ファイルリストの取得
      {
        // Being offline is treated as a file-list failure and sends no network request.
        if ( !MJM.Network.Settings.IsOnline ) {
          errorMessage = MjWords.ERROR_DOWNLOADING_DLFILELIST;
          isError = true;
        }
        else {
          using ( var receiver =
            new DLFileListReceiver( DLFileListReceiver.AssetFileListType.Commentary, true ) )
          {
            // The receiver is polled once per frame until it stops downloading.
            while ( receiver.IsDownloading ) {
              yield return new WaitForEndOfFrame();
            }
            if ( receiver.IsError ) {
              errorMessage = MjWords.ERROR_DOWNLOADING_DLFILELIST;
              isError = true;
            }
          }
        }
      }

      // アセットのDL
      if ( !isError && !isCancelled ) {
        var req_list = new List< DLFileListResourceDownloader.ReqArgs >()
        {
          Util.CreateDLFileListResourceDownloaderReqArgs(
            Defines.FileListID.CommentaryAssets )
        };

        using ( var downloader
          = new DLFileListResourceDownloader( req_list, Util.CreateDLFileListResourceDownloaderDialogSetting(
            Defines.FileListID.CommentaryAssets ) ) )
        {
          while ( !downloader.IsFinished ) {
            yield return new WaitForEndOfFrame();
          }
          // A download error sets isError but not errorMessage, so the dialog below does not
          // appear for this stage.
          isError = downloader.IsError;
          isCancelled = downloader.IsCancelled;
        }
      }
      
      if ( !isError && !isCancelled ) {
        var target_file_list = new List< Defines.FileListID >(){
          Defines.FileListID.CommentaryAssets
        };

        // The header loader's outcome is not checked; this stage only waits for it to finish.
        using ( var loader = new AssetHeaderListLoader( target_file_list ) ) {
          // 完了待ち
          while ( !loader.IsFinished ) {
            yield return new WaitForEndOfFrame();
          }
        }
      }

      // Only file-list failures set errorMessage, so only they show this dialog. The coroutine
      // waits until its button is pushed.
      if ( !String.IsNullOrEmpty( errorMessage ) ) {
        bool isWaiting = true;
        using ( var dialog = new MessageDialog( errorMessage, MessageDialog.ButtonType.OK ) ) {
          dialog.OnPush.AddEventListener( ( btn ) => isWaiting = false );
          while ( isWaiting ) {
            yield return new WaitForEndOfFrame();
          }
        }
      }

      if ( m_end_action != null ) {
        DLResult result = DLResult.Ok;
        // Error takes precedence over Cancelled when both flags are set.
        if ( isError ) {
          result = DLResult.Error;
        }
        else if ( isCancelled ) {
          result = DLResult.Cancelled;
        }
        m_end_action( result );
        // The callback is cleared so each StartProcess reports at most once.
        m_end_action = null;
      }

      m_dl_task = null;
    }

    
    public static void DisposeProcess()
    {
      if ( m_dl_task != null ) {
        CoroutineBeh.StopCoroutine( m_dl_task );
        m_dl_task = null;
      }
      m_end_action = null;
    }
  }
}
