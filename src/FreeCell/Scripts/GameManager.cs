/*
 * Runs the game. Start deals the Seed game, and TryCommitMove applies a move closure, plays safe
 * cards home and syncs the board. A coroutine then flies each newly homed card to its foundation
 * slot before checking for a win or a deadlock. _isAnimating is set for the whole flight and
 * blocks both new commits and Undo, and Update maps Ctrl+Z to Undo.
 */
namespace FreeCell
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 游戏流程总控。接通「核心逻辑 GameState/Validator/AutoPlay/UndoManager」与「BoardView 视图」，
    /// 负责落子后的自动弹牌、飞行动画、死局检测、撤销快捷键（Ctrl+Z）。
    /// 设计：CardView 拖动只问 CanDrop（合法性）→ 松手即提交（CommitMove）。
    /// 提交时先存快照 → 改 GameState → 自动弹牌 → 画面同步 → 播飞行动画 → 检查终局。
    /// 撤销：改 GameState → 画面同步。
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public BoardView Board;

        // 每张基础堆进牌时触发的音效
        public UnityEngine.Events.UnityEvent OnCardFlown;

        [Header("基础堆飞行")]
        public float CardFlightSpeed = 1200f;
        public float CardFlightGap = 0.06f;

        /// <summary>
        /// The default matches the number DealCodec reports as unsolvable, so startup logs that
        /// hint.
        /// </summary>
        public int Seed = 11982;

        private GameState _state;
        private UndoManager _undo;
        private bool _isAnimating;

        public GameState State => _state;
        public bool IsAnimating => _isAnimating;

        private void Start()
        {
            NewGame(Seed);
        }

        /// <summary>按种子起一局新牌</summary>
        public void NewGame(int seed)
        {
            // Stopping a running flight also skips its closing flag reset, Sync and end check. The
            // flag is therefore cleared here, and the board is set up again for the new state.
            StopAllCoroutines();
            _isAnimating = false;
            _state = new GameState(seed);
            _undo = new UndoManager();

            if (DealCodec.IsKnownUnsolvable(seed))
                Debug.Log($"提示：第{seed}局已被证明无解，可以尝试，但不可能获胜。");

            Board.SetupGame(_state);
        }

        // ──────────────────────────── 提交移牌 ────────────────────────────

        /// <summary>
        /// 由 CardView 松手时调用。commitAction 是一个只改 GameState 的闭包。
        /// 顺序严格：快照 → 改状态 → 自动弹牌 → 同步 → 飞行动画。
        /// </summary>
        public void TryCommitMove(System.Action commitAction)
        {
            if (_isAnimating) return;

            // 1. 移动前存快照
            GameState before = _state.Clone();
            // The clone above serves only to work out which cards reached a foundation after
            // AutoPlay. This call separately records the undo snapshot.
            _undo.Record(_state);

            // 2. 改状态
            commitAction();
            // Counted once per commit; cards moved by AutoPlay afterwards do not add steps.
            _state.StepCount++;

            // 3. 落子后自动弹牌
            AutoPlay.PlayAllSafeCards(_state);

            // 4. 找出本次新增到基础堆的牌（飞行动画的源头）
            List<Card> homed = FindNewlyHomedCards(before, _state);
            if (homed.Count == 0)
            {
                Board.Sync(_state);
                CheckEndConditions();
                return;
            }

            // 5. 同步画面（新增牌先不显示，标记为飞行占位）
            HashSet<int> flying = new HashSet<int>();
            foreach (Card c in homed) flying.Add(BoardView.CardKey(c));
            // Sync receives the homed cards' keys so it handles them as flying cards until the
            // final Sync after the flight.
            Board.Sync(_state, flying);

            // 6. 播飞行动画
            StartCoroutine(FlyCardsHome(homed));
        }

        private IEnumerator FlyCardsHome(List<Card> homedCards)
        {
            _isAnimating = true;
            foreach (Card card in homedCards)
            {
                CardView view = Board.GetView(card);
                if (view == null) continue; // 没有对应视图则跳过
                // The target is the foundation slot indexed by the suit's numeric value.
                Vector3 target = Board.GetFoundationSlotWorldPosition((int)card.Suit);

                // 飞行期间把牌提到 BoardView 之上（兄弟末位），飞完一次性归位重排
                view.transform.SetParent(Board.transform, true);
                // The reparent just above keeps the world position, so the card stays where it is
                // on screen; moving it to the last sibling then draws it above the rest of the
                // board.
                view.transform.SetAsLastSibling();

                // 播放自动移牌音效
                Debug.Log($"OnCardFlown 触发，尝试播放音效");
                OnCardFlown.Invoke();

                // 匀速平移到基础堆槽位
                while (view != null && view.transform.position != target)
                {
                    view.transform.position = Vector3.MoveTowards(
                        view.transform.position, target, CardFlightSpeed * Time.deltaTime);
                    yield return null;
                }

                // 牌之间的飞行间隔
                if (CardFlightGap > 0f) yield return new WaitForSeconds(CardFlightGap);
            }

            // Cleared only after every card has landed; the board is then rebuilt in its final
            // positions.
            _isAnimating = false;
            Board.Sync(_state);
            CheckEndConditions();
        }

        /// <summary>before/after 做差：返回本次新增到基础堆的牌，按应有顺序</summary>
        private List<Card> FindNewlyHomedCards(GameState before, GameState after)
        {
            List<Card> result = new List<Card>();
            for (int i = 0; i < 4; i++)
            {
                int beforeCount = before.Foundations[i].GetCount();
                int afterCount = after.Foundations[i].GetCount();
                // Foundations grow one rank at a time, so a pile that went from 3 to 5 cards
                // yields ranks 4 and 5 of suit (Suit)i. Results are grouped by pile index, not by
                // the order in which the cards were played.
                for (int rank = beforeCount + 1; rank <= afterCount; rank++)
                    result.Add(new Card((Suit)i, rank));
            }
            return result;
        }

        private void CheckEndConditions()
        {
            if (_state.IsWon())
            {
                Debug.Log("胜利！");
                return; // 不再做死局判定 —— 胜局不算死局
            }
            if (DeadlockDetector.IsDeadlocked(_state))
                Debug.Log("死局：没有合法移动。按 Ctrl+Z 回退，或重开。");
        }

        // ──────────────────────────── 撤销 ────────────────────────────

        public void Undo()
        {
            if (_isAnimating) return;
            // Does nothing before NewGame has created the undo manager, or when no snapshot is
            // left.
            if (_undo == null || !_undo.CanUndo()) return;
            _state = _undo.Undo();
            Board.Sync(_state);
        }

        private void Update()
        {
            // Ctrl+Z 撤销
            if (Input.GetKeyDown(KeyCode.Z))
            {
                // Either Control key must be held when Z goes down.
                bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
                if (ctrl) Undo();
            }
        }
    }
}
