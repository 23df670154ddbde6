/*
 * Runs the start, deal and play phases of one round as three chained sequences. StartKyokuSequence
 * waits for its animation assets and the console, moves through sync, dora, haipai readiness and a
 * round-title animation, then hands off. HaipaiSequence deals and plays the deal demo.
 * PlayKyokuSequence polls each frame for round end, recovery, forced replay stops and quit
 * requests. Each class raises its own finish flag in onUpdate, and createNextSequence returns any
 * stored next sequence before choosing by state. All three share the parent's kyokuManager,
 * baManager and score counters: StartKyokuSequence's event handler creates the kyokuManager, and
 * PlayKyokuSequence disposes it on exit unless it leaves for recovery.
 */
using AEU = DraveBex;
namespace Game {
	using Console;
	using Result;
	using System;
	using System.Collections;
	using NORLATEC;
	using MJM;
	using MJM.Avatar;
	using MJM.CardItem;
	using CardItemIcon = MJM.CardItem.CardItemIcon;
	using MJM.Sequence;
	using MJM.Network;
	using MJM.TrainingMode;
	using BribeVex;
	using UnityEngine;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Finishes when both isSyncFinish and isAuthFinish are true, or earlier when a network
	/// game-finish check stores a FinishKyokuSequence in next.
	/// </summary>
	internal class StartKyokuSequence : GameSequenceBase {

		/// <summary>
		/// Normal order is WAIT_SYNC, WAIT_DORA (set by the evInitKyoku handler),
		/// WAIT_HAIPAI_READY, SETUP_BEFORE_KYOKU_DEMO, REQUEST_KYOKU_DEMO, WAIT. A lost connection
		/// goes to CONNECT, then RECOVERY, RECOVERY_WAIT and back to WAIT_SYNC.
		/// </summary>
		enum Step {
			WAIT_SYNC,
			WAIT_DORA,
			WAIT_HAIPAI_READY,
			SETUP_BEFORE_KYOKU_DEMO,	// 局始め眉間の前処理
			REQUEST_KYOKU_DEMO,			// 局始め眉間の呼び出し
			WAIT,
			CONNECT,
			ERROR,
			RECOVERY,
			RECOVERY_WAIT,
		};

		private bool _isFinish;
		private bool isAuthFinish;
		private bool isSyncFinish;
		private bool isRecoveryIN;
		/// <summary>
		/// Created in setupKyokuTitleAuth, started in startKyokuTitleAuth, and disposed and nulled
		/// by its own PlayEnd handler.
		/// </summary>
		private DraveBex.AEPlayer kyokuTitleAuth;	// 局始め眉間
		private Step start_step;
		/// <summary>
		/// Frames to wait in REQUEST_KYOKU_DEMO before the title starts; 1 outside recovery, so the
		/// title starts one frame after reqFirstRenderMotion.
		/// </summary>
		private int step_interval = 0;

		// 残りのパラメータ
		private MahjongDefine.Kaze baKaze;
		/// <summary>
		/// Zero-based: baManager.Kyoku 1 is stored as 0.
		/// </summary>
		private int kyoku;
		private short oya;
		/// <summary>
		/// One entry per player id 0..3, copied from baManager.PlayerDatas in the init handler.
		/// </summary>
		private int[] score = new int[4];

		/// <summary>
		/// When set, createNextSequence returns it instead of choosing by state.
		/// </summary>
		private SequenceBase<GameSequenceManager> next;

		public StartKyokuSequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry () {
			base.OnEntry ();

			SpAPI.SetSequenceDisconnect(SpAPI.MjSequence.Init);
			// InitKyokuSequence runs only once the coroutine finishes waiting, so until then
			// start_step holds its default, WAIT_SYNC.
			parent.StartCoroutine (this.onEntryTask ());

			if( !SpAPI.IsRecoveryMode() ) {
				SpAPI.paoInfo.InitInfo();
			}
		}

		IEnumerator onEntryTask () {
			// Load is started only when neither loading nor loaded, so re-entering the sequence
			// does not start a second load.
			if (!DraveBex.FileSets.GAME.KYOKUKAISHI.IsLoading && !DraveBex.FileSets.GAME.KYOKUKAISHI.IsLoaded)
				DraveBex.FileSets.GAME.KYOKUKAISHI.Load(true);

			// AEが未ロードの場合ロードが終わるまで待つ
			while (DraveBex.FileSets.GAME.KYOKUKAISHI.IsLoading && !DraveBex.FileSets.GAME.KYOKUKAISHI.IsLoaded)
				yield return new WaitForEndOfFrame ();
			while (!GameConsole.IsReady)
				yield return new WaitForEndOfFrame ();
			
			InitKyokuSequence ();
			yield break;
		}

