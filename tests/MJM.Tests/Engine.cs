using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MJM.Tests
{
    /// <summary>Starts each test from an empty engine, with the start's scene table.</summary>
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            System.Environment.SetEnvironmentVariable("MJM_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mjm-tests"));
            EngineLoop.Reset();
            // the Global scene's managers outlive a scene in the program, which loads it once; each test loads it anew
            Global.StatusBarAEManager.Reset();
            Global.BottomBarAEManager.Reset();
            // and the Menu's, which the program drops as it leaves the Menu (a test may end in it)
            typeof(MJM.HaiyamaSeed).Assembly.GetType("Menu.Internal.MenuAEManager").GetMethod("Reset").Invoke(null, null);
            // touches are taken, as a program starts (a game's scenes of a test before may have left them ignored)
            TouchWrapper.TouchManager.IsIgnoreTouches = false;
            // and the program has one screen: the touch areas that the scenes of tests before left (a logo over the screen) go
            PlayerMovesTests.ClearTouchAreas();
            Start.Scenes.Register();
        }
    }
}
