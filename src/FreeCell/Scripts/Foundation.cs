/*
 * Holds one suit's home pile, which accepts only the next rank of its own suit starting from the
 * ace. TryAdd is the only way cards enter, and Clone copies the list for snapshots.
 */
namespace FreeCell
{
    using System.Collections.Generic;

    public class Foundation
    {
        private Suit _suit;
        private List<Card> _cards;

        public Foundation(Suit suit)
        {
            _suit = suit;
            _cards = new List<Card>();
        }

        public Suit GetSuit() => _suit;
        public bool IsEmpty() => _cards.Count == 0;
        public bool IsComplete() => _cards.Count == 13;
        public int GetCount() => _cards.Count;

        public bool CanAccept(Card card)
        {
            if (card.Suit != _suit) return false;
            // An empty pile takes only rank 1. Otherwise the rank must be one above the top card,
            // so a top of ♥5 accepts ♥6 but not ♥7.
            if (IsEmpty()) return card.Rank == 1;
            Card top = _cards[_cards.Count - 1];
            return card.Rank == top.Rank + 1;
        }

        public bool TryAdd(Card card)
        {
            if (!CanAccept(card)) return false;
            _cards.Add(card);
            return true;
        }

        public string ToDebugString()
        {
            string s = _suit.ToString() + ": ";
            foreach (Card c in _cards) s += c.ToString() + " ";
            return s;
        }

        // 深拷贝，用于撤销栈
        public Foundation Clone()
        {
            // The object initializer can set the private list because it runs inside the same
            // class; the new list copies the current cards.
            return new Foundation(_suit) { _cards = new List<Card>(_cards) };
        }
    }
}
