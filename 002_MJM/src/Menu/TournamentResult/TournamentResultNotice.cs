/*
 * Plays tournament result announcements on the menu after a match. Notice.CheckAndRequest turns
 * stored ApplyResultData into a list of Args, one per stage result in either tournament format,
 * and removes that data. It then starts a NoticeImpl, plus a global coroutine that waits for it.
 * NoticeImpl masks touches, loads the TOUR_KEKKA skin and shows one NoticeDemo per Args in order.
 * When it finishes, Notice disposes it and runs the end callback given to CheckAndRequest; that
 * callback runs at once when there is nothing to show.
 */
using FileSets = DraveBex.FileSets;
namespace Menu.TournamentResult
{
	using DraveBex;
	using AEWidget;
	using Item;
	using MJM;
	using MJM.ApplyResult;
	using MJM.Network;
	using MJM.SystemUI;
	using Sound;
	using Tournament;
	using UnityEngine;

	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>放送引数の定義</summary>
	public class Args
	{
		/// <summary>大会種別</summary>
		public readonly TournamentV2Type Type;
		/// <summary>ステージID</summary>
		public readonly Tournament.StageID Stage;
		/// <summary>対戦結果</summary>
		public readonly Tournament.StageResult Result;
		/// <summary>獲得チップ数</summary>
		public readonly int EarnedChip;
		/// <summary>自身の順位</summary>
		public readonly int MyRank;
		/// <summary>プロユーザーの順位</summary>
		public readonly int ProRank;
		/// <summary>プロの対戦時の掛けチップ</summary>
		public readonly int VsChip;
		/// <summary>大会ID</summary>
		public readonly int TournamentID;
		/// <summary>プロのユーザID</summary>
		public readonly int ProUserID;

		/// <summary>コンストラクタ</summary>
		/// <param name="in_type">種類</param>
		/// <param name="in_stage">ステージ</param>
		/// <param name="in_result">結果</param>
		/// <param name="in_earned_chip">獲得チップ数</param>
		/// <param name="in_my_rank">自分のランク</param>
		/// <param name="in_pro_rank">プロのランク</param>
		/// <param name="in_vs_chip">対戦相手の賭けチップ</param>
		/// <param name="in_tournament_id">大会ID</param>
		/// <param name="in_pro_uid">プロのユーザID</param>
		public Args(TournamentV2Type in_type, StageID in_stage, StageResult in_result, int in_earned_chip = 0, int in_my_rank = 0, int in_pro_rank = 0, int in_vs_chip = 0, int in_tournament_id = 0, int in_pro_uid = 0)
		{
			// Fields left at their defaults are 0. The older tournament format fills only type,
			// stage, result, chips and own rank.
			this.Type = in_type;
			this.Stage = in_stage;
			this.Result = in_result;

			this.EarnedChip = in_earned_chip;
			this.MyRank = in_my_rank;
			this.ProRank = in_pro_rank;
			this.VsChip = in_vs_chip;
			this.TournamentID = in_tournament_id;
			this.ProUserID = in_pro_uid;
		}
	}

	/// <summary>放送インスタンスの管理</summary>
	public static class Notice
	{
		/// <summary>放送の実体をインスタンス管理する</summary>
		private static NoticeImpl m_notice_impl;

		/// <summary>放送待ちタスクのコルーチン</summary>
		private static IEnumerator m_wait_demo_task;

		/// <summary>放送機能が使用中か</summary>
		public static bool IsBusy { get { return (m_notice_impl != null); } }

		/// <summary>初期化</summary>
		public static void Init()
		{
			// Clears state without disposing or invoking anything, so any running notice and
			// pending callback are dropped.
			m_end_delegate = null;
			m_notice_impl = null;
		}

