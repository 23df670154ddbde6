/*
 * Animates the result screen for high dani ranks: water moving through a gauge, stones won or
 * lost, stones added to the sekiban board, rank changes with class-colour swaps, and an
 * experience-based demotion path. Each step is an entry, update and exit trio queued with
 * manager.SetNext. An exit queues the next trio and returns false; exitStart (when noChangeExp)
 * and exitEnd return true without queuing one. The steps share working counters copied from the
 * HighDaniEvent in OnEntry and change them as the animation advances. The sequence field records
 * the current step so onSkip can jump to its finished state, and OnExit disposes every display the
 * steps create.
 */
using AE;
using DraveBex;
using FileSets = DraveBex.FileSets;
using DraveBex.FileManage;
using AEWidget;
using AEWidget.Footage;
using Sound;
using MJM;
using MJM.SequenceAuthController;
using Result.ResultDani;
using System;
using System.Collections.Generic;
using System.Text;

namespace Result {
	class ResultHighDaniDisplay : SequenceAuthController {

		/// <summary>
		/// Draw priorities passed to the sub-displays and message players, so messages sit above
		/// stones, which sit above the sekiban, gauge and detail table.
		/// </summary>
		public enum Priority {
			Base		= 0,
			PartsStart	= 1,
			Detail		= 1000,
			Gauge		= 2000,
			Sekiban		= 3000,
			GetBall		= 4000,
			Message		= 5000,
		}

		/// <summary>
		/// Each entry method stores one of these in sequence, and onSkip casts it back to choose
		/// how to finish the current step. The Down* values are reached only when the rank after
		/// DaniAct is not of the UPPER type.
		/// </summary>
		private enum Sequence {
			Start		= 0,
			DetailDisp,
			TotalDisp,
			GaugeMove,
			GetBall,
			Sekiban,
			AddBall,
			DaniAct,
			SekibanChange,
			WaterChange,
			DownStart,
			DownDetailDisp,
			DownTotalDisp,
			DownGaugeMove,
			End,
		}

		/// <summary>
		/// Horizontal offset and scale applied to the sekiban in prepareSekiban; SekibanScale is
		/// also passed to StartRestTime as a 0.8 second pause in the detail and total steps.
		/// </summary>
		public const float SekibanOfsX = +274.0f;
		public const float SekibanScale = 0.8f;

		/// <summary>
		/// Horizontal offset applied to the gauge in OnEntry.
		/// </summary>
		public const float GaugeOfsX = -48.0f;

		/// <summary>
		/// Optional callback given nowDani after each rank change in entryDaniAct; when null, no
		/// one is notified.
		/// </summary>
		private UpdatePlayerInfoDani updateDani;
		private HighDaniEvent highDaniEvent;
		/// <summary>
		/// Built in the constructor from the ranked players; its RankIndex picks the row flashed in
		/// Soudatu mode, and firstCheck also reads its seat data.
		/// </summary>
		private HighDaniEvent.RankDiffInfo rankDiffInfo; 
		private GameMode mode;
		private ResultRankType rank = ResultRankType.RANK_NON;

		/// <summary>
		/// Each GaugeMove pass subtracts what it applies from hendoWater, so it reaches 0 once all
		/// added water is in the gauge, or is forced to 0 on a cap.
		/// </summary>
		private int hendoWater; //変動水
		private int gaugeWater; //ゲージ内水
		private int sumBallNum; //現在段位での碁石獲得数(昇段降段したら、0にする)
		/// <summary>
		/// exitGaugeMove decrements this on demotion, so it can go negative; RequestGetMessage then
		/// shows the lost-stone variant.
		/// </summary>
		private int getBallNum; //今回、獲得した碁石数
		private DaniData nowDani; //現在の段位

		/// <summary>
		/// Set by entryStart; until then onSkip ignores input because no step state exists yet.
		/// </summary>
		private bool entryStartFlag = false;

		private AuthParam mainAuthParam;
		/// <summary>
		/// Two prebuilt gauge compositions; makeAuthParam picks the 3-player one when
		/// GameModeUtil.IsSanma is true, else the 4-player one.
		/// </summary>
		private AuthParam mainAtuhParm4ma = new AuthParam((string)FileSets.RESULT.GAUGE.CompList.GEN4MA_DAI, 0, WrapMode.ClampForever, false, false);
		private AuthParam mainAtuhParm3ma = new AuthParam((string)FileSets.RESULT.GAUGE.CompList.GEN3MA_DAI, 0, WrapMode.ClampForever, false, false);

		private AEPlayer snapPlayer;
		private ResultDani.SekibanDisplay sekibanDisplay;
		private ResultDani.GaugeDisplay gaugeDisplay;
		private ResultDani.ExpTableDisplay expTableDisplay;
		private ResultDani.GetBallDisplay getBallDisplay;
		private ResultDani.LevelUpDownDisplay levelUpDownDisplay;
		private AEPlayer getGenkyuMessage;
		private AEPlayer miniWaterWindow;
		private AEPlayer miniWaterChange;
		private AEPlayer miniSekiban;
		private AEPlayer classChangeMessage;
		/// <summary>
		/// Shared by the water pass and the demotion pass; each entry step reinitialises both
		/// before the update step ticks them.
		/// </summary>
		private DispCountUp hendoCountUp = new DispCountUp();
		private DispCountUp gaugeCountUp = new DispCountUp();
		private MessageWindow messageWindow;

		/// <summary>
		/// Window colour for each dani class; setMiniWater indexes it directly, so a class colour
		/// missing here throws KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<DaniClassColor, CompData> waterWinCompList
			= new Dictionary<DaniClassColor, CompData>() {
				{ DaniClassColor.BLUE,		FileSets.RESULT.SEKIBAN.CompList.WATER_WIN_BLUE		},
				{ DaniClassColor.RED,		FileSets.RESULT.SEKIBAN.CompList.WATER_WIN_RED		},
				{ DaniClassColor.PURPLE,	FileSets.RESULT.SEKIBAN.CompList.WATER_WIN_PURPLE	},
				{ DaniClassColor.GOLD,		FileSets.RESULT.SEKIBAN.CompList.WATER_WIN_GOLD		},
			};

