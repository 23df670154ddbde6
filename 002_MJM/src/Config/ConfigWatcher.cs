/*
 * Holds the user's game configuration (device options such as volumes, effect frequencies and
 * voice switches, plus add-on on/off choices) and converts it to and from Hashtable JSON with
 * defaults chosen by saved version. DeviceSetting and AddonSetting each build themselves from a
 * Hashtable and write their own version string on save. Because of that version string,
 * DeviceSetting gives older saves defaults for fields added later. ConfigSetting bundles one of
 * each, and Util.CompareVersionString drives the version checks. ConfigWatcher keeps the live
 * ConfigSetting, loads and saves it through one ConfigSaveLoad, exposes volumes as fractions of
 * 100, and sets change flags by comparing against a snapshot; Start must run before Update.
 */
using System;
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Commentary;

namespace Config
{
/// <summary>
/// Plain holder of a screen resolution; Fullscreen is kept as an int, and the second constructor
/// copies another instance field by field.
/// </summary>
public class ResolutionSetting
{
    public ResolutionSetting(int width, int height, int fullscreen)
    {
        this.Width = width;
        this.Height = height;
        this.Fullscreen = fullscreen;
    }

    public ResolutionSetting(ResolutionSetting setting)
        : this(setting.Width, setting.Height, setting.Fullscreen)
    {

    }

    public int Width { get; set; }

    public int Height { get; set; }

    public int Fullscreen { get; set; }
}

    /// <summary>
    /// Per-device options with a versioned Hashtable round trip: MakeJsonHashtable writes VerString
    /// under "Ver", and the Hashtable constructor compares the stored "Ver" with the version that
    /// introduced each group of fields, reading the group only when the save is new enough and
    /// otherwise filling defaults.
    /// </summary>
    public class DeviceSetting
    {
        /// <summary>
        /// Written into every saved table and also the threshold for reading SelectHost and
        /// SelectCommentator, so raising it makes saves stamped with the old value fall back to the
        /// default host and commentator.
        /// </summary>
        public const string VerString  = "1.1.0";

        public const int MaxVol = 100;
        public const int DefaultVol = 100;
        /// <summary>
        /// Integer division of 100 by 100 gives 1, which is then converted to 1f.
        /// </summary>
        public const float DefaultVolRatio = DefaultVol / MaxVol;

        /// <summary>
        /// Arguments are taken by position and go straight to the properties; no clamping happens
        /// here, unlike in the Hashtable constructor.
        /// </summary>
        public DeviceSetting(int bgmVol, 
            int seVol,
            int commentVol,
            bool commentSW,
            bool isNoActiveSound,
            EffectFrequency doramekuriFrequency,
            EffectFrequency godhandFrequency,
            bool isHideNickname,
            bool vibrationEffectSW,
            bool doraColorSW,
            EffectUser agariEffectUser,
            bool otherSpVoice,
            bool otherPlusVoice,
            bool safeMarkEffectEnable,
            bool EventRaxaEnable,
            Commentary.Defines.HostType selectHost,
            Commentary.Defines.CommentatorType selectCommentator,
            EffectFrequency kouHaipaiEffectFrequency
        )
        {
            this.BGMVolume = bgmVol;
            this.SEVolume = seVol;
            this.CommentVolume = commentVol;
            this.CommentSW = commentSW;
            this.IsNoActiveSound = isNoActiveSound;
            this.DoramekuriEffectFrequency = doramekuriFrequency;
            this.GodhandEffectFrequency = godhandFrequency;
            this.IsHideNickname = isHideNickname;
            this.VibrationEffectSW = vibrationEffectSW;
            this.DoraColorSW = doraColorSW;
            this.AgariEffectUser = agariEffectUser;
            this.OtherSpVoiceEnable = otherSpVoice;
            this.OtherPlusVoiceEnable = otherPlusVoice;
            this.SafeMarkEffectEnable = safeMarkEffectEnable;
            this.EventRaxaEnable = EventRaxaEnable;
            this.SelectHost = selectHost;
            this.SelectCommentator = selectCommentator;
            this.KouHaipaiEffectFrequency = kouHaipaiEffectFrequency;
        }

