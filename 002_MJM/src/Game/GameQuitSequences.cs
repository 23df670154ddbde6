namespace Game {
	using UnityEngine;
	using MJM;
	using MJM.Sequence;
	using BribeVex;

	/// <summary>
	/// 寝落ち検出: while this player is the one to act (awake) and the watch is not paused, a
	/// turn left untouched for TIMEOUT_SEC seconds raises the timeout, which stays raised until
	/// cleared.
	/// </summary>
	public static class AwayFromKeyboardWatcher {
		private const float TIMEOUT_SEC = 180.0f;

		private static bool isAwaken;
		private static float awakenTime;
		private static bool isTimeout;

		public static bool IsPaused { get; set; }

		public static bool IsAwaken {
			get { return isAwaken; }
			set {
				if (value && !isAwaken) {
					awakenTime = Time.realtimeSinceStartup;
				}
				isAwaken = value;
			}
		}

		public static bool IsTimeout {
			get {
				if (!isTimeout && isAwaken && !IsPaused && Time.realtimeSinceStartup - awakenTime > TIMEOUT_SEC) {
					isTimeout = true;
				}
				return isTimeout;
			}
		}

		public static void clearTimeoutFlag() {
			isTimeout = false;
			isAwaken = false;
		}
	}

	/// <summary>
	/// 対局を終えて結果画面へ: a counted (multi-play) game's result went up as its last hand
	/// finished (FinishKyokuSequence); a game against the CPUs has no mode number and sends none.
	/// </summary>
	internal class FinishGameSequence : GameSequenceBase {
		public FinishGameSequence(GameSequenceManager parent) : base(parent) {}

		protected override void onUpdate() {}
		protected override bool isFinish() { return true; }
		protected override SequenceBase<GameSequenceManager> createNextSequence() {
			return new LoadLevelSequence<GameSequenceManager>(SceneName.Result, parent);
		}
	}

	/// <summary>
	/// 一人用対局を途中でやめてメニューへ: the menu's file sets, which the matching released for the game, are
	/// loaded again first, as the result screen loads them on its way back to the menu.
	/// </summary>
	internal class QuitSingleGameSequence : GameSequenceBase {
		public QuitSingleGameSequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry() {
			base.OnEntry();
			SpAPI.Finish(false);
			DraveBex.FileSets.MENU.GAME_OFFLINE.Load();
			DraveBex.FileSets.EVENT.EVENT_BUTTON.Load();
			DraveBex.FileSets.MENU.EXCHANGE.Load();
		}

		protected override void onUpdate() {}
		protected override bool isFinish() {
			return DraveBex.FileSets.MENU.GAME_OFFLINE.IsLoaded && DraveBex.FileSets.EVENT.EVENT_BUTTON.IsLoaded && DraveBex.FileSets.MENU.EXCHANGE.IsLoaded;
		}
		protected override SequenceBase<GameSequenceManager> createNextSequence() {
			return new LoadLevelSequence<GameSequenceManager>(SceneName.Menu, parent);
		}
	}

	/// <summary>牌譜再生をやめてメニューへ</summary>
	internal class QuitReplaySequence : GameSequenceBase {
		public QuitReplaySequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry() {
			base.OnEntry();
			SpAPI.SetGSEReplay(false);
			SpAPI.Finish(false);
		}

		protected override void onUpdate() {}
		protected override bool isFinish() { return true; }
		protected override SequenceBase<GameSequenceManager> createNextSequence() {
			return new LoadLevelSequence<GameSequenceManager>(SceneName.Menu, parent);
		}
	}

	/// <summary>対戦中の切断: the match is ended and the player returns to the menu.</summary>
	internal class DisconnectVSSQuitSequence : GameSequenceBase {
		public DisconnectVSSQuitSequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry() {
			base.OnEntry();
			SpAPI.Finish(false);
			SpAPI.SetVsNetwork(false);
			SpAPI.DeleteMatchingInfo();
		}

		protected override void onUpdate() {}
		protected override bool isFinish() { return true; }
		protected override SequenceBase<GameSequenceManager> createNextSequence() {
			return new LoadLevelSequence<GameSequenceManager>(SceneName.Menu, parent);
		}
	}

	/// <summary>寝落ちで離脱: back to the login scene, which reports the timeout.</summary>
	internal class AwayFromKeyboardQuitSequence : GameSequenceBase {
		public AwayFromKeyboardQuitSequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry() {
			base.OnEntry();
			SpAPI.Finish(false);
			SpAPI.SetVsNetwork(false);
		}

		protected override void onUpdate() {}
		protected override bool isFinish() { return true; }
		protected override SequenceBase<GameSequenceManager> createNextSequence() {
			return new LoadLevelSequence<GameSequenceManager>(SceneName.Login, parent);
		}
	}
}
