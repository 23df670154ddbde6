/*
 * Wraps a sequence so that it starts only after a BGM asset bundle download ends, holding back its
 * entry, update, GUI and pause calls until then. OnEntry starts the download coroutine, which
 * polls the loader each frame. When the download ends, the coroutine records the done and error
 * flags and enters the target. An error makes the decorator finish without ever entering the
 * target, while a cancellation counts as done and lets the target run.
 */
using System.Collections.Generic;

namespace Sound
{
	/// <summary>
	/// bgmのサウンド素材集の取得を行うデコレーター
	/// </summary>
	class LoadBgmItemDecorator<T> : MJM.Sequence.SequenceDecorator<T> where T : MJM.Sequence.SequenceManager<T>
	{
		/// <summary>
		/// Set once the download loop exits, whether by completion, cancellation or error.
		/// </summary>
		bool isDLDone = false;
		/// <summary>
		/// Keeps base.OnEntry from running more than once for the target.
		/// </summary>
		bool isTargetBegin = false;
		bool isError = false;
		// 音素材集取得タスク
		UnityEngine.Coroutine m_dl_task = null;

		public LoadBgmItemDecorator(MJM.Sequence.SequenceBase<T> target, T parent) : base(target, parent)
		{
		}

		public override void OnEntry()
		{
			// On the first entry the download has not finished, so control takes the else branch
			// and starts the download coroutine.
			if(isAllowExecTarget == true && isTargetBegin == false)
			{
				// ターゲットを開始
				base.OnEntry();
				isTargetBegin = true;
			}
			else
			{
				// 音素材のダウンロードをここで行う
				m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
			}
		}

		public override void OnExit()
		{
			if(m_dl_task != null)
			{
				// Stops a download that is still running when the sequence is left. dlTask clears
				// the handle itself when it ends, so a finished coroutine is not stopped.
				CoroutineBeh.StopCoroutine(m_dl_task);
				m_dl_task = null;
			}

			base.OnExit();
		}

		/// <summary>
		/// 次の遷移先のシーケンスを生成します
		/// 次に実行するシーケンスが無い場合はnullを返して下さい
		/// </summary>
		public override MJM.Sequence.SequenceBase<T> CreateNextSequence()
		{
			return base.CreateNextSequence();
		}

		/// <summary>
		/// ダウンロード
		/// </summary>
		System.Collections.IEnumerator dlTask()
		{
			BgmItemAssetBundleLoader downloader = new BgmItemAssetBundleLoader();
			
			// The loader is checked at the end of each frame until it reports done, cancelled or
			// error.
			while(downloader.IsDLDone == false && downloader.IsCancelled == false && downloader.IsError == false)
			{
				yield return new UnityEngine.WaitForEndOfFrame();
			}

			isDLDone = true;
			// A cancellation leaves isError false, so the target is still entered below.
			isError = downloader.IsError;

			// ターゲットを開始していない場合は、ターゲットを開始する
			if(isAllowExecTarget == true && isTargetBegin == false)
			{
				base.OnEntry();
				isTargetBegin = true;
			}

			// 取得処理完了待ち呼び出し元でのコルーチン破棄よけのためにNULL代入
			m_dl_task = null ;
			yield break;
		}

		public override bool IsFinish()
		{
			// An error finishes the decorator without waiting for a target that was never started.
			if(isError == true)
			{
				// ダウンロードでエラーが発生した場合は、終了する
				return true;
			}

			if(isDLDone == false)
			{
				// ダウンロードが終了していない
				return false;
			}

			if(isTargetBegin == false)
			{
				// ターゲットが開始されていない
				return false;
			}

			// ターゲットの終了待ちを行います
			return base.IsFinish();
		}

		public override void OnUpdate()
		{
			if(isTargetBegin == false)
			{
				return;
			}

			if(isAllowExecTarget == false)
			{
				return;
			}

			base.OnUpdate();
		}

		public override void OnGUI()
		{
			if(isTargetBegin == false)
			{
				return;
			}

			if(isAllowExecTarget == false)
			{
				return;
			}

			base.OnGUI();

			if(isDLDone == false)
			{
				MJM.DispUtil.dispLoading_OnGUI(true);
			}
		}

		/// <param name="pause"></param>
		public override void OnApplicationPause(bool pause)
		{
			if(isTargetBegin == false)
			{
				return;
			}

			if(isAllowExecTarget == false)
			{
				return;
			}

			base.OnApplicationPause(pause);
		}

		/// <summary>
		/// ターゲットを更新可能かどうか
		/// </summary>
		bool isAllowExecTarget
		{
			get
			{
				if(isError == true)
				{
					// ダウンロードでエラーが発生した場合は、実行しない
					return false;
				}

				if(isDLDone == false)
				{
					// ダウンロードが終了していない
					return false;
				}

				// True only after a download that ended without error, which includes a cancelled
				// one.
				return true;
			}
		}
	}
}
