/*
 * Boots the engine loop and checks that the Boot scene is active at once, that Login becomes the
 * active scene within the frames allowed, and that BootSequenceManager.IsBoot is set.
 */
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class BootTests : EngineTest
    {
        [Fact]
        public void BootLoadsTheLoginScene()
        {
            EngineLoop.Boot();
            Assert.Equal("Boot", SceneManager.GetActiveScene().name);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 10));
            Assert.True(Boot.BootSequenceManager.IsBoot);
        }
    }
}
