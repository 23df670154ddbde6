/*
 * Runs the mahjong game's mode flow. Each top-level mode coroutine steps a per-state child
 * coroutine once per frame; when that child finishes, it builds the next one from a
 * requested-state field, until the requested mode differs from the current one. Nested work such
 * as server calls, telops and result screens goes into mSubFlowController and is pumped one frame
 * at a time by SubFlowCoroutine. Start-up loads asset bundles, calls the start API, builds the
 * windows, then loads the board for the mode the server returned. Shared fields such as mPais,
 * mPaiCounts, the dora ids and the shot values carry hand state between the tsumo call, yaku
 * checks and button logic.
 */
namespace Selnolix
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using System.Linq;
	using Selnolix.Mahjong;
	using Selnolix.Mahjong.Image;
	using Api;
	using Api.Container;

    public partial class GameManager : SingletonMonoBehaviour<GameManager>
    {
#region チャレンジゲーム用ステート
		/// <summary>
		/// 流局時の処理
		/// </summary>
		IEnumerator GameChallengeStateRyukyokuRun(GameState state, GameState next)
		{
			mGameStateChallenge = state;
			Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));
			SetNyukyuBlack(null);
			// mShotEntry holds the shot tile id plus one (see MakeShotEntry), so subtracting one
			// gives back the id, or -1 when GameBetInit's reset value of 0 was never replaced.
			SelnolixPlayLog playLog = new SelnolixPlayLog(2, -1, mPais, mBalls, -1, (int)mDraPaiId.mPaiId, (int)mUraDraPaiId.mPaiId, mShotArea, mShotEntry - 1, (int)mSutePaiId.mPaiId, 1, 1, 0, 0);
			savePlayLog(playLog);
			SetPaiButton(PaiButtonType.None);
			UpdatePaiImage(false, PaiGrafic.Normal);
			ExitReach();
			SetReachButton(ReachButtonType.None);
			SetAnimeTrigger(EntryId.Tehai_Bg, 334568355);
			BgmChange("BGM_ALL_STOP", "Selnolix/Main", 400, 400, 0);
			StartLoading();

			// The callback only stores the server's next mode; the comparison with mGameMode at
			// the end of this state decides whether the challenge continues or a mode change is
			// requested. The loading display stays up until the call's sub-flow ends.
			ApiClient client = new ApiClient();
			mSubFlowController = client.Ryukyoku(delegate(RyukyokuData ryu) {
					mGameModeNext = (GameMode)ryu.next_mode;
				});
			while (SubFlowCoroutine()) { yield return null; }
			ExitLoading();

			// TelopDown chooses its animation from mBalls, not from the tenpai value passed here.
			mSubFlowController = TelopDown(JudgeHuoLiao.isTenpai(), false);
			while (SubFlowCoroutine()) { yield return null; }

			BribeVex.JanQAPI api = GlobalSceneManager.GetJanQAPI();
			RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnRes common = api.GetSpCommonObject();
			// The total win and renchan count shown on the result screen are read from the common
			// result object after the ryukyoku call has finished.
			mGetTotalCoins = common.result.win;
			mParenCount = common.result.renchan;

			// 結果画面
			AssetBundle commonAsset = GetAssetBundle(AssetBundlePath.E000Common);
			mResultLoad = DataLoadId.ResultEnd;
			InstantiatePrefab(commonAsset, DataLoadId.ResultEnd, EntryId.MainCanvas, true);
			SetEntry(EntryId.Result_Window, "ResultEnd", EntryId.MainCanvas);
			SetEntry(EntryId.Result_Yaku, "LayerMiddle/Count", EntryId.Result_Window);
			SetEntry(EntryId.Result_Score, "LayerMiddle/Total/Num", EntryId.Result_Window);

			NumImage num = new NumImage(commonAsset, "ResultTotal", "ResultTotal_Num", "D1", 0, 9);
			// Six child slots, ones through hundred-thousands, give SetPoint one digit sprite per
			// decimal place.
			string[] childNames = { "Num_X", "Num_X0", "Num_X00", "Num_X000", "Num_X0000", "Num_X00000" };
			SetPoint(GetEntry(EntryId.Result_Score), childNames, num, mGetTotalCoins, false);
			num = new NumImage(commonAsset, "ResultCount", "ResultCount_", "D1", 0, 8);
			SetImage(GetEntry(EntryId.Result_Yaku), num.getImage(mParenCount));

			SetAnimeTrigger(EntryId.Result_Window, 1442319346);
			BgmChange("JG_PAREN_END", "Selnolix/Main", 400, 400, 0);
			// The one-frame yield gives the jingle started by BgmChange a frame to start before
			// isJingle is polled; a touch skip that set mEffectSkip also ends this wait.
			yield return null;
			while (isJingle() && !mEffectSkip) { yield return null; }

			DestoryTehaiWaitAgariEffect();
			// The mode stays the same only if the server's next mode matches the current one;
			// otherwise control goes to ModeChange instead of the given next state.
			if (mGameModeNext == mGameMode)
			{
				SetChallengeRequest(next);
			}
			else
			{
				SetChallengeRequest(GameState.ModeChange);
			}
		}

		IEnumerator GameChallengeStateShootCheck(GameState state, GameState next)
		{
			mGameStateChallenge = state;
			Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));
			// This method has no yield, so it is an ordinary method: the state store and the log
			// write run at call time, and the caller steps GameStateMP's enumerator, which is
			// always given UserWait rather than next.
			return GameStateMP(state, GameState.UserWait);
		}

		IEnumerator GameChallengeStateResult(GameState state, GameState next)
		{
			mGameStateChallenge = state;
			Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.GameState.{0}", state));
			// mResultScore is the payout value computed earlier by SetNormalCoin or SetBonusCoin.
			mSubFlowController = ResultOpen(mYakuLists.ToArray(), mResultScore);
			while (SubFlowCoroutine()) { yield return null; }

			BgmChange("BGM_PAREN", "Selnolix/Main", 400, 400, 0);
			SetParenCount(mParenCount);
			yield return null;
			SetParenCountEffect(mParenCount);
			// The jingle is waited for only when the mode stays the same; on a mode change the
			// ModeChange request is made at once.
			if (mGameModeNext == mGameMode)
			{
				while (isJingle() && !mEffectSkip) { yield return null; }
				SetChallengeRequest(next);
			}
			else
			{
				SetChallengeRequest(GameState.ModeChange);
			}
			yield return null;
		}

		IEnumerator GameChallengeLoad(GameState next)
		{
			SetActive(EntryId.WS_doras, true);
			// This runs as a sub-flow of GameNext; setting the request here decides the first
			// state the challenge flow enters.
			SetChallengeRequest(next);
			BgmChange("BGM_PAREN", "Selnolix/Main", 400, 400, 0);
			yield return null;
		}
