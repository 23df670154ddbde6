namespace MJM.Internal
{
    /// <summary>
    /// プロジェクトの各プラットフォーム依存の設定 (iOS 用設定値)
    /// </summary>
    internal sealed class IOSPrjConfig : IPlatformSpecificConfig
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

        /// <summary> アプリのダウンロードURL </summary>
        public string AppDownloadURL
        {
            // <mjsdk:app-banner>
            get { return "https://itunes.apple.com/jp/app/net-ma-que-mjmobairu/idYOUR_APP_ID?l=ja&ls=1&mt=8"; }
            // </mjsdk:app-banner>
        }
    }
}
