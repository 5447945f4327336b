using UnityEngine;

namespace FreeCell
{
    /// <summary>
    /// 挂在空当位 GameObject 上的目标锁定标记。
    /// CellIndex: 0..3 从左到右，与 GameState.FreeCells[] 一一对应。
    /// </summary>
    public class FreeCellSlot : MonoBehaviour
    {
        public int CellIndex;
    }
}