        /// <summary>
        /// Copy constructor; every value is an int, bool or enum, so the copy shares no state with
        /// the source, and CommentSW is set through its property setter.
        /// </summary>
        public DeviceSetting(DeviceSetting device)
            : this(device.BGMVolume, device.SEVolume, device.CommentVolume, device.CommentSW, device.IsNoActiveSound, device.DoramekuriEffectFrequency, device.GodhandEffectFrequency, device.IsHideNickname, device.VibrationEffectSW, device.DoraColorSW, device.AgariEffectUser, device.OtherSpVoiceEnable, device.OtherPlusVoiceEnable, device.SafeMarkEffectEnable, device.EventRaxaEnable, device.SelectHost, device.SelectCommentator, device.KouHaipaiEffectFrequency)
        {
            
        }

        /// <summary>
        /// If "Ver" comes back null or empty, CompareVersionString treats it as "0", so every check
        /// below falls under its threshold and every field gets its default. Example: a save
        /// stamped "1.0.5" reads volumes, effect ratios, VibrationEffectSW, DoraColorSW and
        /// AgariEffectUser from the table, but gets true for the two voice switches,
        /// SafeMarkEffectEnable and EventRaxaEnable, KOYAMA and TSUCHIDA, and MIDDLE for
        /// KouHaipaiEffectFrequency.
        /// </summary>
        public DeviceSetting(Hashtable json)
        {
            string littleVer = MJM.JSONUtil.NoExeption.GetStringFromJSON(json, "Ver");

            // Volumes arrived in 1.0.2; older saves take the volumes and CommentSW from
            // ConfigSaveLoad.DefaultSetting.
            if ( Util.CompareVersionString(littleVer, "1.0.2") < 0)
            {
                this.BGMVolume = ConfigSaveLoad.DefaultSetting.Device.BGMVolume;
                this.SEVolume = ConfigSaveLoad.DefaultSetting.Device.SEVolume;
                this.CommentVolume = ConfigSaveLoad.DefaultSetting.Device.CommentVolume;
                this.CommentSW = ConfigSaveLoad.DefaultSetting.Device.CommentSW;
            }
            else
            {
                // Math.Min caps each volume at MaxVol, so a stored 150 becomes 100; there is no
                // lower bound.
                this.BGMVolume = Math.Min((int)MJM.JSONUtil.GetNumberFromJSON(json, "BGMVolume"), MaxVol);
                this.SEVolume = Math.Min((int)MJM.JSONUtil.GetNumberFromJSON(json, "SEVolume"), MaxVol);
                this.CommentVolume = Math.Min((int)MJM.JSONUtil.GetNumberFromJSON(json, "CommentVolume"), MaxVol);
                this.CommentSW = MJM.JSONUtil.GetBooleanFromJSON(json, "CommentSW");
            }

            // Not version-gated: defaults to true and is overwritten only when the lenient reader
            // returns a value for the key.
            this.IsNoActiveSound = true;
            bool? isNoActiveSound = MJM.JSONUtil.NoExeption.GetBooleanFromJSON(json, "IsNoActiveSound");
            if(isNoActiveSound.HasValue)
            {
                this.IsNoActiveSound = isNoActiveSound.Value;
            }

            // Effect ratios and the nickname flag arrived in 1.0.3.
            if (Util.CompareVersionString(littleVer, "1.0.3") < 0)
            {
                this.DoramekuriEffectFrequency = EffectFrequency.MIDDLE;
                this.GodhandEffectFrequency = EffectFrequency.MIDDLE;
                this.IsHideNickname = false;
            }
            else
            {
                // Stored ints are capped at 3, the value of HIGH, before the cast, so a stored 7
                // reads as HIGH.
                this.DoramekuriEffectFrequency = (EffectFrequency)Math.Min((int)MJM.JSONUtil.GetNumberFromJSON(json, "DoramekuriEffectRatio"), 3);
                this.GodhandEffectFrequency = (EffectFrequency)Math.Min((int)MJM.JSONUtil.GetNumberFromJSON(json, "GodhandEffectRatio"), 3);
                this.IsHideNickname = MJM.JSONUtil.GetBooleanFromJSON(json, "IsHideNickname");
            }


            if( Util.CompareVersionString(littleVer, "1.0.4") < 0) 
            {
                this.VibrationEffectSW = true;
            }
            else
            {
                this.VibrationEffectSW = MJM.JSONUtil.GetBooleanFromJSON(json, "VibrationEffectSW");
            }


            if (Util.CompareVersionString(littleVer, "1.0.5") < 0)
            {
                this.DoraColorSW = true;
                this.AgariEffectUser = EffectUser.EVERYONE;
            }
            else
            {
                this.DoraColorSW = MJM.JSONUtil.GetBooleanFromJSON(json, "DoraColorSW");
                this.AgariEffectUser = (EffectUser)(int)MJM.JSONUtil.GetNumberFromJSON(json, "AgariEffectUser");
            }


            if(Util.CompareVersionString(littleVer, "1.0.6") < 0)
            {
                this.OtherSpVoiceEnable = true;
                this.OtherPlusVoiceEnable = true;
            }
            else
            {
                this.OtherSpVoiceEnable = MJM.JSONUtil.GetBooleanFromJSON(json, "OtherSpVoiceEnable");
                this.OtherPlusVoiceEnable = MJM.JSONUtil.GetBooleanFromJSON(json, "OtherPlusVoiceEnable");
            }

            if (Util.CompareVersionString(littleVer, "1.0.7") < 0)
            {
                this.SafeMarkEffectEnable = true;
                this.EventRaxaEnable = true;
            }
            else
            {
                this.SafeMarkEffectEnable = MJM.JSONUtil.GetBooleanFromJSON(json, "SafeMarkEffectEnable");
                this.EventRaxaEnable = MJM.JSONUtil.GetBooleanFromJSON(json, "EventRaxaEnable");
            }

            // Uses VerString itself as the threshold, so only saves stamped 1.1.0 or later supply
            // a host and commentator.
            if (Util.CompareVersionString(littleVer, VerString) < 0)
            {
                this.SelectHost = Commentary.Defines.HostType.KOYAMA;
                this.SelectCommentator = Commentary.Defines.CommentatorType.TSUCHIDA;
            }
            else
            {
                // The stored ints are cast straight to the enums, without the cap used for
                // frequencies.
                this.SelectHost = (Commentary.Defines.HostType)(int)MJM.JSONUtil.GetNumberFromJSON(json, "SelectHost");
                this.SelectCommentator = (Commentary.Defines.CommentatorType)(int)MJM.JSONUtil.GetNumberFromJSON(json, "SelectCommentator");
            }

            // This 1.0.9 check comes after the 1.1.0 one but does not depend on it; each group is
            // decided by its own comparison.
            if (Util.CompareVersionString(littleVer, "1.0.9") < 0)
            {
                this.KouHaipaiEffectFrequency = EffectFrequency.MIDDLE;
            }
            else
            {
                this.KouHaipaiEffectFrequency = (EffectFrequency)Math.Min((int)MJM.JSONUtil.GetNumberFromJSON(json, "KouHaipaiEffectRatio"), 3);
            }
        }