#endregion

#region 基本処理（支配ゲームモードの構築）
		/// <summary>
		/// 支配ゲームモードのステータスを構築
		/// ゲーム部分はリクエストがあれば各種タスクに入る
		/// </summary>
		IEnumerator StartLoadAssetBundle()
		{
			// The bundles load strictly one after another, each fully awaited; only after the last
			// one does the init request move to StartConnect, which GameFlowInit picks up when
			// this enumerator ends.
			mSubFlowController = LoadAssetBundle(AssetBundlePath.E000Common);
			while (SubFlowCoroutine()) { yield return null; }
			mSubFlowController = LoadAssetBundle(AssetBundlePath.E010Normal);
			while (SubFlowCoroutine()) { yield return null; }
			mSubFlowController = LoadAssetBundle(AssetBundlePath.E020Challenge);
			while (SubFlowCoroutine()) { yield return null; }
			mSubFlowController = LoadAssetBundle(AssetBundlePath.E030Bonus);
			while (SubFlowCoroutine()) { yield return null; }
			mSubFlowController = LoadAssetBundle(AssetBundlePath.E080Trajectory);
			while (SubFlowCoroutine()) { yield return null; }
			mGameStateInitRequset = InitState.StartConnect;
		}
		IEnumerator GameFlowInit()
		{
			// The loop runs while mGameMode equals mGameModeRequest. GameNext ends it by setting
			// the request to the server's mode. Whenever an init-state enumerator finishes, a
			// fresh one is built from mGameStateInitRequset. Each state updates that field before
			// ending; if a state did not change it, the same state would be built and run again.
			mGameMode = GameMode.Start;
			mGameInitController = GameInitChangeState(mGameStateInitRequset);
			while (mGameMode == mGameModeRequest)
			{
				if (mGameInitController != null)
				{
					if (!mGameInitController.MoveNext())
					{
						mGameInitController = GameInitChangeState(mGameStateInitRequset);
					}
				}
				yield return null;
			}
		}
		IEnumerator GameInitChangeState(InitState state)
		{
			switch (state)
			{
			case InitState.AssetLoad: 	return StartLoadAssetBundle();
			case InitState.StartConnect:	return StartConnect();
			case InitState.GameStart:	return GameStart();
			// Any other request value, including InitState.GameNext, maps to GameNext.
			default:					return GameNext();
			}
		}

		/// <summary>
		/// スタートのサーバー通信
		/// </summary>
		IEnumerator StartConnect()
		{
			mGameStateInitRequset = InitState.StartConnect;
			
			ApiClient client = new ApiClient();
			// The callback stores the start data, bet and ball count. The parent count is taken
			// only in challenge mode, and the yakuman renchan and total coins only in bonus mode;
			// in other modes those fields keep their earlier values.
			mSubFlowController = client.Start(delegate(StartData start) {
					mStartData = start;	// 解析したStartデータ
					mBets = start.bet;
					mBalls = start.ball_count;
					GameMode mode = (GameMode)start.mode;
					if (mode == GameMode.ParenChallenge)
					{
						mParenCount = start.agari_count;
					}
					else if (mode == GameMode.YakumanBonus)
					{
						mBonusCount = start.yakuman_renchan;
						mGetTotalCoins = start.get_total_coin;
					}
				});
			while (SubFlowCoroutine()) 
			{
				yield return null;
			}
			// Advancing only after the sub-flow is drained ensures mStartData is set before
			// GameStart reads it.
			mGameStateInitRequset = InitState.GameStart;
		}
		IEnumerator GameStart()
		{
			// DataLoadId.Num marks "no effect loaded"; the Destory... methods check for it, so a
			// second destroy call does nothing.
			mTehaiAgariWaitEff = DataLoadId.Num;
			mTehaiAgariPushEff = DataLoadId.Num;
			
			// 牌画像保存の下ごしらえ
			mPaiImages = new PaiImage[1];
			// A single PaiImage set is built from the common bundle, with faces over the range 0
			// to 34 and a back image.
			mPaiImages[0] = new PaiImage(GetAssetBundle(AssetBundlePath.E000Common), "Hai_Zugara", 0, 34);
			mPaiImages[0].createBackImage(GetAssetBundle(AssetBundlePath.E000Common), mPaiBackImageName);

			// Per-hand flags are reset before the windows are built. The top window then takes its
			// coin values from mStartData, so StartConnect must already have completed.
			GameBetInit();
			MakeSideWindow();
			MakeUnderWindow();

			MakeMainWindow();
			MakeTopWindow();
			{
				UserPoint coins = mStartData.user_point;
				SetTopWindow(coins.gold_coin, coins.selnolix_coin, coins.casino_coin, mStartData.user_level, mBets);
			}
			SetBallCount(mBalls);

			// ロード画面を閉じる
			Casino.Selnolix.SelnolixSequenceManager.DisposeLoadingMask();

			yield return null;
			mGameStateInitRequset = InitState.GameNext;
		}
		IEnumerator GameNext()	// 半荘数進行
		{
			// Any sub-flow still running is drained before the hand is drawn.
			while (SubFlowCoroutine()) { yield return null; }

			if (mStartData.tehai != null)
			{
				SetHaipai(mStartData.tehai);
			}
			GameMode nextMode = (GameMode)mStartData.mode;
			SetBetNum(mBets);
			// 牌描画
			if (mStartData.tehai != null)
			{
				SetHaipai(mStartData.tehai);
			}

			// The board is switched to the mode the server reported. Challenge and bonus wait one
			// frame after BoardChange before playing their count effect; normal does not.
			switch (nextMode)
			{
			case GameMode.ParenChallenge:
				BoardChange(GameMode.ParenChallenge);
				yield return null;
				SetParenCountEffect(mParenCount);
				mSubFlowController = GameChallengeLoad(GameState.CheckInterrupt);
				break;
			case GameMode.YakumanBonus:
				BoardChange(GameMode.YakumanBonus);
				yield return null;
				SetBonusCountEffect(mBonusCount);
				mSubFlowController = GameBonusLoad(GameState.CheckInterrupt);
				break;
			case GameMode.Normal:
			default:
				BoardChange(GameMode.Normal);
				mSubFlowController = GameNormalLoad(GameState.CheckInterrupt);
				break;
			}

			while (SubFlowCoroutine()) { yield return null; }

			// Because mGameMode is Start during initialisation, setting the request to the
			// server's mode makes GameFlowInit's loop condition false, so the caller moves on to
			// that mode's flow through GameFlowChange.
			mGameModeRequest = (GameMode)mStartData.mode;					// 次に遷移したいゲームモードを設定（ループで遷移する）
			mGameScene = (GameScene)mStartData.scene;
			Global.GlobalSequenceRecorder.write(string.Format("SelnoLix.RequestStartGameMode.{0}", mGameModeRequest));
		}
