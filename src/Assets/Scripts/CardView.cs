/*
 * Attached to each card object by BoardView. It holds which card it shows and where it sits, and
 * forwards left-button pointer down, pointer up and double-click events to an InputHandler.
 * BoardView rewrites the location fields on every Sync and reads Rect when placing the card.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FreeCell
{
    public class CardView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>牌在哪个牌区</summary>
        public enum Zone
        {
            Tableau,    // 8列牌区
            FreeCell,   // 空当格（4格）
            Foundation, // 基础堆（4堆）
        }

        // 这张牌是谁
        public Card CardData;

        // 这张牌在哪个牌区
        public Zone CardZone;

        // 牌区上第几个（0~7 牌区 / 0~3 格区 / 0~3 堆区）
        public int ZoneIndex;

        // 牌区内的位置（从底牌0开始往上）
        public int Position;

        // 自己的RectTransform
        public RectTransform Rect;

        // 引用输入处理
        public InputHandler Input;

        private void Awake()
        {
            // Cached once so BoardView.PlaceView can set anchoredPosition without a component
            // lookup each time.
            Rect = GetComponent<RectTransform>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Right and middle buttons are ignored in all three handlers.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (Input != null)
            {
                Input.OnCardPointerDown(this);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (Input != null)
            {
                Input.OnCardPointerUp(this, eventData);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            // Only a click count of exactly 2 fires, so a third rapid click does not trigger a
            // second double-click.
            if (eventData.clickCount == 2 && Input != null)
            {
                Input.OnCardDoubleClick(this);
            }
        }
    }
}
