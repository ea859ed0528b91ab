// Not part of Unity: the host side of this stand-in engine. It plays the engine's part for the
// scripts: registers scenes and prefabs, runs the lifecycle (Awake, OnEnable, Start, FixedUpdate,
// Update, OnDisable) by reflection on the scripts' own methods, resumes coroutines and advances
// frames. A program or test drives it the way Unity's player loop would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Stack<List<GameObject>> builds = new Stack<List<GameObject>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabRecipes = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int prefabDepth;
        internal static bool inUpdate;
        internal static string activeScene = "";

        /// <summary>The builder makes the scene's objects; their Awake runs after it ends, in creation order.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>A prefab that Resources.Load finds under path.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> recipe) => prefabRecipes[path] = recipe;

        /// <summary>Runs the recipe once to make a template outside the scene; Instantiate runs it again.</summary>
        public static GameObject Prefab(Func<GameObject> recipe)
        {
            prefabDepth++;
            try
            {
                var template = recipe();
                template.recipe = recipe;
                return template;
            }
            finally { prefabDepth--; }
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p)) return p;
            return prefabRecipes.TryGetValue(path, out var r) ? prefabs[path] = Prefab(r) : null;
        }

        /// <summary>Objects made inside build wake up together when it ends (inside another build: when that ends).</summary>
        public static void Build(Action build)
        {
            var made = new List<GameObject>();
            builds.Push(made);
            try { build(); }
            finally { builds.Pop(); }
            if (builds.Count > 0) { builds.Peek().AddRange(made); return; }
            foreach (var g in made) g.pending = false;
            foreach (var g in made)
                if (g.Live && g.activeInHierarchy)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Awaken(mb);
        }

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0) { go.isPrefab = true; return; }
            objects.Add(go);
            if (builds.Count > 0) { go.pending = true; builds.Peek().Add(go); }
        }

        /// <summary>Objects of the scene, those still being built included.</summary>
        internal static List<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var g in SceneObjects())
                if (g.transform.parent == null && !g.persistent) g.DestroyTree();
            objects.RemoveAll(g => g.destroyed);
            activeScene = name;
            Build(build);
            SceneManager.RaiseSceneLoaded(new Scene(name));
        }

        /// <summary>A fresh start of the program: every object gone, assets and prefs read again, time reset.</summary>
        public static void Reset()
        {
            foreach (var g in SceneObjects()) if (g.transform.parent == null) g.DestroyTree();
            objects.Clear();
            prefabs.Clear();
            activeScene = "";
            Resources.Unload();
            PlayerPrefs.Unload();
            SceneManager.RaiseSceneLoaded(default, true);
            Time.Reset();
        }

        /// <summary>Advances frames: Start (once), FixedUpdate (while timeScale > 0), Update, coroutines.</summary>
        public static void Step(int frames = 1, float deltaTime = 0.02f)
        {
            for (int i = 0; i < frames; i++)
            {
                objects.RemoveAll(g => g.destroyed);
                Time.BeginFrame(deltaTime);
                inUpdate = true;
                var scripts = SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in scripts)
                    if (Runnable(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
                if (Time.timeScale > 0)
                    foreach (var mb in scripts) if (Runnable(mb) && mb.started) Call(mb, "FixedUpdate");
                foreach (var mb in scripts) if (Runnable(mb) && mb.started) Call(mb, "Update");
                foreach (var mb in scripts) if (Runnable(mb) && mb.started) Call(mb, "LateUpdate");
                ResumeCoroutines(scripts, false);
                inUpdate = false;
                ResumeCoroutines(scripts, true);
            }
        }

        /// <summary>Advances frames of deltaTime until seconds of real time have passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f) => Step((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);

        static bool Runnable(MonoBehaviour mb) =>
            !mb.destroyed && mb.awoken && mb.enabledSelf && mb.gameObject.Live && mb.gameObject.activeInHierarchy;

        static void ResumeCoroutines(List<MonoBehaviour> scripts, bool endOfFrame)
        {
            foreach (var mb in scripts)
                foreach (var co in mb.coroutines.ToList())
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy && mb.coroutines.Contains(co) && co.Ready(endOfFrame)
                        && !co.Advance(mb))
                        mb.coroutines.Remove(co);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledSelf && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!go.Live) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (active) Awaken(mb);
                else
                {
                    if (mb.awoken && mb.enabledSelf) Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        /// <summary>Calls the script's own method of that name (any access, most derived first); false if it has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methods[key] = found = list.ToArray();
            }
            var method = found.FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                ?? found.FirstOrDefault(m => m.GetParameters().Length == 0 || (arg == null && m.GetParameters()[0].IsOptional));
            if (method == null) return false;
            try
            {
                var args = method.GetParameters().Length == 0 ? null : new[] { arg ?? method.GetParameters()[0].DefaultValue };
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }
}
