/*
 * Tests the rule classes directly on hand-built GameState positions, plus two pointer cases run
 * through SceneHost. Position builds eight columns from card names, leaving unlisted columns
 * empty, under deal number 0. C looks a card up by its sprite file name, and Fill and Build stock
 * the free cells and foundations, so each assert can change one condition at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace FreeCell.Tests
{
    /// <summary>任务所依赖的规则：移动容量、自动弹牌安全性、死局、基础堆、空当格，以及 InputHandler 的分支</summary>
    public class RuleTests
    {
        private readonly SceneHost _host = new SceneHost();

        [Fact]
        public void ColumnMovesNeedAlternatingOneLowerAndFitTheCapacity()
        {
            // 列1 四张序列 ♥9 ♠8 ♥7 ♠6 → 列2 的 ♣10；列7、列8 空
            GameState s = Position("hearts_9 spades_8 hearts_7 spades_6", "clubs_10", "diamonds_K", "diamonds_Q",
                "diamonds_J", "hearts_8", "", "");
            // CountEmptyColumns leaves out the two given columns: with indices 6 and 7 empty,
            // leaving out 0 and 1 counts 2, while leaving out the empty index 7 counts 1.
            Assert.Equal(2, s.Tableau.CountEmptyColumns(0, 1));
            Assert.Equal(1, s.Tableau.CountEmptyColumns(0, 7));
            Fill(s, 4);
            Assert.True(CanMove(s, 0, 0, 1));           // (1+0)×2×2 = 4
            Assert.False(CanMove(s, 0, 0, 7));          // 目标空列不算：(1+0)×2 = 2
            Assert.True(CanMove(s, 0, 2, 7));

            s.Tableau.GetColumn(7).AddRun(new List<Card> { C("clubs_K") });
            Assert.False(CanMove(s, 0, 0, 1));          // (1+0)×2 = 2
            s.FreeCells[3].Remove();
            Assert.True(CanMove(s, 0, 0, 1));           // (1+1)×2 = 4
            s.Tableau.GetColumn(6).AddRun(new List<Card> { C("clubs_Q") });
            Assert.False(CanMove(s, 0, 0, 1));          // (1+1)×1 = 2
            s.FreeCells[2].Remove();
            s.FreeCells[1].Remove();
            Assert.True(CanMove(s, 0, 0, 1));           // (1+3)×1 = 4

            Assert.False(CanMove(s, 0, 3, 5));          // ♠6 → ♥8：差两点
            Assert.False(CanMove(s, 0, 2, 5));          // ♥7 → ♥8：同色
        }

        [Fact]
        public void AutoPlayTakesAcesAndTwosAndHigherOnlyWhenBothOppositeColoursOneLowerAreHome()
        {
            GameState s = Position();
            // Aces and twos count as safe to auto-play even when every foundation is empty.
            Assert.True(AutoPlay.IsSafeToAutoPlay(s, C("hearts_A")));
            Assert.True(AutoPlay.IsSafeToAutoPlay(s, C("spades_2")));

            Build(s, Suit.Hearts, 2);
            Build(s, Suit.Spades, 2);
            Assert.False(AutoPlay.IsSafeToAutoPlay(s, C("hearts_3")));   // ♣2 还没回家
            Build(s, Suit.Clubs, 2);
            Assert.True(AutoPlay.IsSafeToAutoPlay(s, C("hearts_3")));    // 同色的 ♦2 不要紧
            Assert.False(AutoPlay.IsSafeToAutoPlay(s, C("spades_3")));   // ♦2 还没回家
        }

        [Fact]
        public void DeadlockMeansNoMoveFromAnyColumnOrCell()
        {
            // 八列都是黑牌互相接不上，四格全满
            GameState s = Position("spades_2", "clubs_2", "spades_4", "clubs_4", "spades_6", "clubs_6", "spades_8", "clubs_8");
            string[] cells = { "spades_K", "spades_Q", "spades_J", "hearts_9" };
            for (int i = 0; i < 4; i++) s.FreeCells[i].TryAdd(C(cells[i]));
            // Black cards only stack on red ones, so no column card fits on another column, and
            // with no ace on the board nothing can go home either.
            Assert.True(DeadlockDetector.IsDeadlocked(s));

            s.FreeCells[3].Remove();
            Assert.False(DeadlockDetector.IsDeadlocked(s));          // 有空格
            s.FreeCells[3].TryAdd(C("hearts_7"));
            Assert.False(DeadlockDetector.IsDeadlocked(s));          // ♥7 能接 ♠8
            s.FreeCells[3].Remove();
            s.FreeCells[3].TryAdd(C("hearts_9"));
            // hearts_9 goes back so that only the foundation differs; with clubs_A home, the
            // clubs_2 in column 2 can follow it.
            Build(s, Suit.Clubs, 1);
            Assert.False(DeadlockDetector.IsDeadlocked(s));          // ♣2 能回家

            GameState won = Position();
            for (int suit = 0; suit < 4; suit++) Build(won, (Suit)suit, 13);
            // A won game has no cards left to move, yet it is not reported as deadlocked.
            Assert.False(DeadlockDetector.IsDeadlocked(won));
        }

        [Fact]
        public void FoundationTakesItsOwnSuitFromTheAceUpAndACellHoldsOneCard()
        {
            Foundation hearts = new Foundation(Suit.Hearts);
            // An empty foundation takes only its own ace, and after that only the next rank of its
            // own suit.
            Assert.False(hearts.TryAdd(C("hearts_2")));
            Assert.False(hearts.TryAdd(C("diamonds_A")));
            Assert.True(hearts.TryAdd(C("hearts_A")));
            Assert.False(hearts.TryAdd(C("hearts_3")));
            Assert.True(hearts.TryAdd(C("hearts_2")));

            FreeCell cell = new FreeCell();
            cell.TryAdd(C("spades_5"));
            Assert.False(cell.TryAdd(C("hearts_6")));
            Assert.Equal(C("spades_5"), cell.Peek());
            // With the cell occupied, CanMoveColumnToFree returns false.
            Assert.False(MoveValidator.CanMoveColumnToFree(cell));
        }

        [Fact]
        public void PressingACardWhoseRunIsNotASequenceStartsNoDrag()
        {
            _host.BuildGame(12);
            CardView nine = _host.FindView("spades_9");             // 下面是 ♦9 ♣8：不成序列
            Vector3 at = nine.transform.position;

            Input.mousePosition = at;
            Input.SetMouseButton(0, true);
            // OnPointerDown is called by hand with the button held, then the mouse moves 300 units
            // and one frame runs; a run that is not a sequence must not follow the mouse.
            nine.OnPointerDown(new PointerEventData(EventSystem.current) { position = at });
            Input.mousePosition = at + new Vector3(300f, 0f, 0f);
            Engine.RunFrame(SceneHost.FrameTime);

            Assert.Equal(at, nine.transform.position);
            // The card is still a child of column 1's zone, so no drag reparenting took place.
            Assert.Same(_host.Board.columnZoneParent.GetChild(0), nine.transform.parent);
        }

        [Fact]
        public void RefusedDropsLeaveTheBoardAsItWas()
        {
            _host.BuildGame(121);                                   // 列6 底下是 ♣2 ♦A
            string column6 = Table.Column(_host, 6);
            Vector3 ace = _host.FindView("diamonds_A").transform.position;

            _host.Execute("drag clubs_2 home 3");                   // 两张的段不进基础堆，哪怕底牌 ♦A 能
            // Dropping a card back on its own column is refused, and it must neither add a step
            // nor move the view.
            _host.Execute("drag diamonds_A col 6");                 // 放回自己那列

            Assert.Equal(column6, Table.Column(_host, 6));
            Assert.Equal("", Table.Home(_host, 3));
            Assert.Equal(ace, _host.FindView("diamonds_A").transform.position);
            Assert.Equal(0, _host.Manager.State.StepCount);
        }

        private static bool CanMove(GameState s, int source, int start, int target)
        {
            return MoveValidator.CanMoveColumnToColumn(s.Tableau, s.FreeCells, source, start, target);
        }

        // 前 count 个空当格放上牌（已有牌的格不变）
        private static void Fill(GameState s, int count)
        {
            string[] spare = { "clubs_2", "clubs_3", "clubs_4", "clubs_5" };
            for (int i = 0; i < count; i++) s.FreeCells[i].TryAdd(C(spare[i]));
        }

        private static void Build(GameState s, Suit suit, int toRank)
        {
            // Starts at the first rank the foundation lacks, so calling Build again only adds the
            // missing cards; a toRank at or below the current count adds nothing.
            for (int rank = s.GetFoundation(suit).GetCount() + 1; rank <= toRank; rank++)
            {
                s.GetFoundation(suit).TryAdd(new Card(suit, rank));
            }
        }

        private static GameState Position(params string[] columns)
        {
            List<Card>[] lists = new List<Card>[8];
            for (int c = 0; c < 8; c++)
            {
                lists[c] = new List<Card>();
                if (c >= columns.Length) continue;
                foreach (string name in columns[c].Split(' ', System.StringSplitOptions.RemoveEmptyEntries)) lists[c].Add(C(name));
            }
            return new GameState(0, lists);
        }

        private static Card C(string name)
        {
            foreach (Card card in new Deck().GetAllCards())
            {
                // Matches by the same sprite file name that the views use, so a misspelled name
                // throws ArgumentException instead of returning some other card.
                if (BoardView.GetSpriteFileName(card) == name) return card;
            }
            throw new System.ArgumentException(name);
        }
    }
}