		/// <summary>
		/// Reads the event and rank data, then either marks itself finished at once or queues
		/// entryStart as the first step.
		/// </summary>
		public ResultHighDaniDisplay(ResultParam resultParam, GameMode mode, ResultRankType rank, bool skipEnable, UpdatePlayerInfoDani updateDani = null)
			: base(skipEnable)
		{
			debugRecord.StartRecord("Constructor", -1.0f);
			highDaniEvent = resultParam.highDaniEvent;
			this.mode = mode;
			this.rank = rank;
			this.updateDani = updateDani;

			rankDiffInfo = new HighDaniEvent.RankDiffInfo();
			rankDiffInfo.SetRankDiffInfo(resultParam.rankPlayers ,resultParam.highDaniEvent.resultSoudatu);

			// Without the high dani assets no step is queued, and OnEntry returns early because
			// IsFinish is set.
			if (!Result.ResultLoadManager.ResultLoadSequence.IsHighDaniLoaded())
			{
				IsFinish = true;
			}
			else
			{	
				makeAuthParam(highDaniEvent, this.mode);
				authController.setAuthParams(FileSets.RESULT.GAUGE.FileSet, mainAuthParam, null, 0);
				manager.SetNext(entryStart, manager.IsFinishRestTime, exitStart);
			}

			debugRecord.EndRecord("Constructor");
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		// エントリー
		public override void OnEntry()
		{
			if (IsFinish) return;
			base.OnEntry();

			// The working counters start from the event's before values, and every later step
			// changes these copies rather than the event.
			hendoWater = highDaniEvent.addWater;
			gaugeWater = highDaniEvent.beforeWater;
			nowDani = new DaniData(highDaniEvent.beforeDani.daniLevel);
			sumBallNum = highDaniEvent.beforeGen;
			getBallNum = highDaniEvent.addGen;

			// Created paused and hidden; it is only handed to expTableDisplay when the table is
			// set up.
			snapPlayer = AEItemCreator.CreateAEPlayar(FileSets.RESULT.GAUGE.CompList.WINDOW_GAUGE, AEScreens.User);
			snapPlayer.wrapMode = WrapMode.ClampForever;
			snapPlayer.Pause();
			snapPlayer.videoActive = false;

			// Gauge in water mode with a range of -10000 to +10000. It must exist before
			// initHendoExp runs, because that method reads gaugeDisplay.FontExpComp.
			gaugeDisplay
				= new ResultDani.GaugeDisplay(geWatertGaugeStatus(highDaniEvent.beforeWater), (int)Priority.Gauge);
			gaugeDisplay.Prepare();
			gaugeDisplay.Start();
			gaugeDisplay.SetOffset(GaugeOfsX, 0);

			getBallDisplay = new ResultDani.GetBallDisplay((int)Priority.GetBall, nowDani);
			getBallDisplay.SetGetBall(getBallNum);

			expTableDisplay = new ResultDani.ExpTableDisplay();
			// Soudatu shows three rank-difference water rows plus the stone count, while SoudatuSp
			// shows only a title with the rank and stone count.
			switch (highDaniEvent.resultType)
			{
				case HighDaniEvent.ResultType.Hendo:
					expTableDisplay.SetWaterTable(highDaniEvent.resultHendo.rankWater, snapPlayer, (int)Priority.Detail, this.mode);
					break;
				case HighDaniEvent.ResultType.Soudatu:
					expTableDisplay.SetSoudatuTable(
						highDaniEvent.resultSoudatu.rankDiff1Water,
						highDaniEvent.resultSoudatu.rankDiff2Water,
						highDaniEvent.resultSoudatu.rankDiff3Water,
						highDaniEvent.addGen, snapPlayer, (int)Priority.Detail, this.mode);
					break;
				case HighDaniEvent.ResultType.SoudatuSp:
					expTableDisplay.SetSoudatuSPTitle(rank, highDaniEvent.addGen, (int)Priority.Detail);
					break;
				default:
					break;
			}

			// The mini sekiban window shows the starting stone count until entrySekiban swaps it
			// for the mini water window.
			initHendoExp();
			prepareSekiban(highDaniEvent, highDaniEvent.beforeDani, sumBallNum);
			setMiniSekiban(sekibanDisplay.NowGenNum, sekibanDisplay.TotalGen);
		}

		// 抜け
		public override void OnExit()
		{	
			base.OnExit();

			// Each release is null-checked because initDown10Dan, skip handling or an early finish
			// may already have released or never created it.
			if (snapPlayer != null) { snapPlayer.Dispose(); snapPlayer = null; }

			if (sekibanDisplay != null) { sekibanDisplay.Dispose(); sekibanDisplay = null; }
			if (gaugeDisplay != null) { gaugeDisplay.Dispose(); gaugeDisplay = null; }
			if (levelUpDownDisplay != null) { levelUpDownDisplay.Dispose(); levelUpDownDisplay = null; }
			if (messageWindow != null) { messageWindow.Dispose(); messageWindow = null; }

			if (expTableDisplay != null) { expTableDisplay.Dispose(); expTableDisplay = null; }
			if (getBallDisplay != null) { getBallDisplay.Dispose(); getBallDisplay = null; }

			CancelGetMessage();
			cancelMiniSekiban();
			cancelMiniWater();
			cancelChangeMiniWater();
			cancelClassChangeMessage();

		}

		// 毎フレーム描画
		public override void OnUpdate()
		{
			onUpdateSequenceManager();

			// getBallDisplay becomes null after initDown10Dan, hence the check.
			if (getBallDisplay != null) { getBallDisplay.Update(); }
		}

		public override void OnGUI()
		{
			base.OnGUI();
		}

		protected override void onSkip(object sender)
		{
			base.onSkip(sender);

			// Skips before entryStart or after finishing are logged and dropped.
			if (IsFinish || !entryStartFlag)
			{
				writeLog("skip ignore");
				return;
			}

			string mes = string.Empty;
			// Each case puts the current step into its end state and calls its exit so the next
			// step is queued. goto chains cover steps whose end state needs the following step's
			// entry or exit as well.
			switch ((Sequence)sequence)
			{
				case Sequence.Start:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					if (messageWindow != null) { messageWindow.Dispose(); messageWindow = null; }
					// With noChangeExp there is nothing to animate, so skipping the opening
					// message ends the display.
					if (highDaniEvent.noChangeExp) { IsFinish = true; break; }
					goto case Sequence.DetailDisp;
				case Sequence.DetailDisp:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					exitDetailDisp();
					break;
				case Sequence.TotalDisp:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					// TotalDisp is skipped by starting the gauge pass and finishing it at once.
					// For example, a gauge at 7000 with 5000 water jumps straight to 10000 with
					// 2000 left.
					entryGaugeMove();
					goto case Sequence.GaugeMove;
				case Sequence.GaugeMove:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					// EndCountUp moves each count to its target, and those final values are
					// written to the label and gauge before exitGaugeMove checks for a level
					// change.
					hendoCountUp.EndCountUp();
					gaugeCountUp.EndCountUp();
					setHendoExp(hendoCountUp.Num);
					gaugeDisplay.SetWater(gaugeCountUp.Num);
					exitGaugeMove();
					break;
				case Sequence.GetBall:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					exitGetBall();
					break;
				case Sequence.Sekiban:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					// Finishes the sekiban reveal, then starts and instantly completes stone
					// placement so exitAddBall sees the final up or down flags.
					exitSekiban();
					entryAddBall();
					goto case Sequence.AddBall;
				case Sequence.AddBall:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					sekibanDisplay.SkipAdd();
					exitAddBall();
					break;
				case Sequence.DaniAct:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					exitDaniAct();
					break;
				case Sequence.SekibanChange:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					// Runs the colour change's exit and the water change's entry and exit back to
					// back, so the halved or doubled counts are applied before the next step.
					exitSekibanChange();
					entryWaterChange();
					goto case Sequence.WaterChange;
				case Sequence.WaterChange:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					exitWaterChange();
					break;
				case Sequence.DownStart:
					initDown10Dan(highDaniEvent.rankDownInfo);
					goto case Sequence.DownDetailDisp;
				case Sequence.DownDetailDisp:
				case Sequence.DownTotalDisp:
				case Sequence.DownGaugeMove:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					// Skipping anywhere in the demotion path jumps to the final exp values.
					// The DownStart case runs initDown10Dan first, or the gauge would still show
					// water.
					exitDownGaugeMove();
					break;
				case Sequence.End:
					mes = "Skip in " + ((Sequence)sequence).ToString();
					IsFinish = true;
					break;
				default:
					mes = "Skip in default[illigal case";
					IsFinish = true;
					break;
			}

			// Called after the exit methods, so it comes after any 2 second wait they set and the
			// next step starts without a pause.
			if (mes != string.Empty)
			{
				writeLog(mes);
				manager.SetWait1stSec(0.0f);
			}

		}

		// ログ情報
		protected override void debugDisp()
		{
			// Adds mode, rank and the whole event to the debug text before the base class shows
			// it.
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(string.Format("mode:{0}", mode));
			builder.AppendLine(string.Format("rank:{0}", rank));
			debugMessage += builder.ToString();
			if (highDaniEvent != null)
			{
				debugMessage += highDaniEvent.ToString();
			}
			base.debugDisp();
		}

		// ここから表示Sequence
		private void entryStart()
		{
			sequence = (int)Sequence.Start;

			// Waits 1 second normally. With noChangeExp it waits 15 seconds and shows the cap
			// message, after which exitStart ends the display.
			float delay = 1.0f;
			if (highDaniEvent.noChangeExp)
			{
				delay = 15.0f;
				messageWindow = new MessageWindow("段位上限のため、経験値変動しません", 5000);
			}

			manager.StartRestTime(delay);
			entryStartFlag = true;
		}

		private bool exitStart()
		{
			if (messageWindow != null) { messageWindow.Dispose(); messageWindow = null; }
			if (highDaniEvent.noChangeExp) { return true; }

			manager.SetNext(entryDetailDisp, manager.IsFinishRestTime, exitDetailDisp);
			return false;
		}

		private void entryDetailDisp()
		{
			sequence = (int)Sequence.DetailDisp;

			// SoudatuSp has no row to flash, so this step passes with no pause.
			if (highDaniEvent.resultType == HighDaniEvent.ResultType.SoudatuSp)
			{
				manager.StartRestTime(0.0f);
				return;
			}

			bool flushFlag = true;
			if (highDaniEvent.resultType == HighDaniEvent.ResultType.Hendo)
			{
				expTableDisplay.Flash(rank);
			}
			else if (highDaniEvent.resultType == HighDaniEvent.ResultType.Soudatu)
			{
				// In Soudatu mode FlashRankDiff reports whether a row was flashed, and the confirm
				// sound plays only then; Hendo always plays it.
				flushFlag = expTableDisplay.FlashRankDiff(rankDiffInfo.RankIndex);
			}

			if (flushFlag)
			{
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_SELECT_OK);  //決定音
			}

			manager.StartRestTime(SekibanScale);
		}

