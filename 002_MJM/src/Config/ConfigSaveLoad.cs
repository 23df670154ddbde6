/*
 * Loads and saves a ConfigSetting as two local-storage entries, one for device settings and one
 * for addon settings. Anything not stored is taken from DefaultSetting, and errors during loading
 * or saving are caught and discarded.
 */
using System;
using System.Collections;

namespace Config
{

public class ConfigSaveLoad
{
    /// <summary>
    /// Storage keys for the two halves of the setting, shared by Load and Save.
    /// </summary>
    const string deviceConfigName = "deviceConfig";
    const string addonConfigName = "addonConfig";

    /// <summary>
    /// Default中Config定義
    /// </summary>
    public static ConfigSetting DefaultSetting = new ConfigSetting(
        //--------------device--------------//
        System_MaxBGMVolute: 100,                                                                    // System_BGMの最大音量
        System_MaxSEVolute: 100,                                                                     // System_SEの最大音量
        System_MaxVoiceVolute: 100,                                                                  // System_音声の最大音量
        GameSEEnable: true,                                                                          // ゲーム効果音のオン・オフ
        SurfaceVibrationEnable: true,                                                                // 液状面振動のオン・オフ
        SurfaceVibrationFrequency: DeviceSetting.EffectFrequency.MIDDLE,                             // 液状面振動の激しさ
        PachinkoVibrationFrequency: DeviceSetting.EffectFrequency.MIDDLE,                            // パチンコ振動の激しさ
        IsAttractControl: false,                                                                     // 呼び込みの制御
        //--------------addon--------------//
        SpatialSEEnable: AddonEnable.Unknown,     //空間機器SEのオン・オフ
        AutoPlayEffectEnable: AddonEnable.Unknown,     //自動発動演出のオン・オフ
        SuperStatusCountEnable: AddonEnable.Unknown,     //チップライブカウントアップ演出　： 0:OFF, 1:ON
        ReturnTitle: true, //タイトルへ戻るボタン存在オンオフ : 0:OFF, 1:ON
        FitBoardEnable: true, //対局盤面中央表示モード : 0:OFF, 1:ON
        EffectUser: DeviceSetting.EffectUser.EVERYONE, //「デバイス低下演出・液状面振動低下演出」通常モード演出アイテム装着中ユーザー設定	:0:常時、1:未使用
        IsPlayerModeAutoCommentCommonEnable: true,
        IsSpecificStatusAutoCommentCommonEnable: true,
        IsVSModeAutoCommentCommonEnable: true,
        IsAutoDisableOnVS: true,
        HostType: Commentary.Defines.HostType.KOYAMA,
        CommentatorType: Commentary.Defines.CommentatorType.TSUCHIDA,
        MinEuphoriaFrequency: DeviceSetting.EffectFrequency.MIDDLE);
    
    public ConfigSaveLoad()
    { 

    }

    /// <summary>
    /// ファイルからロード
    /// </summary>
    /// <returns></returns>
    public ConfigSetting Load()
    {
        // Each half is replaced only if its entry exists. A missing entry keeps that half of the
        // default copy.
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

        // An exception ends loading at the point where it happened. For example, if the device
        // entry reads fine and the addon read throws, the device half is loaded and the addon half
        // stays at its default.
        return result;
    }

    /// <summary>
    /// ファイルにセーブ
    /// </summary>
    public void Save(ConfigSetting config)
    {
        try
        {
            // Device is written before addon, so an exception on the first write skips the second.
            MJM.LocalStorage.Write(deviceConfigName, config.Device.MakeJsonHashtable());
            MJM.LocalStorage.Write(addonConfigName, config.Addon.MakeJsonHashtable());
        }
        catch (System.Exception)
        {
        }
    }

}

}
