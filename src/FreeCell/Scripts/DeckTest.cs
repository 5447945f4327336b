/*
 * Runs once in Start while the component is active in Play mode. It builds a Deck and logs it card
 * by card. It then logs PASS/FAIL lines for the total, per-suit and per-rank counts, the red/black
 * split, and the first and last card.
 */
using UnityEngine;

namespace FreeCell
{
    /// <summary>
    /// 牌序验证器。
    ///
    /// 使用方法：
    ///   挂载到任意 GameObject，Play 模式会打印整副牌的同时输出校验结果。
    ///   约定顺序：52 张牌按数组顺序排列，交错顺序 = 「梅花→方片→红心→黑桃」。
    /// </summary>
    public class DeckTest : MonoBehaviour
    {
        private void Start()
        {
            Debug.Log("===== FreeCell Deck 数据验证（微软牌序）=====\n");

            Deck deck = new Deck();

            // 打印整副牌，方便对照牌序
            Debug.Log(deck.ToString());

            Debug.Log("----- 逐张遍历（真实存储顺序）-----");
            for (int i = 0; i < deck.Count; i++)
            {
                Card card = deck[i];
                Debug.Log(string.Format("[{0,2}] {1} | 花色={2} 点数={3} 颜色={4}",
                    i, card, card.Suit, card.Rank, card.IsRed ? "红" : "黑"));
            }

            Debug.Log("----- 校验 -----");
            Debug.Log($"牌数 = {deck.Count} (期望52) → {(deck.Count == 52 ? "✅ PASS" : "❌ FAIL")}");

            // Each suit is expected to have 13 cards, counted through GetSuitCards filtering the
            // whole deck.
            Suit[] suits = { Suit.Spades, Suit.Hearts, Suit.Diamonds, Suit.Clubs };
            foreach (Suit suit in suits)
            {
                int c = deck.GetSuitCards(suit).Count;
                Debug.Log($"{suit} 牌数 = {c} (期望13) → {(c == 13 ? "✅ PASS" : "❌ FAIL")}");
            }
            // Each rank scans all cards, so this makes 13 passes over 52 cards; a full deck has
            // exactly 4 cards of every rank.
            for (int r = 1; r <= 13; r++)
            {
                int c = 0;
                foreach (Card card in deck.GetAllCards())
                    if (card.Rank == r) c++;
                Debug.Log($"点数{r} 张数 = {c} (期望4) → {(c == 4 ? "✅ PASS" : "❌ FAIL")}");
            }

            int red = 0, black = 0;
            foreach (Card card in deck.GetAllCards())
            {
                if (card.IsRed) red++; else black++;
            }
            Debug.Log($"红色牌 = {red} (期望26) → {(red == 26 ? "✅ PASS" : "❌ FAIL")}");
            Debug.Log($"黑色牌 = {black} (期望26) → {(black == 26 ? "✅ PASS" : "❌ FAIL")}");

            // 首尾：第一张 ♣A（梅花A），最后一张 ♠K（黑桃K）
            Card first = deck[0];
            // Index 51 is read directly, so a deck shorter than 52 cards would throw here rather
            // than log FAIL.
            Card last = deck[51];
            Debug.Log($"第一张: {first} (期望 ♣A) → {(first.Suit == Suit.Clubs && first.Rank == 1 ? "✅ PASS" : "❌ FAIL")}");
            Debug.Log($"最后一张: {last} (期望 ♠K) → {(last.Suit == Suit.Spades && last.Rank == 13 ? "✅ PASS" : "❌ FAIL")}");

            Debug.Log("\n===== 验证完成 =====");
        }
    }
}