		private bool exitDetailDisp()
		{
			manager.SetNext(
				entryTotalDisp,
				manager.IsFinishRestTime,
				exitTotalDisp
				);

			return false;
		}

		private void entryTotalDisp()
		{
			sequence = (int)Sequence.TotalDisp;

			// Shows the full added water before the gauge pass starts counting it down.
			setHendoExp(highDaniEvent.addWater);

			SoundManager.requestSystemSE(SoundDefines.SYS_SE_SELECT_OK);  //決定音

			manager.StartRestTime(SekibanScale);
		}

		private bool exitTotalDisp()
		{
			// With no water to move, the gauge passes are skipped and the sekiban step follows
			// directly.
			if (hendoWater != 0)
			{
				manager.SetNext(
					entryGaugeMove,
					updateGaugeMove,
					exitGaugeMove);
			}
			else {
				manager.SetNext(
					entrySekiban,
					updateSekiban,
					exitSekiban);
			}
			return false;
		}

		private void entryGaugeMove()
		{
			sequence = (int)Sequence.GaugeMove;

			// Limits this pass to what fits before the gauge edge. For example, with gauge 7000
			// and water +5000 the limit is 3000, so 3000 moves and 2000 stays. With gauge -3000
			// and water -9000 the limit is -7000, so -7000 moves and -2000 stays.
			int setWater = hendoWater;
			if (setWater > 0)
			{
				if (setWater > 10000 - gaugeWater)
				{ //10000 - gaugeWater を超えたら昇段
					setWater = 10000 - gaugeWater;
				}
				gaugeDisplay.RequestGaugeUpSe();
			}
			else {
				if (setWater < -10000 - gaugeWater)
				{ //-10000 - gaugeWater を超えたら降段
					setWater = -10000 - gaugeWater;
				}
				gaugeDisplay.RequestGaugeDownSe();
			}

			// The added-water label counts down by the moved amount while the gauge counts up by
			// the same amount.
			hendoCountUp.InitCountUp(hendoWater, hendoWater - setWater, 1.5f, 1);
			gaugeCountUp.InitCountUp(gaugeWater, gaugeWater + setWater, 1.5f, 1);

			// The counters take their end values now, so a skip or the next pass sees the
			// remainder while the animation still runs.
			hendoWater -= setWater;
			gaugeWater += setWater;

		}

