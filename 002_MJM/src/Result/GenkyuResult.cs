/*
 * Plays the result-screen animation in which genkyu pieces move between seats, driven by a
 * sequence manager with three stages: Start (a 1 second rest), GenKyuMove (timed moves each frame)
 * and End (a 5 second rest). The constructor picks the first loaded GENMV file set, configures the
 * auth controller, builds a list of MoveParam entries from the rank players and the
 * resultSoudatu/resultSoudatuSp data, and freezes a background player on its last frame. Each
 * MoveParam counts up from a negative delay: at zero its pieces leave the start seat, and at
 * AddTime they arrive at the end seat. The genNum array holds the running count per seat and is
 * pushed to the avatars' chip text and to the COUNTn__TEXT layers. A skip jumps to End, or
 * finishes at once when End is already running.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using AEU = DraveBex;
using MJM.SequenceAuthController;
using Sound;

namespace Result
{
	class GenkyuResult : SequenceAuthController
	{
		public GenkyuResult(ResultParam resultParam,
							ResultAvatarDisplay[] avatars,
							bool skipEnable)
			: base(skipEnable)
		{
			this.resultParam = resultParam;
			this.avatars = avatars;

			// If none of the four colour variants is loaded there is nothing to play, so the
			// sequence is marked finished and returns before the auth setup, the move list or the
			// background player are created.
			AEAuthFileSet fileSet = this.getLoadedFileSet();
			if (fileSet == null)
			{
				this.IsFinish = true;
				return;

			}

			// 演出にかかわる設定
			this.authController.setAuthParams(fileSet,
											  this.mainAuthParam,
											  this.partsAuthParams,
											  3,
											  null,
											  false,
											  null);

			// 源九郎移動パラメータをつくっておく
			this.genMoveActions = this.getMoveParams(resultParam.ClientParamAccessor.rankPlayers,
													 resultParam.highDaniEvent.resultSoudatu,
													 resultParam.highDaniEvent.resultSoudatuSp);

			// Every seat's count starts at zero; OnEntry shows these zeros and updateGenkyuMove
			// changes them as moves start and land.
			for (int i = 0; i < this.genNum.Length; i++)
			{
				this.genNum[i] = 0;
			}

			// シーケンスマネージャ
			this.manager.SetNext(this.entryStart,
								 this.manager.IsFinishRestTime,
								 this.exitStart);	// 開始へ

			// The background ranking sequence is shown frozen: ClampForever holds the last frame,
			// Seek jumps to endTime and Pause stops playback there.
			this.bgPlayer = AEU.AEItemCreator.CreateAEPlayar(AEU.FileSets.RESULT.RANKING.CompList.MAIN_SEQUENCE,
															 AEU.AEScreens.User);
			this.bgPlayer.wrapMode = DraveBex.WrapMode.ClampForever;
			this.bgPlayer.priority = (int)Priority.Base;
			this.bgPlayer.Seek(this.bgPlayer.endTime);	/* 最終フレームを表示 */
			this.bgPlayer.Pause();	/* 再生を止める */
		}

		/// <summary>
		/// The base class is disposed first, then the background player; the null check covers the
		/// early return in the constructor, where bgPlayer is never created.
		/// </summary>
		public override void Dispose()
		{

			base.Dispose();

			if (this.bgPlayer != null)
			{
				AEU.AEItemCreator.DestroyAEPlayer(this.bgPlayer);
				this.bgPlayer = null;
			}
		}

		/// <summary>
		/// Sets the starting display for every seat before any move runs.
		/// </summary>
		public override void OnEntry()
		{

			base.OnEntry();

			// シーケンス専用のオートディスポーザプレイヤはポーズ状態
			this.authController.authPlayer.Pause();

			// 初期源九郎数と初期カウント
			AEU.AEFunctions.SetVisibleLayer(this.authController.authPlayer, string.Empty, true);
			// With resultSoudatu present only flagged seats show a zero chip count and the others
			// show rank only; without it every seat shows zero.
			HighDaniEvent.ResultSoudatu soudatu = this.resultParam.highDaniEvent.resultSoudatu;
			for (ResultSeatType seat = ResultSeatType.JICHA; seat < ResultSeatType.TYPE_MAX; seat++)
			{
				if (soudatu != null)
				{
					// soudatuがある（対象者である）場合には0赤源九郎表示
					if (soudatu.flag[(int)seat])
					{
						this.setGenNum(0, seat);
					}
					else
					{
						// 対象外なら赤源九郎は表示しない
						this.setRankOnly(seat);
					}
				}
				else
				{
					// 対局終了なら全員0赤源九郎
					this.setGenNum(0, seat);
				}

				// Passing 0 clears and hides each seat's COUNT text, whatever branch was taken
				// above.
				this.setGenCount(0, seat);
			}
		}

		/// <summary>
		/// All work done each frame goes through the sequence manager and the entry/update/exit
		/// trio it currently holds.
		/// </summary>
		public override void OnUpdate()
		{
			this.onUpdateSequenceManager();
		}

		public override void OnExit()
		{

			base.OnExit();
		}

		/// <summary>
		/// Appends both soudatu records and then one line per planned move to the debug text before
		/// the base output.
		/// </summary>
		protected override void debugDisp()
		{

			if (this.resultParam.highDaniEvent != null)
			{
				if (this.resultParam.highDaniEvent.resultSoudatu != null)
				{
					this.debugMessage += this.resultParam.highDaniEvent.resultSoudatu.ToString();
					this.debugMessage += "\n";
				}

				if (this.resultParam.highDaniEvent.resultSoudatuSp != null)
				{
					this.debugMessage += this.resultParam.highDaniEvent.resultSoudatuSp.ToString();
					this.debugMessage += "\n";
				}
			}
			
			if (this.genMoveActions != null)
			{
				foreach (MoveParam mp in this.genMoveActions)
				{
					this.debugMessage += mp.ToString();
					this.debugMessage += "\n";
				}
			}
			else
			{
				this.debugMessage += "param is null";
			}

			base.debugDisp();
		}

		/// <summary>
		/// Ignored once finished or before the manager's first update.
		/// </summary>
		protected override void onSkip(System.Object sender)
		{
			// 初回更新前はskipされない
			if (this.IsFinish || this.manager.Wait1stUpdate())
			{
				return;
			}

			// スキップは終了へ
			switch ((Sequence)this.sequence)
			{
				// From Start or GenKyuMove a skip switches to the End stage with its 5 second
				// rest; moves that have not yet started or landed are left as they are.
				case Sequence.Start:
				case Sequence.GenKyuMove:
					this.manager.SetNext(this.entryEnd,
										 this.manager.IsFinishRestTime,
										 this.exitEnd);
					break;
				// A skip during End finishes the sequence without waiting out the rest.
				case Sequence.End:
				default:
					this.IsFinish = true;
					break;
			}
		}

