// Stand-in for UnityEngine.GameObject (Unity engine): an object in the scene holding components, active state, Find, placeholder layouts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;   // DontDestroyOnLoad, set on a root
        internal bool asset;        // a loaded asset (prefab), not in the scene: no messages, not found by Find
        internal bool layout;       // stands for a missing prefab/scene layout (see EngineHost.MarkLayout)
        internal int wireDepth;     // how many placeholder references led to this object
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, null) { }
        public GameObject(string name, params Type[] components) : this(name, false, null)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset, Transform parent)
        {
            this.name = name;
            this.asset = asset;
            RectTransform t = new RectTransform();
            t.go = this;
            components.Add(t);
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            else if (!asset) EngineHost.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return tagName; } set { tagName = value; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT) if (!t.go.activeFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            ChangeActivity(this, () => activeFlag = value);
        }

        // Applies a change that may turn objects of this hierarchy on or off, then sends their messages.
        internal static void ChangeActivity(GameObject top, Action change)
        {
            List<GameObject> all = top.Subtree();
            bool[] before = new bool[all.Count];
            for (int i = 0; i < all.Count; i++) before[i] = all[i].activeInHierarchy;
            change();
            for (int i = 0; i < all.Count; i++)
            {
                bool now = all[i].activeInHierarchy;
                if (now != before[i]) all[i].ActivityChanged(now);
            }
        }

        void ActivityChanged(bool nowActive)
        {
            if (asset || destroyed || EngineHost.building) return;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (nowActive)
                {
                    mb.Awaken();
                    if (mb.enabled && !mb.destroyed && activeInHierarchy) mb.SendMessageNow("OnEnable");
                }
                else
                {
                    if (mb.awoken && mb.enabled) mb.SendMessageNow("OnDisable");
                    mb.StopAllCoroutines();
                }
            }
        }

        // Awake and OnEnable for the scripts of a new hierarchy (after Instantiate or a scene build).
        internal static void AwakenTree(GameObject top)
        {
            foreach (GameObject g in top.Subtree())
            {
                if (g.destroyed || g.asset || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.awoken || mb.destroyed) continue;
                    mb.Awaken();
                    if (mb.enabled && !mb.destroyed && g.activeInHierarchy) mb.SendMessageNow("OnEnable");
                }
            }
        }

        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(list);
            return list;
        }

        void AddSubtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform c in transform.children.ToArray()) if (!c.destroyed) c.go.AddSubtree(list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType.FullName);
                return null;
            }
            foreach (RequireComponentAttribute req in componentType.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                if (req.m_Type0 != null && FindComponent(req.m_Type0) == null && CanStandIn(req.m_Type0)) AddComponent(req.m_Type0);
            }
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (TargetInvocationException e) { EngineHost.ReportError(e.InnerException ?? e, this); return null; }
            c.go = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !asset) EngineHost.behaviours.Add(mb);
            // A scene build wires its own objects at its end; a prefab (an asset) is wired at once.
            if (layout && (!EngineHost.building || asset)) WireComponent(c, false);
            if (mb != null && !asset && !EngineHost.building && activeInHierarchy)
            {
                mb.Awaken();
                if (mb.enabled && !mb.destroyed && activeInHierarchy) mb.SendMessageNow("OnEnable");
            }
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        static bool CanStandIn(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && layout && !destroyed && CanStandIn(type)) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in Subtree())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                Component c = g.FindComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            if (!layout || destroyed || !CanStandIn(typeof(T)) || FindComponent(typeof(T)) != null) return default(T);
            return (T)(object)AddComponent(typeof(T));
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Subtree())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        // Every live scene object, depth first from the roots.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in EngineHost.roots.ToArray()) if (!r.destroyed) r.AddSubtree(list);
            return list;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject g in SceneObjects()) if (g.name == name && g.activeInHierarchy) return g;
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            List<GameObject> candidates = new List<GameObject>();
            foreach (GameObject g in SceneObjects())
            {
                if (g.name == first && g.activeInHierarchy && (!rootOnly || g.transform.parentT == null)) candidates.Add(g);
            }
            foreach (GameObject g in candidates)
            {
                Transform t = rest.Length == 0 ? g.transform : g.transform.FindExisting(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            foreach (GameObject g in candidates)
            {
                if (!g.layout) continue;
                Transform t = g.transform.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject g in SceneObjects()) if (g.tagName == tag && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        // Destroys this object and its children now: OnDisable, OnDestroy, then they read as null.
        internal void DestroyNow()
        {
            if (destroyed) return;
            List<GameObject> all = Subtree();
            if (!asset && !EngineHost.building)
            {
                foreach (GameObject g in all)
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.destroyed && mb.awoken && mb.enabled) mb.SendMessageNow("OnDisable");
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.destroyed && mb.awoken) mb.SendMessageNow("OnDestroy");
                    }
                }
            }
            Transform t = transform;
            if (t.parentT != null) t.parentT.children.Remove(t);
            else EngineHost.roots.Remove(this);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) mb.StopEverything();
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
        }

        // ---- Instantiate: a deep copy of a hierarchy ----

        internal static Dictionary<Object, Object> CloneHierarchy(GameObject src)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> from = new List<Component>();
            List<Component> to = new List<Component>();
            GameObject root = CloneObject(src, null, map, from, to);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.eulerAngles = src.transform.eulerAngles;
            for (int i = 0; i < from.Count; i++) CopyFields(from[i], to[i], map);
            if (!EngineHost.building) AwakenTree(root);
            return map;
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> from, List<Component> to)
        {
            GameObject g = new GameObject(src.name, false, parent);
            g.activeFlag = src.activeFlag;
            g.tagName = src.tagName;
            g.layout = src.layout;
            g.wireDepth = src.wireDepth;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyPlacement(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = NewInstance(c.GetType()) as Component;
                if (n == null) continue;
                n.go = g;
                n.wired = c.wired;
                if (c is Behaviour) ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
                g.components.Add(n);
                if (n is MonoBehaviour) EngineHost.behaviours.Add((MonoBehaviour)n);
                map[c] = n;
                from.Add(c);
                to.Add(n);
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                if (!child.destroyed) CloneObject(child.go, g.transform, map, from, to);
            }
            return g;
        }

        internal static object NewInstance(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (Exception) { }
            try { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            catch (Exception) { return null; }
        }

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static bool HasAttribute(FieldInfo f, string attributeName)
        {
            foreach (object a in f.GetCustomAttributes(true)) if (a.GetType().Name == attributeName) return true;
            return false;
        }

        // A field the engine would save with the object: public or [SerializeField], not static/readonly/[NonSerialized].
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || HasAttribute(f, "SerializeFieldAttribute");
        }

        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        // Copies what Instantiate keeps: a script's saved fields, every field of an engine part; references into the copied hierarchy follow it.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && Array.IndexOf(coreTypes, t) < 0; t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !IsSerialized(f)) continue;
                    bool keep;
                    object v = CopyValue(f.GetValue(src), map, engine, 0, out keep);
                    if (keep) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth, out bool keep)
        {
            keep = true;
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)v, out mapped) ? mapped : v;
            }
            if (v is Delegate) { keep = false; return null; }
            Type type = v.GetType();
            if (v is Array)
            {
                Array a = (Array)v;
                Type et = type.GetElementType();
                if (a.Rank != 1) return a.Clone();
                if (typeof(Delegate).IsAssignableFrom(et)) return Array.CreateInstance(et, 0);
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    bool k;
                    object e = CopyValue(a.GetValue(i), map, engine, depth + 1, out k);
                    if (k) copy.SetValue(e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                if (typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0])) return list;
                foreach (object item in (IList)v)
                {
                    bool k;
                    object e = CopyValue(item, map, engine, depth + 1, out k);
                    if (k) list.Add(e);
                }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && depth < 6)
            {
                object copy = NewInstance(type);
                if (copy == null) { keep = false; return null; }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !IsSerialized(f)) continue;
                    bool k;
                    object e = CopyValue(f.GetValue(v), map, engine, depth + 1, out k);
                    if (k) f.SetValue(copy, e);
                }
                return copy;
            }
            if (engine) { object fresh = NewInstance(type); if (fresh == null) keep = false; return fresh; }
            keep = false;
            return null;
        }

        // ---- Placeholder layouts (missing prefab or scene) ----

        internal void MarkLayoutTree()
        {
            foreach (GameObject g in Subtree())
            {
                g.layout = true;
                if (EngineHost.building) continue;
                foreach (Component c in g.components.ToArray()) if (!c.wired) WireComponent(c, false);
            }
        }

        // The child of a placeholder layout named so, made if it isn't there.
        internal GameObject LayoutChild(string childName, int depth)
        {
            foreach (Transform c in transform.children) if (!c.destroyed && c.go.name == childName) return c.go;
            GameObject g = new GameObject(childName, asset, transform);
            g.layout = true;
            g.wireDepth = depth;
            return g;
        }

        // Sets the saved references of a script on a placeholder layout that are still empty to blank placeholders.
        internal void WireComponent(Component c, bool sceneBuild)
        {
            if (c.wired) return;
            c.wired = true;
            if (wireDepth >= 3) return;
            for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || HasAttribute(f, "HideInInspectorAttribute")) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        Array arr = (Array)f.GetValue(c) ?? Array.CreateInstance(ft.GetElementType(), 0);
                        // A list of art (sprites, textures, ...) the code picks from by index: blank entries for the indices it reads.
                        if (arr.Length == 0 && !typeof(GameObject).IsAssignableFrom(ft.GetElementType()) && !typeof(Component).IsAssignableFrom(ft.GetElementType())) arr = Array.CreateInstance(ft.GetElementType(), 16);
                        for (int i = 0; i < arr.Length; i++)
                        {
                            if ((Object)arr.GetValue(i) == null) arr.SetValue(Placeholder(ft.GetElementType(), f.Name + i, sceneBuild), i);
                        }
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        if (f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(ft));
                    }
                    else if (typeof(Object).IsAssignableFrom(ft) && (Object)f.GetValue(c) == null)
                    {
                        object p = Placeholder(ft, f.Name, sceneBuild);
                        if (p != null) f.SetValue(c, p);
                    }
                }
            }
        }

        object Placeholder(Type ft, string childName, bool sceneBuild)
        {
            if (ft == typeof(GameObject)) return LayoutChild(childName, wireDepth + 1);
            if (typeof(Transform).IsAssignableFrom(ft)) return LayoutChild(childName, wireDepth + 1).transform;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (!CanStandIn(ft)) return null;
                if (sceneBuild && !IsEngineType(ft))
                {
                    foreach (GameObject g in SceneObjects())
                    {
                        Component existing = g.FindComponent(ft);
                        if (existing != null && existing.GetType() == ft) return existing;
                    }
                }
                GameObject child = LayoutChild(childName, wireDepth + 1);
                return child.FindComponent(ft) ?? child.AddComponent(ft);
            }
            if (ft.IsAbstract || ft == typeof(Object)) return null;
            Object o = NewInstance(ft) as Object;
            if (o != null) o.name = childName;
            return o;
        }
    }
}