		/// <summary>
		/// Resets the finish flags, chooses the first step, registers the round-init handler and,
		/// for live multiplayer, saves a progress snapshot to local storage.
		/// </summary>
		private void InitKyokuSequence () {
			this.isSyncFinish = false;
			this.isAuthFinish = false;
			this._isFinish = false;
			this.isRecoveryIN = false;

			//交控、CHK
			if (SpAPI.IsVsNetwork()){
				// A network recovery entry starts at RECOVERY and sets isRecoveryIN, which makes
				// createNextSequence continue to HaipaiSequence instead of building another
				// StartKyokuSequence.
				if (SpAPI.IsRecoveryMode()) {
					start_step = Step.RECOVERY;
					isRecoveryIN = true;
				} else {
					start_step = Step.WAIT_SYNC;
				}
			} else {
				start_step = Step.WAIT_SYNC;
			}
			DispManager.onInitKyoku();
			Commentary.Manager.onInitKyoku();

			SpAPI.ClrRyukyoku();
			SpAPI.ClrTochuRyukyoku();
			if (parent.cmdManager != null) {
				parent.cmdManager.init_event();
				// Runs when WAIT_SYNC calls evInitKyoku.Recv(). It overwrites the ba state from
				// SpAPI, advances to WAIT_DORA, and replaces any previous kyokuManager (disposing
				// it first) with one built from this snapshot.
				parent.cmdManager.evInitKyoku.evHandler += delegate () {
					SpAPI.BaData data = SpAPI.GetbaData();

					// 局情報の上書き
					parent.baManager.BaManagerOverWrite(data);
					start_step = Step.WAIT_DORA;

					// 局表示情報生成
					baKaze = parent.baManager.BaKaze;
					kyoku = parent.baManager.Kyoku - 1;
					oya = (short)SpAPI.GetOyaID();
					for (int j = 0; j < score.Length; j++) {
						score[j] = parent.baManager.PlayerDatas[j].Score;
					}

					if (parent.kyokuManager != null) {
						parent.kyokuManager.Dispose ();
						parent.kyokuManager = null;
					}
					parent.kyokuManager = new KyokuManager (baKaze, kyoku, oya, score);
				};
			}

			// Only for live multiplayer, not replays or recovery; any exception is swallowed so a
			// storage failure does not stop the round.
			if (MJM.GameModeUtil.IsMultiPlay() && !SpAPI.IsReplayGSE() && !SpAPI.IsRecoveryMode()) {
				try {
					String file_name = MJM.PlayCertify.Util.getMiddleGameFileName(NetworkSessionManager.sessionData.LoginID);
					Hashtable ht = new Hashtable();
					int localPlayerID = SpAPI.GetMyID(), tenbou, rank;
					// next_kyoku 1 is the first round: points come from the ba data and rank from
					// GetKaze plus one. Later rounds use the previous result's afterScore and
					// afterRank, where afterRank 0 is stored as rank 1.
					int next_kyoku = SpAPI.getGsKyokuCount() + 1;
					uint matchNo = SpAPI.GetMatchNo();
					if (next_kyoku == 1) {
						tenbou = SpAPI.GetbaData().score[localPlayerID];
						rank = SpAPI.GetKaze(localPlayerID) + 1;
					} else {
						ScoreDisplayParam sdp = SpAPI.GetScoreDisplayParam();
						tenbou = sdp.playerParams[localPlayerID].afterScore;
						rank = sdp.playerParams[localPlayerID].afterRank + 1;
					}
					ht["tenbou"] = tenbou;
					ht["rank"] = rank;
					ht["kyoku"] = next_kyoku;
					ht["matchno"] = matchNo;
					MJM.LocalStorage.Write(file_name, ht);
				}catch(System.Exception) {}
			}

			//反革を解除
			SpAPI.ReqRecoveryNowWindow();
			SpAPI.ClrInvestigationAction();
			int kyoku_count = SpAPI.getTotalKyokuCount(); 
			SpAPI.SetKyokuDisconnect( kyoku_count );
		}

