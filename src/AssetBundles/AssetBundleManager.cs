using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// The game's copy of the engine's asset-bundle manager sample, changed to keep downloaded
    /// bundles in a cache folder under persistent data (a cached bundle is read from there, not
    /// fetched again), to hand loaded bundles to ResManager, and to report the progress of the
    /// bundles the start waits for (bundle2DownloadOnGameStart).
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        private static string m_BaseDownloadingURL = string.Empty;
        private static AssetBundleManifest m_AssetBundleManifest = null;
        private static AssetBundleManager instance;

        private static Dictionary<string, AssetBundle> m_LoadedAssetBundles = new Dictionary<string, AssetBundle>();
        private static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
        private static Dictionary<string, bool> m_FromNetwork = new Dictionary<string, bool>();

        /// <summary>
        /// Bundles being fetched, in the order they were asked for.
        /// </summary>
        public static List<string> m_DownloadingBundles = new List<string>();

        /// <summary>
        /// Bundles whose fetch failed, with the error. A later LoadAssetBundle of the same bundle
        /// tries again.
        /// </summary>
        public static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();

        /// <summary>
        /// The bundles the start waits for; GetProgress and isAllAssetBundleDownloaded look at these.
        /// </summary>
        public static string[] bundle2DownloadOnGameStart;

        public static AssetBundleManifest AssetBundleManifestObject
        {
            get { return m_AssetBundleManifest; }
            set { m_AssetBundleManifest = value; }
        }

        /// <summary>
        /// Folder of the downloaded bundles.
        /// </summary>
        public static string CachePath
        {
            get { return Application.persistentDataPath + "/AssetBundles/"; }
        }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            m_BaseDownloadingURL = absolutePath.EndsWith("/") ? absolutePath : absolutePath + "/";
        }

        /// <summary>
        /// Name of the bundle folder (and manifest bundle) of this platform.
        /// </summary>
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                default:
                    return "Windows";
            }
        }

        /// <summary>
        /// Fetches the manifest bundle of the platform; the returned routine ends when the manifest
        /// is read (or its fetch failed, leaving the manifest null).
        /// </summary>
        public static IEnumerator Initialize()
        {
            EnsureInstance();
            string manifestName = GetPlatformName();
            // The manifest changes with every resource version, so it is never read from cache.
            StartDownload(manifestName, true);
            return WaitForManifest(manifestName);
        }

        private static IEnumerator WaitForManifest(string manifestName)
        {
            while (m_DownloadingWWWs.ContainsKey(manifestName))
            {
                yield return null;
            }
            AssetBundle bundle;
            if (m_LoadedAssetBundles.TryGetValue(manifestName, out bundle))
            {
                m_AssetBundleManifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }
            else
            {
                NDebug.LogError("AssetBundleManifest not loaded: " + manifestName);
            }
        }

        /// <summary>
        /// Starts loading a bundle, from the cache folder when it is there, else from the source
        /// address. Nothing happens for a bundle already loaded or on its way.
        /// </summary>
        public static void LoadAssetBundle(string assetBundleName)
        {
            EnsureInstance();
            if (m_LoadedAssetBundles.ContainsKey(assetBundleName) || m_DownloadingWWWs.ContainsKey(assetBundleName))
            {
                return;
            }
            StartDownload(assetBundleName, !File.Exists(CachePath + assetBundleName));
        }

        public static bool CheckBundleDownloaded(string assetBundleName)
        {
            return m_LoadedAssetBundles.ContainsKey(assetBundleName);
        }

        public static AssetBundle GetLoadedAssetBundle(string assetBundleName)
        {
            AssetBundle bundle;
            m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
            return bundle;
        }

        /// <summary>
        /// True once every start bundle is loaded or has failed (a failure does not hold the start
        /// forever; the caller reads m_DownloadingErrors).
        /// </summary>
        public static bool isAllAssetBundleDownloaded()
        {
            foreach (string name in bundle2DownloadOnGameStart)
            {
                if (m_DownloadingWWWs.ContainsKey(name))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Share of the start bundles done, counting the progress of those on their way.
        /// </summary>
        public static float GetProgress()
        {
            float done = 0f;
            foreach (string name in bundle2DownloadOnGameStart)
            {
                WWW www;
                if (m_DownloadingWWWs.TryGetValue(name, out www))
                {
                    done += www.progress;
                }
                else
                {
                    done += 1f;
                }
            }
            return done / bundle2DownloadOnGameStart.Length;
        }

        /// <summary>
        /// An asset of a loaded bundle, or null while the bundle is not loaded.
        /// </summary>
        public static UnityEngine.Object LoadAsset(string assetBundleName, string assetName)
        {
            AssetBundle bundle = GetLoadedAssetBundle(assetBundleName);
            if (bundle == null)
            {
                return null;
            }
            return bundle.LoadAsset<UnityEngine.Object>(assetName);
        }

        /// <summary>
        /// Forgets every loaded bundle (ResManager unloads them).
        /// </summary>
        public static void UnloadAll()
        {
            m_LoadedAssetBundles.Clear();
            bundle2DownloadOnGameStart = null;
        }

        private static void EnsureInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AssetBundleManager");
                instance = go.AddComponent<AssetBundleManager>();
                DontDestroyOnLoad(go);
            }
        }

        private static void StartDownload(string assetBundleName, bool fromNetwork)
        {
            string url = fromNetwork ? m_BaseDownloadingURL + GetPlatformName() + "/" + assetBundleName : "file://" + CachePath + assetBundleName;
            m_DownloadingErrors.Remove(assetBundleName);
            m_DownloadingWWWs[assetBundleName] = new WWW(url);
            m_FromNetwork[assetBundleName] = fromNetwork;
            if (!m_DownloadingBundles.Contains(assetBundleName))
            {
                m_DownloadingBundles.Add(assetBundleName);
            }
        }

        void Update()
        {
            List<string> finished = null;
            foreach (KeyValuePair<string, WWW> pair in m_DownloadingWWWs)
            {
                if (pair.Value.isDone)
                {
                    if (finished == null)
                    {
                        finished = new List<string>();
                    }
                    finished.Add(pair.Key);
                }
            }
            if (finished == null)
            {
                return;
            }
            foreach (string name in finished)
            {
                WWW www = m_DownloadingWWWs[name];
                m_DownloadingWWWs.Remove(name);
                m_DownloadingBundles.Remove(name);
                if (www.error != null)
                {
                    m_DownloadingErrors[name] = www.error;
                    NDebug.LogError(string.Format("Failed downloading bundle {0} from {1}: {2}", name, www.url, www.error));
                }
                else
                {
                    if (m_FromNetwork[name])
                    {
                        Directory.CreateDirectory(CachePath);
                        File.WriteAllBytes(CachePath + name, www.bytes);
                    }
                    AssetBundle bundle = www.assetBundle;
                    m_LoadedAssetBundles[name] = bundle;
                    ResManager.abpath_AB[name] = bundle;
                }
                www.Dispose();
            }
        }
    }
}
