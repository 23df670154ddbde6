/*
 * Serves app settings through static properties backed by one shared IPlatformSpecificConfig, and
 * reads build metadata from Resources text assets. The shared instance is an AndroidPrjConfig,
 * while GetConfig builds a fresh config per call for the platform it is given. Revision decodes a
 * JSON asset and falls back to a commit hash read from a second asset.
 */
using UnityEngine;
using MJM.Internal;

namespace MJM
{
    /// <summary>
    /// プロジェクトの各プラットフォーム依存の設定
    /// </summary>
    public static class PrjConfig
    {
        /// <summary>
        /// Set once at type initialization and independent of the running platform; AppNameFullJP,
        /// AppTitle, AppVersion and AppDownloadURL all read from it.
        /// </summary>
        private static readonly IPlatformSpecificConfig config = new AndroidPrjConfig();

        /// <summary>
        ///	プラットフォームを指定してConfigを取得
        /// </summary>
        public static IPlatformSpecificConfig GetConfig(Platform platform)
        {
            // Each call returns a new object; WebPlayer and any other value get DefaultPrjConfig.
            switch (platform)
            {
                case Platform.Android:
                    return new AndroidPrjConfig();
                case Platform.iOS:
                    return new IOSPrjConfig();
                case Platform.Windows:
                    return new WindowsPrjConfig();
            }
            return new DefaultPrjConfig();
        }

        public enum Platform
        {
            Android,
            iOS,
            Windows,
            WebPlayer
        }

        /// <summary> アプリの正式名称 </summary>
        public static string AppNameFullJP
        {
            get { return PrjConfig.config.AppNameFullJP;}
        }

        /// <summary> ストアでのアプリ名 </summary>
        public static string AppTitle
        {
            get { return PrjConfig.config.AppTitle; }
        }

        /// <summary> ユーザに見えるバージョン番号 </summary>
        public static string AppVersion
        {
            get { return PrjConfig.config.AppVersion; }
        }

        public static int AndroidBundleVersionCode
        {
            // The cast holds because GetConfig returns an AndroidPrjConfig for Platform.Android,
            // and AppBundleCode exists only on that class.
            get { return ((AndroidPrjConfig)PrjConfig.GetConfig(Platform.Android)).AppBundleCode; }
        }

        /// <summary> アプリのダウンロードURL </summary>
        public static string AppDownloadURL
        {
            get { return PrjConfig.config.AppDownloadURL; }
        }

        /// <summary>
        /// ビルド時に取得した svn revision 番号
        /// 予めgit-svnリポジトリに対して実行しておく必要がある
        /// </summary>
        public static string Revision
        {
            get
            {
                // The asset is loaded and decoded again on every read of Revision; nothing is
                // cached.
                TextAsset svnInfo = Resources.Load("Misc/svninfo", typeof(TextAsset)) as TextAsset;
                if (svnInfo != null)
                {
                    System.Collections.Hashtable table = NewJSON.JsonDecode(svnInfo.text) as System.Collections.Hashtable;
                    var revision = JSONUtil.NoExeption.GetNumberFromJSON(table, "revision");
                    if (revision != null)
                    {
                        var rev = revision.Value;
                        // Only a positive number is used, truncated to int, so 1234.0 gives
                        // "1234"; 0, a missing key or a non-number falls through.
                        if (0 < rev)
                        {
                            return ((int)rev).ToString();
                        }
                    }
                }
                // Falls back to the git hash, and to "unknown" when that asset or its hash key is
                // missing.
                return CommitHash ?? "unknown";
            }
        }

        private static string CommitHash
        {
            get
            {
                TextAsset gitInfo = Resources.Load("Misc/gitinfo", typeof(TextAsset)) as TextAsset;
                if (gitInfo != null)
                {
                    System.Collections.Hashtable table = NewJSON.JsonDecode(gitInfo.text) as System.Collections.Hashtable;
                    // If the text does not decode to an object, table is null and the no-throw
                    // reader returns null.
                    return JSONUtil.NoExeption.GetStringFromJSON(table, "hash");
                }
                return null;
            }
        }

        public static string PlayersSiteURL
        {
            get { return "https://players.example/"; }
        }

        public static string PrivacyPolicyURL
        {
            get { return "https://privacy.example/jp/"; }
        }

        public static string WindowTitleEN
        {
            get { return "DORBETOR MJ"; }
        }
    }
}