        public int BGMVolume { get; set; }

        public int SEVolume { get; set; }

        public int CommentVolume { get; set; }

        /// <summary>
        /// Backing field for CommentSW; every constructor writes it through the property setter.
        /// </summary>
        private bool _commentSW = false;
        public bool CommentSW
        {
            get
            {
                return _commentSW;
            }
            set
            {
                if (value)
                {
                    if (Commentary.Config.IsCommentaryForbiddenHardware)
                    {
                    }
                }
                _commentSW = value;
            }
        }

        public Commentary.Defines.HostType SelectHost { get; set; }

        public Commentary.Defines.CommentatorType SelectCommentator { get; set; }

        public bool IsNoActiveSound { get; set; }

        /// <summary>
        /// Stored in JSON as its int value, OFF=0 up to HIGH=3, which is why the readers cap at 3;
        /// DEFAULT is an alias of MIDDLE (2).
        /// </summary>
        public enum EffectFrequency : int
        {
            OFF = 0,
            LOW,
            MIDDLE,
            HIGH,

            DEFAULT = MIDDLE,
        }

        /// <summary>
        /// Saved as an int: NONE=0, MYSELF_ONLY=1, EVERYONE=2; DEFAULT aliases EVERYONE, the value
        /// saves older than 1.0.5 receive.
        /// </summary>
        public enum EffectUser : int
        {
            NONE = 0,
                MYSELF_ONLY,
                EVERYONE,

