using Config;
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
    }
}
