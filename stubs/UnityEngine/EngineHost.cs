// Stand-in for the Unity engine's player loop and scene loading (not an engine class): the start program and tests drive frames and scenes through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static bool buildingPrefab;   // in a registered prefab build: its parts are wired at its end

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;   // < 0: once
        }

        sealed class SceneEntry
        {
            public int index;
            public Action build;
        }

        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, SceneEntry> scenes = new Dictionary<string, SceneEntry>();
        static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        static bool inFrame;
        static bool loading;
        static string pendingScene;
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static float fixedTimeLeft;

        /// <summary>Game time added by each Step before timeScale (default 1/30 s).</summary>
        public static float FrameDelta = 1f / 30f;

        /// <summary>Real milliseconds a Step waits at most for WWW requests in flight (default 10000).</summary>
        public static int WebWaitMilliseconds = 10000;

        /// <summary>Exceptions thrown by game code inside messages, coroutines and invokes (each is also logged to stderr).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The root objects of the scene, those kept by DontDestroyOnLoad included, in sibling order.</summary>
        public static IReadOnlyList<GameObject> Roots
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                foreach (GameObject g in roots) if (!g.destroyed) list.Add(g);
                return list;
            }
        }

        /// <summary>Registers the builder of a scene: it makes the scene's root objects and components, with their inspector values.</summary>
        public static void RegisterScene(string name, Action build)
        {
            SceneEntry s;
            if (scenes.TryGetValue(name, out s)) s.build = build;
            else scenes[name] = new SceneEntry { index = scenes.Count, build = build };
        }

        /// <summary>Registers the saved values of a missing prefab (by its resource path, or its file name for every prefab of that name): when the blank placeholder is made, build adds the components whose inspector values the code needs and sets them (array sizes, references to the prefab's own objects, wired listeners); the references it leaves empty are wired to blank placeholders at its end (not as each component is added, as a prefab's are elsewhere).</summary>
        public static void RegisterPrefab(string name, Action<GameObject> build)
        {
            prefabs[name] = build;
        }

        /// <summary>In a prefab's build: references of c that the prefab leaves empty (a prefab cannot point at the scene's objects; the code sets them), so they are not wired; no fields: all of them.</summary>
        public static void KeepEmpty(Component c, params string[] fields)
        {
            keptEmpty.Add(new KeyValuePair<Component, string[]>(c, fields));
        }

        static readonly List<KeyValuePair<Component, string[]>> keptEmpty = new List<KeyValuePair<Component, string[]>>();

        internal static void BuildPrefab(GameObject go, string path)
        {
            Action<GameObject> build;
            if ((path == null || !prefabs.TryGetValue(path, out build)) && !prefabs.TryGetValue(go.name, out build)) return;
            bool wasBuilding = building, wasBuildingPrefab = buildingPrefab;
            int kept = keptEmpty.Count;   // a build that loads another prefab keeps its own list
            building = buildingPrefab = true;
            try { build(go); }
            catch (Exception e) { ReportError(e, go); }
            finally { building = false; buildingPrefab = wasBuildingPrefab; }
            try
            {
                foreach (GameObject g in go.Subtree())
                {
                    g.layout = true;
                    foreach (Component c in g.components.ToArray()) g.WireComponent(c, false);
                }
            }
            finally
            {
                building = wasBuilding;
                keptEmpty.RemoveRange(kept, keptEmpty.Count - kept);
            }
        }

        internal static bool KeptEmpty(Component c, string field)
        {
            foreach (KeyValuePair<Component, string[]> e in keptEmpty)
            {
                if (ReferenceEquals(e.Key, c) && (e.Value.Length == 0 || Array.IndexOf(e.Value, field) >= 0)) return true;
            }
            return false;
        }

        /// <summary>Marks an object and its children (in a scene builder: also those added under it later in the builder) as standing for a missing prefab/scene layout: Transform.Find makes missing children, GetComponent adds a missing component, scripts' empty references are wired to blank placeholders.</summary>
        public static void MarkLayout(GameObject go)
        {
            if (go) go.MarkLayoutTree();
        }

        /// <summary>Loads a scene: destroys the objects not kept by DontDestroyOnLoad, runs its builder (unknown: empty scene), then Awake/OnEnable. Called from game code during a frame, it happens at the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            if (inFrame || loading) { pendingScene = name; return; }
            LoadSceneNow(name, false);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            op.sceneName = name;
            pendingOps.Add(op);
            return op;
        }

        internal static void LoadSceneNow(string name, bool additive)
        {
            loading = true;
            try
            {
                if (!additive)
                {
                    foreach (GameObject g in roots.ToArray()) if (!g.keepOnLoad) g.DestroyNow();
                    destroyQueue.RemoveAll(e => !e.Key);
                }
                bool first = Application.loadedLevelName.Length == 0;
                Application.loadedLevelName = name;
                SceneEntry scene;
                scenes.TryGetValue(name, out scene);
                building = true;
                try { if (scene != null && scene.build != null) scene.build(); }
                catch (Exception e) { ReportError(e, null); }
                finally { building = false; }
                FinishBuild();
                int index = scene == null ? -1 : scene.index;
                foreach (MonoBehaviour mb in first ? new MonoBehaviour[0] : behaviours.ToArray())
                {
                    // The message takes the scene's index, or nothing.
                    if (mb.awoken && mb.isActiveAndEnabled && !mb.go.asset) { if (mb.HasMessage("OnLevelWasLoaded")) mb.SendMessageNow("OnLevelWasLoaded"); else mb.SendMessageNow("OnLevelWasLoaded", index); }
                }
            }
            finally { loading = false; }
            if (!inFrame && pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadSceneNow(next, false);
            }
        }

        internal static int SceneIndex(string name)
        {
            SceneEntry s;
            return scenes.TryGetValue(name, out s) ? s.index : -1;
        }

        // After a builder: children of placeholder layouts become placeholders too, their references are wired, then Awake/OnEnable everything new.
        static void FinishBuild()
        {
            foreach (GameObject g in GameObject.SceneObjects())
            {
                Transform p = g.transform.parentT;
                if (p != null && p.go.layout) g.layout = true;
            }
            bool wiredSome = true;
            for (int pass = 0; wiredSome && pass < 10; pass++)
            {
                wiredSome = false;
                foreach (GameObject g in GameObject.SceneObjects())
                {
                    if (!g.layout) continue;
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.wired) continue;
                        g.WireComponent(c, true);
                        wiredSome = true;
                    }
                }
            }
            foreach (GameObject r in roots.ToArray()) if (!r.destroyed) GameObject.AwakenTree(r);
        }

        /// <summary>Runs one frame: time advances by FrameDelta*timeScale; Start, FixedUpdate, Update, invokes, coroutines, LateUpdate, end-of-frame coroutines, destroys, then a requested scene load.</summary>
        public static void Step()
        {
            if (inFrame) return;
            inFrame = true;
            try
            {
                WWW.WaitForPending(WebWaitMilliseconds);
                Time.Advance(FrameDelta);

                for (int i = 0; i < behaviours.Count; i++)
                {
                    MonoBehaviour mb = behaviours[i];
                    if (!mb.started && mb.awoken && mb.isActiveAndEnabled) mb.RunStart();
                }

                if (Time.fixedDeltaTime > 0)
                {
                    fixedTimeLeft += Time.deltaTime;
                    for (int n = 0; fixedTimeLeft >= Time.fixedDeltaTime && n < 10; n++)
                    {
                        fixedTimeLeft -= Time.fixedDeltaTime;
                        SendToStarted("FixedUpdate");
                    }
                    if (fixedTimeLeft > Time.fixedDeltaTime) fixedTimeLeft = 0;
                }

                SendToStarted("Update");
                RunInvokes();
                foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(false)) c.Advance();
                SendToStarted("LateUpdate");
                foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(true)) c.Advance();
                RunDestroys();
                behaviours.RemoveAll(mb => mb.destroyed);
            }
            finally { inFrame = false; }

            foreach (AsyncOperation op in pendingOps.ToArray())
            {
                if (!op.allowSceneActivation) continue;
                pendingOps.Remove(op);
                LoadSceneNow(op.sceneName, false);
                op.done = true;
            }
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadSceneNow(next, false);
            }
        }

        /// <summary>Runs host-side game code (a tap, a typed line) as the engine runs a handler: an exception is logged and kept in Errors, a scene load it asks for happens after it.</summary>
        public static void RunGameCode(Action action)
        {
            if (inFrame) { action(); return; }
            inFrame = true;
            try { action(); }
            catch (Exception e) { ReportError(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e, null); }
            finally { inFrame = false; }
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadSceneNow(next, false);
            }
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Clears everything (objects, scenes, time, timers, loaded resources, cached PlayerPrefs): for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject r in roots.ToArray()) foreach (GameObject g in r.Subtree())
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            prefabs.Clear();
            pendingOps.Clear();
            pendingScene = null;
            inFrame = loading = building = false;
            fixedTimeLeft = 0;
            Errors.Clear();
            QuitRequested = false;
            Time.Reset();
            Application.loadedLevelName = "";
            Application.ResetPaths();
            Resources.Clear();
            PlayerPrefs.Forget();
        }

        static void SendToStarted(string message)
        {
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && !mb.go.asset && mb.HasMessage(message)) mb.SendMessageNow(message);
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.due) continue;
                if (inv.repeat > 0) inv.due += inv.repeat;
                else invokes.Remove(inv);
                if (MonoBehaviour.FindMethod(inv.target.GetType(), inv.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else inv.target.SendMessageNow(inv.method);
            }
        }

        // ---- destroys at the end of the frame ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> e in destroyQueue.ToArray())
            {
                if (e.Value > Time.time && e.Key) continue;
                destroyQueue.Remove(e);
                Object.DestroyImmediate(e.Key);
            }
        }

        // ---- quitting and errors ----

        internal static void Quit()
        {
            if (QuitRequested) return;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken && !mb.go.asset) mb.SendMessageNow("OnApplicationQuit");
            }
            QuitRequested = true;
        }

        internal static void ReportError(Exception e, Object context)
        {
            Errors.Add(e);
            Debug.LogError((context != null ? "[" + context.name + "] " : "") + e);
        }
    }
}