                DEFAULT = EVERYONE,
        }


        public EffectFrequency DoramekuriEffectFrequency { get; set; }

        public EffectFrequency GodhandEffectFrequency{ get; set; }

        public bool IsHideNickname { get; set; }

        public bool VibrationEffectSW { get; set; }

        public bool DoraColorSW { get; set; }

        public EffectUser AgariEffectUser { get; set; }
        public bool OtherSpVoiceEnable { get; set; }

        public bool OtherPlusVoiceEnable { get; set; }

        public bool SafeMarkEffectEnable { get; set; }
        public bool EventRaxaEnable { get; set; }

        public EffectFrequency KouHaipaiEffectFrequency { get; set; }

        /// <summary>
        /// Builds the table the Hashtable constructor reads back, so key names must match it
        /// (frequencies go under the ...Ratio keys). Enums are stored as ints, and "Ver" is
        /// VerString, so a fresh round trip takes every read branch. Each key is added once;
        /// Hashtable.Add throws on a duplicate key.
        /// </summary>
        public Hashtable MakeJsonHashtable()
        {
            Hashtable json = new Hashtable();

            json.Add("Ver", DeviceSetting.VerString);

            json.Add("BGMVolume", BGMVolume);
            json.Add("SEVolume", SEVolume);
            json.Add("CommentVolume", CommentVolume);
            json.Add("CommentSW", CommentSW);
            json.Add("IsNoActiveSound", IsNoActiveSound);
            json.Add("DoramekuriEffectRatio", (int)DoramekuriEffectFrequency);
            json.Add("GodhandEffectRatio", (int)GodhandEffectFrequency);
            json.Add("IsHideNickname", IsHideNickname);
            json.Add("VibrationEffectSW", VibrationEffectSW);
            json.Add("DoraColorSW", DoraColorSW);
            json.Add("AgariEffectUser", (int)AgariEffectUser);
            json.Add("OtherSpVoiceEnable", OtherSpVoiceEnable);
            json.Add("OtherPlusVoiceEnable", OtherPlusVoiceEnable);
            json.Add("SafeMarkEffectEnable", SafeMarkEffectEnable);
            json.Add("EventRaxaEnable", EventRaxaEnable);
            json.Add("SelectHost", (int)SelectHost);
            json.Add("SelectCommentator", (int)SelectCommentator);
            json.Add("KouHaipaiEffectRatio", (int)KouHaipaiEffectFrequency);

            return json;
        }

        /// <summary>
        /// One-line dump for logging, reached through ConfigSetting.ToString when
        /// ConfigWatcher.Start logs the loaded config.
        /// </summary>
        public override string ToString()
        {
            return string.Format("BGMVol:{0}, SEVol:{1}, Commentvol:{2}, CommentSW:{3}, IsNoActiveSound:{4}, DoramekuriEffectRatio:{5}, GodhandEffectRatio:{6}, IsHideNickname:{7}, VibrationEffectSW:{8}, DoraColorSW:{9}, AgariEffectUser:{10}, "
                                                      + "OtherSpVoiceEnable:{11}, OtherPlusVoiceEnable:{12}, SafeMarkEffectEnable:{13}, EventRaxaEnable:{14}, KouHaipaiEffectRatio:{15}",
                                                      BGMVolume, SEVolume, CommentVolume, CommentSW, IsNoActiveSound, DoramekuriEffectFrequency.ToString(), GodhandEffectFrequency.ToString(), IsHideNickname, VibrationEffectSW, DoraColorSW, AgariEffectUser.ToString(), OtherSpVoiceEnable, OtherPlusVoiceEnable, SafeMarkEffectEnable, EventRaxaEnable, KouHaipaiEffectFrequency);

        }
    }


