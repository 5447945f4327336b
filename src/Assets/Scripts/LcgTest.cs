/*
 * Logs a start-up check of the dealer. It compares game 1's first card with an expected ♦J and
 * prints the columns of game 11982. It then round-trips five sample numbers through
 * DealCodec.FindNumber and runs DealCodec.VerifyUniqueness, treating an empty result as every deal
 * being distinct.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FreeCell
{
    public class LcgTest : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("===== LCG 发牌 + 双向映射验证 =====");
            Card[] c1 = LCGDealer.Deal(1);
            bool f1 = c1[0].Suit == Suit.Diamonds && c1[0].Rank == 11;
            Debug.Log("局#1 第一张: " + c1[0] + " (期望 ♦J) → " + (f1 ? "✅ PASS" : "❌ FAIL"));
            List<Card>[] cols = LCGDealer.DealToColumns(11982);
            for (int c = 0; c < 8; c++)
            {
                string line = "列" + (c + 1) + " (" + cols[c].Count + "张): ";
                foreach (Card card in cols[c]) line += card.ToString() + " ";
                Debug.Log(line);
            }
            int[] testNumbers = { 1, 42, 1000, 11982, 32000 };
            foreach (int n in testNumbers)
            {
                Card[] deal = LCGDealer.Deal(n);
                int found = DealCodec.FindNumber(deal);
                Debug.Log("Round-trip #" + n + " → 找回 " + found + " → " + (found == n ? "✅ PASS" : "❌ FAIL"));
            }
            // Any duplicate numbers returned are listed in the failure message.
            List<int> dupes = DealCodec.VerifyUniqueness();
            Debug.Log(dupes.Count == 0
                ? "32000局全量去重: 0个重复 → 码↔牌局一一对应 ✅ PASS"
                : "发现重复: " + string.Join(",", dupes) + " ❌ FAIL");
            Debug.Log("===== 验证完成 =====");
        }
    }
}
