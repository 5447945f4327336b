/*
 * Reads the board through the scene's zone transforms and stages positions for tests. The readers
 * map 1-based column, cell and foundation numbers to zone children. Arrange rewrites the model and
 * then calls Board.Sync so that view and state agree, and Capture swaps Console.Out to collect log
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// 引擎替身的状态是全局的：测试一个一个跑
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FreeCell.Tests
{
    /// <summary>测试用：按画面读牌桌、摆局面、截获日志</summary>
    public static class Table
    {
        public static string Column(SceneHost host, int column)
        {
            // Numbers are 1-based to match the command text, so column 1 is child 0.
            return SceneHost.CardsUnder(host.Board.columnZoneParent.GetChild(column - 1), false);
        }

        public static string Cell(SceneHost host, int cell)
        {
            return SceneHost.CardsUnder(host.Board.freeCellZoneParent.GetChild(cell - 1), false);
        }

        public static string Home(SceneHost host, int foundation)
        {
            return SceneHost.CardsUnder(host.Board.foundationZoneParent.GetChild(foundation - 1), false);
        }

        public static string Names(IEnumerable<Card> cards)
        {
            List<string> names = new List<string>();
            foreach (Card card in cards) names.Add(BoardView.GetSpriteFileName(card));
            return string.Join(" ", names);
        }

        /// <summary>把这局摆成给定的列和空当格；没写到的牌从 A 起依次进基础堆，再同步画面</summary>
        public static void Arrange(SceneHost host, string[] columns, params string[] cells)
        {
            GameState state = host.Manager.State;
            HashSet<string> placed = new HashSet<string>();
            for (int c = 0; c < 8; c++)
            {
                Column column = state.Tableau.GetColumn(c);
                // Cuts from index 0, so the whole column is cleared before the new cards are
                // added.
                column.CutRun(0);
                string[] names = c < columns.Length ? columns[c].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
                List<Card> cards = new List<Card>();
                // Card data is looked up by name through the existing views.
                foreach (string name in names) cards.Add(host.FindView(name).CardData);
                column.AddRun(cards);
                placed.UnionWith(names);
            }
            for (int i = 0; i < 4; i++)
            {
                state.FreeCells[i].Remove();
                if (i < cells.Length)
                {
                    state.FreeCells[i].TryAdd(host.FindView(cells[i]).CardData);
                    placed.Add(cells[i]);
                }
            }
            for (int s = 0; s < 4; s++)
            {
                // Each foundation is rebuilt from the ace and stops at the first rank placed
                // elsewhere; in Job5 hearts 10, J, Q and K are placed, so hearts end at 9.
                state.Foundations[s] = new Foundation((Suit)s);
                for (int rank = 1; rank <= 13; rank++)
                {
                    Card card = new Card((Suit)s, rank);
                    if (placed.Contains(BoardView.GetSpriteFileName(card))) break;
                    state.Foundations[s].TryAdd(card);
                }
            }
            // Without Sync the views would still show the old layout, and the Table readers would
            // disagree with the state.
            host.Board.Sync(state);
        }

        public static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that a failing action does not leave later tests writing
                // into this buffer.
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