    /// <summary>On/off of an add-on (commentary, special voice, plus voice); Unknown until the user chooses.</summary>
    public enum AddonEnable : int
    {
        Unknown = -1,
        Off = 0,
        On = 1,
    }

    /// <summary>
    /// Add-on choices. Unlike DeviceSetting, its Hashtable reader does not check the version; it
    /// falls back field by field to ConfigSaveLoad.DefaultSetting.Addon whenever a read throws.
    /// </summary>
    public class AddonSetting
    {
        /// <summary>
        /// Written as "Ver" in each saved table.
        /// </summary>
        public const string VerString = "1.0.2";

        public AddonSetting(AddonEnable comment, AddonEnable sp_voice, AddonEnable plus_voice)
        {
            this.CommentEnable = comment;
            this.SpVoiceEnable = sp_voice;
            this.PlusVoiceEnable = plus_voice;
        }

        public AddonSetting(AddonSetting addon)
            : this(addon.CommentEnable, addon.SpVoiceEnable, addon.PlusVoiceEnable)
        {

        }

        /// <summary>
        /// Each of the three fields is read in its own try block, so one missing or bad entry
        /// resets only that field; a stored int is cast to AddonEnable as is, so -1 becomes
        /// Unknown.
        /// </summary>
        public AddonSetting(Hashtable json)
        {
            string littleVer = MJM.JSONUtil.NoExeption.GetStringFromJSON(json, "Ver");

                try
                {
                    this.CommentEnable = (AddonEnable)(int)MJM.JSONUtil.GetNumberFromJSON(json, "CommentEnable");
                }catch(Exception)
                {
                    this.CommentEnable = ConfigSaveLoad.DefaultSetting.Addon.CommentEnable;
                }

                try
                {
                    this.SpVoiceEnable = (AddonEnable)(int)MJM.JSONUtil.GetNumberFromJSON(json, "SpVoiceEnable");
                }
                catch
                {
                    this.SpVoiceEnable = ConfigSaveLoad.DefaultSetting.Addon.SpVoiceEnable;
                }

                try
                {
                    this.PlusVoiceEnable = (AddonEnable)(int)MJM.JSONUtil.GetNumberFromJSON(json, "PlusVoiceEnable");
                }
                catch
                {
                    this.PlusVoiceEnable = ConfigSaveLoad.DefaultSetting.Addon.PlusVoiceEnable;
                }

        }
      

        public AddonEnable CommentEnable { get; set; }

        /// <summary>
        /// Not stored: read from Commentary.Config.IsCommentaryForbiddenHardware on every access,
        /// so it always reflects the current hardware flag.
        /// </summary>
        public bool CommentForbidden
        {
            get
            {
                return Commentary.Config.IsCommentaryForbiddenHardware;
            }
        }


        public AddonEnable SpVoiceEnable { get; set; }

        public AddonEnable PlusVoiceEnable { get; set; }

        /// <summary>
        /// CommentForbidden goes into the table, but the Hashtable constructor never reads it back,
        /// since the property is recomputed on access.
        /// </summary>
        public Hashtable MakeJsonHashtable()
        {
            Hashtable json = new Hashtable();

            json.Add("Ver", AddonSetting.VerString);

            json.Add("CommentEnable", (int)CommentEnable);
            json.Add("CommentForbidden", CommentForbidden);
            json.Add("SpVoiceEnable", (int)SpVoiceEnable);
            json.Add("PlusVoiceEnable", (int)PlusVoiceEnable);

            return json;
        }

