/*
 * Judges a hand from per-id tile counts. isHuoLiao computes the shanten of the whole hand and, for
 * a hand of TEHAI_MAX or more tiles, the shanten left after dropping one copy of each held id. It
 * stores these in static fields that isTenpai, minSyantenNum and isSutePai read, so those three
 * describe only the latest isHuoLiao call. isShantenDown computes the same figures for its own
 * hand without touching them. Each shanten is the least of three counters, and the normal form
 * uses a depth-first search whose running minimum is kept in sBest.
 */
using System;

namespace Selnolix.Mahjong
{
    /// <summary>
    /// 和了(フーリャオ)と向聴数の判定.
    /// isHuoLiao が手牌を調べて結果を保持し, isTenpai / minSyantenNum / isSutePai はその結果を返す.
    /// 向聴数は 0 が聴牌, -1 が和了形. 通常形・七対子・国士無双のうち最も小さい値を採る.
    /// </summary>
    public static class JudgeHuoLiao
    {
        /// <summary>
        /// 牌IDごとの, その牌を1枚捨てた後の向聴数. 手牌に無い牌は NOT_HELD.
        /// </summary>
        static int[] sSuteSyanten = new int[JanPai.TYPE_MAX];

        /// <summary>
        /// 最後に調べた手牌で, 1枚捨てた後に取れる最小の向聴数(14枚未満ならその手牌の向聴数).
        /// </summary>
        static int sMinSyanten = 8;

        static bool sHuoLiao = false;

        /// <summary>
        /// This marker is above every value syanten returns, which is at most 8, the normal form's
        /// starting value.
        /// </summary>
        const int NOT_HELD = 99;

        // 探索中の最小値
        static int sBest;

        /// <summary>
        /// 手牌が和了形かどうかを判定し, 捨て牌ごとの向聴数を記録する.
        /// </summary>
        public static bool isHuoLiao(Pai[] pais)
        {
            int[] count = toCount(pais);
            int tileCount = total(count);

            for (int i = 0; i < JanPai.TYPE_MAX; i++)
            {
                // The reset comes first so that ids held in an earlier call do not keep stale
                // entries.
                sSuteSyanten[i] = NOT_HELD;
            }

            if (tileCount < JanPai.TEHAI_MAX)
            {
                // ツモ前の手牌: その手牌の向聴数
                sHuoLiao = false;
                sMinSyanten = syanten(count);
                for (int i = 0; i < JanPai.TYPE_MAX; i++)
                {
                    if (0 < count[i])
                    {
                        // Every held id gets the whole hand's shanten, so for a short hand
                        // isSutePai answers whether the hand itself is tenpai.
                        sSuteSyanten[i] = sMinSyanten;
                    }
                }
                return false;
            }

            sHuoLiao = (syanten(count) < 0);
            sMinSyanten = NOT_HELD;
            for (int i = 0; i < JanPai.TYPE_MAX; i++)
            {
                if (0 < count[i])
                {
                    // Dropping and restoring one copy tries each distinct id once rather than each
                    // tile; for example, three copies of one id are checked once.
                    count[i]--;
                    sSuteSyanten[i] = syanten(count);
                    count[i]++;
                    if (sSuteSyanten[i] < sMinSyanten)
                    {
                        sMinSyanten = sSuteSyanten[i];
                    }
                }
            }
            return sHuoLiao;
        }

        /// <summary>
        /// 最後に調べた手牌が, 1枚捨てて聴牌になるかどうか.
        /// </summary>
        public static bool isTenpai()
        {
            return sMinSyanten <= 0;
        }

        /// <summary>
        /// 最後に調べた手牌の最小向聴数(0:聴牌).
        /// </summary>
        public static int minSyantenNum()
        {
            return sMinSyanten;
        }

        /// <summary>
        /// 最後に調べた手牌から pai_id を捨てて聴牌が残るかどうか.
        /// 和了形からはどの牌を捨てても聴牌が残る.
        /// </summary>
        public static bool isSutePai(int pai_id, bool huoLiao)
        {
            if (pai_id < 0 || JanPai.TYPE_MAX <= pai_id || sSuteSyanten[pai_id] == NOT_HELD)
            {
                return false;
            }
            // Both flags must be true: the caller's flag alone does not make a hand that is not
            // complete answer true.
            if (huoLiao && sHuoLiao)
            {
                return true;
            }
            return sSuteSyanten[pai_id] <= 0;
        }

        /// <summary>
        /// 手牌(14枚)の向聴数が shanten より下がるかどうか. 保持している判定結果は変えない.
        /// </summary>
        public static bool isShantenDown(Pai[] pais, int shanten)
        {
            int[] count = toCount(pais);
            int now = syanten(count);
            // A complete hand (now is -1) is compared as it stands; otherwise the best single
            // discard is used, as in isHuoLiao.
            if (JanPai.TEHAI_MAX <= total(count) && 0 <= now)
            {
                // 14枚で和了形でなければ, 1枚捨てた後の向聴数で比べる
                now = NOT_HELD;
                for (int i = 0; i < JanPai.TYPE_MAX; i++)
                {
                    if (0 < count[i])
                    {
                        count[i]--;
                        now = Math.Min(now, syanten(count));
                        count[i]++;
                    }
                }
            }
            return now < shanten;
        }