		/// <summary>対戦結果を確認して、放送リクエストへ画面遷移（開始）する</summary>
		/// <param name="in_end_delegate">終了時処理指示</param>
		public static void CheckAndRequest(System.Action in_end_delegate = null)
		{
			// End指示登録
			m_end_delegate = in_end_delegate;

			// 放送情報リスト作成
			List<Args> demo_list = new List<Args>();

			// 放送用データ構築
			ApplyResultData result;
			// Stored result data is consumed once: it is removed after reading, so a second call
			// finds nothing.
			if (UserDataManager.GetData<ApplyResultData>(UserDataType.ApplyResultData, out result))
			{
				// 対戦結果から放送情報を構築（大会形式）
				if (result.Tournament != null)
				{
					foreach (TournamentStageResult stage in result.Tournament.StageResults)
					{
						// The older format has no type, so Unknown is used; pro rank, bet chips
						// and IDs stay 0.
						demo_list.Add(new Args(TournamentV2Type.Unknown, stage.StageID, stage.Result, stage.AddChip, stage.Rank));
					}
				}

				// 対戦結果から放送情報を構築（大会V2形式）
				if (result.TournamentV2 != null)
				{
					foreach (TournamentV2StageResult stage in result.TournamentV2.StageResults)
					{
						demo_list.Add(new Args(stage.Type, stage.StageID, stage.Result, stage.AddChip, stage.MyRank, stage.ProRank, stage.VsChip, stage.TournamentID, stage.ProUserID));
					}
				}

				// データは削除しておく
				UserDataManager.RemoveData<ApplyResultData>(UserDataType.ApplyResultData);
			}

			// 放送情報がなければ終了
			if (demo_list.Count == 0)
			{
				// End処理
				if (m_end_delegate != null)
				{
					// With nothing to announce, the callback runs immediately and no coroutine is
					// started.
					m_end_delegate();
					m_end_delegate = null;
				}
				return;
			}

			// サウンドのロードをリクエストしておく
			DispUtil.LoadNoticeSound();

			// 放送インスタンス作成
			m_notice_impl = new NoticeImpl(demo_list);

			// 放送終了待のコルーチンへ移行
			m_wait_demo_task = WaitDemoTask();
			// The coroutine is kept in a field so Dispose can stop it early.
			GlobalSceneManager.StartGlobalCoroutine(m_wait_demo_task);
		}

		/// <summary>放送状態を待つタスク</summary>
		private static IEnumerator WaitDemoTask()
		{
			// 放送の状態を確認する
			while (m_notice_impl != null && m_notice_impl.IsFinished == false)
			{
				// Polled once per frame; a null instance also ends the wait. Afterwards the field
				// is cleared before Dispose, so Dispose does not try to stop the coroutine that is
				// calling it.
				yield return new WaitForEndOfFrame();
			}

			// 放送待ちコルーチン終了
			m_wait_demo_task = null;

			// 放送インスタンスを破棄
			Dispose();
		}

		/// <summary>破棄</summary>
		public static void Dispose()
		{
			// 放送待ちタスク終了
			if (m_wait_demo_task != null)
			{
				// Stopping here cancels the wait. An external Dispose still disposes the instance
				// and runs the callback below.
				GlobalSceneManager.StopGlobalCoroutine(m_wait_demo_task);
				m_wait_demo_task = null;
			}

			// 放送機能の破棄
			if (m_notice_impl != null)
			{
				m_notice_impl.Dispose();
				m_notice_impl = null;
			}

			// 放送終了時に指示されていた処理を実行する
			if (m_end_delegate != null)
			{
				// Runs at most once per request, because the field is cleared right after.
				m_end_delegate();
				m_end_delegate = null;
			}
		}

		/// <summary>放送終了指示</summary>
		private static System.Action m_end_delegate = null;
	}

	/// <summary>放送機能</summary>
	public class NoticeImpl : System.IDisposable
	{
		/// <summary>
		/// Set only by Dispose. It also makes the demo loop exit after the current notice.
		/// </summary>
		private bool m_is_finished;
		private TouchableRectSprite m_touch_mask;
		private NoticeDemo m_notice_demo;
		private IEnumerator m_demo_request_task;

