/*
 * Applies each kind of move to the game objects without checking legality. Callers run the
 * matching MoveValidator check first, and InputHandler passes these calls to
 * Manager.TryCommitMove. The results of TryAdd are not inspected.
 */
using System.Collections.Generic;

namespace FreeCell
{
    public static class MoveExecutor
    {
        public static void DoMoveColumnToColumn(Tableau tableau, int sourceCol,int startIndex, int targetCol)
        {
            tableau.MoveRun(sourceCol, startIndex, targetCol);
        }

        public static void DoMoveColumnToFree(Tableau tableau, int sourceCol,FreeCell targetCell)
        {
            Column source = tableau.GetColumn(sourceCol);
            // Cutting from Count - 1 removes just the last card, returned as a one-element list.
            List<Card> cards = source.CutRun(source.Count() - 1);
            targetCell.TryAdd(cards[0]);
        }

        public static void DoMoveFreeToColumn(FreeCell sourceCell,Column target)
        {
            Card card = sourceCell.Remove();
            // Wraps the single card in a list so the column's AddRun can take it.
            List<Card> run = new List<Card>();
            run.Add(card);
            target.AddRun(run);
        }

        public static void DoMoveColumnToFoundation(Tableau tableau,int sourceCol, Foundation target)
        {
            Column source = tableau.GetColumn(sourceCol);
            List<Card> cards = source.CutRun(source.Count() - 1);
            target.TryAdd(cards[0]);
        }

        public static void DoMoveFreeToFoundation(FreeCell sourceCell,Foundation target)
        {
            Card card = sourceCell.Remove();
            target.TryAdd(card);
        }
        public static void DoMoveFreeToFree(FreeCell sourceCell,FreeCell targetCell)
        {
            Card card = sourceCell.Remove();
            targetCell.TryAdd(card);
        }
    }
}