        static int[] toCount(Pai[] pais)
        {
            int[] count = new int[JanPai.TYPE_MAX];
            // A null hand counts as empty: syanten then gives 8, and no id counts as held.
            if (pais == null)
            {
                return count;
            }
            foreach (Pai pai in pais)
            {
                if (pai == null)
                {
                    continue;
                }
                int id = (int)pai.mPaiId;
                // BLANK は数えない
                if (0 <= id && id < JanPai.TYPE_MAX)
                {
                    count[id]++;
                }
            }
            return count;
        }

        static int total(int[] count)
        {
            int sum = 0;
            foreach (int n in count)
            {
                sum += n;
            }
            return sum;
        }

        /// <summary>
        /// 通常形・七対子・国士無双の最小向聴数.
        /// </summary>
        static int syanten(int[] count)
        {
            int result = normalSyanten(count);
            result = Math.Min(result, chitoiSyanten(count));
            result = Math.Min(result, kokusiSyanten(count));
            return result;
        }

        /// <summary>
        /// The count is six minus pairs, plus the number of distinct ids short of seven; four
        /// copies of one id give one pair and one id. Example: five pairs and three singles give 6
        /// - 5 + 0 = 1.
        /// </summary>
        static int chitoiSyanten(int[] count)
        {
            int pair = 0;
            int kind = 0;
            for (int i = 0; i < JanPai.TYPE_MAX; i++)
            {
                if (0 < count[i])
                {
                    kind++;
                    if (2 <= count[i])
                    {
                        pair++;
                    }
                }
            }
            // 同じ牌4枚は2対子として扱わない
            return 6 - pair + Math.Max(0, 7 - kind);
        }

        static int kokusiSyanten(int[] count)
        {
            int[] yaochu = { 0, 8, 9, 17, 18, 26, 27, 28, 29, 30, 31, 32, 33 };
            int kind = 0;
            bool pair = false;
            foreach (int id in yaochu)
            {
                if (0 < count[id])
                {
                    kind++;
                    if (2 <= count[id])
                    {
                        pair = true;
                    }
                }
            }
            // The count is thirteen minus the yaochu ids held, one less again if any of them is
            // doubled; all thirteen plus a pair give -1.
            return 13 - kind - (pair ? 1 : 0);
        }

        static int normalSyanten(int[] count)
        {
            int[] work = (int[])count.Clone();
            // sBest is shared static state and is reset for each count; 8 is the value of a hand
            // with no blocks at all.
            sBest = 8;
            search(work, 0, 0, 0, 0);
            // 雀頭を決めてから探す
            for (int i = 0; i < JanPai.TYPE_MAX; i++)
            {
                // Each id holding a pair is also tried as the head, on top of the plain search,
                // where pairs count only as partial blocks.
                if (2 <= work[i])
                {
                    work[i] -= 2;
                    search(work, 0, 0, 0, 1);
                    work[i] += 2;
                }
            }
            return sBest;
        }

        /// <summary>
        /// 面子(刻子・順子)と塔子(対子・両面/辺張・嵌張)を取り出して向聴数 8-2*面子-塔子-雀頭 の最小を探す.
        /// 面子と塔子の合計は4まで.
        /// </summary>
        static void search(int[] c, int i, int mentsu, int taatsu, int head)
        {
            while (i < JanPai.TYPE_MAX && c[i] == 0)
            {
                i++;
            }
            if (JanPai.TYPE_MAX <= i)
            {
                // Only four blocks count, so partial blocks are capped at 4 minus the complete
                // sets.
                int t = Math.Min(taatsu, 4 - mentsu);
                // Example: three sets, two partial blocks and a head give t = 1 and 8 - 6 - 1 - 1
                // = 0 (tenpai); four sets and a head give -1.
                int s = 8 - mentsu * 2 - t - head;
                if (s < sBest)
                {
                    sBest = s;
                }
                return;
            }

            // Ids from 27 up form only triplets and pairs; pos is the place within a suit of nine,
            // and the pos limits keep i + 1 and i + 2 inside that suit.
            bool suit = i < 27;
            int pos = i % 9;

            // 刻子
            if (3 <= c[i])
            {
                c[i] -= 3;
                // The search stays at i because this id may still hold copies for another block.
                search(c, i, mentsu + 1, taatsu, head);
                c[i] += 3;
            }
            // 順子
            if (suit && pos <= 6 && 0 < c[i + 1] && 0 < c[i + 2])
            {
                c[i]--; c[i + 1]--; c[i + 2]--;
                search(c, i, mentsu + 1, taatsu, head);
                c[i]++; c[i + 1]++; c[i + 2]++;
            }
            // 対子
            if (2 <= c[i])
            {
                c[i] -= 2;
                search(c, i, mentsu, taatsu + 1, head);
                c[i] += 2;
            }
            // 両面・辺張
            if (suit && pos <= 7 && 0 < c[i + 1])
            {
                c[i]--; c[i + 1]--;
                search(c, i, mentsu, taatsu + 1, head);
                c[i]++; c[i + 1]++;
            }
            // 嵌張
            if (suit && pos <= 6 && 0 < c[i + 2])
            {
                c[i]--; c[i + 2]--;
                search(c, i, mentsu, taatsu + 1, head);
                c[i]++; c[i + 2]++;
            }
            // 孤立牌として外す
            c[i]--;
            // This branch always runs and removes one tile, so every call path ends once all
            // counts reach zero.
            search(c, i, mentsu, taatsu, head);
            c[i]++;
        }
    }
}