		private bool updateGaugeMove()
		{
			hendoCountUp.CountUp();
			gaugeCountUp.CountUp();

			setHendoExp(hendoCountUp.Num);
			gaugeDisplay.SetWater(gaugeCountUp.Num);

			if (hendoCountUp.IsFinish && gaugeCountUp.IsFinish)
			{
				return true;
			}

			return false;
		}

		private bool exitGaugeMove()
		{
			// A level change earns or loses one stone and replays the gauge from 0 through the
			// GetBall step; otherwise the water passes are over.
			if (gaugeDisplay.LvUp) { //昇段
				getBallNum++;
				getBallDisplay.AddGetBall();

				// When the stones reach the cap border, both water counters are zeroed so no
				// further gauge pass moves water.
				if (isCap(highDaniEvent, getBallNum)) { //キャップ
					hendoWater = 0;
					gaugeWater = 0;
				}
				
				manager.SetNext(
					entryGetBall,
					updateGetBall,
					exitGetBall);		
			}
			else if (gaugeDisplay.LvDown) { //降段
				getBallNum--;
				getBallDisplay.SubGetBall();
				manager.SetNext(
					entryGetBall,
					updateGetBall,
					exitGetBall);
			}
			else
			{
				manager.SetNext(
					entrySekiban,
					updateSekiban,
					exitSekiban);
				manager.SetWait1stSec(2.0f); //仕板表示前のちょっと待ち
			}
			// Stops the gauge sound on every branch, including a skip that ends the pass early.
			gaugeDisplay.CancelGaugeSe();
			return false;
		}

		private void entryGetBall()
		{
			sequence = (int)Sequence.GetBall;
			// Shows the gained or lost message for the current stone total.
			RequestGetMessage(getBallNum);
		}

		private bool updateGetBall()
		{
			if (IsFinishGetMessage())
			{
				return true;
			}
			return false;
		}

		private bool exitGetBall()
		{
			CancelGetMessage();

			// After each stone change the gauge restarts empty and GaugeMove applies the rest of
			// hendoWater. For example, with 2000 left the next pass moves 0 to 2000.
			gaugeWater = 0;
			gaugeDisplay.Restart(gaugeWater);

			manager.SetNext(
				entryGaugeMove,
				updateGaugeMove,
				exitGaugeMove);
			return false;
		}

		private void entrySekiban()
		{

			sequence = (int)Sequence.Sekiban;

			// entrySekiban is also reached again from exitWaterChange, so either display being
			// gone ends the sequence instead of running further steps.
			if (gaugeDisplay == null)
			{
				writeLog("gaugeDisplay is null in entrySekiban");
				IsFinish = true;
				return;
			}

			if (sekibanDisplay == null)
			{
				writeLog("sekibanDisplay is null in entrySekiban");
				IsFinish = true;
				return;
			}

			gaugeDisplay.Disp(false);
			sekibanDisplay.RequestChange();
			manager.StartRestTime(2.0f);
		}

		private bool updateSekiban()
		{
			sekibanDisplay.Update();
			// Once the sekiban has grown from the mini window, the mini stone window is swapped
			// for the mini water window.
			if (sekibanDisplay.IsMiniToBigFinish)
			{
				cancelMiniSekiban();
				setMiniWater(gaugeWater, nowDani);
			}
			if (manager.IsFinishRestTime()) { return true; }
			return false;
		}

		private bool exitSekiban()
		{
			// Repeats the swap from updateSekiban, because a skip reaches this exit without the
			// update having run.
			sekibanDisplay.Disp(true);
			gaugeDisplay.Disp(false);

			cancelMiniSekiban();
			setMiniWater(gaugeWater, nowDani);

			manager.SetNext(
				entryAddBall,
				updateAddBall,
				exitAddBall
				);

			return false;
		}

		private void entryAddBall()
		{
			sequence = (int)Sequence.AddBall;

			// RequestAdd places stones and returns how many remain unplaced. For example, with 3
			// stones and a return of 1, 2 are pushed, sumBallNum rises by 2 and getBallNum becomes
			// 1.
			int sumBallNumLast = sekibanDisplay.RequestAdd(getBallNum, getBallDisplay);
			int pushBallNum = getBallNum - sumBallNumLast;

			getBallNum = sumBallNumLast;
			sumBallNum += pushBallNum;
		}

		private bool updateAddBall()
		{
			sekibanDisplay.Update();
			if (sekibanDisplay.IsAddFinish) { return true; }
			return false;
		}

		private bool exitAddBall()
		{
			// A board filled up or emptied out leads to the rank change step after a 2 second
			// wait; otherwise the display goes to its end.
			if (sekibanDisplay.IsUp || sekibanDisplay.IsDown)
			{
				manager.SetNext(
					entryDaniAct,
					updateDaniAct,
					exitDaniAct
					);
				manager.SetWait1stSec(2.0f);
			}
			else
			{
				manager.SetNext(
					entryEnd,
					manager.IsFinishRestTime,
					exitEnd
				);
			}
			return false;
		}

		private void entryDaniAct()
		{
			sequence = (int)Sequence.DaniAct;

			// 1 or -1 picks the up or down animation, and nowDani is advanced before it is shown
			// and passed to updateDani.
			int daniAct = 0; //0:段位不変、1:昇段、-1:降段
			if (sekibanDisplay.IsUp)
			{
				nowDani.DaniUp();
				daniAct = 1;
			}
			else if (sekibanDisplay.IsDown)
			{
				nowDani.DaniDown();
				daniAct = -1;
			}

			levelUpDownDisplay = new ResultDani.LevelUpDownDisplay();
			levelUpDownDisplay.Request(nowDani, daniAct, 5000);

			if (updateDani != null) { updateDani(nowDani); }
		}

		private bool updateDaniAct()
		{
			if (levelUpDownDisplay == null) { return true; }
			if (levelUpDownDisplay.IsFinish) { return true; }
			return false;
		}

