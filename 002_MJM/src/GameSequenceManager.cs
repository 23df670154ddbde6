using MJM.Sequence;

/// <summary>
/// ゲーム（対局）シーンのシーケンスマネージャ: holds the table (baManager), the current hand
/// (kyokuManager), the display parameters of the last hand and the card item score counters
/// that the Game sequences share.
/// </summary>
public class GameSequenceManager : SequenceManager<GameSequenceManager>
{
	/// <summary>コマンド受信時のハンドラ</summary>
	public delegate void CmdRecv();

	public BribeVex.CmdManager cmdManager;
	public Game.BaManager baManager;
	public Game.KyokuManager kyokuManager;
	public Game.ScoreDisplayParam scoreDisplayParam;
	public Game.YakuDisplayParam yakuDisplayParam;
	public MJM.CardItem.ChallengeScore.ChallengeScoreCounter challengeScoreCounter;
	public MJM.CardItem.BingoScore.BingoScoreCounter bingoScoreCounter;
	public MJM.IFPSLog fpsLogger;
	public bool isTochuRyukyoku;

	protected override SequenceBase<GameSequenceManager> CreateInitialSequence()
	{
		return new Game.StartGameSequence(this);
	}

	protected override void start()
	{
		this.cmdManager = new BribeVex.CmdManager();
		this.baManager = new Game.BaManager(NORLATEC.MahjongDefine.Kaze.Ton, 0);
		this.challengeScoreCounter = new MJM.CardItem.ChallengeScore.ChallengeScoreCounter();
		this.bingoScoreCounter = new MJM.CardItem.BingoScore.BingoScoreCounter();
		this.fpsLogger = GetComponent<FPSCalculator_Begin>() ?? gameObject.AddComponent<FPSCalculator_Begin>();
	}

	protected override void onDestroy()
	{
		if (this.kyokuManager != null)
		{
			this.kyokuManager.Dispose();
			this.kyokuManager = null;
		}
	}
}
