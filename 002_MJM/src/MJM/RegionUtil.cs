/*
 * Maps Region values to Japanese display names and groups the regions into areas.
 */
using System.Collections.Generic;


namespace MJM
{
    public static class RegionUtil
    {
        /// <summary>
        /// Undecided and Etc have names along with the listed prefectures. A Region value missing
        /// from this table cannot be looked up.
        /// </summary>
        private static Dictionary<Region, string> nameTable = new Dictionary<Region, string>()
        {
            { Region.Undecided, "未設定" },
			{ Region.Etc, "その他" },
            { Region.Hokkaido, "北海道" },
            { Region.Aomori, "青森" },
            { Region.Iwate, "岩手" },
            { Region.Akita, "秋田" },
            { Region.Miyagi, "宮城" },
            { Region.Yamagata, "山形" },
            { Region.Fukushima, "福島" },
            { Region.Ibaraki, "茨城" },
            { Region.Tochigi, "栃木" },
            { Region.Gunma, "群馬" },
            { Region.Saitama, "埼玉" },
            { Region.Chiba, "千葉" },
            { Region.Tokyo, "東京" },
            { Region.Kanagawa, "神奈川" },
            { Region.Niigata, "新潟" },
            { Region.Toyama, "富山" },
            { Region.Ishikawa, "石川" },
            { Region.Fukui, "福井" },
            { Region.Yamanashi, "山梨" },
            { Region.Nagano, "長野" },
            { Region.Gifu, "岐阜" },
            { Region.Shizuoka, "静岡" },
            { Region.Aichi, "愛知" },
            { Region.Mie, "三重" },
            { Region.Shiga, "滋賀" },
            { Region.Kyoto, "京都" },
            { Region.Osaka, "大阪" },
            { Region.Hyougo, "兵庫" },
            { Region.Nara, "奈良" },
            { Region.Wakayama, "和歌山" },
            { Region.Tottori, "鳥取" },
            { Region.Shimane, "島根" },
            { Region.Okayama, "岡山" },
            { Region.Hiroshima, "広島" },
            { Region.Yamaguchi, "山口" },
            { Region.Tokushima, "徳島" },
            { Region.Kagawa, "香川" },
            { Region.Ehime, "愛媛" },
            { Region.Kouchi, "高知" },
            { Region.Fukuoka, "福岡" },
            { Region.Saga, "佐賀" },
            { Region.Nagasaki, "長崎" },
            { Region.Kumamoto, "熊本" },
            { Region.Oita, "大分" },
            { Region.Miyazaki, "宮崎" },
            { Region.Kagoshima, "鹿児島" },
            { Region.Okinawa, "沖縄" },
        };

        /// <summary>
        /// Uses the dictionary indexer, so a region not in nameTable throws KeyNotFoundException
        /// instead of returning a default.
        /// </summary>
        public static string GetRegionStringJP(Region region)
        {
            return nameTable[region];
        }

        /// <summary>
        /// Groups regions by area. Undecided belongs to no group, Yamanashi is under Kanto, Nagano
        /// is under Hokuriku_Shinetsu and Okinawa is under Kyushyu. This is a public mutable field,
        /// so every caller shares the same dictionary and lists, and a change made anywhere is seen
        /// everywhere.
        /// </summary>
        public static Dictionary<RegionGroup, List<Region>> RegionList = new Dictionary<RegionGroup, List<Region>>()
        {
            { RegionGroup.Hokkaido_Tohoku , new List<Region>(){
                Region.Hokkaido,
                Region.Aomori, Region.Iwate, Region.Akita, Region.Miyagi, Region.Yamagata, Region.Fukushima
            }},
            { RegionGroup.Kanto, new List<Region>(){
                Region.Ibaraki, Region.Tochigi, Region.Gunma, Region.Saitama, Region.Chiba, Region.Tokyo, Region.Kanagawa, Region.Yamanashi,
            }},
            { RegionGroup.Hokuriku_Shinetsu, new List<Region>(){
                Region.Niigata, Region.Toyama, Region.Ishikawa, Region.Fukui, Region.Nagano,
            }},
            { RegionGroup.Tokai, new List<Region>(){
                Region.Gifu, Region.Shizuoka, Region.Aichi, Region.Mie
            }},
            { RegionGroup.Kinki, new List<Region>(){
                Region.Shiga, Region.Kyoto, Region.Osaka, Region.Hyougo, Region.Nara, Region.Wakayama,
            }},
            { RegionGroup.Chugoku_Shikoku, new List<Region>(){
                Region.Tottori, Region.Shimane, Region.Okayama, Region.Hiroshima, Region.Yamaguchi,
                Region.Tokushima, Region.Kagawa, Region.Ehime, Region.Kouchi
            }},
            { RegionGroup.Kyushyu, new List<Region>(){
                Region.Fukuoka, Region.Saga, Region.Nagasaki, Region.Kumamoto, Region.Oita, Region.Miyazaki, Region.Kagoshima, Region.Okinawa
            }},
			{ RegionGroup.Etc, new List<Region>(){
				Region.Etc
			}},
                
        };
    }
}