#endregion

#region 支配用
		/// <summary>
		/// ゲーム中のメッセージ演出
		/// API的に次がある場合は次に進む
		/// </summary>
		/// <returns>The message.</returns>
		IEnumerator GameMessage()
		{
			AssetBundle commonAsset = GetAssetBundle(AssetBundlePath.E000Common);
			GameObject message = InstantiatePrefab(commonAsset, DataLoadId.Message, EntryId.TopCenterCanvas, true);
			SetEntry(EntryId.Message, "Message", EntryId.TopCenterCanvas);
			SetEntry(EntryId.Message_Bt, "LayerMiddle/Waku/ButtonOk",   EntryId.Message);
			SetEntry(EntryId.Message_Text, "LayerMiddle/Waku/Text",   EntryId.Message);
			// The message text is always taken from element 1 of mMessage.mDatas.
			GetEntry(EntryId.Message_Text).GetComponent<UnityEngine.UI.Text>().text = mMessage.mDatas[1];

			// 稲妻開始
			SetAnimeTrigger(EntryId.Message, -899110164);

			// This waits while the opening animation is still in its first state.
			while (IsAnimeState(EntryId.Message, 1769397573, 0)) 
			{ 
				yield return null; 
			}

			GameObject bt = GetEntry(EntryId.Message_Bt);
			// The Button component is added at run time; a click calls messageButtonClick, which
			// clears mMessegaButtonClick.
			UnityEngine.UI.Button button = bt.AddComponent<UnityEngine.UI.Button>();
			button.onClick.AddListener (() => {
				messageButtonClick();
			});

			// The flag is raised only after the listener is attached, and the loop polls it every
			// frame until a click clears it.
			mMessegaButtonClick = true;
			while(mMessegaButtonClick)
			{
				yield return null;
			}

			// The closing animation is triggered and waited out before the entry is reset and the
			// instance destroyed.
			SetAnimeTrigger(EntryId.Message, -2119750791);
			while (!IsAnimeStateEnd(EntryId.Message, 772681282, 0)) 
			{ 
				yield return null; 
			}
			ResetEntry(EntryId.Message, true);
			DestroyPrefab(message);
		}
		private void messageButtonClick()
		{
			mMessegaButtonClick = false;
		}

#endregion

