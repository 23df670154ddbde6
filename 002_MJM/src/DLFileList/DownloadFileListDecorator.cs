/*
 * Runs a file-list download before the wrapped target sequence is allowed to start, and switches
 * to an error sequence if the download fails. OnEntry starts a coroutine instead of entering the
 * target. The coroutine polls the downloader and shows a dialog on failure; only on success does
 * it call base.OnEntry and set isTargetBegin. Until then the update, GUI and pause callbacks are
 * not forwarded and IsFinish reports false. If isError is set, IsFinish reports true and
 * CreateNextSequence returns onErrorSequence.
 */
using System.Collections;
using System.Collections.Generic;
using MJM.SystemUI;
using MJM.Sequence;
using UnityEngine;


namespace DLFileList
{
	/// <summary>
	/// ダウンロードファイルリストの情報をDLするデコレータークラス。
	/// 終了したら次のシーケンスに状態を遷移します。
	/// </summary>
	public class DownloadFileListDecorator<T> : SequenceDecorator< T > where T : SequenceManager<T>
	{
		#region Member Valiables

		/// <summary>
		/// ターゲットの開始フラグ。
		/// </summary>
		private bool			 		isTargetBegin = false;
		/// <summary>
		/// エラーフラグ。
		/// </summary>
		private bool					isError = false;		
		
		/// <summary>
		/// エラー用のシーケンス。
		/// </summary>
		private SequenceBase< T >		onErrorSequence;
		/// <summary>
		/// ダウンロードファイルリスト情報。
		/// </summary>
		private List<DLFileListDownloader.ReqArgs>	reqList;

		/// <summary>
		/// Handle of the running download coroutine, kept so that OnExit can stop it if the
		/// sequence is left before the download ends.
		/// </summary>
		private Coroutine m_dl_task = null;

		#endregion



		#region Constructors

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="target">ターゲットのシーケンス。</param>
		/// <param name="onErrorSequence">エラー用のシーケンス。</param>
		/// <param name="req_list">ダウンロードファイルリスト情報。</param>
		/// <param name="parent">親のシーケンスマネージャー。</param>
		public DownloadFileListDecorator(SequenceBase< T > target, SequenceBase< T > onErrorSequence, List<DLFileListDownloader.ReqArgs> req_list, T parent) : base(target, parent)
		{
			this.onErrorSequence = onErrorSequence;
			this.reqList = req_list;
		}

		#endregion



		#region Override Methods

		public override void OnEntry()
		{
			m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
		}

		private IEnumerator dlTask()
		{
			bool is_error = false;

			// The busy scope and the downloader are both disposed before any error dialog appears,
			// so the busy state covers only the download itself.
			using (new MJM.SystemUI.BusyAuth("DownloadFileListDecorator", true))
			{
				using (DLFileListDownloader downloader = new DLFileListDownloader(this.reqList))
				{
					while (!downloader.IsFinished)
					{
						yield return null;
					}
					is_error = downloader.IsError;
				}
			}

			if (is_error)
			{
				bool isWaiting = true;

				string message = string.Format("{0}\n{1}",MJM.MjWords.ERROR_DOWNLOADING_DLFILELIST, MJM.MjWords.YOU_CAN_PLAY_OFFLINE_ONLY);

				// The dialog only waits for a press. Whichever button is pushed, the flow then
				// sets isError, and the next sequence becomes onErrorSequence.
				using (MessageDialog dialog = new MessageDialog(message, MessageDialog.ButtonType.Retry))
				{
					dialog.OnPush.AddEventListener((btn)=>
					{
						isWaiting = false;
					});

					while (isWaiting)
					{
						yield return new WaitForEndOfFrame();
					}
				}
				
				this.isError = true;
				m_dl_task = null;
				yield break;
			}



			// The target is entered only here, once the downloader has reported no error.
			base.OnEntry();
			
			this.isTargetBegin = true;
		}

		public override void OnExit()
		{
			if (m_dl_task != null)
			{
				CoroutineBeh.StopCoroutine(m_dl_task);
				m_dl_task = null;
			}

			base.OnExit();
		}

		public override SequenceBase<T> CreateNextSequence()
		{
			if (this.isError) { return this.onErrorSequence; }
			
			return base.CreateNextSequence();
		}
		
		public override bool    IsFinish()
		{
			if (this.isError)		{ return true ; }
			if (!this.isTargetBegin){ return false; }
			
			return base.IsFinish();
		}
		
		public override void    OnUpdate()
		{
			if (!this.isTargetBegin)	{ return; }
			
			base.OnUpdate();
		}

		public override void    OnGUI()
		{
			if (!this.isTargetBegin)	{ return; }
			
			base.OnGUI();
		}

		public override void    OnApplicationPause(bool pause)
		{
			if (!this.isTargetBegin)	{ return; }
			
			base.OnApplicationPause(pause);
		}
		
		#endregion
	}
	
}
