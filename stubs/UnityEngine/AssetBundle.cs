// Stand-in for UnityEngine.AssetBundle (Unity engine): a bundle file; its assets are blank placeholders, its main asset the file's bytes as a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        byte[] content;
        string filePath;
        TextAsset main;

        internal AssetBundle() { }
        internal AssetBundle(string name, byte[] content, string filePath)
        {
            this.name = name;
            this.content = content;
            this.filePath = filePath;
        }

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle(Path.GetFileNameWithoutExtension(path), null, path);
        }

        public Object mainAsset
        {
            get
            {
                if (main == null)
                {
                    byte[] data = content ?? (filePath != null && File.Exists(filePath) ? File.ReadAllBytes(filePath) : new byte[0]);
                    main = new TextAsset(name, data);
                }
                return main;
            }
        }

        /// <summary>
        /// Any name gives a blank placeholder here, cached by type and name, whereas Unity gives
        /// null for an asset the bundle lacks.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            string key = typeof(T).FullName + "|" + name;
            Object o;
            if (!loaded.TryGetValue(key, out o) || !o)
            {
                o = Resources.Placeholder(typeof(T), name);
                loaded[key] = o;
            }
            return o as T;
        }

        /// <summary>
        /// Always empty here, whereas Unity returns the bundle's assets.
        /// </summary>
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) DestroyImmediate(o);
            loaded.Clear();
            main = null;
            content = null;
        }
    }
}
