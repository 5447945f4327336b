/*
 * Builds the 52 cards in a fixed order, rank by rank with the four suits interleaved. The cards
 * are exposed by index, as a read-only list, or filtered by suit. ToString formats a suit-by-suit
 * table plus a red/black count for debugging.
 */
namespace FreeCell
{
    using System.Collections.Generic;

    /// <summary>
    /// 建一副未洗牌的 52 张牌。
    ///
    /// 牌序：
    ///   ♣A ♦A ♥A ♠A ♣2 ♦2 ♥2 ♠2 ... ♣K ♦K ♥K ♠K
    /// </summary>
    public class Deck
    {
        /// <summary>52 张未洗牌的初始序列</summary>
        private readonly List<Card> _cards = new List<Card>(52);

        public int Count => _cards.Count;
        /// <summary>
        /// The indexer reads straight from the list, so an index outside 0..Count-1 throws.
        /// </summary>
        public Card this[int index] => _cards[index];

        public Deck()
        {
            // 52 张牌按顺序构建
            for (int i = 0; i < 52; i++)
            {
                // Suit changes with every card and rank every four cards. For example, i = 5 gives
                // suit index 1 (Diamonds) and rank 2, and i = 51 gives Spades and rank 13.
                int suitIndex = i % 4;      // 0=梅花 1=方片 2=红心 3=黑桃
                int rank = (i / 4) + 1;     // A=1 ... K=13

                Suit suit;
                switch (suitIndex)
                {
                    case 0: suit = Suit.Clubs;    break;   // 梅花
                    case 1: suit = Suit.Diamonds; break;   // 方片
                    case 2: suit = Suit.Hearts;   break;   // 红心
                    default: suit = Suit.Spades;   break;   // 黑桃
                }

                _cards.Add(new Card(suit, rank));
            }
        }

        /// <summary>基础未洗牌牌序</summary>
        public IReadOnlyList<Card> GetAllCards() => _cards;

        public List<Card> GetSuitCards(Suit suit)
        {
            List<Card> result = new List<Card>(13);
            // Keeps deck order, which within one suit is ascending rank.
            foreach (Card c in _cards)
                if (c.Suit == suit) result.Add(c);
            return result;
        }

        // 调试用格式化输出（以13个/花色分组显示，配出色与点数）
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine($"Deck ({Count} cards):");
            sb.AppendLine("================================");

            for (int s = 0; s < 4; s++)
            {
                // Relies on Suit's numeric values 0..3; a value with no matching case prints as
                // "?".
                Suit suit = (Suit)s;
                string suitName;
                switch (suit)
                {
                    case Suit.Spades:   suitName = "黑桃 ♠"; break;
                    case Suit.Hearts:   suitName = "红心 ♥"; break;
                    case Suit.Diamonds: suitName = "方片 ♦"; break;
                    case Suit.Clubs:    suitName = "梅花 ♣"; break;
                    default:            suitName = "?";      break;
                }
                sb.Append($"{suitName} (");
                sb.Append(suit == Suit.Hearts || suit == Suit.Diamonds ? "红色" : "黑色");
                sb.Append("): ");
                // These rows are built from fresh cards for ranks 1..13, not read from _cards.
                // Only the red/black totals below count the stored cards.
                for (int r = 1; r <= 13; r++)
                {
                    if (r > 1) sb.Append(" ");
                    sb.Append(new Card(suit, r).ToString());
                }
                sb.AppendLine();
            }

            sb.AppendLine("================================");
            int red = 0, black = 0;
            foreach (Card c in _cards)
            {
                if (c.IsRed) red++; else black++;
            }
            sb.AppendLine($"总计: {_cards.Count} 张 | 红色: {red} | 黑色: {black}");

            return sb.ToString();
        }
    }
}