		/// <summary>
		/// Checks disconnects first, then network game end, then advances the step machine. Paths
		/// that store next or enter CONNECT return early, so the closing assignment never clears a
		/// finish already set.
		/// </summary>
		protected override void onUpdate () {
			// 通信中のエラー、リトライ処理チェック
			if (SpAPI.IsVsNetwork() && !SpAPI.IsConnect() && start_step != Step.CONNECT && start_step != Step.ERROR) {
				SpAPI.swrDebugPrint("Err & Retry! " + start_step);
				SpAPI.Finish(false);
				this.start_step = Step.CONNECT;
				return;
			}

			// ゲーム終了チェック
			if (SpAPI.IsVsNetwork()
				&& (SpAPI.IsGameFinish() || (SpAPI.IsRecoveryResult() && SpAPI.IsVsPlayerDataReady()))) 
			{
				ResultParam.SetRecoveryResultParam();
				SpAPI.DelPushDisconnectErrButton(false);
				next = new FinishKyokuSequence (parent);
				_isFinish = true;
				return;
			}

			switch (start_step) {
				case Step.WAIT_SYNC:
					if (SpAPI.IsKyokuInit() && SpAPI.IsKyokuReady()) {
						parent.cmdManager.evInitKyoku.Recv();
						SpAPI.swrDebugPrint("SYNC OK!!");
					}
					break;
				case Step.WAIT_DORA:
				case Step.WAIT_HAIPAI_READY:
				case Step.SETUP_BEFORE_KYOKU_DEMO:
					// The three cases cascade: each wait breaks out until its condition holds, so
					// when dora and haipai are both ready the setup below runs in the same frame.
					if (start_step == Step.WAIT_DORA) {
						// ドラめくり終了待ち
						if (parent.kyokuManager.OpenKyokuStartDora() == false) {
							break;
						}
						SpAPI.swrDebugPrint("DORA OK!!");
						start_step = Step.WAIT_HAIPAI_READY;
					}
					if (start_step == Step.WAIT_HAIPAI_READY) {
						// 配牌待ち
						if (!SpAPI.IsHaipaiReady()) {
							break;
						}
						SpAPI.swrDebugPrint("HAIPAI READY OK!!");
						start_step = Step.SETUP_BEFORE_KYOKU_DEMO;
					}
					// From here only isAuthFinish gates the finish, because sync is done.
					isSyncFinish = true;
					start_step = Step.REQUEST_KYOKU_DEMO;
					
					// 各プレイヤーの席をアバターのサポータに渡す
					AvatarUtil.SetSeats(Enumerable.Range(0, 4).Select(id => SpAPI.GetSeat(id)).ToArray());

					// 各プレイヤーの席をプレイヤーデータに渡す
					for (int id = 0; id < 4; ++id) {
						parent.baManager.PlayerDatas[id].Seat = SpAPI.GetSeat(id);
					}

					DebugConsole.Log (parent.baManager.ToString ());
					// Kyoku is passed zero-based, as for the kyokuManager.
					GameConsole.updateCenterConsole(
							parent.baManager.BaKaze,
							parent.baManager.Kyoku - 1,
							parent.baManager.Honba, parent.baManager.KyoutakuPoint);
					
					GameConsole.setupForDispConsole();
					DispManager.reqOpenDora2D( parent.kyokuManager.GetOmoDoraDispList() );
					// 配牌前ワンパイを後で消すのは危ないので、ここで消す。
					GameConsole.setActiveWanpai2D(false);

					// 配牌前の状態をCommentaryManagerの各部に通知する.
					if (Commentary.Manager.GameParam != null) {
						Player.PlayerBase[] players = new Player.PlayerBase[4];
						for (int playerId = 0; playerId < 4; ++playerId) {
							players[playerId] = DispManager.getRefPlayerBySeat(playerId);
						}
						Commentary.Manager.GameParam.setBaseParameters(parent.baManager, players);
					}
					Commentary.Manager.onKyokuKaimaku();
					
					// In recovery step_interval stays 0 and no title is built, so
					// REQUEST_KYOKU_DEMO marks the animation finished at once.
					step_interval = 0;
					if (!SpAPI.IsRecoveryMode()) {
						//局始め眉間を用意
						setupKyokuTitleAuth();
						DispManager.reqFirstRenderMotion();
						step_interval = 1;
					}
					break;
				case Step.REQUEST_KYOKU_DEMO:
					// 局始め眉間のリクエスト
					if (SpAPI.IsRecoveryMode()) {
						isAuthFinish = true;
					} else {
						// With step_interval 1, the first frame here counts down to 0 and breaks;
						// the next frame starts the title, the dora cut-in and the start jingle.
						if (step_interval > 0) {
							--step_interval;
							break;
						} else {
							DispManager.cancelFirstRenderMotion();
							startKyokuTitleAuth();
							DispManager.reqKyokuStartDoraCutin( parent.kyokuManager.GetOmoDoraDispList() );
							SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_KYOKU_START, SoundManager.SourceCategory.JINGLE, false, 0f, null);
						}
					}
					// Runs on both the recovery and the normal path, once the title has been
					// started or skipped.
					DispManager.onKyokuStartDoraCutinRequested();
					GameConsole.startDispConsole ();
					GameConsole.setActiveWanpai2D( true );
					DispManager.onKyokuStartDoraAuthInit( parent.baManager.BaKaze, parent.baManager.Kyoku );
					Commentary.Manager.onKyokuStartDoraAuthInit();
					if( ScreenUtil.IsSafeAreaExist() ){
						GameConsole.createSideMask();
					}
					start_step = Step.WAIT;
					break;
				// Waits for the title's PlayEnd handler to set isAuthFinish; the closing
				// assignment then finishes the sequence.
				case Step.WAIT:
					break;
				// Returning skips the closing assignment, so the sequence cannot finish in the
				// frame the link comes back.
				case Step.CONNECT:
					// 切断エラー発生時、通信が復帰次第選局の移動
					if (SpAPI.IsConnect()) {
						SpAPI.swrDebugPrint("Connect!");
						start_step = Step.RECOVERY;
						return;
					}
					break;
				case Step.ERROR:
					break;
				case Step.RECOVERY:
					if (SpAPI.IsGameStart()) {
						SpAPI.SendRecoverReplay();
						SpAPI.SendIsFinish();
						start_step = Step.RECOVERY_WAIT;
					}
					break;
				case Step.RECOVERY_WAIT:
					// Once recovery data has been received the mode becomes Start and the round
					// init runs again from WAIT_SYNC.
					if (SpAPI.GetRecoveryMode() == SpAPI.RecoveryMode.Receive) {
						start_step = Step.WAIT_SYNC;
						SpAPI.SetRecoveryMode(SpAPI.RecoveryMode.Start);
					}

					//リプレイ終了チェック
					if (SpAPI.IsGameFinish()) {
						ResultParam.SetRecoveryResultParam();
						SpAPI.DelPushDisconnectErrButton(false);
						next = new FinishKyokuSequence (parent);
						_isFinish = true;
						return;
					}
					break;
			}

