/*
 * Builds and positions the on-screen cards for a GameState. Awake fills the sprite lookup,
 * allocates the per-column lists and binds the eight column zones, four free cells and four
 * foundation slots found under the three zone parents. SetupGame destroys the previous game's
 * cards, lays a transparent drop target in each column, creates one CardView per tableau card and
 * then calls Sync. Sync re-parents every view to match the state and rewrites its zone, index and
 * position, finding views through CardKey. Every card in the state therefore needs a view made by
 * SetupGame before Sync runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FreeCell
{
    public class BoardView : MonoBehaviour
    {
        [Header("牌面素材（画好一张拖一张）")]
        public Sprite[] cardSprites;

        [Header("牌面尺寸")]
        public float cardWidth = 100f;
        public float cardHeight = 140f;

        [Header("叠放错位")]
        public float stackOffset = 40f;       // 牌区里牌和牌之间差多远（露出来的高度）
        public float foundationStackOffset;   // 基础堆那摞牌之间差多远（一般设很小，让花色和点数露出来）

        [Header("场景引用（拖三个区）")]
        public Transform columnZoneParent;    // 第二层的"牌区"
        public Transform freeCellZoneParent;  // 第二层的"空当格区"
        public Transform foundationZoneParent; // 第二层的"基础堆区"

        [Header("引用")]
        public InputHandler inputHandler;     // RuleTest 上的 InputHandler

        // 牌面素材按文件名查表
        private Dictionary<string, Sprite> _spriteByName;

        // 每列当前的 CardView（按牌列顺序，每列底牌→顶牌）
        private List<CardView>[] _columnViews;

        // 第二层8列/4格/4基础堆各自的格子
        private ColumnZone[] _columnZones;
        private FreeCellSlot[] _freeCellSlots;
        private FoundationSlot[] _foundationSlots;

        // 规则层的牌 → 画面层的牌板（UnityEngine.Object 到核心类 Card 的桥 -- 关键表）
        private Dictionary<int, CardView> _viewByCardKey;
        // 这一局所有画面牌板的"总名单"，重开一局时好找到它们清掉
        private List<CardView> _allViews;

        private void Awake()
        {
            // 牌面素材按文件名查表
            BuildSpriteMap();
            // Exactly eight lists, one per column. Sync clears and refills them, so the same list
            // objects live as long as the component.
            _columnViews = new List<CardView>[8];
            for (int i = 0; i < 8; i++)
            {
                _columnViews[i] = new List<CardView>();
            }
            _viewByCardKey = new Dictionary<int, CardView>();
            _allViews = new List<CardView>();
            // 自己去找第二层三个区域下的格子
            CollectColumnZones();
            CollectFreeCellZones();
            CollectFoundationZones();
        }

        /// <summary>按顺序认八个列牌区（第二层）</summary>
        private void CollectColumnZones()
        {
            _columnZones = new ColumnZone[8];
            // On a missing parent or fewer than eight children the method logs and returns,
            // leaving null entries that SetupGame and Sync later index.
            if (columnZoneParent == null)
            {
                Debug.LogError("BoardView：没把\"牌区\"拖到 columnZoneParent！");
                return;
            }
            if (columnZoneParent.childCount < 8)
            {
                Debug.LogError("BoardView：牌区下的列节点不足8个！");
                return;
            }
            // Child order decides the index: child 0 becomes column 0, and any children past the
            // eighth are ignored.
            for (int i = 0; i < 8; i++)
            {
                Transform zoneObj = columnZoneParent.GetChild(i);
                ColumnZone zone = zoneObj.GetComponent<ColumnZone>();
                if (zone == null)
                {
                    // A child without a ColumnZone gets one added, so the scene objects need not
                    // carry the component beforehand.
                    zone = zoneObj.gameObject.AddComponent<ColumnZone>();
                }
                zone.ColumnIndex = i;
                _columnZones[i] = zone;
            }
        }

        /// <summary>按顺序认四个空当格牌区（第二层）</summary>
        private void CollectFreeCellZones()
        {
            _freeCellSlots = new FreeCellSlot[4];
            if (freeCellZoneParent == null)
            {
                Debug.LogError("BoardView：没把\"空当格区\"拖到 freeCellZoneParent！");
                return;
            }
            if (freeCellZoneParent.childCount < 4)
            {
                Debug.LogError("BoardView：空当格区下节点不足4个！");
                return;
            }
            for (int i = 0; i < 4; i++)
            {
                Transform cellObj = freeCellZoneParent.GetChild(i);
                FreeCellSlot slot = cellObj.GetComponent<FreeCellSlot>();
                if (slot == null)
                {
                    slot = cellObj.gameObject.AddComponent<FreeCellSlot>();
                }
                slot.CellIndex = i;
                _freeCellSlots[i] = slot;
            }
        }

        /// <summary>按顺序认四个基础堆牌区（第二层）</summary>
        private void CollectFoundationZones()
        {
            _foundationSlots = new FoundationSlot[4];
            if (foundationZoneParent == null)
            {
                Debug.LogError("BoardView：没把\"基础堆区\"拖到 foundationZoneParent！");
                return;
            }
            if (foundationZoneParent.childCount < 4)
            {
                Debug.LogError("BoardView：基础堆区下节点不足4个！");
                return;
            }
            for (int i = 0; i < 4; i++)
            {
                Transform foundationObj = foundationZoneParent.GetChild(i);
                FoundationSlot slot = foundationObj.GetComponent<FoundationSlot>();
                if (slot == null)
                {
                    slot = foundationObj.gameObject.AddComponent<FoundationSlot>();
                }
                slot.FoundationIndex = i;
                _foundationSlots[i] = slot;
            }
        }

        /// <summary>
        /// Returns the live list that Sync clears and refills, so a caller holding it sees it
        /// change after the next Sync.
        /// </summary>
        public List<CardView> GetColumnViews(int columnIndex)
        {
            return _columnViews[columnIndex];
        }

        public bool HasSprite(string fileName)
        {
            return _spriteByName.ContainsKey(fileName);
        }

        /// <summary>按规则层的牌，查它在画面层的那张牌板</summary>
        public CardView GetView(Card card)
        {
            // Returns null for a card that never had a view created, such as any card that was not
            // in the tableau when SetupGame ran.
            if (_viewByCardKey.TryGetValue(CardKey(card), out CardView view))
            {
                return view;
            }
            return null;
        }

        /// <summary>这个基础堆区住格子这一刻在世界里的中心点</summary>
        public Vector3 GetFoundationSlotWorldPosition(int foundationIndex)
        {
            // Also returns Vector3.zero before Awake has allocated the slots, or for any index
            // outside 0 to 3.
            if (_foundationSlots == null || foundationIndex < 0 || foundationIndex >= 4)
            {
                return Vector3.zero;
            }
            return _foundationSlots[foundationIndex].transform.position;
        }

        public void SetupGame(GameState state)
        {
            // 第一层：先清场（这一局重新开始时用，清掉上一局留下的所有牌）
            foreach (CardView view in _allViews)
            {
                if (view != null)
                {
                    // Destroy takes effect at the end of the frame, so the old objects linger
                    // briefly, but they are already dropped from both lookups below.
                    Destroy(view.gameObject);
                }
            }
            _allViews.Clear();
            _viewByCardKey.Clear();
            // Old drop targets must go before new ones are made, or each restart would stack
            // another one in every column.
            RemoveColumnSlots();
            // 8个牌区各铺一个"接收区"
            for (int col = 0; col < 8; col++)
            {
                MakeColumnSlot(_columnZones[col]);
            }

            // 从 Tableau 读初始牌面，按列顺序生出8列CardView
            for (int colIndex = 0; colIndex < 8; colIndex++)
            {
                Column col = state.Tableau.GetColumn(colIndex);
                for (int pos = 0; pos < col.Count(); pos++)
                {
                    Card card = col.At(pos);
                    // Each view starts under the BoardView itself, and the Sync call below moves
                    // it into its column zone. Only tableau cards get views here, so the state
                    // passed in is expected to have empty free cells and foundations.
                    CreateCardView(card, CardView.Zone.Tableau, colIndex, pos);
                }
            }

            // 第二层：发牌初始状态
            Sync(state);
        }

        /// <summary>同步画面与牌局状态</summary>
        public void Sync(GameState state)
        {
            Sync(state, null);
        }

        /// <summary>
        /// 同步画面与牌局状态（但 skipFoundationKeys 里的基础堆牌这一轮先不动它）
        /// </summary>
        public void Sync(GameState state, HashSet<int> skipFoundationKeys)
        {
            // 第一步：清空之前记录（下棋每走完一步会重建一次）
            for (int i = 0; i < 8; i++)
            {
                _columnViews[i].Clear();
            }

            // 第二步：读牌局8列状态，把每张牌归位到对应牌区，并重新记录列顺序
            for (int colIndex = 0; colIndex < 8; colIndex++)
            {
                Column col = state.Tableau.GetColumn(colIndex);
                for (int pos = 0; pos < col.Count(); pos++)
                {
                    Card card = col.At(pos);
                    // The indexer throws KeyNotFoundException if the card has no view, unlike
                    // GetView, which returns null.
                    CardView view = _viewByCardKey[CardKey(card)];
                    // Sibling index pos + 1 keeps the transparent drop target at index 0, beneath
                    // every card. With stackOffset 40, the card at pos 3 sits at y = -120.
                    PlaceView(view, _columnZones[colIndex].transform, 0f, -pos * stackOffset, pos + 1);
                    view.CardZone = CardView.Zone.Tableau;
                    view.ZoneIndex = colIndex;
                    view.Position = pos;
                    _columnViews[colIndex].Add(view);
                }
            }

            // 第三步：读4个空当格（每格最多一张，也可能是空的）
            for (int i = 0; i < 4; i++)
            {
                if (state.FreeCells[i].IsEmpty())
                {
                    continue;
                }
                Card card = state.FreeCells[i].Peek();
                CardView view = _viewByCardKey[CardKey(card)];
                PlaceView(view, _freeCellSlots[i].transform, 0f, 0f, 0);
                view.CardZone = CardView.Zone.FreeCell;
                view.ZoneIndex = i;
                view.Position = 0;
            }

            // 第四步：读4个基础堆（每堆共0~13张，自下往上A到K，最上面是当前顶牌）
            for (int suitIndex = 0; suitIndex < 4; suitIndex++)
            {
                Foundation foundation = state.Foundations[suitIndex];
                int count = foundation.GetCount();
                for (int layer = 0; layer < count; layer++)
                {
                    // 第 layer 层（从0开始）对应 rank = layer+1
                    int key = CardKey(new Card((Suit)suitIndex, layer + 1));
                    // A skipped card keeps its current parent, position and zone fields until a
                    // later Sync is called without it in the set.
                    if (skipFoundationKeys != null && skipFoundationKeys.Contains(key))
                    {
                        continue;           // 调用方要求这张牌先不规整
                    }
                    CardView view = _viewByCardKey[key];
                    // Higher ranks get larger sibling indices, so they draw over lower ones. With
                    // foundationStackOffset 2, the queen at layer 11 sits at y = -22.
                    PlaceView(view, _foundationSlots[suitIndex].transform, 0f, -layer * foundationStackOffset, layer);
                    view.CardZone = CardView.Zone.Foundation;
                    view.ZoneIndex = suitIndex;
                    view.Position = layer;
                }
            }
        }

        /// <summary>把一张牌板挂到指定父节点下的某个位置，并设定它在兄弟节点里的层序</summary>
        private void PlaceView(CardView view, Transform parent, float x, float y, int siblingIndex)
        {
            // Passing false keeps the anchored position relative to the new parent instead of
            // preserving the old screen position.
            view.transform.SetParent(parent, false);
            view.Rect.anchoredPosition = new Vector2(x, y);
            // In Unity UI, later siblings are drawn on top and receive pointer events first.
            view.transform.SetSiblingIndex(siblingIndex);
        }

        private void CreateCardView(Card card, CardView.Zone zone, int zoneIndex, int position)
        {
            // The object is named after the sprite file name, for example hearts_Q for the queen
            // of hearts.
            GameObject obj = new GameObject("牌_" + GetSpriteFileName(card), typeof(RectTransform));

            // 第一步：挂到 BoardView 节点下
            obj.transform.SetParent(transform, false);

            // 第二步：设尺寸
            RectTransform rect = obj.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(cardWidth, cardHeight);

            // 第三步：加 Image，挂牌面素材（数量不够也不报错）
            Image image = obj.AddComponent<Image>();
            image.color = Color.white;
            image.preserveAspect = true;
            // A card with no matching sprite keeps a plain white Image of card size instead of
            // failing.
            if (_spriteByName.TryGetValue(GetSpriteFileName(card), out Sprite sprite))
            {
                image.sprite = sprite;
            }

            // 第四步：加 CardView 身份证
            CardView view = obj.AddComponent<CardView>();
            view.CardData = card;
            view.CardZone = zone;
            view.ZoneIndex = zoneIndex;
            view.Position = position;
            // The card forwards pointer events only through this reference, so if inputHandler is
            // unassigned the card shows but ignores clicks.
            view.Input = inputHandler;

            _allViews.Add(view);
            // The lookup is keyed by CardKey, so a second view for the same card would replace the
            // first here while both stay in _allViews.
            _viewByCardKey[CardKey(card)] = view;
        }

        /// <summary>在那个牌区底部铺一个"接收区"，让玩家把牌拖到空的那列牌上</summary>
        private void MakeColumnSlot(ColumnZone zone)
        {
            GameObject obj = new GameObject("落点", typeof(RectTransform));
            obj.transform.SetParent(zone.transform, false);

            // 加在最底下，受上面所有牌的射线影响
            RectTransform rect = obj.GetComponent<RectTransform>();
            // With the default centred pivot, a 900-high rect placed at -450 spans from the zone's
            // anchor down to 900 units below it.
            rect.sizeDelta = new Vector2(cardWidth, 900f);
            rect.anchoredPosition = new Vector2(0f, -450f);

            Image image = obj.AddComponent<Image>();
            // Alpha 0 hides the rect, but the Image still counts as a raycast target, so drops on
            // an empty column land on its ColumnSlot.
            image.color = new Color(1, 1, 1, 0); // 完全透明，只管接收事件

            ColumnSlot rcv = obj.AddComponent<ColumnSlot>();
            rcv.ColumnIndex = zone.ColumnIndex;

            // Being first sibling puts it behind the cards added later, so the cards get the
            // pointer first where they overlap.
            obj.transform.SetAsFirstSibling();
        }

        /// <summary>清掉所有牌区里铺的接收区</summary>
        private void RemoveColumnSlots()
        {
            for (int i = 0; i < 8; i++)
            {
                if (_columnZones == null || _columnZones[i] == null)
                {
                    continue;
                }
                foreach (Transform child in _columnZones[i].transform)
                {
                    // Matches by the object name that MakeColumnSlot assigns; renaming it on one
                    // side only would leave old drop targets behind.
                    if (child.name == "落点")
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }

        /// <summary>把一张牌算成一个互不相同的数（花色放高位、点数放低4位，刚好是 Suit * 16 + Rank）</summary>
        public static int CardKey(Card card)
        {
            // Ranks 1 to 13 fit in the low 4 bits, so keys never collide between suits. For
            // example, suit value 2 with rank 12 gives 32 | 12 = 44.
            return ((int)card.Suit << 4) | card.Rank;
        }

        private void BuildSpriteMap()
        {
            _spriteByName = new Dictionary<string, Sprite>();
            // Sprites are matched by their asset name. Null array slots are skipped, and a later
            // sprite with the same name replaces an earlier one.
            foreach (Sprite sprite in cardSprites)
            {
                if (sprite == null)
                {
                    continue;
                }
                _spriteByName[sprite.name] = sprite;
            }

            int[] ranks = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };
            Suit[] suits = { Suit.Spades, Suit.Hearts, Suit.Diamonds, Suit.Clubs };
            string missing = "";
            int missingCount = 0;
            // Checks all 52 expected names and logs any that are absent. Missing sprites are
            // reported but never stop the board from building.
            foreach (var suit in suits)
            {
                foreach (int rank in ranks)
                {
                    string name = GetSpriteFileName(new Card(suit, rank));
                    if (!_spriteByName.ContainsKey(name))
                    {
                        missingCount++;
                        missing += name + " ";
                    }
                }
            }
            if (missingCount == 0)
            {
                Debug.Log("52张牌面全部就位 ✅");
            }
            else
            {
                Debug.Log("牌面缺失 " + missingCount + " 张：" + missing);
            }
        }

        public static string GetSpriteFileName(Card card)
        {
            // Any suit value other than the three listed maps to spades.
            string suitStr = card.Suit switch
            {
                Suit.Clubs => "clubs",
                Suit.Diamonds => "diamonds",
                Suit.Hearts => "hearts",
                _ => "spades"
            };
            string rankStr = card.Rank switch
            {
                1 => "A",
                11 => "J",
                12 => "Q",
                13 => "K",
                _ => card.Rank.ToString()
            };
            // Example: the 10 of diamonds gives diamonds_10 and the ace of clubs gives clubs_A.
            // These must match the sprite asset names.
            return suitStr + "_" + rankStr;
        }
    }
}
