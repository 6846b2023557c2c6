// Stand-in for the game engine (not the engine itself): objects, components, the transform tree
// and the behaviour life cycle, with only the members that the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        /// <summary>Components of that type on active objects; the array's element type is the type asked for.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        /// <summary>As in the engine, a component of an unloaded scene throws when it is used.</summary>
        public T GetComponent<T>() => destroyed ? throw new InvalidOperationException($"The {GetType().Name} has been destroyed") : gameObject.GetComponent<T>();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>With typeof(RectTransform) among the types, as for UI objects, the transform is a RectTransform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is Behaviour b && activeInHierarchy)
                Engine.Call(b, "OnEnable");
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>OnEnable or OnDisable runs on every behaviour below whose state changes; coroutines stop with their object.</summary>
        public void SetActive(bool value)
        {
            var below = transform.Subtree().SelectMany(t => t.gameObject.components.OfType<Behaviour>())
                .Select(b => (b, was: b.gameObject.activeInHierarchy)).ToList();
            activeSelf = value;
            foreach (var (b, was) in below)
            {
                if (was == b.gameObject.activeInHierarchy) continue;
                if (was) Engine.StopCoroutines(b);
                Engine.Call(b, was ? "OnDisable" : "OnEnable");
            }
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>Keeps the local position, so a child's position follows its parent.</summary>
        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public void LookAt(Transform target, Vector3 worldUp) =>
            rotation = Quaternion.LookRotation(target.position - position, worldUp);

        internal IEnumerable<Transform> Subtree() => children.SelectMany(c => c.Subtree()).Prepend(this);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the coroutine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine(this, routine));
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    /// <summary>
    /// Runs the scenes and frames. A frame is a fixed step of simulated time; the host calls
    /// Launch once and then Frame for each step.
    /// </summary>
    public static class Engine
    {
        internal const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static IDictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int sceneIndex = -1, pendingScene = -1;
        private static int frame;

        internal class Routine
        {
            public readonly MonoBehaviour owner;
            public readonly IEnumerator body;
            public int resumeFrame;
            public Routine(MonoBehaviour owner, IEnumerator body) { this.owner = owner; this.body = body; }
        }

        /// <summary>A fresh start: drops every object, then builds the first scene from the scenes the host registers by build index.</summary>
        public static void Launch(IDictionary<int, Action> sceneBuilders, int firstScene)
        {
            foreach (var g in objects) g.kept = false;
            scenes = sceneBuilders;
            frame = 0;
            Load(firstScene);
        }

        public static void Frame()
        {
            frame++;
            var all = objects.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (var b in all)
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var name in new[] { "FixedUpdate", "Update" })
                foreach (var b in all)
                    if (b.started && b.gameObject.activeInHierarchy) Call(b, name);
            foreach (var r in routines.ToList())
                if (r.resumeFrame <= frame && routines.Remove(r)) Resume(r);
            foreach (var b in all)
                if (b.started && b.gameObject.activeInHierarchy && b.GetComponent<Animator>() != null) Call(b, "OnAnimatorIK");
            if (pendingScene >= 0) Load(pendingScene);
        }

        /// <summary>Unloads every object that DontDestroyOnLoad does not keep, then builds the scene; an unregistered index leaves it empty.</summary>
        private static void Load(int index)
        {
            pendingScene = -1;
            foreach (var g in objects.Where(g => !Kept(g)).ToList())
            {
                foreach (var b in g.components.OfType<Behaviour>())
                    if (g.activeInHierarchy) Call(b, "OnDisable");
                StopCoroutines(g.components.ToArray());
                objects.Remove(g);
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            sceneIndex = index;
            if (scenes.TryGetValue(index, out var build)) build();
        }

        private static bool Kept(GameObject g) => g.kept || (g.transform.parent != null && Kept(g.transform.parent.gameObject));

        internal static void StopCoroutines(params Component[] owners) => routines.RemoveAll(r => owners.Contains(r.owner));

        internal static void Resume(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            var wait = r.body.Current as WaitForSeconds;
            r.resumeFrame = frame + Math.Max(1, wait == null ? 1 : (int)Math.Ceiling(wait.seconds / FrameTime - 1e-4));
            routines.Add(r);
        }

        /// <summary>Calls a life-cycle method of a behaviour, as the engine does: a throw is logged and the frame goes on.</summary>
        internal static void Call(Behaviour b, string method)
        {
            var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
