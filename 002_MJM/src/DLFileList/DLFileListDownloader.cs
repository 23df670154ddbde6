/*
 * Downloads a list of URLs one after another in a coroutine started by the constructor, writing
 * each body to its local path and creating folders when needed. A failed request sets IsError
 * unless that request allows errors, and the loop then continues with the next request. IsFinished
 * becomes true when the loop ends, or on Dispose, which stops the coroutine; callers poll these
 * properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MJM.Network;

namespace DLFileList
{
  public class DLFileListDownloader : IDisposable
  {
    public class ReqArgs
    {
      public readonly string URL;
      public readonly string LocalSavePath;
      public readonly bool IsErrorAllowed;
      public readonly TimeSpan TimeOut;

      public ReqArgs( string url, string localSavePath, bool isErrorAllowed, TimeSpan timeOut )
      {
        this.URL            = url;
        this.LocalSavePath  = localSavePath;
        this.IsErrorAllowed = isErrorAllowed;
        this.TimeOut = timeOut;
      }

      /// <summary>
      /// The default timeout is 15 seconds. The two-argument form below also treats errors as not
      /// allowed.
      /// </summary>
      public ReqArgs( string url, string localSavePath, bool isErrorAllowed ) :
        this( url, localSavePath, isErrorAllowed, new TimeSpan( 0, 0, 15 ) )
      { }

      public ReqArgs( string url, string localSavePath ) :
        this( url, localSavePath, false, new TimeSpan( 0, 0, 15 ) )
      { }
    }

    public DLFileListDownloader( List< ReqArgs > request_list )
    {
      // Work begins at construction; there is no separate start call.
      this.m_dl_task
        = CoroutineBeh.StartCoroutine( this.dlTask( request_list ) );
    }

    // -------------------------
    #region //// property群

    public bool IsError
    {
      get;
      private set;
    }

    public bool IsFinished
    {
      get;
      private set;
    }

    #endregion /// property群
    // -------------------------
    #region ダウンロードタスク

    private Coroutine m_dl_task;

    private IEnumerator dlTask( List< ReqArgs > request_list )
    {
      foreach ( var request in request_list ) {
        using ( var www = new WWWWrapper( request.URL, request.TimeOut ) ) {
          // Waits until done or an error appears; an error before isDone is handled like one
          // reported after isDone.
          while ( !www.isDone && string.IsNullOrEmpty( www.error ) ) { yield return null; }
          if ( www.isDone || !string.IsNullOrEmpty( www.error ) ) {
            if ( www.error != null ) {
              if ( request.IsErrorAllowed ) {
                // 必要スルー
              }
              else {
                Util.WriteLogAndAddPlayLog( string.Format(
                  "ERR: DLFileListDownloader: failed to download. ({0}){1}",
                  www.error,
                  request.URL ) );
                // IsError is never reset, so one failure marks the whole batch, even though later
                // requests still run.
                this.IsError = true;
              }
            }
            else {
              var parentPath      = Path.GetDirectoryName( request.LocalSavePath );
              if ( !Directory.Exists( parentPath ) ) {
                Directory.CreateDirectory( parentPath );
              }
              // Any existing file is deleted before the new bytes are written, and the parent
              // folder is created first if it is missing.
              File.Delete( request.LocalSavePath );
              File.WriteAllBytes( request.LocalSavePath, www.bytes );
            }
          }
        }
      }
      // This is reached after failures too; IsError is what tells success apart from failure.
      this.IsFinished = true;
      this.m_dl_task = null;
    }

    #endregion /// ダウンロードタスク

    #region IDisposable メンバ

    public void Dispose()
    {
      if ( this.m_dl_task != null ) {
        CoroutineBeh.StopCoroutine( this.m_dl_task );
        this.m_dl_task = null;
      }
      // Finished is reported even when stopped partway, so pollers exit; IsError is left as it
      // was.
      this.IsFinished = true;
    }

    #endregion
  }

}
