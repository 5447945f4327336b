/*
 * Logs expected and actual MoveValidator results at start-up. It first checks two moves on deal
 * 11982. It then builds a tableau by hand with one empty column to test the run size limit with
 * four free cells and with none. Last, it checks free-cell and foundation rules on separate
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FreeCell
{
    public class MoveValidatorTest : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("===== MoveValidator 验证 =====");

            Tableau t1 = new Tableau(LCGDealer.Deal(11982));

            // Four fresh, empty free cells.
            FreeCell[] cells = MakeCells();

            // Column index 6 has six cards, so position 5 is its last card, moved onto column
            // index 7. The log text names the cards expected there in deal 11982.
            bool a = MoveValidator.CanMoveColumnToColumn(t1, cells, 6, 5, 7);
            Debug.Log("♣4(列7底)→♥5(列8底): " + a + " (期望True)");

            // Column index 3 has seven cards, so position 6 is its last card.
            bool b = MoveValidator.CanMoveColumnToColumn(t1, cells, 3, 6, 1);
            Debug.Log("♠3(列4底)→♦8(列2底): " + b + " (期望False)");

            // f=4,e=1: 上限(1+4)*2=10; f=0,e=1: 上限(1+0)*2=2
            List<Card>[] lists = new List<Card>[8];
            // Column 0 holds K and Q, then the run ♠8 ♥7 ♠6 ♥5 from position 2, which fits on ♥9
            // in column 1. Column 6 is the only empty column.
            lists[0] = new List<Card>();
            lists[0].Add(new Card(Suit.Spades, 13));
            lists[0].Add(new Card(Suit.Hearts, 12));
            lists[0].Add(new Card(Suit.Spades, 8));
            lists[0].Add(new Card(Suit.Hearts, 7));
            lists[0].Add(new Card(Suit.Spades, 6));
            lists[0].Add(new Card(Suit.Hearts, 5));
            lists[1] = new List<Card>();
            lists[1].Add(new Card(Suit.Hearts, 9));
            lists[2] = new List<Card>();
            lists[2].Add(new Card(Suit.Clubs, 13));
            lists[3] = new List<Card>();
            lists[3].Add(new Card(Suit.Clubs, 12));
            lists[4] = new List<Card>();
            lists[4].Add(new Card(Suit.Diamonds, 11));
            lists[5] = new List<Card>();
            lists[5].Add(new Card(Suit.Diamonds, 10));
            lists[6] = new List<Card>();
            lists[7] = new List<Card>();
            lists[7].Add(new Card(Suit.Diamonds, 9));
            Tableau t = new Tableau(lists);

            FreeCell[] fourEmptyCells = MakeCells();
            FreeCell[] noEmptyCells = MakeCells();
            // Filling the cells with ♣2 to ♣5 leaves no empty cell.
            for (int i = 0; i < 4; i++) noEmptyCells[i].TryAdd(new Card(Suit.Clubs, 2 + i));

            // Moves a run of 4 onto column 1; column 6 is the one other empty column, so the limit
            // is (1+4)*2 = 10.
            bool c = MoveValidator.CanMoveColumnToColumn(t, fourEmptyCells, 0, 2, 1);
            Debug.Log("f=4,e=1 拖4张到♥9: " + c + " (期望True，上限10)");

            // The same move with no empty cells has a limit of (1+0)*2 = 2, below 4.
            bool d = MoveValidator.CanMoveColumnToColumn(t, noEmptyCells, 0, 2, 1);
            Debug.Log("f=0,e=1 拖4张到♥9: " + d + " (期望False，上限2)");

            // Column 6 is now the target and is not counted, so e = 0 and the limit is (1+0)*1 =
            // 1.
            bool e2 = MoveValidator.CanMoveColumnToColumn(t, noEmptyCells, 0, 2, 6);
            Debug.Log("f=0 拖4张到空列: " + e2 + " (期望False，上限1)");

            // With four empty cells and e = 0, the limit is 5, which allows 4.
            bool f = MoveValidator.CanMoveColumnToColumn(t, fourEmptyCells, 0, 2, 6);
            Debug.Log("f=4 拖4张到空列: " + f + " (期望True，上限5)");

            // Position 5 is only ♥5, a run of 1, which fits the limit of 1.
            bool g = MoveValidator.CanMoveColumnToColumn(t, noEmptyCells, 0, 5, 6);
            Debug.Log("f=0 单张♥5到空列: " + g + " (期望True)");

            // From position 0 the cards K, Q, 8 are not a run, so IsValidRun rejects the move
            // before any size check.
            bool h = MoveValidator.CanMoveColumnToColumn(t, fourEmptyCells, 0, 0, 1);
            Debug.Log("从列顶拖整列(K,Q,8...内部不合法): " + h + " (期望False)");

            // ---- 空当格相关 ----
            FreeCell emptyCell = new FreeCell();
            FreeCell occupied = new FreeCell();
            // 列→空当格: 空格✅、满格❌
            Debug.Log("列→空当格(空格): " + MoveValidator.CanMoveColumnToFree(emptyCell) + " (期望True)");
            occupied.TryAdd(new Card(Suit.Spades, 2));
            Debug.Log("列→空当格(满格): " + MoveValidator.CanMoveColumnToFree(occupied) + " (期望False)");

            FreeCell fc = new FreeCell();
            fc.TryAdd(new Card(Suit.Spades, 3)); // ♠3
            // 空当格→列: ♠3可接♥4
            List<Card> cl1 = new List<Card>(); cl1.Add(new Card(Suit.Hearts, 4));
            Column targetColumn = new Column(cl1);
            Debug.Log("♠3(空当格)→♥4: " + MoveValidator.CanMoveFreeToColumn(fc, targetColumn) + " (期望True)");
            FreeCell empty2 = new FreeCell();
            Debug.Log("空格→♥4: " + MoveValidator.CanMoveFreeToColumn(empty2, targetColumn) + " (期望False)");

            Foundation hFound = new Foundation(Suit.Hearts);
            List<Card> cl2 = new List<Card>(); cl2.Add(new Card(Suit.Hearts, 1));
            Column aHearts = new Column(cl2);
            Debug.Log("♥A→空♥堆: " + MoveValidator.CanMoveColumnToFoundation(aHearts, hFound) + " (期望True)");
            // Once ♥A is on the pile, ♥2 should be accepted and ♥4 rejected.
            hFound.TryAdd(new Card(Suit.Hearts, 1));
            List<Card> cl3 = new List<Card>(); cl3.Add(new Card(Suit.Hearts, 2));
            Column twoHearts = new Column(cl3);
            Debug.Log("♥2→♥A堆: " + MoveValidator.CanMoveColumnToFoundation(twoHearts, hFound) + " (期望True)");
            List<Card> cl4 = new List<Card>(); cl4.Add(new Card(Suit.Hearts, 4));
            Column fourHearts = new Column(cl4);
            Debug.Log("♥4→♥A堆: " + MoveValidator.CanMoveColumnToFoundation(fourHearts, hFound) + " (期望False)");

            Foundation sFound = new Foundation(Suit.Spades);
            sFound.TryAdd(new Card(Suit.Spades, 1));
            FreeCell sCell = new FreeCell();
            sCell.TryAdd(new Card(Suit.Spades, 2));
            Debug.Log("♠2(空当格)→♠A堆: " + MoveValidator.CanMoveFreeToFoundation(sCell, sFound) + " (期望True)");

            FreeCell fcB = new FreeCell();     // 空空当格
            // fc still holds ♠3, so moving it to the empty fcB passes; occupied holds ♠2, so that
            // move fails.
            Debug.Log("空当格→空当格(目标空): " + MoveValidator.CanMoveFreeToFree(fc, fcB) + " (期望True)");
            Debug.Log("空当格→空当格(目标满): " + MoveValidator.CanMoveFreeToFree(fc, occupied) + " (期望False)");

            Debug.Log("===== 验证完成 =====");
        }

        /// <summary>
        /// Each call returns four new empty cells, so separate checks never share cell objects.
        /// </summary>
        static FreeCell[] MakeCells()
        {
            FreeCell[] cells = new FreeCell[4];
            for (int i = 0; i < 4; i++)
            {
                cells[i] = new FreeCell();
            }
            return cells;
        }
    }
}
