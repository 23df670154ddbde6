/*
 * Defines the shared frame logic for game sequences and the sequence that opens a game.
 * GameSequenceBase seals the framework overrides: each update first checks for a pushed
 * disconnect-error button or an away-from-keyboard timeout and, if either holds, finishes with a
 * quit sequence that takes precedence over the subclass's choice. Otherwise it updates commentary
 * and runs the subclass's onUpdate. StartGameSequence resets replay or display state, loads game
 * files and timer settings on entry, then waits for network start or results before handing over.
 */
namespace Game {
	using UnityEngine;
	using MJM.Sequence;

	using DraveBex;
	using AEU = DraveBex;
	using MJM;

	using BribeVex;
	using FileSets = DraveBex.FileSets;

	abstract internal class GameSequenceBase : SequenceBase<GameSequenceManager> {
		public GameSequenceBase(GameSequenceManager parent) : base(parent) {}

		/// <summary>
		/// Finished when the base has chosen a quit sequence or the subclass reports it is done.
		/// </summary>
		sealed public override bool IsFinish() {
			return _isFinish || isFinish();
		}
		sealed public override SequenceBase<GameSequenceManager> CreateNextSequence() {
			// A quit sequence set in OnUpdate wins over the subclass's choice.
			return _next ?? createNextSequence();
		}
		sealed public override void OnUpdate() {
			base.OnUpdate();

			// The clear call runs only after a push is seen, and the quit happens only if it also
			// returns true.
			if (SpAPI.IsPushDisconnectErrButton() && SpAPI.ClrPushDisconnectErrButton()) {
				_isFinish = true;
				_next = new DisconnectVSSQuitSequence(parent);
				return;
			}

			if (AwayFromKeyboardWatcher.IsTimeout) {
				PlayLog.AppendLine("MAIN", "寝落ち検出によりゲーム離脱");
				_isFinish = true;
				_next = new AwayFromKeyboardQuitSequence(parent);
				return;
			}

			// Skipped on the frame a quit is chosen, so the subclass never runs that frame.
			Commentary.Manager.Update();

			onUpdate();
		}
		sealed public override void OnApplicationQuit() {
			base.OnApplicationQuit();
		}


		protected abstract bool isFinish();
		protected abstract SequenceBase<GameSequenceManager> createNextSequence();
		protected abstract void onUpdate();


		/// <summary>
		/// Private to the base; StartGameSequence's fields of the same names are separate and do
		/// not affect these.
		/// </summary>
		bool _isFinish = false;
		SequenceBase<GameSequenceManager> _next = null;
	}

	internal class StartGameSequence : GameSequenceBase {
		public StartGameSequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry() {
			base.OnEntry();

			//======= ゲーム開始時にエラークリア
			ReplayUtil.clearBadReplayFlag();
			// A replay restart resets the API, display and console instead of running the
			// fresh-game display init.
			if (global::GameConsole.IsReplayRestarting) {
				SpAPI.OnRestartReplay();
				DispManager.OnRestartReplay();
				global::GameConsole.OnRestartReplay();
				global::GameConsole.IsReplayRestarting = false;
			}
			else {
				DispManager.onInitGame();
			}

			Commentary.Manager.Create();

			//======= 各ファイルロード

			FileSets.GAME.KYOKUKAISHI.Load(true);
			FileSets.GAME.YAKU.Load(true);
			FileSets.GAME.JUJU.Load(true);
			// These loops spin until each score font exists, so OnEntry does not return before
			// they are loaded.
			while (MJM.Font.BitmapFont.SCORE_MINUS == null) { }
			while (MJM.Font.BitmapFont.SCORE_PLUS == null) { }
			while (MJM.Font.BitmapFont.SCORE_NORMAL == null) { }

			GameCardItemDisplay.Prepare();

			//======== プレイヤー時間を動かすかどうか判別 ============
			// 協力プレイが多人数プレイか？
			if ( MJM.GameModeUtil.IsMultiPlay() ) {
        PlayerTime.IsTimeStop = false;
			}else{
        PlayerTime.IsTimeStop = true;
			}

			// ネット対戦の場合、自分のダブルアップ連勝数を保存する
			SpAPI.VsPlayerData vpd;
			// Saved only for network matches where this player's data is available.
			if( SpAPI.IsVsNetwork() && SpAPI.GetVsPlayerData(SpAPI.GetMyID(), out vpd) ){
				UserDataManager.SetData<int>(UserDataType.DoubleupStraightVictories, vpd.straight_victories_doubleup);
			}

			//======== ネット対戦かどうか ============
			step_ = Step.WAIT;

			SpAPI.ReqRecoveryNowWindow();

			TimeMeasurement.OnGameStart();
		}

		protected override void onUpdate() {
			// A dropped network link calls Finish(false) once and switches to CONNECT; while in
			// CONNECT or ERROR this branch does not fire again.
			if (SpAPI.IsVsNetwork() && !SpAPI.IsConnect() && step_ != Step.CONNECT && step_ != Step.ERROR) {
				SpAPI.swrDebugPrint("Err & Retry! " + step_);
				SpAPI.Finish(false); // ワープでOFFLINEにした上で
				step_ = Step.CONNECT; // ON_LINEの接続を見に行く
				return;
			}

			// A finished game, or recovery results with player data ready, goes straight to
			// FinishKyokuSequence.
			if (SpAPI.IsVsNetwork() && (SpAPI.IsGameFinish() || (SpAPI.IsRecoveryResult() && SpAPI.IsVsPlayerDataReady()))) {
				// 復旧リザルト用のデータを切り替えるついでに談話データも切り替えておく
				Result.ResultParam.SetRecoveryResultParam();

				SpAPI.DelPushDisconnectErrButton(false); // 0表示中の再接続エラーはクリア
				next = new FinishKyokuSequence(parent);
				_isFinish = true;
				return;
			}

			switch (step_) {
				case Step.CONNECT:
					// Only a restored connection leaves CONNECT, returning to WAIT for the next
					// frame.
					if(SpAPI.IsConnect()){
						SpAPI.swrDebugPrint("Connect!");
						step_ = Step.WAIT;
						return;
					}
					break;
				case Step.ERROR:
					break;
				case Step.WAIT:
					break;
			}

			// Also checked while in CONNECT, so a start signal ends this sequence in any step.
			if (SpAPI.IsGameStart() || SpAPI.IsReplayGSE()) {
				_isFinish = true;
				return;
			}
		}

		protected override bool isFinish() {
			return _isFinish;
		}

		protected override SequenceBase<GameSequenceManager> createNextSequence() {
			if (next != null) {
				return next;
			}

			// Without a result set by onUpdate, play continues into a new round.
			return new StartKyokuSequence(parent);
		}

		bool _isFinish = false;
		SequenceBase<GameSequenceManager> next = null;
		Step step_;

		enum Step {
			WAIT,
			CONNECT,
			ERROR,
		}
	}
}
