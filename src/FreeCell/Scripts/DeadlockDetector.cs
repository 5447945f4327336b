/*
 * Decides whether a position has no legal move. For each non-empty column's last card and each
 * occupied free cell, it tries every destination through MoveValidator and returns false at the
 * first accepted move. A won position is reported as not deadlocked before any search, and true is
 * returned only after every candidate has been rejected.
 */
namespace FreeCell
{
    using UnityEngine;

    /// <summary>
    /// 死局检测。死局的定义是：所有 8+4 个来源（每列顶牌 + 4 个空当）
    /// 都没有任何一步合法移动目标。
    /// </summary>
    public static class DeadlockDetector
    {
        /// <summary>
        /// 当前局面是否已无任何合法落子。
        ///
        /// 胜局不算死局（胜利已经达成）。
        /// 只要有一步能移即为非死局，所以这里立刻返回 false。
        /// </summary>
        public static bool IsDeadlocked(GameState state)
        {
            // Checked first because a won board, with empty columns and free cells, would
            // otherwise skip every loop and reach true.
            if (state.IsWon()) return false;

            // 枚举 8 列 + 4 空当 所有可能的源
            // 源：某列的列顶（bottom）牌
            for (int c = 0; c < 8; c++)
            {
                Column col = state.Tableau.GetColumn(c);
                if (col.IsEmpty()) continue;
                Card top = col.Bottom();

                // (a) 列顶 → 另一列
                for (int toC = 0; toC < 8; toC++)
                {
                    if (toC == c) continue;
                    // Only the single last card is tried as the moving run, so longer runs are not
                    // part of this search.
                    int bottomIndex = col.Count() - 1;
                    if (MoveValidator.CanMoveColumnToColumn(state.Tableau, state.FreeCells, c, bottomIndex, toC))
                        return false;
                }
                // (b) 列顶 → 空当
                for (int fi = 0; fi < 4; fi++)
                {
                    // The check receives only the free cell, so its answer does not depend on
                    // which column is the source.
                    if (MoveValidator.CanMoveColumnToFree(state.FreeCells[fi]))
                        return false;
                }
                // (c) 列顶 → 基础堆
                Foundation f = state.GetFoundation(top.Suit);
                if (MoveValidator.CanMoveColumnToFoundation(col, f))
                    return false;
            }

            // 源：空当里的牌
            for (int fi = 0; fi < 4; fi++)
            {
                FreeCell cell = state.FreeCells[fi];
                if (cell.IsEmpty()) continue;
                Card c = cell.Peek();

                // (d) 空当 → 列
                for (int toC = 0; toC < 8; toC++)
                {
                    if (MoveValidator.CanMoveFreeToColumn(cell, state.Tableau.GetColumn(toC)))
                        return false;
                }
                // (e) 空当 → 另一空当（交换无意义，但技术上存在合法移动）
                for (int fj = 0; fj < 4; fj++)
                {
                    // Skipping the same cell avoids testing a move of a cell onto itself.
                    if (fj == fi) continue;
                    if (MoveValidator.CanMoveFreeToFree(cell, state.FreeCells[fj]))
                        return false;
                }
                // (f) 空当 → 基础堆
                Foundation f = state.GetFoundation(c.Suit);
                if (MoveValidator.CanMoveFreeToFoundation(cell, f))
                    return false;
            }

            return true; // 所有来源都不能移动
        }
    }
}
