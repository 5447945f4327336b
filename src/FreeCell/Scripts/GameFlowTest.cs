/*
 * Builds game states by hand in Start and logs each result next to its expected value. The cases
 * cover deal #1, column moves with undo, automatic moves to foundations, a forced deadlock, free
 * cell moves, a four-card run move and a finished board. Each case uses its own GameState, filled
 * through BuildFoundation and FreeCell.TryAdd, before calling MoveValidator, MoveExecutor,
 * AutoPlay, UndoManager or DeadlockDetector. Nothing is asserted; the logged values are compared
 * by eye with the expectations in parentheses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FreeCell
{
    /// <summary>
    /// 流程验证器。用自定义起始局面直接造 GameState，
    /// 逐项校验：选牌移牌 / 死局 / 基础堆判定 / A/2 / 空当格 / 4张超级移动 / 撤销。
    /// 挂任意 GameObject，Play 模式看日志。
    /// </summary>
    public class GameFlowTest : MonoBehaviour
    {
        private void Start()
        {
            Debug.Log("===== GameState / 撤销 / 自动弹牌 / 死局 验证 =====");

            // ---------- 1. 开局 #1：无胜、非死局、列1顶是 ♦J ----------
            GameState s1 = new GameState(1);
            Debug.Log($"开局#1: 胜={s1.IsWon()} (期望False) 死局={DeadlockDetector.IsDeadlocked(s1)} (期望False)");
            // At(0) is the first element of column 0's list, and it is compared with ♦J.
            Card top = s1.Tableau.GetColumn(0).At(0);
            bool topOk = top.Suit == Suit.Diamonds && top.Rank == 11;
            Debug.Log($"#1 列1列顶 = {top} (期望♦J) → {(topOk ? "✅ PASS" : "❌ FAIL")}");
            Debug.Log(s1.ToDebugString());

            // ---------- 2. 选牌移牌 ----------
            // 列1 = 单张 ♠5，列2 = 单张 ♥6 —— 交替色相邻，♠5 可垒到 ♥6 上
            List<Card>[] custom1 = new List<Card>[8];
            custom1[0] = new List<Card> { new Card(Suit.Spades, 5) };
            custom1[1] = new List<Card> { new Card(Suit.Hearts, 6) };
            for (int i = 2; i < 8; i++) custom1[i] = new List<Card>();
            GameState s2 = new GameState(99, custom1);

            bool canMove = MoveValidator.CanMoveColumnToColumn(s2.Tableau, s2.FreeCells, 0, 0, 1);
            Debug.Log($"♠5→♥6 合法: {canMove} (期望True)");

            UndoManager undo = new UndoManager();
            // The snapshot is taken before the move. Undo returns the restored state, so s2 is
            // reassigned to it.
            undo.Record(s2); // 录快照（移牌前）
            MoveExecutor.DoMoveColumnToColumn(s2.Tableau, 0, 0, 1);
            Debug.Log("移动后 列1: " + s2.Tableau.GetColumn(0).ToDebugString() + "(空) 列2: " + s2.Tableau.GetColumn(1).ToDebugString() + "(♥6 ♠5)");

            // 撤销
            s2 = undo.Undo();
            Debug.Log("撤销后 列1: " + s2.Tableau.GetColumn(0).ToDebugString() + "(♠5) 列2: " + s2.Tableau.GetColumn(1).ToDebugString() + "(♥6)");

            // ---------- 3. 自动弹牌（AutoPlay）----------
            // 列1 仅 ♥6，♠K 在列2
            List<Card>[] custom2 = new List<Card>[8];
            custom2[0] = new List<Card> { new Card(Suit.Hearts, 6) };
            custom2[1] = new List<Card> { new Card(Suit.Spades, 13) };
            for (int i = 2; i < 8; i++) custom2[i] = new List<Card>();
            GameState s3 = new GameState(100, custom2);

            // ♠堆为空时 ♥6 不安全：弹牌数应为 0
            BuildFoundation(s3, Suit.Hearts, 5);
            BuildFoundation(s3, Suit.Clubs, 5);
            // Hearts and Clubs stand at 5 while Spades is empty. The test expects ♥6 to stay put
            // now and to go home once Spades also reaches 5.
            int played = AutoPlay.PlayAllSafeCards(s3);
            Debug.Log($"♠5未归位时弹牌数: {played} (期望0)");

            // 黑堆都到5：弹♥6
            BuildFoundation(s3, Suit.Spades, 5);
            played = AutoPlay.PlayAllSafeCards(s3);
            Debug.Log($"黑5都归位后弹牌数: {played} (期望1)");
            Debug.Log("♥堆: " + s3.GetFoundation(Suit.Hearts).ToDebugString() + "(应到6)");
            Debug.Log("列1: " + s3.Tableau.GetColumn(0).ToDebugString() + "(应空)");

            // ---------- 4. A/2 特例（♥A / ♦2）----------
            // 列1 = ♥A、列2 = ♦2：♥堆到A
            List<Card>[] custom3 = new List<Card>[8];
            custom3[0] = new List<Card> { new Card(Suit.Hearts, 1) };
            custom3[1] = new List<Card> { new Card(Suit.Diamonds, 2) };
            for (int i = 2; i < 8; i++) custom3[i] = new List<Card>();
            GameState s4 = new GameState(101, custom3);
            // Diamonds already has its ace, so both ♥A and ♦2 are expected to move, for a count of
            // 2.
            BuildFoundation(s4, Suit.Diamonds, 1); // ♦A 已归位
            int playedA2 = AutoPlay.PlayAllSafeCards(s4);
            Debug.Log($"A/2特例弹牌数: {playedA2} (期望2：♥A和♦2都弹)");
            Debug.Log("♥堆: " + s4.GetFoundation(Suit.Hearts).ToDebugString() + "(A)");
            Debug.Log("♦堆: " + s4.GetFoundation(Suit.Diamonds).ToDebugString() + "(A 2)");

            // ---------- 5. 人为死局 ----------
            // 八列全是黑牌，互相无法垒叠
            List<Card>[] custom4 = new List<Card>[8];
            // All eight column cards are black, so none can go onto another. With every foundation
            // empty, none of them, nor the spades later placed in free cells, can go home.
            custom4[0] = new List<Card> { new Card(Suit.Spades, 2) };
            custom4[1] = new List<Card> { new Card(Suit.Clubs, 2) };
            custom4[2] = new List<Card> { new Card(Suit.Spades, 4) };
            custom4[3] = new List<Card> { new Card(Suit.Clubs, 4) };
            custom4[4] = new List<Card> { new Card(Suit.Spades, 6) };
            custom4[5] = new List<Card> { new Card(Suit.Clubs, 6) };
            custom4[6] = new List<Card> { new Card(Suit.Spades, 8) };
            custom4[7] = new List<Card> { new Card(Suit.Clubs, 8) };
            GameState s5 = new GameState(102, custom4);

            // 放 ♠K 进空当格
            s5.FreeCells[0].TryAdd(new Card(Suit.Spades, 13));

            // 4 格全占（后面三格也放牌）
            s5.FreeCells[1].TryAdd(new Card(Suit.Spades, 12));
            s5.FreeCells[2].TryAdd(new Card(Suit.Spades, 11));
            s5.FreeCells[3].TryAdd(new Card(Suit.Spades, 10));

            // 死局判定：四格都满 + 列顶无法归位 → 死局
            bool deadlock4 = DeadlockDetector.IsDeadlocked(s5);
            // With all four free cells full, no column card has a cell to go to either, so the
            // expected answer is True.
            Debug.Log($"人为死局: 死局={deadlock4} (期望True)");

            // ---------- 6. 空当格来源的自动弹牌 ----------
            List<Card>[] custom5 = new List<Card>[8];
            for (int i = 0; i < 8; i++) custom5[i] = new List<Card>();
            GameState s6 = new GameState(104, custom5);
            // Columns are empty and Hearts, Spades and Clubs stand at 2. That leaves ♥3 in a free
            // cell as the only card expected to go home.
            BuildFoundation(s6, Suit.Hearts, 2);
            BuildFoundation(s6, Suit.Spades, 2);
            BuildFoundation(s6, Suit.Clubs, 2);

            // 空当放 ♥3
            s6.FreeCells[0].TryAdd(new Card(Suit.Hearts, 3));

            int playedFromCell = AutoPlay.PlayAllSafeCards(s6);
            Debug.Log($"空当格来源弹牌数: {playedFromCell} (期望1)");
            Debug.Log("♥堆: " + s6.GetFoundation(Suit.Hearts).ToDebugString() + "(A 2 3)");
            Debug.Log($"空当格0空: {s6.FreeCells[0].IsEmpty()} (期望True)");

            // ---------- 7. 空当格正例：♠5+空当格 → 列 或 空当格 ----------
            List<Card>[] custom6 = new List<Card>[8];
            for (int i = 0; i < 8; i++) custom6[i] = new List<Card>();
            custom6[0] = new List<Card> { new Card(Suit.Hearts, 6) };
            GameState s7 = new GameState(105, custom6);

            s7.FreeCells[0].TryAdd(new Card(Suit.Spades, 5));

            // ♠5 is black and one rank below the red ♥6, so the move is expected to pass; the
            // executor runs whatever the result.
            bool canF2C = MoveValidator.CanMoveFreeToColumn(s7.FreeCells[0], s7.Tableau.GetColumn(0));
            MoveExecutor.DoMoveFreeToColumn(s7.FreeCells[0], s7.Tableau.GetColumn(0));
            Debug.Log($"♠5空当格→♥6列: 合法={canF2C}(期望True) 列1={s7.Tableau.GetColumn(0).ToDebugString()}(♥6 ♠5) 格0空={s7.FreeCells[0].IsEmpty()}(期望True)");

            // After the first move cell 0 is empty again, so ♣2 can be added there and then moved
            // to the empty cell 1.
            s7.FreeCells[0].TryAdd(new Card(Suit.Clubs, 2));
            bool canF2F = MoveValidator.CanMoveFreeToFree(s7.FreeCells[0], s7.FreeCells[1]);
            MoveExecutor.DoMoveFreeToFree(s7.FreeCells[0], s7.FreeCells[1]);
            Debug.Log($"空当格互移: 合法={canF2F}(期望True) 格0空={s7.FreeCells[0].IsEmpty()}(期望True) 格1={s7.FreeCells[1].Peek()}(期望♣2)");

            // ---------- 8. 4张超级移动（从下标2起移4张） ----------
            List<Card>[] custom7 = new List<Card>[8];
            custom7[0] = new List<Card> {
                new Card(Suit.Spades, 13), new Card(Suit.Hearts, 12), new Card(Suit.Spades, 8),
                new Card(Suit.Hearts, 7), new Card(Suit.Spades, 6), new Card(Suit.Hearts, 5)
            };
            custom7[1] = new List<Card> { new Card(Suit.Hearts, 9) };
            for (int i = 2; i < 8; i++) custom7[i] = new List<Card>();
            GameState s8 = new GameState(106, custom7);

            // From index 2 the run is ♠8 ♥7 ♠6 ♥5, which alternates in colour and falls by one. ♠8
            // is one rank below the red ♥9, and six empty columns and four empty free cells are
            // available.
            bool sup4 = MoveValidator.CanMoveColumnToColumn(s8.Tableau, s8.FreeCells, 0, 2, 1);
            Debug.Log($"4张超级移动→♥9: 合法={sup4} (期望True)");

            UndoManager undo2 = new UndoManager();
            undo2.Record(s8); // 录快照
            MoveExecutor.DoMoveColumnToColumn(s8.Tableau, 0, 2, 1);
            Debug.Log("执行后 源列: " + s8.Tableau.GetColumn(0).ToDebugString() + "(♠K ♥Q) 目标列: " + s8.Tableau.GetColumn(1).ToDebugString() + "(♥9 ♠8 ♥7 ♠6 ♥5)");
            s8 = undo2.Undo();
            // After undo the source column should again hold all six cards and the target only ♥9.
            Debug.Log($"撤销后 源列张数: {s8.Tableau.GetColumn(0).Count()}(期望6) 目标列: {s8.Tableau.GetColumn(1).ToDebugString()}(♥9)");

            // ---------- 9. 全满局面 ----------
            GameState sFull = new GameState(103, MakeEmptyColumns());
            // 四堆建到13
            for (int i = 0; i < 4; i++) BuildFoundation(sFull, (Suit)i, 13);
            // Each pile was built to 13 by casting 0..3 to Suit. The expected outcome is a win
            // that is not reported as a deadlock.
            Debug.Log($"全满局面: 胜={sFull.IsWon()} (期望True) 死局={DeadlockDetector.IsDeadlocked(sFull)} (期望False)");

            Debug.Log("===== 验证完成 =====");
        }

        /// <summary>把基础堆建到 toRank（依次加牌），用于自动弹牌测试搭前置</summary>
        private static void BuildFoundation(GameState state, Suit suit, int toRank)
        {
            // Adds ranks 1 to toRank in order, so a pile that already holds cards rejects the
            // early ranks and logs a warning for each one.
            Foundation f = state.GetFoundation(suit);
            for (int r = 1; r <= toRank; r++)
            {
                if (!f.TryAdd(new Card(suit, r)))
                    Debug.LogWarning($"建基础堆失败: {suit} {r}");
            }
        }

        private static List<Card>[] MakeEmptyColumns()
        {
            // Gives each of the eight columns its own empty list.
            List<Card>[] c = new List<Card>[8];
            for (int i = 0; i < 8; i++) c[i] = new List<Card>();
            return c;
        }
    }
}
