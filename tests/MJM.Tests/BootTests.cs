using UnityEngine;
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

        class QuitWatch : MonoBehaviour { internal int quits; void OnApplicationQuit() { quits++; } }

        /// <summary>The back key with no window to take it asks to quit; the dialog's Cancel quits nothing.</summary>
        [Fact]
        public void TheQuitDialogsCancelQuitsNothing()
        {
            // the back key's receivers that the scenes of tests before left go, as a program starts
            typeof(MJM.SystemUI.Android.BackButtonEventManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            SceneManager.LoadScene("Global");
            EngineLoop.Run(60);
            var watch = new GameObject("QuitWatch").AddComponent<QuitWatch>();
            InputFeed.PressKey(KeyCode.Escape);
            EngineLoop.Run(60);
            InputFeed.Tap(701, 327);  // キャンセル
            EngineLoop.Run(60);
            Assert.Equal(0, watch.quits);
        }
    }
}
