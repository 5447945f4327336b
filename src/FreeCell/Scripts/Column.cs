/*
 * Keeps one tableau column as a list whose last element is the exposed card. Placement checks look
 * only at that last card, and runs are checked from a start index to the end. A caller moves cards
 * by calling CutRun on the source and then AddRun on the target, after validating the move itself.
 */
namespace FreeCell
{
    using System.Collections.Generic;

    /// <summary>
    /// 一列牌，底部为数组末尾（cards[Count-1]）。列的含义仅由牌的先后顺序隐含，
    /// 列本身不存储序号。
    /// </summary>
    public class Column
    {
        private List<Card> _cards;

        public Column(List<Card> initialCards)
        {
            // Copies the given list, so later changes to the caller's list do not reach this
            // column; Clone depends on this copy.
            _cards = new List<Card>(initialCards);
        }

        /// <summary>当前张数</summary>
        public int Count() { return _cards.Count; }

        /// <summary>是否为空列</summary>
        public bool IsEmpty() { return _cards.Count == 0; }

        /// <summary>底部那张（数组末尾）。空列时会越界，调用前检查 IsEmpty。</summary>
        public Card Bottom()
        {
            return _cards[_cards.Count - 1];
        }

        /// <summary>下标取牌（0 = 数组首张）</summary>
        public Card At(int index)
        {
            return _cards[index];
        }

        /// <summary>
        /// 从 startIndex 到底部是否全部交替色且点数连续递减。
        /// startIndex == _cards.Count-1 时（只有1张）恒成立。
        /// </summary>
        public bool IsValidRun(int startIndex)
        {
            // Compares each neighbouring pair from startIndex to the end. For example, ♠8 ♥7 ♠6
            // passes because 8 = 7 + 1 and 7 = 6 + 1 with colours alternating. When startIndex is
            // at or past the last index the loop never runs and the result is true.
            for (int i = startIndex; i < _cards.Count - 1; i++)
            {
                Card lower = _cards[i];
                Card upper = _cards[i + 1];
                if (lower.IsRed == upper.IsRed) return false;
                if (lower.Rank != upper.Rank + 1) return false;
            }
            return true;
        }

        /// <summary>单张牌能否垒到当前列底（空列可放任何一张）</summary>
        public bool CanPlaceOn(Card incomingTop)
        {
            if (_cards.Count == 0) return true; // 空列
            Card mine = _cards[_cards.Count - 1];
            if (incomingTop.IsRed == mine.IsRed) return false;
            // The incoming card must be exactly one rank below the current last card, for example
            // ♠5 onto ♥6.
            if (incomingTop.Rank != mine.Rank - 1) return false;
            return true;
        }

        /// <summary>不检查合法性地追加一段连续牌（调用方已校验 IsValidRun）</summary>
        public void AddRun(List<Card> run)
        {
            _cards.AddRange(run);
        }

        /// <summary>
        /// 从 startIndex 起切下并删除（到列底）这一段连续牌。
        /// 调用方已校验 IsValidRun(startIndex)。
        /// </summary>
        public List<Card> CutRun(int startIndex)
        {
            int cutLen = _cards.Count - startIndex;
            // The range is copied before it is removed. A startIndex equal to Count yields an
            // empty list and leaves the column unchanged.
            List<Card> moving = _cards.GetRange(startIndex, cutLen);
            _cards.RemoveRange(startIndex, cutLen);
            return moving;
        }

        /// <summary>深拷贝（撤销栈用）</summary>
        public Column Clone()
        {
            return new Column(_cards);
        }

        /// <summary>调试打印</summary>
        public string ToDebugString()
        {
            string s = "";
            foreach (Card c in _cards) s += c.ToString() + " ";
            return s;
        }
    }
}
