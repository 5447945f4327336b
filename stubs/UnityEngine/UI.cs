// Unity 引擎的简易替身（plain stand-in for the Unity engine, which is not available here）：
// UnityEvent、UI.Image 与 EventSystems（指针事件、射线检测）。
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners)
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>只记属性，不画图；射线检测认它</summary>
    public class Image : Behaviour
    {
        public Color color;
        public bool preserveAspect;
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle,
        }

        public InputButton button;
        public int clickCount;
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void Awake()
        {
            current = this;
        }

        /// <summary>所有矩形盖住该点的 Image，最上面的在前（层级里画得越晚越在上）</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Unlike Unity's RaycastAll, the list is not cleared first, and every Image counts,
            // with no Canvas, raycaster or raycastTarget check.
            foreach (Transform root in Engine.roots)
            {
                Collect(root, eventData.position, raycastResults);
            }
        }

        private static void Collect(Transform node, Vector2 point, List<RaycastResult> results)
        {
            if (node.GetComponent<Image>() != null && node is RectTransform rect && rect.Contains(point))
            {
                results.Insert(0, new RaycastResult { gameObject = node.gameObject });
            }
            foreach (Transform child in node.children)
            {
                Collect(child, point, results);
            }
        }
    }
}
