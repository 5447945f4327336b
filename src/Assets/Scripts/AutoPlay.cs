/*
 * Moves cards from tableau column bottoms and free cells onto their suit's foundation, but only
 * while the foundation accepts the card and the card is judged safe. PlayAllSafeCards rescans from
 * the first column after every move. IsSafeToAutoPlay relies on IsInFoundation to hold a card back
 * while an opposite-colour card one rank lower is still in play.
 */
namespace FreeCell
{
    public static class AutoPlay
    {
        /// <summary>把能无风险地去基础堆的牌一路去掉（反复扫，直到没得去）</summary>
        public static int PlayAllSafeCards(GameState state)
        {
            int count = 0;
            // Starts true so the first scan runs. The loop ends after a scan of the columns and
            // free cells that moves nothing, and the return value counts every card moved across
            // all scans.
            bool moved = true;
            while (moved)
            {
                moved = false;

                // 看8列底牌
                for (int c = 0; c < 8; c++)
                {
                    Column col = state.Tableau.GetColumn(c);
                    if (col.IsEmpty())
                    {
                        continue;
                    }
                    Card bottom = col.Bottom();
                    Foundation f = state.GetFoundation(bottom.Suit);
                    if (f.CanAccept(bottom) && IsSafeToAutoPlay(state, bottom))
                    {
                        MoveExecutor.DoMoveColumnToFoundation(state.Tableau, c, f);
                        count++;
                        moved = true;
                        break;              // 动了一张就从头再扫
                    }
                }

                // 看4个空当格
                if (!moved)
                {
                    // Free cells are only tried in a scan where no column card moved, so column
                    // bottoms always take priority.
                    for (int i = 0; i < 4; i++)
                    {
                        if (state.FreeCells[i].IsEmpty())
                        {
                            continue;
                        }
                        Card card = state.FreeCells[i].Peek();
                        Foundation f = state.GetFoundation(card.Suit);
                        if (f.CanAccept(card) && IsSafeToAutoPlay(state, card))
                        {
                            MoveExecutor.DoMoveFreeToFoundation(state.FreeCells[i], f);
                            count++;
                            moved = true;
                            break;
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// 把这张牌送上基础堆，会不会让牌局"死掉"？
        /// 判断：对手色的 rank-1 只要有一张没进基础堆 → 不安全。
        /// </summary>
        public static bool IsSafeToAutoPlay(GameState state, Card card)
        {
            if (card.Rank == 1)
            {
                return true;                   // A 是基础，送上去永远安全
            }
            if (card.Rank == 2)
            {
                return true;                   // 2 的前一张是 A，已经在或马上在，安全
            }
            // 只要对手色的 rank-1 有一张没在基础堆里，就不安全
            for (int s = 0; s < 4; s++)
            {
                // Example: for the 5 of hearts, each black suit's foundation must hold at least 4
                // cards; if one holds only 3, its 4 is still out and the method returns false.
                // Same-colour suits are never checked.
                Card check = new Card((Suit)s, card.Rank - 1);
                if (check.IsRed != card.IsRed && !IsInFoundation(state, check))
                {
                    return false;            // 对手需要这张牌，别急着送
                }
            }
            return true;
        }

        /// <summary>
        /// Treats a foundation with count n as holding ranks 1 through n of its suit, so a count of
        /// 3 means its A, 2 and 3 are there.
        /// </summary>
        public static bool IsInFoundation(GameState state, Card card)
        {
            return state.GetFoundation(card.Suit).GetCount() >= card.Rank;
        }
    }
}
