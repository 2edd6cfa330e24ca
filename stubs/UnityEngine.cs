// Stand-in for the UnityEngine members that TelsaTo and its host call. Unity can't be had here:
// these are plain classes with no engine behind them, enough for the plug-in's code to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId;
        private readonly int m_instanceId = ++s_nextInstanceId;

        public string name { get; set; } = "";

        public int GetInstanceID()
        {
            return m_instanceId;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> m_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Unity would send Awake here; the stand-in leaves the messages to the host.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            component.name = name;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in m_components)
            {
                if (component is T found) return found;
            }
            return null;
        }
    }

    /// <summary>
    /// A blank placeholder: there is no texture behind it.
    /// </summary>
    public sealed class Sprite : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }
    }

    /// <summary>
    /// The game's clock; the host sets it, as the engine would each frame.
    /// </summary>
    public static class Time
    {
        public static float time { get; set; }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return Math.Max(a, b); }

        public static float Abs(float value) { return Math.Abs(value); }

        public static float Round(float value) { return MathF.Round(value); }

        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }

        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        /// <summary>
        /// This compares components exactly, while Unity's == also counts vectors a tiny distance
        /// apart as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.Equals(b); }

        public static bool operator !=(Vector3 a, Vector3 b) { return !a.Equals(b); }

        public bool Equals(Vector3 other) { return x == other.x && y == other.y && z == other.z; }

        public override bool Equals(object obj) { return obj is Vector3 other && Equals(other); }

        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Interpolates linearly between its keys (sorted by time) and holds the end values outside
    /// them; a curve with no keys answers 0.
    /// </summary>
    public sealed class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// This stub draws straight lines between keys, while Unity's curves follow each key's
        /// tangents.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
