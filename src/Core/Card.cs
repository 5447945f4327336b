/*
 * A plain value type that pairs a suit with a rank from 1 to 13. Its colour is derived from the
 * suit, and it has a short symbol-plus-rank text form.
 */
namespace FreeCell
{
    /// <summary>一张牌：花色 + 点数</summary>
    public struct Card
    {
        public Suit Suit;            // 花色
        public int Rank;             // 1=A 2-10=2-10 11=J 12=Q 13=K

        /// <summary>
        /// Only hearts and diamonds are red; every other suit value, including any outside the four
        /// named, counts as black.
        /// </summary>
        public bool IsRed => Suit == Suit.Hearts || Suit == Suit.Diamonds;
        public bool IsBlack => !IsRed;

        public Card(Suit suit, int rank)
        {
            Suit = suit;
            Rank = rank;
        }

        public override string ToString()
        {
            string rankStr = Rank switch
            {
                1 => "A",
                11 => "J",
                12 => "Q",
                13 => "K",
                _ => Rank.ToString()
            };
            string suitStr = Suit switch
            {
                Suit.Spades => "♠",
                Suit.Hearts => "♥",
                Suit.Diamonds => "♦",
                Suit.Clubs => "♣",
                _ => "?"
            };
            // Example: spades with rank 1 gives ♠A, and a suit outside the four gives ?A.
            return suitStr + rankStr;
        }
    }
}
