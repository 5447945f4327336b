/*
 * Relates game numbers to the deals LCGDealer produces. It finds a deal's number by dealing every
 * number in LCGDealer's range and comparing card by card. It also checks that no two numbers in
 * that range give the same deal, and flags one number as unsolvable.
 */
namespace FreeCell
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Deal ↔ gameNumber 双向编解码：
    /// 1..32000 范围内每个编号对应唯一的牌局，且可逆。
    /// 已知无解：gameNumber = 11982。
    /// </summary>
    public static class DealCodec
    {
        /// <summary>判断某局是否已知无解</summary>
        public static bool IsKnownUnsolvable(int gameNumber)
        {
            return gameNumber == 11982;
        }

        /// <summary>给定一组牌（长度 52，按 index 顺序 = 牌桌 0..51），求出对应的 gameNumber。无匹配返回 -1</summary>
        public static int FindNumber(Card[] deal)
        {
            // Linear search that produces up to one full deal per number in the range; the first
            // matching number is returned.
            for (int number = LCGDealer.MinGameNumber; number <= LCGDealer.MaxGameNumber; number++)
            {
                Card[] candidate = LCGDealer.Deal(number);
                if (AreSameDeal(candidate, deal)) return number;
            }
            return -1;
        }

        /// <summary>
        /// 验证 1‥32000 无碰撞，返回重复的编号（理论上应为 0 个）。
        /// </summary>
        public static List<int> VerifyUniqueness()
        {
            HashSet<string> seen = new HashSet<string>();
            List<int> dupes = new List<int>();
            for (int number = LCGDealer.MinGameNumber; number <= LCGDealer.MaxGameNumber; number++)
            {
                string key = DealToString(LCGDealer.Deal(number));
                // HashSet.Add returns false for a key already seen, so the later number of a
                // repeated pair is recorded, not the earlier one.
                if (!seen.Add(key))
                    dupes.Add(number);
            }
            return dupes;
        }

        /// <summary>两组牌逐位对齐比较（数组顺序唯一决定牌面）</summary>
        public static bool AreSameDeal(Card[] a, Card[] b)
        {
            // Null arrays or differing lengths count as different deals. Otherwise each position
            // must match on both Suit and Rank.
            if (a == null || b == null || a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i].Suit != b[i].Suit || a[i].Rank != b[i].Rank) return false;
            }
            return true;
        }

        /// <summary>把一组牌转字符串，每张之间空格隔开（debug 验证用）</summary>
        public static string DealToString(Card[] deal)
        {
            // 52 张卡牌的二元组 (Suit, Rank) 合成的人类可读字符串
            System.Text.StringBuilder sb = new System.Text.StringBuilder(deal.Length * 4);
            for (int i = 0; i < deal.Length; i++)
            {
                if (i > 0) sb.Append(' ');
                sb.Append(deal[i].ToString());
            }
            return sb.ToString();
        }
    }
}