#region 共通処理
		/// <summary>
		/// 各モードの入り口
		/// 各モードはリクエストがあれば各種タスクに入る
		/// </summary>
		/// <returns>State.</returns>
		IEnumerator GameFlowChange(GameMode mode) {
			// Any mode not listed, including Normal, goes to the normal flow.
			switch (mode)
			{
				case GameMode.Start:			return GameFlowInit();
				case GameMode.YakumanBonus:		return GameFlowBonus();
				case GameMode.ParenChallenge:	return GameFlowChallenge();
				default: 						return GameFlowNormal();
			}
		}

		/// <summary>
		/// サブフローコルーチンを行う.
		/// </summary>
		/// <returns><c>true</c>, サブフローコルーチン再生中の場合. <c>false</c> サブフローコルーチン完了の場合.</returns>
		bool SubFlowCoroutine()
		{
			// サブフローコルーチン再生中は、それを行う
			if (mSubFlowController != null)
			{
				// Each call advances the sub-flow by one step, so callers loop on it with a yield
				// per frame. The field is cleared when the sub-flow completes, so the next wait
				// loop returns false at once. Because the field is shared, only one sub-flow runs
				// at a time, and assigning a new one replaces any that is still running.
				if (mSubFlowController.MoveNext())
				{
					// サブフローコルーチン再生中
					return true;
				}
				else
				{
					// サブフローコルーチン完了
					mSubFlowController = null;
				}
			}
			// サブフローコルーチン完了
			return false;
		}

		// Bet初期化
		void GameBetInit()
		{
			mIsDoubleReach = false;							// ダブルリーチかどうか
			mIsReach = false;								// リーチか
			mIsReachOld = false;							// 前回リーチ判定
			mReachTurn = 0;									// リーチが出来た順番
			// With -1 here, the first non-tenpai CheckUserButtton call always sees a change and
			// updates the count, but shanten < -1 is false, so no improvement effect plays.
			mShantenNum = -1;								// 向聴数
			mChallengeBouns = -1;							// カウントレベルボーナス
			mShotArea = 0;									// 射幸エリア
			mShotEntry = 0;									// 射幸エントリー
			mShotRetry = false;								// 射幸時リトライ
			mIsHuoLiao = false;								// 聴牌かどうか計算結果		
			mIsBonus = false;								// ボーナス中かどうか
			mIsBonusUp = false;								// ボーナスが上がったかどうか
			mIsShotNavi = true;								// ナビ出現
			// Dora, ura-dora and discard stay blank until SetHaipai or a discard fills them.
			mDraPaiId.SetBlank();							// ドラ牌
			mUraDraPaiId.SetBlank();						// 裏ドラ牌
			mSutePaiId.SetBlank();							// 捨て牌

			// A down telop left over from TelopDown is removed and its prefab unloaded here,
			// because TelopDown itself leaves it loaded.
			if (GetEntry(EntryId.Telop_Down) != null)
			{
				ResetEntry(EntryId.Telop_Down, true);
				UnloadPrefab(DataLoadId.ResultTelop);
			}

			mExcludePais.Clear();
		}

		/// <summary>
		/// 配牌を描画.
		/// </summary>
		/// <param name="pais">Pais.</param>
		void SetHaipai(Api.Container.HaipaiData haipai) {

			// 配られた牌を対応した牌画像に貼り付けていく
			for (int ii = 0; ii < 14; ++ii) {
				// All 14 slots, including the tsumo tile at index 13, are filled, so pai_ids must
				// hold at least 14 ids.
				mPais[ii].Set(haipai.pai_ids[ii]);
			}

		    mDraPaiId.Set(haipai.dora_id);							// 表示ドラ牌
		    mUraDraPaiId.Set(haipai.ura_dora_id);      				// 裏ドラ牌
		}

		void SetHaipaiWithoutTsumo(Api.Container.HaipaiData haipai) {
			// 配られた牌を対応した牌画像に貼り付けていく
			for (int ii = 0; ii < 13; ++ii) {
				// Only slots 0 to 12 are written; slot 13 keeps whatever it held, and the caller
				// sets it.
				mPais[ii].Set(haipai.pai_ids[ii]);
			}
			
		    mDraPaiId.Set(haipai.dora_id);							// 表示ドラ牌
		    mUraDraPaiId.Set(haipai.ura_dora_id);      				// 裏ドラ牌
		}
		
		/// <summary>
		/// ゲーム結果に対する支配枚数の計算
		/// </summary>
		/// <returns>The normal coin.</returns>
		/// <param name="score">Score.</param>
		void SetNormalCoin(int score)
		{
			// The array is indexed by han and capped at 14: 3 han gives 0, 6 han gives 2, and 20
			// han is capped to 14, giving 5. mResultHan keeps the uncapped value.
			int [] scoring = { 0,0,0,0,1,1,2,2,3,3,3,4,4,5,5 };
			mResultHan = score;
			if (score > 13)
				score = 14;

			mResultScore = scoring [score];
		}
		
		// ボーナス獲得枚数を設定
		void SetBonusCoin(int score)
		{
			// Scores below 1 are clamped, so the result is never negative: 0 or 1 gives 0, and 5
			// gives 4.
			if (score < 1) {
				score = 1;
			}
			mResultScore = score - 1;
		}

		// ナビの開始
		// 規定された形式に従う
		int SelectNaviMessage(int type)
		{
			// The table is read as 4-byte rows, and type selects the column. The column's weights
			// are summed, a draw is taken with GetRandom(0, total), and the first row whose
			// running sum exceeds the draw wins. For example, weights 2, 0, 3 give a total of 5,
			// and a draw of 3 returns row 2. If no row qualifies, _NONE is returned.
			byte[] table = ReadFile("mission_navi_tlp");
			
			int total_rate = 0;
			for (int ii = 0; ii < table.Length; ii += 4)
			{
				total_rate += table[ii + type];
			}
			
			int random = GetRandom(0, total_rate);
			
			total_rate = 0;
			for (int ii = 0; ii < table.Length; ii += 4)
			{
				total_rate += table[ii + type];
				if (random < total_rate)
				{
					return (ii / 4);
				}
			}

			return _NONE;
		}

		/// <summary>
		/// 各種牌を数えて、自牌にいくつあるのか
		/// </summary>
		/// <returns>The paitype total count.</returns>
		/// <param name="start">Start.</param>
		/// <param name="end">End.</param>
		int GetPaiTypeTotalCount(PaiId start, PaiId end) {
			// The id range is inclusive at both ends, and mPaiCounts must already be built by
			// MakePaiTypeCounts.
			int result = 0;
			for (PaiId ii = start; ii <= end; ++ii)
			{
				result += mPaiCounts[(int)ii];
			}
			return result;
		}

		/// <summary>
		/// Counts are cleared first, then each non-blank tile in mPais increments its id's slot, so
		/// blanks never touch the array.
		/// </summary>
		void MakePaiTypeCounts() {
			// 各種フラグを初期化する
			for (int ii = 0; ii < mPaiCounts.Length; ++ii)
			{
				mPaiCounts[ii] = 0;
			}
			
			// 配られた牌をカウントする
			for (int ii = 0; ii < mPais.Length; ++ii)
			{
				if (mPais[ii].IsBlank()) {
					continue;
				}
				mPaiCounts[(int)mPais[ii].mPaiId]++;
			}
		}

		// 指定いた数字の並びをかき混ぜる
		void ShuffleChangeWorks(int length, int shuffle, int start = 0) {
			// Each pass swaps every element in the range start to start+length with one at an
			// index from GetRandom(start, end), and this repeats shuffle times. Elements outside
			// the range are untouched.
			int end = start + length;
			for (int jj = 0; jj < shuffle; ++jj)
			{
				for (int ii = start; ii < end; ++ii)
				{
					int tmp = mChangeWorks[ii];
					int index = GetRandom(start, end);
					mChangeWorks[ii]     = mChangeWorks[index];
					mChangeWorks[index]  = tmp;
				}
			}
		}

		/// <summary>
		/// 数字に応じて、摘要下結果を演算する
		/// </summary>
		/// <returns>The table.</returns>
		/// <param name="tables">Tables.</param>
		int lotteryTable(int[] tables)
		{
			// This is a weighted pick: the draw is reduced by each weight in turn, and the first
			// index that drives it below zero is returned. With weights 3, 1, 6 (total 10), a draw
			// of 5 goes 2, then 1, then -5, giving index 2. If the draw never drops below zero, -1
			// is returned.
			int total_rate = 0;
			for (int ii = 0; ii < tables.Length; ++ii) {
				total_rate += tables[ii];
			}
			
			int random = GetRandom(0, total_rate);
			
			for (int ii = 0; ii < tables.Length; ++ii)
			{
				random -= tables[ii];
				if (random < 0) {
					return ii;
				}
			}
			return -1;
		}

		/// <summary>
		/// 時間に合わせて配当を決める
		/// </summary>
		/// <returns>The shot area.</returns>
		public int MakeShotArea(float shottime) {

			// The result is one plus the index of the last threshold below shottime, and the loop
			// stops at the first threshold that is not below. For example, with PaiZoomObjectWait
			// under 0.305, a time of 0.45 passes 0.305 and 0.39, stops at 0.48, and returns 3. A
			// time past 0.69 returns 7, and one not past the first threshold returns 0.
			float[] timing = {PaiZoomObjectWait, 0.305f, 0.39f, 0.48f, 0.52f, 0.61f, 0.69f};
			
			int area = -1;
			for (int ii = 0; ii < timing.Length; ++ii) {
				if (timing[ii] < shottime) {
					area = ii;
					continue;
				}
				break;
			}
			
			return area+1;
		}

		/// <summary>
		/// 射幸のツモ牌を取得する
		/// </summary>
		/// <param name="area">Area.</param>
		void MakeShotEntry(int area) {
			ApiClient client = new ApiClient();
			// The server tumo is requested for the given area in Normal mode. On a replay, 13
			// tiles are set, slot 13 is blanked, and it then receives the tsumo id; otherwise all
			// 14 ids come from the haipai data.
			client.Tumo(delegate(Api.Container.TumoData tumo) {
				mShotRetry = tumo.is_replay;
				if (mShotRetry)
				{
					SetHaipaiWithoutTsumo(tumo.haipai_data);
					mPais[13].SetBlank();
				}
				else
				{
					SetHaipai(tumo.haipai_data);
				}
				SetBallCount(mBalls);
				
				BribeVex.JanQAPI api = GlobalSceneManager.GetJanQAPI();
				// Tile images are redrawn only when recovery data is present.
				if (api.GetSpRecoverySelnoLix() != null)
				{
					UpdatePaiImage(false, PaiGrafic.Normal);
				}
				
				if (mShotRetry)
				{
					mPais[13].Set(tumo.tsumo_pai_id);
				}

			}, area, GameMode.Normal);
			
			// Slot 13 is read as the shot tile once the call returns. mShotEntry stores its id
			// plus one so that 0 can mean no shot, and the per-id counts are rebuilt from the new
			// hand.
			int shotpai = (int)mPais[13].mPaiId;
			
			mPais[13].Set(shotpai);
			mShotEntry = shotpai+1;
			MakePaiTypeCounts();
		}
