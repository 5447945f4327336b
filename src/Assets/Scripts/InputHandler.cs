/*
 * Turns pointer input on card views into FreeCell moves. OnCardPointerDown decides what is picked
 * up and records where it came from in the _source fields, and Update then shifts the picked-up
 * views by the pointer delta each frame. OnCardPointerUp raycasts at the release point to find a
 * target and routes it to ResolveDrop or ResolveFoundationDrop. Those check the move with
 * MoveValidator, then either pass a MoveExecutor call to Manager.TryCommitMove or call Board.Sync
 * to put the cards back. A double-click sends a column's last card to its foundation or to a free
 * cell without dragging.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FreeCell
{
    public class InputHandler : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before Awake runs, because Awake reads Manager.Board; every handler
        /// reads the live GameState and the board through it.
        /// </summary>
        public GameManager Manager;

        /// <summary>
        /// Set by OnCardPointerDown and cleared first thing in OnCardPointerUp; Update moves cards
        /// only while it is true.
        /// </summary>
        private bool _dragging;
        /// <summary>
        /// Chooses which source fields describe the current drag: _sourceCell when true, or
        /// _sourceColumn and _sourceStartIndex when false.
        /// </summary>
        private bool _fromFreeCell;
        private int _sourceColumn;
        /// <summary>
        /// Position in the column of the top dragged card; run length is the column count minus
        /// this, e.g. 6 cards with start 4 gives 2.
        /// </summary>
        private int _sourceStartIndex;
        private int _sourceCell;
        /// <summary>
        /// Pointer position in _cardsParent local space at the previous frame, so Update can move
        /// cards by the difference.
        /// </summary>
        private Vector2 _lastPointerLocal;
        private RectTransform _cardsParent;
        /// <summary>
        /// Views being dragged, in column order; cleared after every drop so old views are not
        /// moved by a later drag.
        /// </summary>
        private List<CardView> _draggedViews = new List<CardView>();

        private BoardView Board => Manager.Board;

        private void Awake()
        {
            // Dragged cards are reparented under this rect, and pointer positions are converted
            // into its local space, so deltas are in the same units as anchoredPosition.
            _cardsParent = (RectTransform)Board.transform;
        }
        private void Update()
        {
            if (!_dragging) return;
            // The button is released but pointer-up has not been handled yet; the views stay put
            // until OnCardPointerUp resolves the drop.
            if (!Input.GetMouseButton(0)) return;

            Vector2 currentLocal;
            // A null camera is the form used for a Screen Space - Overlay canvas; if the
            // conversion fails this frame, the cards simply do not move.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    _cardsParent, Input.mousePosition, null, out currentLocal))
                return;

            // Moving by the delta rather than to the pointer keeps the grab offset and the spacing
            // of a stacked run. For example, a pointer going from (100,50) to (110,45) shifts
            // every view by (10,-5).
            Vector2 delta = currentLocal - _lastPointerLocal;
            _lastPointerLocal = currentLocal;

            foreach (CardView v in _draggedViews)
            {
                v.Rect.anchoredPosition += delta;
            }
        }
        public void OnCardPointerDown(CardView view)
        {
            // Presses are ignored while a move is animating, so a drag cannot start against a
            // state that is about to change.
            if (Manager.IsAnimating)
            {
                return;
            }
            GameState state = Manager.State;
            // Cards already on a foundation are never picked up.
            if (view.CardZone == CardView.Zone.Foundation)
            {
                return;
            }
            if (view.CardZone == CardView.Zone.Tableau)
            {
                Column column = state.Tableau.GetColumn(view.ZoneIndex);
                // Only a card that starts a valid run down to the end of its column can be
                // grabbed; otherwise nothing happens and _dragging stays false.
                if (!column.IsValidRun(view.Position))
                {
                    return;
                }
                _fromFreeCell = false;
                _sourceColumn = view.ZoneIndex;
                _sourceStartIndex = view.Position;
                List<CardView> all = Board.GetColumnViews(view.ZoneIndex);
                _draggedViews.Clear();
                // Collects the pressed card and every view below it in the column, which is the
                // same run IsValidRun just checked.
                for (int i = view.Position; i < all.Count; i++)
                {
                    _draggedViews.Add(all[i]);
                }
            }
            else if (view.CardZone == CardView.Zone.FreeCell)
            {
                if (state.FreeCells[view.ZoneIndex].IsEmpty())
                {
                    return;
                }
                _fromFreeCell = true;
                _sourceCell = view.ZoneIndex;
                _draggedViews.Clear();
                _draggedViews.Add(view);
            }
            _dragging = true;
            foreach (CardView v in _draggedViews)
            {
                // Saves the world position, reparents without keeping it, then restores it. Each
                // card stays visually in place while now living under _cardsParent.
                Vector3 worldPos = v.Rect.position;
                v.transform.SetParent(_cardsParent, false);
                v.Rect.position = worldPos;
            }
            // Seeds the last pointer position at the press point so the first Update delta starts
            // from here; the return value is ignored.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                _cardsParent, Input.mousePosition, null, out _lastPointerLocal);
        }

        public void OnCardPointerUp(CardView view, PointerEventData eventData)
        {
            if (!_dragging) return;
            // The flag is cleared first so Update stops moving cards and a repeated pointer-up
            // does nothing.
            _dragging = false;

            List<RaycastResult> hits = new List<RaycastResult>();
            // Collects every UI object under the release point; the loop acts on the first hit
            // that is a card, slot or column target.
            EventSystem.current.RaycastAll(eventData, hits);

            foreach (RaycastResult hit in hits)
            {
                GameObject go = hit.gameObject;

                CardView dropCard = go.GetComponent<CardView>();
                if (dropCard != null)
                {
                    // The dragged cards lie under the pointer themselves and must be skipped, or a
                    // run would be dropped onto itself.
                    if (_draggedViews.Contains(dropCard)) continue;

                    if (dropCard.CardZone == CardView.Zone.Foundation)
                    {
                        ResolveFoundationDrop(dropCard.ZoneIndex);
                        _draggedViews.Clear();
                        return;
                    }
                    else
                    {
                        // A card stands for its zone, so dropping onto any card of a column or
                        // free cell targets that column or cell.
                        ResolveDrop(dropCard.CardZone, dropCard.ZoneIndex);
                        _draggedViews.Clear();
                        return;
                    }
                }
                FoundationSlot foundSlot = go.GetComponent<FoundationSlot>();
                if (foundSlot != null)
                {
                    ResolveFoundationDrop(foundSlot.FoundationIndex);
                    _draggedViews.Clear();
                    return;
                }

                FreeCellSlot slot = go.GetComponent<FreeCellSlot>();
                if (slot != null)
                {
                    ResolveDrop(CardView.Zone.FreeCell, slot.CellIndex);
                    _draggedViews.Clear();
                    return;
                }

                ColumnSlot col = go.GetComponent<ColumnSlot>();
                if (col != null)
                {
                    ResolveDrop(CardView.Zone.Tableau, col.ColumnIndex);
                    _draggedViews.Clear();
                    return;
                }
            }

            // No target was found, so Sync redraws the board from the unchanged state and the
            // dragged cards snap back.
            _draggedViews.Clear();
            Board.Sync(Manager.State);
        }
        /// <summary>
        /// Picks the validator and executor for the source and target pair. On success the mutation
        /// goes as a delegate to Manager.TryCommitMove; on any rejection Board.Sync redraws from
        /// the unchanged state to return the cards.
        /// </summary>
        private void ResolveDrop(CardView.Zone targetZone, int targetIndex)
        {
            GameState state = Manager.State;

            if (_fromFreeCell)
            {
                if (targetZone == CardView.Zone.FreeCell)
                {
                    FreeCell source = state.FreeCells[_sourceCell];
                    FreeCell target = state.FreeCells[targetIndex];
                    // Dropping a free-cell card back on its own cell fails here, because the
                    // target is the non-empty source.
                    if (MoveValidator.CanMoveFreeToFree(source, target))
                    {
                        Manager.TryCommitMove(() => MoveExecutor.DoMoveFreeToFree(source, target));
                    }
                    else
                    {
                        Board.Sync(state);
                    }
                }
                else
                {
                    FreeCell source = state.FreeCells[_sourceCell];
                    Column target = state.Tableau.GetColumn(targetIndex);
                    if (MoveValidator.CanMoveFreeToColumn(source, target))
                    {
                        Manager.TryCommitMove(() => MoveExecutor.DoMoveFreeToColumn(source, target));
                    }
                    else
                    {
                        Board.Sync(state);
                    }
                }
            }
            else
            {
                if (targetZone == CardView.Zone.FreeCell)
                {
                    // Column to free cell takes a single card only; grabbing position 4 of a
                    // 6-card column gives a length of 2 and is rejected.
                    int runLength = state.Tableau.GetColumn(_sourceColumn).Count() - _sourceStartIndex;
                    FreeCell target = state.FreeCells[targetIndex];
                    if (runLength == 1 && MoveValidator.CanMoveColumnToFree(target))
                    {
                        Manager.TryCommitMove(() => MoveExecutor.DoMoveColumnToFree(state.Tableau, _sourceColumn, target));
                    }
                    else
                    {
                        Board.Sync(state);
                    }
                }
                else
                {
                    // Dropping a run back onto its own column only resets the card positions.
                    if (targetIndex == _sourceColumn)
                    {
                        Board.Sync(state);
                        return;
                    }

                    if (MoveValidator.CanMoveColumnToColumn(state.Tableau, state.FreeCells,
                            _sourceColumn, _sourceStartIndex, targetIndex))
                    {
                        Manager.TryCommitMove(() =>
                            MoveExecutor.DoMoveColumnToColumn(
                                state.Tableau, _sourceColumn, _sourceStartIndex, targetIndex));
                    }
                    else
                    {
                        Board.Sync(state);
                    }
                }
            }
        }
        /// <summary>
        /// Sends the last card of a tableau column to its suit's foundation if legal, otherwise to
        /// the lowest-numbered empty free cell. Does nothing for other zones, for cards that are
        /// not last, or when all four cells are full.
        /// </summary>
        public void OnCardDoubleClick(CardView view)
        {
            if (Manager.IsAnimating) return;

            GameState state = Manager.State;

            if (view.CardZone != CardView.Zone.Tableau)
            {
                return;
            }

            Column col = state.Tableau.GetColumn(view.ZoneIndex);
            if (col.IsEmpty()) return;

            // Only the last card, the one CutRun(Count - 1) removes, can be sent.
            if (view.Position != col.Count() - 1)
            {
                return;
            }

            Card card = col.Bottom();

            Foundation foundation = state.GetFoundation(card.Suit);
            if (MoveValidator.CanMoveColumnToFoundation(col, foundation))
            {
                Manager.TryCommitMove(() =>
                    MoveExecutor.DoMoveColumnToFoundation(state.Tableau, view.ZoneIndex, foundation));
                return;
            }

            int emptyIndex = -1;
            // Scans cells 0 to 3 and takes the first empty one.
            for (int i = 0; i < 4; i++)
            {
                if (state.FreeCells[i].IsEmpty())
                {
                    emptyIndex = i;
                    break;
                }
            }
            if (emptyIndex == -1)
            {
                return; // 四格全满
            }
            FreeCell targetCell = state.FreeCells[emptyIndex];

            Manager.TryCommitMove(() =>
                MoveExecutor.DoMoveColumnToFree(state.Tableau, view.ZoneIndex, targetCell));
        }

        /// <summary>
        /// Same shape as ResolveDrop, for foundation targets; foundationIndex indexes Foundations
        /// directly, and whether the card fits is left to CanAccept.
        /// </summary>
        private void ResolveFoundationDrop(int foundationIndex)
        {
            GameState state = Manager.State;
            Foundation foundation = state.Foundations[foundationIndex];

            if (_fromFreeCell)
            {
                FreeCell source = state.FreeCells[_sourceCell];
                if (MoveValidator.CanMoveFreeToFoundation(source, foundation))
                {
                    Manager.TryCommitMove(() => MoveExecutor.DoMoveFreeToFoundation(source, foundation));
                }
                else
                {
                    Board.Sync(state);
                }
            }
            else
            {
                Column source = state.Tableau.GetColumn(_sourceColumn);
                int runLength = source.Count() - _sourceStartIndex;
                // Only a single card may go from a column to a foundation; a longer run snaps
                // back.
                if (runLength == 1 && MoveValidator.CanMoveColumnToFoundation(source, foundation))
                {
                    Manager.TryCommitMove(() =>
                        MoveExecutor.DoMoveColumnToFoundation(state.Tableau, _sourceColumn, foundation));
                }
                else
                {
                    Board.Sync(state);
                }
            }
        }
    }
}
