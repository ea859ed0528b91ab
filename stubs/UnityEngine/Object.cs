// Stand-in for Unity's object model: Object (with Unity's null semantics for destroyed objects),
// GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject. No rendering and no physics
// simulation; the lifecycle and coroutines are run by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null and is false as a bool, as in Unity.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Prefabs are recipes (Host.Prefab): the copy is made by running the recipe again. Its Awake
        /// and OnEnable run at once, after it is placed under parent (local values kept).
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Unlike Unity, which can clone any object, this stub copies only objects built by
            // Host.Prefab and throws NotSupportedException for anything else.
            var template = original as GameObject ?? (original as Component)?.gameObject;
            if (template?.recipe == null)
                throw new NotSupportedException("Only prefabs made by Host.Prefab can be instantiated here");
            GameObject copy = null;
            Host.Build(() =>
            {
                copy = template.recipe();
                copy.name = template.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
            });
            if (original is GameObject) return copy as T;
            return copy.GetComponentInChildren(original.GetType(), true) as T;
        }

        /// <summary>
        /// Destruction here takes effect at once, while Unity defers Destroy until after the
        /// current frame's Update loop, so code that reads a destroyed object later in the same
        /// frame behaves differently.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity ignores DontDestroyOnLoad with a warning when the object is not a root, while
            // this stub marks the root of its hierarchy as persistent instead.
            if (go) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type);
            so.name = type.Name;
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, pending, persistent;
        internal Func<GameObject> recipe;
        bool activeSelfState = true;

        /// <summary>
        /// Any tag string is accepted here, while Unity throws when a tag that is not defined in
        /// its tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] componentTypes)
        {
            this.name = name;
            AddComponent(componentTypes.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Host.Register(this);
            foreach (var t in componentTypes.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfState;
        public bool active => activeInHierarchy;
        public bool activeInHierarchy => !destroyed && activeSelfState && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => !destroyed && !pending && !isPrefab;

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfState == value) return;
            bool was = activeInHierarchy;
            activeSelfState = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            if (Live && activeInHierarchy && c is MonoBehaviour mb) Host.Awaken(mb);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.enabledSelf && Live && activeInHierarchy) Host.Call(mb, "OnDisable");
            (c as MonoBehaviour)?.StopAllCoroutines();
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyTree();
            if (Live && activeInHierarchy) Host.ActiveChanged(this, false);
            foreach (var c in components) { (c as MonoBehaviour)?.StopAllCoroutines(); c.destroyed = true; }
            destroyed = true;
            transform.SetParent(null);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isPrefab) yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        /// <summary>Calls the named method (any access) on every script of this object, with or without arg.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                    received |= Host.Call(mb, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (this is MonoBehaviour mb && mb.awoken && owner.Live && owner.activeInHierarchy)
                    Host.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        /// <summary>The first step runs at once; later steps are resumed by Host each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error, but
            // this stub starts it whatever the object's state.
            var co = new Coroutine(routine);
            if (co.Advance(this)) coroutines.Add(co);
            return co;
        }

        public void StopAllCoroutines() => coroutines.Clear();
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        object wait;
        int resumeFrame;
        float resumeAt;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        internal bool Advance(MonoBehaviour owner)
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); return false; }
            if (!more) return false;
            wait = routine.Current;
            resumeFrame = Time.frameCount + 1;
            if (wait is WaitForEndOfFrame && Host.inUpdate) resumeFrame = Time.frameCount;
            if (wait is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
            if (wait is WaitForSecondsRealtime wr) resumeAt = Time.unscaledTime + wr.seconds;
            return true;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (Time.frameCount < resumeFrame) return false;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= resumeAt;
            if (wait is WaitForSecondsRealtime) return Time.unscaledTime >= resumeAt;
            // Any other yielded value, including a nested Coroutine, resumes on the next frame,
            // while Unity waits for a nested coroutine to finish.
            return true;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}
