/*
 * Checks the numbered-deal generator and codec. Deals are compared against a known first row,
 * turned back into their number with FindNumber, and refused outside 1 to 32000, and the deck's
 * fixed order is pinned down. Each test builds its own cards, so nothing is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace FreeCell.Tests
{
    /// <summary>任务 10：微软牌局编号（公开调用）</summary>
    public class DealTests
    {
        [Fact]
        public void Job10_DealNumbersMatchMicrosoftAndRoundTrip()
        {
            Card[] deal1 = LCGDealer.Deal(1);
            // 微软第 1 局第一行：JD 2D 9H JC 5D 7H 7C 5H
            Assert.Equal("diamonds_J diamonds_2 hearts_9 clubs_J diamonds_5 hearts_7 clubs_7 hearts_5", Table.Names(deal1.Take(8)));
            Assert.StartsWith("♦J ♦2 ♥9 ♣J", DealCodec.DealToString(deal1));
            // DealToColumns lays the deal out row by row across eight columns, so deal index 9
            // lands in row 1 of column index 1 (9 = 1×8 + 1).
            Assert.Equal(deal1[9], LCGDealer.DealToColumns(1)[1][1]);

            Assert.Equal(1, DealCodec.FindNumber(deal1));
            Assert.Equal(32000, DealCodec.FindNumber(LCGDealer.Deal(32000)));
            Assert.Empty(DealCodec.VerifyUniqueness());
            Assert.True(DealCodec.IsKnownUnsolvable(11982));
            Assert.False(DealCodec.IsKnownUnsolvable(1));
        }

        [Fact]
        public void NumbersOutsideOneTo32000Throw()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => LCGDealer.Deal(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => LCGDealer.DealToColumns(32001));
        }

        [Fact]
        public void ADealThatNoNumberGivesFindsMinusOne()
        {
            Card[] swapped = LCGDealer.Deal(1);
            (swapped[0], swapped[1]) = (swapped[1], swapped[0]);

            Assert.Equal(-1, DealCodec.FindNumber(swapped));
            Assert.False(DealCodec.AreSameDeal(LCGDealer.Deal(1), swapped));
            // A 51-card prefix of the same deal is not the same deal, so matching cards alone are
            // not enough.
            Assert.False(DealCodec.AreSameDeal(LCGDealer.Deal(1), LCGDealer.Deal(1).Take(51).ToArray()));
            Assert.False(DealCodec.AreSameDeal(null, swapped));
        }

        [Fact]
        public void DeckRunsClubsDiamondsHeartsSpadesRankByRank()
        {
            Deck deck = new Deck();
            List<Card> cards = deck.GetAllCards().ToList();

            // The order is rank by rank: all four aces come first, in the suit order clubs,
            // diamonds, hearts, spades.
            Assert.Equal("clubs_A diamonds_A hearts_A spades_A clubs_2", Table.Names(cards.Take(5)));
            Assert.Equal("spades_K", Table.Names(cards.Skip(51)));
            Assert.Equal(Enumerable.Range(1, 13), deck.GetSuitCards(Suit.Hearts).Select(c => c.Rank));
        }
    }
}
