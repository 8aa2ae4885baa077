// A stand-in for the Unity engine: the frame loop, time, keys and screen.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own entry for the host: runs frames and clears the scene.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            Physics.Clear();
            Input.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            EventSystem.current.currentSelectedGameObject = null;
        }

        /// <summary>
        /// Start for behaviours not yet started, physics, Update, then the coroutines.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Physics.Simulate();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.startFrame < Time.frameCount && Time.time >= coroutine.resumeTime && !coroutine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToArray()
            .SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray())
            .Where(b => b.enabled && b.gameObject.activeInHierarchy);

        /// <summary>
        /// Calls the method of that name, private ones too, if the behaviour has one.
        /// </summary>
        internal static object Call(MonoBehaviour behaviour, string methodName, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(behaviour, arguments);
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02F;
        public static float fixedDeltaTime => 0.02F;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Space,
        A,
        B,
        D,
        S,
        W,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        LeftShift
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downFrames = new Dictionary<KeyCode, int>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => downFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;

        /// <summary>
        /// Unity's default axes: Horizontal from A/D and the side arrows, Vertical from S/W and the up and down arrows.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);

        static float Axis(KeyCode key, KeyCode arrow) => GetKey(key) || GetKey(arrow) ? 1 : 0;

        /// <summary>
        /// The stand-in's call for the host: the key is down from the next frame on.
        /// </summary>
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                downFrames[key] = Time.frameCount + 1;
            }
        }

        public static void Release(KeyCode key) => held.Remove(key);

        internal static void Clear()
        {
            held.Clear();
            downFrames.Clear();
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }
}
