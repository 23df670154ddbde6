/*
 * Describes one banner: where it shows, what a tap does, where its image is downloaded from and
 * where a tap leads. It is an immutable struct, and ToString renders its fields as JSON-like text.
 */
using System;

namespace MJM.Banner
{
    /// <summary> バナー情報 </summary>
    public struct BannerInfo
    {
        /// <summary> 表示位置 </summary>
        public readonly DispPlace Place;
        /// <summary> アクションタイプ </summary>
        public readonly ActionType Action;
        /// <summary> ダウンロード先 </summary>
        public readonly string DownloadURL;
        /// <summary> タップ後の遷移先 </summary>
        public readonly string Destination;

        public BannerInfo(DispPlace place, ActionType action, string dlURL, string destination)
        {
            this.Place = place;
            this.Action = action;
            this.DownloadURL = dlURL;
            this.Destination = destination;
        }

        /// <summary> 保存ファイル名取得プロパティ </summary>
        public string SaveFileName
        {
            get
            {
                // The file name is the last URI segment: a path /img/b1.png gives "b1.png", and
                // /img/ gives "img/". The Uri constructor throws for a null or relative URL.
                var uri = new System.Uri(this.DownloadURL);
                return (uri != null && uri.Segments.Length > 0) ? uri.Segments[uri.Segments.Length - 1] : String.Empty;
            }
        }

        #region Enumeration

        /// <summary> アクションタイプ </summary>
        public enum ActionType : int
        {
            /// <summary>
            /// Unknown is 0 in both enums, so a default BannerInfo has Unknown as both place and
            /// action.
            /// </summary>
            Unknown = 0,
            SequenceJump = 1,
            WebView = 2,
            Browser = 3,
        }

        /// <summary> 表示位置 </summary>
        public enum DispPlace : int
        {
            Unknown = 0,
            Menu = 1,
            Login = 2,
            Matching = 3,
            PurchaseWindow = 4
        }

        #endregion

        public override string ToString()
        {
            // Enum fields are written by name, for example Menu, without quotes; the two strings
            // are put in quotes as they are.
            return string.Format("{{\"place\" : {0}, \"action\" : {1}, \"download_url\" : \"{2}\", \"link\" : \"{3}\"}}",
                Place, Action, DownloadURL, Destination);
        }
    }

}
