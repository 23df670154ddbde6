/*
 * Runs the score-movement screen after a hand. OnEntry starts a coroutine that loads the score
 * assets if needed, updates the bingo and challenge card scores and builds ScoreDisplay. Until
 * that finishes, scoreDisplay is null, so update, GUI and isFinish do nothing and the sequence
 * cannot end. It then forwards to the display, and its IsFinish decides when to move to
 * FinishKyokuSequence.
 */
using System.Collections;

namespace Game
{
	class ScoreDisplaySequence : GameSequenceBase
	{
		bool _isFinish = false;
		ScoreDisplay scoreDisplay;
		MJM.Sequence.SequenceBase<GameSequenceManager> next;

		public ScoreDisplaySequence(GameSequenceManager parent) : base(parent)
		{
		}

		override public void OnEntry()
		{
			BribeVex.SpAPI.SetSequenceDisconnect(BribeVex.SpAPI.MjSequence.ScoreDisp);

			base.OnEntry();

			parent.StartCoroutine(onEntryTask());

			// Training mode judges the result; commentary on score movement runs only outside
			// training.
			if (MJM.TrainingMode.TrainingMode.IsTrainingMode()) {
				MJM.TrainingMode.TrainingMode.Judge();
			}
			if( !MJM.TrainingMode.TrainingMode.IsTrainingMode() ){
				Commentary.Manager.onFinalScoreMove();
			}
		}

		override public void OnExit()
		{
			base.OnExit();

			SoundManager.stopBGM();

			// If the coroutine never built the display, the card item end-of-hand steps are
			// skipped too.
			if (scoreDisplay == null)
			{
				return;
			}

			scoreDisplay.OnExit();
			scoreDisplay = null;

			MJM.CardItem.CardItemManager.KyokuEnd();
			GameCardItemDisplay.ResetRenewAction(MJM.CardItem.CardItemManager.GetCardItem());
		}

		protected override void onUpdate()
		{
			if (scoreDisplay == null)
			{
				return;
			}

			scoreDisplay.OnUpdate();
			GameCardItemDisplay.UpdateRenewAction();
		}

		override public void OnGUI()
		{
			base.OnGUI();

			if (scoreDisplay == null)
			{
				return;
			}

			scoreDisplay.OnGUI();
		}

		override protected bool isFinish()
		{
			if (scoreDisplay == null)
			{
				return false;
			}

			return scoreDisplay.IsFinish;
		}

		override protected MJM.Sequence.SequenceBase<GameSequenceManager> createNextSequence()
		{
			if (next != null) {
				return next;
			}
			return new FinishKyokuSequence(parent);
		}

		IEnumerator onEntryTask()
		{
			// ロードされていなければここで一回ロードタスクに登録する
			if (!DraveBex.FileSets.GAME.JUJU.IsLoading && !DraveBex.FileSets.GAME.JUJU.IsLoaded)
			{
				DraveBex.FileSets.GAME.JUJU.Load(true);
			}
			// ロード完了待ち
			while (DraveBex.FileSets.GAME.JUJU.IsLoading && !DraveBex.FileSets.GAME.JUJU.IsLoaded)
			{
				yield return new UnityEngine.WaitForEndOfFrame();
			}

			MJM.CardItem.BingoCardItemManager.UpdateCardScore(parent.bingoScoreCounter);
			MJM.CardItem.ChallengeCardItemManager.UpdateCardScore(parent.challengeScoreCounter);
			GameCardItemDisplay.SetRenewAction(MJM.CardItem.CardItemManager.GetCardItem(), MJM.CardItem.CardItemIcon.PopScene.Score);

			GameCardItemDisplay.DispCard(false);

			// Created only after the assets and card scores are ready, so the display starts with
			// updated card values.
			if (scoreDisplay == null)
			{
				scoreDisplay = new ScoreDisplay(parent.scoreDisplayParam, true, GameCardItemDisplay.CardDisplayScore, GameCardItemDisplay.CardIconScore);
			}

			DispManager.onInitScoreMove();

			scoreDisplay.OnEntry();
		}
	}
}
