/*
 * Supplies rank (dan) textures, debug-logging hooks, and the tables that describe downloadable
 * addon files. Ranks at or above SAIKYOUI are drawn at runtime: an AE player is seeked to a
 * level-dependent position and one frame is captured into a Texture2D. Lower ranks load a prebuilt
 * texture from Resources by the enum name. DeliveryFileSettings maps each addon category flag to
 * its file types and each file type to a DownloadFileData. DownloadFileData builds its download
 * URL by prefixing a versioned relative path with DLAddonURL, which depends on the configured
 * server type. Calls to the DebugLog and DbgLog methods compile away unless USE_DEBUG_LOG is
 * defined.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DraveBex;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;
using AEWidget.TextureRenderer;
using UnityEngine;
using UnityEngine.UI;
using MJM.Delivery;
//--------------------------------------------------------
//  DaniTexture.cs
//  段位テクスチャ取得クラス
//--------------------------------------------------------

namespace MJM
{
    /// <summary>
    /// Static helpers that return the rank texture for a DaniLevel. The public entry points differ
    /// only in which AE composition is used for the highest ranks. For lower ranks both return the
    /// same Resources texture.
    /// </summary>
    public class DaniTexture
    {

        /// <summary>
        /// Texture for avatar or general display. At SAIKYOUI and above it is rendered from the
        /// SAIKYO_AVATAR composition.
        /// </summary>
        public static Texture GetDaniTexture(DaniLevel level)
        {
            return getDaniTexture_Inner(level, false);
        }

        /// <summary>
        /// Texture for the name plate. At SAIKYOUI and above it is rendered from the SAIKYO_NAME
        /// composition; below that the result matches GetDaniTexture.
        /// </summary>
        public static Texture GetDaniTextureForNamePlate(DaniLevel level)
        {
            return getDaniTexture_Inner(level, true);
        }

        /// <summary>
        /// 段位の内部処理
        /// </summary>
        private static Texture getDaniTexture_Inner(DaniLevel level, bool in_is_for_nameplate)
        {
            // Stays null if the branch below finds nothing, and callers receive that null.
            Texture tex_dan = null;

            //最強位の場合はAE
            if (level >= DaniLevel.SAIKYOUI)
            {
                // Converts the rank into the level number that renderSaikyouDaniTexture uses as
                // the player's seek position.
                int saikyo_ver_level = DaniData.GetSaikyouiLevel(level);
                tex_dan = renderSaikyouDaniTexture(saikyo_ver_level, in_is_for_nameplate);
            }
            else
            {
                // The path is built from the enum member name, so renaming a DaniLevel member
                // breaks the lookup unless the asset under Texture/DaniLevel is renamed to match.
                string   path   = "Texture/DaniLevel/" + level.ToString();
                // Resources.Load returns null for a missing asset, and the as-cast yields null for
                // an asset that is not a Texture, so both cases return null.
                tex_dan = Resources.Load(path, typeof(Texture)) as Texture;
            }
            return tex_dan;
        }

        /// <summary>
        /// Captures the current frame of an AE player into a Texture2D during construction. Once
        /// constructed, the object only exposes that captured texture.
        /// </summary>
        private class AEPlayerRendererImpl : ClipRenderTexture
        {
            /// <summary>
            /// Everything happens here, so the player must already be seeked before construction.
            /// The renderer reads in_player.currentTime exactly once.
            /// </summary>
            public AEPlayerRendererImpl(AEPlayer in_player)
            {
                AE.IComposition composition = in_player.composition;
                // With no composition, only an 8x8 target is created and the method returns early.
                // The texture field stays null, so Texture returns null.
                if (composition == null)
                {
                    this.createTexture(8, 8);
                    return;
                }

                // Sizes the target from the composition's float width and height; the int cast
                // truncates any fractional part.
                this.createTexture((int)composition.width, (int)composition.height);

                // An 8x8 placeholder that RenderTexToTex2dFit receives by ref below, so that call
                // may replace or resize it.
                texture = new Texture2D(
                    8, 8,
                    TextureFormat.ARGB32,
                    false);
                // Point filtering keeps the captured logo's pixels unsmoothed when scaled.
                this.texture.filterMode = FilterMode.Point;

                // Begin, AddAEPlayer and End must run in this order so the composition is queued
                // before End draws it into _renderTexture.
                AETextureRenderer.Begin();
                // Passes the player's current time, which is how the earlier Seek picks the frame
                // that gets drawn.
                AETextureRenderer.AddAEPlayer(
                    composition,
                    in_player.currentTime);

                AETextureRenderer.End(
                    _renderTexture);

                // Copies the rendered target into the Texture2D that Texture returns.
                AETextureRenderer.RenderTexToTex2dFit(ref _renderTexture, ref texture);
            }

            /// <summary>
            /// The captured result. It is null only when the constructor took the no-composition
            /// early return.
            /// </summary>
            private Texture2D texture;

            /// <summary>
            /// Overrides the base property to hand out the Texture2D copy rather than the render
            /// target.
            /// </summary>
            public override Texture Texture
            {
                get { return this.texture; }
            }
        }

        //! 最強位の段位用ロゴテクスチャの取得
        //  @param in_is_for_nameplate	ネームプレート用か否か
        private static Texture renderSaikyouDaniTexture(int in_level, bool in_is_for_nameplate)
        {
            // Chooses the composition: the name-plate variant or the avatar variant.
            FileManage.CompData comp_data;
            if (in_is_for_nameplate)
                comp_data = FileSets.CMN.SAIKYO_LV.CompList.SAIKYO_NAME;
            else
                comp_data = FileSets.CMN.SAIKYO_LV.CompList.SAIKYO_AVATAR;

            // The player lives only for the capture; the using block disposes it after the texture
            // is returned.
            using (AEPlayer ple = AEItemCreator.CreateAEPlayar(
                comp_data,
                AEScreens.User))
            {
                // Must precede constructing AEPlayerRendererImpl, whose constructor renders at the
                // player's current time. For example, in_level 3 seeks to 3 and that frame becomes
                // the logo.
                ple.Seek(in_level);

                // The capture finishes inside this constructor, so the Texture read on the next
                // line is already filled.
                using (AEPlayerRendererImpl imple = new AEPlayerRendererImpl(ple))
                {
                    return imple.Texture;
                }
            }
        }

    }
}
//--------------------------------------------------------
//  DebugLog.cs
//  デバッグログ用クラス
//--------------------------------------------------------

namespace MJM
{
    /// <summary>
    /// Logging entry points marked Conditional("USE_DEBUG_LOG"). When the symbol is not defined at
    /// a call site, the compiler removes the call and does not evaluate its arguments.
    /// </summary>
    public static class DebugLog
    {
        /// <summary>
        /// Overwriting text log variant; calls exist in builds only where USE_DEBUG_LOG is defined.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public static void write_log(string filename, string log)
        {

        }

        /// <summary>
        /// Appending text log variant, removed from call sites the same way.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public static void write_log_append(string filename, string log)
        {

        }

        /// <summary>
        /// Text log variant that also takes a target path.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public static void write_log(string filename, string log, string path)
        {

        }

        /// <summary>
        /// Byte-array log variant; allowOverwrite defaults to false.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public static void write_log(string filename, byte[] log, bool allowOverwrite = false)
        {
        }

        /// <summary>
        /// Byte-array log variant with an explicit path; allowOverwrite defaults to false.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public static void write_log(string filename, byte[] log, string path, bool allowOverwrite = false)
        {
        }
    };

    /// <summary>
    /// Per-file logger instance. Its methods are conditional, but the constructor is not, so new
    /// DbgLog(...) still runs in every build.
    /// </summary>
    public class DbgLog
    {
        /// <summary>
        /// Receives a file name and an add flag that defaults to false.
        /// </summary>
        public DbgLog(string filename, bool add = false)
        {
        }

        /// <summary>
        /// Conditional on USE_DEBUG_LOG; time and line both default to true.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public void Print(string str, bool time = true, bool line = true)
        {
        }

        /// <summary>
        /// Conditional on USE_DEBUG_LOG; takes an int array and a length.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public void Dump(int[] data, int leng)
        {
        }

        /// <summary>
        /// Conditional on USE_DEBUG_LOG like the other instance methods.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public void Flush()
        {
        }

        /// <summary>
        /// Conditional on USE_DEBUG_LOG; calls to it vanish when the symbol is undefined.
        /// </summary>
        [System.Diagnostics.Conditional("USE_DEBUG_LOG")]
        public void Close()
        {
        }
    };

}

//------------------------------------------------------------------------
//  DebugWindow.cs
//  画面デバッグ用汎用クラス
//------------------------------------------------------------------------

public class DebugWindow : MonoBehaviour
{
	/// <summary>
	/// Public, so Unity serializes it and it can be set in the Inspector; defaults to 0.2.
	/// </summary>
	public float keyWaitMax = 0.2f;
	//	Use this for initialization
	void Start()
	{

	}

	//	Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Unity calls OnGUI for IMGUI drawing, possibly several times per frame.
	/// </summary>
	void OnGUI()
	{

	}
}
namespace MJM.Delivery
{
    /// <summary>
    /// DL配信ファイル設定クラス
    /// </summary>
    public static partial class DeliveryFileSettings
    {
        #region Consts

        /// <summary>
        /// 配信ルート
        /// </summary>
        public static readonly string DLResourcesPath = Application.persistentDataPath + "/DLResources";

        /// <summary>
        /// 配信ルートの相対パス
        /// </summary>
        public static readonly string DLResourcesRelPath = "DLResources";
        
        /// <summary>
        /// ヘッダーリストファイルの相対パス
        /// </summary>
        public static readonly string HeaderListFileRelPath = DLResourcesRelPath + "/headerlist.json";

        /// <summary>
        /// File name of a header, kept separate from the header list path above.
        /// </summary>
        public static readonly string HeaderName = "header.json";

        /// <summary>
        /// Keys are single AddonFileCategory flags, so a combined value such as Dani|FreeVS is not
        /// a key and must be split into its flags before lookup. A file type can belong to several
        /// categories; ResultEff is listed under both FreeVS and Official. None maps to an empty
        /// array.
        /// </summary>
        public static readonly Dictionary<AddonFileCategory, AddonFileType[]> AddonCategoryFileTable =
            new Dictionary<AddonFileCategory, AddonFileType[]>
            {
                { AddonFileCategory.None, new AddonFileType[] { } }
                ,
                {
                    AddonFileCategory.MultiPlay,
                    new AddonFileType[]
                    {
                        AddonFileType.GameOnline,
                        AddonFileType.JapanMap,
                    }
                }
                ,
                {
                    AddonFileCategory.Dani,
                    new AddonFileType[]
                    {
                        AddonFileType.Gauge,
                        AddonFileType.Shokaku,
                        AddonFileType.ShoudanBonus,
                    }
                }
                ,
                {
                    AddonFileCategory.FreeVS,
                    new AddonFileType[]
                    {
                        AddonFileType.Seiseki,
                        AddonFileType.ResultEff,
                        AddonFileType.MovieCM,
                    }
                }
                ,
                {
                    AddonFileCategory.Official,
                    new AddonFileType[]
                    {
                        AddonFileType.Chip,
                        AddonFileType.ResultEff,
                    }
                }
                ,
                {
                    AddonFileCategory.Event,
                    new AddonFileType[]
                    {
                        AddonFileType.EventMenu,
                        AddonFileType.EventSeiseki,
                        AddonFileType.EventTitle,
                        AddonFileType.Treasure,
                    }
                }
                ,
                {
                    AddonFileCategory.ItemMenu,
                    new AddonFileType[]
                    {
                        AddonFileType.Item,
                    }
                }
                ,
                {
                    AddonFileCategory.Item,
                    new AddonFileType[]
                    {
                        AddonFileType.Challenge,
                        AddonFileType.Bingo,
                        AddonFileType.TreasureDisp,
                    }
                }
                ,
                {
                    AddonFileCategory.TreasureBox,
                    new AddonFileType[]
                    {
                        AddonFileType.TreasureBox,
                        AddonFileType.TreasureBoxEff,
                    }
                }
                ,
                {
                    AddonFileCategory.HighDani,
                    new AddonFileType[]
                    {
                        AddonFileType.Sekiban,
                        AddonFileType.Saikyo,
                        AddonFileType.GenkyuWater,
                        AddonFileType.GenkyuMoveBlue,
                        AddonFileType.GenkyuMoveRed,
                        AddonFileType.GenkyuMovePurple,
                        AddonFileType.GenkyuMoveGold,
                        AddonFileType.Soudatsu,
                    }
                },
                {
                    AddonFileCategory.DoubleUp,
                    new AddonFileType[]
                    {
                        AddonFileType.DoubleUpResult,
                        AddonFileType.DoubleUpMatching,
                    }
                },
                {
                    AddonFileCategory.Tournament,
                    new AddonFileType[]
                    {
                        AddonFileType.TournamentMatching,
                    }
                },
                {
                    AddonFileCategory.EventC,
                    new AddonFileType[]
                    {
                        AddonFileType.EventCMatching,
                        AddonFileType.EventCMenu,
                        AddonFileType.IkkyokusenResult,
                    }
                },
                {
                    AddonFileCategory.Casino,
                    new AddonFileType[]
                    {
                        AddonFileType.CasinoMenu,
                        AddonFileType.CasinoCmn,
                        AddonFileType.CasinoSlot,
                        AddonFileType.CasinoPoker,
                    }
                },
            };

        #endregion // Consts

        #region Static Properties

        /// <summary>
        /// Root URL that relative addon paths are appended to by DownloadFileData.URL.
        /// </summary>
        public static string DLAddonURL
        {
            get
            {
                // With the DL server type this is a fixed addon root. Otherwise it is the
                // application server URL followed by uploads/resource/. The value is read on every
                // access, so it tracks the current server setting.
                return ((Network.Settings.UseServerType == Network.Settings.ServerType.DL) ? "https://addon-dl.example/addon/" : Network.Settings.ApplicationServerURL + "uploads/resource/");
            }
        }

        /// <summary>
        /// Resource root under Network.Settings.DummyURL, using the same uploads/resource/ suffix
        /// as the non-DL branch of DLAddonURL.
        /// </summary>
        public static string DummyURL
        {
            get
            {
                return Network.Settings.DummyURL + "uploads/resource/";
            }
        }

        /// <summary>
        /// Each get builds a new dictionary, so callers can modify their copy without affecting
        /// others. Every AddonFileType value is added exactly once, because Add would throw on a
        /// duplicate key.
        /// </summary>
        public static Dictionary<AddonFileType, DownloadFileData> AddonFileDataTable
        {
            get
            {
                // Every entry uses the Args constructor, so GetHostURL is false and URL is
                // prefixed with DLAddonURL.
                var result = new Dictionary<AddonFileType, DownloadFileData>();

                // Args takes the plain file name and a version string. The last argument becomes
                // Size.
                result.Add(AddonFileType.Challenge, new DownloadFileData(new DownloadFileData.Args("challenge.addon", string.Empty), FileType.Addon, 0x000E5200));
                result.Add(AddonFileType.EventTitle, new DownloadFileData(new DownloadFileData.Args("event_title.addon", string.Empty), FileType.Addon, 0x0000A600));
                result.Add(AddonFileType.Shokaku, new DownloadFileData(new DownloadFileData.Args("shokaku.addon", string.Empty), FileType.Addon, 0x000A7600));
                result.Add(AddonFileType.TreasureBox, new DownloadFileData(new DownloadFileData.Args("treasure_box.addon", string.Empty), FileType.Addon, 0x000BFA00));
                // Gives Name "soudatsu1.2.0.addon" and url "1.2.0/soudatsu.addon".
                result.Add(AddonFileType.Soudatsu, new DownloadFileData(new DownloadFileData.Args("soudatsu.addon", "1.2.0"), FileType.Addon, 0x00130C00));
                // Gives Name "bingo1.2.2.addon", InnerURL "1.2.2/bingo.addon", and URL DLAddonURL
                // + "1.2.2/bingo.addon".
                result.Add(AddonFileType.Bingo, new DownloadFileData(new DownloadFileData.Args("bingo.addon", "1.2.2"), FileType.Addon, 0x000F0E00));
                // The four genmv entries share version 1.3.0 but differ in file name, so their
                // Names and paths stay distinct.
                result.Add(AddonFileType.GenkyuMoveBlue, new DownloadFileData(new DownloadFileData.Args("genmv_blue.addon", "1.3.0"), FileType.Addon, 0x00042200));
                result.Add(AddonFileType.GenkyuMoveRed, new DownloadFileData(new DownloadFileData.Args("genmv_red.addon", "1.3.0"), FileType.Addon, 0x00042200));
                result.Add(AddonFileType.GenkyuMovePurple, new DownloadFileData(new DownloadFileData.Args("genmv_purple.addon", "1.3.0"), FileType.Addon, 0x00042200));
                result.Add(AddonFileType.GenkyuMoveGold, new DownloadFileData(new DownloadFileData.Args("genmv_gold.addon", "1.3.0"), FileType.Addon, 0x00041C00));
                result.Add(AddonFileType.GenkyuWater, new DownloadFileData(new DownloadFileData.Args("genkyu_water.addon", "1.4.0"), FileType.Addon, 0x0002AA28));
                result.Add(AddonFileType.DoubleUpResult, new DownloadFileData(new DownloadFileData.Args("wupresult.addon", "2.2.0"), FileType.Addon, 0x000C7E00));
                result.Add(AddonFileType.ResultEff, new DownloadFileData(new DownloadFileData.Args("result_eff.addon", "3.0.0"), FileType.Addon, 0x00008600));
                result.Add(AddonFileType.Chip, new DownloadFileData(new DownloadFileData.Args("chip.addon", "3.1.0"), FileType.Addon, 0x00035600));
                result.Add(AddonFileType.EventMenu, new DownloadFileData(new DownloadFileData.Args("event_menu.addon", "3.4.0"), FileType.Addon, 0x00019000));
                result.Add(AddonFileType.Treasure, new DownloadFileData(new DownloadFileData.Args("treasure.addon", "3.4.0"), FileType.Addon, 0x0001C800));
                result.Add(AddonFileType.Sekiban, new DownloadFileData(new DownloadFileData.Args("sekiban.addon", "3.4.0"), FileType.Addon, 0x00171800));
                result.Add(AddonFileType.Saikyo, new DownloadFileData(new DownloadFileData.Args("saikyo.addon", "3.4.0"), FileType.Addon, 0x0006F600));
                result.Add(AddonFileType.Seiseki, new DownloadFileData(new DownloadFileData.Args("seiseki.addon", "3.5.0"), FileType.Addon, 0x000E7200));
                result.Add(AddonFileType.EventCMatching, new DownloadFileData(new DownloadFileData.Args("eventc_match.addon", "4.1.0"), FileType.Addon, 0x00170000));
                result.Add(AddonFileType.DoubleUpMatching, new DownloadFileData(new DownloadFileData.Args("wup_match.addon", "4.1.0"), FileType.Addon, 0x00125000));
                result.Add(AddonFileType.EventSeiseki, new DownloadFileData(new DownloadFileData.Args("event_seiseki.addon", "4.1.0"), FileType.Addon, 0x00032000));
                result.Add(AddonFileType.MovieCM, new DownloadFileData(new DownloadFileData.Args("movie_cm.addon", "4.2.0"), FileType.Addon, 0x0000DA00));
                result.Add(AddonFileType.CasinoPoker, new DownloadFileData(new DownloadFileData.Args("casino_poker.addon", "4.5.0"), FileType.Addon, 0x00130800));
                result.Add(AddonFileType.CasinoSlot, new DownloadFileData(new DownloadFileData.Args("casino_slot.addon", "4.5.0"), FileType.Addon, 0x0023AE00));
                result.Add(AddonFileType.JapanMap, new DownloadFileData(new DownloadFileData.Args("japanmap.addon", "4.5.0"), FileType.Addon, 0x0009C600));
                result.Add(AddonFileType.TournamentMatching, new DownloadFileData(new DownloadFileData.Args("tour_stg.addon", "4.5.0"), FileType.Addon, 0x0009AA00));
                result.Add(AddonFileType.CasinoCmn, new DownloadFileData(new DownloadFileData.Args("casino_cmn.addon", "4.6.0"), FileType.Addon, 0x0006C000));
                result.Add(AddonFileType.Item, new DownloadFileData(new DownloadFileData.Args("item.addon", "4.6.0"), FileType.Addon, 0x00130A00));
                result.Add(AddonFileType.EventCMenu, new DownloadFileData(new DownloadFileData.Args("eventc.addon", "4.7.0"), FileType.Addon, 0x0013F800));
                result.Add(AddonFileType.GameOnline, new DownloadFileData(new DownloadFileData.Args("game_online.addon", "4.7.0"), FileType.Addon, 0x0030C600));
                result.Add(AddonFileType.Gauge, new DownloadFileData(new DownloadFileData.Args("gauge.addon", "4.7.0"), FileType.Addon, 0x001B8A00));
                result.Add(AddonFileType.TreasureDisp, new DownloadFileData(new DownloadFileData.Args("treasure_disp.addon", "4.7.0"), FileType.Addon, 0x001A3000));
                result.Add(AddonFileType.TreasureBoxEff, new DownloadFileData(new DownloadFileData.Args("treasure_box_effect.addon", "4.7.0"), FileType.Addon, 0x00166A00));
                result.Add(AddonFileType.ShoudanBonus, new DownloadFileData(new DownloadFileData.Args("shoudan_bonus.addon", "4.7.0"), FileType.Addon, 0x000AB200));
                // IkkyokusenResult is stored as jackpot.addon; the table, not the enum name, fixes
                // the file name.
                result.Add(AddonFileType.IkkyokusenResult, new DownloadFileData(new DownloadFileData.Args("jackpot.addon", "4.7.0"), FileType.Addon, 0x000EFE00));
                result.Add(AddonFileType.CasinoMenu, new DownloadFileData(new DownloadFileData.Args("casino_menu.addon", "4.7.0"), FileType.Addon, 0x000FA400));

                // A fresh instance is returned on each access; caching it would make changes by
                // one caller visible to all others.
                return result;
            }
        }

        #endregion // Static Properties
    }
}
namespace MJM.Delivery
{
    /// <summary>
    /// DL配信ファイル設定クラス
    /// </summary>
    public static partial class DeliveryFileSettings
    {
        #region Embed Types

        /// <summary>
        /// DL配信フォルダー
        /// </summary>
        public static class Delivery
        {
            /// <summary>
            /// フォルダー名
            /// </summary>
            public static readonly string DirName = "Delivery";

            /// <summary>
            /// パス
            /// </summary>
            public static readonly string BasePath = DLResourcesPath + "/" + DirName;
        }

        /// <summary>
        /// アドオンフォルダー
        /// </summary>
        public static class Addon
        {
            /// <summary>
            /// フォルダー名
            /// </summary>
            public static readonly string DirName = "Addon";

            /// <summary>
            /// パス
            /// </summary>
            public static readonly string BasePath = DLResourcesPath + "/" + DirName;
        }

        /// <summary>
        /// アドオンファイル カテゴリー
        /// </summary>
        [Flags]
        public enum AddonFileCategory : uint
        {
            /// <summary>
            /// なし
            /// </summary>
            None = 0x0,
            /// <summary>
            /// マルチプレイ
            /// </summary>
            MultiPlay = 0x00000001u,
            /// <summary>
            /// 段位
            /// </summary>
            Dani = 0x00000002u,
            /// <summary>
            /// フリー対戦
            /// </summary>
            FreeVS = 0x00000004u,
            /// <summary>
            /// 公式
            /// </summary>
            Official = 0x00000008u,
            /// <summary>
            /// イベント
            /// </summary>
            Event = 0x00000010u,
            /// <summary>
            /// アイテムメニュー
            /// </summary>
            ItemMenu = 0x00000020u,
            /// <summary>
            /// アイテム
            /// </summary>
            Item = 0x00000040u,
            /// <summary>
            /// 宝箱
            /// </summary>
            TreasureBox = 0x00000080u,
            /// <summary>
            /// 高段位
            /// </summary>
            HighDani = 0x00000200u,
            /// <summary>
            /// ダブルアップ
            /// </summary>
            DoubleUp = 0x00000400u,
            /// <summary>
            /// トーナメント
            /// </summary>
            Tournament = 0x00001000u,
            /// <summary>
            /// イベントC
            /// </summary>
            EventC = 0x00002000u,
            /// <summary>
            /// カジノ
            /// </summary>
            Casino = 0x00004000u,
        }

        /// <summary>
        /// アドオン配信ファイル種別
        /// </summary>
        public enum AddonFileType
        {
            /// <summary>
            /// ビンゴ
            /// </summary>
            Bingo,
            /// <summary>
            /// 挑戦
            /// </summary>
            Challenge,
            /// <summary>
            /// チップ
            /// </summary>
            Chip,
            /// <summary>
            /// イベント UI
            /// </summary>
            EventMenu,
            /// <summary>
            /// EV成績演出
            /// </summary>
            EventSeiseki,
            /// <summary>
            /// EV対戦予告
            /// </summary>
            EventTitle,
            /// <summary>
            /// マルチプレイ
            /// </summary>
            GameOnline,
            /// <summary>
            /// ゲージUI
            /// </summary>
            Gauge,
            /// <summary>
            /// アイテム
            /// </summary>
            Item,
            /// <summary>
            /// 日本地図マッチング画面
            /// </summary>
            JapanMap,
            /// <summary>
            /// リザルト演出
            /// </summary>
            ResultEff,
            /// <summary>
            /// 成績表示
            /// </summary>
            Seiseki,
            /// <summary>
            /// 昇格
            /// </summary>
            Shokaku,
            /// <summary>
            /// 宝箱
            /// </summary>
            TreasureBox,
            /// <summary>
            /// 宝箱演出
            /// </summary>
            TreasureBoxEff,
            /// <summary>
            /// ゲーム内宝箱演出
            /// </summary>
            TreasureDisp,
            /// <summary>
            /// 石版
            /// </summary>
            Sekiban,
            /// <summary>
            /// 最強位
            /// </summary>
            Saikyo,
            /// <summary>
            /// GenkyuWater and the four GenkyuMove values below belong to the HighDani category and
            /// each has its own entry in AddonFileDataTable.
            /// </summary>
            GenkyuWater,
            /// <summary>
            /// Blue variant, mapped to genmv_blue.addon.
            /// </summary>
            GenkyuMoveBlue,
            /// <summary>
            /// Red variant, mapped to genmv_red.addon.
            /// </summary>
            GenkyuMoveRed,
            /// <summary>
            /// Purple variant, mapped to genmv_purple.addon.
            /// </summary>
            GenkyuMovePurple,
            /// <summary>
            /// Gold variant, mapped to genmv_gold.addon.
            /// </summary>
            GenkyuMoveGold,
            /// <summary>
            /// 争奪
            /// </summary>
            Soudatsu,
            /// <summary>
            /// ダブルアップ結果
            /// </summary>
            DoubleUpResult,
            /// <summary>
            /// ダブルアップマッチング
            /// </summary>
            DoubleUpMatching,
            /// <summary>
            /// トーナメント マッチング
            /// </summary>
            TournamentMatching,
            /// <summary>
            /// イベントC 本体
            /// </summary>
            EventCMenu,
            /// <summary>
            /// イベントC マッチング
            /// </summary>
            EventCMatching,
            /// <summary>
            /// 一局戦成績表示
            /// </summary>
            IkkyokusenResult,
            /// <summary>
            /// 豪華賞品
            /// </summary>
            Treasure,
            /// <summary>
            /// カジノ メニュー
            /// </summary>
            CasinoMenu,
            /// <summary>
            /// カジノ 共通
            /// </summary>
            CasinoCmn,
            /// <summary>
            /// カジノ スロット
            /// </summary>
            CasinoSlot,
            /// <summary>
            /// カジノ ポーカー
            /// </summary>
            CasinoPoker,
            /// <summary>
            /// CM動画
            /// </summary>
            MovieCM,
            /// <summary>
            /// 昇段ボーナス
            /// </summary>
            ShoudanBonus,
        }

        #endregion // Embed Types
    }
}
namespace MJM.Delivery
{
    /// <summary>
    /// ダウンロードファイルデータ
    /// </summary>
    public struct DownloadFileData
    {
        #region Constructors

        /// <summary>
        /// Takes a complete name and URL. GetHostURL is true, so URL returns url unchanged and it
        /// must already be a full address. Null name or url become empty strings.
        /// </summary>
        public DownloadFileData(string name, string url, FileType type, long size)
        {
            // Null becomes an empty string, so Name is never null.
            Name = name ?? string.Empty;
            // Null is stored as an empty string too, so URL and InnerURL never return null.
            this.url = url ?? string.Empty;
            Type = type;
            Size = size;
            // Marks url as already complete so URL does not prepend DLAddonURL.
            GetHostURL = true;
        }

        /// <summary>
        /// Builds a versioned name and a relative path from Args, then delegates to the constructor
        /// above. With FileName "chip.addon" and VersionName "3.1.0": GetFileNameWithoutExtension
        /// gives "chip" and GetExtension gives ".addon", so Name is "chip3.1.0.addon" and url is
        /// "3.1.0/chip.addon".
        /// </summary>
        public DownloadFileData(Args args, FileType type, long size) : this(
            string.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(args.FileName), args.VersionName, Path.GetExtension(args.FileName)),
            string.Format("{0}/{1}", args.VersionName, args.FileName),
            type,
            size)
        {
            // The body runs after the chained constructor has set this to true, so assigning false
            // here wins and URL adds the DLAddonURL prefix.
            GetHostURL = false;
        }

        #endregion // Constructors

        #region Type

        /// <summary>
        /// フォーマットなし引数データ
        /// </summary>
        public struct Args
        {
            #region Constructors
            /// <summary>
            /// Both values are stored with null replaced by an empty string, so the Format calls in
            /// the DownloadFileData constructor always receive strings.
            /// </summary>
            public Args(string fileName, string versionName)
            {
                // File name with extension; the extension is split off to place the version before
                // it in Name.
                FileName = fileName ?? string.Empty;
                // Used both inside Name and as the folder segment of url.
                VersionName = versionName ?? string.Empty;
            }
            #endregion // Constructors

            #region Fields
            /// <summary>
            /// Mutable field, so a caller can change it before passing Args in. The null
            /// normalization applies only through the constructor.
            /// </summary>
            public string FileName;
            /// <summary>
            /// Also mutable; it may be null if set directly after construction.
            /// </summary>
            public string VersionName;
            #endregion // Fields
        }

        #endregion // Type

        #region Fields

        /// <summary>
        /// ファイル名
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// URL
        /// </summary>
        public readonly string url;
        /// <summary>
        /// ファイル種別
        /// </summary>
        public readonly FileType Type;
        /// <summary>
        /// サイズ
        /// </summary>
        public readonly long Size;
        /// <summary>
        /// ホスト取得フラグ
        /// </summary>
        public readonly bool GetHostURL;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Full download address. With GetHostURL false it is DLAddonURL + url, for example
        /// DLAddonURL + "4.7.0/gauge.addon". With GetHostURL true it is url as given.
        /// </summary>
        public string URL
        {
            get
            {
                // DLAddonURL is read at each call, so the prefix follows the current server type
                // instead of the one at construction.
                return GetHostURL ? url : string.Format("{0}{1}", DeliveryFileSettings.DLAddonURL, url);
            }
        }

        /// <summary>
        /// Raw stored url without any prefix, for example "4.7.0/gauge.addon", whatever GetHostURL
        /// is.
        /// </summary>
        public string InnerURL
        {
            get
            {
                return url;
            }
        }

        #endregion // Properties
    }
}