#region シーケンス制御

		// 開始シーケンス
		private void entryStart()
		{
			// シーケンス番号
			this.sequence = (int)Sequence.Start;

			// 休止開始時間
			this.manager.StartRestTime(1.0f);
		}

		/// <summary>
		/// Chains the Start stage into the move stage.
		/// </summary>
		private bool exitStart()
		{
			// 次シーケンスを設定
			this.manager.SetNext(this.entryGenkyuMove,
								 this.updateGenkyuMove,
								 this.exitGenkyuMove);	// 源九郎移動へ

			return false;
		}

		// 源九郎移動シーケンス
		private void entryGenkyuMove()
		{
			// シーケンス番号
			this.sequence = (int)Sequence.GenKyuMove;
		}

		/// <summary>
		/// Advances every move's timer and fires its start and landing once each. Example with two
		/// single moves at delays 0 and 1.5: the first leaves at t=0 and lands at t=1.5, the second
		/// leaves at 1.5 and lands at 3.0. The stage reports true on the frame when every move has
		/// landed; an empty list reports true on the first update, since Count and endNum are both
		/// 0.
		/// </summary>
		private bool updateGenkyuMove()
		{
			// 時間更新
			foreach (MoveParam mp in this.genMoveActions)
			{
				// ActTime began at minus the delay, so it reaches 0 exactly Delay seconds into
				// this stage.
				mp.ActTime += Time.deltaTime;

				// 開始済み
				if (mp.ActTime >= 0.0f && !mp.StartFlag)
				{
					// -----------------------------------------------------
					// タグ名はMV1_3, MV1_3_Wで固定（動く方向で決める）
					string preCompName = string.Format("MV{0}_{1}",
													   (int)mp.StartSeat,
													   (int)mp.EndSeat);

					// -----------------------------------------------------
					// P:何も重なっていない
					// W:重なっている
					string tagName;
					// The layer name is built from the seat numbers, e.g. StartSeat 1 and EndSeat
					// 3 give "MV1_3", and "MV1_3_W" for a double move.
					AEU.AEPlayer moveAEP = null;
					// GenNum 1 requests the TAGn part with a 3.0 s end time; GenNum 2 requests
					// TAGn_W, appends _W to the layer name and uses 3.5 s. Any other count
					// requests no part, so no layer is shown, but the counts and sounds below
					// still change.
					switch (mp.GenNum)
					{
						case 1:
							tagName = string.Format("TAG{0}", this.moveNum);
							moveAEP = this.authController.requestAuthParts("GENKYU_MOVE",
																		   tagName, SnapMode.None);
							moveAEP.endTime = 3.0f;
							break;
						case 2:
							preCompName += "_W";
							tagName = string.Format("TAG{0}_W", this.moveNum);
							moveAEP = this.authController.requestAuthParts("GENKYU_MOVE",
																		   tagName, SnapMode.None);
							moveAEP.endTime = 3.5f;
							break;
						default: break;
					}

					// ポストコンポを表示
					if (moveAEP != null)
					{
						AEU.AEFunctions.SetVisibleLayer(moveAEP.composition, preCompName, true);
					}

					// 数字を減らす
					this.genNum[(int)mp.StartSeat] -= mp.GenNum;
					// The start seat loses its pieces as soon as the move starts; the end seat
					// gains them only at AddTime, so in between the pieces are counted at neither
					// seat.
					this.setGenNum(this.genNum[(int)mp.StartSeat], mp.StartSeat);

					// 移動音
					SoundManager.requestSceneSE(SoundDefines.RESUTL_SE_SOUDATU_BALL_FLOW,
												SoundManager.SourceCategory.SE_2D,
												false,
												0.0f);
					SoundManager.requestSceneSE(SoundDefines.RESUTL_SE_SOUDATU_BALL_MOVE,
												SoundManager.SourceCategory.SE_2D,
												false,
												1.0f);
					
					// 2回目
					if (mp.GenNum == 2)
					{
						// A double move repeats the pair of sounds: flow at 0.5 s and move at
						// genMoveChainDelay (1.5 s), after the first flow at 0 and move at 1.0 s.
						SoundManager.requestSceneSE(SoundDefines.RESUTL_SE_SOUDATU_BALL_FLOW,
												SoundManager.SourceCategory.SE_2D,
												false,
												0.5f);
						SoundManager.requestSceneSE(SoundDefines.RESUTL_SE_SOUDATU_BALL_MOVE,
													SoundManager.SourceCategory.SE_2D,
													false,
													genMoveChainDelay);
					}
					
					// StartFlag keeps the start block to a single run per move.
					mp.StartFlag = true;
				}
				// 追加時間
				if (mp.ActTime >= mp.AddTime && !mp.AddFlag)
				{
					// 数字を増やす
					this.genNum[(int)mp.EndSeat] += mp.GenNum;
					// Both blocks sit in the same iteration, so one large deltaTime that crosses
					// both 0 and AddTime starts and lands a move in the same frame.
					this.setGenNum(this.genNum[(int)mp.EndSeat], mp.EndSeat);

					// カウントを更新するフラグ
					if (mp.CountFlag)
					{
						// The xN text changes only for moves with CountFlag (those made by
						// CreateMove1) and only once the end seat holds at least 2; e.g. a seat at
						// 1 that receives a single piece goes to 2 and shows "x2", while a seat
						// going from 0 to 1 keeps its text hidden.
						if (this.genNum[(int)mp.EndSeat] >= 2)
						{
							this.setGenCount(this.genNum[(int)mp.EndSeat], mp.EndSeat);
						}
					}

					// 到着音
					SoundManager.requestSceneSE(SoundDefines.RESUTL_SE_SEKIBNA_BALL_IN,
												SoundManager.SourceCategory.SE_2D,
												false,
												0.0f);
					// 追加の到着音
					if (mp.GenNum == 2)
					{
						// A double move plays a second arrival sound 0.5 s after the first.
						SoundManager.requestSceneSE(SoundDefines.RESUTL_SE_SEKIBNA_BALL_IN,
													SoundManager.SourceCategory.SE_2D,
													false,
													0.5f);
					}

					// AddFlag keeps the landing to a single run per move and is what the
					// completion count below checks.
					mp.AddFlag = true;
				}
			}
			
			// 全て追加されたかチェック
			int endNum = 0;
			{
				foreach (MoveParam mp in genMoveActions)
				{
					if (mp.AddFlag)
					{
						endNum++;
					}
				}
			}

			// The stage ends only when the number of landed moves equals the list size.
			if (genMoveActions.Count == endNum)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Chains the move stage into the End stage.
		/// </summary>
		private bool exitGenkyuMove()
		{
			// 次シーケンスを設定
			this.manager.SetNext(this.entryEnd,
								 this.manager.IsFinishRestTime,
								 this.exitEnd);	// 終了へ

		    return false;
		}

		// 終了シーケンス
		private void entryEnd()
		{
			// 終了状態
			this.sequence = (int)Sequence.End;

			// 5秒休止
			this.manager.StartRestTime(5.0f);
		}

		/// <summary>
		/// The only exit that returns true; exitStart and exitGenkyuMove return false after
		/// chaining the next stage.
		/// </summary>
		private bool exitEnd()
		{
			return true;
		}

#endregion

#region 源九郎スコア表示

		/// <summary>
		/// Avatar slots may be null, in which case the seat is skipped; otherwise the count goes to
		/// the avatar's chip text.
		/// </summary>
		private void setGenNum(int genNum, ResultSeatType seat)
		{
			ResultAvatarDisplay disp = this.avatars[(int)seat];
			if (disp == null)
			{
				return;
			}

			disp.SetChip(genNum);
		}

		/// <summary>
		/// Used in OnEntry for seats not flagged in resultSoudatu, instead of showing a chip count.
		/// </summary>
		private void setRankOnly(ResultSeatType seat)
		{
			ResultAvatarDisplay disp = this.avatars[(int)seat];
			if (disp == null)
			{
				return;
			}

			disp.RankOnly();
		}

		/// <summary>
		/// Writes to the auth player's COUNT{seat}__TEXT layer, e.g. seat 2 uses "COUNT2__TEXT",
		/// which is separate from the genkyu animation layers.
		/// </summary>
		private void setGenCount(int genNum, ResultSeatType seat)
		{
			// 源九郎アニメーションとは異なるレイヤが操作される
			string namePlayer = string.Format("COUNT{0}__TEXT", (int)seat);
			// The lookup result is used without a null check, so the layer must exist for every
			// seat passed in.
			AEWidget.Footage.FontFootage ff = this.authController.authPlayer.FindTextLayer(namePlayer);

			// カウント表示
			if (genNum > 0)
			{
				// A positive count shows "x3" style text in the SCORE_PLUS font; zero or below
				// clears and hides the layer.
				ff.BitmapFont = MJM.Font.BitmapFont.SCORE_PLUS;
				ff.Text = string.Format("x{0}", genNum);
				ff.Layer.videoActive = true;
			}
			else
			{
				ff.Text = string.Empty;
				ff.Layer.videoActive = false;
			}
		}

		/// <summary>
		/// Builds the ordered move list with cumulative start delays. Example: rankDiffGen 2 and
		/// rankGen {1, 1} give last-to-top moves at 0 and 1.5, a 4th-to-1st move at 3.0, then a 2.0
		/// s gap, so the 3rd-to-2nd move starts at 6.5. If SetRankDiffInfo fails the list is empty,
		/// and the move stage ends on its first update.
		/// </summary>
		private List<MoveParam> getMoveParams(RankPlayer[] rankPlayers,
											  HighDaniEvent.ResultSoudatu soudatu,
											  HighDaniEvent.ResultSoudatuSp soudatuSp)
		{
			List<MoveParam> moveParams = new List<MoveParam>();

			// ランク差情報
			HighDaniEvent.RankDiffInfo rankDiffInfo = new HighDaniEvent.RankDiffInfo();
			if ( !rankDiffInfo.SetRankDiffInfo(rankPlayers, soudatu) )
			{
				// ランク差情報を作れない場合は移動なし
				return moveParams;
			}

			// シーケンス開始からのディレイ
			float baseDelay = 0.0f;

			// 最下位から首位へ移動
			if (soudatu != null)
			{
				// All moves here are single-piece (CreateMove1), so each lands 1.5 s after it
				// starts and updates the count text.
				for (ushort i = 0;i < soudatu.rankDiffGen;i++)
				{
					moveParams.Add( MoveParam.CreateMove1(rankDiffInfo.RankToSeat[rankDiffInfo.LastRank],
														  rankDiffInfo.RankToSeat[rankDiffInfo.TopRank],
														  baseDelay) );

					// 前の移動から数秒後に次の移動
					baseDelay += genMoveChainDelay;
				}
			}

			// 4着から1着へ移動
			if (soudatuSp != null)
			{
				for (ushort i = 0;i < soudatuSp.rankGen[0];i++)
				{
					moveParams.Add( MoveParam.CreateMove1(rankDiffInfo.RankToSeat[ResultRankType.RANK_4TH],
														  rankDiffInfo.RankToSeat[ResultRankType.RANK_1ST],
														  baseDelay) );

					// 前の移動から数秒後に次の移動
					baseDelay += genMoveChainDelay;
				}

				// 1回目の移動と2回目の移動を分けるために多少のインターバルをとる
				baseDelay += 2.0f;

				// 3着から2着へ移動
				for (ushort i = 0;i < soudatuSp.rankGen[1];i++)
				{
					moveParams.Add( MoveParam.CreateMove1(rankDiffInfo.RankToSeat[ResultRankType.RANK_3RD],
														  rankDiffInfo.RankToSeat[ResultRankType.RANK_2ND],
														  baseDelay) );

					// 前の移動から数秒後に次の移動
					baseDelay += genMoveChainDelay;
				}
			}

			return moveParams;
		}

#endregion

		/// <summary>
		/// Checks BLUE, RED, PURPLE, then GOLD and returns the first loaded set, so if more than
		/// one is loaded the earlier one in this order wins; null if none is loaded.
		/// </summary>
		private AEAuthFileSet getLoadedFileSet()
		{
			if (DraveBex.FileSets.RESULT.GENMV_BLUE.IsLoaded)
			{
				return DraveBex.FileSets.RESULT.GENMV_BLUE.FileSet;
			}
			else if (DraveBex.FileSets.RESULT.GENMV_RED.IsLoaded)
			{
				return DraveBex.FileSets.RESULT.GENMV_RED.FileSet;
			}
			else if (DraveBex.FileSets.RESULT.GENMV_PURPLE.IsLoaded)
			{
				return DraveBex.FileSets.RESULT.GENMV_PURPLE.FileSet;
			}
			else if (DraveBex.FileSets.RESULT.GENMV_GOLD.IsLoaded)
			{
				return DraveBex.FileSets.RESULT.GENMV_GOLD.FileSet;
			}
			else
			{
				return null;
			}
		}

#region データメンバ

		// クラスのプライオリティ
		public enum Priority
		{
			/// <summary>
			/// Base is the background player's priority; mainAuthParam passes 100, the same value
			/// as MainAuth, as a literal.
			/// </summary>
			Base		= 2,
			PartsStart	= 3,
			MainAuth	= 100,
		}

		// シーケンス一覧（番号を割り当てるために必要）
		public enum Sequence
		{
			/// <summary>
			/// The values are stored in the int sequence field and cast back in onSkip to choose
			/// the skip behaviour.
			/// </summary>
			Start		= 0,
			GenKyuMove	= 1,
			End			= 2,
		}

		// 移動回数
		private int moveNum;

		/// <summary>
		/// One running count per seat, indexed by (int)ResultSeatType.
		/// </summary>
		private int[] genNum = new int[(int)ResultSeatType.TYPE_MAX];
		
		/// <summary>
		/// One timed transfer of GenNum pieces from StartSeat to EndSeat, with the flags marking
		/// whether its start and landing have already run.
		/// </summary>
		private class MoveParam
		{
			public ResultSeatType	StartSeat;
			public ResultSeatType	EndSeat;
			public int				GenNum;
			public float			Delay;
			public float			AddTime;
			public float			ActTime;
			public bool				StartFlag;
			public bool				AddFlag;
			public bool				CountFlag;	// カウントを更新するフラグ

			public MoveParam(ResultSeatType startSeat,
							 ResultSeatType endSeat,
							 int genNum,
							 float delay,
							 float addTime,
							 bool countFlag)
			{
				this.StartSeat = startSeat;
				this.EndSeat = endSeat;
				this.GenNum = genNum;
				this.Delay = delay;
				// Starting below zero delays the move's start, e.g. Delay 3.0 gives ActTime -3.0.
				this.ActTime = -Delay;
				this.AddTime = addTime;
				this.CountFlag = countFlag;
			}

			public override string ToString()
			{
				// The fourth value printed is the current ActTime, followed by the delay and add
				// time.
				return string.Format("{0} -> {1}, gen:{2} {3} (delay:{4}, addTime:{5})",
									 this.StartSeat.ToString(),
									 this.EndSeat.ToString(),
									 this.GenNum,
									 this.ActTime,
									 this.Delay, this.AddTime);
			}

			#region Createsのラッパー関数

			/// <summary>
			/// Single piece that lands 1.5 s after it starts and may update the count text.
			/// </summary>
			public static MoveParam CreateMove1(ResultSeatType start, ResultSeatType end, float delay)
			{
				return new MoveParam(start, end, 1, delay, genMoveAddTime, true);
			}

			/// <summary>
			/// Double piece with the same 1.5 s landing time that never updates the count text.
			/// </summary>
			public static MoveParam CreateMove2(ResultSeatType start, ResultSeatType end, float delay)
			{
				return new MoveParam(start, end, 2, delay, genMoveWAddTime, false);
			}

			#endregion
		}

		// 源九郎移動パラメータ
		private List<MoveParam> genMoveActions;

		// 前の移動移動から何秒後に次の移動を始めるか。
		private const float genMoveDelay = 2.0f;
		/// <summary>
		/// Gap between the starts of consecutive moves in getMoveParams, and the delay of the
		/// second move sound for a double move.
		/// </summary>
		private const float genMoveChainDelay = 1.5f;
		// 重ならない源九郎の表示時間。
		private const float genMoveAddTime = 1.5f;
		// 重なる源九郎の表示時間。
		private const float genMoveWAddTime = 1.5f;
		
		MJM.SequenceAuthController.AuthParam mainAuthParam
			= new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", 100, AEU.WrapMode.ClampForever, false, false);
		
		/// <summary>
		/// Eight identical GENKYU_MOVE part slots handed to setAuthParams in the constructor.
		/// </summary>
		MJM.SequenceAuthController.AuthParam[] partsAuthParams = new[] 
		{
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false),
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false),
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false),
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false),
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false),
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false),
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false),
			new MJM.SequenceAuthController.AuthParam("GENKYU_MOVE", AEU.WrapMode.ClampForever, false, false)
		};
		
		/// <summary>
		/// Supplied by the caller; avatars is indexed by seat and its entries may be null.
		/// </summary>
		private ResultParam resultParam;
		private ResultAvatarDisplay[] avatars;

		/// <summary>
		/// Owned here and destroyed in Dispose.
		/// </summary>
		private AEU.AEPlayer bgPlayer;

#endregion
	}
}