		/// <summary>コンストラクタ</summary>
		/// <param name="in_demo_list">デモのリクエスト情報</param>
		public NoticeImpl(List<Args> in_demo_list)
		{
			// 初期化
			m_is_finished = false;

			// タッチ操作のマスク
			int MASK_PRIORITY = 30;
			// Full-screen mask at priority 30 in 50% black, placed on the item menu screen to
			// block input behind the notices.
			m_touch_mask = new TouchableRectSprite("TournamentResultNotice.touchMask", new Rect(0, 0, Screen.width, Screen.height), MASK_PRIORITY, new Color(0, 0, 0, 0.5f), AEFunctions.GetAEManager(AEScreens.ItemMenu));

			// 放送のスキンファイルロード
			if (FileSets.MENU.TOUR_KEKKA.IsLoaded == false)
			{
				// Loading is only started here; DemoRequestTask waits for it to complete.
				FileSets.MENU.TOUR_KEKKA.Load();
			}

			// 放送リクエスト開始
			m_demo_request_task = DemoRequestTask(in_demo_list);
			GlobalSceneManager.StartGlobalCoroutine(m_demo_request_task);
		}

		/// <summary>放送が終了しているか</summary>
		public bool IsFinished { get { return m_is_finished; } }

		/// <summary>放送リクエスト作業コルーチン</summary>
		/// <param name="in_demo_list">放送用リクエスト情報</param>
		private IEnumerator DemoRequestTask(List<Args> in_demo_list)
		{
			// スキンがロードできるまで待つ
			while (FileSets.MENU.TOUR_KEKKA.IsLoaded == false)
			{
				// Not loaded and no longer loading counts as a failed load, so the notice ends
				// without showing anything. The task field is cleared before Dispose, so Dispose
				// does not stop this running coroutine.
				if (FileSets.MENU.TOUR_KEKKA.IsLoading == false)
				{
					// ロードが失敗した？
					// 処理途中でreturnすると大会結果とロビーが並ぶことになるので、放送の終了処理だけして終わる
					m_demo_request_task = null;
					Dispose();
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}

			// 放送を順に実行する
			foreach (Args demo_args in in_demo_list)
			{
				// 放送開始
				m_notice_demo = new NoticeDemo(demo_args);

				// 終了状態を待つ
				while (m_notice_demo != null && m_notice_demo.IsFinished == false)
				{
					// Each NoticeDemo is polled every frame until it reports finished, then
					// disposed before the next Args begins.
					yield return new WaitForEndOfFrame();
				}

				// NoticeDemoインスタンスを破棄
				if (m_notice_demo != null)
				{
					m_notice_demo.Dispose();
					m_notice_demo = null;
				}

				// 強制的に放送リクエストを終わる時
				if (m_is_finished) break;
			}

			// 放送リクエスト終了
			m_demo_request_task = null;

			// 放送終了処理へ移行
			Dispose();
		}

		/// <summary>破棄</summary>
		public void Dispose()
		{
			// 放送リクエスト終了の可能性あり
			if (m_demo_request_task != null)
			{
				// Stops the request coroutine when Dispose is called from outside. When the
				// coroutine calls Dispose itself, this field is already null.
				GlobalSceneManager.StopGlobalCoroutine(m_demo_request_task);
				m_demo_request_task = null;
			}

			// 放送インスタンスの破棄
			if (m_notice_demo != null)
			{
				m_notice_demo.Dispose();
				m_notice_demo = null;
			}

			// スキンファイルのアンロード
			if (FileSets.MENU.TOUR_KEKKA.IsLoaded)
			{
				// The skin is unloaded whenever it is loaded, including after a failed or
				// cut-short run.
				FileSets.MENU.TOUR_KEKKA.Unload();
			}

			// タッチ操作のマスクの破棄
			if (m_touch_mask != null)
			{
				m_touch_mask.Dispose();
				m_touch_mask = null;
			}

			// 強制放送リクエスト終了
			m_is_finished = true;
		}
	}
}
