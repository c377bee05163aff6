// Stand-in for the Unity engine's own side: scene loads, the frame loop, clicks and UI events, driven by the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static bool loading;
        internal static string sceneToLoad;
        internal static float frameLength;
        static int frame;

        /// <summary>What Unity saves and copies of a script: its public and [SerializeField] fields.</summary>
        public static bool Serialized(FieldInfo field) => field.IsPublic || field.IsDefined(typeof(SerializeField));

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>The active objects, in creation order.</summary>
        public static List<GameObject> Active => objects.Where(g => g.activeInHierarchy).ToList();

        static List<MonoBehaviour> Behaviours() => Active.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void AwakeAll()
        {
            if (loading) return;
            foreach (var b in Behaviours())
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
        }

        /// <summary>One frame: a scene load asked for in the last one, Start where due, Update, coroutines.</summary>
        public static void Frame(float seconds)
        {
            frame++;
            if (sceneToLoad != null) Load();
            frameLength = seconds;
            foreach (var b in Behaviours())
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in Behaviours())
                if (b.started && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frame && (!(r.body.Current is WaitForSeconds wait) || (wait.seconds -= Time.deltaTime) <= 0)) Step(r);
            }
            Array.Clear(Input.buttons);
            Input.touchCount = 0;
        }

        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            bool more = false;
            Run(() => more = routine.body.MoveNext());
            routine.frame = frame;
            if (more) routines.Add(routine);
        }

        static void Load()
        {
            var name = sceneToLoad;
            sceneToLoad = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Console.WriteLine($"Scene '{name}' couldn't be loaded");
                return;
            }
            bool Kept(GameObject g) => g.kept || (g.transform.parent && Kept(g.transform.parent.gameObject));
            foreach (var g in objects.Where(g => !Kept(g)).ToList()) Object.DestroyImmediate(g);
            SceneManager.active = name;
            Console.WriteLine("Loaded scene " + name);
            loading = true;
            Run(build);
            loading = false;
            AwakeAll();
            Run(() => SceneManager.sceneLoaded?.Invoke(SceneManager.GetActiveScene(), LoadSceneMode.Single));
        }

        /// <summary>The mouse goes down at a world point: the object within half a unit gets OnMouseDown.</summary>
        public static void Click(float x, float y)
        {
            Input.buttons[0] = true;
            // Unlike Unity, which needs a collider under the pointer, the target is the first
            // script with OnMouseDown on an active object, in creation order, within half a unit
            // of the point on x and y.
            var target = Active.Where(g => Math.Abs(g.transform.position.x - x) <= .5f && Math.Abs(g.transform.position.y - y) <= .5f)
                .SelectMany(g => g.components.OfType<MonoBehaviour>())
                .FirstOrDefault(b => b.GetType().GetMethod("OnMouseDown", AnyInstance) != null);
            if (target) Call(target, "OnMouseDown");
        }

        public static void Hold(int mouseButton) => Input.buttons[mouseButton] = true;
        public static void Touch(int fingers) => Input.touchCount = fingers;

        /// <summary>The pointer enters or leaves the named object.</summary>
        public static void Pointer(string name, bool enter)
        {
            foreach (var c in Named(name)?.components ?? new List<Component>())
            {
                // The event data is always empty here, whereas Unity fills in the pointer's
                // position and buttons.
                if (enter && c is IPointerEnterHandler entered) Run(() => entered.OnPointerEnter(new PointerEventData()));
                if (!enter && c is IPointerExitHandler left) Run(() => left.OnPointerExit(new PointerEventData()));
            }
        }

        /// <summary>As a UI button: calls a public method, "Method" or "Component.Method", with an optional argument.</summary>
        public static void Press(string name, string method, string argument = null)
        {
            var target = Named(name);
            if (target == null) return;
            var parts = method.Split('.');
            foreach (var c in target.components.Where(c => parts.Length == 1 || c.GetType().Name == parts[0]).ToList())
            {
                var m = c.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[^1] && m.GetParameters().Length == (argument == null ? 0 : 1));
                if (m == null) continue;
                Run(() => m.Invoke(c, argument == null ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) }));
                return;
            }
            Console.WriteLine($"{name} has no method {method}");
        }

        static GameObject Named(string name)
        {
            var found = GameObject.Find(name);
            if (found == null) Console.WriteLine($"No active object {name}");
            return found;
        }

        static void Call(object target, string method)
        {
            var m = target.GetType().GetMethod(method, AnyInstance, Type.EmptyTypes);
            if (m != null) Run(() => m.Invoke(target, null));
        }

        // A script's exception is printed, as Unity logs it, and the frame goes on.
        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                var thrown = e is TargetInvocationException ? e.InnerException : e;
                // Only the first two lines of the exception are printed, while Unity logs the full
                // stack trace.
                Console.WriteLine(string.Join("\n", thrown.ToString().Split('\n').Take(2)));
            }
        }

        /// <summary>Empties the engine: no objects, saved values, coroutines or pending load.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Object.DestroyImmediate(g);
            routines.Clear();
            sceneToLoad = null;
            SceneManager.sceneLoaded = null;
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
        }
    }
}
