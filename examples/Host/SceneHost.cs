/*
 * Plays the part of a Unity scene file and player for the FreeCell scripts: it builds GameObjects,
 * fills the fields of BoardView, GameManager and InputHandler, then steps the engine frame by
 * frame while feeding pointer and key input. BuildGame must run first, since Execute, PrintBoard
 * and FindView use the Board and Manager it sets. Pointer input goes two ways at once: the static
 * Input state (mouse position, buttons, keys) is set around frames, and CardView's pointer
 * handlers are called directly. Every recognised command ends in RunUntilIdle, so the board is
 * printed only once Manager reports no animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FreeCell
{
    /// <summary>
    /// 宿主：做 Unity 里场景文件和播放器的那一份活。
    /// 搭出脚本要的场景、设好字段，然后一帧一帧地跑，把指针和按键送给脚本。
    /// </summary>
    public class SceneHost
    {
        /// <summary>
        /// One frame's Time.deltaTime; Drag, PressUndo and RunUntilIdle advance game time in steps
        /// of 1/60 s.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        private const int DragFrames = 4;        // 拖动时指针走几帧到目标

        /// <summary>
        /// Set by BuildGame and null until it has run.
        /// </summary>
        public BoardView Board;
        public GameManager Manager;

        /// <summary>搭牌桌场景（再搭一次就换掉上一个场景），开始运行；seed 为空时用 GameManager 自己的 Seed</summary>
        public void BuildGame(int? seed)
        {
            Engine.NewScene();
            // Its Awake, run by Engine.Play, sets EventSystem.current, which Pointer hands to
            // every synthetic event.
            new GameObject("EventSystem", typeof(EventSystem));

            // 牌桌：上面一排 4 个空当格 + 4 个基础堆，下面 8 列
            GameObject boardObj = new GameObject("牌桌", typeof(RectTransform));
            // Board is assigned before the zones are made because MakeZone reads its cardWidth and
            // cardHeight.
            Board = boardObj.AddComponent<BoardView>();
            // Slots sit at x + i * spacing: columns at -700, -500 … 700 on y = 100, free cells at
            // -700 … -340 and foundations at 340 … 700 on y = 300. Only cell and foundation slots
            // get an Image, so only those can be hit by EventSystem.RaycastAll when empty.
            Board.columnZoneParent = MakeZone("牌区", boardObj.transform, 8, -700f, 100f, 200f, false);
            Board.freeCellZoneParent = MakeZone("空当格区", boardObj.transform, 4, -700f, 300f, 120f, true);
            Board.foundationZoneParent = MakeZone("基础堆区", boardObj.transform, 4, 340f, 300f, 120f, true);

            // 牌面素材缺着：52 张空白占位图，名字按 BoardView 的文件名
            List<Sprite> sprites = new List<Sprite>();
            foreach (Card card in new Deck().GetAllCards())
            {
                sprites.Add(new Sprite { name = BoardView.GetSpriteFileName(card) });
            }
            Board.cardSprites = sprites.ToArray();

            Manager = new GameObject("GameManager").AddComponent<GameManager>();
            Manager.Board = Board;
            // Without a seed, the Seed that GameManager already holds is kept.
            if (seed.HasValue)
            {
                Manager.Seed = seed.Value;
            }
            // A fresh event replaces whatever OnCardFlown held, so its only listener is the
            // console line.
            Manager.OnCardFlown = new UnityEvent();
            Manager.OnCardFlown.AddListener(() => Console.WriteLine("♪ 牌进基础堆（此处播放音效）"));

            InputHandler input = new GameObject("InputHandler").AddComponent<InputHandler>();
            // Wired both ways: the handler knows the manager, and the board knows the handler.
            input.Manager = Manager;
            Board.inputHandler = input;

            // Play sends Awake to every script added above; RunUntilIdle then runs at least one
            // frame, so each Start runs before the first PrintBoard.
            Engine.Play();
            RunUntilIdle();
        }

        /// <summary>场景里只有一个挂着该脚本的 GameObject，跑一帧（它的 Start 打印校验）；没有这个脚本返回 false</summary>
        public bool BuildVerifier(string scriptName)
        {
            // Names resolve inside GameManager's assembly under the FreeCell namespace, so
            // "DeckTest" looks up FreeCell.DeckTest; types that are not MonoBehaviours are
            // rejected like missing ones.
            Type type = typeof(GameManager).Assembly.GetType("FreeCell." + scriptName);
            if (type == null || !type.IsSubclassOf(typeof(MonoBehaviour)))
            {
                return false;
            }
            Engine.NewScene();
            // Passing the type makes the constructor add and register the component; Play then
            // sends it Awake and the single frame runs its Start.
            new GameObject(scriptName, type);
            Engine.Play();
            Engine.RunFrame(FrameTime);
            return true;
        }

        /// <summary>执行一条命令，跑帧直到飞牌结束；命令或牌不认识返回 false</summary>
        public bool Execute(string line)
        {
            // Empty entries are dropped, so extra spaces do no harm. For drag, the second word is
            // the card and the rest is joined back into the target, e.g. "drag X col 3" gives
            // target "col 3".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // && checks the word count before the action, so a command with the wrong number of
            // words sends no input and returns false; "new" also needs an integer.
            bool known = words.Length > 0 && words[0] switch
            {
                "drag" => words.Length >= 3 && Drag(words[1], string.Join(" ", words, 2, words.Length - 2)),
                "dbl" => words.Length == 2 && DoubleClick(words[1]),
                "undo" => words.Length == 1 && PressUndo(),
                "new" => words.Length == 2 && int.TryParse(words[1], out int number) && NewGame(number),
                _ => false
            };
            if (known)
            {
                // Frames run only after a recognised command whose card and target were found, so
                // anything else leaves the scene untouched.
                RunUntilIdle();
            }
            return known;
        }

        /// <summary>按下 CARD，按住左键几帧移到 TARGET，在那里松开</summary>
        public bool Drag(string cardName, string target)
        {
            CardView view = FindView(cardName);
            Vector3? to = TargetPoint(target);
            // Both lookups happen before any input is sent, so a bad card or target sends nothing.
            if (view == null || to == null)
            {
                return false;
            }
            Vector3 from = view.transform.position;
            Input.mousePosition = from;
            Input.SetMouseButton(0, true);
            view.OnPointerDown(Pointer(from, 1));
            // With DragFrames = 4 the pointer sits at 1/4, 2/4, 3/4 and finally exactly at the
            // target, running one frame at each so per-frame scripts see the held button move.
            for (int step = 1; step <= DragFrames; step++)
            {
                Input.mousePosition = from + (to.Value - from) * ((float)step / DragFrames);
                Engine.RunFrame(FrameTime);
            }
            Input.SetMouseButton(0, false);
            // Release comes right after the last frame; the frames that follow are run by
            // Execute's RunUntilIdle.
            view.OnPointerUp(Pointer(to.Value, 1));
            return true;
        }

        /// <summary>原地点两下：按下、松开、点击（clickCount 1），再来一遍（clickCount 2）</summary>
        public bool DoubleClick(string cardName)
        {
            CardView view = FindView(cardName);
            if (view == null)
            {
                return false;
            }
            Vector3 at = view.transform.position;
            Input.mousePosition = at;
            // No frame runs between the two clicks, so both land within one frame and only
            // clickCount tells the second from the first.
            for (int count = 1; count <= 2; count++)
            {
                Input.SetMouseButton(0, true);
                view.OnPointerDown(Pointer(at, count));
                Input.SetMouseButton(0, false);
                view.OnPointerUp(Pointer(at, count));
                view.OnPointerClick(Pointer(at, count));
            }
            return true;
        }

        /// <summary>按住 Ctrl，Z 按下一帧</summary>
        public bool PressUndo()
        {
            // SetKey marks Z as pressed this frame and RunFrame's EndFrame clears that, so
            // GetKeyDown(Z) is true for exactly this frame while LeftControl is held.
            Input.SetKey(KeyCode.LeftControl, true);
            Input.SetKey(KeyCode.Z, true);
            Engine.RunFrame(FrameTime);
            Input.SetKey(KeyCode.Z, false);
            Input.SetKey(KeyCode.LeftControl, false);
            return true;
        }

        /// <summary>同"新局"按钮；抛出的异常照引擎的样子记下，游戏继续</summary>
        private bool NewGame(int number)
        {
            // The command still counts as recognised, so frames run and the board is reprinted
            // after the logged error.
            try
            {
                Manager.NewGame(number);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        public void RunUntilIdle()
        {
            // do-while runs one frame even when nothing animates, letting pending Start calls and
            // end-of-frame destroys happen; it then continues while Manager.IsAnimating is true.
            do
            {
                Engine.RunFrame(FrameTime);
            }
            while (Manager.IsAnimating);
        }

        /// <summary>按画面打印牌桌：每列按 CardView 的兄弟顺序、4 个空当格、每个基础堆的顶牌</summary>
        public void PrintBoard()
        {
            // Relies on MakeZone's slot order: child i of each zone is slot i + 1.
            for (int i = 0; i < 8; i++)
            {
                Console.WriteLine("列" + (i + 1) + ": " + CardsUnder(Board.columnZoneParent.GetChild(i), false));
            }
            string cells = "";
            string homes = "";
            for (int i = 0; i < 4; i++)
            {
                cells += "[" + CardsUnder(Board.freeCellZoneParent.GetChild(i), true) + "] ";
                homes += "[" + CardsUnder(Board.foundationZoneParent.GetChild(i), true) + "] ";
            }
            Console.WriteLine("空当格: " + cells.TrimEnd());
            Console.WriteLine("基础堆: " + homes.TrimEnd());
        }

        /// <summary>
        /// Scans a fresh deck for the card whose sprite name equals cardName and asks Board for its
        /// view; a name matching no card gives null.
        /// </summary>
        public CardView FindView(string cardName)
        {
            foreach (Card card in new Deck().GetAllCards())
            {
                if (BoardView.GetSpriteFileName(card) == cardName)
                {
                    return Board.GetView(card);
                }
            }
            return null;
        }

        /// <summary>目标点：一张牌的中心，或 col N / cell N / home N（从 1 数）</summary>
        private Vector3? TargetPoint(string target)
        {
            string[] parts = target.Split(' ');
            // n counts from 1; "col 9", "cell 0" or a non-numeric second word falls through and is
            // tried as a card name below.
            if (parts.Length == 2 && int.TryParse(parts[1], out int n) && n >= 1)
            {
                if (parts[0] == "col" && n <= 8)
                {
                    // 列的"落点"高 900、中心在列下 450：取它靠下的一点，避开列里的牌
                    return Board.columnZoneParent.GetChild(n - 1).position + new Vector3(0f, -890f, 0f);
                }
                if (parts[0] == "cell" && n <= 4)
                {
                    return Board.freeCellZoneParent.GetChild(n - 1).position;
                }
                if (parts[0] == "home" && n <= 4)
                {
                    return Board.foundationZoneParent.GetChild(n - 1).position;
                }
            }
            CardView view = FindView(target);
            return view == null ? null : view.transform.position;
        }

        /// <summary>
        /// The Vector3 position loses its z when it is assigned to the Vector2 field.
        /// </summary>
        private static PointerEventData Pointer(Vector3 position, int clickCount)
        {
            return new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                clickCount = clickCount,
                position = position
            };
        }

        /// <summary>
        /// The zone container sits at its parent's origin; each slot is named name plus its 1-based
        /// number and placed at world (x + i * spacing, y), e.g. free cell 3 at (-460, 300).
        /// </summary>
        private Transform MakeZone(string name, Transform parent, int count, float x, float y, float spacing, bool withImage)
        {
            GameObject zone = new GameObject(name, typeof(RectTransform));
            zone.transform.SetParent(parent, false);
            for (int i = 0; i < count; i++)
            {
                GameObject child = new GameObject(name + (i + 1), typeof(RectTransform));
                child.transform.SetParent(zone.transform, false);
                child.transform.position = new Vector3(x + i * spacing, y, 0f);
                if (withImage)
                {
                    // 空位的底图
                    ((RectTransform)child.transform).sizeDelta = new Vector2(Board.cardWidth, Board.cardHeight);
                    child.AddComponent<Image>();
                }
            }
            return zone.transform;
        }

        /// <summary>父节点下各 CardView 的牌名（兄弟顺序）；topOnly 只要最上面一张</summary>
        public static string CardsUnder(Transform parent, bool topOnly)
        {
            // Children without a CardView are skipped. With topOnly each card overwrites the
            // previous one, so the last sibling wins, and an empty slot gives an empty string.
            string cards = "";
            foreach (Transform child in parent)
            {
                CardView view = child.GetComponent<CardView>();
                if (view == null)
                {
                    continue;
                }
                string name = BoardView.GetSpriteFileName(view.CardData);
                cards = topOnly ? name : cards + name + " ";
            }
            return cards.TrimEnd();
        }
    }
}