			_isFinish = (isAuthFinish && isSyncFinish);
		}

		protected override bool isFinish () {
			return _isFinish;
		}

		protected override SequenceBase<GameSequenceManager> createNextSequence () {
			if (next != null) return next;

			// Recovery mode without isRecoveryIN means recovery began after this sequence was
			// entered, so the round start is run again.
			if (SpAPI.IsRecoveryMode() && !isRecoveryIN) {
				return new StartKyokuSequence(parent);
			} else {
				return new HaipaiSequence(parent);
			}
		}

		/// <summary>
		/// Picks the TITLE or TITLE_GOLD composition (the gold one also vibrates), builds the
		/// player, turns every layer off, enables only the layers for this round, fills the
		/// counters, then hides the player until startKyokuTitleAuth.
		/// </summary>
		private void setupKyokuTitleAuth () {

			MahjongDefine.Kaze plKaze = (MahjongDefine.Kaze)SpAPI.GetMyKaze();

			DraveBex.FileManage.CompData kyokuAuthCompData =
					DraveBex.FileSets.GAME.KYOKUKAISHI.CompList.TITLE;

			if (Console.Util.checkKyokuDoraCutinEffectRequest()) {
				kyokuAuthCompData = DraveBex.FileSets.GAME.KYOKUKAISHI.CompList.TITLE_GOLD;
				MJM.Device.VibrateUtil.RequestVibration(MJM.Device.VibrateUtil.Level.LOW, 0.45f);
			}

			MJM.Device.VibrateUtil.DisableDoraFlashVibration();

			// 局表示リソースを生成
			kyokuTitleAuth = DraveBex.AEItemCreator.CreateAEPlayar(
					kyokuAuthCompData,
					DraveBex.AEScreens.User);

			// 表示アクティブ状態の初期化
			deactivateLayers(kyokuTitleAuth.composition);

			// 局数表示
			activateLayerByLayerNames(kyokuTitleAuth.composition, new string[]{
					"CUTIN_WAKU",
					getkyokuTitleLayerString(parent.baManager.BaKaze, parent.baManager.Kyoku),
					getPlayerKazeLayerString(plKaze), });

			// 本場数
			// 表示可否は親レイヤーで統一
			int honba = parent.baManager.Honba;
			activateLayerByLayerNames(kyokuTitleAuth.composition, new string[]{"HONBA"});
			AE.ILayer honbaLayer = kyokuTitleAuth.composition.FindLayerByName("HONBA");
			if (honbaLayer != null) {
				AE.IComposition[] honbaNextComps = new AE.IComposition[]{
					honbaLayer.FindLayerByName("NUM0").sourceItem as AE.IComposition,
					honbaLayer.FindLayerByName("NUM00").sourceItem as AE.IComposition,
					honbaLayer.FindLayerByName("NUM000").sourceItem as AE.IComposition,
				};

				// Zero is shown only for honba 0, after which the second and third digit
				// compositions are turned off.
				bool displayZero = false;	// 0表示有無
				if (honba == 0) {
					displayZero = true;
				}

				DraveBex.AEFunctions.SetNumberLayer(honba, displayZero, honbaNextComps);

				// 0本場のときは十の位、百の位を消す
				if (honba == 0) {
					DraveBex.AEFunctions.SetVisibleLayer(honbaNextComps[1], string.Empty, true);
					DraveBex.AEFunctions.SetVisibleLayer(honbaNextComps[2], string.Empty, true);
				}
			}

			// 供託棒数
			int kyoutaku = parent.baManager.KyoutakuPoint;
			activateLayerByLayerNames(kyokuTitleAuth.composition, new string[]{"TSUMIBO"});
			AE.ILayer tsumiboLayer = kyokuTitleAuth.composition.FindLayerByName("TSUMIBO");
			if (tsumiboLayer != null) {
				AE.IComposition[] tsumiboNextComps = new AE.IComposition[]{
					tsumiboLayer.FindLayerByName("NUM0").sourceItem as AE.IComposition,
					tsumiboLayer.FindLayerByName("NUM00").sourceItem as AE.IComposition,
				};
				// 表示を調整
				DraveBex.AEFunctions.SetNumberLayer(kyoutaku, true, tsumiboNextComps);
			}
			// ドラ倍加表示
			if(MJM.DispUtil.IsRuleDoraZoushoku() && !MJM.DispUtil.IsRuleWithWareme()) {
				AE.ILayer layer = DraveBex.AEFunctions.SetVisibleLayerSwitch(kyokuTitleAuth.composition, "DORAZO", true);
				int doraBairitsuNo = SpAPI.GetAkahaiNum(parent.baManager.BaKaze, parent.baManager.Kyoku);
				for(int i = 1; i <= 4; i++) {
					DraveBex.AEFunctions.SetVisibleLayerSwitch(layer, string.Format("X{0}", i), doraBairitsuNo == i);
				}					
			}
			if( MJM.DispUtil.IsRuleWithWareme() )
			{
				// WAREME is visible only when the local player is the wareme player.
				DraveBex.AEFunctions.SetVisibleLayerSwitch(
						kyokuTitleAuth.composition,
						"WAREME",SpAPI.GetWaremePlayerID() == SpAPI.GetMyID());
			}

			// 局タイトルの設定
			kyokuTitleAuth.wrapMode = AEU.WrapMode.Once;
			kyokuTitleAuth.priority = 0;
			// Playback runs once, and its end both completes the sequence's auth condition and
			// releases the player.
			kyokuTitleAuth.PlayEnd += delegate(object sender) {
				isAuthFinish = true;
				kyokuTitleAuth.Dispose();
				kyokuTitleAuth = null;
			};

			// Kept hidden until REQUEST_KYOKU_DEMO calls startKyokuTitleAuth at least one frame
			// later.
			kyokuTitleAuth.gameObject.SetActive(false);
		}

