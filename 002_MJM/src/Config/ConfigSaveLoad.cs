using System;
using System.Collections;

namespace Config
{

public class ConfigSaveLoad
{
    const string deviceConfigName = "deviceConfig";
    const string addonConfigName = "addonConfig";

    /// <summary>
    /// Default中Config定義
    /// </summary>
    public static ConfigSetting DefaultSetting = new ConfigSetting(
        //--------------device--------------//
        bgmVol: 100,
        seVol: 100,
        commentVol: 100,
        commentSW: true,
        isNoActiveSound: true,
        doramekuriFrequency: DeviceSetting.EffectFrequency.MIDDLE,
        godhandFrequency: DeviceSetting.EffectFrequency.MIDDLE,
        isHideNickname: false,
        //--------------addon--------------//
        commentStatus: AddonEnable.Unknown,
        spVoiceStatus: AddonEnable.Unknown,
        plusVoiceStatus: AddonEnable.Unknown,
        vibrationEffectSW: true,
        doraColorSW: true,
        agariEffectUser: DeviceSetting.EffectUser.EVERYONE,
        otherSpVoiceStatus: true,
        otherPlusVoiceStatus: true,
        safeMarkEffectEnable: true,
        EventRaxaEnable: true,
        selectHost: Commentary.Defines.HostType.KOYAMA,
        selectCommentator: Commentary.Defines.CommentatorType.TSUCHIDA,
        kouHaipaiFrequency: DeviceSetting.EffectFrequency.MIDDLE);
    
    public ConfigSaveLoad()
    { 

    }

    /// <summary>
    /// ファイルからロード
    /// </summary>
    /// <returns></returns>
    public ConfigSetting Load()
    {
        // If reading the addon section throws after the device section has loaded, the device
        // values stay and the addon section keeps its defaults; the exception is swallowed.
        ConfigSetting result = new ConfigSetting(DefaultSetting);
        try
        {
            if (MJM.LocalStorage.Exist(deviceConfigName))
            {
                Hashtable deseriarized = MJM.LocalStorage.Read(deviceConfigName);
                result.Device = new DeviceSetting(deseriarized);
            }

            if (MJM.LocalStorage.Exist(addonConfigName))
            {
                Hashtable deseriarized = MJM.LocalStorage.Read(addonConfigName);
                result.Addon = new AddonSetting(deseriarized);
            }
        }
        catch (System.Exception)
        {
        }

        return result;
    }

    /// <summary>
    /// ファイルにセーブ
    /// </summary>
    public void Save(ConfigSetting config)
    {
        // If the device write fails, the addon write is skipped; failures are swallowed with no
        // report to the caller.
        try
        {
            MJM.LocalStorage.Write(deviceConfigName, config.Device.MakeJsonHashtable());
            MJM.LocalStorage.Write(addonConfigName, config.Addon.MakeJsonHashtable());
        }
        catch (System.Exception)
        {
        }
    }

}

}
