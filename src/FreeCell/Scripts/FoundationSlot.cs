using UnityEngine;

namespace FreeCell
{
    /// <summary>
    /// 挂在基础堆空位 GameObject 上的目标锁定标记。
    /// FoundationIndex: 0..3，与 Suit 枚举的数值一一对应。
    /// </summary>
    public class FoundationSlot : MonoBehaviour
    {
        /// <summary>
        /// GameManager also places cards by (int)card.Suit, so slot order must match the Suit
        /// values.
        /// </summary>
        public int FoundationIndex;
    }
}
