/*
 * Tests of the result screen: the dan gauge's animation, driven frame by frame from a game result
 * as the network sends it, plus ranking plates and the score-distribution graph. DaniResult builds
 * that result, ResultParam.SetNetworkParam turns it into a dan event, and Count plays the gauge
 * from that event until it finishes.
 */
using MJM;
using MJM.Network.Playdata;
using Result.ResultDani;
using Xunit;

namespace MJM.Tests
{
    public class ResultTests : EngineTest
    {
        /// <summary>
        /// Every dan gets the same borders (promotion at 100, demotion at 50), so only the exp
        /// values passed in decide the gauge's path.
        /// </summary>
        static GameResultReceiveData DaniResult(DaniLevel before, DaniLevel after, int beforeExp, int addExp, int afterExp)
        {
            var borders = new GameResultReceiveData.DaniData.Border[139];
            for (int i = 0; i < borders.Length; i++) borders[i] = new GameResultReceiveData.DaniData.Border { Name = "D" + i, Promotion = 100, Demotion = 50 };
            var rankExps = new int[139, 4];
            // Only the starting dan's row of rank exps is filled; the first test checks that
            // SetNetworkParam exposes it as daniExp.rank.
            rankExps[(int)before, 0] = 45; rankExps[(int)before, 3] = -30;
            return new GameResultReceiveData
            {
                Dani = new GameResultReceiveData.DaniData
                {
                    BeforeDani = before, AfterDani = after, BeforeExp = beforeExp, AddExp = addExp, AfterExp = afterExp,
                    Borders = borders, RankExps = rankExps,
                },
            };
        }

        /// <summary>
        /// Each pass advances the engine by one frame and then counts the gauge up. When the gauge
        /// reaches a border, the dan change is applied and counting restarts in the new dan. The
        /// 2000-frame cap keeps a stuck gauge from hanging the test, and the assertion then fails
        /// it.
        /// </summary>
        static DaniGaugeMove Count(Result.ResultParam param)
        {
            var gauge = new DaniGaugeMove();
            gauge.SetActData(param.daniEvent);
            gauge.StartCountUp();
            for (int frame = 0; frame < 2000 && !gauge.isFinish; frame++)
            {
                UnityEngine.StandIn.EngineLoop.Frame();
                gauge.CountUp();
                if (gauge.IsUpDown) { gauge.DaniUpDown(); gauge.StartCountUp(); }
            }
            Assert.True(gauge.isFinish);
            return gauge;
        }

        [Fact]
        public void DaniGaugeRisesToThePromotionBorderAndGoesOnInTheNextDan()
        {
            var param = new Result.ResultParam();
            // 80 plus 45 makes 125, which passes the promotion border of 100, so the gauge should
            // rise to DAN_4 and end at 125 - 100 = 25, the given AfterExp.
            param.SetNetworkParam(DaniResult(DaniLevel.DAN_3, DaniLevel.DAN_4, 80, 45, 25));
            Assert.Equal(45, param.daniEvent.daniExp.rank[0]);
            Assert.Equal(100, param.daniEvent.daniList[(int)DaniLevel.DAN_3].promotion);

            var gauge = Count(param);
            Assert.Equal(DaniLevel.DAN_4, gauge.dani.daniLevel);
            Assert.Equal(25f, gauge.Exp);
            // Zero remaining AddExp shows the whole gain was counted out, not cut off at the
            // border.
            Assert.Equal(0, gauge.AddExp);
        }

        [Fact]
        public void DaniGaugeFallsThroughTheDemotionBorder()
        {
            var param = new Result.ResultParam();
            // A starting exp of -40 plus -30 should cross the demotion border and end in DAN_2 at
            // the given AfterExp of -20.
            param.SetNetworkParam(DaniResult(DaniLevel.DAN_3, DaniLevel.DAN_2, -40, -30, -20));
            var gauge = Count(param);
            Assert.Equal(DaniLevel.DAN_2, gauge.dani.daniLevel);
            Assert.Equal(-20f, gauge.Exp);
        }

