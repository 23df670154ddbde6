namespace MJM.Internal
{
    /// <summary>
    /// プロジェクトの各プラットフォーム依存の設定デフォルト値
    /// </summary>
    internal sealed class DefaultPrjConfig : IPlatformSpecificConfig
    {
        /// <summary> ストアでのアプリ名 </summary>
        public string AppTitle
        {
            // Used for Platform.WebPlayer and for any unlisted platform value.
            get { return "MJ"; }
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
            // The default settings use the iOS store link.
            get { return "https://itunes.com/apps/dorbetor"; }
        }
    }
}
