/*
 * Decides at login how to resume a game that was still in progress, and drives the reconnect as a
 * small state machine. OnEntry uses the login status and the server's recovery data to choose a
 * play cancel, an ask-the-server step, or a reconnect, and reads a locally saved recovery file.
 * OnUpdate requests saved recovery data from the server and initializes the match session. It then
 * goes straight to the result scene with that data, or waits for the match peers and retries with
 * a growing delay. Every ending path sets next, which finishes the sequence, and OnExit clears the
 * busy auth state.
 */
using System.Collections;
using DraveBex;
using DraveBex.FileManage;
using MJM;
using MJM.Avatar;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.PlayCertify;
using Util = MJM.PlayCertify.Util;
using MJM.Sequence;
using BribeVex;
using UnityEngine;

namespace Login
{
	internal class StartRecoverySequence : RecoverySequenceBase
	{
		/// <summary>
		/// States for OnUpdate. INIT sends the request and WAIT_APP waits for onReceive.
		/// INIT_SPHINGO sets up the session and VS_PLAYER waits for the match. WAIT_RETRY delays a
		/// new attempt. GOTO_GAME and GOTO_RSLT leave for a scene, and NONE does nothing.
		/// </summary>
		enum Step
		{
			INIT,
			WAIT_APP,
			INIT_SPHINGO,
			VS_PLAYER,
			GOTO_GAME,
			GOTO_RSLT,
			WAIT_RETRY,
			NONE
		}
		/// <summary>
		/// Seconds VS_PLAYER may wait, counted from the last INIT_SPHINGO, before the wait counts
		/// as an error.
		/// </summary>
		private const double VS_SERVER_TIMEOUT = 60.0;
		private Step step;
		private SequenceBase<LoginSequenceManager> next = null;
		private System.DateTime timer;
		/// <summary>
		/// retry_span starts at 3 seconds and grows by 2 per retry, up to 15. retry_time is the
		/// realtimeSinceStartup at which WAIT_RETRY began.
		/// </summary>
		private float retry_span;
		private float retry_time;
		private int retry_ctr;
		private bool app_recovery;
		private byte[] dat_recovery;
		/// <summary>
		/// Caps retries in two ways. A failed recovery ends once retry_ctr reaches this value.
		/// Session errors and timeouts end once the count from AddRecoveryErrorCount exceeds it.
		/// </summary>
		private const int ERROR_RETRY_COUNT = 5;

		/// <summary>
		/// mode_attribute -1 marks that no game mode attribute is known; INIT_SPHINGO turns it into
		/// a null attribute.
		/// </summary>
		public StartRecoverySequence(Regist.AccountData accountData, LoginData loginData, MJM.Network.Login.PostLoginStatusCode loginStat, MJM.Network.Login.RecoveryData playNowRecoveryData, LoginSequenceManager parent)
				: base(new RecoveryData(), parent)	
		{
			recoveryData.accountData = accountData;
			recoveryData.loginData = loginData;
			recoveryData.loginStatus = loginStat;
			recoveryData.playNowRecoveryData = playNowRecoveryData;
			recoveryData.mode_attribute= -1;
		}
		
		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override bool IsFinish()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			// Per-run state is reset on each entry, so counters and data from a prior run do not
			// carry over.
			step = Step.NONE;
			timer = System.DateTime.Now;
			recoveryData.errorKind = RecoveryData.ErrorKind.None;
			retry_span = 3.0f;
			retry_time = 0.0f;
			retry_ctr = 0;
			app_recovery = false;
			dat_recovery = null;
			
			if (recoveryData.playNowRecoveryData != null)
			{
				SpAPI.SetMatchingServerName(recoveryData.playNowRecoveryData.MatchingServerName);
			}

			// Both early exits return before tryLoadRecoveryData, so the local file is only read
			// on the reconnect path.
			if (recoveryData.loginStatus == MJM.Network.Login.PostLoginStatusCode.OK_PLAY_READY)
			{
				//安心のプレイキャンセル
				next = new PlayCancelRecoverySequence(recoveryData, parent);
				return;
			}
			else if (recoveryData.playNowRecoveryData == null)
			{
				//再開データがない場合は、エラーで終了→ANSWERの結果を登録→メニューへ
				next = new AskRecoverySequence(recoveryData, parent);
				return;
			}
			else
			{
				string fname = Util.getFileName ();

				// A missing local file only records an error kind, and missing matching info only
				// changes the count call. In both cases step stays NONE and the start parameters
				// below are set from the server data. When matching info exists, step goes to INIT
				// without setting them.
				if (!LocalStorage.Exist (fname)) {
					recoveryData.errorKind = RecoveryData.ErrorKind.NoRecoverDataBefore;
				} else if (!SpAPI.ExistMatchingInfo()) {
					SpAPI.CountRecoveryInfo (false);
					
				} else {
					SpAPI.CountRecoveryInfo (true);
					step = Step.INIT;
				}
				
				if (step == Step.NONE) {
					SpAPI.SetGameStartParam (
						recoveryData.playNowRecoveryData.PlayCount,
						uint.MaxValue,
						uint.MaxValue,
						(uint)recoveryData.playNowRecoveryData.GameMode,0);
					recoveryData.mode_attribute=(int)recoveryData.playNowRecoveryData.GameModeAttr;
					step = Step.INIT;
				}
			}

