/*
 * Read-only legality checks for every kind of move over the tableau, free cells and foundations;
 * InputHandler calls them before committing the matching MoveExecutor call. A column-to-column
 * move must pass three checks: its cards form a run, the run's top card fits the target, and the
 * run is within a size limit set by empty cells and columns.
 */
namespace FreeCell 
{
    public static class MoveValidator
    {
        public static bool CanMoveColumnToColumn(Tableau tableau, FreeCell[] freeCells, int sourceCol, int startIndex, int targetCol)
        {
            if (sourceCol == targetCol)
            {
                return false;
            }

            Column source = tableau.GetColumn(sourceCol);
            Column target = tableau.GetColumn(targetCol);

            if (source.Count() == 0)
            {
                return false;
            }
            if (startIndex < 0 || startIndex >= source.Count())
            {
                return false;
            }

            // The cards from startIndex to the end must already form a run, so the placement check
            // only needs the run's top card.
            if (!source.IsValidRun(startIndex))
            {
                return false;
            }

            int runLength = source.Count() - startIndex;

            if (!target.CanPlaceOn(source.At(startIndex)))
            {
                return false;
            }

            int emptyCells = CountEmptyCells(freeCells);
            // Source and target are excluded because the target is filled by the move, so an empty
            // target gives no extra room.
            int emptyColumns = tableau.CountEmptyColumns(sourceCol, targetCol);
            // For example, 4 cards with 0 empty cells and 1 other empty column give a limit of 2,
            // so the move is rejected.
            if (runLength > MaxMovableCards(emptyCells, emptyColumns))
            {
                return false;
            }

            return true;
        }
        public static bool CanMoveColumnToFree(FreeCell targetCell)
        {
            return targetCell.IsEmpty();
        }
        public static bool CanMoveFreeToColumn(FreeCell sourceCell, Column target)
        {
            if (sourceCell.IsEmpty())
            {
                return false;
            }
            return target.CanPlaceOn(sourceCell.Peek());
        }

        public static bool CanMoveColumnToFoundation(Column source, Foundation target)
        {
            if (source.IsEmpty())
            {
                return false;
            }
            return target.CanAccept(source.Bottom());
        }

        public static bool CanMoveFreeToFoundation(FreeCell sourceCell, Foundation target)
        {
            if (sourceCell.IsEmpty())
            {
                return false;
            }

            return target.CanAccept(sourceCell.Peek());
        }
        public static bool CanMoveFreeToFree(FreeCell sourceCell, FreeCell targetCell)
        {
            if (sourceCell.IsEmpty())
            {
                return false;
            }
            // A free-to-free move needs a non-empty source and an empty target.
            return targetCell.IsEmpty();
        }
        /// <summary>
        /// The limit is (1 + cells) * 2^columns: each empty cell adds one and each empty column
        /// doubles. Two cells and one column give 6; with nothing empty, only 1 card moves.
        /// </summary>
        public static int MaxMovableCards(int emptyCellCount, int emptyColumnCount)
        {
            int pow = 1;
            for (int i = 0; i < emptyColumnCount; i++)
            {
                pow = pow * 2;
            }
            return (1 + emptyCellCount) * pow;
        }
        public static int CountEmptyCells(FreeCell[] freeCells)
        {
            int emptyCells = 0;
            for (int i = 0; i < freeCells.Length; i++)
            {
                if (freeCells[i].IsEmpty())
                {
                    emptyCells++;
                }
            }
            return emptyCells;
        }
    }
}
