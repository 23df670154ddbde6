/*
 * Shows the free-mode score sheet for a finished game or for a replayed game's data. The steps are
 * run by the inherited step manager. Each entry records the current FreeSequence in sequence, and
 * each update returns true when its step is done. Each exit either queues the next step with
 * SetNext and returns false, or returns true when nothing follows. From a result the steps run
 * start, latest score and total, then either the border-clear chip award and score reset, or a
 * video-reward window whose reward triggers a score-cancel request; OnUpdate builds the screen
 * only once both animation sets are loaded.
 */
using DraveBex;
using MJM;
using MJM.Design;
using MJM.Item;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.SequenceAuthController;
using MJM.SystemUI;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using AEU = DraveBex;

namespace Result
{
	// フリーの成績表示
	class FreeScoreDisplay : MJM.SequenceAuthController.SequenceAuthController
	{
		// 成績表示順
		enum FreeSequence
		{
			/// <summary>
			/// Step order of the sheet; the value stored in sequence is read back by onSkip to
			/// choose what a skip does.
			/// </summary>
			START,				// 成績表示開始
			NOW_SCORE,			// 今回得点
			TOTAL_SCORE,		// 合計得点
			BORDER_CLEAR,		// ボーダークリア
			GET_MJCHIP,			// 雀チップ獲得
			SCORE_RESET,		// 成績リセット
			MOVIE_CM,			// 動画リワード
			SCORE_CANCEL,		// 成績取消
			MAX,
		}

		// サブシーケンス名
		enum FreeSequenceSub
		{
			/// <summary>
			/// Sections of the GET_MJCHIP movie, in the same order as subSequecneMarkerNames; MAX
			/// is both the number of markers checked and the answer when the movie part is gone.
			/// </summary>
			BORDER_CLEAR,
			GET_MJCHIP,
			END,
			MAX
		}

		// AE見栄えの優先度
		enum FreePriority
		{
			/// <summary>
			/// Base is used for the video-reward window; PartsStart is used for the button and
			/// effects on it and as the first priority handed to setAuthParams for the parts.
			/// </summary>
			Base = 2,			// 画面全体
			PartsStart = 3,		// パーツ
		}

		// 動画リワードの再生状態
		enum MovieCMStatus
		{
			NOT_PLAYED,			// 未再生
			CANNOT_PLAY,		// 再生できない
			PLAYING,			// 再生中
			/// <summary>
			/// PLAYED_SUCCESS is set only by a successful reward callback; PLAYED_FAIL only when
			/// the user picks Exit, or any non-Retry button, on the video error dialog.
			/// </summary>
			PLAYED_SUCCESS,		// 再生完了(成功)
			PLAYED_FAIL,		// 再生完了(失敗)
		}

		// 成績取消のリクエスト状態
		enum ScoreCancelStatus
		{
			/// <summary>
			/// Polled by updateScoreCancel and onSkip; REQUESTING is set again on every send,
			/// including retries.
			/// </summary>
			NONE,				// リクエストしていない
			REQUESTING,			// リクエスト中
			SUCCESS,			// 成功
			FAIL,				// 失敗
		}

		// 得点の表示状態
		enum ScoreDispType
		{
			/// <summary>
			/// SCORE prints a signed value with one decimal, HYPHEN a dash for rows not yet played,
			/// BLANK an empty text.
			/// </summary>
			SCORE,
			HYPHEN,
			BLANK,
		}

		// 効果音用データ
		class DispSeData
		{
			public enum SeType
			{
				SYSTEM,
				RESULT,
				MAX
			}

			/// <summary>
			/// The delay is passed to SoundManager as the request delay and is also compared with
			/// the player's current time in DispSeManager.Update.
			/// </summary>
			public float delay = 0f;
			public string seName = string.Empty;
			public SeType type = SeType.RESULT;

			public DispSeData(string seName, SeType type, float delay)
			{
				this.seName = seName;
				this.type = type;
				this.delay = delay;
			}
		}

		// 効果音制御
		class DispSeManager
		{
			public AEPlayer player = null;
			/// <summary>
			/// Pending sounds; each entry is removed from the list once it has been requested.
			/// </summary>
			public List<DispSeData> seDataList = new List<DispSeData>();

			public DispSeManager()
			{
			}

			// 効果音登録
			public void Start(DispSeData[] seDatas, AEPlayer player)
			{
				// Replaces anything left from an earlier Start, so registering again does not
				// double the sounds.
				seDataList.Clear();
				for (int i = 0; i < seDatas.Length; i++)
				{
					seDataList.Add(seDatas[i]);
				}
				this.player = player;
			}

