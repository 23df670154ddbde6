namespace MJM.Replay.Windows {

    /// <summary>
    /// Base64変換用の値の型。
    /// </summary>
    public class Base64str {
        // 文字コードを取得する。
        private System.Text.Encoding encoding;

        /// <summary>
        /// 指定のエンコーディングのBase64変換を行うインスタンスを生成する。
        /// </summary>
        /// <param name="str">エンコーディング</param>
        public Base64str(string str) {
            // Encoding.GetEncoding throws if the name is not a known encoding, so a bad name fails
            // at construction rather than on first use.
            encoding = System.Text.Encoding.GetEncoding(str);
        }
    

        /// <summary>
        /// Base64にエンコードする。
        /// </summary>
        /// <param name="str">変換文字列</param>
        /// <returns>変換後の文字列</returns>
        public string Encode(string str) {
            // Text is turned into bytes with the chosen encoding first, and only those bytes are
            // Base64 encoded.
            return System.Convert.ToBase64String(encoding.GetBytes(str));
        }

        /// <summary>
        /// Base64からデコードする。
        /// </summary>
        /// <param name="str">変換文字列</param>
        /// <returns>変換後の文字列</returns>
        public string Decode(string str) {
            // Decode must use the same encoding that Encode used, or the bytes come back as
            // different characters.
            return encoding.GetString(System.Convert.FromBase64String(str));
        }
    }
}
