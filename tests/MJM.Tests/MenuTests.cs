using System;
using System.IO;
using Config;
using Menu.Config;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class MenuTests : EngineTest
    {
        [Fact]
        public void ConfigIsSavedAndReadBack()
        {
            var config = new ConfigSetting(ConfigSaveLoad.DefaultSetting);
            config.Device.BGMVolume = 40;
            config.Addon.CommentEnable = AddonEnable.Off;
            new ConfigSaveLoad().Save(config);

            var loaded = new ConfigSaveLoad().Load();
            Assert.Equal(40, loaded.Device.BGMVolume);
            Assert.Equal(AddonEnable.Off, loaded.Addon.CommentEnable);
            Assert.Equal(ConfigSaveLoad.DefaultSetting.Device.SEVolume, loaded.Device.SEVolume);
        }

        [Fact]
        public void SavedVolumeAboveTheMaximumIsReadAsTheMaximum()
        {
            var config = new ConfigSetting(ConfigSaveLoad.DefaultSetting);
            config.Device.BGMVolume = 150;
            config.Device.SEVolume = 30;
            new ConfigSaveLoad().Save(config);
            var loaded = new ConfigSaveLoad().Load();
            Assert.Equal(100, loaded.Device.BGMVolume);
            Assert.Equal(30, loaded.Device.SEVolume);
        }

        /// <summary>The Config window's volume and add-on pages: a tap on a slider's bar, on a check box, kept when the
        /// window closes; the top page's rights notice opens the page shipped in the streaming assets in the browser.</summary>
        [Fact]
        public void TheVolumeAndAddonPagesKeepTheirTapsAndTheRightsNoticeOpensTheShippedPage()
        {
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
            new ConfigSaveLoad().Save(new ConfigSetting(ConfigSaveLoad.DefaultSetting));
            var files = typeof(HaiyamaSeed).Assembly.GetType("DraveBex.FileSets.MENU.SETTING_NEW");  // as ConfigMenu loads them
            files.GetMethod("Load").Invoke(null, new object[] { true });
            for (int i = 0; i < 600 && !(bool)files.GetProperty("IsLoaded").GetValue(null); i++) EngineLoop.Frame();
            var window = new ConfigMenuWindow(DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu));
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                window.changeConfigPage(ConfigMenuWindow.ConfigPage.MENU_VOLUME);
                Tap(461, 320);  // the SE slider, a quarter along its bar
                window.changeConfigPage(ConfigMenuWindow.ConfigPage.MENU_ADDON);
                Tap(568, 200);  // the plus voice's box
                window.changeConfigPage(ConfigMenuWindow.ConfigPage.MENU_TOP);
                Tap(778, 250);  // the rights notice
            }
            finally { Console.SetOut(console); window.Dispose(); files.GetMethod("Unload").Invoke(null, null); }
            var kept = new ConfigSaveLoad().Load();
            Assert.Equal(new[] { 100, 25, 100 }, new[] { kept.Device.BGMVolume, kept.Device.SEVolume, kept.Device.CommentVolume });
            Assert.Equal(AddonEnable.Off, kept.Addon.PlusVoiceEnable);
            Assert.NotEqual(AddonEnable.Off, kept.Addon.SpVoiceEnable);
            Assert.Contains("Browser: file LICENSE (" + UnityEngine.Application.streamingAssetsPath + "/LICENSE.html)", output.ToString());
        }

        /// <summary>Taps at X,Y (from the bottom left) once the page's touch areas are set, a frame after it was made.</summary>
        static void Tap(float x, float y)
        {
            EngineLoop.Frame();
            InputFeed.Tap(x, y);
            EngineLoop.Run(120);
        }
    }
}
