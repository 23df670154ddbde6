/*
 * Runs background music, jingles, board effects and two on-screen buttons for the game. Music uses
 * two sources that take turns, so the old track can fade out while the next fades in, plus one
 * more source kept for jingles. Board coroutines play the lamp, the ball's path and the entry and
 * navigation markers. The exit and main buttons each keep a request, a current type and a pushed
 * type: a caller sets the request, and a hand-stepped IEnumerator runs the matching flow until the
 * request changes or the button is pushed. The wrapper method then builds the next flow from the
 * latest request. InitBgm, ExitButtonInit and MainButtonInit must run before their update methods,
 * since they create the audio sources, colliders and first controllers those methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Config;
using Trajectory;
using Menu;
using Casino;
using Api;
using Api.Container;
using Selnolix.Mahjong;
using Selnolix.Mahjong.Image;
using CasinoDisp.Selnolix;
using BribeVex;


namespace Selnolix
{


public partial class GameManager : SingletonMonoBehaviour<GameManager>
{
	// BGM関連
	private int mBgmIndex = -1;
	/// <summary>
	/// Number of music slots; BgmChange moves mBgmIndex through 0..BGM_MAX-1 and wraps to 0, so two
	/// slots give an A/B crossfade.
	/// </summary>
	private const int BGM_MAX = 2;
	private string mBgmName = null;
	//=======
	private BgmInfo[] mBgmInfos = null;
	/// <summary>
	/// Kept apart from the music slots, so a jingle never takes over or stops the current music
	/// slot.
	/// </summary>
	private CriAtomSource mJingleSource = null;
	private GameObject mNyukyuEffect = null;
	
	// 出口
	private IEnumerator mExitButtonController = null;
	/// <summary>
	/// The requested exit state; the running flow keeps looping while mExitButtonType equals it, so
	/// changing this ends the current flow.
	/// </summary>
	private ExitButtonType mExitButtonRequest = ExitButtonType.None;
	private ExitButtonType mExitButtonType = ExitButtonType.None;
	/// <summary>
	/// Set to Exit by ExitButtonClick; any value other than None ends the wait loop in
	/// ExitButtonFlow.
	/// </summary>
	private ExitButtonType mExitButtonPushType = ExitButtonType.None;
	private bool mExitButtonDown = false;
	private BoxCollider2D mExitButtonCollider = null;

	// 外部出口・Listener
	private ExternalExitButtonListener mExternalExitButtonListener = new GameManager.ExternalExitButtonListener();

	// メインボタン
	private const float sMainButtonGuideTime = 3.0f;
	/// <summary>
	/// Written by SetMainButton; it takes effect only when the running main-button flow finishes
	/// and MainButtonFlow() builds a new one.
	/// </summary>
	public MainButtonType mMainButtonRequest = MainButtonType.None;
	private MainButtonType mMainButtonType = MainButtonType.None;
	private MainButtonType mMainButtonPushType = MainButtonType.None;
	private IEnumerator mMainButtonController = null;
	private bool mMainButtonDown = false;
	private BoxCollider2D mMainButtonCollider = null;
	/// <summary>
	/// Fill amount of the time gauge, read when the shot button is clicked and passed to
	/// MakeShotArea.
	/// </summary>
	public float mShotTime;
	private Image mShotObject;
	
	// 数字
	private NumImage mMainNumImages = null;
	
	// タッチして良いかどうかのフラグ
	public bool mPointClickOk = true;

	// ゲームの状態
	public GameMode mGameMode;       // ゲームの状態
	public GameMode mGameModeRequest; // ゲーム状態の遷移先
	public GameMode mGameModeNext; // リー他の処理を行った後にゲームモードを変更する
	public GameMode mGamaModeBetNext;
	public GameScene mGameScene;
	public int mGames;
	public int mMaxGamees = 3;
	public int mMaxBonusGames = 4;
	public int mMaxBalls;              // 玉の最大数
	public int mBalls;                 // 現在の玉の個数
	public int mBonusType = 0;         // ボーナスのタイプ
	public int mBets = 0;
	public int mChallengeBouns = 0;     //Wチャンスで取得した枚数
	private int mReachTurn = 0;
	private int mShantenNum = 0;
	private int mShotArea = 0;
	private int mShotEntry = 0;
	private bool mShotRetry = false;    // ノーベット時のノーカン
	private int mBoardInfoBonusType; 
	private bool mIsDoubleReach = false;
	private bool mIsReach = false;      // リーチ状態であるかどうか
	private bool mIsReachOld = false;      // リーチ状態であるかどうか
	private bool mIsHuoLiao = false;    // 流し状態かどうか
	private bool mIsBonus = false;
	private bool mIsBonusUp = false;
	private bool mIsShotNavi = false;

	// 牌
	private const int mAkaTypeNum = 3;	// 赤5の種類数
	public Pai[] mPais = null;                     // このゲームで使用している牌のデータ
	public int[] mNaviValue = null;                     // ナビ牌ポインタ保持
	public int[] mNaviWant = null;                     // 役満以外での狙い度ポインタ保持
	private Pai[] mOpenPais = null;                // プレイヤーが見れる牌
	private Pai mSutePaiId;             // 今回捨てる牌
	private Pai mDraPaiId;              // 対象牌
	private Pai mOpenDraPaiId;          // オープンされた対象牌
	private Pai mUraDraPaiId;           // 対象牌
	private int[] mPaiCounts = null;               // 牌の配置カウンター
	public int mShotCount = 0;                     // 投点回数カウンター
	private int mHaipaiPos = 0;                    // 配牌時に使用する
	private int mResultScore = 0;                  // 結果の点数
	private int mResultHan = 0;                    // 結果の飜
	private int mGetCoins = 0;                     // 獲得枚数
	private int mGetCoinOdds = 0;                  // 獲得枚数の倍率
	private int mGetTotalCoins = 0;                // 総獲得枚数
	private int mAgariHan;                     // 上がり翻
	private int mAgariYakuman = 0;                 // 上がり役満
	private List<YAKU> mAgariYakuList; // 上があた役リスト
	private int mYakumanCount = 0;                 // 役満ゲット回数[配牌以降のステートで]
	private StringBuilder mNameBuilder = null;

	// データ・テーブル
	public YakuInfos mYakuDatas;                   // 役情報
	public StaringData mMessage;				// ゲームで表示する文字列
	public DataLoadIds mLoadNames = null;               // データロード情報
	public ImageNames mLoadImageNames = null;               // データロード情報
	private UnityEngine.Object[] mLoadDatas = null; // ロードしたデータの配列
	private List<GameObject>[] mGameObjects = null;
	private int[] mChangeWorks;
	private PaiImage[] mPaiImages = null;

	private int mPointerId;

	private List<MyPaiButton> mButtons = new List<MyPaiButton>(); // 牌のスクリプト保持

	// 各状態の保持
	IEnumerator mFlowController = null;
	IEnumerator mSubFlowController = null;
	IEnumerator mMsgFlowController = null;

	// モードの要求
	private bool mFirstMode = true;
	private GameState mGameStateBonusRequest = GameState.BetWait; // ゲームモードを変更したときにリセットを行うかどうか
	private GameState mGameStateChallengeRequest = GameState.BetWait; // ゲームモードを変更したときにリセットを行うかどうか
	private InitState mGameStateInitRequset = InitState.AssetLoad; // ゲームモードを変更したときにリセットを行うかどうか
	private GameState mGameStateNormalRequest = GameState.BetWait;

	// 配置Object
	private GameObject[] mEntryObjects;
	public ImageNames mPaiBackImageName;

	// AssetBundle
	private AssetBundle[] mAssetBundles = null;
	public AssetBundlePaths AssetNames;
	
	public Material mat = null;
	private bool mEffectSkip = false;
	// 配当率
	public EntryRates mEntryRateDatas = null;
	/// <summary>
	/// Multiplied by the user's volume ratios in UpdateBgm, so a ratio of 1.0 gives a category
	/// volume of 0.7.
	/// </summary>
	private readonly float SELNOLIX_BASE_VOLUME = 0.7f;

	private float mTouchTime = 0f;
	
	private SelnolixBetMenuUpdatePlayerStatusEvent mSelnolixBetMenuPlayerStatusUpdater = null;
	//============================
	//プレイログ
	string playLogFile;

	//============================
	// ドラのエフェクト
	private GameObject mDoraEffectObj = null;

	#region ボーナスChange

	// ボーナスフェーズ
	private GameState mGameStateBonus; // ゲームモードを変更したときのフラグ

	private GameState mGameStateNormal; // ゲームモードを変更したときのフラグ
	// ログ用のフラグ
	public bool isSendStart = false;
	public bool isSendAgari = false;
	public bool isSendRyukyoku = false;
	
	// タッチ入力用
	IEnumerator mGameBonusController = null;
	int mBonusCount = 0;

	#endregion ボーナスChange

	#region Wチャンス時の変数
	
	private GameState mGameStateChallenge; // ゲームモードを変更したときのフラグ

	// タッチ入力用
	IEnumerator mGameChallengeController = null;
	int mParenCount = 0;
	
	#endregion
	
	#region 初期化用メソッド
	private DataLoadId mTehaiAgariWaitEff;
	private DataLoadId mTehaiAgariPushEff;

	// タッチ入力用
	IEnumerator mGameInitController = null;

	private StartData mStartData;
	private bool mMessegaButtonClick;

	#endregion 初期化用メソッド

	#region 通常進行ChangeState

	IEnumerator mGameNormalController = null;

	//リーチ時に切るディフォルトの牌
	private int mReachSuteIndex = 13;

	int mSelectOld = 1;
	List<int> mExcludePais = new List<int>(34);
	List<int> mYakuLists = new List<int>(34);
	Dictionary<int, List<int>> mShantenUPList = new Dictionary<int, List<int>>();

	private Menu.MessageDialog_IgnoreBackKey m_message_dialog = null;

	private Coroutine m_dialog_task = null;

	#endregion 通常進行ChangeState

	#region 牌を出すChange状態

	// 牌座標のズームアウト
	private const float PaiZoomObjectWait = 0.2f;

	// 牌ボタンの状態
	public PaiButtonType mPaiButtonRequest;
	private PaiButtonType mPaiButtonType;

	// 牌座標の演出タイマー
	IEnumerator mPaiButtonController = null;
	float mPaiEnterFrame = 0f;

	// 牌座標表示用オブジェクト
	MyPaiButton mPaiZoomObject;
	Animator mPaiAnime = null;
	Animator mPaiSelectAnime = null;
	int mWaitPaiAnime = 0;
	int mWaitPaiAnimeState = 0;
	int mWaitPaiTusmoIndex = 0;
	int mPaiSelectIndex;
	int mPaiSuteIndex;
	int mPaiUpSelectIndex;

	int mReachViewIndex;	// リーチ状態になったら有効になる、海底牌なら34として表示する Draw状態で解除する
	bool mIsPaibuttonSute = false;
	#endregion 牌を出すChange状態

	#region リーチ処理

	// リーチ或いはキャンセルボタンのタイプ
	public ReachButtonType mReachButtonRequest;
	private ReachButtonType mReachButtonNext;
	private ReachButtonType mReachButtonType;
	private ReachButtonType mReachButtonPushType;
	// メインボタンのフロー
	private IEnumerator mReachButtonController = null;
	private bool mReachButtonDown = false;
	// 小ボタンのコリジョン
	private BoxCollider2D mReachButtonCollider = null;

	#endregion リーチ処理

	#region 上りエフェクト処理

	GameObject AgariNaviObj = null;
	private bool[][] AgariPaiList = null;
	int mAgariPaiCount = 0;

	#endregion 上りエフェクト処理
	
	#region CANCEL

	// リー他の状態
	public ResignButtonType mResignButtonRequest;
	private ResignButtonType mResignButtonType;
	private ResignButtonType mResignButtonPushType;
	// メインボタンのフロー
	private IEnumerator mResignButtonController = null;
	private bool mResignButtonDown = false;
	private bool mResignButtonDownOk = false;
	private bool mResignButtonDownNg = false;
	// 小ボタンのコリジョン
	private BoxCollider2D mResignButtonCollider = null;
	private BoxCollider2D mResignButtonColliderOk = null;
	private BoxCollider2D mResignButtonColliderNg = null;
	private ResignButtonType mResignButtonSelect;


	#endregion

	#region リザルト処理
	
	DataLoadId mResultLoad;

	int mAgariScore = 0; // 上がった時のスコア
	int mLosScore = 0; // 負けた時のスコア
	public ResultState mResultYaku; // リザルト状態

	// リザルト用の番号
	bool skipHuoLiao = false;
	public ResultPlayerStatus mResultPlayerStatus;
	private IEnumerator mApplyResultPlayerStatus = null;

	#endregion リザルト処理

	#region 上部の数字

	NumImage[] mSideNumImages = null;

	#endregion 上部の数字
	
	// 打ったフェーズの描画
	CasinoDisp.Selnolix.SelnolixLevelUpDemo mLevelUpDemo = null;

	/// <summary>
	/// Must run before UpdateBgm or BgmChange, because both index mBgmInfos and use the sources
	/// added here.
	/// </summary>
	public void InitBgm()
	{
		mBgmInfos = new GameManager.BgmInfo[GameManager.BGM_MAX];

		// Slot 0 takes the first track; mBgmName null means nothing is playing, so the first
		// BgmChange skips the fade-out branch.
		mBgmIndex = 0;
		mBgmName = null;

		for (int i = 0; i < GameManager.BGM_MAX; ++i)
		{
			mBgmInfos[i] = new GameManager.BgmInfo();
			mBgmInfos[i].mSource = this.gameObject.AddComponent<CriAtomSource>();
			mBgmInfos[i].mVolNow = 0.0f;
			mBgmInfos[i].mVolRequest = 0.0f;
			mBgmInfos[i].mVolAdd = 0.0f;
			mBgmInfos[i].mVolWait = 0.0f;
			mBgmInfos[i].mEndStop = false;
		}
		mJingleSource = this.gameObject.AddComponent<CriAtomSource>();
	}

	/// <summary>
	/// Meant to be called once per frame: it pushes changed volume settings to the audio
	/// categories, then moves each slot's volume toward its target.
	/// </summary>
	public void UpdateBgm()
	{
		if (Config.ConfigWatcher.BGMVolumeChanged)
		{
			// Clamp01 keeps the product in 0..1 even if the ratio is above 1.
			CriAtom.SetCategoryVolume("BGM", Mathf.Clamp01(Config.ConfigWatcher.BGMVolumeRatio * SELNOLIX_BASE_VOLUME));
		}

		if (Config.ConfigWatcher.SEVolumeChanged)
		{
			CriAtom.SetCategoryVolume("SE", Mathf.Clamp01(Config.ConfigWatcher.SEVolumeRatio * SELNOLIX_BASE_VOLUME));
		}

		for (int idx = 0; idx < GameManager.BGM_MAX; ++idx)
		{
			GameManager.BgmInfo info = mBgmInfos[idx];

			// フェード中
			if (info.mVolAdd != 0.0f)
			{
				// 待ち時間消化
				if (info.mVolWait > 0.0f)
				{
					info.mVolWait -= Time.deltaTime;
					// Time still left on the delay skips this slot for the frame; once the delay
					// runs out, the fade step starts in the same frame.
					if (info.mVolWait > 0.0f)
					{
						continue;
					}
					info.mVolWait = 0.0f;
				}

				bool bDone = true;

				// フェードアウト
				if (info.mVolNow > info.mVolRequest)
				{
					// mVolAdd is volume per second, so a rate of 2.5 removes 0.125 over a 0.05 s
					// frame.
					info.mVolNow -= (Time.deltaTime * info.mVolAdd);
					if (info.mVolNow > info.mVolRequest)
					{
						bDone = false;
					}
				}
				// フェードイン
				else if (info.mVolNow < info.mVolRequest)
				{
					info.mVolNow += (Time.deltaTime * info.mVolAdd);
					if (info.mVolNow < info.mVolRequest)
					{
						bDone = false;
					}
				}
				// フェード完了
				if (bDone)
				{
					// Snaps to the target so a step that overshot never leaves the volume below 0
					// or above 1.
					info.mVolNow = info.mVolRequest;
					info.mVolAdd = 0.0f;
					if (info.mSource != null)
					{
						info.mSource.volume = info.mVolNow;
						// Only slots faded out by BgmChange have mEndStop set, so the source is
						// stopped once it is silent rather than left playing at zero volume.
						if (info.mEndStop)
						{
							info.mSource.Stop();
							info.mEndStop = false;
						}
					}
				}
				// フェード中
				else
				{
					if (info.mSource != null)
					{
						info.mSource.volume = info.mVolNow;
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts the next track on the other slot while the current one fades out; fadeout, fadein and
	/// offset are in milliseconds.
	/// </summary>
	public void BgmChange(string bgm, string sheet = "Selnolix/Main", int fadeout = 400, int fadein = 400, int offset = 0)
	{
		//ジングル
		if (bgm.Contains("JG_")) {
			mJingleSource.cueSheet = sheet;
			mJingleSource.cueName = bgm;
			mJingleSource.Play();
			return;
		}
		
		string nextBgmName = bgm != null ? sheet + "_" + bgm : sheet + "_None";
		// Asking again for the sheet and cue already playing does nothing, so the track is not
		// restarted.
		if (mBgmName != null && mBgmName.CompareTo(nextBgmName) == 0)
		{
			Debug.Log("BgmChange No Change");
			return;
		}

		// 停止するBGM
		if (mBgmName != null && mBgmName.Length > 0)
		{
			BgmInfo curInfo = mBgmInfos[mBgmIndex];

			// フェードアウト
			if (fadeout > 0)
			{
				// VolumeをCriAtomSourceに入力するのは0.0~1.0
				curInfo.mVolRequest = 0.0f;                    // 目標音量
				curInfo.mVolWait = 0.0f;                    // 音量変化の待ち時間
				// The rate is scaled to the current volume so the fade lasts exactly fadeout ms:
				// at volume 1.0 and fadeout 400 this gives 2.5 per second, reaching 0 after 0.4 s.
				curInfo.mVolAdd = 1000 * curInfo.mVolNow / fadeout; // 1000分の１秒辺りの変化量
				curInfo.mEndStop = true;                    // 終了時に停止するかどうか
			}
			// 停止
			else
			{
				// With no fade the source is stopped at once and its state is reset to silent and
				// idle.
				curInfo.mSource.Stop();
				curInfo.mVolRequest = 0.0f;
				curInfo.mVolNow = 0.0f;
				curInfo.mVolWait = 0.0f;
				curInfo.mVolAdd = 0.0f;
				curInfo.mEndStop = false;
			}
			// 次のBGM番号
			mBgmIndex += 1;
			if (mBgmIndex >= GameManager.BGM_MAX)
			{
				mBgmIndex = 0;
			}
		}
		else
		{
			// With nothing playing, there is no fade-out to wait for, so the start delay is
			// dropped.
			offset = 0;
		}
		
		// An empty sheet or cue leaves the new slot unused and sets mBgmName to null, which works
		// as stopping the music after the fade-out.
		if (sheet.Length > 0 && bgm.Length > 0)
		{
			BgmInfo nextInfo = mBgmInfos[mBgmIndex];
			nextInfo.mSource.cueSheet = sheet;
			nextInfo.mSource.cueName = bgm;

			if (fadein > 0)
			{
				nextInfo.mSource.volume = 0.0f;                                 // 音量
				nextInfo.mVolRequest = 1.0f;                                    // 目標音量
				nextInfo.mVolNow = 0.0f;                                        // 現在音量
				// The offset becomes a delay in seconds that UpdateBgm counts down before the
				// fade-in begins: 200 ms gives 0.2 s.
				nextInfo.mVolWait = ((float)offset / 1000);                     // 音量変化の待ち時間
				// Fade-in always goes from 0 to 1, so fadein 400 gives 2.5 per second and full
				// volume after 0.4 s.
				nextInfo.mVolAdd = 1000f / fadein;                              // 1000分の１秒辺りの変化量
				nextInfo.mEndStop = false;										// 停止しない
			}
			else
			{
				nextInfo.mSource.volume = 1.0f;                                 // 音量
				nextInfo.mVolRequest = 1.0f;                                    // 目標音量
				nextInfo.mVolNow = 1.0f;                                        // 現在音量
				nextInfo.mVolWait = 0.0f;                                       // 音量変化の待ち時間
				nextInfo.mVolAdd = 0.0f;                                        // 1000分の１秒辺りの変化量
				nextInfo.mEndStop = false;                                      // 停止しない
			}

			nextInfo.mSource.Play();
			// Stored in the same sheet_cue form as the comparison above, so a later call with the
			// same cue is caught as no change.
			mBgmName = sheet + "_" + bgm;
		}
		else
		{
			mBgmName = null;
		}

	}
	/// <summary>
	/// Reports true in every state except Stop and PlayEnd, so a jingle that is still preparing
	/// also counts as playing.
	/// </summary>
	public bool isJingle()
	{
		CriAtomSource.Status status = mJingleSource.status;
		return (status != CriAtomSource.Status.Stop && status != CriAtomSource.Status.PlayEnd);
	}
	void BoardShotLamp(int area)
	{
		// One trigger per shot area; the array is indexed by area-1, so area must be 1 to 7.
		int[] naru = new int[]{
			27508196,
			-1733628834,
			-273818424,
			1909016939,
			114194941,
			-1614337977,
			-390063919,
		};

		SetAnimeTrigger(EntryId.Board_Lamp, naru[area-1], true, true);
	}
	/// <summary>
	/// Coroutine that fires a trigger, waits a frame so the animator can take it in, polls
	/// IsAnimeState until it reports the given state, and then fires the follow-up trigger.
	/// </summary>
	IEnumerator BoardTelopRetry()
	{	// ステートつなげ
		SetAnimeTrigger(EntryId.Board_Bg, 984669019, true, true);			
		yield return null;
		while(!IsAnimeState(EntryId.Board_Bg, 82405110, 3))
		{
			yield return null;
		}
		SetAnimeTrigger(EntryId.Board_Bg, -1646854687, true, true);			
	}
	/// <summary>
	/// Plays the ball along the path TrajectoryManager builds for this entry and area, waiting
	/// until the trace reports mPlayEnd.
	/// </summary>
	IEnumerator BoradBallAnime(int entry, int area)
	{
		GameObject ball = GetEntry(EntryId.Board_Ball);
		if (ball != null)
		{
			Trajectory.BallTrace trace = ball.GetComponent<BallTrace>();
			trace.setSpeed(1.0f);

			TrajectoryManager ins = SingletonMonoBehaviour<TrajectoryManager>.Instance;
			ball.SetActive(true);
			List<PartsDatas> traj = ins.setupParts(entry, 0, area);
			// An empty path skips playback, but the ball is still hidden and the closing trigger
			// still fires.
			if (traj.Count>0)
			{
				trace.setPartsList(traj, 1);	// 複数セット可能にしたので
				trace.setSpeed(1.0f);
				trace.play(0);
				while (!trace.mPlayEnd)
				{
					yield return null;
				}
			}
			// The ball is shown only while the path plays.
			ball.SetActive(false);
		}
		
		// 待たずにステートつなげ
		SetAnimeTrigger(EntryId.Board_Bg, 876292912, true, true);			
	}

	/// <summary>
	/// Moves the entry effect under the board anchor for this entry and plays it; entries are
	/// 1-based while anchor names are 0-based.
	/// </summary>
	IEnumerator BoradBallInAnime(int entry, float wait = 0)
	{
		if(mNyukyuEffect != null)
		{
			int entry_id = entry - 1;
			mNameBuilder.Length = 0;
			mNameBuilder.AppendFormat("LayerUp/NyukyuEf/Null{0:D2}", entry_id);
			SetEntry(EntryId.Board_NK_Base, mNameBuilder.ToString(), EntryId.Board_Bg);
	
			GameObject Obj = GetEntry(EntryId.Board_NK_Base);
			mNyukyuEffect.transform.SetParent(Obj.transform);
			mNyukyuEffect.transform.localPosition = new Vector2(0, 0);
			
			SetEntry(EntryId.Board_NK, "NyukyuEf", EntryId.Board_NK_Base);
			int naru = 1898442401;

			// The anchor index picks one of three triggers: 0 to 26, 27 to 30, and 31 and up; for
			// example entry 30 gives index 29 and the middle trigger.
			if (31 <= entry_id)
			{
				naru = 514668685;
			}
			else if (27 <= entry_id)
			{
				naru = 1727563466;
			}
			SetAnimeTrigger(EntryId.Board_NK, naru, true, true);			
	
			// エフェクトが再生されたら、
			while(!IsAnimeState(EntryId.Board_NK, 82405110, 0))
			{
				yield return null;
			}
			SetAnimeTrigger(EntryId.Board_NK, 876292912, true, true);			
		}
	}

	/// <summary>
	/// Puts a navigation marker on each board anchor whose flag is set in AgariPaiList[index],
	/// counts them in mAgariPaiCount, and returns false if that list is missing.
	/// </summary>
	bool SetAgariNyukyuNavi(int index)
	{
		if (this.AgariPaiList == null || this.AgariPaiList[index] == null) return false;
		AssetBundle bundle = GetAssetBundle(AssetBundlePath.E000Common);
		mAgariPaiCount = 0;

		for (int i = 0; i < 34; ++i)
		{
			if (this.AgariPaiList[index][i])
			{
				mAgariPaiCount++;
				// Any index above 30 is moved to 34, so the marker goes on anchor Null34; this
				// also ends the loop, so no flag after it is checked.
				if(30 < i)
				{
					i = 34;
				}
				mNameBuilder.Length = 0;
				mNameBuilder.AppendFormat("LayerUp/NyukyuEf/Null{0:D2}", i);
				SetEntry(EntryId.Board_NK_Base, mNameBuilder.ToString(), EntryId.Board_Bg);
				
				// Each marker is a new instance under its anchor; ReleaseAgariNyukyuNavi removes
				// them by name.
				InstantiatePrefab(bundle, DataLoadId.NyukyuNavi, EntryId.Board_NK_Base, true);
				SetEntry(EntryId.Board_NK, "NyukyuNavi", EntryId.Board_NK_Base);

				// The trigger is chosen by anchor range in the same way as in BoradBallInAnime.
				int naru = 1898442401;

				if (31 <= i)
				{
					naru = 514668685;
				}
				else if (27 <= i)
				{
					naru = 1727563466;
				}
				SetAnimeTrigger(EntryId.Board_NK, naru, true, true);
			}
		}
		return true;
	}

	/// <summary>
	/// Visits anchors 0 to 34, which includes the remapped 34, and destroys the child named
	/// NyukyuNavi under each one that has it.
	/// </summary>
	void ReleaseAgariNyukyuNavi()
	{	// ナビを消す
		for (int i = 0; i < 35; ++i)
		{
			mNameBuilder.Length = 0;
			mNameBuilder.AppendFormat("LayerUp/NyukyuEf/Null{0:D2}", i);
			SetEntry(EntryId.Board_NK_Base, mNameBuilder.ToString(), EntryId.Board_Bg);
			GameObject Obj = GetEntry(EntryId.Board_NK_Base);
			// Target
			Transform empty = Obj.transform.Find("NyukyuNavi");
			if(empty != null)
			{
				Destroy(empty.gameObject);
			}
		}
	}

	public void AddExternalExitButtonListener(UnityAction func)
	{
		if (mExternalExitButtonListener != null)
		{
			mExternalExitButtonListener.AddListener(func);
		}
	}

	/// <summary>
	/// After this the field is null, so later AddExternalExitButtonListener calls are ignored and
	/// clicks no longer call anyone.
	/// </summary>
	public void DisposeExternalExitButtonListener()
	{
		if (mExternalExitButtonListener != null)
		{
			mExternalExitButtonListener.RemoveAllListeners();
			mExternalExitButtonListener = null;
		}
	}

	/// <summary>
	/// Adds an ExitButton component if the object has none; Init returns the collider the flows
	/// turn on and off, and the first controller is built from the current request.
	/// </summary>
	void ExitButtonInit()
	{
		//出口は何でも良いのでスクリプトが無かったら、どの名前のでも追加する
		GameObject ico = GetEntry(EntryId.BT_exit);
		Selnolix.Mahjong.ExitButton scr = ico.GetComponent<Selnolix.Mahjong.ExitButton>();
		if (scr == null)
		{
			scr = ico.AddComponent<Selnolix.Mahjong.ExitButton>();
		}

		mExitButtonCollider = scr.Init(this);
		mExitButtonController = ExitButtonChange(mExitButtonRequest);

	}

	public void SetExitButton(ExitButtonType button)
	{
		mExitButtonRequest = button;
	}

	#region Exit_Flow(遷移関数)

	/// <summary>
	/// Only the Exit type gets a visible, clickable flow; every other type waits without showing
	/// anything.
	/// </summary>
	IEnumerator ExitButtonChange(ExitButtonType mode)
	{
		if (mode == ExitButtonType.Exit)
		{
		    return ExitButtonFlow(mode);
		}

		return ExitButtonFlowNone(mode);
	}

	/// <summary>
	/// Steps the exit controller by one; once a flow ends, a new one is built from whatever request
	/// is set at that moment.
	/// </summary>
	private void ExitButtonFlow()
	{
		if (mExitButtonController != null && !mExitButtonController.MoveNext())
		{
			mExitButtonController = ExitButtonChange(mExitButtonRequest);
		}
	}

	/// <summary>
	/// Shows the button, turns touch input on, and then tracks press and release changes frame by
	/// frame until the request changes or a click is recorded.
	/// </summary>
	IEnumerator ExitButtonFlow(ExitButtonType mode)
	{
		// 設定
		mExitButtonType = mode;
		mExitButtonDown = false;
		mExitButtonPushType = ExitButtonType.None;

		// 表示情報
		SetAnimeTrigger(EntryId.BT_exit, -572773157, true, true);
		mExitButtonCollider.enabled = true;
		mPointClickOk = true;

		// 状態変更ループ
		bool down = mExitButtonDown;
		// The loop compares against the previous frame's state, so the press and release
		// animations fire once per change and not on every frame the button is held.
		while (mExitButtonType == mExitButtonRequest && (mExitButtonPushType == ExitButtonType.None))
		{
			// 一周待ち（★困ったフレーム数がまちまちっぽい）
			yield return null;
			// 変更検出
			if (down != mExitButtonDown)
			{
				if (mExitButtonDown)
				{
					SetAnimeTrigger(EntryId.BT_exit, 1532470480, true, true);
				}
				else if (mExitButtonPushType == ExitButtonType.None)
				{
					SetAnimeTrigger(EntryId.BT_exit, 948053144, true, true);
				}
			}
			down = mExitButtonDown;
		}
		// The collider is turned off before any exit animation, so the button cannot be clicked
		// twice while the flow winds down.
		mExitButtonCollider.enabled = false;

		if (mExitButtonPushType != ExitButtonType.None)
		{
			SetAnimeTrigger(EntryId.BT_exit, -16205478, true, true);
			yield return null;
			// Waits while IsAnimeState still reports the pushed-animation state, so the flow does
			// not go on before that animation ends.
			while (IsAnimeState(EntryId.BT_exit, -1083266071, 0))
			{	// 一周待ち　来るかな？
				yield return null;
			}
		}

		// 通常状態
		SetAnimeTrigger(EntryId.BT_exit, -2119750791, true, true);

		// アニメーションスキップ対応
		if (mExitButtonPushType != ExitButtonType.None)
		{
			// After a click the flow stays alive until the request changes, so MoveNext does not
			// build a fresh clickable flow on the same request.
			while (mExitButtonType == mExitButtonRequest)
			{	// 一周待ち
				yield return null;
			}
		}
	}

	/// <summary>
	/// Resets the press flags and waits for a new request, without showing or enabling anything.
	/// </summary>
	IEnumerator ExitButtonFlowNone(ExitButtonType mode)
	{
		// 設定
		mExitButtonType = mode;
		mExitButtonDown = false;
		mExitButtonPushType = ExitButtonType.None;

		// 状態変更まで待つだけ
		while (mExitButtonType == mExitButtonRequest)
		{
			// 一周待ち
			yield return null;
		}
	}

	public void ExitButtonDown(bool down)
	{
		mExitButtonDown = down;
	}

	/// <summary>
	/// Records the click for the running flow to act on, blocks further touches, and then calls any
	/// external listeners.
	/// </summary>
	public void ExitButtonClick()
	{
		mExitButtonPushType = ExitButtonType.Exit;
		mPointClickOk = false;

		if (mExternalExitButtonListener != null)
		{
			mExternalExitButtonListener.Invoke();
		}
	}

	#endregion 進行

	#region ユーザ操作MainButton

	public void SetMainButton(MainButtonType button)
	{
		mMainButtonRequest = button;
	}

	/// <summary>
	/// Works like ExitButtonFlow(): one step per call, and a new flow is built from the current
	/// request once the old one ends.
	/// </summary>
	private void MainButtonFlow()
	{
		if (mMainButtonController != null && !mMainButtonController.MoveNext())
		{
			mMainButtonController = MainButtonChange(mMainButtonRequest);
		}
	}

	/// <summary>
	/// Like ExitButtonInit, but for the shared MainButton script; it must run before MainButtonFlow
	/// is stepped because the flows use mMainButtonCollider.
	/// </summary>
	void MainButtonInit()
	{
		// 	すべてのメインボタンは共通のスクリプトに束ねるので
		//出口は何でも良いのでスクリプトが無かったら、どの名前のでも追加する
		GameObject ico = GetEntry(EntryId.BT_Button);
		MainButton scr = ico.GetComponent<MainButton>();
		if (scr == null)
		{
			scr = ico.AddComponent<MainButton>();
		}
		mMainButtonCollider = scr.Init(this);
		mMainButtonController = MainButtonChange(mMainButtonRequest);
	}

	#region Exit_Flow(遷移関数)

	/// <summary>
	/// Each clickable type gets its own show trigger and pushed-state value; Bet and Free share the
	/// same pushed state, and all types except Shot share the same guide state.
	/// </summary>
	IEnumerator MainButtonChange(MainButtonType mode)
	{
		if (mode == MainButtonType.Agari)
		{
			return MainButtonFlow(mode, -1020076025, -1009151086, -326876881);
		}
		else if (mode == MainButtonType.Shot)
		{
			// Shot caches the time gauge Image so MainButtonClick can read its fill amount; if the
			// object is missing, the last mShotTime is used.
			GameObject obj = GetEntry(EntryId.Arch_NaviTime);
			if(obj != null)
			{
				mShotObject = obj.GetComponent<UnityEngine.UI.Image>();
			}
			return MainButtonFlow(mode, 697727164, 197393767, -751892100);
		}
		else if (mode == MainButtonType.Bet)
		{
			return MainButtonFlow(mode, 815825818, 992713040, -326876881);
		}
		else if (mode == MainButtonType.Free)
		{
			return MainButtonFlow(mode, -350890632, 992713040, -326876881);
		}
		return MainButtonFlowNone(mode);
	}

	void MainButtonCap()
	{

			// トリガーが重複するためにステートをつくっておく
		if (mMainButtonType == MainButtonType.Agari)
		{
			SetAnimeTrigger(EntryId.BT_Base, -1233761597, true, true);
		}
	}

	/// <summary>
	/// Shows the button and its guide, enables the collider and touch input, then waits for a
	/// request change or a click before playing the push animation.
	/// </summary>
	IEnumerator MainButtonFlow(MainButtonType mode, int trigger, int pushstate, int guidestate)
	{
		mMainButtonType = mode;
		mMainButtonDown = false;
		mMainButtonPushType = MainButtonType.None;

		// 表示情報
		SetAnimeTrigger(EntryId.BT_Base, trigger, true, true);
		// The one-frame wait lets the show trigger take effect before the guide is turned on.
		yield return null;
		SetActive(EntryId.BT_guide, true);
		SetAnimeTrigger(EntryId.BT_guide, guidestate, true, true);
		mMainButtonCollider.enabled = true;
		mPointClickOk = true;

		// 状態変更ループ
		bool guide = false;
		bool down = mMainButtonDown;
		while (mMainButtonType == mMainButtonRequest && (mMainButtonPushType == MainButtonType.None))
		{
			// 一周待ち（★困ったフレーム数がまちまちっぽい）
			yield return null;

			// 変更検出
			if (down != mMainButtonDown)
			{
				if (mMainButtonDown)
				{
					SetAnimeTrigger(EntryId.BT_Base, 1532470480, true, true);
					// 照明ナビ変更
					if (mMainButtonType == MainButtonType.Shot)
					{
						SetAnimeTrigger(EntryId.Arch_Navi, -1674441366, true, true);
					}
				}
				else if (mMainButtonPushType == MainButtonType.None)
				{
					SetAnimeTrigger(EntryId.BT_Base, 948053144, true, true);
					// 照明ナビ変更
					if (mMainButtonType == MainButtonType.Shot)
					{
						SetAnimeTrigger(EntryId.Arch_Navi, 334568355, true, true);
					}
				}
			}
			
			down = mMainButtonDown;
			// While the button is held, each frame sends the guide the 876292912 trigger and then
			// at once the guide state again, since guide is set back to false just before the
			// check below.
			if (down && guide)
			{
				SetAnimeTrigger(EntryId.BT_guide, 876292912, true, true);
				guide = false;
			}
			if (!guide)
			{
				SetAnimeTrigger(EntryId.BT_guide, guidestate, true, true);
				guide = true;
			}
		}
		mMainButtonCollider.enabled = false;
		SetActive(EntryId.BT_guide, false);
		// Resets the navigation lighting and drops the cached gauge when a shot flow ends, whether
		// it ended by a click or by a new request.
		if (mMainButtonType == MainButtonType.Shot)
		{
			SetAnimeTrigger(EntryId.Arch_Navi, 334568355, true, true);
			mShotObject = null;
		}

		// 押した状態のアニメ
		if (mMainButtonPushType != MainButtonType.None)
		{
			SetAnimeTrigger(EntryId.BT_Base, -16205478, true, true);
			yield return null;
			while (IsAnimeState(EntryId.BT_Base, pushstate, 0))
			{	// 一周待ち　来るかな？
				yield return null;
			}
		}

		// アニメーションスキップ対応
		if (mMainButtonPushType != MainButtonType.None)
		{
			// Keeps the finished flow alive until a new request comes, so the same button type
			// does not reappear after being pushed.
			while (mMainButtonType == mMainButtonRequest)
			{	// 一周待ち
				yield return null;
			}
		}
	}

	/// <summary>
	/// Hides the guide and disables the collider, then waits for the next request; the gauge
	/// reference is cleared so a later click cannot read an old one.
	/// </summary>
	IEnumerator MainButtonFlowNone(MainButtonType mode)
	{
		// 設定
		mMainButtonType = mode;
		mMainButtonDown = false;
		mMainButtonPushType = MainButtonType.None;
		mShotObject = null;

		// 表示情報
		mMainButtonCollider.enabled = false;
		SetActive(EntryId.BT_guide, false);

		// 状態変更まで待つだけ
		while (mMainButtonType == mMainButtonRequest)
		{	// 一周待ち
			yield return null;
		}
	}

	public void MainButtonDown(bool button)
	{
		mMainButtonDown = button;
	}

	/// <summary>
	/// Non-shot buttons leave mShotArea at 1; a shot turns the gauge fill into an area and sends it
	/// to the API before the click is recorded.
	/// </summary>
	public void MainButtonClick()
	{
		mShotArea = 1;

		// 投点なら

		if (mMainButtonType == MainButtonType.Shot)
		{
			if (mShotObject != null)
			{
				mShotTime = mShotObject.fillAmount;
			}
			mShotArea = MakeShotArea(mShotTime);
			// An area of 0 means no valid shot, so the push type stays None and the flow keeps
			// waiting for another press.
			if (mShotArea == 0)
			{
				return; // 投てず
			}

			BribeVex.JanQAPI api = GlobalSceneManager.GetJanQAPI();
			api.sendActionShot(mShotArea);
		}
		
		// Recording the push type ends the running flow's wait loop and starts its push animation.
		mMainButtonPushType = mMainButtonType;
	}

	#endregion 進行

	#endregion ユーザ操作MainButton
}
}
