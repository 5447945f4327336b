/*
 * Builds a deterministic deal for a game number from 1 to 32000. A linear congruential generator
 * seeded with the number draws cards one at a time from the deck's initial order, so the shuffle
 * depends only on the number and that order. DealToColumns then spreads the result over eight
 * columns.
 */
using System;
using System.Collections.Generic;

namespace FreeCell
{
    //   国际局号(数学方式): 局号#N, LCG初始化为N。三行代码, 无需5万局表。
    public static class LCGDealer
    {
        public const int MinGameNumber = 1;
        public const int MaxGameNumber = 32000;

        public static Card[] Deal(int gameNumber)
        {
            if (gameNumber < MinGameNumber || gameNumber > MaxGameNumber)
            {
                throw new ArgumentOutOfRangeException(
                    "gameNumber", "牌局编号必须在 " + MinGameNumber + "~" + MaxGameNumber + " 之间");
            }

            Deck deck = new Deck();
            Card[] initialOrder = new Card[52];
            for (int i = 0; i < 52; i++)
            {
                initialOrder[i] = deck[i];
            }

            // uint arithmetic wraps modulo 2^32 at each step.
            uint rnd = (uint)gameNumber;
            int cardsLeft = 52;
            Card[] shuffled = new Card[52];
            for (int iter = 0; iter < 52; iter++)
            {
                rnd = rnd * 214013 + 2531011;
                // Shift binds tighter than &, so this takes bits 16 to 30 (0 to 32767) and reduces
                // that modulo the number of undrawn cards.
                int k = (int)((rnd >> 16 & 0x7FFF) % (uint)cardsLeft);
                shuffled[iter] = initialOrder[k];
                cardsLeft--;
                // Moves the last undrawn card into the picked slot, so indices 0 to cardsLeft-1
                // always hold exactly the undrawn cards.
                initialOrder[k] = initialOrder[cardsLeft];
            }

            return shuffled;
        }

        public static List<Card>[] DealToColumns(int gameNumber)
        {
            Card[] shuffled = Deal(gameNumber);
            List<Card>[] columns = new List<Card>[8];
            for (int c = 0; c < 8; c++)
            {
                columns[c] = new List<Card>(7);
            }
            for (int i = 0; i < 52; i++)
            {
                // Card i goes to column i % 8, so columns 0-3 get seven cards and columns 4-7 get
                // six.
                columns[i % 8].Add(shuffled[i]);
            }
            return columns;
        }
    }
}
