/*
 * Wraps a target sequence so that it starts only after the commentary voice download flow has
 * ended. OnEntry asks Commentary.Config whether the download dialog is needed and whether a
 * download is possible. If either answer is no, the target starts at once; otherwise dlTask runs a
 * CommentVoiceAssetBundleDownloader and waits for it. The isAllowExecTarget property gates every
 * forwarded call. An error from the downloader finishes this decorator without starting the
 * target.
 */
using UnityEngine;
using MJM.Sequence;
using MJM.SystemUI;
using System.Collections;

namespace Sound
{
  /// <summary>
  /// 実況ボイスのダウンロード処理
  /// </summary>
  class DownloadCommentVoiceDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
  {
    /// <summary>
    /// True when no download is needed or when the download flow has ended.
    /// </summary>
    private bool                      isDLDone;
    private bool                      isTargetBegin;
    private bool                      isError;

    private Coroutine                 m_dl_task;

    /// <summary>
    /// デコレータのコンストラクタ
    /// </summary>
    public DownloadCommentVoiceDecorator(SequenceBase<T> target, T parent)
        : base(target, parent)
    {
    }

    /// <summary>
    /// メインシーケンス開始時の初期化処理
    /// </summary>
    public override void OnEntry()
    {
      //ダウンロード処理を必要とするのか解析
      if (!Commentary.Config.isNeedVoiceDownloadDialogue() 
          || !Commentary.Config.isVoiceDownloadPossible())
      {
        // Either condition alone is enough to skip the download flow.
        isDLDone = true;
      }

      // ダウンロード不要か、ダウンロード処理が終了していたら毎フレーム更新が呼ばれるModelインスタンスを生成
      if (isDLDone)
      {
        base.OnEntry();
        isTargetBegin = true;
      }
      else
      {
        // The coroutine is started on CoroutineBeh and its handle is kept so OnExit can stop it.
        m_dl_task = CoroutineBeh.StartCoroutine( this.dlTask() );
      }
    }

    public override void OnExit()
    {
      if ( m_dl_task != null )
      {
        // Stopping this only ends the wait; the downloader runs its own global coroutine, which is
        // not stopped here.
        CoroutineBeh.StopCoroutine( m_dl_task );
        m_dl_task = null;
      }

      base.OnExit();
    }

    /// <summary>
    /// 次のシーケンス生成
    /// </summary>
    /// <returns></returns>
    public override SequenceBase<T> CreateNextSequence()
    {
      return base.CreateNextSequence();
    }

    IEnumerator dlTask()
    {
      // The downloader starts its flow in its constructor; this loop only polls it each frame.
      CommentVoiceAssetBundleDownloader downloader = new CommentVoiceAssetBundleDownloader();
      while ( downloader.IsDLDone == false && downloader.IsError == false )
      {
        yield return new WaitForEndOfFrame();
      }

      // isError is copied from the downloader, so the target is skipped only when the downloader
      // reports an error.
      this.isDLDone  = true;
      this.isError   = downloader.IsError;

      //ダウンロード失敗時でなければターゲットを開始
      if (isAllowExecTarget && !isTargetBegin)
      {
        // Starts the target once, and only when the download ended without error.
        base.OnEntry();
        isTargetBegin = true;
      }

      m_dl_task  = null;
    }

    /// <summary>
    /// シーケンス終了判定
    /// </summary>
    /// <returns></returns>
    public override bool IsFinish()
    {
      // An error ends this decorator straight away without running the target.
      if (isError)
      {
        return true;
      }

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

    /// <summary>
    /// アプリケーションがポーズを検出して呼ばれるメソッド
    /// </summary>
    /// <param name="pause"></param>
    public override void OnApplicationPause(bool pause)
    {
      // 此処でポーズ処理を行うとダウンロード途中でエラーとなったりするので、何もさせない様にします。
      if (!isTargetBegin)
      {
        return;
      }

      if (!isAllowExecTarget)
      {
        return;
      }

      base.OnApplicationPause(pause);
    }

    /// <summary>
    /// 現在の状態を見て、Modelノードを実行出来るかチェック
    /// </summary>
    bool isAllowExecTarget
    {
      // True once the download flow has ended without error.
      get
      {
        if (isError)
        {
          return false;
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
