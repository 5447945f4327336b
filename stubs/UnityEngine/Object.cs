// Unity 引擎的简易替身（plain stand-in for the Unity engine, which is not available here）：
// 对象、组件、GameObject。只有 src/ 和宿主用到的成员。
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>同引擎：本帧末才真正销毁（只销毁过 GameObject）</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed in this stub: passing a component throws
            // InvalidCastException, whereas Unity's Destroy removes just that component.
            Engine.QueueDestroy((GameObject)obj);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        /// <summary>
        /// Setting name on a component here changes a separate field and leaves the GameObject's
        /// name alone; in Unity the two share one name.
        /// </summary>
        public override string name => gameObject.name;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal bool stopped;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>同引擎：立刻跑到第一个 yield，之后每帧 Update 之后再走一步</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this, routine = routine };
            Engine.StartCoroutine(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Transform 是它的第一个组件；要 RectTransform 的就直接是 RectTransform
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.roots.Add(transform);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Register(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }
}
