/*
 * Ends one kyoku by waiting on three flags: isFinish1 from memory collection, isFinish2 from the
 * result upload or set directly, and isFinish3 for a live connection. IsFinish needs all three
 * before CreateNextSequence picks what follows. OnEntry sets the flags at once for offline play,
 * or parks a small state machine in CONNECT when a network match has already dropped. OnUpdate
 * drives that machine: CONNECT waits for reconnection, and WAIT_COMM waits for a recovery result
 * or a game start, then restarts the coroutines to match. A consumed disconnect-error button
 * forces completion and routes to the disconnect quit sequence.
 */
using System.Collections;
using MJM;
using MJM.Event;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Sequence;
using BribeVex;
using UnityEngine;
using NORLATEC;

namespace Game
{
	/// <summary>
	/// 1局が終了する際のシーケンス
	/// リザルトをサーバーに送って保存等をする
	/// </summary>
	internal class FinishKyokuSequence : SequenceBase<GameSequenceManager>
	{
		private bool isFinish1;
		private bool isFinish2;
		private bool isFinish3;
		/// <summary>
		/// Forces FinishGameSequence even when SpAPI.IsGameFinish is false, as after a recovery
		/// result or an offline replay.
		/// </summary>
		private bool isGameFinish;
		/// <summary>
		/// Once set, CreateNextSequence returns the disconnect quit sequence ahead of every other
		/// choice.
		/// </summary>
		private bool isPushErrButton;

		private enum Step
		{
			WAIT = 0,
			CONNECT,		// 切断中（ネット対戦時）
			WAIT_COMM,		// 通信の結果待ち（ネット対戦時）
			ERROR,			// 通信エラー
		};

		/// <summary>
		/// Only CONNECT and WAIT_COMM do work in OnUpdate; WAIT and ERROR fall through the switch
		/// untouched.
		/// </summary>
		private Step fin_step;

		#region SequenceBase

		public FinishKyokuSequence(GameSequenceManager parent) : base(parent)
		{
			SpAPI.SetSequenceDisconnect(SpAPI.MjSequence.FinishKyoku);
		}

		public override SequenceBase<GameSequenceManager> CreateNextSequence()
		{
			// The order of checks matters: the error button wins over training mode, which wins
			// over a finished game; otherwise the next kyoku starts.
			if( isPushErrButton )
			{
				return new DisconnectVSSQuitSequence(this.parent);	// エラー時のシーケンス
			}
			else if( MJM.TrainingMode.TrainingMode.IsTrainingMode() )
			{
				return new QuitSingleGameSequence(this.parent);
			}
			else if (SpAPI.IsGameFinish() || this.isGameFinish)
			{
				if (GameModeUtil.IsMultiPlay())
				{
					return new FinishGameSequence(this.parent);
				}

				return new FinishGameSequence(this.parent);
			}
			else
			{
				// 通常のフロー
				return new StartKyokuSequence(this.parent);
			}
		}

		public override bool IsFinish()
		{
			return this.isFinish1 && this.isFinish2 && this.isFinish3;
		}

		#endregion

		void startCoroutine( bool isFinish )
		{
			// Memory collection runs in every case; the upload in WaitSec runs only for a
			// multiplayer final kyoku, and every other case sets isFinish2 at once so IsFinish
			// does not wait for it.
			parent.StartCoroutine(collectMemory());
			if (GameModeUtil.IsMultiPlay() && isFinish)
			{
				// 最終譜面はカウントダウンする
				this.parent.StartCoroutine(WaitSec());
			}
			else
			{
				isFinish2 = true;
			}
		}