        public override string ToString()
        {
            return string.Format("CommentEnable:{0}, CommentForbidden:{1}, SpVoiceEnable{2}, PlusVoiceEnable{3}", CommentEnable, CommentForbidden, SpVoiceEnable, PlusVoiceEnable);
        }
    }


/// <summary>
/// Pairs one DeviceSetting with one AddonSetting; every constructor builds fresh instances, so a
/// ConfigSetting never shares its parts with the objects it was made from.
/// </summary>
public class ConfigSetting
{
    /// <summary>
    /// Parameters are matched by position, not by name: the first eight and the last ten go to
    /// DeviceSetting in its constructor order (BGM volume through KouHaipai frequency). The ninth
    /// to eleventh become AddonSetting's CommentEnable, SpVoiceEnable and PlusVoiceEnable.
    /// </summary>
    public ConfigSetting(int System_MaxBGMVolute, int System_MaxSEVolute, int System_MaxVoiceVolute, bool GameSEEnable, bool SurfaceVibrationEnable, DeviceSetting.EffectFrequency SurfaceVibrationFrequency, DeviceSetting.EffectFrequency PachinkoVibrationFrequency, bool IsAttractControl, AddonEnable SpatialSEEnable, AddonEnable AutoPlayEffectEnable, AddonEnable SuperStatusCountEnable, bool ReturnTitle, bool FitBoardEnable, DeviceSetting.EffectUser EffectUser, bool IsPlayerModeAutoCommentCommonEnable, bool IsSpecificStatusAutoCommentCommonEnable, bool IsVSModeAutoCommentCommonEnable, bool IsAutoDisableOnVS, Commentary.Defines.HostType HostType, Commentary.Defines.CommentatorType CommentatorType, DeviceSetting.EffectFrequency MinEuphoriaFrequency)
    {
        this.Device = new DeviceSetting(System_MaxBGMVolute, System_MaxSEVolute, System_MaxVoiceVolute, GameSEEnable, SurfaceVibrationEnable, SurfaceVibrationFrequency, PachinkoVibrationFrequency, IsAttractControl, ReturnTitle, FitBoardEnable, EffectUser, IsPlayerModeAutoCommentCommonEnable, IsSpecificStatusAutoCommentCommonEnable, IsVSModeAutoCommentCommonEnable, IsAutoDisableOnVS, HostType, CommentatorType, MinEuphoriaFrequency);
        this.Addon = new AddonSetting(SpatialSEEnable, AutoPlayEffectEnable, SuperStatusCountEnable);
    }

    public ConfigSetting(DeviceSetting device, AddonSetting addon)
    {
        this.Device = new DeviceSetting(device);
        this.Addon = new AddonSetting(addon);
    }

    /// <summary>
    /// Deep copy through the positional constructor; ConfigWatcher uses it to snapshot the live
    /// config into preConfig.
    /// </summary>
    public ConfigSetting(ConfigSetting config)
        : this(config.Device.BGMVolume, config.Device.SEVolume, config.Device.CommentVolume, config.Device.CommentSW, config.Device.IsNoActiveSound, config.Device.DoramekuriEffectFrequency, config.Device.GodhandEffectFrequency, config.Device.IsHideNickname, config.Addon.CommentEnable, config.Addon.SpVoiceEnable, config.Addon.PlusVoiceEnable, config.Device.VibrationEffectSW, config.Device.DoraColorSW, config.Device.AgariEffectUser, config.Device.OtherSpVoiceEnable, config.Device.OtherPlusVoiceEnable, config.Device.SafeMarkEffectEnable, config.Device.EventRaxaEnable, config.Device.SelectHost, config.Device.SelectCommentator, config.Device.KouHaipaiEffectFrequency)
    {
        
    }

    public DeviceSetting Device { get; set; }

    public AddonSetting Addon { get; set; }

    public override string ToString()
    {
        return this.Device.ToString() + ", " + this.Addon.ToString();
    }
}

    /// <summary>
    /// Helper for the version checks in DeviceSetting's Hashtable constructor.
    /// </summary>
    public class Util
    {

