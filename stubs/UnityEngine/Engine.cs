// Unity 引擎的简易替身（plain stand-in for the Unity engine, which is not available here）：
// 场景与帧循环。宿主（examples/Host）用它开始运行、一帧一帧地跑。
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<GameObject> _toDestroy = new List<GameObject>();
        private static bool _playing;

        /// <summary>换一个空场景（同加载场景：旧场景的东西全部销毁）</summary>
        public static void NewScene()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.gameObject);
            }
            _behaviours.Clear();
            _coroutines.Clear();
            _toDestroy.Clear();
            _playing = false;
            Input.Reset();
        }

        /// <summary>开始运行：搭场景时挂上的脚本先全部 Awake（Start 在第一帧）</summary>
        public static void Play()
        {
            MonoBehaviour[] built = _behaviours.ToArray();
            _playing = true;
            foreach (MonoBehaviour behaviour in built)
            {
                Send(behaviour, "Awake");
            }
        }

        /// <summary>跑一帧：没 Start 过的先 Start，再全部 Update，再各协程走一步，最后执行本帧的销毁</summary>
        public static void RunFrame(float deltaTime)
        {
            // Unlike Unity, this frame loop sends only Awake, Start and Update; a script's
            // OnEnable, LateUpdate, FixedUpdate or OnDestroy never runs here.
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (!behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour.started && !behaviour.destroyed)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.stopped || co.owner.destroyed)
                {
                    _coroutines.Remove(co);
                    continue;
                }
                if (co.wait > 0f && (co.wait -= deltaTime) > 0f)
                {
                    continue;
                }
                if (!Step(co))
                {
                    _coroutines.Remove(co);
                }
            }
            foreach (GameObject obj in _toDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            _toDestroy.Clear();
            Input.EndFrame();
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            _behaviours.Add(behaviour);
            if (_playing)
            {
                Send(behaviour, "Awake"); // 运行中挂上的脚本立刻 Awake
            }
        }

        internal static void StartCoroutine(Coroutine co)
        {
            if (Step(co) && !co.stopped)
            {
                _coroutines.Add(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (co.owner == owner)
                {
                    co.stopped = true;
                }
            }
            _coroutines.RemoveAll(co => co.owner == owner);
        }

        internal static void QueueDestroy(GameObject obj)
        {
            _toDestroy.Add(obj);
        }

        // 协程走一步；yield return null 等一帧，WaitForSeconds 等那么久的游戏时间
        private static bool Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            co.wait = co.routine.Current is WaitForSeconds w ? w.seconds : 0f;
            return true;
        }

        // 同引擎：脚本的消息抛了异常就记一条错误，这一帧照常往下走
        private static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // 销毁：连同子节点，离开父节点，不再收到任何消息
        private static void DestroyNow(GameObject obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            obj.destroyed = true;
            foreach (Transform child in obj.transform)
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component component in obj.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour)
                {
                    _behaviours.Remove(behaviour);
                }
            }
            obj.transform.Detach();
        }
    }
}
