/*
 * Owns the eight tableau columns. A flat dealt array is spread card i into column i % 8, while the
 * list constructor takes prepared columns as given. Callers reach columns through GetColumn and
 * move runs with MoveRun; Clone copies each column through the private constructor.
 */
using System.Collections.Generic;

namespace FreeCell
{
    public class Tableau
    {
        private Column[] _columns;

        public Tableau(Card[] dealtCards)
        {          
            List<Card>[] lists = new List<Card>[8];
            for (int i = 0; i < 8; i++)
            {
                lists[i] = new List<Card>();
            }
            // Any number of cards is accepted; 52 cards give column sizes 7,7,7,7,6,6,6,6.
            for (int i = 0; i < dealtCards.Length; i++)
            {
                lists[i % 8].Add(dealtCards[i]);
            }
            _columns = new Column[8];
            for (int i = 0; i < 8; i++)
            {
                _columns[i] = new Column(lists[i]);
            }
        }
        /// <summary>
        /// Used by Clone; each column is cloned, so the new tableau does not share Column objects
        /// with this one.
        /// </summary>
        private Tableau(Column[] columns)
        {
            _columns = new Column[8];
            for (int i = 0; i < 8; i++)
            {
                _columns[i] = columns[i].Clone();
            }
        }
        public Column GetColumn(int index)
        {
            return _columns[index];
        }
        public int CountEmptyColumns()
        {
            int emptyColumns = 0;
            for (int i = 0; i < 8; i++)
            {
                if (_columns[i].IsEmpty())
                {
                    emptyColumns++;
                }
            }
            return emptyColumns;
        }
        /// <summary>
        /// Counts empty columns other than the two given indices; MoveValidator passes the source
        /// and target so only spare columns are counted.
        /// </summary>
        public int CountEmptyColumns(int excludeA, int excludeB)
        {
            int emptyColumns = 0;
            for (int i = 0; i < 8; i++)
            {
                if (i == excludeA)
                {
                    continue; // 源列有牌，本来就不算
                }
                if (i == excludeB)
                {
                    continue; // 目标列即将被占，扣掉
                }
                if (_columns[i].IsEmpty())
                {
                    emptyColumns++;
                }
            }
            return emptyColumns;
        }
        /// <summary>
        /// Performs no legality checks, so callers validate first. The run from startIndex to the
        /// end is appended to the target column.
        /// </summary>
        public void MoveRun(int sourceIndex, int startIndex, int targetIndex)
        {
            List<Card> run = _columns[sourceIndex].CutRun(startIndex);
            _columns[targetIndex].AddRun(run);
        }
        public Tableau Clone()
        {
            return new Tableau(_columns); // 构造函数内部已经 Clone 了，这里直接传引用就行
        }
        public string ToDebugString()
        {
            string result = "";
            for (int i = 0; i < 8; i++)
            {
                result = result + "列" + (i + 1).ToString() + ": "
                       + _columns[i].ToDebugString() + "\n";
            }
            return result;
        }
        // —— 从原始牌组构造任意 Tableau 。 ——
        public Tableau(List<Card>[] columns)
        {
            // Needs at least eight lists; any lists past the eighth are ignored.
            _columns = new Column[8];
            for (int i = 0; i < 8; i++)
            {
                _columns[i] = new Column(columns[i]);
            }
        }
    }
}