		private bool exitDaniAct()
		{
			if (levelUpDownDisplay != null)
			{
				levelUpDownDisplay.Dispose();
				levelUpDownDisplay = null;
			}

			// A rank outside the UPPER type leaves the stone system, so the experience-based
			// demotion path follows; otherwise the board is rebuilt for the new rank.
			if (DaniData.GetDaniType(nowDani.daniLevel) != DaniType.UPPER)
			{
				// 上級以外⇒下降処理
				manager.SetNext(
					entryDownStart,
					manager.IsFinishRestTime,
					exitDownStart
					);

			}
			else
			{
				manager.SetNext(
					entrySekibanChange,
					updateSekibanChange,
					exitSekibanChange
					);
			}

			return false;
		}

		private void entrySekibanChange()
		{
			sequence = (int)Sequence.SekibanChange;

			// On a class change, promotion starts the new board at 6 stones, and demotion asks
			// SekibanStatusUtill for the stone count on the lower board. The board is then rebuilt
			// from nowDani and sumBallNum.
			if (sekibanDisplay.IsClassChagne)
			{
				if (sekibanDisplay.IsUp)
				{
					sumBallNum = 6;
				}
				else if (sekibanDisplay.IsDown)
				{
					sumBallNum = SekibanStatusUtill.GetDownSumGenNum(nowDani, highDaniEvent.highDnaiList, logName);
				}
			}
			SekibanStatus status = SekibanStatusUtill.MakeStatus(nowDani, sumBallNum, highDaniEvent.highDnaiList, logName);
			sekibanDisplay.RequestLevelUpDown(status);
		}

		private bool updateSekibanChange()
		{
			sekibanDisplay.Update();
			if (sekibanDisplay.IsFinishtLevelUpDown()) { return true; }
			return false;
		}

		private bool exitSekibanChange()
		{
			manager.SetNext(
				entryWaterChange,
				updateWaterChange,
				exitWaterChange
				);

			return false;
		}

		private void entryWaterChange()
		{
			sequence = (int)Sequence.WaterChange;

			if (sekibanDisplay.IsClassChagne)
			{
				// delay accumulates the start times of the message, the stone count change and the
				// water window change, so they play in that order.
				float delay = 0.0f;
				if (sekibanDisplay.IsUp)
				{
					// A class-up halves stones and converts the odd remainder into water. For
					// example, with 5 stones and 4000 water, 2 remain and the water becomes (4000
					// + 1*10000)/2 = 7000.
					int getBallNumLast = getBallNum / 2; 
					gaugeWater = (gaugeWater + (getBallNum - getBallNumLast * 2) * 10000) / 2;
					getBallNum = getBallNumLast; 
					requestClassChangeMessage(true);
					delay += 3.0f;
					getBallDisplay.Change(nowDani, getBallNum, delay);
					delay += 1.2f;
					changeMiniWater(gaugeWater, nowDani, delay);
				}
				else if (sekibanDisplay.IsDown)
				{	getBallNum *= 2;
					requestClassChangeMessage(false);
					delay += 3.0f;
					getBallDisplay.Change(nowDani, getBallNum, delay);
					skipChangeMiniWater(gaugeWater, nowDani);
				}

				// Gives the last effect 2 more seconds, for example 6.2 seconds after a class-up
				// and 5 seconds after a class-down.
				manager.StartRestTime(delay + 2.0f);
			}
			else
			{
				manager.StartRestTime(0.0f);
			}
		}

		private bool updateWaterChange()
		{
			if (manager.IsFinishRestTime()) { return true; }
			return false;
		}

		private bool exitWaterChange()
		{
			// Forces every change effect to its final state, whether the step ran fully or was
			// skipped.
			getBallDisplay.CancelChange(nowDani, getBallNum);

			skipChangeMiniWater(gaugeWater, nowDani);
			cancelClassChangeMessage();

			sekibanDisplay.EndLevelUpDown();

			// 終了判定
			if (
				highDaniEvent.isCap
				&& nowDani.daniLevel == highDaniEvent.afterDani.daniLevel)
			{
				gaugeWater = 0;
				setMiniWater(gaugeWater, nowDani);
				// cap且つ段位移動なし⇒終了 
				manager.SetNext(
					entryEnd,
					manager.IsFinishRestTime,
					exitEnd);

			}
			else
			{
				// 次へ
				manager.SetNext(
					entrySekiban,
					updateSekiban,
					exitSekiban);
			}
			return false;
		}

		private void entryDownStart()
		{
			sequence = (int)Sequence.DownStart;

			// Without demotion data the display ends here.
			if (highDaniEvent.rankDownInfo == null)
			{
				IsFinish = true;
				return;
			}

			sekibanDisplay.RequestDisappear();
			cancelMiniWater();

			manager.StartRestTime(1.5f);
		}

		private bool exitDownStart()
		{
			// Replaces the sekiban and stone displays with the experience table and gauge before
			// the demotion figures appear.
			initDown10Dan(highDaniEvent.rankDownInfo);

			manager.SetNext(
				entryDownDetailDisp,
				manager.IsFinishRestTime,
				exitDownDetailDisp
				);

			manager.SetWait1stSec(1.0f);
			
			return false;
		}

		private void entryDownDetailDisp()
		{
			sequence = (int)Sequence.DownDetailDisp;
			// Shows the added experience in the demotion table with a confirm sound.
			expTableDisplay.SetDown10DanTableAddExp(highDaniEvent.rankDownInfo.addExp);
			SoundManager.requestSystemSE(SoundDefines.SYS_SE_SELECT_OK);  //決定音

			manager.StartRestTime(SekibanScale);
		}

		private bool exitDownDetailDisp()
		{
			manager.SetNext(
				entryDownTotalDisp,
				manager.IsFinishRestTime,
				exitDownTotalDisp
				);

			return false;
		}

		private void entryDownTotalDisp()
		{
			sequence = (int)Sequence.DownTotalDisp;

			// Shows the added experience in signed experience format before it is counted into the
			// gauge.
			setHendoExp(highDaniEvent.rankDownInfo.addExp, GaugeStatus.Type.Exp);
			SoundManager.requestSystemSE(SoundDefines.SYS_SE_SELECT_OK);  //決定音

			manager.StartRestTime(SekibanScale);
		}

		private bool exitDownTotalDisp()
		{
			manager.SetNext(
				entryDownGaugeMove,
				updateDownGaugeMove,
				exitDownGaugeMove);

			return false;
		}

