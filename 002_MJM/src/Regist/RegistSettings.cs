using System.Collections.Generic;

namespace Regist
{
    /// <summary>
    /// 設定
    /// </summary>
    static class RegistSettings
    {
        /// <summary>
        /// 登録情報のファイルパス
        /// </summary>
        public static string RegistDataFilePath = "regist";

        /// <summary>
        /// ニックネームに使用できない文字の置き換え文字
        /// </summary>
        public static Dictionary<string, string> ReplaceNicknameStrings
            = new Dictionary<string, string>(){
                    {@"/", "／"},
                    {@"<", "＜"},
                    {@">", "＞"},
                    {"\"", @"”"},
                    {"'", @"’"},
                    {"%", "％"},
                    {";", "；"},
                    {"(", "（"},
                    {")", "）"},
                    {"&", "＆"},
                    {"+", "＋"},
                    {"|", "｜"},
            };
    }
}
