/*
 * Holds at most one card. TryAdd refuses when the cell is occupied, and Remove clears the flag and
 * returns the stored value without checking that a card was there.
 */
namespace FreeCell
{
    public class FreeCell
    {
        private Card _card;
        private bool _hasCard;

        public FreeCell()
        {
            _hasCard = false;
        }

        public bool IsEmpty() => !_hasCard;
        public Card Peek() => _card;

        public bool TryAdd(Card card)
        {
            if (_hasCard) return false;
            _card = card;
            _hasCard = true;
            return true;
        }

        public Card Remove()
        {
            _hasCard = false;
            return _card;
        }

        public FreeCell Clone() => new FreeCell() { _card = _card, _hasCard = _hasCard };
    }
}