		private void entryDownGaugeMove()
		{
			sequence = (int)Sequence.DownGaugeMove;

			// A step of 1 and CountFrame slow the demotion count so it reads as a separate step
			// from the water pass.
			hendoCountUp.InitCountUp(highDaniEvent.rankDownInfo.addExp, 0, 1);
			gaugeCountUp.InitCountUp(highDaniEvent.rankDownInfo.beforeExp, highDaniEvent.rankDownInfo.afterExp, 1);

			hendoCountUp.CountFrame = 3; // 降段の表示速度を遅くする為の暫定対応
			gaugeCountUp.CountFrame = 3; // 降段の表示速度を遅くする為の暫定対応
		}

		private bool updateDownGaugeMove()
		{
			hendoCountUp.CountUp();
			gaugeCountUp.CountUp();

			setHendoExp(hendoCountUp.Num, GaugeStatus.Type.Exp);
			// SetExp is used here because initDown10Dan switched the gauge to experience mode.
			gaugeDisplay.SetExp(gaugeCountUp.Num);

			if (hendoCountUp.IsFinish && gaugeCountUp.IsFinish)
			{
				return true;
			}

			return false;
		}

		private bool exitDownGaugeMove()
		{
			// onSkip calls this from any Down step, so it writes the final table, label and gauge
			// values itself rather than relying on the update step.
			hendoCountUp.EndCountUp();
			gaugeCountUp.EndCountUp();

			expTableDisplay.SetDown10DanTableAddExp(highDaniEvent.rankDownInfo.addExp);
			setHendoExp(0, GaugeStatus.Type.Exp); // clearだと-が表示できずundefined出力になるので0で代用
			gaugeDisplay.SetExp(highDaniEvent.rankDownInfo.afterExp);

			manager.SetNext(
				entryEnd,
				manager.IsFinishRestTime,
				exitEnd);
			return false;
		}

		private void entryEnd()
		{
			sequence = (int)Sequence.End;

			// Holds the result for 5 seconds, or 15 seconds with the cap message when the cap was
			// reached.
			float delay = 5.0f;
			if (highDaniEvent.isCap)
			{
				delay = 15.0f;
				messageWindow = new MessageWindow("段位上限に達しました", 5000);
			}

			manager.StartRestTime(delay);
		}

		private bool exitEnd()
		{
			if (messageWindow != null) { messageWindow.Dispose(); messageWindow = null; }
			return true;
		}

		/* ここまで、表示処理 */
		/* ここから、演出に使う関数群 */

		private void makeAuthParam(HighDaniEvent param, GameMode mode)
		{
			if (GameModeUtil.IsSanma(mode))
			{
				mainAuthParam = mainAtuhParm3ma;
			}
			else
			{
				mainAuthParam = mainAtuhParm4ma;
			}
		}

		private bool isCap(HighDaniEvent param, int getBallNum)
		{
			// True only with the event's cap flag, a border for the starting rank, and stones
			// reaching its promotion count. For example, with 4 starting stones, 2 earned and a
			// border of 6, it returns true.
			if (param.isCap)
			{
				HighDaniEvent.HighDaniList border = param.getBorder(param.beforeDani);
				if (border != null)
				{
					int sumBallNum = param.beforeGen + getBallNum;
					if (sumBallNum >= border.promotion)
					{
						return true;
					}
				}
			}
			return false;
		}

		GaugeStatus geWatertGaugeStatus(int exp) {
			// The gauge range is fixed at -10000 to +10000 water, matching the clamps in
			// entryGaugeMove.
			return new GaugeStatus(exp, 10000, -10000, mode, GaugeStatus.Type.Water);
		}

		private void prepareSekiban(HighDaniEvent param, DaniData nowDani, int sumGen)
		{
			// Builds the board hidden at the set scale and offset; it stays hidden until
			// entrySekiban. A null status leaves sekibanDisplay null.
			if (sekibanDisplay != null) { sekibanDisplay.Dispose(); sekibanDisplay = null; }

			SekibanStatus status = SekibanStatusUtill.MakeStatus(nowDani, sumGen, param.highDnaiList, logName);
			if (status == null) { return; }
			sekibanDisplay = new ResultDani.SekibanDisplay(status, (int)Priority.Sekiban, param.afterDani);
			sekibanDisplay.Prepare();
			sekibanDisplay.Start(false);
			sekibanDisplay.SetScale(SekibanScale);
			sekibanDisplay.SetOffset(SekibanOfsX, 0);
			sekibanDisplay.Disp(false);

		}

		/// <summary>
		/// Recomputes the expected stones and water from the raw result data and logs any mismatch
		/// with addGen and addWater. An empty return means both match.
		/// </summary>
		private string firstCheck(
			HighDaniEvent param, 
			ResultRankType rank,
			HighDaniEvent.RankDiffInfo rankDiffInfo)
		{
			StringBuilder builder = new StringBuilder();

			int daniBallNum = 0;
			int daniWater = 0;
			switch (param.resultType)
			{
				case HighDaniEvent.ResultType.Hendo:
					if (param.resultHendo == null)
					{
						builder.AppendLine("[firstCheck] hendo result is no exist.");
					}
					else {
						daniWater = param.resultHendo.rankWater[(int)rank];
					}
					break;
				case HighDaniEvent.ResultType.Soudatu:
					if (param.resultSoudatu == null)
					{
						builder.AppendLine("[firstCheck] soudatu result is no exist.");
					}
					else {
						// In Soudatu mode the player gains the stone difference when seated first
						// and loses it when seated last; any other seat leaves 0.
						if (rankDiffInfo.RankToSeat[rankDiffInfo.TopRank] == ResultSeatType.JICHA)
						{
							daniBallNum = param.resultSoudatu.rankDiffGen;
						}
						if (rankDiffInfo.RankToSeat[rankDiffInfo.LastRank] == ResultSeatType.JICHA)
						{
							daniBallNum = -param.resultSoudatu.rankDiffGen;
						}

						// RankIndex 0 to 5 maps to +diff3, +diff2, +diff1, -diff1, -diff2, -diff3,
						// and an index outside that range leaves the water at 0.
						int[] daniWaters = { 
							param.resultSoudatu.rankDiff3Water,
							param.resultSoudatu.rankDiff2Water,
							param.resultSoudatu.rankDiff1Water,
							-param.resultSoudatu.rankDiff1Water,
							-param.resultSoudatu.rankDiff2Water,
							-param.resultSoudatu.rankDiff3Water
						};
						if (rankDiffInfo.RankIndex >= 0
							&& rankDiffInfo.RankIndex < daniWaters.Length)
						{
							daniWater = daniWaters[rankDiffInfo.RankIndex];
						}

					}
					break;
				case HighDaniEvent.ResultType.SoudatuSp:
					if (param.resultSoudatuSp == null)
					{
						builder.AppendLine("[firstCheck] soudatuSp result is no exist.");
					}
					else {
						// Only ranks from first to fourth index rankGen; other ranks are logged
						// and leave the stones at 0.
						if (rank >= ResultRankType.RANK_1ST && rank <= ResultRankType.RANK_4TH)
						{
							daniBallNum = param.resultSoudatuSp.rankGen[(int)rank];
						}
						else {
							builder.AppendLine(string.Format("[firstCheck]rank({0}) is out of range.", rank));
						}
					}
					break;
				default:
					break;
			}

			if (daniBallNum != param.addGen)
			{
				builder.AppendLine(string.Format("[firstCheck]Differ addGen: addGen {0} != param.addGen {1}", daniBallNum, param.addGen));
			}
			if (daniWater != param.addWater)
			{
				builder.AppendLine(string.Format("[firstCheck]Differ addWater: addWater {0} != param.addWater {1}", daniWater, param.addWater));
			}

			if (builder.ToString() != string.Empty)
			{
				writeLog(builder.ToString());
			}

			return builder.ToString();
		}

