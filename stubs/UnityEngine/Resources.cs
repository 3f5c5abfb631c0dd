// Stand-in for UnityEngine.Resources (Unity engine): loads by resource path from <data>/Resources/<path>.<ext>; what data/ lacks is a blank placeholder of the asked type (a placeholder-layout GameObject for a prefab, one per path whether asked for as an Object or a GameObject, with the saved values the start registered for it).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + "|" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && found) return found;
            // A prefab is one asset, asked for as an Object or as a GameObject.
            if ((type == typeof(Object) || type == typeof(GameObject)) && cache.TryGetValue((type == typeof(Object) ? typeof(GameObject) : typeof(Object)).FullName + "|" + path, out found) && found is GameObject && found)
            {
                cache[key] = found;
                return found;
            }
            string name = Path.GetFileName(path);
            string file = FindFile(path);
            Object result = null;
            if (file != null && (type == typeof(TextAsset) || type == typeof(Object)))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (type == typeof(TextAsset) || !IsArtExtension(ext)) result = new TextAsset(name, File.ReadAllBytes(file));
            }
            if (result == null)
            {
                Type asked = type;
                if (type == typeof(Object) && file != null) asked = ArtType(Path.GetExtension(file).ToLowerInvariant());
                result = Placeholder(asked, name, path);
            }
            if (result != null) cache[key] = result;
            return result;
        }

        static bool IsArtExtension(string ext) { return ArtType(ext) != typeof(GameObject) || ext == ".prefab"; }

        static Type ArtType(string ext)
        {
            switch (ext)
            {
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": return typeof(Texture2D);
                case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
                default: return typeof(GameObject);
            }
        }

        // <data>/Resources/<path> with any extension.
        static string FindFile(string path)
        {
            string full = Path.Combine(Application.DataDir, "Resources", path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string fileName = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == fileName && !f.EndsWith(".meta")) return f;
            }
            return File.Exists(full) ? full : null;
        }

        // A blank stand-in for missing art of the asked type: a placeholder-layout prefab for a GameObject or a component.
        internal static Object Placeholder(Type type, string name, string path = null)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject go = new GameObject(name, true, null);
                go.layout = true;
                EngineHost.BuildPrefab(go, path);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = (GameObject)Placeholder(typeof(GameObject), name, path);
                return go.GetComponent(type);
            }
            // A text or data file is no art: one that is missing is not there (null), as the engine answers.
            if (type == typeof(TextAsset)) return null;
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o = GameObject.NewInstance(type) as Object;
            if (o != null) o.name = name;
            return o;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> e in new List<KeyValuePair<string, Object>>(cache))
            {
                if (ReferenceEquals(e.Value, assetToUnload)) cache.Remove(e.Key);
            }
        }

        internal static void Clear() { cache.Clear(); }
    }
}