        // -1:my_version<opponet_version , 0.my_version==opponet_version, 1.my_version>opponet_version
        public static int CompareVersionString(string in_my_version, string in_opponent_version)
        {
            // Compares dot-separated parts numerically from left to right; a part that is not an
            // int counts as 0, and null or empty input counts as "0". Example: "1.0.2" against
            // "1.0.10" compares 2 with 10 and returns -1, where a plain string comparison would
            // say the opposite.
            int return_value = 0;
            if (string.IsNullOrEmpty(in_my_version))
            {
                in_my_version = "0";
            }
            if (string.IsNullOrEmpty(in_opponent_version))
            {
                in_opponent_version = "0";
            }
            string[] my_version_nums = in_my_version.Split(new char[] { '.' });
            string[] opponent_version_nums = in_opponent_version.Split(new char[] { '.' });
            int step = 0;
            for (; ; )
            {
                int my_num = 0;
                int opponent_num = 0;
                if (!int.TryParse(my_version_nums[step], out my_num))
                {
                    my_num = 0;
                }
                if (!int.TryParse(opponent_version_nums[step], out opponent_num))
                {
                    opponent_num = 0;
                }

                if (my_num < opponent_num)
                {
                    return_value = -1;
                    break;
                }
                else if (my_num > opponent_num)
                {
                    return_value = 1;
                    break;
                }

                // When one side runs out of parts first it counts as smaller, even if the other
                // side's remaining parts are zeros, so "1.0" against "1.0.0" gives -1. These
                // length checks run before the next index is read, which keeps the loop inside
                // both arrays; Split always yields at least one part, so step 0 is safe.
                ++step;
                if (step >= my_version_nums.Length)
                {
                    if (step >= opponent_version_nums.Length)
                    {
                        break;
                    }
                    else
                    {
                        return_value = -1;
                        break;
                    }
                }
                else
                {
                    if (step >= opponent_version_nums.Length)
                    {
                        return_value = 1;
                        break;
                    }
                }
            }
            return return_value;
        }
    }

/// <summary>
/// Keeps the live configuration and, when Update is called each frame, sets change flags for the
/// volumes by comparing Config with a snapshot after every 0.3 s of accumulated frame time.
/// </summary>
public static class ConfigWatcher
{
    /// <summary>
    /// Seconds of frame time accumulated since the last comparison.
    /// </summary>
    private static float timer = 0f;

    private const float interval = 0.3f;

    /// <summary>
    /// Copy of Config taken by Start and again after comparisons that find a change; null until
    /// Start runs.
    /// </summary>
    private static ConfigSetting preConfig = null;

    /// <summary>
    /// Set by Update and cleared only by ResetVolChanged, so a consumer keeps seeing a change until
    /// it resets the flags.
    /// </summary>
    public static bool BGMVolumeChanged { get; set; }
    public static bool SEVolumeChanged { get; private set; }
    public static bool CommentVolumeChanged { get; private set; }

    /// <summary>
    /// With no config loaded, returns full volume (1f); otherwise the stored volume is divided by
    /// 100, so 75 gives 0.75.
    /// </summary>
    public static float BGMVolumeRatio
    {
        get
        {
            if (Config == null)
            {
                return 1f;
            }

            if (Config.Device == null)
            {
                return 1f;
            }

            if (isMute())
            {
                return 0f;
            }

            return Config.Device.BGMVolume / 100f;
        }
    }

    public static float SEVolumeRatio
    {
        get
        {
            if (Config == null)
            {
                return 1f;
            }

            if (Config.Device == null)
            {
                return 1f;
            }

            if (isMute())
            {
                return 0f;
            }

            return Config.Device.SEVolume / 100f;
        }
    }

