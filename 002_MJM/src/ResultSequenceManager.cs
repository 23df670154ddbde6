/*
 * Drives the result screen as a chain of sequence steps, starting with EntryResultSequence. start
 * fills in result parameters, the avatar and load managers, and on a recovered result the player's
 * prior dani level. MakeSequenceQueue copies the flags from ResultSequenceInfo into the static
 * client parameters and builds the ordered queue of steps. Steps such as DaniBonusResultSequence
 * take their successor by dequeuing from sequenceQueue, so the order of enqueueing is the order of
 * play. The ranking background, avatars and result parameters are shared state that steps reach
 * through this manager.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM;
using MJM.Sequence;
using MJM.Event.TreasureChance;
using MJM.Network.Playdata;
using AEWidget.Footage;
using BribeVex;


class ResultSequenceManager : SequenceManager<ResultSequenceManager>
{	
	public Result.ResultParam resultParam;
	public Result.ResultAvatarManager avatarManager;
	public Result.ResultLoadManager.ResultLoadManager loadManager;
	public TreasureChanceDisplay tcResultDisplay;
	public Result.ResultRankBgDisplay rankBG;

	public Queue<SequenceBase<ResultSequenceManager>> sequenceQueue;

	/// <summary>
	/// Defaults to Menu until another scene is set through exitSceneName.
	/// </summary>
	private SceneName _exitSceneName = SceneName.Menu;

	public SceneName exitSceneName
	{
		get { return _exitSceneName;}
		set { _exitSceneName = value;}
	}

	protected override void start()
	{
		// Without a preset resultParam, a new one is made and switched to its debug display
		// function.
		if(resultParam == null)
		{
			resultParam = new Result.ResultParam();
			resultParam.SetDebugDispFunc();
		}

		avatarManager = new Result.ResultAvatarManager();
		loadManager = new Result.ResultLoadManager.ResultLoadManager();

		// On a recovered result, the dani level read back from SpAPI is stored as the level before
		// the game.
		if (SpAPI.IsRecoveryResult())
		{
			DaniLevel daniLevel = (DaniLevel)SpAPI.GetMyDaniFromVSPL();
			resultParam.ClientParamAccessor.beforePlayerDaniLevel = daniLevel;
		}
	}

	protected override void onDestroy()
	{
		DisposeRankingBG();
	}

	protected override SequenceBase<ResultSequenceManager> CreateInitialSequence()
	{
		return new Result.EntryResultSequence(this);
	}

	/// <summary>
	/// Does nothing while IsPopBox reports true; otherwise it cancels the pop box and calls
	/// DispIconResult with false.
	/// </summary>
	public void CancelIcon()
	{
		if(Game.GameCardItemDisplay.IsPopBox()) return;

		Game.GameCardItemDisplay.CancelPopBox();
		Game.GameCardItemDisplay.DispIconResult(false);
	}

	/// <summary>
	/// The background lives in rankBG until DisposeRankingBG, which is also run from onDestroy.
	/// </summary>
	public void RequestRankingBG()
	{
		rankBG = new Result.ResultRankBgDisplay();
	}

	public void DisposeRankingBG()
	{
		// Clearing the field after Dispose makes a second call, or a call with no background, do
		// nothing.
		if(rankBG != null)
		{
			rankBG.Dispose();
			rankBG = null;
		}
	}

	/// <summary>
	/// Sets videoActive on each avatar's SCORE__TEXT layer to in_flag; a null avatar, one without a
	/// RankPlayer, or one without that layer is skipped.
	/// </summary>
	public void SetAvatarScoreDispFlag(bool in_flag)
	{
		foreach (Result.ResultAvatarDisplay avatar in avatarManager.AvatarDisplay)
		{
			if (avatar == null)
				continue;
			if (avatar.RankPlayer == null)
				continue;

			FontFootage scoreText = avatar.RankPlayer.FindTextLayer("SCORE__TEXT");
			if (scoreText == null)
				continue;

			scoreText.Layer.videoActive = in_flag;
		}
	}

	/// <summary>
	/// Each optional stage is followed by a ResultMessageSequence for the point after it, queued
	/// even when the stage itself is not. For example, with only isChip set, the queue opens with
	/// the AfterRank, AfterGenkyu, AfterDoubleUp and AfterIkkyoku messages, then
	/// ChipResultSequence, then the AfterChip message.
	/// </summary>
	public static Queue<SequenceBase<ResultSequenceManager>> MakeSequenceQueue(ResultSequenceManager manager)
	{
		Queue<SequenceBase<ResultSequenceManager>> queue = new Queue<SequenceBase<ResultSequenceManager>>();
		Result.SequenceInfo info = Result.ResultSequenceInfo.GetInfo();

		// The card item display is prepared before any flag is copied or step is queued.
		Game.GameCardItemDisplay.PrepareResult();

		// These flags go into static client parameters read beyond this method. isNetwork is
		// worked out from the mode, while isHighDani and isDaniBonus are not copied and only
		// choose steps below.
		Result.ResultParam.clientParam.mode = info.mode;
		Result.ResultParam.clientParam.isNetwork = GameModeUtil.IsMultiPlay(info.mode);
		Result.ResultParam.clientParam.isSoudatsuResult = info.isSoudatsu;
		Result.ResultParam.clientParam.isDoubleUpResult = info.isDoubleUp;
		Result.ResultParam.clientParam.isIkkyokuResult = info.isIkkyoku;
		Result.ResultParam.clientParam.isMjChipResult = info.isChip;
		Result.ResultParam.clientParam.isDaniResult = info.isDani;
		Result.ResultParam.clientParam.isFreeResult = info.isScore;
		Result.ResultParam.clientParam.isCardResult = info.isCard;
		Result.ResultParam.clientParam.isMileageResult = info.isMileage;
		Result.ResultParam.clientParam.isEventResult = info.isEvent;
		Result.ResultParam.clientParam.isSpecialModeResult = info.isSpMode;
		Result.ResultParam.clientParam.isLeagueResult = info.isLeague;
		Result.ResultParam.clientParam.isTournamentResult = info.isTournament;

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterRankResult, manager));

		if (info.isSoudatsu)
			queue.Enqueue(new Result.GenkyuResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterGenkyuResult, manager));

		if (info.isDoubleUp)
			queue.Enqueue(new Result.DoubleUpResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterDoubleUpResult, manager));

		if (info.isIkkyoku)
			queue.Enqueue(new Result.IkkyokuResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterIkkyokuResult, manager));

		if (info.isChip)
			queue.Enqueue(new Result.ChipResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterChipResult, manager));

		// isEvent also queues EventResultSequence further down, so an event result adds two
		// separate steps.
		if (info.isEvent)
			queue.Enqueue(new Result.TreasureChanceResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterTreasureChanceResult, manager));

		// The ranking background is erased in every queue, after the treasure chance stage and
		// before the dani stages.
		queue.Enqueue(new Result.EraseRankingBGSequence(manager));

		// Either dani flag queues the same DaniResultSequence.
		if (info.isDani || info.isHighDani)
			queue.Enqueue(new Result.DaniResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterDaniResult, manager));

		if (info.isDaniBonus)
			queue.Enqueue(new Result.DaniBonusResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterDaniBonusResult, manager));

		// LoadDataMiddleSequence is always queued, between the dani bonus stage and the score
		// stage.
		queue.Enqueue(new Result.LoadDataMiddleSequence(manager));

		if (info.isScore)
			queue.Enqueue(new Result.ScoreResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterScoreResult, manager));

		if (info.isLeague)
			queue.Enqueue(new Result.LeagueResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterLeagueResult, manager));

		if (info.isTournament)
			queue.Enqueue(new Result.TournamentResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterTournamentResult, manager));

		if (info.isCard)
			queue.Enqueue(new Result.CardResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterCardResult, manager));

		if (info.isMileage)
			queue.Enqueue(new Result.MileageResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterMileageResult, manager));

		if (info.isEvent)
			queue.Enqueue(new Result.EventResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterEventResult, manager));

		if (info.isSpMode)
			queue.Enqueue(new Result.SpecialModeResultSequence(manager));

		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.AfterSpModeResult, manager));

		// The queue always ends with ReviewInductionSequence, the Finish message and
		// FinishResultSequence, in that order.
		queue.Enqueue(new Result.ReviewInductionSequence(manager));
		queue.Enqueue(new Result.ResultMessageSequence(GameResultReceiveData.MessageData.Sequence.Finish, manager));
		queue.Enqueue(new Result.FinishResultSequence(manager));

		return queue;
	}
}