#endregion

		/// <summary>
		/// 配当が出たときのテロップの見過ごし
		/// </summary>
		/// <returns>The win.</returns>
		IEnumerator TelopWin()
		{
			// Janq上がったので手牌エフェクトオンにして終了
			if (IsAnimeState(EntryId.Tehai_Hold, -1149999042, 0)) {
				SetAnimeTrigger(EntryId.Tehai_Hold, -2119750791);
			}

			mEffectSkip = false;
			AssetBundle commonAsset = GetAssetBundle(AssetBundlePath.E000Common);
			EntryId usecanvas = EntryId.MainCanvas;
			// In bonus play the telop goes on the effect canvas. The bonus branch leaves the
			// prefab loaded after its exit trigger, while the normal branch resets it, unloads it
			// and frees memory.
			if (mIsBonus)
			{
				usecanvas = EntryId.EffectCanvas;
			}
			InstantiatePrefab(commonAsset, DataLoadId.ResultTelop, usecanvas, true);
			SetEntry(EntryId.Telop_Win, "ResultTelop", usecanvas);
			if (mIsBonus)
			{
				SetAnimeTrigger(EntryId.Telop_Win, -1954734610);
				yield return null;
				// The loop ends at the animation's end or on a touch. The touch sets mEffectSkip,
				// which later jingle waits also honour.
				while (!IsAnimeStateEnd(EntryId.Telop_Win, 481746855, 3) && !mEffectSkip)
				{
					if (IsTouch())
					{
						mEffectSkip = true;
					}
					yield return null;
				}
				SetAnimeTrigger(EntryId.Telop_Win, 1801790288);
			}
			else
			{
				SetAnimeTrigger(EntryId.Telop_Win, -1784830480);
				yield return null;
				while (!IsAnimeStateEnd(EntryId.Telop_Win, -804331424, 2) && !mEffectSkip)
				{
					if (IsTouch())
					{
						mEffectSkip = true;
					}
					yield return null;
				}

				SetAnimeTrigger(EntryId.Telop_Win, 1738042325);
				ResetEntry(EntryId.Telop_Win, true);
				UnloadPrefab(DataLoadId.ResultTelop);
				yield return null;
				System.GC.Collect();
				Resources.UnloadUnusedAssets();
			}
		}


		/// <summary>
		/// 捨て牌を終えたときのテロップの見過ごし
		/// </summary>
		/// <returns>The down.</returns>
		IEnumerator TelopDown(bool tenpai, bool downtelop = false)
		{
			// Janq上がったので手牌エフェクトオンにして終了
			if (IsAnimeState(EntryId.Tehai_Hold, -1149999042, 0)) {
				SetAnimeTrigger(EntryId.Tehai_Hold, -2119750791);
			}

			mEffectSkip = false;
			AssetBundle commonAsset = GetAssetBundle(AssetBundlePath.E000Common);
			InstantiatePrefab(commonAsset, DataLoadId.ResultTelop, EntryId.MainCanvas, true);
			SetEntry(EntryId.Telop_Down, "ResultTelop", EntryId.MainCanvas);
			// ゲーム終了タイプ
			if (mBalls <= 0)
			{
				// The variant depends only on whether balls are used up. Neither branch unloads
				// the telop; GameBetInit removes it later.
				SetAnimeTrigger(EntryId.Telop_Down, 944214532);
				yield return null;
				while (!IsAnimeStateEnd(EntryId.Telop_Down, -938634747, 1) && !mEffectSkip)
				{
					if (IsTouch())
					{
						mEffectSkip = true;
					}
					yield return null;
				}

				SetAnimeTrigger(EntryId.Telop_Down, -1342879815);
			}
			else
			{
				SetAnimeTrigger(EntryId.Telop_Down, 536730749);
				yield return null;
				while (!IsAnimeStateEnd(EntryId.Telop_Down, 1517197805, 4) && !mEffectSkip)
				{
					if (IsTouch())
					{
						mEffectSkip = true;
					}
					yield return null;
				}
				SetAnimeTrigger(EntryId.Telop_Down, -1066611157);
			}
		}

		void TelopSetCoin(Transform baseobj, int num, bool active)
		{
			// The object is hidden when inactive. Sprite names use two-digit numbers, so 7 loads
			// "..._07", and one effect sprite is shared by num_ef and num_ef_in.
			baseobj.gameObject.SetActive(active);
			if (active)
			{
				Transform num_o = baseobj.Find("RSP_get_num/num");
				if (num_o != null)
				{
					SpriteRenderer num_r = num_o.gameObject.GetComponent<SpriteRenderer>();
				
					mNameBuilder.Length = 0;
					mNameBuilder.AppendFormat("png/RSS_get_tlp_n_num/RSS_get_tlp_n_num_{0:D2}", num);
					num_r.sprite = Resources.Load<Sprite>(mNameBuilder.ToString());
				}

				mNameBuilder.Length = 0;
				mNameBuilder.AppendFormat("png/RSS_get_tlp_n_num_ef/RSS_get_tlp_n_num_ef_{0:D2}", num);							
				Sprite num_effect = Resources.Load<Sprite>(mNameBuilder.ToString());
				Transform ef = baseobj.Find("RSP_get_num/num_ef");
				if (ef != null)
				{
					SpriteRenderer ef_r = ef.gameObject.GetComponent<SpriteRenderer>();
					ef_r.sprite = num_effect;
				}
				
				Transform ef_in = baseobj.Find("RSP_get_num/num_ef_in");
				if (ef_in != null)
				{
					SpriteRenderer ef_in_r = ef_in.gameObject.GetComponent<SpriteRenderer>();
					ef_in_r.sprite = num_effect;
				}
			}
		}

		IEnumerator BonusTelopCoin(DataLoadId dataid, string entry_url, int state, int coin)
		{
			InstantiatePrefab(dataid, EntryId.MainCanvas, true);
			SetEntry(EntryId.Telop_Coin, entry_url, EntryId.MainCanvas);
			// The coin value is split into digits: 345 gives 3, 4 and 5, while 7 gives 0, 0 and 7,
			// with the hundreds and tens slots hidden by the flags.
			int coin1 = coin;
			int coin100 = coin1/100; coin1 %= 100;
			int coin10 = coin1/10; coin1 %= 10;
			
			Transform baseobj = GetEntry(EntryId.Telop_Coin).transform;
			BonusTelopSetCoin(baseobj.Find("tlp_null/num_null3"), coin100, (coin >= 100) ? true : false);
			BonusTelopSetCoin(baseobj.Find("tlp_null/num_null2"), coin10, (coin >= 10) ? true : false);
			BonusTelopSetCoin(baseobj.Find("tlp_null/num_null1"), coin1, true);
			
			BonusTelopSetCoin(baseobj.Find("tlp_ef_null/num_null3"), coin100, (coin >= 100) ? true : false);
			BonusTelopSetCoin(baseobj.Find("tlp_ef_null/num_null2"), coin10, (coin >= 10) ? true : false);
			BonusTelopSetCoin(baseobj.Find("tlp_ef_null/num_null1"), coin1, true);
			
			// The entry is reset and the prefab unloaded in the same frame it was filled.
			ResetEntry(EntryId.Telop_Coin, true);
			UnloadPrefab(dataid);

			// 何か掃除
			yield return null;
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		
		void BonusTelopSetCoin(Transform baseobj, int num, bool active)
		{

		}

		IEnumerator TelopReach(int suteIndex)
		{
			// Each tile id marked as winning for this slot is placed into the slot in turn, and a
			// yaku check is run on it; if any resulting yaku is a yakuman, the yakuman animation
			// is chosen.
			bool yakuman = false;
			if (AgariPaiList [suteIndex] != null)
			{
				int[] dorapai_id = { (int)mDraPaiId.mPaiId, (int)mUraDraPaiId.mPaiId, };
				
				for (int ii = 0; ii < 34; ++ii) {
					if (AgariPaiList [suteIndex] [ii]) {
						mPais [suteIndex].mPaiId = (PaiId)ii;
						AgariPattern pattern;
						int[] yakuarry = JudgeYaku.checkYaku (mYakuDatas, mPais, dorapai_id, false, out pattern, PaiId.TON, PaiId.TON);
						for (int jj = 0; jj < mYakuDatas.mDatas.Length; ++jj) {
							// Yaku bits are packed 32 per int: yaku 37 is bit 5 of word 1.
							if ((yakuarry [jj / 32] & (1 << (jj % 32))) != 0 ) {			// 役有り
								YakuData yakudata = mYakuDatas.mDatas [jj];
								if (yakudata.mYakuman){
									yakuman = true;
									// This break leaves only the yaku loop; the remaining winning
									// tiles are still tried.
									break;
								}
							}
						}
						// The slot is set to blank after each trial, so it ends blank.
						mPais [suteIndex].mPaiId = PaiId.BLANK_ID;
					}
				}
			}

			InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common),DataLoadId.ReachStart, EntryId.UnderCanvas, true);
			SetEntry(EntryId.Tehai_Reach, "ReachStart", EntryId.UnderCanvas);

			InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common),DataLoadId.ReachStart_Telop, EntryId.EffectCanvas, true);
			SetEntry(EntryId.Tehai_Reach_Telop, "ReachStart_Telop", EntryId.EffectCanvas);
			if (yakuman)
			{
				SetAnimeTrigger(EntryId.Tehai_Reach, 1933984338);
				SetAnimeTrigger(EntryId.Tehai_Reach_Telop, 1933984338);
			}
			else
			{
				SetAnimeTrigger(EntryId.Tehai_Reach, 391536455);
				SetAnimeTrigger(EntryId.Tehai_Reach_Telop, 391536455);
			}
			yield return null;
			// Both reach prefabs are released only after the animation reaches the awaited state.
			while (!IsAnimeState(EntryId.Tehai_Reach, 82405110, 1))
			{
				yield return null;
			}
			ResetEntry(EntryId.Tehai_Reach_Telop, true);
			ResetEntry(EntryId.Tehai_Reach, true);
			UnloadPrefab(DataLoadId.ReachStart_Telop);
			UnloadPrefab(DataLoadId.ReachStart);

			// 何か掃除
			yield return null;
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		// 选择可以做的动作
		bool CheckUserButtton() 
		{
			// This returns true only when, outside tenpai, the shanten count changed. With balls
			// left, tenpai offers reach (if not already in reach) and agari, and counts as shanten
			// 0. Outside tenpai and not in reach, resign is offered when the balls exceed the
			// shanten count. For example, a change from 3 to 2 updates the count, plays the effect
			// and returns true.
			int shanten = mShantenNum;

			if (mIsHuoLiao) {		// 聴牌
				if (mBalls > 0) {
					if (!mIsReach) {
						SetReachButton(ReachButtonType.ReachOff);	// リーチに行く余裕を見せる
					}
					SetMainButton(MainButtonType.Agari);	// 和了出来るかどうか
					shanten = 0;
				}
			}
			else
			{					// 聴牌ではない
				if (mBalls > 0 && !mIsReach)
				{
					shanten = JudgeHuoLiao.minSyantenNum();
					if (JudgeHuoLiao.isTenpai ()) {
						SetReachButton(ReachButtonType.ReachOff);	// リーチに行く余裕を見せる
					}
					else if (mBalls > shanten)
					{
						SetResignButton(ResignButtonType.Resign);
					}
				}
				if (mShantenNum != shanten)
				{
					SetSyantenCount(shanten);
					
					if (shanten < mShantenNum)
					{
						SyantenEffect();
					}
					mShantenNum = shanten;
					return true;
				}
			}
			mShantenNum = shanten;
			return false;
		}

		// 聴牌なりかけエフェクト
		void SetShantenEffect(int shanten)
		{
			// Any earlier effect is destroyed first; shanten 2 and 1 get their own tags, and every
			// other value uses the default.
			ResetEntryWithDestroy(EntryId.Shanten_ef);
			AssetBundle eff = GetAssetBundle(AssetBundlePath.E000Common);
			InstantiatePrefab(eff,DataLoadId.SyantenAori, EntryId.UnderCanvas, true);
			SetEntry(EntryId.Shanten_ef, "SyantenAori", EntryId.UnderCanvas);
			int animeTag = -296083265;
			if (shanten == 2)
			{
				animeTag = 5521811;
			}
			else if (shanten == 1)
			{
				animeTag = -1721954263;
			}
			SetAnimeTrigger(EntryId.Shanten_ef, animeTag);
		}

		// 手牌のエフェクトを生成
		void SetTehaiWaitAgariEffect(DataLoadId dataid, string entry_url)
		{
			// The id is remembered so that DestoryTehaiWaitAgariEffect knows which prefab to
			// unload.
			mTehaiAgariWaitEff = dataid;
			InstantiatePrefab(dataid, EntryId.UnderCanvas, true);
			SetEntry(EntryId.Tehai_Agari_WaitEff, entry_url, EntryId.UnderCanvas);
		}
		
		// 生成した手牌のエフェクトを破棄
		void DestoryTehaiWaitAgariEffect()
		{
			if (mTehaiAgariWaitEff != DataLoadId.Num) {
				ResetEntry(EntryId.Tehai_Agari_WaitEff, true);
				UnloadPrefab(mTehaiAgariWaitEff);
				mTehaiAgariWaitEff = DataLoadId.Num;
			}
		}
		
		// 手牌の押した　エフェクトを生成
		void SetTehaiAgariPushEffect(DataLoadId dataid, string entry_url)
		{
			mTehaiAgariPushEff = dataid;
			InstantiatePrefab(dataid, EntryId.UnderCanvas, true);
			SetEntry(EntryId.Tehai_Agari_PushEff, entry_url, EntryId.UnderCanvas);
		}
		
		// 生成した手牌の押したエフェクトを破棄
		void DestoryTehaiAgariPushEffect()
		{
			if (mTehaiAgariPushEff != DataLoadId.Num) {
				ResetEntry(EntryId.Tehai_Agari_PushEff, true);
				UnloadPrefab(mTehaiAgariPushEff);
				mTehaiAgariPushEff = DataLoadId.Num;
			}
		}
		
		// 向聴数が落ちる牌を算出する
		private List<int> CreatePaiBlack(int shanten, int pai_index)
		{
			// For each of the 34 ids other than the held tile, an id already held four times is
			// skipped. Otherwise it is tried in the slot, and it is listed if isShantenDown
			// reports true. The held tile is restored at the end.
			List<int> blacklist = new List<int>();
			PaiId holdpai = mPais[pai_index].mPaiId;
			for (int ii = 0; ii < 34; ++ii)
			{
				if (holdpai != (PaiId)ii) {
					int count = 0;
					foreach (Pai pai in mPais) {
						if (pai.mPaiId == (PaiId)ii) {
							++count;
						}			
					}
					if (count < 4)
					{
						mPais[pai_index].Set(ii);
						if (JudgeHuoLiao.isShantenDown(mPais, shanten)) {	// 向聴数の計算機
							blacklist.Add(ii);
						}
					}
				}
			}
			mPais[pai_index].Set(holdpai);
			return blacklist;
		}
		