		/// <summary>
		/// Compares the final working counters with the event's after values and logs each
		/// difference; an empty return means all match.
		/// </summary>
		private string finalCheck(HighDaniEvent param, int hendoWater, int gaugeWater, int sumBallNum, int getBallNum, DaniData nowDani)
		{
			StringBuilder builder = new StringBuilder();

			if (sumBallNum != param.afterGen)
			{
				builder.AppendLine(string.Format("[finalCheck]Differ Gen: sumBallNum {0} != afterGen {1}.", sumBallNum, param.afterGen));
			}
			if (gaugeWater != param.afterWater)
			{
				builder.AppendLine(string.Format("[finalCheck]Differ Water: gaugeWater {0} != afterWater {1}.", gaugeWater, param.afterWater));
			}
			if (nowDani.daniLevel != param.afterDani.daniLevel)
			{
				builder.AppendLine(string.Format("[finalCheck]Differ Dani: nowDani {0} != afterDani {1}.", nowDani, param.afterDani));
			}

			if (builder.ToString() != string.Empty)
			{
				writeLog(builder.ToString());
			}

			return builder.ToString();
		}

		private void setMiniWater(int water, DaniData dani)
		{
			// The window and its colour are chosen only when it is first created, so callers that
			// need a new class colour call cancelMiniWater first. Later calls only move it and
			// update its text.
			if (miniWaterWindow == null)
			{
				DaniClassColor className = DaniData.GetDaniClassColor(dani.daniLevel);
				CompData compData = waterWinCompList[className];

				miniWaterWindow = AEItemCreator.CreateAEPlayar(compData, AEScreens.User);
				miniWaterWindow.priority = 1;
				miniWaterWindow.wrapMode = WrapMode.ClampForever;
				miniWaterWindow.Play();
			}

			authController.snapToAELayer2(miniWaterWindow, "WATER_WIN__POS");

			FontFootage fontFoot = miniWaterWindow.FindTextLayer("WATER__TEXT");
			fontFoot.Text = HighDaniEvent.WaterToString(water);
		}

		private void cancelMiniWater()
		{
			if (miniWaterWindow != null)
			{
				AEItemCreator.DestroyAEPlayer(miniWaterWindow);
				miniWaterWindow = null;
			}
		}

		private void changeMiniWater(int water, DaniData dani, float delay)
		{
			// Plays the colour-change effect with a negative seek of the caller's accumulated
			// delay. The effect's WIN_CHANGE marker swaps the window for one in the new class
			// colour and plays the confirm sound.
			miniWaterChange = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEKIBAN.CompList.WATER_WIN_EFF, AEScreens.User);
			miniWaterChange.priority = 2;
			miniWaterChange.wrapMode = WrapMode.ClampForever;
			miniWaterChange.Play();
			miniWaterChange.Seek(-delay);
			authController.snapToAELayer2(miniWaterChange, "WATER_WIN__POS");
			miniWaterChange.CompositionMarker += (sender, comp, marker) => {
				if (marker.comment == "WIN_CHANGE")
				{
					cancelMiniWater();
					setMiniWater(water, dani);
					SoundManager.requestSystemSE(SoundDefines.SYS_SE_SELECT_OK);  //決定音
				}
			};
		}

		/// <summary>
		/// Redraws the window with the final values and drops the effect, so its marker cannot swap
		/// the window again later.
		/// </summary>
		private void skipChangeMiniWater(int water, DaniData dani)
		{
			cancelMiniWater();
			setMiniWater(water, dani);
			cancelChangeMiniWater();
		}

		private void cancelChangeMiniWater()
		{
			if (miniWaterChange != null)
			{
				AEItemCreator.DestroyAEPlayer(miniWaterChange);
				miniWaterChange = null;
			}
		}

		/// <summary>
		/// Created once and then only repositioned and refreshed.
		/// </summary>
		private void setMiniSekiban(int genNum, int totalGen)
		{
			if (miniSekiban == null)
			{
				miniSekiban = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEKIBAN.CompList.GEN_BLUE_WIN, AEScreens.User);
				miniSekiban.priority = 1;
				miniSekiban.wrapMode = WrapMode.ClampForever;
				miniSekiban.Play();
			}

			authController.snapToAELayer2(miniSekiban, "GENKYU_WIN__POS");

			FontFootage genNumFoot = miniSekiban.FindTextLayer("GENKYU__TEXT");
			string genNumMessage = string.Format("{0}個", genNum);
			// Counts below 10 get two leading spaces so one-digit and two-digit values line up,
			// for example 3 becomes "  3個", and the total shows as "/6".
			if (genNum < 10) { genNumMessage = "  " + genNumMessage; }
			genNumFoot.Text = genNumMessage;

