// Stand-in for the Unity engine (UnityEngine), its core: objects, game objects and components,
// behaviour messages, coroutines, the frame loop and scene loads. A plain stand-in: it lets the
// game's scripts run and renders, simulates and streams nothing.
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

        /// <summary>The copy is a new, empty GameObject named after the original.</summary>
        public static Object Instantiate(Object original)
        {
            // Unity copies the original along with its components and children; this stub keeps
            // only the name with "(Clone)" added, and always returns a GameObject.
            return new GameObject(original.name + "(Clone)");
        }

        public static void Destroy(Object obj)
        {
            // Unity defers this destruction to the end of the current frame; this stub destroys at
            // once, just as DestroyImmediate does.
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj == null)
                return;
            obj.destroyed = true;
            var component = obj as Component;
            if (component != null)
                component.gameObject.components.Remove(component);
            var gameObject = obj as GameObject;
            if (gameObject == null)
                return;
            GameObject.scene.Remove(gameObject);
            gameObject.transform.parent = null;
            foreach (var child in gameObject.transform.children.ToList())
                DestroyImmediate(child.gameObject);
            foreach (var each in gameObject.components)
                each.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var transform = target is Component ? ((Component)target).transform : ((GameObject)target).transform;
            while (transform.parent != null)
                transform = transform.parent;
            transform.gameObject.kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Components on inactive objects are included here, unlike Unity's FindObjectsOfType,
            // which skips inactive objects by default.
            return GameObject.scene.SelectMany(go => go.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>An asset (a prefab, a bundle's main asset) is not in the scene.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            if (inScene)
                scene.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return GetComponent<Transform>(); }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Awake, then OnEnable, run here only when the object is active.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
                behaviour.Enable();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (activeInHierarchy)
                Enable(this);
        }

        static void Enable(GameObject gameObject)
        {
            if (!gameObject.active)
                return;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                behaviour.Enable();
            foreach (var child in gameObject.transform.children.ToList())
                Enable(child.gameObject);
        }

        /// <summary>Calls the method, whatever its access, on each behaviour that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                received |= Call(behaviour, methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver");
        }

        internal static bool Call(object target, string methodName, object value = null)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (method == null)
                    continue;
                var arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(method.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                return true;
            }
            return false;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>This object's own component first, then its children's.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, while Unity's GetComponentInChildren skips
            // inactive objects unless asked to include them.
            var found = GetComponent<T>();
            foreach (var child in transform.children)
            {
                if (found == null)
                    found = child.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal readonly List<Routine> routines = new List<Routine>();

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                GameObject.Call(this, "Awake");
            }
            GameObject.Call(this, "OnEnable");
        }

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var started = new Routine(routine);
            routines.Add(started);
            started.Step(this);
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A coroutine: null and a finished WWW resume it next frame, WaitForSeconds after that much game time.</summary>
    internal class Routine
    {
        private readonly IEnumerator body;
        internal int frame;
        internal double resumeAt;

        internal Routine(IEnumerator body)
        {
            this.body = body;
        }

        internal void Step(MonoBehaviour owner)
        {
            if (!body.MoveNext())
            {
                owner.routines.Remove(this);
                return;
            }
            var wait = body.Current as WaitForSeconds;
            frame = Engine.frame;
            resumeAt = Engine.time + (wait == null ? 0 : wait.seconds);
        }
    }

    /// <summary>
    /// The stand-in's own: plays the engine's loop for the host, in frames of a fixed time step.
    /// </summary>
    public static class Engine
    {
        public const float Step = 1f / 16;
        internal static int frame;
        internal static double time;

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++)
                Frame();
        }

        static void Frame()
        {
            frame++;
            time += Step;
            foreach (var behaviour in Live(false))
            {
                behaviour.started = true;
                GameObject.Call(behaviour, "Start");
            }
            foreach (var behaviour in Live(true))
            {
                foreach (var routine in behaviour.routines.ToList())
                {
                    if (!behaviour.destroyed && behaviour.routines.Contains(routine) && frame > routine.frame && time >= routine.resumeAt)
                        routine.Step(behaviour);
                }
            }
            foreach (var behaviour in Live(true))
            {
                var camera = behaviour.GetComponent<Camera>();
                if (camera == null)
                    continue;
                camera.rendering = true;
                GameObject.Call(behaviour, "OnPreRender");
                camera.rendering = false;
            }
            GUI.drawn.Clear();
            foreach (var behaviour in Live(true))
                GameObject.Call(behaviour, "OnGUI");
        }

        /// <summary>
        /// The awoken behaviours of active objects, started or not yet, each checked again as it is
        /// reached.
        /// </summary>
        static IEnumerable<MonoBehaviour> Live(bool started)
        {
            var behaviours = GameObject.scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            return behaviours.Where(b => b.awoken && b.started == started && !b.destroyed && b.gameObject.activeInHierarchy);
        }
    }

    public static class Application
    {
        public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarGame");
        public static string dataPath = AppContext.BaseDirectory;

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad, then lets the host build the scene.</summary>
        public static void LoadLevel(string name)
        {
            // Unity completes a level load in a later frame; here the roots are destroyed and
            // sceneLoaded is raised before LoadLevel returns.
            foreach (var gameObject in GameObject.scene.Where(go => go.transform.parent == null && !go.kept).ToList())
                Object.Destroy(gameObject);
            SceneManagement.SceneManager.Loaded(name);
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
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
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Unity's sceneLoaded passes a Scene and a LoadSceneMode; this stub passes only the name.
        /// </summary>
        public static event Action<string> sceneLoaded;

        internal static void Loaded(string name)
        {
            if (sceneLoaded != null)
                sceneLoaded(name);
        }
    }
}