#region ゲームモードで発生するサーバーチェック
		/// <summary>
		/// サーバーのチェック
		/// 射幸が同牌で抽選されていたらリトライフラグを見て書き換えないのなは入ってこない場合があるので
		/// 旧無において正常かどうかの判定
		/// </summary>
		/// <returns><c>true</c>, if shot retry was isd, <c>false</c> otherwise.</returns>
		/// <param name="common">Common.</param>
		public static bool isNotRetryTsumoCheck(RENVOFEN.ZENROTOR.Casino.SelnoLix.spGsCmnRes common)
		{
			// Tsumo copies are counted only when the hand has more than 13 tiles. The result is
			// true when there is no replay and the count is not 4: two copies gives true, four
			// gives false, and any replay gives false.
			int cnt = 0;
			List<int> haipai_id = common.tehai;
			if (haipai_id.Count > 13) {
				foreach (int pai in haipai_id)
				{
					if (pai == common.tsumo.pai)
					{
						++cnt;
					}
				}
			}

			if (!common.tsumo.replay && cnt != 4) {
				return true;
			}
			return false;
		}
#endregion

#region ノーマルゲーム用関数
		public void SetNormalRequest(GameState state)
		{
			mGameStateNormalRequest = state;
		}

		public void SetNormalState(GameState state)
		{
			mGameStateNormal = state;
		}
		
		/// <summary>
		/// ノーマルゲームモードの根幹
		/// </summary>
		/// <returns>The flow normal.</returns>
		IEnumerator GameFlowNormal()
		{
			// This uses the same pattern as GameFlowInit: mGames is reset, state enumerators are
			// rebuilt from mGameStateNormalRequest while the mode is unchanged, and
			// GameNormalUnload then runs as a sub-flow.
			mGameMode = GameMode.Normal;							// Normalゲームとして設定しておいて、終了させる
			mGamaModeBetNext = mGameMode;

			mGames = mMaxGamees;							// 終区ごとで切り替え

			mGameNormalController = GameNormalChangeState(mGameStateNormalRequest);
			while (mGameMode == mGameModeRequest)
			{
				if (mGameNormalController != null)
				{
					if (!mGameNormalController.MoveNext())
					{
						mGameNormalController = GameNormalChangeState(mGameStateNormalRequest);
					}
				}
				yield return null;
			}
			
			// ノーマルゲームモードの終了
			mSubFlowController = GameNormalUnload();
			while (SubFlowCoroutine()) { yield return null; }
		}
#endregion
	}
}