			tryLoadRecoveryData ();
		}
		/// <summary>
		/// Any reply, success or not, moves on to INIT_SPHINGO. Only a successful OK reply sets
		/// app_recovery and keeps a copy of the bytes.
		/// </summary>
		private void onReceive( bool success , System.Net.HttpStatusCode statusCode, byte[] binData)
		{
			SpAPI.swrDebugPrint ("RECV recoveryData:" + success + " " + statusCode );

			if( success && statusCode == System.Net.HttpStatusCode.OK ) { 
				app_recovery = true;
				dat_recovery = new byte[ binData.Length];	// 保存データ
				binData.CopyTo( dat_recovery, 0 );
			}
			
			step = Step.INIT_SPHINGO;
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			switch (step)
			{
				case Step.INIT: {
					// スワップ用を取る
					ApplicationServerAPI.RequestRecoveryData( 999, new MJM.Network.Playdata.ReceiveRecoveryDataCallback( onReceive ));
					// Moving straight to WAIT_APP sends the request once per attempt; onReceive
					// advances the step.
					step = Step.WAIT_APP;
					break; }

				case Step.WAIT_APP:
					break;
					
				case Step.INIT_SPHINGO: {
					//マッチングデータ初期化
					SpAPI.VsPlayerData info;
					GameMode mode = (GameMode)SpAPI.GetGameMode();			// 前回のモードを採用する
					GameModeAttribute? modeAtt = null;
					
					if( recoveryData.mode_attribute != -1 ) {
						modeAtt = (GameModeAttribute)recoveryData.mode_attribute;
					}
					
					Matching.MatchingAEManager.GetVsPlayerData(out info, mode, modeAtt );
				
                    Game.Rule.SetRule();
                    
					SpAPI.RecoveryStart(recoveryData.playNowRecoveryData);
					SpAPI.Init(info, app_recovery );
					SpAPI.ClearConnectCtr();
					SpAPI.swrDebugPrint( "RECOVERY GAMEMODE >> " + mode+"<"+retry_ctr+">APP<" + app_recovery + ">");
					
					// With server data, the session gets that data and goes straight to the result
					// scene. Without it, the sequence waits for the match peers in VS_PLAYER.
					if( app_recovery ){	// アプリの保存データを回す
						SpAPI.SetRecoveryData(dat_recovery);
						step = Step.GOTO_RSLT;
					}else{
						step = Step.VS_PLAYER;
					}
					
					// The VS_PLAYER timeout is measured from this moment, and each retry passes
					// through here again.
					timer = System.DateTime.Now;
					break;}
				
				case Step.WAIT_RETRY:
					float nowTime = Time.realtimeSinceStartup;

					// Worked delays: the first retry fires after more than 3 s, then after 5, 7,
					// 9, 11, 13, and 15 s onward.
					if( nowTime - retry_time > retry_span ) {
						retry_ctr++;
						retry_span += 2.0f;
						if( retry_span > 15.0f ) {  retry_span = 15.0f; }
						step = Step.INIT;
						SpAPI.swrDebugPrint( "RECOVER RETRY!! " + retry_ctr + " span" + retry_span);	
					}
					break;
						
					
				case Step.VS_PLAYER:
					// retry_ctr runs from 0, so a failed recovery is retried at most five times.
					// On the sixth failure, with retry_ctr at 5, it reports GameRoomNotFound.
					if (SpAPI.IsRecoveryFailed()) {
						// 繋がらなかった
						if (retry_ctr < ERROR_RETRY_COUNT) {
							recoveryData.errorKind = RecoveryData.ErrorKind.None;
							retry_time = Time.realtimeSinceStartup;
							step = Step.WAIT_RETRY;
						} else {
							SpAPI.swrDebugPrint("GAMEROOM NOT FOUND!!" + retry_ctr);
							recoveryData.errorKind =  RecoveryData.ErrorKind.GameRoomNotFound;
							next = new AskRecoverySequence(recoveryData, parent);
						}
					} else if (SpAPI.IsVsPlayerDataReady()) {
						//ゲームへ
						step = Step.GOTO_GAME;
						SpAPI.swrDebugPrint("GOTO_GAME!!");
					} else {
						System.TimeSpan timeOver = new System.TimeSpan( System.DateTime.Now.Ticks - timer.Ticks );
						if (SpAPI.GetRecoveryMode() == SpAPI.RecoveryMode.Error ||
							SpAPI.IsErrorHappened() ||timeOver.TotalSeconds > VS_SERVER_TIMEOUT) {
							// スフィンゴの接続エラーやアプリ側のエラー
							int retry_count = 0;
							// In preconnect mode retry_count stays 0, which never exceeds the cap,
							// so these errors always go to WAIT_RETRY.
							if( !SpAPI.IsPreconnectMode() ) {
								retry_count = SpAPI.AddRecoveryErrorCount();
							}
							SpAPI.swrDebugPrint( "RECOVER ERROR!! " + retry_count +" "+ timeOver.TotalSeconds + "sec " + (SpAPI.IsPreconnectMode()?"PreconnectMode":string.Empty));
							
							if( retry_count > ERROR_RETRY_COUNT ) {
								// The error kind names the first cause that matches, in this
								// order: session error, timeout, other.
								if (SpAPI.GetRecoveryMode () == SpAPI.RecoveryMode.Error || SpAPI.IsErrorHappened ()) {
									recoveryData.errorKind = RecoveryData.ErrorKind.SpAPIError;
								} else if (timeOver.TotalSeconds > VS_SERVER_TIMEOUT) {
									recoveryData.errorKind = RecoveryData.ErrorKind.NoResponseServer;
								} else {
									recoveryData.errorKind = RecoveryData.ErrorKind.OtherError;
								}
								SpAPI.DelPushDisconnectErrButton( false );
								next = new AskRecoverySequence(recoveryData, parent);
							} else { //リトライ
								recoveryData.errorKind = RecoveryData.ErrorKind.None;
								retry_time = Time.realtimeSinceStartup;
								step = Step.WAIT_RETRY;
							}
						}
					}
					break;
				case Step.GOTO_GAME:
					// Both exits hide the bottom bar and restart the avatar for the player's own
					// ID, then restore any tournament stage before loading the scene.
					Global.BottomBar.IsVisible = false;
					Global.StatusBar.IsFull = false;
					MJM.Avatar.AvatarUtil.Reset();
					MJM.Avatar.AvatarUtil.Start((short)SpAPI.GetMyID());
					tryRecoverTournamentFlag();
					if (GameModeUtil.IsEvent()) {
						DispManager.loadEventRaxaData( SceneName.Login );	// イベント用Raxa
					}
					Commentary.Manager.StartupMode = Commentary.GameParameters.StartupMode.Recovery;
					next = new LoadLevelWithResourceSequence(SceneName.Game, parent);
					break;
				
				case Step.GOTO_RSLT:
					Global.BottomBar.IsVisible = false;
					Global.StatusBar.IsFull = false;
					MJM.Avatar.AvatarUtil.Reset();
					MJM.Avatar.AvatarUtil.Start((short)SpAPI.GetMyID());
					tryRecoverTournamentFlag();
					if (GameModeUtil.IsEvent()) {
						DispManager.loadEventRaxaData( SceneName.Login );	// イベント用Raxa
					}
					// The result path also sets recovery result parameters and requests the main
					// menu before loading the result scene.
					Result.ResultParam.SetRecoveryResultParam();
					MenuSequenceManager.RequestForceMainMenu();
					next = new LoadLevelWithResourceSequence(SceneName.Result, parent);
					break;
				
				case Step.NONE:
					break;
					
				default:
					break;
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			SpAPI.ClrBusyAuth();
		}

		/// <summary>
		/// Reads the local recovery file. Only when its uniqueid matches the current session's
		/// UniqueID are its time, count and serial passed to Util.setRecoverData. A time not in
		/// yyyy-MM-dd HH:mm:ss form throws, the exception is swallowed, and nothing is set.
		/// </summary>
		private void tryLoadRecoveryData()
		{
			try
			{
				string fname = Util.getFileName ();

				if (LocalStorage.Exist (fname)) {
					Hashtable json = LocalStorage.Read (fname);

					string sessionUID = JSONUtil.NoExeption.GetStringFromJSON (json, "uniqueid");
					if ( sessionUID != null && NetworkSessionManager.sessionData != null && sessionUID == NetworkSessionManager.sessionData.UniqueID) {
						uint count  = (uint)JSONUtil.GetNumberFromJSON (json, "count");
						string serial  = JSONUtil.GetStringFromJSON (json, "serial");
						string timeString = JSONUtil.GetStringFromJSON (json, "time");
						System.DateTime time = System.DateTime.ParseExact(timeString, "yyyy-MM-dd HH:mm:ss", null);

						Util.setRecoverData (time, count, serial, recoveryData.playNowRecoveryData != null ? recoveryData.playNowRecoveryData.MatchingServerName : null);
					}
				}
			}
			catch (System.Exception e)
			{
				// 特に何もしない
			}
		}

		/// <summary>
		/// Only when the player's own match data carries a stage ID defined in Tournament.StageID
		/// does this set the main mode to TournamentV2 and restore that stage.
		/// </summary>
		private void tryRecoverTournamentFlag()
		{
			SpAPI.VsPlayerData vsPlayerData;
			if (SpAPI.GetVsPlayerData(SpAPI.GetMyID(), out vsPlayerData)
				&& System.Enum.IsDefined(typeof(Tournament.StageID), vsPlayerData.tournament_stage_id)) {

				MJM.UserDataManager.SetData(MJM.UserDataType.EntryMainModeType, Menu.MainModeType.TournamentV2);
				Tournament.Util.SetStageID_ForRecover((Tournament.StageID) vsPlayerData.tournament_stage_id);
			}
		}
	}
}
