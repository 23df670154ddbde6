/*
 * Runs the win presentation for each winning result as a chain of stages: start, ura dora reveal,
 * a short wait, yaku-by-yaku display and a final wait, then loops back to the reveal for the next
 * queued result. The constructor queues the results, sets up the main overlay (a gold variant when
 * the seat-0 winner qualifies) and an optional chip display. Each stage is an entry/update/exit
 * trio linked with manager.SetNext, and exit methods pop the next result or schedule the next
 * stage. During display a YakuVoiceManager calls back into requestYakuAuth and requestManganAuth
 * to create yaku plates and the mangan telop. Per-result state (2D tiles, avatar, wareme overlay,
 * chips) is cleared or rebuilt per result and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AEU = DraveBex;
using DraveBex;
using Commentary;
using Console = Game.Console;
using MJM;
using MJM.Device;

using MJM.SequenceAuthController;
using ObjDisp;

using Game.YakuVoice;
using MJM.Avatar;

namespace Game {

	// =========================================================
	// 演出：和了演出
	// =========================================================
	public class YakuDisplay : SequenceAuthController {

		// ------------------------------
		// Constant
		// ------------------------------
		private const float yakuFirstWaitSec = 1.1333333f;		// ドラめくり最終タイミングから役名表示開始までの秒数

		/// <summary>
		/// Used as the final WAIT length; yakuAuthStart restores it for every result, because a
		/// skip during a mangan telop sets yakuLastWaitSec to zero.
		/// </summary>
		private const float yakuLastWaitSecDefault = 3.0f;		// 役表示完了後の時間
		/// <summary>
		/// setYakuAuthControl pauses each yaku plate once its currentTime reaches this value; by
		/// then the fade-in formula has already reached full opacity (about 0.67 seconds).
		/// </summary>
		private const float yakuAuthPauseSec = 1.0f;			// 役一覧のオーバーレイシーケンスが一時停止する位置（秒）

		// ------------------------------
		// [priority] Definition
		// ------------------------------
		public enum YakuPriority {
			/// <summary>
			/// Priority values handed to the auth controller and avatar; Yaku is the one passed to
			/// setAuthParams in the constructor, and Avatar is assigned to the winner's avatar
			/// plate.
			/// </summary>
			Base	    = 1,	// 演出の親オーバーレイ
			Avatar	    = 2,	// 供託などのアバター
			Yaku	    = 3,	// 役など
			AgariMark   = 4,	// 和了表示
			WaremeOverlay = 5,	// 割れ目
		}

		// ------------------------------
		// Sequence定義
		// ------------------------------
		public enum YakuSequence {
			/// <summary>
			/// Values stored in the inherited sequence field by each entry method, so onSkip can
			/// switch on the current stage.
			/// </summary>
			START,
			/// <summary>
			/// The stage where the main overlay loops its dora section and, for reach wins, the ura
			/// dora cut-in runs.
			/// </summary>
			DORA_MEKURI,
			YAKU_1ST_WAIT,
			/// <summary>
			/// The stage where voiceManager drives yaku plates each frame; it is left when
			/// voiceManager.Update returns true.
			/// </summary>
			YAKU_DISP,
			WAIT,
			/// <summary>
			/// Count marker only; no stage uses it.
			/// </summary>
			MAX,
		}

		/// <summary>
		/// Part definitions registered with the main overlay in the constructor. There are ten
		/// YAKU_ELEMENT entries, matching the ten plate slots (0 to 9) that yakuAuthClear,
		/// setYakuAuthControl and getYakuAuthTagName address, plus the telop, win mark, wareme and
		/// chip parts.
		/// </summary>
		private MJM.SequenceAuthController.AuthParam[] partsAuthParams = {
			new MJM.SequenceAuthController.AuthParam( "AGARITYPE"	           , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_TELOP"	           , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "YAKU_ELEMENT"		   , AEU.WrapMode.Loop		, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "WAREME"				   , 5, AEU.WrapMode.ClampForever, false, true  ),
			new MJM.SequenceAuthController.AuthParam( "AVATAR_DUMMY"										),
			new MJM.SequenceAuthController.AuthParam( "CHIP_1"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_2"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_X"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_XX"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_X"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_XX"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_X"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_XX"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_X"				   , AEU.WrapMode.Loop		, false, false ),
			new MJM.SequenceAuthController.AuthParam( "CHIP_XX"				   , AEU.WrapMode.Loop		, false, false ),
		};

		/// <summary>
		/// Plate background layer names, indexed by the YakuPlate value that the voice manager
		/// passes to requestYakuAuth; a plate value outside 0 to 5 would index past the array.
		/// </summary>
		private string[] yakuPlateName = {
			"BLUE",
			"GREEN",
			"YELLOW",
			"ORANGE",
			"RED",
			"RAINBOW",
		};
		/// <summary>
		/// Replaced by the deserialized debug copy in the constructor when a saved "YAKU" entry
		/// exists.
		/// </summary>
		private YakuDisplayParam param;
		private ScoreDisplayParam scoreDisplayParam;
		/// <summary>
		/// Deposit and honba counts are shown only for the first result: yakuAuthStart zeroes them
		/// after use, so later winners in a multi-ron show no additions.
		/// </summary>
		private int kyoutakuPoint;
		private int honbaPoint;

		/// <summary>
		/// The result being presented now; set by setNextPlayerResult and read by almost every
		/// stage and chip method, so it must be non-null from the dora reveal stage onward.
		/// </summary>
		private YakuDisplayParam.YakuAgariResult agariResult;
		/// <summary>
		/// FIFO queue of results still to present, filled once by setYakuParam and consumed from
		/// index 0.
		/// </summary>
		private List<YakuDisplayParam.YakuAgariResult> agariResults = new List<YakuDisplayParam.YakuAgariResult>();
		/// <summary>
		/// Latches after the first result that triggers the ura dora cut-in, so the cut-in is
		/// requested at most once per YakuDisplay.
		/// </summary>
		private bool isDoraMekuri = false;
		/// <summary>
		/// Set when the dora reveal stage is skipped; from then on doraMekuriAction and flash
		/// callbacks build chip totals directly instead of playing flashes.
		/// </summary>
		private bool doraMekuriSkipFlag = false;
		private Console.TehaiArea2D tehai2D = null;
		private Console.NakihaiArea2D nakihai2D = null;
		/// <summary>
		/// Built once and kept across results (setWanpaiDisp returns early when it exists); also
		/// gates updateDoraMekuri and doraMekuriAction.
		/// </summary>
		private Console.Wanpai2D wanpai2D = null;
		private YakuVoiceManager voiceManager = null;
		/// <summary>
		/// Index of the next ura dora to flip in doraMekuriAction; reset to 0 when a cut-in is
		/// requested.
		/// </summary>
		private int uradoraNum = 0;
		/// <summary>
		/// Last han value written to HAN_TOTAL; -1 never matches a real count, so the first
		/// setTotalHan call after each reset always writes.
		/// </summary>
		private int countHan = -1;
		private AvatarPlate avatar = null;
		/// <summary>
		/// True when the seat-0 result qualifies for the ura dora cut-in effect; selects the
		/// YAKU_GOLD overlay and changes vibration handling.
		/// </summary>
		private bool isGoldWaku = false;
        /// <summary>
        /// Mutable copy of the last-wait constant so a skip can shorten the WAIT stage to zero for
        /// the current result only.
        /// </summary>
        private float yakuLastWaitSec = yakuLastWaitSecDefault;

		/// <summary>
		/// Null unless chip rules are active; every chip call is guarded on it.
		/// </summary>
		private YakuChipDisp chipDisp = null;

		// コンストラクタ
		public YakuDisplay( YakuDisplayParam param, ScoreDisplayParam scoreDisplayParam, bool skipEnable )
			: base( skipEnable )
		{
			// Timing records opened here are written to the log in OnExit.
			debugRecord.StartRecord( "Constructor" );

			this.param = param;
			this.scoreDisplayParam = scoreDisplayParam;

			// A saved debug "YAKU" entry replaces the passed-in param entirely (NoCheckFlag set);
			// otherwise, when auto-save is on, the live param is serialized for later
			// reproduction.
			if ( debugParam.IsLoad( "YAKU" ) ) {
				string serializeStr = debugParam.Load( "YAKU" );
				// An empty saved string leaves the real param in place.
				if ( serializeStr != string.Empty ) {
					YakuDisplayParam tmp = this.param.DeserializeString( serializeStr );
					writeLog( string.Format( "DeSerizlize Time: {0:F2} msec.", ( this.param.DeSerializeTime * 1000.0f ) ) );
					this.param = tmp;
					this.param.NoCheckFlag = true;
				}
			} else {
				if ( debugParam.IsAutoSave( "YAKU" ) ) {
					debugParam.AutoSave( "YAKU", this.param.GetSerializeString( this.param ) );
					writeLog( string.Format( "Serizlize Time: {0:F2} msec.", ( this.param.SerializeTime * 1000.0f ) ) );
				}
			}

			//チャプター開始変数化
			string tag = "YAKU";

			// Finds the result whose player maps to seat 0; with no such result (another player
			// won) the overlay stays on the normal "YAKU" tag.
			YakuDisplayParam.YakuAgariResult my_result = this.param.AgariResult.Find( x => this.param.GetSeat( x.PlayerID ) == 0 );
			isGoldWaku = false;
			if ( my_result != null ) {
				if ( Game.Console.Util.checkUradoraCutinEffectRequest( my_result ) ) {
					tag = "YAKU_GOLD";
					isGoldWaku = true;
				}
			}
	
			// Main overlay setup; must run before setYakuParam and the first stage, since MainAuth
			// and the part registry come from this call.
			AuthParam authParam = new AuthParam( tag, 3, AEU.WrapMode.Loop, true );
			authController.setAuthParams( DraveBex.FileSets.GAME.YAKU.FileSet, authParam, partsAuthParams, (int)YakuPriority.Yaku );

			//チップ演出
			if (GameModeUtil.IsChipRule() || BribeVex.SpAPI.IsReplayGSE() && BribeVex.SpAPI.IsReplayChipRule() )
			{
				// By C# precedence this condition is IsChipRule() || (IsReplayGSE() &&
				// IsReplayChipRule()), so replays use their own chip rule flag.
				chipDisp = new YakuChipDisp( authController );
			}

			// Queues all results but leaves agariResult null; exitStart pops the first one.
			setYakuParam( this.param );
			setYakumanTag( this.param );

			//初期値
			manager.SetNext( entryStart, updateStart, exitStart );
			// Four sixtieths of a second pass before the first stage; onSkip ignores input while
			// manager.Wait1stUpdate() reports this wait.
			manager.SetWait1stSec( 4.0f / 60.0f );

			debugRecord.EndRecord( "Constructor" );

		}//public YakuDisplay()	- コンストラクタ

		/// <summary>
		/// Releases chip objects, the three 2D tile areas and the avatar before the base class
		/// stops updates, so nothing per-frame touches them after release.
		/// </summary>
		public override void Dispose() {
			//追加リソース開放
			if ( chipDisp != null ) { chipDisp.Dispose(); }
			
			clearHaiDisp();
			resetAvatar();

			base.Dispose(); //RemoveRequest()が呼ばれる = Updateが止まる
		}


	
		// ---------------------------
		// 生成時のエントリー
		// ---------------------------
		public override void OnEntry() {
			debugRecord.StartRecord( "OnEntry" );

			base.OnEntry();

			// Hides and pauses the main overlay until yakuAuthStart turns it back on when the
			// first result is drawn.
			MainAuth.videoActive = false;
			MainAuth.audioActive = false;

			MainAuth.Pause();

			// Forces a garbage collection at entry and exit so collection pauses fall outside the
			// animated stages.
			callGCCollect( "YakuDisplay OnEntry" );

			debugRecord.EndRecord( "OnEntry" );
		}

		// ---------------------------
		// 削除時のエグジット
		// ---------------------------
		public override void OnExit() {
			debugRecord.StartRecord( "OnExit" );

			base.OnExit();

			callGCCollect( "YakuDisplay OnExit" );

			debugRecord.EndRecord( "OnExit" );
			// Flushes all debugRecord timings collected during this display to the log.
			writeLog( debugRecord.WriteLogRecord() );
		}

	

		// ---------------------------
		// 更新ハンドラ
		// ---------------------------
		public override void OnUpdate() {
			onUpdateSequenceManager();
		}

		// ---------------------------
		// デバッグ情報表示
		// ---------------------------
		protected override void debugDisp() {
			// Adds the running han count and each queued voice entry to the debug text when a
			// voice manager exists (only between entryYaku1stWait and exitWait).
			if ( voiceManager != null ) {
				debugMessage += string.Format( "TotalHan:{0}\n", voiceManager.HanCount );

				for ( int i = 0; i < voiceManager.VoiceList.YakuVoiceReadList.Count; i++ ) {
					debugMessage += voiceManager.VoiceList.YakuVoiceReadList[i].GetInfoString() + "\n";
				}
			}

			base.debugDisp();
		}

		// ---------------------------
		// スキップ
		// ---------------------------
		protected override void onSkip( object sender ) {
			// Ignores skips once finished or during the initial wait set in the constructor.
			if ( IsFinish || manager.Wait1stUpdate() ) {
				return;
			}

			// Any accepted skip cuts off the commentary voice before the stage-specific handling
			// below.
			Commentary.Manager.CancelPlayingVoice();

			switch ( sequence ) {
			case (int)YakuSequence.START:
				break;
			// Skipping the reveal marks the reveal as skipped and goes straight to the first wait;
			// the cut-in itself is cancelled in entryYaku1stWait.
			case (int)YakuSequence.DORA_MEKURI:
				doraMekuriSkipFlag = true;
				manager.SetNext( entryYaku1stWait, updateYaku1stWait, exitYaku1stWait );
				break;
			case (int)YakuSequence.YAKU_1ST_WAIT:
				// Normally non-null here because entryYaku1stWait creates it; if null the whole
				// display ends.
				if ( voiceManager == null ) {
					IsFinish = true;
				} else {
					// Starts then skips the voice manager so every yaku is requested at once,
					// forces all plates to full opacity, writes the total han, snaps the wareme
					// overlay to its end and enters the display stage.
					voiceManager.Start();
					voiceManager.Skip();
					setYakuAuthControl( true );
					setTotalHan( MainAuth );
					fixWaremeOverlayImmediate();
					manager.SetNext( entryYakuDisplay, updateYakuDisplay, exitYakuDisplay );
				}
				break;
			case (int)YakuSequence.YAKU_DISP:
				if ( voiceManager == null ) {
					IsFinish = true;
				} else {
					// First skip in the display stage completes the yaku list; a skip once the
					// mangan telop has been requested jumps to WAIT with zero wait, ending this
					// result at once.
					if ( !voiceManager.ManganRequestFlag ) {
						voiceManager.Skip();
						setYakuAuthControl( true );
						setTotalHan( MainAuth );
					} else {
						yakuLastWaitSec = 0.0f;
						manager.SetNext( entryWait, updateWait, exitWait );
					}
					fixWaremeOverlayImmediate();
				}
				break;
			case (int)YakuSequence.WAIT:
				// Ending the rest time immediately makes updateWait return true on its next check,
				// moving to the next result or finishing.
				fixWaremeOverlayImmediate();
				manager.StartRestTime( 0.0f );
				break;
			default:
				break;
			}
		}//protected override void onSkip()	- スキップ

	
		// ********************************************************
		// シーケンス
		// ********************************************************
	
		// ---------------------------
		// シーケンス：開始
		// ---------------------------
		private void entryStart() {
			sequence = (int)YakuSequence.START;
		}
		private bool updateStart() {
			return true;
		}
		private bool exitStart() {
			// Pops the first result; with an empty queue it returns true without scheduling
			// another stage, which ends the sequence.
			if ( !setNextPlayerResult() ) {
				return true;
			}
			manager.SetNext( entryDoraMekuri, updateDoraMekuri, exitDoraMekuri );
			return false;
		}

		// ---------------------------
		// シーケンス：ドラめくり
		// ---------------------------
		private void entryDoraMekuri() {
			debugRecord.StartRecord( "entryDoraMekuri" );

			sequence = (int)YakuSequence.DORA_MEKURI;
			
			// Captures whether an earlier result already ran the cut-in, before it may be latched
			// below.
			bool isDoraMekuriOld = isDoraMekuri;
			bool isDoraMekuriNew = isDoraMekuriAgari( agariResult.isReach, agariResult.yakuman, agariResult.isNagashiMangan, agariResult.yaku );

			// Only the first qualifying result requests the cut-in; the black background is
			// removed so the cut-in is not dimmed, and updateDoraMekuri requests it again when the
			// cut-in ends.
			if ( isDoraMekuriNew && isDoraMekuri == false ) {
				//ドラめくり演出リクエスト(ドラめくり演出の前に発動。ドラめくり演出に重なる)
				requestDoraCutin( agariResult );
				isDoraMekuri = true;
				destroyBgMask();
			}

			//アバター破棄
			resetAvatar();
			//割れ目演出を状態初期化
			eraseWaremeOverlay();

			//演出開始
			setWinDoraMekuri();
	
			// Clears plates, telop, win mark and chip objects left by the previous result before
			// drawing this one.
			yakuAuthClear();
			yakuAuthStart( agariResult );

			//チップ演出をドラめくり終了位置に反映
			if ( chipDisp != null && isDoraMekuriNew && isDoraMekuriOld ) {
				List<Game.Console.Pai2D> tehaiArray = tehai2D.getPai2D_Array();
				List<Game.Console.Pai2D> nakihaiArray = nakihai2D.getPai2D_Array();
				chipDisp.CreateTotalUradora( tehaiArray, nakihaiArray, agariResult );
			}

			// Called after yakuAuthStart; on the first result it builds the dora window,
			// afterwards it returns at once.
			setWanpaiDisp( MainAuth, agariResult );
			debugRecord.EndRecord( "entryDoraMekuri" );
		}
		private bool updateDoraMekuri() {
			// Without a dora window there is nothing to wait for, so the stage ends at once.
			if ( wanpai2D == null) {
				return true;
			}

			debugRecord.StartRecord( "updateDoraMekuri" );

			bool ret = false;
			//ドラめくりのカットインが消えた場合に背景画像リクエスト
			if ( !OverlayCutin.isCutinPlaneActive() ){
				requestBgMask();
				ret = true;
			}

			debugRecord.EndRecord( "updateDoraMekuri" );
			return ret;
		}
		private bool exitDoraMekuri() {
			manager.SetNext( entryYaku1stWait, updateYaku1stWait, exitYaku1stWait );
			return false;
		}

		// ---------------------------
		// シーケンス：1stウェイト
		// ---------------------------
		private void entryYaku1stWait() {
			debugRecord.StartRecord( "entryYaku1stWait" );

			sequence = (int)YakuSequence.YAKU_1ST_WAIT;
			// Starts the rest timer that updateYaku1stWait polls before yaku names begin.
			manager.StartRestTime( yakuFirstWaitSec );

			//ドラめくりカットイン削除
			cancelDoraCutin();

			//背景画像リクエスト＞＞＞アバター設定の前に背景をリクエストすることでアバター描画順を下げる
			requestBgMask();

			//演出開始準備
			setWinYaku();

			//割れ目アニメリクエスト
			startWaremeOverlay( agariResult );

			//アバター設定
			int seat = param.GetSeat( agariResult.PlayerID );
			// Seat comes from the winner's player ID via param.GetSeat, so the avatar matches the
			// seat layout, not the raw ID.
			setAvatar( seat );

			//翻数表示の初期化
			countHan = -1;

			//ボイス設定
			voiceManager = new YakuVoiceManager( agariResult.yaku, agariResult.manganNum, requestYakuAuth, requestManganAuth );

			callGCCollect( "entryYaku1stWait" );

			debugRecord.EndRecord( "entryYaku1stWait" );
		}//private void entryYaku1stWait()	- ドラめくり後ウェイト開始

		private bool updateYaku1stWait() {
			//ドラめくりの最終めくりから一定時間待つ
			if ( manager.IsFinishRestTime() ) {
				return true;
			}

			return false;
		}
		private bool exitYaku1stWait() {
			manager.SetNext( entryYakuDisplay, updateYakuDisplay, exitYakuDisplay );

			return false;
		}

		// ---------------------------
		// シーケンス：役表示
		// ---------------------------
		private void entryYakuDisplay() {
			sequence = (int)YakuSequence.YAKU_DISP;

			// Starts voice playback; the update method then advances it each frame.
			voiceManager.Start();
		}
		private bool updateYakuDisplay() {
			debugRecord.StartRecord( "updateYakuDisplay" );

			// Update returns true when the voice sequence has finished, which ends this stage.
			bool ret = voiceManager.Update();
			// False means plates already at the pause point stay paused and untouched; only those
			// still fading are updated.
			setYakuAuthControl( false );
			setTotalHan( MainAuth );

			// Once every yaku voice has been requested, the wareme loop is allowed to play out to
			// its end.
			if ( voiceManager.IsAllYakuVoiceRequested ) {
				fixWaremeOverlay();
			}

			debugRecord.EndRecord( "updateYakuDisplay" );

			return ret;
		}

		private bool exitYakuDisplay() {
			manager.SetNext( entryWait, updateWait, exitWait );

			return false;
		}

		// ---------------------------
		// シーケンス：ウェイト
		// ---------------------------
		private void entryWait() {
			sequence = (int)YakuSequence.WAIT;

			// Holds for yakuLastWaitSec: the default three seconds, or zero after a mangan-stage
			// skip.
			manager.StartRestTime( yakuLastWaitSec );

			// Forces every plate to its final opacity and refreshes the han total so the finished
			// state is shown during the wait.
			setYakuAuthControl( true );
			setTotalHan( MainAuth );
		}

		private bool updateWait() {
			if ( manager.IsFinishRestTime() ) {
				return true;
			}

			return false;
		}
		private bool exitWait() {
			// Voice manager is released per result; onSkip and debugDisp treat null as no active
			// voice.
			voiceManager.Dispose();
			voiceManager = null;

			// Returns to the dora reveal stage when another result is queued, so each winner gets
			// the full reveal through wait sequence.
			if ( setNextPlayerResult() ) {
				//次のプレイヤーの和了演出有り
				manager.SetNext( entryDoraMekuri, updateDoraMekuri, exitDoraMekuri );
				return false;
			} else {
				//全ての和了演出を表示した場合
				return true;
			}
		}


		// ********************************************************
		// 処理
		// ********************************************************
		//------------------------------
		// 役満チェック
		//------------------------------
		private void setYakumanTag( YakuDisplayParam param ) {
			// Builds a space-separated list of yakuman names for the seat-0 result only; other
			// seats are skipped.
			string yakumanStr = "役満";
			bool isYakuman = false;
			for ( int i = 0; i < param.AgariResult.Count; i++ ) {
				YakuDisplayParam.YakuAgariResult result = param.AgariResult[i];
				int seat = param.GetSeat( result.PlayerID );

				if ( seat != 0 ) { 
					continue;
				}

				int resultYakuCount = result.yaku.Count;
				for ( int j = 0; j < resultYakuCount; j++ ) {
					// A yaku counts only when its yakuman value is positive and the name lookup
					// returns non-null.
					if ( result.yaku[j].yakuman > 0 ) {
						string yakumanName = NORLATEC.Utility.GetYakumanName( result.yaku[j].yaku );
						if ( yakumanName != null ) {
							isYakuman = true;
							yakumanStr += " " + yakumanName;
						}
					}
				}
			}
		}

		//------------------------------
		// 配列に情報セットしていくよ
		//------------------------------
		private void setYakuParam( YakuDisplayParam param ) {
			// Adds to agariResults without clearing, so calling this twice would queue each result
			// twice.
			this.param = param;

			//参照していく
			kyoutakuPoint = param.KyoutakuPoint;
			honbaPoint    = param.Honba;

			//和了情報を格納しなおす
			for ( int i = 0; i < param.AgariResult.Count; i++ ) {
				agariResults.Add( param.AgariResult[i] );
			}

			//次の和了情報をセットする
			agariResult = null;
		}

		//------------------------------
		// 和了情報をスタックから一つ取り出します(フラグで判定)
		//------------------------------
		private bool setNextPlayerResult() {
			// Removes from the front, so results are shown in the order they appear in
			// param.AgariResult; returns false and nulls agariResult once empty.
			bool ret_flag = false;

			if ( agariResults.Count > 0 ) {
				agariResult = agariResults[0];
				agariResults.RemoveAt( 0 );	//一つ取り出したらリストを減らす
				ret_flag = true;
			} else {
				agariResult = null;
				ret_flag = false;
			}


			return ret_flag;
		}

		// ドラめくり
		private void setWinDoraMekuri() {
			if ( MainAuth == null ) {
				return;
			}
			// Limits playback to the "DORA__LOOP" marker range and loops it, keeping the overlay
			// busy for however long the cut-in lasts.
			AEFunctions.SetTimeRangeByMarker( MainAuth, "DORA__LOOP" );

			//wrapModeはClampForeverだとリピートしない
			MainAuth.wrapMode = AEU.WrapMode.Loop;
			MainAuth.Seek( MainAuth.startTime );
			MainAuth.Play();
		}

		// 役演出
		private void setWinYaku() {
			if ( MainAuth == null ) {
				return;
			}
			// Clears the dora loop range set by setWinDoraMekuri, so the full timeline is
			// available again.
			AEFunctions.RestTimeRange( MainAuth );

			MainAuth.wrapMode = AEU.WrapMode.ClampForever;

			//アニメ一時停止
			MainAuth.Pause();

			//アニメ開始指定
			float pauseSec = authController.getMarkerTime( "YAKU_TELOP__SKIPSTOP" );
			MainAuth.Seek( pauseSec ); //一時停止のフレーム位置に移動


			//表示初期状態
			AE.ILayer yakuAllLayer = AEFunctions.FindLayerByPath( MainAuth.composition, "YAKU_ALL" );
			// Passing an empty name to the switch layer resets "YAKU_ALL" before any plate is
			// placed.
			authController.castAndSetVisibleLayer( yakuAllLayer, string.Empty );

			//表示初期状態② 満貫等のテロップは非表示
			AE.ILayer telopLayer = AEFunctions.FindLayerByPath( MainAuth.composition, "YAKU_TELOP__POS" );
			// The limit telop stays hidden until requestManganAuth creates its part.
			authController.setVisibleLayer( telopLayer, false );
		}

		// 割れ目演出開始
		private void startWaremeOverlay( YakuDisplayParam.YakuAgariResult agariResult ) {
			if ( MainAuth == null ) {
				return;
			}

			//URLリプレイ中は不要
			if ( MJM.ReplayUtil.isUrlReplay() ) { return; }

			bool showWareme = false;

			//割れ目候補席
			int waremeSeat;
			// Needs a wareme rule and a wareme seat from DispManager, then that seat converted to
			// a player ID.
			if ( DispUtil.IsRuleWithWareme() && DispManager.getWaremeSeat( out waremeSeat ) ) {
				//割れ目演出を出す必要あるか

				//割れ目候補席をプレイヤーIDに変換
				int local_waremePlayerID;
				if ( seatToPlayerID( waremeSeat, out local_waremePlayerID ) ) {

					// Shown when the wareme player is the winner; otherwise shown only when the
					// first payment record in which the winner gains also has the wareme player
					// with a negative balance, for example winner +8000 and wareme player -8000 in
					// the same record.
					if ( agariResult.PlayerID == local_waremePlayerID ) {
						//割れ目候補者である
						showWareme = true;

					} else {
						//精算情報を調べて、割れ目候補者が和了者に支払っているか調べる
						ScoreDisplayParam.PaymentInfo info;
						if ( searchPaymentInfoForAgari( agariResult.PlayerID, out info ) ) {
							//収支確認の結果、収支がマイナス収支なら表示
							if ( getBalance( info, local_waremePlayerID ) < 0 ) {
								showWareme = true;
							}
						}
					}
				}
			}

			if ( showWareme ) {
				// Reuses an existing wareme part, so the "loop" marker range is set only when the
				// part is newly requested.
				AEPlayer waremePlayer = authController.getAuthPartsPlayer( "WAREME" );

				if ( waremePlayer == null ) {
					waremePlayer = authController.requestAuthParts( "WAREME" );

					AEFunctions.SetTimeRangeByMarker( waremePlayer, "loop" );
				}
			}
		}//private void startWaremeOverlay()	- 割れ目開始

		// 席IDをプレイヤーIDに変換
		private bool seatToPlayerID( int in_seat, out int out_PlayerID ) {
			// Linear search over player IDs 0 to Rule.GetPlayers()-1; returns false with ID 0 when
			// no player has that seat.
			out_PlayerID = 0;
			for ( int i = 0; i < Rule.GetPlayers(); i++ ) {
				if ( param.GetSeat( i ) == in_seat ) {
					out_PlayerID = i;
					return true;
				}
			}
			return false;
		}//private bool seatToPlayerID()	= 席IDをプレイヤーIDに変換

		// 精算情報から和了者に支払っているかの収支データがあるかを確認
		private bool searchPaymentInfoForAgari( int in_agari_player_id, out ScoreDisplayParam.PaymentInfo out_info ) {
			// Returns the first record in paymentInfo order where the given player's balance is
			// positive, or false with null.
			out_info = null;
			foreach ( ScoreDisplayParam.PaymentInfo itr in scoreDisplayParam.paymentInfo ) {
				//支払っている情報を見つけた
				if ( getBalance( itr, in_agari_player_id ) > 0 ) {
					out_info = itr;
					return true;
				}
			}

			return false;
		}//private bool searchPaymentInfoForAgari()	- 精算情報から支払っている情報を探す

		// 収支
		//  in_payment_info: 精算する際に使用した支払い情報
		//  in_player_id:　チェックしたいプレイヤーID
		//  return: 収支
		private int getBalance( ScoreDisplayParam.PaymentInfo in_payment_info, int in_player_id ) {
			// A player's net in one record is the sum of both balance arrays at that index; a
			// player ID outside the arrays throws.
			return ( in_payment_info.balance[in_player_id] + in_payment_info.balance2[in_player_id] );
		}//private int getBalance()	- 収支

		// 割れ目演出終了時に、LOOPを解除する
		private void fixWaremeOverlay() {
			AEPlayer waremePlayer = authController.getAuthPartsPlayer( "WAREME" );
			// Switching to ClampForever lets the current loop run to the end and stop on its last
			// frame instead of repeating.
			if ( waremePlayer != null && waremePlayer.wrapMode != AEU.WrapMode.ClampForever ) {
				waremePlayer.wrapMode = AEU.WrapMode.ClampForever;
			}
		}

		// 同じくループを解除するけど、ループ状態を介さず最終位置に飛ばす
		private void fixWaremeOverlayImmediate() {
			AEPlayer waremePlayer = authController.getAuthPartsPlayer( "WAREME" );
			if ( waremePlayer != null ) {
				if ( waremePlayer.wrapMode != AEU.WrapMode.ClampForever ) {
					waremePlayer.wrapMode = AEU.WrapMode.ClampForever;
				}
				// Jumps straight to the end frame, so a skip shows the settled overlay with no
				// remaining animation.
				waremePlayer.currentTime = waremePlayer.endTime;
			}
		}


		// 割れ目演出を解除
		private void eraseWaremeOverlay() {
			// Runs at the start of each result's reveal stage so an overlay from the previous
			// winner does not carry over.
			authController.destroyAuthParts( "WAREME" );
		}


		// 演出開始準備
		private void yakuAuthStart( YakuDisplayParam.YakuAgariResult result ) {

			//初めて描画する時点でvideoActive等設定する様に
			MainAuth.videoActive = true;
			// Re-enables the main overlay hidden in OnEntry, at the point where this result's
			// content is first written.
			MainAuth.audioActive = true;

			//場所、自風
			setKazeBa( MainAuth, param.BaKaze, result.myKaze, param.Kyoku );
			//報酬
			setScore( MainAuth, result, honbaPoint, kyoutakuPoint );
			//供託、本場情報
			setDoraWin( MainAuth, param.Honba, kyoutakuPoint );
			//和了牌開示
			setTehaiDisp( MainAuth, result );

			//ボーナスチップの演出(総数を数えた後にリクエスト)
			int totalChip = CountTotalChip();
			if ( chipDisp != null && totalChip > 0 ) {
				chipDisp.RequestTotalChip( MainAuth, totalChip );
			}

			// Deposits and honba belong to the first winner only; later results in the queue show
			// zero additions.
			kyoutakuPoint = 0;
			honbaPoint = 0;

            yakuLastWaitSec = yakuLastWaitSecDefault;

			writeLog( "Agari Result Player" + agariResult.PlayerID );
		}

		// 演出で使用したボイスや役などを削除
		private void yakuAuthClear() {
			//役
			for ( int i = 0; i < 10; i++ ) {
				string tagName = "YAKU_ELEMENT";
				string nodeName = getYakuAuthTagName( i );
				authController.destroyAuthParts( tagName, nodeName );
			}

			//満貫等のテロップ
			authController.destroyAuthParts( "YAKU_TELOP", "YAKU_TELOP__POS" );

			//和了マークは毎回生成する必要がある
			authController.destroyAuthParts( "AGARITYPE" );

			//チップ演出
			if (chipDisp != null) {
				chipDisp.ClearDispObject();
			}
		}


		// 和了マーク演出
		private AEPlayer agariMarkAuthSet( YakuDisplayParam.YakuAgariResult result ) {
			// Nagashi mangan returns null, and setTehaiDisp then skips attaching a mark.
			if ( result.isNagashiMangan ) {
				//流し満貫は和了マークを表示しない
				return null;
			}

			AEPlayer agariTypeMark = authController.getAuthPartsPlayer( "AGARITYPE" );
			//未生成の場合は和了マークを作る
			if ( agariTypeMark == null ) {
				agariTypeMark = authController.requestAuthParts( "AGARITYPE" );
			}
			// Turns on either the "TUMO" or "RON" child layer depending on tsumo.
			if ( result.IsTsumo ) {
				AEFunctions.SetVisibleLayer( agariTypeMark, "TUMO", true );
			} else {
				AEFunctions.SetVisibleLayer( agariTypeMark, "RON", true );
			}
			return agariTypeMark;
		}


		// 場所と自風
		private void setKazeBa( AEPlayer player, NORLATEC.MahjongDefine.Kaze baKaze, NORLATEC.MahjongDefine.Kaze myKaze, int kyoku ) {
			// Both arrays are indexed by the Kaze enum's integer value, so they assume four winds
			// in that order; the avatar array differs only in its first name.
			string[] kazeStr = { "TON", "NAN", "SHA", "PEI" };
			string[] avatarKazeStr = { "TON_R", "NAN", "SHA", "PEI" };

			authController.findLayerAndSet( player, "AVATAR_KAZE", avatarKazeStr[(int)myKaze] );
			authController.findLayerAndSet( player, "KAZE_BA/KAZE", kazeStr[(int)baKaze] );


			//局数
			authController.findLayerAndSet( player, "KAZE_BA/NUM", kyoku.ToString() );
		}


		/// ----------------------------------------------------------
		/// Request Functions(for YakuVoice)
		/// ----------------------------------------------------------
		/// <summary>
		/// 役表示のオーバーレイを発動させる
		/// </summary>
		/// <param name="yakuDispCount"></param>
		/// <param name="yakuLayer"></param>
		/// <param name="han"></param>
		/// <param name="plate"></param>
		/// <param name="isDispHanFlag"></param>
		/// <param name="yakuName"></param>
		/// <returns></returns>
		private AEPlayer requestYakuAuth( int yakuDispCount, string yakuLayer, int han, YakuPlate plate, bool isDispHanFlag,NORLATEC.YakuName yakuName ) {
			// Slot names come from yakuDispCount, so plate N lives under "YAKU_ALL/YAKUN__POS"; an
			// existing slot is returned untouched, making repeated requests for one index
			// harmless.
			string tagName = "YAKU_ELEMENT";
			string nodeName = getYakuAuthTagName( yakuDispCount );

			//既に作成されている場合はリクエストしません
			AEPlayer yakuPlayer = authController.getAuthPartsPlayer( tagName, nodeName );
			if ( yakuPlayer != null ) {
				return yakuPlayer;
			}

			//役を作成
			yakuPlayer = authController.requestAuthParts( tagName, nodeName );
			if ( yakuPlayer == null ) {
				return null;
			}

			//役と背景を変更
			authController.findLayerAndSet( yakuPlayer, "YAKU_NAME", yakuLayer );
			authController.findLayerAndSet( yakuPlayer, "BASE", yakuPlateName[(int)plate] );

			//翻の数を変更
			AE.ILayer han_counter_layer = AEFunctions.FindLayerByPath( yakuPlayer.composition, "HAN_COUNTER" );
			if ( han_counter_layer != null ) {
				if ( !isDispHanFlag ) {
					//翻表示が無い場合は非表示
					authController.setVisibleLayer( han_counter_layer, false );
				} else {
					authController.setVisibleLayer( han_counter_layer, true );

					// Shows the ones and tens digit layers and hides hundreds, then writes han as
					// a two-digit number; for example 3 han displays on the ones digit with the
					// tens digit handled by setNumber.
					AEFunctions.SetVisibleLayerSwitch( han_counter_layer, "NUM000", false );
					AEFunctions.SetVisibleLayerSwitch( han_counter_layer, "NUM00", true );
					AEFunctions.SetVisibleLayerSwitch( han_counter_layer, "NUM0", true );
					authController.setNumber( han_counter_layer, string.Empty, han, 2 );

					AEFunctions.SetVisibleLayerSwitch( han_counter_layer, "UNIT/FU", false );
				}
			}

			//チップ演出
			bool is_yakuman = agariResult.yakuman > 0;
			// The ippatsu plate carries the ippatsu chip award, except in yakuman wins, which get
			// no chip display on plates.
			if ( chipDisp != null && !is_yakuman && yakuName == NORLATEC.YakuName.YN_IPPATSU ) {
				//一発チップ
				int local_ippatsuchip = ( agariResult.chipParam != null ? agariResult.chipParam.Ippatsu : 0 );
				chipDisp.RequestIppatsuChip( yakuPlayer, local_ippatsuchip );
			}

			return yakuPlayer;
		}

		private AEPlayer requestManganAuth( NORLATEC.ManganNum manganNum ) {
			//実行中の演出はストップ 最終フレームに移動
			if ( MainAuth != null ) {
				// Parks the main overlay just before its final frame and pauses it, even when no
				// telop follows (MN_NULL).
				float endTime = MainAuth.endTime - 0.001f;
				MainAuth.Seek( endTime );
				MainAuth.Pause();
			}

			//満貫以上でない場合は作らない
			if ( manganNum == NORLATEC.ManganNum.MN_NULL ) {
				return null;
			}

			string tagName = "YAKU_TELOP";
			string nodeName = "YAKU_TELOP__POS";

			//テロップを作成
			AEPlayer yakuPlayer = authController.requestAuthParts( tagName, nodeName );
			if ( yakuPlayer == null ) {
				return null;
			}

			//表示を変更
			AEFunctions.SetVisibleLayer( yakuPlayer, manganNum.ToString(), true );

			//チップ演出
			int totalYakuman = 0;
			// Chip total is summed yakuman count times the per-yakuman chip: a double yakuman with
			// 5 chips each gives 10. A counted yakuman (no yakuman yaku but MN_YAKUMAN) gives one
			// unit, except under the M-League rule.
			agariResult.yaku.ForEach( itr => totalYakuman += itr.yakuman );
			int local_yakumanChip = ( agariResult.chipParam != null ? agariResult.chipParam.Yakuman : 0 );
			int totalYakumanChip = totalYakuman * local_yakumanChip;
			if ( totalYakuman == 0 && manganNum == NORLATEC.ManganNum.MN_YAKUMAN ) {
				//数え役満にチップ演出（Mリーグ以外のみ
				if ( !GameModeUtil.IsMLeagueRule() ) { totalYakumanChip = local_yakumanChip; }
			}
			if ( chipDisp != null && totalYakumanChip > 0 ) {
				chipDisp.RequestYakumanChip( yakuPlayer, totalYakumanChip );
			}

			return yakuPlayer;
		}//private AEPlayer requestManganAuth()	- 満貫等テロップリクエスト

		private string getYakuAuthTagName( int yakuDispCount ) {
			// For example index 3 gives "YAKU_ALL/YAKU3__POS".
			return "YAKU_ALL/YAKU" + yakuDispCount + "__POS";
		}

		/// ----------------------------------------------------------
		///
		/// ----------------------------------------------------------

		// 翻、ドラ、符数、支払い
		private void setScore( AEPlayer player, YakuDisplayParam.YakuAgariResult aResult, int honba, int kyoutakuPoint ) {
			if ( aResult == null ) {
				return;
			}

			//翻
			AE.ILayer han_total_layer;
			// HAN_TOTAL is hidden for yakuman wins and when any yaku is one that hides han; when
			// shown, all digits start hidden and setTotalHan fills them as yaku are announced.
			if ( !isDispHan( aResult ) ) {
				//翻を表示しない
				han_total_layer = AEFunctions.FindLayerByPath( player.composition, "HAN_TOTAL" );
				if ( han_total_layer != null ) {
					han_total_layer.videoActive = false;
					han_total_layer.audioActive = false;
				}
			} else {
				//翻を表示する
				han_total_layer = AEFunctions.FindLayerByPath( player.composition, "HAN_TOTAL" );
				if ( han_total_layer != null ) {
					han_total_layer.videoActive = true;
					han_total_layer.audioActive = true;

					AEFunctions.SetVisibleLayerSwitch( han_total_layer, "NUM000", false );
					AEFunctions.SetVisibleLayerSwitch( han_total_layer, "NUM00", false );
					AEFunctions.SetVisibleLayerSwitch( han_total_layer, "NUM0", false );
					AEFunctions.SetVisibleLayerSwitch( han_total_layer, "UNIT/HAN", true );
					AEFunctions.SetVisibleLayerSwitch( han_total_layer, "UNIT/FU", false );
				}
			}

			// 符
			AE.ILayer fu_total_layer = AEFunctions.FindLayerByPath( player.composition, "FU_TOTAL" );
			if ( fu_total_layer != null ) {
				// Fu is shown only up to 4 han; the value is capped at 199 for the three-digit
				// counter, so 220 fu would show as 199.
				if ( isDispFu( aResult ) ) {
					fu_total_layer.videoActive = true;
					fu_total_layer.audioActive = true;

					int fuNum = aResult.fu;

					// 表示上限は199
					if ( fuNum>199 ) {
						fuNum = 199;
					}

					authController.setNumber( fu_total_layer, string.Empty, fuNum, 3 );
					AEFunctions.SetVisibleLayerSwitch( fu_total_layer, "UNIT/HAN", false );
					AEFunctions.SetVisibleLayerSwitch( fu_total_layer, "UNIT/FU", true );
				} else {
					//符表示なし
					fu_total_layer.videoActive = false;
					fu_total_layer.audioActive = false;
				}
			}

			// ポイント、加算
			AE.ILayer score_addition_layer = AEFunctions.FindLayerByPath( player.composition, "SCORE_ADDITION" );
			// Addition is honba times Rule.GetTsumibou() plus 1000 per deposit; with 2 honba, one
			// deposit and a tsumibou value T, the sum is 2T + 1000.
			int addtionPoint = ( honba * Rule.GetTsumibou() ) + ( kyoutakuPoint * 1000 );

			string usedPoint;
			string unusedPoint;

			// Exactly one of the two total layers is shown: the with-addition layout when the
			// addition is positive, the plain one otherwise; the other is hidden below.
			if ( addtionPoint > 0 ) {
				//加算点があるので、加算付きを使い表示
				authController.setVisibleLayer(  score_addition_layer, true );
				authController.setNumber( score_addition_layer, string.Empty, addtionPoint, 6, 1 );

				//付きを使う
				usedPoint = "SCORE_TOTAL_WITH_ADDITION";
				unusedPoint = "SCORE_TOTAL";
			} else {
				//加算点はなし。なしを表示
				authController.setVisibleLayer(  score_addition_layer, false );

				//なしを使う
				unusedPoint = "SCORE_TOTAL_WITH_ADDITION";
				usedPoint = "SCORE_TOTAL";
			}

			//合計点表示
			AE.ILayer total_layer;
			total_layer = AEFunctions.FindLayerByPath( player.composition, usedPoint );
			authController.setVisibleLayer( total_layer, true );

			//合計点を表示する
			authController.setNumber( total_layer, string.Empty, aResult.point, 6 );


			//使わない方を非表示
			total_layer = AEFunctions.FindLayerByPath( player.composition, unusedPoint );
			authController.setVisibleLayer( total_layer, false );

		}//private void setScore()


		// 供託、本場表示
		private void setDoraWin( AEPlayer player, int honba, int kyoutakuPoint ) {
			// Counts are capped at 19 so they fit the two available digit layers.
			if ( honba > 19 ) { honba = 19; }
			if ( kyoutakuPoint > 19 ) { kyoutakuPoint = 19; }

			//供託
			string[] kyoutakuStr = seprateNum( kyoutakuPoint );
			AE.ILayer layer = AEFunctions.FindLayerByPath( player.composition, "DORA_WINDOW/NUM1000" );
			authController.castAndSetVisibleLayer( layer, kyoutakuStr[0] );
			layer = AEFunctions.FindLayerByPath( player.composition, "DORA_WINDOW/NUM1001" );
			if ( kyoutakuStr.Length >= 2 ) {
				//二桁以上
				authController.castAndSetVisibleLayer( layer, kyoutakuStr[1] );
				authController.setVisibleLayer( layer, true );
			} else {
				//一桁ならオフ
				authController.setVisibleLayer( layer, false );
			}

			//本場
			string[] honbaStr = seprateNum( honba );
			layer = AEFunctions.FindLayerByPath( player.composition, "DORA_WINDOW/NUM100" );
			authController.castAndSetVisibleLayer( layer, honbaStr[0] );
			layer = AEFunctions.FindLayerByPath( player.composition, "DORA_WINDOW/NUM101" );
			if ( honbaStr.Length >= 2 ) {
				//二桁以上
				authController.castAndSetVisibleLayer( layer, honbaStr[1] );
				authController.setVisibleLayer( layer, true );
			} else {
				//一桁ならオフ
				authController.setVisibleLayer( layer, false );
			}

			//本場チップ
			if ( chipDisp != null ) {
				// Honba chip is per-honba chip times param.Honba, not the zeroed honba argument,
				// so every result shows it; without chip rules the honba chip layer is hidden.
				int local_honbachip = ( agariResult.chipParam != null ? agariResult.chipParam.Honba : 0 );
				int totalHonbaChip = local_honbachip * param.Honba;
				chipDisp.RequestHonbaChip( player, totalHonbaChip );
			} else {
				//チップ表示を消す
				layer = AEFunctions.FindLayerByPath( player.composition, "DORA_WINDOW/SIBA_WIN" );
				authController.setVisibleLayer( layer, false );
			}
		}

		// 桁ごとに分割（1の位、10の位の順）
		private string[] seprateNum( int num ) {
			// Splits the decimal text right to left; for 15 the result is ["5","1"].
			string numText = num.ToString();

			string[] numbersText = new string[numText.Length];

			for ( int i = 0; i < numText.Length; i++ ) {
				int index = numText.Length - i - 1;
				numbersText[i] = numText[index].ToString();
			}

			return numbersText;
		}


		// 和了した牌、鳴いた牌を2Dで表示
		private void setTehaiDisp( AEPlayer sourcePlayer, YakuDisplayParam.YakuAgariResult result ) {
			// The hand area is created once and cleared per result; an empty hand leaves it blank
			// and skips the win mark, melds and chips.
			if ( tehai2D == null ) {
				tehai2D = new Console.TehaiArea2D( Console.TehaiArea2D.Usage.DISP_ONLY );
			}
			tehai2D.clear();

			if ( result.Tehai.Count == 0 ) {
				return;
			}


			// A ron adds the winning tile to the end of result.Tehai, so in both cases the last
			// index holds the winning tile.
			if ( !result.IsTsumo ) {
				//ロンの場合は和了牌を加えて表示する
				result.Tehai.Add( result.RonAgariPai );
			}
			tehai2D.hasTsumohai = true;
			tehai2D.setArray( result.Tehai.ToArray() );

			//手牌の表示位置
			AEFunctions.ConnectToLayoutPivot( tehai2D.getRootGameObject(), AEScreens.User, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA );
			AEFunctions.SnapToAELayer( sourcePlayer, "TEHAI__POS", tehai2D.getRootGameObject().transform );

			//最後の牌（和了牌）に、和了マークをくっつける
			AEPlayer agariMarkPlayer = agariMarkAuthSet( result );
			// The win mark becomes a child of the winning tile and sits half a default tile width
			// to its right.
			GameObject targetGameObject = tehai2D.getPaiGameObject( result.Tehai.Count - 1 );
			if ( targetGameObject != null && ( agariMarkPlayer != null ) ) {
				UnityEngine.Vector2 tsumoPaiSize = Console.PaiSpawner2D.getDefaultPaiSize();
				GameObject agariMarkGameObject = agariMarkPlayer.gameObject;
				AEFunctions.SetAnchorPoint( agariMarkGameObject, AEU.LayoutPivot.MiddleLeft );
				AEFunctions.ConnectToLayoutPivot( agariMarkGameObject, AEScreens.User, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA );
				agariMarkGameObject.transform.parent = targetGameObject.transform;
				agariMarkGameObject.transform.localPosition = new Vector3( tsumoPaiSize.x * 0.5f, 0.0f, 0.0f );
				agariMarkGameObject.transform.localScale = Vector3.one;
			}

			if ( nakihai2D == null ) {
				nakihai2D = new Console.NakihaiArea2D( Console.NakihaiArea2D.Usage.DISP_ONLY );
			}
			nakihai2D.clear();

			//鳴き牌を2Dにしてあげよう
			MJM.Tehai resultTehai = new MJM.Tehai( result.Tehai );
			// More than four melds ends the whole display; a null meld slot also ends it but the
			// loop goes on.
			if ( result.naki.Count > 4 ) {
				string logMessage = string.Format( "Error!: naki Count is over. Count[{0}]", result.naki.Count );
				writeLog( logMessage );
				IsFinish = true;
				return;
			} else {
				// Copies each meld from the result into the fresh Tehai and increments nb_naki,
				// which updateNaki then uses to lay out the meld area.
				for ( int n = 0; n < result.naki.Count; n++ ) {
					if ( resultTehai.naki[n] == null ) {
						string logMessage = "Error!: naki data is null\n";
						writeLog( logMessage );
						IsFinish = true;
					} else {
						resultTehai.naki[n] = result.naki[n];
						resultTehai.nb_naki++;
					}
				}
			}

			//鳴き牌を組み込む
			nakihai2D.updateNaki( result.myKaze, resultTehai );

			AEFunctions.ConnectToLayoutPivot( nakihai2D.getRootGameObject(), AEScreens.User, LayoutBase.BOTTOM_RIGHT, LayoutMode.SAFE_AREA );
			AEFunctions.SnapToAELayer( sourcePlayer, "NAKIHAI__POS", nakihai2D.getRootGameObject().transform );


			//チップ演出
			bool is_yakuman = agariResult.yakuman > 0;
			// Red dora chips are placed on the tiles unless the win is a yakuman; the ura dora
			// list and reveal flag go along with them.
			if ( chipDisp != null && !is_yakuman ) {
				List<Console.Pai2D> tehaiArray = tehai2D.getPai2D_Array();
				List<Console.NakiSet2D> nakihaiArray = nakihai2D.getNakiSet2D();
				//赤チップ数
				int local_akadorachip = ( agariResult.chipParam != null ? agariResult.chipParam.AkaDora : 0 );
				//ドラめくり演出の場合かどうかも渡す
				bool is_doramekuriAgari = isDoraMekuriAgari( agariResult.isReach, agariResult.yakuman, agariResult.isNagashiMangan, agariResult.yaku );
				chipDisp.CreateAkadoraChip( tehaiArray, nakihaiArray, nakihai2D, local_akadorachip, is_doramekuriAgari, agariResult.ura_dora );
			}


		}//private void setTehaiDisp()	- 和了牌、鳴き牌 2D表示

		// ドラ牌開示
		private void setWanpaiDisp( AEPlayer sourcePlayer, YakuDisplayParam.YakuAgariResult result ) {
			
			if ( wanpai2D != null ) { return; }

			wanpai2D = new Console.Wanpai2D( Console.Wanpai2D.Usage.DISP_ONLY );
			wanpai2D.clear();

			// Loops over omo_dora's count but reads omo_dora_disp, so both lists must be the same
			// length.
			for ( int i = 0; i < result.omo_dora.Count; i++ ) {
				PaiData omoteData = result.omo_dora_disp[i];
				wanpai2D.reqOpenDora( omoteData );
			}
			AEFunctions.ConnectToLayoutPivot( wanpai2D.getRootGameObject(), AEScreens.User, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA );
			AEFunctions.SnapToAELayer( sourcePlayer, "DORA_WINDOW/WANPAI__POS", wanpai2D.getRootGameObject().transform );
		}


		// 手牌等の2Dを破棄
		private void clearHaiDisp() {
			if ( tehai2D != null ) {
				tehai2D.OnDestroy();
				tehai2D = null;
			}
			if ( nakihai2D != null ) {
				nakihai2D.OnDestroy();
				nakihai2D = null;
			}
			if ( wanpai2D != null ) {
				wanpai2D.OnDestroy();
				wanpai2D = null;
			}
		}


		// 総翻数を表示
		private void setTotalHan( AEU.PlayerBase player ) {
			// A missing overlay ends the display instead of throwing.
			if ( player == null ) {
				string logMessage = "auth player is null in countTotalHan.";
				writeLog( logMessage );
				IsFinish = true;
				return;
			}

			int currentHan = voiceManager.HanCount;
			// Skips layer work when the count has not changed since the last write, since this
			// runs every frame of the display stage.
			if ( countHan == currentHan ) {
				//以前の計算と同じ場合は何もしない
				return;
			}

			//総翻数テキストを更新
			AE.ILayer counterLayer = AEFunctions.FindLayerByPath( player.composition, "HAN_TOTAL" );
			if ( counterLayer != null ) {
				// Zero han hides all digit layers instead of showing 0.
				if ( currentHan == 0 ) {

					AEFunctions.SetVisibleLayerSwitch( counterLayer, "NUM000", false );
					AEFunctions.SetVisibleLayerSwitch( counterLayer, "NUM00", false );
					AEFunctions.SetVisibleLayerSwitch( counterLayer, "NUM0", false );

				} else {
					authController.setNumber( counterLayer, string.Empty, currentHan, 2 );
				}
			}
			countHan = currentHan;
		}


		// 役の演出状態を設定
		private void setYakuAuthControl( bool alphaForce ) {
			string tagName;
			string nodeName;
			for ( int i = 0; i < 10; i++ ) {
				tagName = "YAKU_ELEMENT";
				nodeName = getYakuAuthTagName( i );

				//未生成の場合はスキップ
				AEPlayer yakuPlayer = authController.getAuthPartsPlayer( tagName, nodeName );
				if ( yakuPlayer == null ) {
					continue;
				}

				// Plates at or past one second are paused; without force they are left as they
				// are, with force they still get the opacity below.
				if ( yakuPlayer.currentTime >= yakuAuthPauseSec ) {
					//一時停止位置に達したら再生を一旦停止
					yakuPlayer.Pause();

					// forceは時間に関わらず演出の状況を更新
					if ( alphaForce == false ) {
						continue;
					}
				}

				//以降は役オーバーレイが止まっていない or forceの場合

				// 再生時間に応じて徐々に表示
				float alpha = yakuPlayer.currentTime * 30.0f * 0.2f - 3f;
				alpha = Mathf.Max( alpha, 0 );
				alpha = Mathf.Min( alpha, 1 );

				AE.ILayer han_counterLayer = AEFunctions.FindLayerByPath( yakuPlayer.composition, "HAN_COUNTER" );
				if ( han_counterLayer != null ) {
					han_counterLayer.opacity = alpha;
				}

				AE.ILayer yakuNameLayer = AEFunctions.FindLayerByPath( yakuPlayer.composition, "YAKU_NAME" );
				if ( yakuNameLayer != null ) {
					yakuNameLayer.opacity = alpha;
				}
			}
		}


		// 符を表示するか
		private bool isDispFu( YakuDisplayParam.YakuAgariResult aResult ) {
			//4翻以下は符を表示
			if ( aResult.han <= 4) {
				return true;
			}
			return false;
		}

		// 総翻数を表示するか
		private bool isDispHan( YakuDisplayParam.YakuAgariResult aResult ) {

			//役満の場合は翻は非表示
			if ( aResult.yakuman > 0 ) { return false; }

			int yakuCount = aResult.yaku.Count;
			for ( int i = 0; i < yakuCount; i++ ) {
				if ( Game.YakuVoice.YakuVoiceRead.IsDispHan( aResult.yaku[i].yaku ) == false ) {
					//翻を表示しない役が一つでもあれば非表示
					return false;
				}
			}

			//全て翻を表示する役なら表示
			return true;
		}

		// 和了者アバターを設定
		private void setAvatar( int seat ) {
			if ( MainAuth == null ) {
				return;
			}
			// Drops any previous avatar first so only one avatar plate exists at a time.
			if ( avatar != null ) {
				resetAvatar();
			}

			//リプレイ中は自分のIDで開始
			if ( BribeVex.SpAPI.IsReplayGSE() ) {
				AvatarUtil.Start( (short)BribeVex.GSEmu.GetReplayMyID() );
			}

			//席からアバターを生成する
			avatar = AvatarUtil.CreateAvatar( seat );

			//アバタープライオリティ
			avatar.Priority = (int)YakuPriority.Avatar;

			AEFunctions.SetAnchorPoint( avatar.aeItem, AEU.LayoutPivot.MiddleCenter );
			// Avatar is centered and placed on the "AVATAR__POS" layer of the main overlay.
			AEFunctions.SnapToAELayer( MainAuth, "AVATAR__POS", avatar.transform );

		}

		// アバターを開放
		private void resetAvatar() {
			// Safe to call repeatedly; a second call finds null and returns.
			if ( avatar == null ) {
				return;
			}

			AvatarUtil.DestroyAvatar( avatar );
			avatar = null;
		}

		// 自身の和了でドラめくり演出を行なう場合のリクエストを行う
		private void requestDoraCutin( YakuDisplayParam.YakuAgariResult result ) {
			uradoraNum = 0;

			//ゴールド枠は振動
			if ( isGoldWaku ) {
				// Gold frame adds a short low vibration at cut-in start, and the dora flash
				// vibration is disabled for the cut-in in every case.
				VibrateUtil.RequestVibration( VibrateUtil.Level.LOW, 0.3f );
			}

			//ドラフラッシュ時の振動を無効化
			VibrateUtil.DisableDoraFlashVibration();

			//チップ演出_ウラドラフラッシュ開始
			if ( chipDisp != null ) {
				chipDisp.UraDoraFlushStart();
			}

			//ドラめくりカットイン、めくる牌、めくった牌、ドラめくり演出呼び出し
			DispManager.reqUraDoraCutin( result.omo_dora_disp, result.ura_dora_disp, doraMekuriAction );
		}

		// ドラめくり演出を削除
		private void cancelDoraCutin() {
			//リクエストもしてない かも
			DispManager.cancelUraDoraCutin();
		}

		// ドラめくり演出から呼ばれる
		private void doraMekuriAction( int seat, bool is_cutin) {
			// Each call flips one ura dora, indexed by uradoraNum; extra calls past the list's
			// end, or before the dora window exists, do nothing.
			if ( agariResult.ura_dora_disp.Count <= uradoraNum ) {
				return;
			}
			if ( wanpai2D == null){
				return;
			}

			//めくる裏ドラ
			PaiData currentWanpaiData = agariResult.ura_dora_disp[uradoraNum];
			PaiNum currentWanpaiNum   = agariResult.ura_dora       [uradoraNum];
			
			// Reveals the tile and then places the dora window on its layer again.
			wanpai2D.reqOpenUradora( currentWanpaiData );

			uradoraNum++;
			AEFunctions.ConnectToLayoutPivot( wanpai2D.getRootGameObject(), AEScreens.User, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA );
			AEFunctions.SnapToAELayer( MainAuth, "DORA_WINDOW/WANPAI__POS", wanpai2D.getRootGameObject().transform );


			List<Console.Pai2D> tehaiArray = tehai2D.getPai2D_Array();
			List<Console.Pai2D> nakihaiArray = nakihai2D.getPai2D_Array();
			//ドラ牌を開示する演出を入れる
			if ( !doraMekuriSkipFlag ) {
				float wait = 0.0f;
				// 手牌
				
				// チップ演出とのフラッシュタイミング合わせ
				if ( chipDisp != null ) {
					chipDisp.UraDoraFlushCount( currentWanpaiNum );
				}

				int chip_auth_index = 0;
				foreach ( Console.Pai2D itr in tehaiArray ) {
					wait = addDoraFlash( itr, currentWanpaiNum, wait, AEU.LayoutPivot.BottomLeft, chip_auth_index );
					chip_auth_index++;
				}
				// 鳴き牌
				for ( int i = nakihaiArray.Count - 1; i >= 0; i-- ) {
					wait = addDoraFlash( nakihaiArray[i], currentWanpaiNum, wait, AEU.LayoutPivot.MiddleCenter, chip_auth_index, true );
					chip_auth_index++;
				}

				//手持ちの牌が裏ドラに当たるかを確かめ、当たる場合は振動
				checkAndRequestVibration( currentWanpaiNum );
			} else {
				//ウラドラフラッシュのスキップにも対応
				if ( chipDisp != null ) {
					chipDisp.CreateTotalUradora( tehaiArray, nakihaiArray, agariResult );
				}
			}
		}//private void doraMekuriAction()	- ドラめくり演出時の処理
		
		//手持ちの牌が裏ドラに当たるかを確かめ、当たる場合は振動
		private void checkAndRequestVibration( PaiNum doraNum ) {
		    // Only for non-gold frames, which got no cut-in vibration; vibrates once when any
		    // seat-0 hand or meld tile equals the flipped ura dora.
		    if ( isGoldWaku == false ) {
				var myTehai = param.AgariResult.Find( x => param.GetSeat( x.PlayerID ) == 0 );
				if ( myTehai != null ) {
					List<PaiNum> tehaiNumList = new List<PaiNum>();
					tehaiNumList.AddRange( ObjDispUtil.getPaiNumArray( myTehai.Tehai.ToArray() ) );
					foreach ( TehaiNaki itr in myTehai.naki ) {
						tehaiNumList.AddRange( ObjDispUtil.getPaiNumArray( itr.pai ) );
					}
						
					if ( tehaiNumList.Any( tehai_num => { 
						return ( tehai_num == doraNum );
					} ) ) {
						VibrateUtil.RequestVibration( VibrateUtil.Level.LOW );

					    //ドラフラッシュ演出での振動は無効化
					    VibrateUtil.DisableDoraFlashVibration();
					}
				}
			}
		}//private void checkAndRequestVibration()
		
		//引数に演出のリクエストに必要なフラッシュ情報を受け取り、必要なリクエストを発動します
		private float addDoraFlash( Console.Pai2D pai2D, PaiNum doraNum, float wait, AEU.LayoutPivot pivot, int chip_auth_index, bool isNakihai = false ) {
			//ドラでないとフラッシュしない
			var pai2DPaiNum = pai2D.getPaiNum();
			// Ignores the red-five distinction, so a red five flashes for a normal five ura dora.
			bool is_compNightWithouPaiData = PaiControlUtil.comparePaiNumWithoutRED5( pai2DPaiNum, doraNum );
			if ( !is_compNightWithouPaiData ) {
				return wait;
			}

			//ドラフラッシュ演出を呼び出す
			Console.ConsoleEffects.DoraFlashReqArg arg = new Console.ConsoleEffects.DoraFlashReqArg( pai2D, wait, pivot, AEScreens.User );

			// The chip callback runs when each flash fires and adds no chips for skipped reveals
			// or yakuman wins.
			GameConsole.addDoraFlash( arg, 0.1f, delegate( object sender ) {
				//チップ演出
				if ( chipDisp != null ) {
					bool is_yakuman = agariResult.yakuman > 0;
					if ( doraMekuriSkipFlag || is_yakuman ) {
						//スキップ or 役満はチップ演出なしに
						return;
					} else {
						chipDisp.CreateFlashUraDora( pai2D, doraNum, chip_auth_index, isNakihai, agariResult.chipParam );
					}
				}
			} );

			//ドラ表示待機
			wait += 0.1f;

			return wait;
		}//private float addDoraFlash()	- ドラフラッシュ追加
	
		// 和了演出での背景を表示
		private void requestBgMask() {
			// Half-opacity black full-screen plane behind the presentation.
			ObjDispUtil.reqFullScreenBlackPlane( new Color( 0.0f, 0.0f, 0.0f, 0.5f ) );
		}

		// 和了演出での背景を削除
		private void destroyBgMask() {
			ObjDispUtil.eraseFullScreenBlackPlane();
		}

		/// <summary>
		/// ドラめくりが行われる対象になるかを確認する
		/// </summary>
		/// <param name="isReach">和了者がリーチしてたかどうか </param>
		/// <param name="yakuman">和了には役満が含まれているか? </param>
		/// <param name="isNagashiMangan">流し満貫か</param>
		/// <param name="agariYakuList">和了の役一覧</param>
		/// <returns>[true]ドラめくり演出が出来る役/[false]ドラめくり演出が出来ない役</returns>
		private bool isDoraMekuriAgari( bool isReach, int yakuman, bool isNagashiMangan, List<YakuDisplayParam.AgariYaku> agariYakuList ) {

			// Reveal needs reach, no nagashi mangan, no yakuman and no deflation rule; the yaku
			// list is not consulted.
			if ( !isReach ) { //立直していない
				return false;
			}
			if ( isNagashiMangan ) { //流し満貫
				return false;
			}
			if ( yakuman > 0 ) { //役満
				return false;
			}

			if ( GameModeUtil.IsDeflationRule() ) {
				return false;
			}

			return true;
		}//private bool isDoraMekuriAgari()	- ドラめくり演出が出来るかを確かめる

		//チップ専用: 総チップ枚数を数える
		private int CountTotalChip() {
			// Zero without chip parameters or chip display; yakumanchip and the others below read
			// chipParam, so this guard must stay first.
			if ( agariResult.chipParam == null || chipDisp == null ) {
				return 0;
			}

			int totalChip = 0;

			//ヤクマンの場合、表の演出にはチップ演出を出さない
			bool is_yakuman = agariResult.yakuman > 0;

			//一発
			if ( !is_yakuman ) {
				if ( agariResult.yaku.Any( itr => itr.yaku == NORLATEC.YakuName.YN_IPPATSU ) ) {
					totalChip += agariResult.chipParam.Ippatsu;
				}
			}

			//本場
			int honchip = agariResult.chipParam.Honba * param.Honba;
			totalChip += honchip;

			//ヤクマン
			int totalYakuman = 0;
			agariResult.yaku.ForEach( itr => totalYakuman += itr.yakuman );
			int yakumanchip = totalYakuman * agariResult.chipParam.Yakuman;
			if ( totalYakuman == 0 && agariResult.manganNum == NORLATEC.ManganNum.MN_YAKUMAN ) {
				//Mリーグ以外の数え役満時はチップ演出を出す
				if ( !GameModeUtil.IsMLeagueRule() ) { yakumanchip = agariResult.chipParam.Yakuman; }
			}
			totalChip += yakumanchip;

			//赤ドラ、裏ドラはドラめくりの演出ありかなしかで変わる
			bool is_dorameku = !is_yakuman;
			bool is_doramekuriAgari = isDoraMekuriAgari( agariResult.isReach, agariResult.yakuman, agariResult.isNagashiMangan, agariResult.yaku );

			//赤チップの配置を行うために赤ドラが何個あるかを参照する
			List<Console.Pai2D> tehaiArray = ( tehai2D != null ) ? ( tehai2D.getPai2D_Array() ) : ( new List<Console.Pai2D>() );
			List<Console.Pai2D> nakihaiArray = ( nakihai2D != null ) ? ( nakihai2D.getPai2D_Array() ) : ( new List<Console.Pai2D>() );

			if ( is_dorameku ) {
				int totalAkaChip = 0;

				//手牌・鳴き牌の赤5の数
				totalAkaChip += tehaiArray.Count( itr => PaiControlUtil.checkPaiNumRED5( itr.getPaiNum() ) );
				totalAkaChip += nakihaiArray.Count( itr => PaiControlUtil.checkPaiNumRED5( itr.getPaiNum() ) );
				totalChip += totalAkaChip * agariResult.chipParam.AkaDora;
			}

			//裏ドラ
			if ( is_doramekuriAgari ) {
				int uraChip = 0;
				// Each ura dora counts every matching tile; repeated ura dora of one kind count
				// the same tiles again.
				foreach ( PaiNum uraDora in agariResult.ura_dora ) {

					//手牌・鳴き牌の裏ドラの数
					uraChip += tehaiArray.Count( itr => PaiControlUtil.comparePaiNumWithoutRED5( itr.getPaiNum(), uraDora ) );
					uraChip += nakihaiArray.Count( itr => PaiControlUtil.comparePaiNumWithoutRED5( itr.getPaiNum(), uraDora ) );
				}
				totalChip += uraChip * agariResult.chipParam.UraDora;
			}

			return totalChip;
		}//private int CountTotalChip() 	- 総チップ枚数を数える

	}//public class YakuDisplay : SequenceAuthController

}//namespace Game
