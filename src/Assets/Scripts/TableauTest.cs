/*
 * Logs start-up checks of Tableau and Column. It checks the column sizes of deal 11982, run
 * validity and placement, and cuts a run from one hand-built column and adds it to another.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FreeCell
{
    public class TableauTest : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("===== Column / Tableau 验证 =====");
            Card[] cards = LCGDealer.Deal(11982);
            Tableau t = new Tableau(cards);
            Debug.Log(t.ToDebugString());
            bool allOk = true;
            for (int i = 0; i < 8; i++)
            {
                // 52 cards spread over 8 columns: 52 = 6*8 + 4, so columns 1-4 get 7 cards and
                // columns 5-8 get 6.
                int expected = (i < 4) ? 7 : 6;
                int actual = t.GetColumn(i).Count();
                if (actual != expected) allOk = false;
                Debug.Log("列" + (i + 1) + " 张数 = " + actual
                          + " (期望" + expected + ")");
            }
            Debug.Log("张数校验: " + (allOk ? "✅ PASS" : "❌ FAIL"));
            List<Card> colA = new List<Card>();
            colA.Add(new Card(Suit.Spades, 10));
            colA.Add(new Card(Suit.Hearts, 9));
            colA.Add(new Card(Suit.Spades, 8));
            Column columnA = new Column(colA);

            List<Card> colB = new List<Card>();
            colB.Add(new Card(Suit.Hearts, 7));
            colB.Add(new Card(Suit.Spades, 6));
            colB.Add(new Card(Suit.Hearts, 5));
            Column columnB = new Column(colB);

            Debug.Log("移动段内部合法: " + columnB.IsValidRun(0) + " (期望True)");

            // ♥7 is the top of columnB's run and must fit on ♠8, the last card of columnA.
            Debug.Log("♥7 能接 ♠8: " + columnA.CanPlaceOn(columnB.At(0)) + " (期望True)");
            Debug.Log("♠10 能接 ♠8: " + columnA.CanPlaceOn(new Card(Suit.Spades, 10)) + " (期望False)");

            Column emptyCol = new Column(new List<Card>());
            Debug.Log("♠K 能接空列: " + emptyCol.CanPlaceOn(new Card(Suit.Spades, 13)) + " (期望True)");

            // Cutting from 0 takes all of columnB, so after AddRun columnA holds six cards and
            // columnB is empty.
            List<Card> run = columnB.CutRun(0);
            columnA.AddRun(run);
            Debug.Log("移动后目标列: " + columnA.ToDebugString());
            Debug.Log("(期望: ♠10 ♥9 ♠8 ♥7 ♠6 ♥5 )");
            Debug.Log("移动后源列: " + columnB.ToDebugString() + "(期望空)");

            List<Card> colC = new List<Card>();
            colC.Add(new Card(Suit.Spades, 10));
            colC.Add(new Card(Suit.Hearts, 9));  // 红
            colC.Add(new Card(Suit.Hearts, 8));  // 红，违规
            Column illegal = new Column(colC);
            // ♥9 followed by ♥8 breaks the run, so validity from position 0 must be false.
            Debug.Log("非法段检测: " + illegal.IsValidRun(0) + " (期望False)");
            Debug.Log("===== 验证完成 =====");
        }
    }
}
