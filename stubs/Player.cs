// Engine stand-in (not Unity): time, input set by the host, cursor, application, screen, debug
// output and the inspector attributes, written from ../shared/engine-stand-in.md and the callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Next = new(), s_Held = new(), s_Previous = new();
        static float s_NextX, s_NextY, s_X, s_Y;

        /// <summary>Host-only: the keys held and the mouse axes for the next frame.</summary>
        public static void Set(IEnumerable<KeyCode> held, float mouseX = 0, float mouseY = 0)
        {
            s_Next = new HashSet<KeyCode>(held);
            s_NextX = mouseX;
            s_NextY = mouseY;
        }

        internal static void NextFrame()
        {
            s_Previous = s_Held;
            s_Held = new HashSet<KeyCode>(s_Next);
            s_X = s_NextX;
            s_Y = s_NextY;
        }

        internal static void Reset()
        {
            s_Next = new(); s_Held = new(); s_Previous = new();
            s_NextX = s_NextY = s_X = s_Y = 0;
        }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Held.Contains(key) && !s_Previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_Held.Contains(key) && s_Previous.Contains(key);
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown => s_Held.Any(k => !s_Previous.Contains(k));

        /// <summary>
        /// Only the two mouse axes are wired. Any other name, Horizontal and Vertical included,
        /// reads 0 in this stub. Unity reads those two from the keys and throws for an axis name it
        /// does not know.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Mouse X" => s_X,
            "Mouse Y" => s_Y,
            _ => 0,
        };
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>Host-only: set by Quit.</summary>
        public static bool quitRequested;
        /// <summary>
        /// Only sets the flag for the host, while Unity closes the running player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 unless the host sets it. Unity's width and height are read-only
        /// and report the real window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, unlike Unity, which shows the lines in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }

    // Inspector attributes: markers only.
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.PlayerLoop
{
    /// <summary>Placeholder so that src/'s using line resolves.</summary>
    public struct Initialization { }
}

namespace UnityEngine.Audio
{
    /// <summary>Placeholder so that src/'s using line resolves.</summary>
    public class AudioMixer { }
}

namespace Unity.Mathematics
{
    /// <summary>Stand-in for Unity.Mathematics.Random: a xorshift that refuses the seed 0.</summary>
    public struct Random
    {
        uint state;

        public Random(uint seed)
        {
            if (seed == 0) throw new ArgumentException("Seed must be non-zero", nameof(seed));
            state = seed;
        }

        uint NextState()
        {
            uint t = state;
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            return t;
        }

        /// <summary>A number in [0, max).</summary>
        public int NextInt(int max) => (int)((NextState() * (ulong)max) >> 32);
    }
}
