/*
 * Holds the state shared by the matching steps: the earlier opening player, soudatuInfo, the
 * complete display, the banner and treasure chance info. It starts with MatchingStartSequence.
 * start sets up MatchingAEManager, loads the banner in multiplay and turns off the default raxa in
 * event mode. In multiplay, update repeats the map-search SE every 5 seconds until a complete
 * display exists.
 */
using MJM.Sequence;
using MJM.Network.Playdata;

/// <summary>
/// マッチング処理のシーケンスマネージャ
/// </summary>
public class MatchingSequenceManager: SequenceManager<MatchingSequenceManager>
{
	public DraveBex.AEPlayer matchingAuthPlayer;
	public SoudatuInfo? soudatuInfo;
	public Matching.MatchingCompleteDisplay completeDisplay;
	public MJM.Banner.BannerManagerMatching Banner = new MJM.Banner.BannerManagerMatching();
	public TreasureChanceInfo? treasureChanceInfo;

	/// <summary>
	/// Starting at 4.75 makes the first SE play after about 0.25 seconds.
	/// </summary>
	private float seTime = 4.75f; // 最初に流すSEは最初のExitと時間が近いので、都合よく流れてくれる経験則の値。

	protected override SequenceBase<MatchingSequenceManager> CreateInitialSequence()
	{
		return new Matching.MatchingStartSequence(this);
	}

	protected override void start()
	{
		Matching.MatchingAEManager.Start();

		// マルチプレイ風エフェクトはBannerManagerMatchingで描画します
		if (MJM.GameModeUtil.IsMultiPlay())
		{
			this.Banner.Enable();
			this.Banner.Load();
		}

		// イベントモード時のレアはデフォルトのものを使わないようにしておく（プレイヤー名差し替え用エフェクトは読み込んでおかなければならない為）
		if (MJM.GameModeUtil.IsEvent())
		{
			DispManager.deactivateDefaultRaxa();
		}

		this.soudatuInfo = Matching.SoudatuInfoTest.GetTestInfo();
	}

	protected override void update()
	{
		// マルチプレイ中SE再生
		if (MJM.GameModeUtil.IsMultiPlay() && this.completeDisplay == null)
		{
			seTime += UnityEngine.Time.deltaTime;
			if (seTime >= 5f)
			{
				SoundManager.requestSceneSE(Sound.SoundDefines.MATCHING_SE_MAP_SEARCH, SoundManager.SourceCategory.SE_2D);
				// For example, 5.1 becomes 0.1, so frame overshoot carries into the next 5-second
				// period.
				seTime -= 5f; // 5秒未満の差分時間でループさせている＝キャラごとのバラツキはなし。すべてのプレイヤーが5秒足並みで再生される。
			}
		}
	}

	protected override void onDestroy()
	{
		this.Banner.Dispose();
	}
}
