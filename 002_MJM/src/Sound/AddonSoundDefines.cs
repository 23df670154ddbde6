/*
 * Defines the name filter that the downloader and loader apply to AssetFileName values from a
 * voice list. Each instance chooses either exact comparison or a regular expression.
 */
namespace Sound
{
    public class AddonSoundDefines
    {
        /// <summary>
        /// ロード対象のアセットに対する保存済追加音のファイル名検索フィルタ定義の種類
        /// </summary>
        public enum MatchPatternCheckType
        {
            /// <summary>
            /// 完全一致
            /// </summary>
            ExactMatch,

            /// <summary>
            /// Regex
            /// </summary>
            Regex,
        }
        /// <summary>
        /// ロード対象のアセットに対する保存済追加音のファイル名検索フィルタ定義
        /// </summary>
        public class MatchPatternOrder
        {
            /// <summary>
            /// 条件式のチェック方法
            /// </summary>
            public readonly MatchPatternCheckType CheckType;

            /// <summary>
            /// 条件式
            /// </summary>
            public readonly string Pattern;
            /// <summary>
            /// フィルタ用情報のコンストラクタ
            /// </summary>
            public MatchPatternOrder(MatchPatternCheckType checkType, string pattern)
            {
                CheckType = checkType;
                Pattern = pattern;
            }

            /// <summary>
            /// 指定のターゲットがフィルタにマッチしたかを返します
            /// </summary>
            public bool IsMatched(string in_target)
            {
                switch (CheckType)
                {
                    case MatchPatternCheckType.ExactMatch:
                        // Plain ordinal, case-sensitive equality on the bare asset name, so
                        // "pack01" does not match "Pack01".
                        return in_target == Pattern;
                    case MatchPatternCheckType.Regex:
                        // Regex.IsMatch finds the pattern anywhere in the name unless it is
                        // anchored, so "voice" matches "sp_voice_01"; write "^...$" for a
                        // whole-name match.
                        return System.Text.RegularExpressions.Regex.IsMatch(in_target, Pattern);
                    default:
                        // A check type not listed above matches nothing, so every asset is
                        // filtered out.
                        return false;
                }
            }
        }
    }
}