        [Fact]
        public void NoDaniInTheResultLeavesNoDaniEvent()
        {
            var param = new Result.ResultParam();
            // A result with no dan data must leave daniEvent null rather than building an empty
            // event.
            param.SetNetworkParam(new GameResultReceiveData());
            Assert.Null(param.daniEvent);
        }

        /// <summary>A ranking plate released as any disposable (a list of them, a using block) releases its avatar with it.</summary>
        [Fact]
        public void ARankingPlateDisposedAsADisposableReleasesItsAvatar()
        {
            var screen = new UnityEngine.GameObject("screen").AddComponent<AEAuthScreenManager>();
            var plateBase = new UnityEngine.GameObject("plate").AddComponent<DraveBex.AEPlayer>();
            plateBase.manager = screen;
            plateBase.composition = AEAuthFileSet.Create().NewComposition("PLATE");
            // The plate class is reached by name through reflection, from the assembly that holds
            // AEAuthPlayer, and built with the plate player, the screen, and 1 and 0.
            var type = typeof(AEAuthPlayer).Assembly.GetType("Result.Ranking.RankingPlateSimple");
            var plate = (System.IDisposable)System.Activator.CreateInstance(type, plateBase, screen, 1, 0);
            // Setting the avatar texture is what makes the plate create its avatar sprite, which
            // the next lines check exists and is cleared by Dispose.
            type.GetProperty("AvatarTexture").SetValue(plate, new UnityEngine.Texture2D(64, 64) { name = "avatar" });
            var avatar = (DraveBex.AESprite)type.GetProperty("AvatarSprite").GetValue(plate);
            Assert.NotNull(avatar);
            plate.Dispose();
            Assert.Null(type.GetProperty("AvatarSprite").GetValue(plate));
        }

        /// <summary>A ranking plate's rank takes the suffix of its last two digits: 111th, 112th, 113th and 121st.</summary>
        [Fact]
        public void ARankingPlateWritesRanksPastAHundredWithTheirSuffix()
        {
            var screen = new UnityEngine.GameObject("screen").AddComponent<AEAuthScreenManager>();
            var plateBase = new UnityEngine.GameObject("plate").AddComponent<DraveBex.AEPlayer>();
            plateBase.manager = screen;
            plateBase.composition = AEAuthFileSet.Create().NewComposition("PLATE");
            var type = typeof(AEAuthPlayer).Assembly.GetType("Result.Ranking.RankingPlateSimple");
            var plate = System.Activator.CreateInstance(type, plateBase, screen, 1, 0);
            foreach (var rank in new[] { "111th", "112th", "113th", "121st", "2nd" })
            {
                // The number is the expected text minus its two-letter suffix, so "121st" sets
                // rank 121. "2nd" checks a rank below a hundred the same way.
                type.GetProperty("Rank").SetValue(plate, int.Parse(rank.Substring(0, rank.Length - 2)));
                Assert.Equal(rank, plateBase.FindTextLayer("RANK__TEXT").Text);
            }
        }

        /// <summary>A special mode's distribution graph given no borders starts all the same: its date is set.</summary>
        [Fact]
        public void ADistributionGraphWithoutBordersStarts()
        {
            // The empty int array gives the graph no borders.
            var graph = new MJM.BunpuGraph.BunpuGraph(new MJM.Event.EventScoreDistribution(0, 100, new[] { 10, 30, 20 }, new int[0], new System.DateTime(2020, 1, 5)),
                null, 0, MJM.BunpuGraph.YouType.None, 0, AEAuthFileSet.Create());
            graph.Start();
            Assert.Equal("データ集計日:2020/01/05", graph.Player.FindTextLayer("DATE__TEXT").Text);
            graph.Dispose();
        }
    }
}
