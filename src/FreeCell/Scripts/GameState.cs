/*
 * Holds one game's mutable state: the tableau, four free cells, four foundations, the seed, the
 * step count and the elapsed time. Every constructor resets the counters and builds empty zones
 * through CreateZones; the seed-only constructor deals through LCGDealer. Clone gives a copy whose
 * zones are separate objects, so one state can change while another is kept.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FreeCell
{
    public class GameState
    {
        public Tableau Tableau;
        public FreeCell[] FreeCells;
        public Foundation[] Foundations;
        public int Seed;
        public int StepCount;
        public float ElapsedTime;

        public GameState(int seed)
            : this(seed, LCGDealer.Deal(seed))
        {
        }

        public GameState(int seed, Card[] dealtCards)
        {
            Seed = seed;
            Tableau = new Tableau(dealtCards);
            StepCount = 0;
            ElapsedTime = 0;
            CreateZones();
        }

        public GameState(int seed, List<Card>[] columns)
        {
            Seed = seed;
            Tableau = new Tableau(columns);
            StepCount = 0;
            ElapsedTime = 0;
            CreateZones();
        }

        private void CreateZones()
        {
            FreeCells = new FreeCell[4];
            for (int i = 0; i < 4; i++)
            {
                FreeCells[i] = new FreeCell();
            }
            // The foundation order is Spades, Hearts, Diamonds, Clubs. GetFoundation indexes this
            // array with (int)suit, so it returns the right pile only if the Suit values follow
            // that same order.
            Foundations = new Foundation[4];
            Foundations[0] = new Foundation(Suit.Spades);
            Foundations[1] = new Foundation(Suit.Hearts);
            Foundations[2] = new Foundation(Suit.Diamonds);
            Foundations[3] = new Foundation(Suit.Clubs);
        }
        public Foundation GetFoundation(Suit suit)
        {
            return Foundations[(int)suit];
        }
        public bool IsWon()
        {
            // The game is won when the four piles together hold all 52 cards.
            int total = 0;
            for (int i = 0; i < 4; i++)
            {
                total += Foundations[i].GetCount();
            }
            return total == 52;
        }
        public GameState Clone()
        {
            var emptyColumns = new List<Card>[8];
            for (int i = 0; i < 8; i++)
            {
                emptyColumns[i] = new List<Card>();
            }
            // The column constructor with eight empty lists gives an object with fresh zones and
            // the same seed; each zone is then replaced with a clone of this state's.
            var cloned = new GameState(Seed, emptyColumns);

            cloned.Tableau = Tableau.Clone();

            for (int i = 0; i < 4; i++)
            {
                cloned.FreeCells[i] = FreeCells[i].Clone();
            }

            for (int i = 0; i < 4; i++)
            {
                cloned.Foundations[i] = Foundations[i].Clone();
            }

            cloned.StepCount = StepCount;
            cloned.ElapsedTime = ElapsedTime;

            return cloned;
        }
        public string ToDebugString()
        {
            string s = "局号 " + Seed + " | 步数 " + StepCount + " | 用时 " + ElapsedTime + "\n";

            s += Tableau.ToDebugString();

            s += "空当格: ";
            for (int i = 0; i < 4; i++)
            {
                if (FreeCells[i].IsEmpty())
                {
                    s += "[空] ";
                }
                else
                {
                    s += "[" + FreeCells[i].Peek().ToString() + "] ";
                }
            }
            s += "\n";

            for (int i = 0; i < 4; i++)
            {
                s += Foundations[i].ToDebugString() + "\n";
            }

            return s;
        }
    }
}
