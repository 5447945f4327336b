namespace FreeCell
{
    /// <summary>
    /// Represents the four card suits.
    /// </summary>
    public enum Suit
    {
        /// <summary>
        /// Declaration order fixes the underlying values: Spades 0 through Clubs 3.
        /// </summary>
        Spades,
        Hearts,
        Diamonds,
        Clubs
    }
}
