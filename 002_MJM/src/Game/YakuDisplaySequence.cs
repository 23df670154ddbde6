/*
 * Shows the yaku screen for a won hand, or a memory warning instead. OnEntry starts a coroutine
 * that loads the yaku assets and then runs a memory check. If the check returns true, it opens a
 * warning window and the sequence ends after 3 s of accumulated frame time. Otherwise it builds
 * YakuDisplay, starts it and plays the result BGM, and the display's IsFinish ends the sequence.
 * GSE replay continues to ReplayContinueSequence; other play continues to ScoreDisplaySequence.
 */
using MJM;
using System.Collections;

namespace Game
{
	class YakuDisplaySequence : GameSequenceBase
	{
		bool _isFinish = false;
		YakuDisplay yakuDisplay;
		MJM.Sequence.SequenceBase<GameSequenceManager> next;

		// 役表示強制終了のメッセージ用
		const float warnTimeSec = 3.0f;
		const string warnUpperMessage = "メモリが不足しています";
		const string warnUnderMessage = "役表示できません";
		MJM.SystemUI.WarnMessageWindow messageWindow;
		/// <summary>
		/// Advances only while warnFlag is set and is compared with warnTimeSec in isFinish.
		/// </summary>
		float messageTimeSec;
		bool warnFlag;

		public YakuDisplaySequence(GameSequenceManager parent) : base(parent)
		{
		}

		override public void OnEntry()
		{
			BribeVex.SpAPI.SetSequenceDisconnect(BribeVex.SpAPI.MjSequence.YakuDisp);

			base.OnEntry();

			parent.StartCoroutine(onEntryTask());

			if (BribeVex.SpAPI.IsReplayGSE()) {
				next = new ReplayContinueSequence(parent);
			}

			// setup training mode
			if (MJM.TrainingMode.TrainingMode.IsTrainingMode())
			{
				var param = BribeVex.SpAPI.GetYakuDisplayParam();
				// Only the first win result is checked; if it belongs to the local ID, its nb_yaku
				// yaku names are passed to training mode.
				if (param.AgariResult[0].PlayerID == BribeVex.SpAPI.GetMyID())
				{
					int nb_yaku = param.AgariResult[0].nb_yaku;
					NORLATEC.YakuName[] yakus = new NORLATEC.YakuName[nb_yaku];
					for (int i = 0; i < nb_yaku; i++)
					{
						yakus[i] = param.AgariResult[0].yaku[i].yaku;
					}
					MJM.TrainingMode.TrainingMode.SetAgariYaku(yakus);
					MJM.TrainingMode.TrainingMode.SetTenpai(true);
				}
			}
		}

		override public void OnExit()
		{
			base.OnExit();

			if (messageWindow != null)
			{
				messageWindow.Dispose();
				messageWindow = null;
			}

			if (yakuDisplay == null)
			{
				return;
			}

			yakuDisplay.OnExit();
		}

		protected override void onUpdate()
		{
			// In warning mode the display is never created, so only the timer advances.
			if (warnFlag) {
				messageTimeSec += UnityEngine.Time.deltaTime;
			} else {
				if (yakuDisplay == null)
				{
					return;
				}

				yakuDisplay.OnUpdate();
			}
		}

		override public void OnGUI()
		{
			base.OnGUI();

			if (yakuDisplay == null)
			{
				return;
			}

			yakuDisplay.OnGUI();
		}

		override protected bool isFinish()
		{
			if (warnFlag) {
				if (messageTimeSec >= warnTimeSec) {
					return true;
				} else {
					return false;
				}
			} else {
				if (yakuDisplay == null)
				{
					return false;
				}

				return yakuDisplay.IsFinish;
			}
		}

		override protected MJM.Sequence.SequenceBase<GameSequenceManager> createNextSequence()
		{
			if (next != null) {
				return next;
			}
			return new ScoreDisplaySequence(parent);
		}

		System.Collections.IEnumerator onEntryTask()
		{
			// ロードされていなければここで一回ロードタスクに登録する
			if (!DraveBex.FileSets.GAME.YAKU.IsLoading && !DraveBex.FileSets.GAME.YAKU.IsLoaded)
			{
				DraveBex.FileSets.GAME.YAKU.Load(true);
			}
			// ロード完了待ち
			while (DraveBex.FileSets.GAME.YAKU.IsLoading && !DraveBex.FileSets.GAME.YAKU.IsLoaded)
			{
				yield return new UnityEngine.WaitForEndOfFrame();
			}

			DispManager.onInitAgariResult();

			// メモリチェック→エラーダイアログ表示
			if (Global.MemCheck.MemoryCheck(Global.MemCheck.CheckType.Yaku))
			{
				warnFlag = true;
			}

			if (warnFlag)
			{
				messageWindow = new MJM.SystemUI.WarnMessageWindow(warnUpperMessage, warnUnderMessage, 1);
			}
			else
			{
				if (yakuDisplay == null)
				{
					yakuDisplay = new YakuDisplay(parent.yakuDisplayParam, parent.scoreDisplayParam, true);
				}
				yakuDisplay.OnEntry();

				// The result BGM starts only when the yaku display is shown, not with the warning
				// window.
				SoundManager.requestSceneBGM_IntroLoop(
					Sound.SoundDefines.GAME_COMMON_GAME_RESULT_BGM,
					SoundManager.SourceCategory.BGM,
					0f,
					null,
					Sound.SoundDefines.GAME_COMMON_GAME_RESULT_BGM_LOOP_SIZE,
					true
				);
			}
		}
	}
}
