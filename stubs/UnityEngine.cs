// Stand-in for the Unity engine: only the members the scripts call. It runs the engine's part in
// one process: Awake, OnEnable and OnDisable as objects change activity, and coroutines stepped a
// frame at a time by Engine.Step. Nothing is rendered, played or decoded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        private bool _destroyed;

        public string name { get; set; }

        /// <summary>
        /// Destroy takes effect at once here, while Unity waits until after the current Update
        /// loop. A destroyed GameObject is only deactivated and unparented, and its components are
        /// not marked destroyed, unlike Unity, which destroys them with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.SetActive(false);
                gameObject.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                // A removed component is sent nothing here, while Unity sends it OnDestroy, and
                // OnDisable if it was enabled.
                component.gameObject.components.Remove(component);
            }
            obj._destroyed = true;
        }

        // One scene here, and nothing unloads it.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null && !exists._destroyed;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object here carries a RectTransform, as the objects of a canvas do.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Refresh();
            return component;
        }

        internal void Refresh()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Refresh();
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Refresh();
        }

        internal void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            gameObject.Collect(found, includeInactive);
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            gameObject.Refresh();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable here, unlike Unity; messages here follow
        /// GameObject activity only.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<IEnumerator, MonoBehaviour> running = new Dictionary<IEnumerator, MonoBehaviour>();
        private bool _awake;
        private bool _live;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                running[routine] = this;
        }

        public void StopAllCoroutines()
        {
            foreach (IEnumerator routine in running.Where(pair => pair.Value == this).Select(pair => pair.Key).ToList())
                running.Remove(routine);
        }

        /// <summary>
        /// Whatever a coroutine yields waits exactly one frame here, while Unity waits on yielded
        /// instructions and nested coroutines.
        /// </summary>
        internal static void StepCoroutines()
        {
            foreach (IEnumerator routine in running.Keys.ToList())
            {
                if (running.ContainsKey(routine) && !routine.MoveNext())
                    running.Remove(routine);
            }
        }

        // Sends Awake the first time the object is active in the hierarchy, then OnEnable and
        // OnDisable whenever that changes.
        internal void Refresh()
        {
            bool live = gameObject.activeInHierarchy;
            if (live == _live)
                return;
            _live = live;
            if (!live)
            {
                StopAllCoroutines();
                Send("OnDisable");
                return;
            }
            if (!_awake)
            {
                _awake = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        private void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    // The frame loop: one call is one frame.
    public static class Engine
    {
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour.StepCoroutines();
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Width, height and depth are ignored here, unlike Unity's RenderTexture, which keeps
        /// them.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.Video
{
    public enum VideoAspectRatio
    {
        FitInside,
        FitOutside
    }

    // Decodes nothing: it is prepared as soon as it is asked to be.
    public class VideoPlayer : Behaviour
    {
        public event Action<VideoPlayer> prepareCompleted;

        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare()
        {
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