			// 更新
			public void Update()
			{
				if (player == null)
				{
					return;
				}

				// Playback time of the animation that the sounds follow.
				float time = player.currentTime;

				// Walks backwards so RemoveAt does not shift entries that have not been visited
				// yet.
				for (int i = seDataList.Count - 1; i >= 0; i--)
				{
					// Entries whose delay is already behind the current time stay in the list
					// unrequested; the rest are requested now with their own delay and dropped.
					// With the chip-award set at time 0, all three (0, 1.6 and 2 seconds) are
					// requested in the first call.
					if (seDataList[i].delay < time)
					{
						continue;
					}

					// SYSTEM entries go to the system sound request; RESULT and any other type go
					// to the scene sound request.
					switch (seDataList[i].type)
					{
						case DispSeData.SeType.SYSTEM:
							SoundManager.requestSystemSE(seDataList[i].seName, SoundManager.SourceCategory.SE_2D, false, seDataList[i].delay, null);
							break;
						case DispSeData.SeType.RESULT:
						default:
							SoundManager.requestSceneSE(seDataList[i].seName, SoundManager.SourceCategory.SE_2D, false, seDataList[i].delay, null);
							break;
					}

					seDataList.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Final hold before the sheet ends on its own: the total with nothing after it, the score
		/// reset, and the message after a successful cancel.
		/// </summary>
		const float waitLastSec = 15.0f;
		/// <summary>
		/// The chip-award movie is cut to end here; a skip during the border clear seeks to this
		/// end.
		/// </summary>
		const float getMjChipAuthSec = 3.2f;
		/// <summary>
		/// How long the awarded chips stay on screen before the score reset.
		/// </summary>
		const float waitGetMjChipSec = 10.0f;
		/// <summary>
		/// Grace period after the ad finishes for a late reward callback before an error dialog is
		/// shown.
		/// </summary>
		const float waitVideoAdsRewardCallbackSec = 1.0f;

		/// <summary>
		/// Number of game rows on the sheet; games past this count are always drawn on the last
		/// row.
		/// </summary>
		public const int dispGameNumMax = 8;

		/// <summary>
		/// Times the chip-award sound effects to the GET_MJCHIP movie during the border-clear step.
		/// </summary>
		DispSeManager seManager = new DispSeManager();

		/// <summary>
		/// Chooses the title layer; the replay constructor leaves this initial value, so replayed
		/// data shows the free title.
		/// </summary>
		GameMode mode = GameMode.FreeMulti4NinTonpu;            // モード
		/// <summary>
		/// Border data for the game; the replay constructor fills it through SetPlayData.
		/// </summary>
		BorderEvent param = new BorderEvent();					// ボーダー結果データ

		/// <summary>
		/// True for replayed data: no lights, no border path, no video window, no closing log, and
		/// the total step never times out.
		/// </summary>
		private bool isPlayData;								// 成績データに対して再生中かどうか

		/// <summary>
		/// Once true, scoreReset leaves the rows as they are; set by the clear-limit constructor
		/// path and by scoreReset itself.
		/// </summary>
		private bool noResetFlag = false;						// 成績をリセットしないのかどうか
		/// <summary>
		/// Makes updateNowScore draw the latest score and start its one-second hold only once.
		/// </summary>
		private bool nowScoreWaitFlag = false;					// 成績の表示をしたかどうか

		#region SequenceAuth用パラメータ
		/// <summary>
		/// Main sheet animation, bound to the loaded SEISEKI set in onEntry.
		/// </summary>
		private AuthParam mainAuthParam = new AuthParam("FREE_SEISEKI", 2, AEU.WrapMode.Once, false, false);      // 本体
		/// <summary>
		/// Parts are looked up later by name; the three DUMMY entries are used only for their
		/// priority through getAuthPartsPriority.
		/// </summary>
		private AuthParam[] partsAuthParams = new AuthParam[]{									// パーツ
			new AuthParam("MESSAGE_DUMMY"),														// メッセージ
			new AuthParam("NOW_SCORE_EFFECT_DUMMY"),											// 移動演出仮置き
			new AuthParam("MJCHIP_DUMMY"),														// 追加の雀チップ仮置き
			new AuthParam("GET_MJCHIP", AEU.WrapMode.Once, false, false),						// GET_MJCHIP
			new AuthParam("GET_GOLD", AEU.WrapMode.Once, false, false),							// GET_GOLD
			new AuthParam("GOKEI_LIGHT", AEU.WrapMode.Loop, false, false),						// GOKEI_LIGHT
			new AuthParam("HIKARI", AEU.WrapMode.Once, false, false),							// 合計スコア光
			new AuthParam("HIKARI", AEU.WrapMode.Once, false, false),							// 獲得雀チップ光
			new AuthParam("ARROW", AEU.WrapMode.Loop, false, false),							// 回転矢印
			new AuthParam("SIAI_LIGHT", AEU.WrapMode.Loop, false, false),						// 四角囲い(何回戦か分かるやつ)
		};

		/// <summary>
		/// Must stay in FreeSequenceSub order, since getSubSequence indexes this array by that
		/// enum's values.
		/// </summary>
		private string[]  subSequecneMarkerNames = new string[] {	// M_XXXXは終端がないので、次のマーカーまで
			"SKIP01",			// ボーダークリアの挙動に移るマーカー
			"SKIP02",			// 雀チップ獲得要求終了のマーカー
			"__END__"			// 終了マーカー
		};

		// 雀チップ獲得時の効果音
		private DispSeData[] seDataGetMjChip = new DispSeData[] {
			new DispSeData(Sound.SoundDefines.RESULT_SE_FREE_WAKU_SHAIN, DispSeData.SeType.RESULT, 0f),
			new DispSeData(Sound.SoundDefines.SYS_SE_CMN_MOVE, DispSeData.SeType.SYSTEM, 1.6f),
			new DispSeData(Sound.SoundDefines.RESULT_SE_FREE_BOK_LIGHT, DispSeData.SeType.RESULT, 2f),
		};
		#endregion

		#region シーケンス遷移オブジェクト
		/// <summary>
		/// Reset or cancel message; created by entryScoreReset or the cancel callback and disposed
		/// in the matching exit.
		/// </summary>
		MJM.SequenceAuthController.MessageWindow messageWindow = null;          // メッセージ
		/// <summary>
		/// Light that travels to the latest game's row; null for replayed data, where
		/// updateNowScore finishes at once.
		/// </summary>
		private Result.ResultEffect.EffectMoveLight moveEffect = null;			// 移動演出
		/// <summary>
		/// Set once onEntry has run; until then OnUpdate does not step the manager and onSkip does
		/// nothing.
		/// </summary>
		private bool isReady = false;											// シーケンスが使える状態かどうかのフラグ
		#endregion

		#region 追加の雀チップガチャ
		/// <summary>
		/// Chip-award display, created in entryGetMjChip and disposed when that step exits or is
		/// skipped.
		/// </summary>
		private MJM.Item.Treasure.TreasureBoxDisp.InvisibleTreasureBoxDisp getMjChipManager = null;	// 獲得で飛んで行く雀チップ
		#endregion

		#region 動画リワード＆成績取り消し
		/// <summary>
		/// Written by the button, ad and dialog callbacks, and polled by updateMovieCM and onSkip.
		/// </summary>
		private MovieCMStatus movieCMStatus = MovieCMStatus.NOT_PLAYED;							// 動画リワードの状態

		/// <summary>
		/// Only one dialog at a time; createMovieErrorDialog ignores new requests while this is
		/// set.
		/// </summary>
		private MessageDialog movieErrorMessageDialog = null;									// 動画リワード以降でエラー出た時にだすメッセージダイアログ

		/// <summary>
		/// Written by the request and its callbacks; polled by updateScoreCancel and onSkip.
		/// </summary>
		private ScoreCancelStatus isFinishedScoreCancelRequest = ScoreCancelStatus.NONE;		// 成績キャンセルのリクエストが完了しているか

		private AEPlayer movieCMWindow = null;													// 動画リワードボタン付きのウィンドウシークエンス
		/// <summary>
		/// Starts grey when the window is built and becomes pushable in entryMovieCM.
		/// </summary>
		private AEWidget.LoopPushGrayMarkerButton moviePlayButton = null;						// 動画リワード開始ボタン
		private AEPlayer movieButtonEffect = null;												// ボタンに出すエフェクト
		private AEPlayer scoreDeleteEffect = null;												// 成績取り消し時に出すやつ
		#endregion

		// リザルトからの成績表示
		public FreeScoreDisplay(ResultParam resultParam, bool skipEnable)
			: base(skipEnable)
		{
			// Timing record that OnExit writes to the log for live results.
			debugRecord.StartRecord("Constructor", -1);

			this.mode = resultParam.ClientParamAccessor.mode;
			this.param = resultParam.borderEvent;
			this.isPlayData = false;                // 再生中データがはいってるということは成績データから表示しているということ

			// Sized for the eight rows and prepared with the game number in onEntry.
			this.moveEffect = new Result.ResultEffect.EffectMoveLight(dispGameNumMax);    // 移動演出生成
			// A game past the monthly clear limit goes straight to the score reset and keeps its
			// rows, since noResetFlag stops scoreReset from clearing them.
			if (resultParam.borderEvent.isClearLimit == true)
			{
				manager.SetNext(entryScoreReset, updateScoreReset, exitScoreReset);
				noResetFlag = true;
			}
			else
			{
				manager.SetNext(entryStart, updateStart, exitStart);
			}

			debugRecord.EndRecord("Constructor");
		}

		// 再生中のゲームデータ
		public FreeScoreDisplay(MJM.Network.PlaydataView.ShowResultReceiveData playData)
			: base(false)
		{
			// Replay path: skip is disabled, there is no move light, and the sheet starts at the
			// total step, which never ends by itself for replayed data.
			isPlayData = true;
			param.SetPlayData(playData);
			moveEffect = null; // 再生の時は演出いらん
			manager.SetNext(entryTotalScore, updateTotalScore, exitTotalScore);
		}

		#region IDisposable
		public override void Dispose()
		{
			// Disposes every object that may still be held; fields already cleared by exit steps
			// are null and are skipped.
			base.Dispose();
			if (this.getMjChipManager != null) this.getMjChipManager.Dispose();
			if (this.messageWindow != null) this.messageWindow.Dispose();
			if (this.moveEffect != null) this.moveEffect.Dispose();
			if (movieErrorMessageDialog != null) movieErrorMessageDialog.Dispose();
			if (movieCMWindow != null) movieCMWindow.Dispose();
			if (moviePlayButton != null) moviePlayButton.Dispose();
			if (scoreDeleteEffect != null) scoreDeleteEffect.Dispose();
			if (movieButtonEffect != null) movieButtonEffect.Dispose();
		}
		#endregion

		// リザルトエントリー
		public override void OnEntry()
		{
			// Loading is only requested here; OnUpdate waits for both sets before building
			// anything.
			DraveBex.FileSets.RESULT.SEISEKI.Load(true);
			DraveBex.FileSets.RESULT.MOVIE_CM.Load(true);
		}

		// リザルト終了
		public override void OnExit()
		{
			debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
			base.OnExit();
			SoundManager.stopAllSE(false);
			// Garbage collection and the timing log run only for a live result, not for replayed
			// data.
			if (!isPlayData)
			{
				callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
			debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);

			if (!isPlayData)            // 成績表を見ているのか
			{
				writeLog(debugRecord.WriteLogRecord());
			}
		}

		// 更新
		public override void OnUpdate()
		{
			// Checked every frame until both animation sets have finished loading; nothing is
			// drawn before then.
			if (!DraveBex.FileSets.RESULT.SEISEKI.IsLoaded)
			{
				return;
			}

			if (!DraveBex.FileSets.RESULT.MOVIE_CM.IsLoaded)
			{
				return;
			}

			// Builds the screen on the first frame after loading, so setAuthParams sees the loaded
			// SEISEKI set.
			if (!isReady)
			{
				this.onEntry();
				isReady = true;
			}

			this.onUpdateSequenceManager();
		}

		// デバック更新
		protected override void debugDisp()
		{
			// 途中ガチャ動画の状態を出力
			AEPlayer obj = authController.getAuthPartsPlayer("GET_MJCHIP");
			// Shown only while the chip-award movie exists: the current section, the movie time,
			// and each marker with its time.
			if (obj != null)
			{
				debugMessage += string.Format("\nSUBSEQ:{0}\n", getSubSequence());
				debugMessage += string.Format("SUBTIME:{0:F2}\n", obj.currentTime);
				for (int i = 0; i < authController.markers.Count; i++)
				{
					debugMessage += string.Format("{0}:{1:F2} {2}\n", i, authController.markers[i].time, authController.markers[i].name);
				}
			}
			base.debugDisp();
		}

		// 結果スキップ
		protected override void onSkip(object sender)
		{
			// Ignored after finishing, before the screen is built, and while
			// manager.Wait1stUpdate() reports true.
			if (IsFinish || manager.Wait1stUpdate() || !isReady)
			{
				return;
			}

			// Each case jumps ahead by drawing what the skipped steps would have drawn and queuing
			// a later step directly.
			switch ((FreeSequence)sequence)
			{
				// ステータス表示中なら合計得点に
				case FreeSequence.START:
					// Draws the latest row and the total at once, then queues the total step,
					// whose entry draws the total again with the flash.
					dispEntryNowScore();
					dispEntryTotalScore(false);
					manager.SetNext(entryTotalScore, updateTotalScore, exitTotalScore);
					writeLog("[skip] in START");
					break;

				// 今回得点表示ならスルーして合計得点に
				case FreeSequence.NOW_SCORE:
					dispEntryNowScore();
					dispEntryTotalScore(false);
					manager.SetNext(entryTotalScore, updateTotalScore, exitTotalScore);
					writeLog("[skip] in NOW_SCRE");
					break;

				// 合計得点表示中なら
				case FreeSequence.TOTAL_SCORE:
					// Same branch order as exitTotalScore: border clear first, then the video
					// window, otherwise the sheet ends.
					if (this.isBorderClear() == true)
					{
						manager.SetNext(entryBorderClear, updateBorderClear, exitBorderClear);
						writeLog("[skip] in TOTAL : skip to BORDER_CLEAR");
					}
					else if (this.isShowMovieCMWindow() == true)
					{
						manager.SetNext(entryMovieCM, updateMovieCM, exitMovieCM);
						writeLog("[skip] in TOTAL : skip to MOVIE_CM");
					}
					else
					{
						writeLog("[skip] in TOTAL : skip END");
						IsFinish = true;
					}
					break;

				// ボーダークリア中なら雀チップ獲得へ
				case FreeSequence.BORDER_CLEAR:
					// Seeking the movie to its 3.2-second end stops the border animation; the
					// chip-award step is queued next.
					AEPlayer obj = authController.getAuthPartsPlayer("GET_MJCHIP");       // 親->子どもで雀チップを移動させるムービーが再生してるので、強制終了
					if (obj != null)
					{
						obj.Seek(obj.endTime);
					}
					manager.SetNext(entryGetMjChip, updateGetMjChip, exitGetMjChip);
					writeLog("[skip] in BORDER_CLEAR");
					break;

				// 雀チップ獲得中なら成績リセットへ
				case FreeSequence.GET_MJCHIP:
					// Removes the flying chips early and goes straight to the score reset.
					if (this.getMjChipManager != null)
					{
						this.getMjChipManager.Dispose();
					}
					manager.SetNext(entryScoreReset, updateScoreReset, exitScoreReset);
					writeLog("[skip] in GET_MJCHIP");
					break;

				// 成績取消中
				case FreeSequence.SCORE_CANCEL:
					// A skip during the cancel request works only after success; while requesting
					// or after failure it does nothing.
					if (isFinishedScoreCancelRequest == ScoreCancelStatus.SUCCESS)
					{
						writeLog("[skip] in SCORE_CANCEL: skip END");
						IsFinish = true;
					}
					break;

				case FreeSequence.MOVIE_CM:
					// PLAYING and PLAYED_SUCCESS are not listed, so a skip does nothing while the
					// ad plays or after it has rewarded.
					switch (movieCMStatus)
					{
						case MovieCMStatus.NOT_PLAYED:
						case MovieCMStatus.CANNOT_PLAY:
						case MovieCMStatus.PLAYED_FAIL:
							writeLog("[skip] in MOVIE_CM : skip END");
							IsFinish = true;                                                    // 動画リワード以外は普通に終了
							break;
					}
					break;

				// ループしてるので終わる
				default:
					// SCORE_RESET and any other step simply end the sheet.
					IsFinish = true;
					break;
			}
		}

		// リザルトエントリ処理
		private void onEntry()
		{
			// Binds the main animation and parts; part priorities start at PartsStart.
			authController.setAuthParams(DraveBex.FileSets.RESULT.SEISEKI.FileSet, mainAuthParam, partsAuthParams, (int)FreePriority.PartsStart);   // 成績表示用を取得
			base.OnEntry();

			// 移動演出
			if (moveEffect != null)
			{
				// Prepared with the game number so the light can travel to that game's row, drawn
				// at the move-effect dummy's priority.
				moveEffect.Prepare(param.nowGameNum, authController.getAuthPartsPriority("NOW_SCORE_EFFECT_DUMMY"), DraveBex.AEScreens.User);
			}

			this.dispEntryStart();

			// 再生中データならゴール表示しておく
			if (isPlayData)
			{
				// Replayed data has no animated steps before the total, so the latest row and
				// total are drawn here without the flash.
				this.dispEntryNowScore();
				this.dispEntryTotalScore(false);
			}

			// 動画リワードを表示するのか
			if (this.isShowMovieCMWindow())
			{
				// The window is built now in its grey state, so it is already on screen during the
				// earlier steps; entryMovieCM only makes the button pushable.
				this.dispMovieCMWindow();
			}
		}

		// 開始初期化
		private void entryStart()
		{
			this.sequence = (int)FreeSequence.START;
			// One-second pause before the score light starts.
			this.manager.StartRestTime(1.0f);
		}

		// 開始更新
		private bool updateStart()
		{
			// 1秒待機
			if (manager.IsFinishRestTime())
			{
				return true;
			}
			return false;
		}

		// 開始終了
		private bool exitStart()
		{
			manager.SetNext(entryNowScore, updateNowScore, exitNowScore);
			return false;
		}

		// 今回得点表示初期化
		private void entryNowScore()
		{
			this.sequence = (int)FreeSequence.NOW_SCORE;
			// Without the move light the step logs an error, and updateNowScore then ends the step
			// at once.
			if (moveEffect != null)
			{
				moveEffect.Start();
			}
			else
			{
				string errMsg = "Error! : resultEffect is not ready.";
				writeLog(errMsg);
			}
		}

		// 今回得点表示更新
		private bool updateNowScore()
		{
			if (moveEffect == null)
			{
				return true;
			}

			// Waits until the light has finished travelling.
			if (!moveEffect.Update())
			{
				return false;
			}

			// 今回得点を表示して待機
			if (!nowScoreWaitFlag)
			{
				// Runs once: fills the latest row, then starts a one-second hold.
				dispEntryNowScore();
				manager.StartRestTime(1.0f);
				nowScoreWaitFlag = true;
			}

			if (manager.IsFinishRestTime())
			{
				return true;
			}

			return false;
		}

		// 今回得点表示終了
		private bool exitNowScore()
		{
			if (moveEffect != null)
			{
				// The light is not needed after this step.
				moveEffect.Dispose();
			}
			manager.SetNext(entryTotalScore, updateTotalScore, exitTotalScore);
			return false;
		}

		// 合計得点表示初期化
		private void entryTotalScore()
		{
			sequence = (int)FreeSequence.TOTAL_SCORE;
			// The hold is 15 seconds when the sheet ends after the total, and 1 second when the
			// border clear or the video window follows.
			float addTime = waitLastSec;
			if (this.isBorderClear() || this.isShowMovieCMWindow())
			{
				addTime = 1.0f;		// 次のシーケンスに移るので待ち時間短め
			}
			manager.StartRestTime(addTime);
			dispEntryTotalScore(true);
		}

		// 合計得点表示更新
		private bool updateTotalScore()
		{
			// Replayed data stays on the total; this step never finishes by itself.
			if (isPlayData)
			{
				return false;
			}

			if (manager.IsFinishRestTime())
			{
				return true;
			}
			return false;
		}

		// 合計得点表示終了
		private bool exitTotalScore()
		{
			if (this.isBorderClear() == true)		// WAVE2 ボーダークリア時の特別ムービー
			{
				manager.SetNext(entryBorderClear, updateBorderClear, exitBorderClear);
				return false;
			}
			if (this.isShowMovieCMWindow())         // 動画広告流すかどうか
			{
				manager.SetNext(entryMovieCM, updateMovieCM, exitMovieCM);
				return false;
			}
			return true;
		}

		// ボーダークリア初期化
		private void entryBorderClear()
		{
			sequence = (int)FreeSequence.BORDER_CLEAR;
			// updateBorderClear and onSkip find this movie by the same part name.
			AEPlayer movie = authController.requestAuthParts("GET_MJCHIP");
			movie.endTime = getMjChipAuthSec;                                                           // エンドは3.2秒で切る
			// Clears the monthly count text; entryScoreReset writes the new count afterwards.
			this.setTextLayer("LIMIT__TEXT", string.Empty);                                             // 成績の取得回数の表記を消しておく

			// SE再生登録
			seManager.Start(seDataGetMjChip, movie);
		}

		// ボーダークリア更新
		private bool updateBorderClear()
		{
			// SE再生
			seManager.Update();

			// The step ends once the movie part is gone or is no longer playing.
			AEPlayer obj = authController.getAuthPartsPlayer("GET_MJCHIP");
			if (obj == null)
			{
				return true;
			}

			if (obj.playState != AEU.PlayState.Playing)
			{
				return true;
			}
			return false;
		}

		// ボーダークリア終了
		private bool exitBorderClear()
		{
			manager.SetNext(entryGetMjChip, updateGetMjChip, exitGetMjChip);
			return false;
		}

		// 獲得雀チップ出現初期化
		private void entryGetMjChip()
		{
			sequence = (int)FreeSequence.GET_MJCHIP;
			// Holds the award for ten seconds before the score reset.
			manager.StartRestTime(waitGetMjChipSec);
			// The chip count comes from the border data; the display is drawn at the chip dummy's
			// priority.
			MJM.Item.TreasureMJChip data = new MJM.Item.TreasureMJChip(param.addChip, 0);
			this.getMjChipManager = new MJM.Item.Treasure.TreasureBoxDisp.InvisibleTreasureBoxDisp(MJM.Item.TreasureBoxKind.Special, data, authController.getAuthPartsPriority("MJCHIP_DUMMY"));
		}

		// 獲得雀チップ出現更新
		private bool updateGetMjChip()
		{
			if (getMjChipManager == null)
			{
				return true;
			}

			// 待機時間終了で終了
			if (manager.IsFinishRestTime())
			{
				return true;
			}

			return false;
		}

		// 獲得雀チップ出現終了
		private bool exitGetMjChip()
		{
			if (getMjChipManager != null)
			{
				getMjChipManager.Dispose();
			}
			manager.SetNext(entryScoreReset, updateScoreReset, exitScoreReset);
			return false;
		}

		// 成績リセット初期化
		private void entryScoreReset()
		{
			sequence = (int)FreeSequence.SCORE_RESET;
			// Shows the reset message for 15 seconds; after that the sheet ends.
			manager.StartRestTime(waitLastSec);

			// On the clear-limit path no earlier step drew the latest row or the total, so they
			// are drawn here.
			if (param.isClearLimit)                     // ボーダークリア回数超えている再生時
			{
				dispEntryNowScore();
				dispEntryTotalScore(false);
			}

			// The chip-award movie is no longer needed; on the clear-limit path it was never
			// requested.
			authController.destroyAuthParts("GET_MJCHIP");

			// 成績を0にする
			int getNum = param.nowClearNum;
			// The count after the reset is the stored clear count, or the full limit past it.
			// Example: count 2 and limit 3 shows 2/3 with the reset message; count 3 shows 3/3
			// with the monthly-limit message.
			if (param.isClearLimit)                     // ボーダークリア回数超えている再生時
			{
				getNum = param.borderClearLimit;
			}

			this.setGetLimitNum(getNum, param.borderClearLimit);        // 取得数と上限の表示
			// Clears the rows unless noResetFlag is set, which is always so on the clear-limit
			// path.
			scoreReset();

			// メッセージ表示
			string message = "ボーダーに到達したため\n成績をリセットしました";
			if (getNum >= param.borderClearLimit)
			{
				message = "今月の獲得回数上限に達しました";
			}
			int priority = authController.getAuthPartsPriority("MESSAGE_DUMMY");
			messageWindow = new MessageWindow(message, priority);
		}

		// 成績リセット更新
		private bool updateScoreReset()
		{
			if (manager.IsFinishRestTime())
			{
				return true;
			}

			return false;
		}

		// 成績リセット終了
		private bool exitScoreReset()
		{
			// メッセージ消去
			messageWindow.Dispose();
			// Nothing follows the reset, so the sheet ends here.
			return true;
		}

		// 成績取消動画リワード初期化
		private void entryMovieCM()
		{
			sequence = (int)FreeSequence.MOVIE_CM;

			// 入場時にウィンドウが作られていなければここで作る
			if (movieCMWindow == null)
			{
				// Built here only if onEntry did not already build it.
				this.dispMovieCMWindow();
			}

			// ボタンを押せるようにする
			enableMovieButton();
		}

		// 成績取消動画リワード更新
		private bool updateMovieCM()
		{
			// Callbacks change movieCMStatus; this method only reacts to it each frame.
			switch (movieCMStatus)
			{
				case MovieCMStatus.NOT_PLAYED:
					return false;	// まだ未再生

				case MovieCMStatus.CANNOT_PLAY:
					// A failed start becomes an error dialog and the status returns to NOT_PLAYED,
					// so it is handled once; the dialog's button then decides.
					this.createMovieErrorDialog("動画の再生に失敗しました", this.onPushVideoErrorMessageDialogButton);
					movieCMStatus = MovieCMStatus.NOT_PLAYED;			// エラーダイアログを出す
					return false;

				case MovieCMStatus.PLAYING:
					return false;		// 再生中

				case MovieCMStatus.PLAYED_SUCCESS:
				case MovieCMStatus.PLAYED_FAIL:
					return true;		// 再生完了したので終了
			}

			return true;
		}

		// 成績取消動画リワード終了
		private bool exitMovieCM()
		{
			// Clears the window, button and effect whether or not the ad ran; a push may already
			// have removed the button and window.
			if (messageWindow != null)
			{
				messageWindow.Dispose();
				messageWindow = null;
			}

			if (movieCMWindow != null)
			{
				movieCMWindow.Dispose();
				movieCMWindow = null;
			}

			if (moviePlayButton != null)
			{
				moviePlayButton.Dispose();
				moviePlayButton = null;
			}

			if (movieButtonEffect != null)
			{
				movieButtonEffect.Dispose();
				movieButtonEffect = null;
			}

			if (movieCMStatus == MovieCMStatus.PLAYED_SUCCESS)      // 見事視聴完了
			{
				manager.SetNext(entryScoreCancel, updateScoreCancel, exitScoreCancel);		// 成績取消リクエストへ
				return false;
			}

			return true;
		}

		// 成績取消しリクエスト初期化
		private void entryScoreCancel()
		{
			sequence = (int)FreeSequence.SCORE_CANCEL;

			// Skip is hidden while the request is out and shown again on success.
			MJM.SequenceAuthController.SkipManager.SetVisible(false);
			this.requestCancelFreeScore();			// 成績取消リクエスト投げる
		}

		// 成績取消しリクエスト更新
		private bool updateScoreCancel()
		{
			switch (isFinishedScoreCancelRequest)
			{
				case ScoreCancelStatus.NONE:
				case ScoreCancelStatus.REQUESTING:
					return false;

				case ScoreCancelStatus.SUCCESS:		// 成績削除完了
					// After success, waits out the 15-second hold started by the callback while
					// the cancel message is shown.
					if (manager.IsFinishRestTime())
					{
						return true;
					}
					break;

				case ScoreCancelStatus.FAIL:		// 失敗なので終了
					return true;
			}

			return false;
		}

		// 成績取消しリクエスト終了
		private bool exitScoreCancel()
		{
			if (messageWindow != null)
			{
				messageWindow.Dispose();
				messageWindow = null;
			}
			if (movieErrorMessageDialog != null)
			{
				movieErrorMessageDialog.Dispose();
				movieErrorMessageDialog = null;
			}
			if (scoreDeleteEffect != null)
			{
				scoreDeleteEffect.Dispose();
				scoreDeleteEffect = null;
			}
			return true;
		}

		/// <summary>
		/// テキストレイヤーへのテキストセットを集約(player引数省略可能)
		/// </summary>
		/// <param name="layerName">レイヤー名</param>
		/// <param name="text">設定する文字</param>
		/// <param name="color">設定するカラー</param>
		/// <param name="player">レイヤーを持つplayer</param>
		private void setTextLayer(string layerName, string text, System.Nullable<Color> color = null, AEPlayer player = null)
		{
			AEWidget.Footage.FontFootage fontLayer = null;
			// With no player given, the layer is looked up on the main sheet animation.
			if (player == null)
			{
				fontLayer = MainAuth.FindTextLayer(layerName);
			}
			else
			{
				fontLayer = player.FindTextLayer(layerName);
			}

			// A missing layer is ignored without error.
			if (fontLayer == null)
			{
				return;
			}

			// The layer keeps its colour unless one is passed.
			if (color != null)
			{
				fontLayer.FontColor = (Color)color;
			}
			fontLayer.Text = text;
			// Makes the layer visible every time text is set, even when the text is empty.
			fontLayer.Layer.videoActive = true;
		}

		/// <summary>
		/// 成績表示用
		/// </summary>
		/// <param name="layerName">レイヤー名</param>
		/// <param name="score">表示する得点</param>
		/// <param name="type">得点の表示状態</param>
		private void setScoreTextLayer(string layerName, float score, ScoreDispType type)
		{
			string text = string.Empty;
			Color color = Color.white;
			switch (type)
			{
				// Negative scores keep the minus colour and the sign from formatting; zero and
				// above get a plus sign and the plus colour. Example: 12.34 shows +12.3, -5 shows
				// -5.0, and 0 shows +0.0.
				case ScoreDispType.SCORE:
					color = ColorDefines.ScoreMinus;
					text = string.Format("{0:F1}", score);
					if (score >= 0.0f)
					{
						text = "+" + text;
						color = ColorDefines.ScorePlus;
					}
					break;
				case ScoreDispType.HYPHEN:
					// The dash and the blank are both drawn in white.
					text = "―";
					break;
				case ScoreDispType.BLANK:
				default:
					text = string.Empty;
					break;
			}
			this.setTextLayer(layerName, text, color);
		}

		// 成績をりせっと
		private void scoreReset()
		{
			// Runs at most once per sheet.
			if (noResetFlag)
			{
				return;
			}

			string layerName = string.Empty;
			// Renumbers rows 1 to 8 and dashes every score and the total, then removes the arrow
			// and both lights.
			for (int i = 0; i < dispGameNumMax; i++)
			{
				layerName = string.Format("SIAI{0:00}__TEXT", i + 1);
				setTextLayer(layerName, (i + 1).ToString());

				layerName = string.Format("SCORE{0:00}__TEXT", i + 1);
				this.setScoreTextLayer(layerName, 0.0f, ScoreDispType.HYPHEN);
			}
			this.setScoreTextLayer("SCORE_GOKEI__TEXT", 0.0f, ScoreDispType.HYPHEN);
			this.authController.destroyAuthParts("ARROW");
			this.authController.destroyAuthParts("GOKEI_LIGHT");
			this.authController.destroyAuthParts("SIAI_LIGHT");
			noResetFlag = true;
		}

		// 雀チップガチャでどこまで進んでいるか
		private FreeSequenceSub getSubSequence()
		{
			AEPlayer obj = authController.getAuthPartsPlayer("GET_MJCHIP");
			if (obj == null)
			{
				return FreeSequenceSub.MAX;                 // マーカーの外に行ってしまったらこの値に
			}

			float time = obj.currentTime;

			// Stays END when the movie time is past every marker, including __END__.
			FreeSequenceSub ret = FreeSequenceSub.END;

			// Finds the first marker still ahead of the movie time. Example: a time after SKIP01
			// but before SKIP02 gives GET_MJCHIP.
			for (int i = 0; i < (int)FreeSequenceSub.MAX; i++)
			{
				string key = subSequecneMarkerNames[i];
				if (time < this.authController.getMarkerTime(key))		// マーカーと比べて
				{
					ret = (FreeSequenceSub)i;
					break;
				}
			}

			return ret;
		}

		// ボーダー達成してるかどうか
		private bool isBorderClear()
		{
			// Replayed data and games past the monthly limit never count as a new clear.
			if (isPlayData || param.isClearLimit)
			{
				return false;
			}

			// Needs both enough games and a total at or above the border. Example: with
			// borderGameNum 5 and border 30.0, game 5 at 31.0 is a clear, but game 4 at 40.0 is
			// not.
			if (param.nowGameNum >= param.borderGameNum && param.afterSumScore >= param.border)
			{
				return true;
			}
			return false;
		}

		// 成績表示初期化
		private void dispEntryStart()
		{
			MainAuth.videoActive = true;

			// モード表記
			setTitle(mode);
			// 現在の成績表示
			int index = param.nowGameNum - dispGameNumMax;
			// Rows show the last eight games. Example: at game 10 the index starts at 2, so the
			// rows are labelled games 3 to 10; up to game 8 they start at 1.
			if (index < 0)
			{
				index = 0;
			}
			string layerName = string.Empty;
			for (var i = 0; i < dispGameNumMax; i++)
			{
				layerName = string.Format("SIAI{0:00}__TEXT", i + 1);
				setTextLayer(layerName, (index + 1).ToString());

				layerName = string.Format("SCORE{0:00}__TEXT", i + 1);
				ScoreDispType type = ScoreDispType.SCORE;
				// The latest game's row is left blank for dispEntryNowScore, and rows past the
				// played count show a dash. Example: at game 3, rows 1 and 2 show scores, row 3 is
				// blank, and rows 4 to 8 are dashed.
				if (index + 1 == param.nowGameNum)
				{
					type = ScoreDispType.BLANK;
				}
				if (i + 1 > param.nowGameNum)
				{
					type = ScoreDispType.HYPHEN;
				}
				// Scores are read from history by row position, not by game number.
				this.setScoreTextLayer(layerName, param.history[i], type);
				index++;
			}

			// 合計得点表示（最初は現在までの合計を出す）
			this.setScoreTextLayer("SCORE_GOKEI__TEXT", param.beforeSumScore, ScoreDispType.BLANK);

			// ボーダー表示
			string borderMessage = string.Format("{0:F1}", param.border);
			// The border always gets a plus sign: 30 shows +30.0.
			borderMessage = "+" + borderMessage;
			setTextLayer("CHIP_BORDER__TEXT", borderMessage);

			// 成績回数表記
			int getLimitCount = param.nowClearNum;
			// When this game clears the border, the first count shown is one less than the stored
			// count; entryScoreReset later shows the stored count.
			if (this.isBorderClear())
			{
				getLimitCount -= 1;
			}
			setGetLimitNum(getLimitCount, param.borderClearLimit);

			// 追加の雀チップ枚数
			int borderAddChip = param.borderAddChip;
			AEPlayer getGoldLayer = authController.requestAuthParts("GET_GOLD");
			// Picks the digit layer for the chip amount: under 10 uses 1keta, under 100 uses
			// 2keta, under 1000 uses 3keta, and anything else uses 4keta. Example: 250 shows
			// 3keta.
			string keta = "4keta";
			if (borderAddChip < 10)
			{
				keta = "1keta";
			}
			else
			if (borderAddChip < 100)
			{
				keta = "2keta";
			}
			else
			if (borderAddChip < 1000)
			{
				keta = "3keta";
			}
			else
			if (borderAddChip < 10000)
			{
				keta = "4keta";
			}
			DraveBex.AEFunctions.SetVisibleLayer(getGoldLayer, keta, true);
			// The amount text goes on the GET_GOLD part, not on the main sheet.
			setTextLayer("GET_GOLD__TEXT", borderAddChip.ToString(), null, getGoldLayer);
		}

		// 今回得点を表示
		private void dispEntryNowScore()
		{
			int index = param.nowGameNum;
			// With no game played there is no latest row to fill.
			if (index == 0)
			{
				return;
			}

			// Games past eight always fill the last row, as in dispEntryStart. Example: game 12
			// fills row 8 with history[7].
			if (index >= dispGameNumMax)
			{
				index = dispGameNumMax;
			}

			string layerName = string.Format("SCORE{0:00}__TEXT", index);
			this.setScoreTextLayer(layerName, param.history[index - 1], ScoreDispType.SCORE);

			// 光の演出
			if (!isPlayData && !param.isClearLimit)
			{
				// Row highlight, skipped for replayed data and for games past the clear limit.
				layerName = string.Format("SIAI_LIGHT{0:00}__POS", index);
				AEPlayer layer = authController.requestAuthParts("SIAI_LIGHT");
				authController.snapToAELayer(layer, layerName);
			}
		}

		// 光の演出
		private void requestFlashEffect(string tag, string snapLayerName)
		{
			// Places a HIKARI part on the given layer and plays a short system sound with no
			// delay.
			AEPlayer layer = authController.requestAuthParts("HIKARI", tag);
			authController.snapToAELayer(layer, snapLayerName);

			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_EFFECT_PIKI, SoundManager.SourceCategory.SE_2D, false, 0f, null);
		}

		// 合計得点を表示
		private void dispEntryTotalScore(bool flash)
		{
			// The total is always drawn; the light, arrow and flash appear only for a live result
			// within the clear limit.
			this.setScoreTextLayer("SCORE_GOKEI__TEXT", param.afterSumScore, ScoreDispType.SCORE);

			if (!isPlayData && !param.isClearLimit)
			{
				AEPlayer layer = null;

				// 光の演出
				string layerName = string.Format("GOKEI_LIGHT__POS");
				layer = authController.requestAuthParts("GOKEI_LIGHT");
				authController.snapToAELayer(layer, layerName);

				// 矢印の表示
				string arrowLayerName = "ARROW_EVEN";
				// The arrow compares totals before and after this game. Example: 20.0 then 25.5
				// shows ARROW_UP; equal totals show ARROW_EVEN.
				if (param.afterSumScore > param.beforeSumScore)
				{
					arrowLayerName = "ARROW_UP";
				}
				else
				if (param.afterSumScore < param.beforeSumScore)
				{
					arrowLayerName = "ARROW_DOWN";
				}
				layer = authController.requestAuthParts("ARROW");
				DraveBex.AEFunctions.SetVisibleLayer(layer, arrowLayerName, true);

				authController.snapToAELayer(layer, "ARROW__POS");

				// 光の演出
				if (flash)
				{
					// Only entryTotalScore asks for the flash.
					requestFlashEffect("TOTAL_SCORE", "SCORE_GOKEI__TEXT");
				}
			}
		}

		// モード表記初期化
		private void setTitle(GameMode mode)
		{
			// Exactly one title layer is shown for each listed mode, and none for any other mode.
			AE.ILayer freeLayer = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "TITLE_FREE");
			AE.ILayer danTonLayer = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "TITLE_DANI_TON");
			AE.ILayer dan3maLayer = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "TITLE_DANI_3MA");
			AE.ILayer danHanLayer = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "TITLE_DANI_HAN");
			AE.ILayer hidanTonLayer = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "TITLE_HIDANI_TON");
			AE.ILayer hidan3maLayer = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "TITLE_HIDANI_3MA");
			AE.ILayer hidanHanLayer = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "TITLE_HIDANI_HAN");

			bool isFreeLayer = false;
			bool isDanTonLayer = false;
			bool isDan3maLayer = false;
			bool isDanHanLayer = false;
			bool isHidanTonLayer = false;
			bool isHidan3maLayer = false;
			bool isHidanHanLayer = false;

			switch (mode)
			{
				// Both free modes share one title.
				case GameMode.FreeMulti4NinTonpu:
				case GameMode.FreeMulti3NinHanchan:
					isFreeLayer = true;
					break;
				case GameMode.OfficialDani3NinHanchan:
					isDan3maLayer = true;
					break;
				case GameMode.OfficialDani4NinTonpu:
					isDanTonLayer = true;
					break;
				case GameMode.OfficialDani4NinHanchan:
					isDanHanLayer = true;
					break;
				case GameMode.OfficialHighRank3NinHanchan:
					isHidan3maLayer = true;
					break;
				case GameMode.OfficialHighRank4NinTonpu:
					isHidanTonLayer = true;
					break;
				case GameMode.OfficialHighRank4NinHanchan:
					isHidanHanLayer = true;
					break;
				default:
					break;
			}
			authController.setVisibleLayer(freeLayer, isFreeLayer);
			authController.setVisibleLayer(danTonLayer, isDanTonLayer);
			authController.setVisibleLayer(dan3maLayer, isDan3maLayer);
			authController.setVisibleLayer(danHanLayer, isDanHanLayer);
			authController.setVisibleLayer(hidanTonLayer, isHidanTonLayer);
			authController.setVisibleLayer(hidan3maLayer, isHidan3maLayer);
			authController.setVisibleLayer(hidanHanLayer, isHidanHanLayer);
		}

		// 上限回数表示
		private void setGetLimitNum(int getNum, int getLimit)
		{
			// Shows count over limit, for example 1/3; official modes add a note after an
			// ideographic space.
			string message = string.Format("今月の獲得回数 {0}/{1}", getNum, getLimit);
			if (GameModeUtil.IsOfficial(mode))
			{
				message += "\u3000(公式モード共通)";
			}

			this.setTextLayer("LIMIT__TEXT", message);
		}

		#region 動画CM
		// 動画CMを表示するかどうか
		private bool isShowMovieCMWindow()
		{
			// Offered only for a live result within the clear limit and without a border clear,
			// when the ad handler is ready and the data carries a cancel key.
			if (isPlayData || param.isClearLimit || isBorderClear() || (!NoahVideoAdsUnity.NoahVideoAdsHandler.IsReady()) || param.scoreCancelKey == null)
			{
				return false;
			}

			int index = param.nowGameNum;
			if (index == 0)
			{
				return false;
			}

			if (index >= dispGameNumMax)
			{
				index = dispGameNumMax;
			}

			// Shown only when the latest game's score is negative. Example: at game 10, a
			// history[7] of -12.5 shows the window, but 0.0 does not.
			return (param.history[index - 1] < 0.0f);		// 今回の得点が0より小さい時だけ出す
		}

		// 動画CM用ウィンドウ表示
		private void dispMovieCMWindow()
		{
			// Same row clamp as dispEntryNowScore; with no game played, no window is built.
			int index = param.nowGameNum;
			if (index > 0)
			{
				if (index >= dispGameNumMax)
				{
					index = dispGameNumMax;
				}
			}
			else
			{
				return;
			}

			float minusScore = param.history[index - 1];

			// ウィンドウ表示
			movieCMWindow = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.RESULT.MOVIE_CM.CompList.MOVIE_CM_WIN, DraveBex.AEScreens.User);
			// The window sits at Base priority and loops until it is disposed.
			movieCMWindow.priority = (int)FreePriority.Base;
			movieCMWindow.videoActive = true;
			movieCMWindow.wrapMode = AEU.WrapMode.Loop;
			movieCMWindow.Play();

			// ウィンドウに今回得点表示
			this.setTextLayer("SCORE_MINUS__TEXT", string.Format("{0:F1}", minusScore), ColorDefines.ScoreMinus, movieCMWindow);
			// Only the minus text is used; the plus text layer is hidden.
			DraveBex.AEFunctions.FindLayer(movieCMWindow, "SCORE_PLUS__TEXT").videoActive = false;

			//----- 押すやつ適用
			moviePlayButton = new AEWidget.LoopPushGrayMarkerButton(DraveBex.FileSets.RESULT.MOVIE_CM.FileSet, DraveBex.FileSets.RESULT.MOVIE_CM.CompList.BUTTON_PLAY, (int)FreePriority.PartsStart, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User));
			// The push handler runs after the button's press animation ends.
			moviePlayButton.OnPushAnimEnded.AddEventListener(this.onPushedMoviePlayButton);			// 押したとき、処理を行うイベントを登録
			// The button stays grey until enableMovieButton runs in entryMovieCM.
			moviePlayButton.SetGray();																// ぐれー状態に
			DraveBex.AEFunctions.SnapToAELayer(movieCMWindow, "BUTTON_PLAY__POS", moviePlayButton.aeItem);
		}

		// ボタン見栄え用
		private void enableMovieButton()
		{
			// The effect plays once over the button's position.
			movieButtonEffect = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.RESULT.MOVIE_CM.CompList.BUTTON_PLAY_EFF, DraveBex.AEScreens.User);
			movieButtonEffect.priority = (int)FreePriority.PartsStart;
			movieButtonEffect.videoActive = true;
			movieButtonEffect.wrapMode = AEU.WrapMode.Once;
			DraveBex.AEFunctions.SnapToAELayer((movieCMWindow), "BUTTON_PLAY__POS", movieButtonEffect.transform);

			// Moves the button from its grey state to its looping state.
			moviePlayButton.SetLoop();
		}

		// 成績取り消し時に数字を変更
		private void dispCanceledAfterScore(float afterScore)
		{
			int index = param.nowGameNum;
			if (index > 0)
			{
				if (index >= dispGameNumMax)
				{
					index = dispGameNumMax;
				}
			}
			else
			{
				return;
			}

			// 成績取り消しのエフェクト
			scoreDeleteEffect = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.RESULT.MOVIE_CM.CompList.SIAI_X, DraveBex.AEScreens.User);
			// An X mark over the latest game's row, placed at the same spot as that row's light.
			scoreDeleteEffect.priority = (int)FreePriority.PartsStart;
			scoreDeleteEffect.videoActive = true;
			scoreDeleteEffect.wrapMode = AEU.WrapMode.Loop;
			string layerName = string.Format("SIAI_LIGHT{0:00}__POS", index);
			authController.snapToAELayer(scoreDeleteEffect, layerName);

			// 合計得点を変えて矢印をはずす
			this.setScoreTextLayer("SCORE_GOKEI__TEXT", afterScore, ScoreDispType.SCORE);
			// After a cancel, the arrow part shows the even arrow.
			AEPlayer layer = authController.requestAuthParts("ARROW");
			DraveBex.AEFunctions.SetVisibleLayer(layer, "ARROW_EVEN", true);
		}

		// 成績取消し
		private void requestCancelFreeScore()
		{
			// Set before the call, so updateScoreCancel keeps waiting until the callback answers.
			this.isFinishedScoreCancelRequest = ScoreCancelStatus.REQUESTING;

			string key = param.scoreCancelKey;

			// The key comes from the border data and was non-null when the window was offered.
			ApplicationServerAPI.RequestCancelFreeScore(key, onReceiveCancelFreeScore);
		}

		#region エラーメッセージ用ウィンドウ
		// エラーメッセージ用ウィンドウ
		private void createMovieErrorDialog(string message, AEWidget.Generic.EventHandler<MessageDialog.ButtonType> listener)
		{
			// An open dialog takes precedence: the new message and listener are dropped.
			if (this.movieErrorMessageDialog != null)
			{
				return;
			}

			// リトライ&終了ボタン付きダイアログ出す
			movieErrorMessageDialog = new MessageDialog(message
				, new MessageDialog.ButtonType[] { MessageDialog.ButtonType.Retry, MessageDialog.ButtonType.Exit }
				);
			// The listener runs once; each handler disposes the dialog and clears the field so a
			// later one can open.
			movieErrorMessageDialog.OnPush.AddOnceEventListener(listener);
		}
		#endregion
		#endregion

		#region イベント
		// 成績取消API
		private void onReceiveCancelFreeScore(bool success, HttpStatusCode statusCode, int afterTotalScore, string resultMessage)
		{
			// 成績取消成功なら
			if (success)
			{
				// The server total is an integer in tenths: 253 is shown as 25.3.
				this.isFinishedScoreCancelRequest = ScoreCancelStatus.SUCCESS;
				this.dispCanceledAfterScore(afterTotalScore / 10.0f);

				// 成績取消完了メッセージ出して成績リセットしてから終了
				int priority = authController.getAuthPartsPriority("MESSAGE_DUMMY");
				messageWindow = new MessageWindow(resultMessage, priority);
				// Skip returns, and onSkip ends the sheet in this state.
				SkipManager.SetVisible(true);

				// Starts the hold that updateScoreCancel waits out after success.
				manager.StartRestTime(waitLastSec);
			}
			else	// 失敗したのでエラーダイアログを出して、押した行動に応じて再リクエストか終了
			{
				// Missing or empty server text falls back to a default message.
				if (resultMessage == null || resultMessage.Length == 0)
				{
					resultMessage = "SCOREの削除に失敗しました";
				}

				createMovieErrorDialog(resultMessage, this.onPushCancelScoreErrorMessageDialogButton);
			}
		}

		private void onPushCancelScoreErrorMessageDialogButton(MessageDialog.ButtonType button)
		{
			// リトライならもっかいリクエスト
			switch (button)
			{
				case MessageDialog.ButtonType.Retry:
					// Retry sends the same key again and returns the status to REQUESTING.
					this.requestCancelFreeScore();
					break;

				case MessageDialog.ButtonType.Exit:			// 終了なら失敗扱い
				default:
					// Exit, or any other button, marks failure, which ends the cancel step.
					this.isFinishedScoreCancelRequest = ScoreCancelStatus.FAIL;
					break;
			}

			movieErrorMessageDialog.Dispose();
			movieErrorMessageDialog = null;
		}

		// 動画リワードAPI
		private void onVideoReward(bool success)
		{
			if (success)
			{
				// Reward received: updateMovieCM ends the step, and exitMovieCM then queues the
				// cancel request.
				movieCMStatus = MovieCMStatus.PLAYED_SUCCESS;
			}
			else
			{
				// A failed reward shows the retry-or-exit dialog.
				this.createMovieErrorDialog("動画リワードに失敗しました", this.onPushVideoErrorMessageDialogButton);
			}

		}

		// 動画再生ステータスの変更検知
		private void onVideoStatusChanged(NoahVideoAdsUnity.NoahVideoAds.VideoPlayState state)
		{
			// 動画再生の終了時にリワードが来ていなければ待つ
			if (state == NoahVideoAdsUnity.NoahVideoAds.VideoPlayState.Completed && movieCMStatus != MovieCMStatus.PLAYED_SUCCESS)
			{
				// The ad finished but no reward has arrived yet, so wait for a late callback
				// before showing an error.
				CoroutineBeh.StartCoroutine(this.waitVideoRewardCallback());
			}

			switch (state)
			{
				// 動画再生の開始
				case NoahVideoAdsUnity.NoahVideoAds.VideoPlayState.Playing:
					{
						// Scene music is muted while the ad plays and restored when it completes.
						SoundManager.beginMuteSceneBGM();
						break;
					}

				// 動画再生の終了
				case NoahVideoAdsUnity.NoahVideoAds.VideoPlayState.Completed:
					{
						SoundManager.endMuteSceneBGM();
						break;
					}
			}
		}

		private IEnumerator waitVideoRewardCallback()
		{
			yield return new WaitForSeconds(waitVideoAdsRewardCallbackSec);

			// If the sheet has already closed, no dialog is shown.
			if (IsFinish)							// 終わっていたら無視
			{
				yield break;
			}

			// Shows the dialog only if the reward still has not come; if another dialog is open,
			// createMovieErrorDialog drops this one.
			if (movieCMStatus != MovieCMStatus.PLAYED_SUCCESS)
			{
				createMovieErrorDialog("動画の再生に失敗しました", this.onPushVideoErrorMessageDialogButton);
			}
		}

		// 視聴開始ボタンを押したとき
		private void onPushedMoviePlayButton(object sender)
		{
			// 状態変えて、ボタンを消して、動画リワードを開始
			if (this.movieCMStatus == MovieCMStatus.NOT_PLAYED)
			{
				// Acts only from NOT_PLAYED, so repeated pushes start one ad; the window and
				// button are removed before it starts.
				moviePlayButton.Dispose();
				moviePlayButton = null;
				movieCMWindow.Dispose();
				movieCMWindow = null;

				this.startVideoAds();
			}
		}

		// 動画視聴を開始
		private void startVideoAds()
		{
			// 動画リワード開始
			if (NoahVideoAdsUnity.NoahVideoAdsHandler.StartVideoAds(this.onVideoReward, this.onVideoStatusChanged))
			{
				// The ad started, so skip is hidden while it plays.
				movieCMStatus = MovieCMStatus.PLAYING;
				MJM.SequenceAuthController.SkipManager.SetVisible(false);
			}
			else // 動画が再生できないので、動画の流れをやめる
			{
				// The ad did not start; updateMovieCM shows the cannot-play dialog on its next
				// call.
				movieCMStatus = MovieCMStatus.CANNOT_PLAY;
			}
		}

		// 動画視聴で開始できない時に表示するメッセージダイアログのボタンを押したとき
		private void onPushVideoErrorMessageDialogButton(MessageDialog.ButtonType button)
		{
			switch (button)
			{
				case MessageDialog.ButtonType.Retry:			// もっかい動画再生
					// Retry tries to start the ad again.
					this.startVideoAds();
					break;

				case MessageDialog.ButtonType.Exit:			// 失敗扱いにして終わらせる
				default:
					// Exit ends the video step without a score cancel.
					this.movieCMStatus = MovieCMStatus.PLAYED_FAIL;
					break;
			}

			movieErrorMessageDialog.Dispose();
			movieErrorMessageDialog = null;
		}
		#endregion
	}
}
