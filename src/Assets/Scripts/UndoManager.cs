using System.Collections.Generic;

namespace FreeCell
{
    /// <summary>
    /// Manages a stack of GameState snapshots for undo functionality.
    /// </summary>
    public class UndoManager
    {
        private Stack<GameState> _snapshots = new Stack<GameState>();

        /// <summary>
        /// Save a snapshot before executing a move.
        /// </summary>
        public void Record(GameState stateBeforeMove)
        {
            // Pushes what Clone returns rather than the caller's instance, so the newest snapshot
            // sits on top.
            _snapshots.Push(stateBeforeMove.Clone());
        }

        /// <summary>
        /// Whether there are any moves to undo.
        /// </summary>
        public bool CanUndo()
        {
            return _snapshots.Count > 0;
        }

        /// <summary>
        /// Pop and return the previous state. Returns null if no previous state.
        /// </summary>
        public GameState Undo()
        {
            // Guarded because Stack.Pop throws on an empty stack; callers get null instead.
            return _snapshots.Count > 0 ? _snapshots.Pop() : null;
        }

        /// <summary>
        /// Number of stored snapshots.
        /// </summary>
        public int Count()
        {
            return _snapshots.Count;
        }

        /// <summary>
        /// Clear all snapshots (e.g., on a new game).
        /// </summary>
        public void Clear()
        {
            _snapshots.Clear();
        }
    }
}
