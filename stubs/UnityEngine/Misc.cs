// Unity 引擎的简易替身（plain stand-in for the Unity engine, which is not available here）：
// 日志、输入、时间、素材等零散类型。Input 的状态由宿主设置。
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    /// <summary>日志打到标准输出</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("警告: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("错误: " + message);
        }

        public static void LogException(Exception exception)
        {
            // Prints only the exception's type name and message; Unity's LogException also logs
            // the stack trace.
            LogError(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public enum KeyCode
    {
        Z,
        LeftControl,
        RightControl,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _downThisFrame = new HashSet<KeyCode>();
        private static readonly bool[] _buttons = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _downThisFrame.Contains(key);
        public static bool GetMouseButton(int button) => _buttons[button];

        /// <summary>宿主用：按下 / 松开一个键（按下的那一帧 GetKeyDown 为真）</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (!held)
            {
                _held.Remove(key);
            }
            else if (_held.Add(key))
            {
                _downThisFrame.Add(key);
            }
        }

        /// <summary>宿主用：鼠标键按住 / 松开</summary>
        public static void SetMouseButton(int button, bool held)
        {
            _buttons[button] = held;
        }

        internal static void EndFrame()
        {
            _downThisFrame.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            _downThisFrame.Clear();
            Array.Clear(_buttons);
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Here deltaTime is whatever the host passes to Engine.RunFrame, while Unity measures it
        /// from real frame time.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
