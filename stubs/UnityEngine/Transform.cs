// Unity 引擎的简易替身（plain stand-in for the Unity engine, which is not available here）：
// Transform / RectTransform 的父子层级与位置。
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Transform parent => _parent;
        public int childCount => children.Count;

        /// <summary>世界位置 = 父节点的世界位置 + 自己的本地位置</summary>
        public Vector3 position
        {
            // Positions simply add up along the parents; unlike Unity, rotation and scale play no
            // part.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        // 同级兄弟（根节点的兄弟就是场景里的其它根节点）
        private List<Transform> Siblings => _parent == null ? Engine.roots : _parent.children;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Siblings.Remove(this);
            _parent = parent;
            Siblings.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        internal void Detach()
        {
            Siblings.Remove(this);
            _parent = null;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>遍历子节点（遍历的是一份拷贝，边遍历边销毁也不怕）</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>矩形 = 以自己位置为中心、sizeDelta 大小</summary>
        internal bool Contains(Vector2 point)
        {
            // The rect is always centred on position; Unity's RectTransform also takes its pivot
            // into account.
            Vector3 center = position;
            return Math.Abs(point.x - center.x) <= sizeDelta.x / 2f
                && Math.Abs(point.y - center.y) <= sizeDelta.y / 2f;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>没有相机时：屏幕点减去矩形的世界位置</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
