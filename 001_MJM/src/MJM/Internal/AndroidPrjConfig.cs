namespace MJM.Internal
{
    /// <summary>
    /// プロジェクトの各プラットフォーム依存の設定 (Android 用設定値)
    /// </summary>
    internal sealed class AndroidPrjConfig : IPlatformSpecificConfig
    {
        /// <summary> ストアでのアプリ名 </summary>
        public string AppTitle
        {
            get { return "MJモバイル"; }
        }

        /// <summary> アプリの正式名称 </summary>
        public string AppNameFullJP
        {
            get { return "セガNET麻雀MJ"; }
        }

        /// <summary> アプリ内に表示する、ユーザに見えるバージョン番号 </summary>
        public string AppVersion
        {
            get { return "4.7.0"; }
        }

        public int AppBundleCode
        {
            // This code is separate from AppVersion, and as an int it must stay at or below
            // int.MaxValue, 2147483647.
            get { return 2004070002; }
        }

        /// <summary> アプリのダウンロードURL </summary>
        public string AppDownloadURL
        {
            // <mjsdk:app-banner>
            get { return "https://play.google.com/store/apps/details?id=YOUR_APP_ID"; }
            // </mjsdk:app-banner>
        }
    }
}
