using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The test scenes, operated by taps on their immediate-mode panels (where GUILayout puts them) against the server stand-in.</summary>
    public class TestSceneTests : EngineTest, IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;

        public TestSceneTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", LoginTests.serverUrl);
            File.Delete(Path.Combine(Application.persistentDataPath, "SceneLoaderData.txt"));
            Console.SetOut(output);
        }

        public void Dispose() { Console.SetOut(console); }

        // the answers come over HTTP in real time, so frames are spaced as the engine's would be
        void Run(Func<bool> done, int frames = 1200)
        {
            for (int frame = 0; frame < frames && !done(); frame++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(5); }
        }

        /// <summary>Runs until the panel shows the text, then taps at X,Y (from the bottom left).</summary>
        void TapWhenShown(string text, float x, float y)
        {
            Run(() => output.ToString().Contains(text));
            Assert.Contains(text, output.ToString());
            InputFeed.Tap(x, y);
        }

        /// <summary>Logs in on the panel with a new account in its first row (自動生成, then LOGIN).</summary>
        void LogIn()
        {
            TapWhenShown("[自動生成]", 795, 534);
            TapWhenShown("1 ID :  | {mjm", 610, 534);
        }

        [Fact]
        public void TestVoiceChangeEquipsTheTappedVoiceAfterAWrongPasswordIsRefused()
        {
            EngineLoop.Boot(SceneTable.IndexOf("TestVoiceChange"));
            TapWhenShown("[自動生成]", 795, 534);
            TapWhenShown("1 ID :  | {mjm", 795, 488);
            TapWhenShown("2 ID :  | {mjm", 360, 488);
            Run(() => InputFeed.Idle);
            InputFeed.TypeOnKeyboard("wrong");
            TapWhenShown("PASS :  | {wrong}", 610, 488);
            Run(() => false, 300);
            Assert.DoesNotContain("Name : Voice", output.ToString());
            InputFeed.Tap(610, 534);
            TapWhenShown("[ID : 31011 / Name : Voice 31011", 142, 600);
            Run(() => output.ToString().Contains("下記のアイテムを装備しました"));
            Assert.Contains("[下記のアイテムを装備しました /  / ID : 31011", output.ToString());
        }

        [Fact]
        public void TestCharaChangeAPIUploadsTheTappedCharacter()
        {
            EngineLoop.Boot(SceneTable.IndexOf("TestCharaChangeAPI"));
            LogIn();
            TapWhenShown("[(item_31010_17.png 64x64", 142, 600);
            string picture = Regex.Match(output.ToString(), @"item_31010_17\.png (64x64 #\w+)").Groups[1].Value;
            Run(() => output.ToString().Contains("[finish]"));
            Assert.Contains("(Texture2D " + picture + ")\n  [finish]", output.ToString());
        }

        [Fact]
        public void SceneLoaderLoadsTheTappedScene()
        {
            EngineLoop.Boot(SceneTable.IndexOf("SceneLoader"));
            TapWhenShown("[Menu]", 707, 525);
            LogIn();
            Run(() => SceneManager.GetActiveScene().name == "Menu");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }
    }
}
