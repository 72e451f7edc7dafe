// Plain in-process stand-in for the Unity engine: only the members the add-on and its example call.
// Objects live in one process-wide list instead of a scene, and nothing renders.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        /// <summary>False for null and for destroyed objects, as the engine's own check.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;
        /// <summary>Destroys at once; a GameObject takes its components and children with it.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is null) return;
            obj.destroyed = true;
            if (obj is not GameObject go) return;
            GameObject.all.Remove(go);
            foreach (var component in go.components) component.destroyed = true;
            foreach (var child in GameObject.all.Where(o => o.transform.parent == go.transform).ToList()) Destroy(child);
        }
        /// <summary>Live components on active objects, in the order they were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => c).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => this && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>Every object gets a Transform, a RectTransform where one is asked for.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components.Where(t => t != typeof(RectTransform))) Add((Component)Activator.CreateInstance(type));
            all.Add(this);
        }
        private T Add<T>(T component) where T : Component { component.gameObject = this; components.Add(component); return component; }
        public T AddComponent<T>() where T : Component, new() => Add(new T());
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => c);
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>Only objects that are active with all their parents are found.</summary>
        public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component { }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public void SetParent(Transform value, bool worldPositionStays) => parent = value;
    }

    /// <summary>Plain values: the stand-in stores what it is given and lays nothing out.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, sizeDelta, anchoredPosition, offsetMin, offsetMax;
    }

    public enum RenderMode { ScreenSpaceOverlay }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new(0f, 0f);
        public static Vector2 one => new(1f, 1f);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>Real seconds since the stand-in started, unaffected by time scale.</summary>
        public static float unscaledTime => (float)clock.Elapsed.TotalSeconds;
    }

    public static class Mathf
    {
        /// <summary>Equal within a millionth of the larger magnitude, or of 1 near zero.</summary>
        public static bool Approximately(float a, float b) => Math.Abs(a - b) <= 1e-6f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
    }
}

namespace UnityEngine.UI
{
    /// <summary>Shared by everything drawn on a canvas.</summary>
    public class Graphic : Behaviour
    {
        public Color color;
        public bool raycastTarget = true;
        public RectTransform rectTransform => gameObject.GetComponent<RectTransform>();
    }

    public sealed class Image : Graphic { }

    public sealed class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ScaleWithScreenSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
        public float matchWidthOrHeight;
    }
}