			FontFootage genTotalFoot = miniSekiban.FindTextLayer("GENKYU2__TEXT");
			genTotalFoot.Text = string.Format("/{0}", totalGen);
		}

		private void cancelMiniSekiban()
		{
			if (miniSekiban != null)
			{
				AEItemCreator.DestroyAEPlayer(miniSekiban);
				miniSekiban = null;
			}
		}

		/// <summary>
		/// The HALF composition is used for class-ups and the X2 composition for class-downs,
		/// matching the halving and doubling in entryWaterChange.
		/// </summary>
		private void requestClassChangeMessage(bool up, float delay = 0.0f)
		{
			cancelClassChangeMessage();
			CompData compData = FileSets.RESULT.SEKIBAN.CompList.CLASS_CHANGE_HALF;
			if (!up)
			{
				compData = FileSets.RESULT.SEKIBAN.CompList.CLASS_CHANGE_X2;
			}
			classChangeMessage = AEItemCreator.CreateAEPlayar(compData, AEScreens.User);
			classChangeMessage.wrapMode = WrapMode.ClampForever;
			classChangeMessage.priority = (int)Priority.Message;
			classChangeMessage.Play();
			classChangeMessage.Seek(delay);
		}

		private void cancelClassChangeMessage()
		{
			if (classChangeMessage != null)
			{
				AEItemCreator.DestroyAEPlayer(classChangeMessage);
				classChangeMessage = null;
			}
		}

		private void RequestGetMessage(int getNum)
		{
			CancelGetMessage();

			CompData fileData = FileSets.RESULT.GENKYU_WATER.CompList.GET_GENKYU;
			string request_se = SoundDefines.RESUTL_SE_SEKIBAN_MES_GET;
			float seek_sec = 0.5f;
			float seek_delay = 0.0f;
			// A negative count switches to the lost-stone composition and sound, and the lost
			// composition is seeked back a further 0.5 seconds.
			if (getNum < 0) {
				fileData = FileSets.RESULT.GENKYU_WATER.CompList.LOST_GENKYU;
				request_se = SoundDefines.RESUTL_SE_SEKIBAN_MES_LOST;
				seek_sec = 0.5f;
				seek_delay = 0.5f;

			}
			getGenkyuMessage = AEItemCreator.CreateAEPlayar((string)fileData, FileSets.RESULT.GENKYU_WATER.FileSet, AEScreens.User);
			getGenkyuMessage.priority = (int)Priority.Message;
			getGenkyuMessage.wrapMode = WrapMode.ClampForever;
			getGenkyuMessage.Seek(-seek_delay);
			getGenkyuMessage.Play();

			// These two layers are hidden when present; a missing layer is skipped.
			ILayer foundLayer = AEFunctions.FindLayer(getGenkyuMessage, "TAMAKAZ__TEXT");
			if (foundLayer != null)
			{
				foundLayer.videoActive = false;
			}

			foundLayer = AEFunctions.FindLayer(getGenkyuMessage, "TAMA__POS");
			if (foundLayer != null)
			{
				foundLayer.videoActive = false;
			}
			SoundManager.requestSceneSE(request_se, SoundManager.SourceCategory.SE_2D, false, seek_sec);
		}

		private bool IsFinishGetMessage()
		{
			// The message counts as finished once it is gone or no longer playing, which ends
			// updateGetBall.
			if (getGenkyuMessage == null) { return true; }
			if (getGenkyuMessage.playState != PlayState.Playing) { return true; }
			return false;
		}

		private void CancelGetMessage()
		{
			if (getGenkyuMessage != null)
			{
				AEItemCreator.DestroyAEPlayer(getGenkyuMessage);
				getGenkyuMessage = null;
			}
		}

		private void initHendoExp()
		{	
			// Does nothing without an auth player. Otherwise it gives the label the gauge's font
			// and empties it, so the added water appears only in entryTotalDisp.
			if (authController.authPlayer == null) { return; }
			FontFootage fontFoot = authController.authPlayer.FindTextLayer("EXP__TEXT");
			fontFoot.SpriteFont = new SpriteFont(gaugeDisplay.FontExpComp);
			fontFoot.Text = string.Empty;

			ResultDani.GaugeDisplayUtil.SetHendExpName(authController.authPlayer, GaugeStatus.Type.Water);
		}

		/// <summary>
		/// In water mode the text comes from HighDaniEvent.WaterToString. In experience mode it is
		/// signed and enlarged to 1.1, for example 250 becomes "+250", 0 becomes "+0" and -40 stays
		/// "-40".
		/// </summary>
		private void setHendoExp(int exp, GaugeStatus.Type type = GaugeStatus.Type.Water)
		{
			if (authController.authPlayer == null) { return; }
			FontFootage fontFoot = authController.authPlayer.FindTextLayer("EXP__TEXT");
			if (type == GaugeStatus.Type.Water)
			{
				fontFoot.Text = HighDaniEvent.WaterToString(exp);
			}
			else {
				string mes = exp.ToString();
				if (exp >= 0)  { mes = "+" + mes; }
				fontFoot.Text = mes;
				fontFoot.Layer.scaleX = 1.1f;
				fontFoot.Layer.scaleY = 1.1f;
			}
		}

		private void clearHendExp()
		{	
			if (authController.authPlayer == null) { return; }
			FontFootage fontFoot = authController.authPlayer.FindTextLayer("EXP__TEXT");
			fontFoot.Text = string.Empty;
		}

		/// <summary>
		/// Disposes the board and stone displays, then rebuilds the table for demotion and switches
		/// the gauge to experience mode.
		/// </summary>
		private void initDown10Dan(HighDaniEvent.RankDownInfo downInfo)
		{

			if (sekibanDisplay != null) { sekibanDisplay.Dispose(); sekibanDisplay = null; }
			if (getBallDisplay != null) { getBallDisplay.Dispose(); getBallDisplay = null; }

			gaugeDisplay.Disp(true);
			cancelMiniSekiban();
			cancelMiniWater();

			if (expTableDisplay != null)
			{
				expTableDisplay.Dispose();
				expTableDisplay = null;
			}

			expTableDisplay = new ResultDani.ExpTableDisplay();
			expTableDisplay.SetDown10DanTable(
				highDaniEvent.afterWater,
				downInfo.gen2ExpRatio,
				downInfo.addExp,
				snapPlayer,
				(int)Priority.Detail);

			// The last entry of daniList gives the gauge's promotion and demotion bounds for the
			// experience pass.
			DaniList smallDani = downInfo.daniList[downInfo.daniList.Length - 1];

			gaugeDisplay.Renew(new GaugeStatus(
				downInfo.beforeExp,
				smallDani.promotion,
				smallDani.demotion,
				mode,
				GaugeStatus.Type.Exp));

			// The label is renamed for experience and emptied, so the added experience appears
			// only when entryDownTotalDisp runs.
			ResultDani.GaugeDisplayUtil.SetHendExpName(authController.authPlayer, GaugeStatus.Type.Exp);

			clearHendExp();
		}
	}
}