    /// <summary>
    /// All voice categories share CommentVolume; only COMMENT_VOICE is also silenced when CommentSW
    /// is off. Example: CommentVolume 40 with CommentSW on gives 0.4 for any category; with it off,
    /// COMMENT_VOICE gives 0 and the other categories still get 0.4.
    /// </summary>
    public static float VoiceVolumeRatio(SoundManager.SourceCategory in_source_category)
    {
        if (Config == null)
        {
            return 1f;
        }

        if (Config.Device == null)
        {
            return 1f;
        }

        if ((in_source_category == SoundManager.SourceCategory.COMMENT_VOICE) && (!Config.Device.CommentSW))
        {
            return 0f;
        }

        if (isMute())
        {
            return 0f;
        }

        return Config.Device.CommentVolume / 100f;
    }

    private static bool isMute()
    {
        return false;
    }

    /// <summary>
    /// Clears all three change flags; Update never clears them itself.
    /// </summary>
    public static void ResetVolChanged()
    {
        BGMVolumeChanged = false;
        SEVolumeChanged = false;
        CommentVolumeChanged = false;
    }

    public static ConfigSetting Config { get; set; }

    /// <summary>
    /// The one ConfigSaveLoad used by Start, Save and Load.
    /// </summary>
    private static ConfigSaveLoad saveLoad = new ConfigSaveLoad();

    /// <summary>
    /// Loads the saved config and snapshots it; must run before Update, which dereferences both
    /// preConfig and Config.
    /// </summary>
    public static void Start()
    {
        Config = saveLoad.Load();
        preConfig = new ConfigSetting(Config);

        Debug.Log("ConfigRead ---" + Config.ToString());
    }

    /// <summary>
    /// The tick that runs the comparison resets timer instead of adding deltaTime, so comparisons
    /// come about every 0.3 s plus one frame.
    /// </summary>
    public static void Update()
    {
        if (timer > interval)
        {

            if (preConfig.Device.BGMVolume != Config.Device.BGMVolume)
            {
                BGMVolumeChanged = true;
            }

            if (preConfig.Device.SEVolume != Config.Device.SEVolume)
            {
                SEVolumeChanged = true;
            }

            // A CommentSW toggle counts as a comment-volume change because VoiceVolumeRatio
            // returns 0 for commentary while it is off.
            if ((preConfig.Device.CommentVolume != Config.Device.CommentVolume)
                || (preConfig.Device.CommentSW != Config.Device.CommentSW))
            {
                CommentVolumeChanged = true;
            }

            // The snapshot is refreshed only when a flag is set; since the flags stay set until
            // ResetVolChanged, it is re-copied on every comparison until then.
            if (BGMVolumeChanged || SEVolumeChanged || CommentVolumeChanged)
            {
                preConfig = new ConfigSetting(Config);
            }


            timer = 0f;
        }
        else
        {
            timer += UnityEngine.Time.deltaTime;
        }
    }

    /// <summary>
    /// Saves first, then makes the passed object itself the live Config rather than a copy, so
    /// later edits to it are seen by Update and the ratio getters. preConfig is not touched here,
    /// so the next comparison flags any volume that differs.
    /// </summary>
    public static void Save(ConfigSetting config)
    {
        saveLoad.Save(config);
        Config = config;
    }

    /// <summary>
    /// Replaces Config with a fresh load but keeps the old preConfig, so the next comparison
    /// reports any volume that differs from the old snapshot.
    /// </summary>
    public static ConfigSetting Load()
    {
        Config = saveLoad.Load();
        return Config;
    }

    /// <summary>
    /// Returns true when the foreground window is MjmHwnd, or when either handle is zero; otherwise
    /// false.
    /// </summary>
    private static bool isWindowActive()
    {
        System.IntPtr fwnd = WinAPI.WindowsAPI.GetForegroundWindow();

        //リモート画面専用機(ブロックチェーンバージョン)ではWindowsAPIの取得に失敗するので、アクティブ扱いにしておく
        if (fwnd == System.IntPtr.Zero || WinAPI.WindowsAPI.MjmHwnd == System.IntPtr.Zero)
        {
            return true;
        }

        if (fwnd == WinAPI.WindowsAPI.MjmHwnd)
        {
            return true;
        }

        return false;
    }
}
}
