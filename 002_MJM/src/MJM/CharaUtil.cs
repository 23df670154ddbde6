/*
 * Answers questions about CharacterType values: which ones are unlocked or normal, lists of those
 * in enum order, the highest CharacterType and ItemCategory, a display name, and a two-digit index
 * string. Most answers come from fixed switch statements or a fixed table. An enum value that none
 * of these lists falls into each method's default case.
 */
using System;
using System.Collections.Generic;

namespace MJM
{
    /// <summary>
    /// キャラ系細かいLogic
    /// </summary>
    public static class CharaUtil
    {
        /// <summary>
        /// 解放済みのキャラかどうか
        /// </summary>
        /// <param name="in_chara_type"></param>
        /// <returns></returns>
        public static bool isUnlockedChara(CharacterType in_chara_type)
        {
            // Seven types are unlocked and eight are locked. Any value not listed counts as
            // unlocked through the default case.
            switch (in_chara_type)
            {
                case CharacterType.Street:
                case CharacterType.Host:
                case CharacterType.NiceGray:
                case CharacterType.Massive:
                case CharacterType.Casual:
                case CharacterType.OL:
                case CharacterType.Special:
                    return true;

                case CharacterType.Taiku:
                case CharacterType.Visual:
                case CharacterType.Intell:
                case CharacterType.Business:
                case CharacterType.Boss:
                case CharacterType.Healing:
                case CharacterType.Actor:
                case CharacterType.Aniki:
                    return false;

                default:
                    return true;
            }

        }

        /// <summary>
        /// 解放済みキャラの一覧
        /// </summary>
        /// <returns></returns>
        public static List<CharacterType> getUnlockedCharaList()
        {
            List<CharacterType> result = new List<CharacterType>();
            // Enum.GetValues returns the members sorted by value, so the list follows that order.
            foreach (CharacterType ctype in Enum.GetValues(typeof(CharacterType)))
            {
                if (isUnlockedChara(ctype))
                {
                    result.Add(ctype);
                }
            }

            return result;
        }

        /// <summary>
        /// 通常キャラかどうか
        /// </summary>
        /// <param name="in_chara_type"></param>
        /// <returns></returns>
        public static bool isNormalChara(CharacterType in_chara_type)
        {
            // Only Special is excluded. Every other value, including the locked ones, counts as
            // normal.
            switch (in_chara_type)
            {
                case CharacterType.Special:
                    return false;

                default:
                    return true;
            }

        }

        /// <summary>
        /// 通常キャラの一覧
        /// </summary>
        /// <returns></returns>
        public static List<CharacterType> getNormalCharaList()
        {
            List<CharacterType> result = new List<CharacterType>();
            foreach (CharacterType ctype in Enum.GetValues(typeof(CharacterType)))
            {
                if (isNormalChara(ctype))
                {
                    result.Add(ctype);
                }
            }

            return result;
        }

        /// <summary>
        /// 現状最大の値を返します
        /// </summary>
        /// <returns></returns>
        public static CharacterType getMaxCharacterType()
        {
            // Starting from Street and keeping the larger value returns the member with the
            // highest numeric value, whatever Street's own value is.
            CharacterType result = CharacterType.Street;
            foreach (CharacterType ctype in Enum.GetValues(typeof(CharacterType)))
            {
                if (ctype > result)
                {
                    result = ctype;
                }
            }

            return result;
        }
        /// <summary>
        /// 現状最大の値を返します
        /// </summary>
        /// <returns></returns>
        public static ItemCategory getMaxItemCategory()
        {
            // Same scan as getMaxCharacterType, run over ItemCategory and starting from Waku.
            ItemCategory result = ItemCategory.Waku;
            foreach (ItemCategory ctype in Enum.GetValues(typeof(ItemCategory)))
            {
                if (ctype > result)
                {
                    result = ctype;
                }
            }

            return result;
        }

        /// <summary>
        /// Pairs a CharacterType with its display name for the lookup table in
        /// GetCharacterTypeName.
        /// </summary>
        private struct CharaInfo
        {
            public CharacterType type;
            public String name;

            public CharaInfo(CharacterType in_type, String in_name)
            {
                type = in_type;
                name = in_name;
            }
        }

        public static string GetCharacterTypeName(CharacterType type)
        {
            // The table is rebuilt on every call and searched from the top. A type missing from it
            // returns Unknown.
            CharaInfo[] charaInfo = new CharaInfo[]
                {
                    new CharaInfo(CharacterType.Street, "ストリート系"),
                    new CharaInfo(CharacterType.Host, "ホスト系"),
                    new CharaInfo(CharacterType.NiceGray, "ナイスグレー"),
                    new CharaInfo(CharacterType.Massive, "どっしり系"),
                    new CharaInfo(CharacterType.Casual, "カジュアル系"),
                    new CharaInfo(CharacterType.OL, "ＯＬ系"),
                    new CharaInfo(CharacterType.Taiku, "体育会系"),
                    new CharaInfo(CharacterType.Visual, "ビジュアル系"),
                    new CharaInfo(CharacterType.Intell, "インテリ系"),
                    new CharaInfo(CharacterType.Business, "業界人系"),
                    new CharaInfo(CharacterType.Boss, "親方系"),
                    new CharaInfo(CharacterType.Healing, "癒し系"),
                    new CharaInfo(CharacterType.Actor, "俳優系"),
                    new CharaInfo(CharacterType.Aniki, "兄貴系"),
                    new CharaInfo(CharacterType.Special, "SPキャラ"),
            };
        
            foreach (CharaInfo info in charaInfo)
            {
                if (info.type == type)
                {
                    return info.name;
                }
            }
        
            return "Unknown";
        }
        
        
        /// <summary>
        /// キャラクター情報をXMLデータに渡すため配列要素番号文字列を生成します。
        /// </summary>
        /// <param name="in_chara_type"></param>
        /// <returns>
        /// キャラクター配列要素番号。二桁文字列なので二行目以降は要求に合わせ加工してください。
        /// </returns>
        public static string GetCharaSequentialID_String(CharacterType in_chara_type){
            // Street, Special and any unlisted value share the default 01. The rest map to 02
            // through 14 in the order listed; for example, Business gives 10.
            switch (in_chara_type) {
                default :
                    return "01";
                case CharacterType.Host :
                    return "02";
                case CharacterType.NiceGray :
                    return "03";
                case CharacterType.Massive :
                    return "04";
                case CharacterType.Casual :
                    return "05";
                case CharacterType.OL :
                    return "06";
                case CharacterType.Taiku :
                    return "07";
                case CharacterType.Visual :
                    return "08";
                case CharacterType.Intell :
                    return "09";
                case CharacterType.Business :
                    return "10";
                case CharacterType.Boss :
                    return "11";
                case CharacterType.Healing :
                    return "12";
                case CharacterType.Actor :
                    return "13";
                case CharacterType.Aniki :
                    return "14";
            }
        }
    }

}