		/// <summary>
		/// このシーケンスの開始時に呼び出される
		/// </summary>
		public override void OnEntry()
		{
			base.OnEntry();

			// 和了も途中流局もなく切断したらリカバーを読むようにシーケンスを変えてしまうので、予めリカバー結果送信だけ行っておく
			// （この場合はプログレスがあがらないのでリトライも意味が無い）
			if( SpAPI.IsVsNetwork() && SpAPI.IsConnect() == false )
			{
				SpAPI.swrDebugPrint( "Err & Retry! " + fin_step );
				SpAPI.DelPushDisconnectErrButton(false);	// 切断ボタンは押していない
				SpAPI.Finish( false );						// エラーなので未完了で終了する
				fin_step = Step.CONNECT;
				PlayLog.Flush();
				// Returning here leaves all three flags false, so the sequence cannot finish until
				// OnUpdate reconnects and gets a reply, or the error button is pressed.
				return;
			}

			if (SpAPI.IsGameFinish())
			{
				this.parent.bingoScoreCounter.OnPlayKyokuEnd(SpAPI.GetKyokuAgariPai());
				GameCardItemDisplay.Dispose();
			}

			// In network play this mirrors the connection at entry; the offline branch below
			// overrides it with true.
			this.isFinish3 = SpAPI.IsConnect();

			fin_step = Step.WAIT;

			// メモリコレクトは実施する
			this.startCoroutine(SpAPI.IsGameFinish());

			// 通信環境の対戦しない場合はここで回りました送信完了とする
			if (false == SpAPI.IsVsNetwork())
			{
				SpAPI.SendReady();

				this.isFinish1 = true;
				this.isFinish2 = true;
				this.isFinish3 = true;

				if (SpAPI.IsReplayGSE())
				{
					this.isGameFinish = true;
				}
			}
			
			PlayLog.Flush();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// ClrPushDisconnectErrButton must also succeed, so one press is consumed once; setting
			// every flag lets IsFinish pass on the same frame.
			if( SpAPI.IsPushDisconnectErrButton() && SpAPI.ClrPushDisconnectErrButton() )
			{
				this.isFinish1 = true;
				this.isFinish2 = true;
				this.isFinish3 = true;
				this.isPushErrButton = true;
				return;
			}

			switch( fin_step )
			{
			case Step.CONNECT:
				if( SpAPI.IsConnect() )
				{
					SpAPI.swrDebugPrint( "Connect!" );
					fin_step = Step.WAIT_COMM;
					return;
				}
				break;

			// 再戦時、又は最終局の場合はリカバー結果・ゲームスタートを受信か、切断を待つ
			case Step.WAIT_COMM:
				// Both checks can succeed in one frame; the game-start check runs second, so its
				// isGameFinish = false is the value left.
				if( SpAPI.IsRecoveryResult() && SpAPI.IsVsPlayerDataReady() )
				{
					fin_step = Step.WAIT;
					this.isFinish3 = true;
					this.isGameFinish = true;
					SpAPI.ClrRecoveryResult();
					global::Result.ResultParam.SetRecoveryResultParam();
					this.startCoroutine(true);	// リカバーをつないだ場合は最終局だった
				}
				if( SpAPI.IsGameStart() )
				{
					fin_step = Step.WAIT;
					this.isFinish3 = true;
					this.isGameFinish = false;
					this.startCoroutine(false);
				}
				if( SpAPI.IsConnect()==false )
				{
					// A drop while waiting returns to CONNECT, so the wait starts over after the
					// next reconnection.
					fin_step = Step.CONNECT;
				}
				break;
			}
			// 通常は回りました送信で完了・・・だけど、回りました送信で回線落ちても
			// 「完了したけど通信接続していたら、結果待ちになるためリザルトに移行できない」ケースがある
			// リカバーに移行でリトライすると、リカバーがリカバー終了と判断しそう
			// リカバー結果だけでも検出しないと行けないということ。
			if ( isGameFinish == false && SpAPI.IsRecoveryResult() && SpAPI.IsVsPlayerDataReady())
			{
				this.isFinish3 = true;
				this.isGameFinish = true;
				global::Result.ResultParam.SetRecoveryResultParam();
				this.startCoroutine(true);	// リカバーをつないだ場合は最終局だった
			}
		}

		#region collector

		private IEnumerator collectMemory()
		{
			// The collector is polled once per frame while busy and disposed before isFinish1 is
			// set.
			using (Global.MemoryUtil.MemoryCollector collector = new Global.MemoryUtil.MemoryCollector())
			{
				while (collector.IsBusy)
				{
					yield return null;
				}
			}

			this.isFinish1 = true;

			yield return null;
		}

		#endregion

		private IEnumerator WaitSec()
		{
			// Stores the dani level from the local profile, or guest data when none is stored,
			// choosing the three- or four-player rank by mode; onReceive later replaces it with
			// the server's before level when the reply carries one.
			PlayerProfileData profileData;
			if (false == UserDataManager.GetData(UserDataType.PlayerProfile, out profileData))
			{
				profileData = PlayerProfileData.GuestData;
			}
			if (GameModeUtil.IsSanma())
			{
				global::Result.ResultParam.SetBeforeDaniLevel(profileData.Dani3nin.daniLevel);
			}
			else
			{
				global::Result.ResultParam.SetBeforeDaniLevel(profileData.Dani4nin.daniLevel);
			}

			const float WAIT_TIME_SEC = 0.0f;
			// The constant is zero, so the WaitForSeconds branch is skipped and the upload is
			// requested in the same frame.
			if (WAIT_TIME_SEC > 0.0f)
			{
				yield return new WaitForSeconds(WAIT_TIME_SEC);
			}
			UploadGameResultSequence.Request(this.parent);

			// Set as soon as the request is issued, not on its reply; the reply is handled by
			// UploadGameResultSequence.onReceive.
			this.isFinish2 = true;
		}
	}
}
