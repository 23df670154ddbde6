using System;
namespace MJM.Internal
{
    /// <summary>
    /// プロジェクトの各プラットフォーム依存の設定 (Windows 用設定値)
    /// </summary>
    internal sealed class WindowsPrjConfig : IPlatformSpecificConfig
    {
        /// <summary> ストアでのアプリ名 </summary>
        public string AppTitle
        {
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
            // Windows has no store link, so reading this property always throws.
            get { throw new NotSupportedException(); }
        }
    }
}
