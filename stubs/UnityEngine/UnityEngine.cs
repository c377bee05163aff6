// Stand-in for Unity's UnityEngine: only the members the game calls, run by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed && !(o is Component c && c.gameObject.destroyed);
        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unlike Unity, which destroys at the end of the frame, Destroy here acts at once, like
        /// DestroyImmediate.
        /// </summary>
        public static void Destroy(Object o) => DestroyImmediate(o);

        public static void DestroyImmediate(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children) DestroyImmediate(child.gameObject);
                Engine.objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        /// <summary>
        /// Unity applies this only to root objects; this stub also marks a child object as kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = Instantiate(original);
            clone.transform.position = position;
            return clone;
        }

        /// <summary>Clones the whole hierarchy with the serialized fields; references into it point at the clones, others stay.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var wasLoading = Engine.loading;
            Engine.loading = true;
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            Clone(root.transform, null, map);
            map[root].name += "(Clone)";
            foreach (var (from, to) in map)
                if (from is Component && !(from is Transform))
                    for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Engine.Serialized))
                        {
                            var value = field.GetValue(from);
                            field.SetValue(to, value is Object o && map.TryGetValue(o, out var copy) ? copy : value);
                        }
            Engine.loading = wasLoading;
            Engine.AwakeAll();
            return (T)map[original];
        }

        static void Clone(Transform original, Transform parent, Dictionary<Object, Object> map)
        {
            var from = original.gameObject;
            var to = new GameObject(from.name, original.GetType()) { tag = from.tag, active = from.active };
            to.transform.SetParent(parent, false);
            to.transform.localPosition = original.localPosition;
            to.transform.localScale = original.localScale;
            map[from] = to;
            map[original] = to.transform;
            foreach (var c in from.components.Skip(1)) map[c] = to.AddComponent(c.GetType());
            foreach (var child in original.children) Clone(child, to.transform, map);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.AwakeAll();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.AwakeAll();
            return component;
        }

        /// <summary>
        /// Unlike Unity, a path with slashes is not resolved; the name must equal the object's own.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active.FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag gives an empty result here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active.Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Returns nothing here, while Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Unlike Unity, the world position only adds up the parents' local positions; their
            // scale and rotation are not applied.
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            parent = newParent;
            if (worldPositionStays) position = world;
        }

        internal List<Transform> children => Engine.objects.Select(g => g.transform).Where(t => ReferenceEquals(t.parent, this)).ToList();
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color { r = 1, a = 1 };
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// The float range here excludes max, while Unity's float Range includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.frameLength * timeScale;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in memory only, for as long as the program runs.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void Save() { }
        public static void DeleteAll() => ints.Clear();
    }

    public static class Input
    {
        internal static readonly bool[] buttons = new bool[3];
        public static int touchCount { get; internal set; }
        public static bool GetMouseButton(int button) => buttons[button];
    }

    public class Animator : Component
    {
        public string trigger;

        public void SetTrigger(string name)
        {
            trigger = name;
            // Unlike Unity, a trigger only records its name and prints a line; no animation state
            // changes.
            Console.WriteLine($"{gameObject.name}: animation {name}");
        }
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Play only prints a line; no sound is played.
        /// </summary>
        public void Play() => Console.WriteLine($"{gameObject.name}: sound");
    }

    // A blank placeholder for the art: only its name.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
        }

        Particle[] particles = new Particle[0];
        public int particleCount => particles.Length;
        /// <summary>
        /// Emitted particles start with zero position and velocity and never move or expire, unlike
        /// Unity's simulation.
        /// </summary>
        public void Emit(int count) => Array.Resize(ref particles, particles.Length + count);

        public int GetParticles(Particle[] into)
        {
            int count = Math.Min(into.Length, particles.Length);
            Array.Copy(particles, into, count);
            return count;
        }

        public void SetParticles(Particle[] from, int size) => particles = from[..size];
    }

    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
