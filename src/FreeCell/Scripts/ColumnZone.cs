using UnityEngine;

namespace FreeCell
{
    /// <summary>
    /// 一整列的“接收区域”。
    /// 挂在列容器 GameObject 上，Rect 用于坐标包含判定。
    /// 一列张数无上限，ColumnIndex 只记录它在牌桌中的位置。
    /// </summary>
    public class ColumnZone : MonoBehaviour
    {
        /// <summary>列在牌桌中的横向位置（左→右 0..7）</summary>
        public int ColumnIndex;

        /// <summary>整列的区域</summary>
        public RectTransform Rect;

        private void Awake()
        {
            // This replaces any value set in the Inspector, so Rect always belongs to this
            // GameObject.
            Rect = GetComponent<RectTransform>();
        }
    }
}