		//! 局タイトルリソースの呼び出し
		private void startKyokuTitleAuth () {
			// Null in recovery, where setup is skipped, and after PlayEnd has disposed it.
			if (kyokuTitleAuth == null) {
				return;
			}

			kyokuTitleAuth.gameObject.SetActive(true);
			// Seeking to 0 before Play starts the animation from its first frame.
			kyokuTitleAuth.Seek(0f);
			kyokuTitleAuth.Play();
		}

		//! 局タイトルの表示名取得
		static private string getkyokuTitleLayerString (MahjongDefine.Kaze baKaze, int kyoku) {
			string name = string.Empty;
			name += (baKaze == MahjongDefine.Kaze.Ton ? "TON" : 
					baKaze == MahjongDefine.Kaze.Nan ? "NAN" :
					baKaze == MahjongDefine.Kaze.Sha ? "SHA" :
					baKaze == MahjongDefine.Kaze.Pei ? "PEI" : string.Empty);
			name += kyoku.ToString();
			if( SpAPI.IsAllLast() && !SpAPI.IsReplayGSE() ) {
				name += "_LAST";
			}

			return name;
		}

		/// <summary>
		/// Any other wind gives an empty name.
		/// </summary>
		static private string getPlayerKazeLayerString (MahjongDefine.Kaze plKaze) {
			string name = string.Empty;
			name += (plKaze == MahjongDefine.Kaze.Ton ? "CHA_TON" : 
					plKaze == MahjongDefine.Kaze.Nan ? "CHA_NAN" :
					plKaze == MahjongDefine.Kaze.Sha ? "CHA_SHA" :
					plKaze == MahjongDefine.Kaze.Pei ? "CHA_PEI" : string.Empty);
			
			return name;
		}

