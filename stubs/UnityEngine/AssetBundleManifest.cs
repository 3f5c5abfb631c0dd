// Stand-in for UnityEngine.AssetBundleManifest (Unity engine): the list of bundles and their hashes; no bundles are known here.
namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        public string[] GetAllAssetBundles() { return new string[0]; }
        public Hash128 GetAssetBundleHash(string assetBundleName) { return new Hash128(); }
    }
}
