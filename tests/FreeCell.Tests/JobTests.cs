/*
 * Drives one short scenario per numbered job through SceneHost, which builds the scene and feeds
 * it text commands such as "drag X cell 1", "dbl X", "new N" and "undo". Results are then read
 * back from what the views show, through Table. xUnit creates a new class instance per test, so
 * each test starts from a fresh host. The asserts check both the model (Manager.State, StepCount)
 * and the view (zone children, card positions), so any change must keep the two in step.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace FreeCell.Tests
{
    /// <summary>../shared/JOBS.md 每个任务一个短测试：宿主搭的场景，宿主送的输入</summary>
    public class JobTests
    {
        private readonly SceneHost _host = new SceneHost();

        [Fact]
        public void Job1_DealsAndLaysOutTheDefaultGame()
        {
            // Passing null builds the default game, and the log and the columns checked below show
            // that it is deal 11982.
            string log = Table.Capture(() => _host.BuildGame(null));

            Assert.Contains("52张牌面全部就位 ✅", log);
            Assert.Contains("第11982局已被证明无解", log);
            List<Card>[] deal = LCGDealer.DealToColumns(11982);
            for (int c = 0; c < 8; c++)
            {
                // The 52 cards go over eight columns: the first four columns get 7 cards and the
                // rest get 6 (4×7 + 4×6 = 52).
                Assert.Equal(c < 4 ? 7 : 6, deal[c].Count);
                Assert.Equal(Table.Names(deal[c]), Table.Column(_host, c + 1));
                Transform zone = _host.Board.columnZoneParent.GetChild(c);
                // Each column zone holds its cards plus one extra child: the ColumnSlot at index
                // 0, which carries the column's index.
                Assert.Equal(deal[c].Count + 1, zone.childCount);
                Assert.Equal(c, zone.GetChild(0).GetComponent<ColumnSlot>().ColumnIndex);
            }
        }

        [Fact]
        public void Job2_NewGameReplacesTheBoardAndKeepsItOnABadNumber()
        {
            _host.BuildGame(12);
            _host.Execute("drag clubs_8 cell 1");
            _host.Execute("new 2");
            GameState fresh = _host.Manager.State;
            _host.Execute("undo");                      // 新局没有可撤的

            List<Card>[] deal = LCGDealer.DealToColumns(2);
            for (int c = 0; c < 8; c++)
            {
                Assert.Equal(Table.Names(deal[c]), Table.Column(_host, c + 1));
                Assert.Equal(deal[c].Count + 1, _host.Board.columnZoneParent.GetChild(c).childCount);
            }
            Assert.Equal("", Table.Cell(_host, 1));
            Assert.Same(fresh, _host.Manager.State);

            // An out-of-range number is only reported in the log, and both the state object and
            // the dealt columns stay as they were.
            string log = Table.Capture(() => _host.Execute("new 0"));
            Assert.Contains("牌局编号必须在 1~32000 之间", log);
            Assert.Same(fresh, _host.Manager.State);
            Assert.Equal(Table.Names(deal[0]), Table.Column(_host, 1));
        }

        [Fact]
        public void Job3_MovesARunAndSnapsBackAnIllegalDrop()
        {
            _host.BuildGame(12);
            _host.Execute("drag diamonds_9 spades_10");
            _host.Execute("drag spades_4 clubs_J");

            Assert.Equal("diamonds_7 diamonds_4 diamonds_Q diamonds_8 spades_9", Table.Column(_host, 1));
            Assert.Equal("hearts_6 spades_K hearts_3 diamonds_5 clubs_3 spades_10 diamonds_9 clubs_8", Table.Column(_host, 5));
            Assert.Equal("clubs_Q hearts_J hearts_Q clubs_5 hearts_10 clubs_6 spades_4", Table.Column(_host, 4));
            // spades_4 is the seventh card of column 4, so it rests at the zone origin moved down
            // six stack offsets.
            Vector3 slot = _host.Board.columnZoneParent.GetChild(3).position + new Vector3(0f, -6 * _host.Board.stackOffset, 0f);
            Assert.Equal(slot, _host.FindView("spades_4").transform.position);
            // Only the first drag counted; spades_4 is still the last card of column 4, so the
            // second drop was refused.
            Assert.Equal(1, _host.Manager.State.StepCount);

            // 四格全满，目标是唯一的空列：上限 (1+0)×1 = 1，两张的段弹回
            Table.Arrange(_host, new[] { "clubs_K hearts_Q clubs_J", "spades_K", "diamonds_K", "hearts_K", "clubs_Q",
                "spades_Q", "diamonds_Q", "" }, "hearts_J", "spades_J", "diamonds_J", "clubs_10");
            // The refused drop adds no step; StepCount is still the 1 from the earlier legal move,
            // since Arrange itself counts nothing.
            _host.Execute("drag hearts_Q col 8");
            Assert.Equal("clubs_K hearts_Q clubs_J", Table.Column(_host, 1));
            Assert.Equal("", Table.Column(_host, 8));
            Assert.Equal(1, _host.Manager.State.StepCount);
        }

        [Fact]
        public void Job4_FreeCellsTakeOneCardAndGiveItBack()
        {
            _host.BuildGame(12);
            _host.Execute("drag diamonds_9 cell 1");     // 两张的段进不了空当格
            Assert.Equal("", Table.Cell(_host, 1));
            _host.Execute("drag clubs_8 cell 1");
            _host.Execute("drag clubs_8 cell 2");
            _host.Execute("drag spades_4 cell 2");       // 满格：弹回
            Assert.Equal("", Table.Cell(_host, 1));
            Assert.Equal("clubs_8", Table.Cell(_host, 2));
            Assert.EndsWith("clubs_6 spades_4", Table.Column(_host, 4));

            _host.Execute("drag clubs_8 diamonds_9");
            Assert.Equal("", Table.Cell(_host, 2));
            Assert.EndsWith("diamonds_9 clubs_8", Table.Column(_host, 1));
            // Three steps: clubs_8 into cell 1, across to cell 2, then onto diamonds_9; the
            // refused drops add none.
            Assert.Equal(3, _host.Manager.State.StepCount);
        }

        [Fact]
        public void Job5_FoundationsTakeOnlyTheNextCardOfTheirSuit()
        {
            _host.BuildGame(1);
            // ♠ 到 10、♥ 到 9，♦♣ 全在基础堆；♥J 没回家，♠J ♠Q 不会被自动弹走
            Table.Arrange(_host, new[] { "hearts_K spades_Q", "hearts_10 hearts_Q", "hearts_J spades_K" }, "spades_J");

            // Hearts are home only up to 9, so hearts_Q is refused and column 2 keeps both cards.
            _host.Execute("drag hearts_Q home 2");
            _host.Execute("drag spades_J home 1");
            // This is legal only because the previous move put spades_J home; the two accepted
            // moves give StepCount 2 and leave hearts_K alone in column 1.
            _host.Execute("drag spades_Q home 1");

            Assert.Equal("hearts_10 hearts_Q", Table.Column(_host, 2));
            Assert.EndsWith("spades_9 spades_10 spades_J spades_Q", Table.Home(_host, 1));
            Assert.Equal("", Table.Cell(_host, 1));
            Assert.Equal("hearts_K", Table.Column(_host, 1));
            Assert.Equal(2, _host.Manager.State.StepCount);
        }

        [Fact]
        public void Job6_DoubleClickSendsABottomCardHomeOrToTheFirstEmptyCell()
        {
            _host.BuildGame(12);
            _host.Execute("dbl clubs_A");
            _host.Execute("dbl spades_9");              // 不是列底：不动
            // Each of these is a bottom card with no home to go to, so each fills the lowest empty
            // cell, taking cells 1 to 4 in this order.
            foreach (string card in new[] { "spades_4", "clubs_J", "clubs_10", "clubs_8" })
            {
                _host.Execute("dbl " + card);
            }
            _host.Execute("dbl spades_5");              // 四格全满：不动

            Assert.Equal("clubs_A", Table.Home(_host, 4));
            Assert.Equal("spades_4 clubs_J clubs_10 clubs_8",
                string.Join(" ", Table.Cell(_host, 1), Table.Cell(_host, 2), Table.Cell(_host, 3), Table.Cell(_host, 4)));
            Assert.Equal("diamonds_7 diamonds_4 diamonds_Q diamonds_8 spades_9 diamonds_9", Table.Column(_host, 1));
            Assert.EndsWith("spades_2 spades_5", Table.Column(_host, 6));
            // Five steps: clubs_A home plus four cells; the double-click on a non-bottom card and
            // the one with all cells full add none.
            Assert.Equal(5, _host.Manager.State.StepCount);
        }

        [Fact]
        public void Job7_AutoPlayFliesSafeCardsHomeOneByOne()
        {
            _host.BuildGame(1);
            int flown = 0;
            // Counts OnCardFlown invocations; the test expects three, one for each card
            // auto-played home.
            _host.Manager.OnCardFlown.AddListener(() => flown++);
            OpenDeal1();
            CardView ace = _host.FindView("spades_A");
            Vector3 start = ace.transform.position;
            Vector3 slot = _host.Board.GetFoundationSlotWorldPosition(0);

            _host.DoubleClick("clubs_2");               // ♣2 进空当格，随后 ♠A ♣A ♣2 自动回家
            // While the flight runs, the ace is parented to the board transform and has moved
            // toward its slot, but by no more than one frame at CardFlightSpeed (0.01 allows for
            // float rounding).
            Assert.True(_host.Manager.IsAnimating);
            Assert.Same(_host.Board.transform, ace.transform.parent);
            Assert.True(Distance(ace.transform.position, slot) < Distance(start, slot));
            Assert.True(Distance(ace.transform.position, start) <= _host.Manager.CardFlightSpeed * SceneHost.FrameTime + 0.01f);

            _host.PressUndo();                          // 飞牌时不撤销、不走牌
            // This drag arrives during the flight and is ignored, so after RunUntilIdle hearts_2
            // is still in cell 1.
            _host.Drag("hearts_2", "cell 2");
            _host.RunUntilIdle();

            Assert.Equal(3, flown);
            Assert.Equal("spades_A", Table.Home(_host, 1));
            Assert.Equal("clubs_A clubs_2", Table.Home(_host, 4));
            Assert.Equal(slot, ace.transform.position);
            Assert.Equal("hearts_7 clubs_Q", Table.Column(_host, 6));
            Assert.Equal("hearts_2", Table.Cell(_host, 1));
            // Four steps: the three opening moves plus the double-click; the cards auto-played
            // home add no steps of their own.
            Assert.Equal(4, _host.Manager.State.StepCount);
        }

        [Fact]
        public void Job8_ReportsWinAndDeadlock()
        {
            _host.BuildGame(1);
            Table.Arrange(_host, new[] { "spades_K" });
            // With spades_K the only card left, sending it home wins the game, and the win must
            // not also be reported as a deadlock.
            string won = Table.Capture(() => _host.Execute("dbl spades_K"));
            Assert.Contains("胜利！", won);
            Assert.DoesNotContain("死局", won);

            // 红牌全在基础堆，♠♣ 只回到 2 且 3 都压着；最后一个空当格被占后再无合法移动
            Table.Arrange(_host, new[] { "spades_3 spades_4 clubs_Q", "clubs_3 clubs_4", "spades_5", "clubs_5",
                "spades_6 spades_7", "clubs_6 clubs_7", "spades_8 spades_9 spades_10 spades_J", "clubs_8 clubs_9 clubs_10 clubs_J" },
                "spades_K", "clubs_K", "spades_Q");
            string dead = Table.Capture(() => _host.Execute("dbl clubs_Q"));
            Assert.Contains("死局：没有合法移动。按 Ctrl+Z 回退，或重开。", dead);
        }

        [Fact]
        public void Job9_UndoWalksBackMoveByMove()
        {
            _host.BuildGame(1);
            OpenDeal1();
            // This snapshot is taken after the opening moves; a single undo must restore it
            // exactly, including the three cards auto-played home.
            string before = _host.Manager.State.ToDebugString();
            string column6 = Table.Column(_host, 6);

            _host.Execute("dbl clubs_2");
            Input.SetKey(KeyCode.Z, true);              // 只按 Z、没按 Ctrl：不撤销
            Engine.RunFrame(SceneHost.FrameTime);
            Input.SetKey(KeyCode.Z, false);
            Assert.Equal(4, _host.Manager.State.StepCount);
            _host.Execute("undo");
            Assert.Equal(before, _host.Manager.State.ToDebugString());
            Assert.Equal(column6, Table.Column(_host, 6));
            Assert.Equal("", Table.Home(_host, 1) + Table.Home(_host, 4));

            // Three undos take back the opening moves and the fourth finds nothing left, so the
            // result must equal a fresh GameState(1).
            for (int i = 0; i < 4; i++)
            {
                _host.Execute("undo");                  // 最后一次没得撤：不动
            }
            Assert.Equal(new GameState(1).ToDebugString(), _host.Manager.State.ToDebugString());
            Assert.Equal(Table.Names(LCGDealer.DealToColumns(1)[2]), Table.Column(_host, 3));
            Assert.Equal("", Table.Cell(_host, 1));
        }

        [Theory]
        [InlineData("DeckTest")]
        [InlineData("LcgTest")]
        [InlineData("TableauTest")]
        [InlineData("MoveValidatorTest")]
        [InlineData("GameFlowTest")]
        public void Job11_VerifierPassesAllItsChecks(string script)
        {
            // BuildVerifier must return true, and its console output is captured for the line
            // checks below.
            string log = Table.Capture(() => Assert.True(_host.BuildVerifier(script)));

            Assert.Contains("===== 验证完成 =====", log);
            Assert.DoesNotContain("FAIL", log);
            Assert.DoesNotContain("错误", log);
            // Each logged check ends like "value (期望expected"; group 1 is the printed value just
            // before the parenthesis and group 2 the expected True, False or number, and the two
            // must match.
            foreach (Match check in Regex.Matches(log, @"([^\s=:(]+)\s?\(期望(True|False|\d+)"))
            {
                Assert.Equal(check.Groups[2].Value, check.Groups[1].Value);
            }
        }

        // 第 1 局开头三步：♥2 进空当格，♦8 接 ♣9，♦3 接 ♠4（列6 底下露出 ♣A ♣2）
        private void OpenDeal1()
        {
            _host.Execute("drag hearts_2 cell 1");
            _host.Execute("drag diamonds_8 clubs_9");
            _host.Execute("drag diamonds_3 spades_4");
        }

        /// <summary>
        /// Distance on the x and y axes only, so depth changes during a flight don't affect the
        /// comparisons.
        /// </summary>
        private static float Distance(Vector3 a, Vector3 b)
        {
            return MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }
    }
}