		/// <summary>
		/// Turns off video and audio on every layer so that only layers named later become active.
		/// </summary>
		static private void deactivateLayers (AE.IComposition comp) {
			for (int i=0; i<comp.layerCount; ++i) {
				AE.ILayer layer = comp.GetLayer(i);
				layer.videoActive = false;
				layer.audioActive = false;
			}
		}

		/// <summary>
		/// Turns on video and audio for each named layer; params lets callers pass one array or
		/// several names.
		/// </summary>
		static private void activateLayerByLayerNames (AE.IComposition comp, params string[] layerNames) {
			foreach(var name in layerNames) {
				AE.ILayer layer = comp.FindLayerByName(name);
				layer.videoActive = true;
				layer.audioActive = true;
			}
		}

	}

	/// <summary>
	/// Steps run WAIT_CMD, REQUEST, WAIT: wait for haipai data, deal once, then wait for the deal
	/// demo.
	/// </summary>
	internal class HaipaiSequence : GameSequenceBase {

		enum Step {
			WAIT_CMD,
			REQUEST,
			WAIT
		}

		private Step haipai_step;
		private bool _isFinish;

		private SequenceBase<GameSequenceManager> next;

		public HaipaiSequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry () {
			SpAPI.SetSequenceDisconnect(SpAPI.MjSequence.Haipai);
			base.OnEntry ();
			haipai_step = Step.WAIT_CMD;
		}

		protected override void onUpdate () {
			switch (this.haipai_step) {
			case Step.WAIT_CMD:
				if (SpAPI.IsHaipaiReady()) {
					haipai_step = Step.REQUEST;
				}
				break;
			case Step.REQUEST:
				// Retries each frame until StartKyokuSequence's handler has built the
				// kyokuManager.
				if (parent.kyokuManager == null) {
					// 画面遷移中
					break;
				}

				parent.kyokuManager.Haipai ();
				// 配り開始
				DispManager.reqStartHaipaiDemo ();
				haipai_step = Step.WAIT;
				break;
			case Step.WAIT:
				GameConsole.paoDispFlagUpdate();
				// The _isFinish guard makes the sends below happen once, though WAIT keeps running
				// until the manager leaves this sequence.
				if (!_isFinish && DispManager.isHaipaiDemoFinished()) {
					_isFinish = true;
					// Sends only outside recovery and only when offline or still connected;
					// SendReady is network-only.
					if (!SpAPI.IsRecoveryMode() && (!SpAPI.IsVsNetwork() || SpAPI.IsConnect())) {
						//親のツモ合図
						SpAPI.SendFirstTsumo();
						if (SpAPI.IsVsNetwork()) {
							//通信対戦準備
							SpAPI.SendReady();
						}
					}
				}
				break;
			}
		}

		protected override bool isFinish () {
			return _isFinish;
		}

		/// <summary>
		/// Reports the deal to the challenge counter, updates card scores and sets up the card pop
		/// box for the haipai scene.
		/// </summary>
		public override void OnExit () {
			base.OnExit ();
			parent.challengeScoreCounter.OnHaipaiEnd(
				SpAPI.GetHaipaiDoraMax(), SpAPI.IsChicha());
			ChallengeCardItemManager.UpdateCardScore( parent.challengeScoreCounter );

			GameCardItemDisplay.SetRenewAction(
				CardItemManager.GetCardItem(),
				CardItemIcon.PopScene.Haipai );
			// One時消灯
			GameCardItemDisplay.DispCard( false );
			GameCardItemDisplay.StartPopBox( CardItemIcon.PopScene.Haipai );

			Commentary.Manager.onHaipaiEnd();
		}

		protected override SequenceBase<GameSequenceManager> createNextSequence () {
			if (next != null) return next;
			return new PlayKyokuSequence (parent);
		}

	}

	/// <summary>
	/// Stays until the round ends or is interrupted; isAgari, isRecovery and next decide which
	/// sequence follows.
	/// </summary>
	internal class PlayKyokuSequence : GameSequenceBase {

		enum SkipStep{
			None,
			SkipNow,
			SkipEnd,
			SkipFinish
		}

		private bool isAgari;
		private bool _isFinish;
		private bool isRecovery;
		private SequenceBase<GameSequenceManager> next;
		private SkipStep skipStep;
		private float awakeTime;

		public PlayKyokuSequence(GameSequenceManager parent) : base(parent) {}

		public override void OnEntry () {
			base.OnEntry();
			// Requires the kyokuManager built during StartKyokuSequence.
			parent.kyokuManager.Start();
			if (parent.cmdManager != null) {
				parent.isTochuRyukyoku = false;
				SpAPI.ReplayActionOK(true);
			}
			skipStep = SkipStep.None;
			parent.fpsLogger.StartLog();
			DispManager.SetDaiuchCancelTimer(1.0f);
		}

		protected override void onUpdate () {
			// Refreshed each frame from the manager; the agari check below can still set it true.
			isAgari = parent.kyokuManager.IsAgari;

			// リプレイを強制的に終了させる
			if (MJM.ReplayUtil.isReplayForceStop()) {
				MJM.ReplayUtil.replayForceStop();
				// A forced replay stop shows a message dialog and then continues to
				// RyukyokuSequence.
				next = new MJM.Sequence.MessageDialogSequence<GameSequenceManager>("データーエラー", new RyukyokuSequence(parent), parent);
				_isFinish = true;
				return;
			}

			// -1 means no tehai request is pending.
			int invAct = SpAPI.CheckInvestigationTehai();
			if (invAct != -1) {
				SpAPI.SendInvestigationAction();
				SpAPI.SendInvestigationTehai(parent.kyokuManager.MakeTehaiArray(invAct));
			}

			// Skip state moves None, SkipNow, SkipEnd, SkipFinish. For example, if skip ends at
			// 10.0 s the end plate and sound fire on the first frame after 10.5 s.
			if (TrainingMode.IsTrainingMode()) {
				if (TrainingMode.IsSkipNow()) {
					GameConsole.reqSkipPlate();
					skipStep = SkipStep.SkipNow;
				}

				if (skipStep == SkipStep.SkipNow && TrainingMode.IsSkipEnd()) {
					skipStep = SkipStep.SkipEnd;
					awakeTime = Time.realtimeSinceStartup;
				}

				if (skipStep == SkipStep.SkipEnd && Time.realtimeSinceStartup - awakeTime > 0.5f) {
					skipStep = SkipStep.SkipFinish;
					GameConsole.reqSkipEndPlate();
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_CMN_STOP, SoundManager.SourceCategory.SE_2D, false, 0f, null);
				}
			}

			if (SpAPI.IsKyokuFinish() && SpAPI.IsKyokuFinish()) {
				_isFinish = true;
			}

			// An agari finish also forces isAgari so createNextSequence picks AgariSequence.
			if (SpAPI.IsAgariFinish() && SpAPI.IsKyokuFinish()) {
				_isFinish = true;
				isAgari = true;
			}

			// isRecovery makes createNextSequence restart the round and makes OnExit skip its
			// cleanup.
			if (SpAPI.IsRecoveryContinue()) {
				_isFinish = true;
				isRecovery = true;
				SpAPI.swrDebugPrint("Recovery-Continue1");
				return;
			}

			// While a recovery result is pending, every frame returns here; the finish waits for
			// player data.
			if (SpAPI.IsRecoveryResult()) {
				if (SpAPI.IsVsPlayerDataReady()) {
					ResultParam.SetRecoveryResultParam();
					_isFinish = true;
					next = new FinishGameSequence(parent);
				}
				return;
			}

			parent.kyokuManager.recoveryID = SpAPI.GetRecoverFinishID();

			//リーチ支払い処理
			if (parent.kyokuManager.reachInfo != null) {
				// For each player id whose reach is decided, pays the reach, then updates that
				// player's seat display and score.
				for (short j = 0; j < parent.kyokuManager.reachInfo.Length; j++) {
					if (parent.kyokuManager.reachInfo[j].isDecide()) {
						parent.baManager.ReachPay(j);
						parent.kyokuManager.reachInfo[j].Pay();

						// プレイヤーIDから席を求める
						int seat = parent.baManager.PlayerDatas[j].Seat; 

						// テキストデータ中の席id情報表示
						GameConsole.setCenterConsole_PlayerReach(seat);
						GameConsole.updatePlayerScore(seat, parent.baManager.PlayerDatas[j].Score);
						GameConsole.updateCurrentGyakutenInfo();
					}
				}
			}

			// Quit and replay restart exist only outside multiplayer; quit is checked first, so
			// both at once quit.
			if (!GameModeUtil.IsMultiPlay()) {
				// 選局or(リプレイ対局)終了シーケンスに飛ぶ
				if (!_isFinish && GameConsole.IsQuitGameRequested) {
					GameConsole.IsQuitGameRequested = false;
					_isFinish = true;
					if (SpAPI.IsReplayGSE()) {
						next = new QuitReplaySequence(parent);
					} else {
						next = new QuitSingleGameSequence(parent);
					}
				}

				// 棋譜再生リスタート
				else if (!_isFinish && GameConsole.IsRestartReplayRequested) {
					GameConsole.IsRestartReplayRequested = false;
					GameConsole.IsReplayRestarting = true;
					_isFinish = true;
					next = new StartGameSequence(parent);
				}
			}
			GameConsole.paoDispFlagUpdate();

			if (GameModeUtil.IsMLeagueRule() && SpAPI.paoInfo.IsPaoPlayer()) {
				GameConsole.updateConsole_GyakutenDisp();
			}

			if (!GameCardItemDisplay.IsPopBox()) {
				GameCardItemDisplay.CancelPopBox();
			}

			if (SpAPI.IsFinishRecovery() && parent.kyokuManager != null) {
				parent.kyokuManager.OnRecoveryFinish();
			}

			// When recovery finishes with kyoku play data received, the counters are rebuilt once,
			// then both flags are cleared.
			if (SpAPI.IsRecvKyokuPlayData()) {
				if (SpAPI.IsFinishRecovery()) {
					setChallengeBingoScoreCounter();
					SpAPI.ClrFinishRecovery();
				}
				SpAPI.ClrRecvKyokuPlayData();
			}
		}

		/// <summary>
		/// On recovery this returns early, leaving the fps log and the kyokuManager in place for
		/// the restarted round.
		/// </summary>
		public override void OnExit () {
			base.OnExit ();
			DispManager.SetDaiuchCancelTimer(1f);
			if (isRecovery) {
				SpAPI.swrDebugPrint("Recovery-Continue2");
				return;
			}

			parent.fpsLogger.StopLog();
			parent.fpsLogger.WriteLog("time.log");
			parent.fpsLogger.ResetLog();

			Commentary.Manager.onBeforeAgariRyukyoku();
			
			//局途中流局が起こったかどうか
			if (SpAPI.IsTochuRyukyoku()) {
				DispManager.setTochuRyukyoku();
				WarnWindow.Type RyukyokuType = SpAPI.GetRyukyokuType();
				GameConsole.reqWarnWindow(RyukyokuType, 3.0f);
				Commentary.Manager.onTochuRyukyoku();
				// For KYU_SYU the acting player's seat is used for the display; in network play
				// the tehai is overwritten first.
				if (RyukyokuType == WarnWindow.Type.KYU_SYU) {
					int playerID = SpAPI.GetActID(); // 九種九牌したプレイヤーのID
					if(SpAPI.IsVsNetwork()) {
						// 対戦時は手牌の上書きを行う
						SpAPI.OverWriteTehai();
					}
					DispManager.req9Shu9Hai( parent.baManager.PlayerDatas[playerID].Seat );
				} else {
					DispManager.reqRyukyokuMainTelopAndBGM();
				}
				DispManager.finishSetTehaiArrayOnKyokuEnd();
			}
			
			// Results are captured before the kyokuManager is disposed below.
			parent.scoreDisplayParam = SpAPI.GetScoreDisplayParam ();
			parent.yakuDisplayParam = SpAPI.GetYakuDisplayParam ();
			parent.challengeScoreCounter.OnPlayKyokuEnd(
				SpAPI.GetKyokuPlayData(),
				SpAPI.GetRenzokuAgariMax(), SpAPI.GetRenzokuAgari());
			parent.bingoScoreCounter.OnPlayKyokuEnd(SpAPI.GetKyokuAgariPai());

			parent.kyokuManager.Dispose();
			parent.kyokuManager = null;
			DispManager.SetDaiuchCancelTimer(1f);
		}

		protected override bool isFinish () {
			return _isFinish;
		}

		/// <summary>
		/// A stored next sequence ends the game display before it is returned.
		/// </summary>
		protected override SequenceBase<GameSequenceManager> createNextSequence () {
			if (next != null) {
				DispManager.onGameEnd();
				return next;
			}
			
			if (isRecovery) {
				return new StartKyokuSequence (parent);
			}
			if (isAgari) {
				return new AgariSequence (parent);
			} else {
				return new RyukyokuSequence (parent);
			}
		}

		/// <summary>
		/// Replays the haipai-end and play-end counter updates after recovery, then resumes the
		/// card display with the updated scores.
		/// </summary>
		protected void setChallengeBingoScoreCounter() {
			parent.challengeScoreCounter.OnHaipaiEnd(
				SpAPI.GetHaipaiDoraMax(), SpAPI.IsChicha());
			parent.challengeScoreCounter.OnPlayKyokuEnd(
				SpAPI.GetKyokuPlayData(),
				SpAPI.GetRenzokuAgariMax(), SpAPI.GetRenzokuAgari());
			ChallengeCardItemManager.UpdateCardScoreResume( parent.challengeScoreCounter );

			parent.bingoScoreCounter.OnPlayKyokuEnd(SpAPI.GetKyokuAgariPai());
			BingoCardItemManager.UpdateCardScoreResume( parent.bingoScoreCounter );

			GameCardItemDisplay.SetParam( CardItemManager.GetCardItem() );
			GameCardItemDisplay.Resume();
			CardItemManager.KyokuEnd();
			GameCardItemDisplay.ResetRenewAction(CardItemManager.GetCardItem());
		}
	}
}
