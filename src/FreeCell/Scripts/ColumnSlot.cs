using UnityEngine;

namespace FreeCell
{
    /// <summary>
    /// 挂在列空位 GameObject 上的目标锁定标记。
    /// ColumnIndex: 0..7（牌桌从左到右的列号）
    /// 牌拖到此空位松手时，用此编号定位目标列。
    /// </summary>
    public class ColumnSlot : MonoBehaviour
    {
        /// <summary>
        /// Read on drop to find the target column. Keep it within 0..7.
        /// </summary>
        public int ColumnIndex;
    }
}
