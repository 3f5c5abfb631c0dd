/*
 * Tracks and paces asset-bundle downloads on top of AssetBundleManager, and loads the resource
 * index that ResManager uses to map paths to bundles. WebplayerResCenter is a lazily created
 * singleton whose Start runs Initialize, and the download coroutines poll isInitialized before
 * using the manager. StartDownloadResource records each bundle with a priority in a shared table.
 * DownloadAssetbundleByName holds a load back while a higher-priority entry remains, then drops
 * the entry on arrival or error and runs the caller's callback. The bulk start-up paths queue
 * bundles and wait for them, then request the server list and read ResConfigData.txt into
 * ResManager's static tables; AsynDownloadManger polls the same table to report whether downloads
 * are pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LitJson;
using AssetBundles;
using System;
using GF.Battle;
using System.Security.Cryptography;


/// <summary>
/// One tracked download. m_priority is compared across entries, with a larger enum value ranking
/// ahead, and CheckDownloadPrioritySingleThread raises it while the entry waits.
/// StartDownloadResource never passes the constructor's callback; completion callbacks travel as
/// coroutine arguments instead.
/// </summary>
public class DownloadingAssetBundleObj{
    public string m_bundleName;
    public float m_startTime;
    public DownloadPriority m_priority;
    System.Action m_callbackAfterFinished;
    public DownloadingAssetBundleObj(string name, float time, DownloadPriority priority, Action callback = null)
    {
        m_bundleName = name;
        m_startTime = time;
        m_priority = priority;
        m_callbackAfterFinished = callback;
    }
}
public class AsynDownloadManger : MonoBehaviour
{
    /// <summary>
    /// Starts true, so the flag reports a download until one of the methods below settles it.
    /// </summary>
    private bool _isStillDownloading = true;
    /// <summary>
    /// Poll interval in seconds, shared with WebplayerResCenter's wait loops; at 0.1 a Normal
    /// download waits 0.1 s before its priority check and a BelowNormal one waits 0.2 s.
    /// </summary>
    public static float s_waitValue = 0.1f;
    public bool IsStillDownloading 
    {
        get { return _isStillDownloading; }
    }

    /// <summary>
    /// Maps prefab paths to bundle names, logging and skipping paths with no bundle; if none
    /// remain, the flag drops to false at once and no coroutine starts.
    /// </summary>
    public void AsynDownloadByPath(string[] pathArray)
    {
        List<string> assetbundleNameList = new List<string>();
        foreach (string path in pathArray)
        {
            string assetbundleName = ResManager.GetAssetbundleNameByPath(path, ".prefab");
            if (assetbundleName != null) {
                assetbundleNameList.Add(assetbundleName);
            } else {
                NDebug.LogError("资源路径: " + path + "不存在于AssetBundles里", string.Empty);
            }
        }
        if (assetbundleNameList.Count == 0)
        {
            _isStillDownloading = false;
            return;
        }
        StartCoroutine(StartAsynDownload(assetbundleNameList));
    }
    public void AsynDownloadByAssetbundleName(string[] assetbundleNameArray)
    {
        List<string> downloadAssetbundle = new List<string>();
        // Needs the manifest already loaded. Each requested name is searched linearly in the full
        // bundle list, and unknown names are logged and dropped.
        List<string> curAllAssetbundle = new List<string>(AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles());
        foreach (string s in assetbundleNameArray)
        {
            string name = s;
            if (curAllAssetbundle.Exists((string s2) => { return s2 == name; }))
            {
                downloadAssetbundle.Add(name);
            }
            else
            {
                NDebug.LogError("Bundle: " + name + "不存在", string.Empty);
            }
        }
        if (downloadAssetbundle.Count == 0)
        {
            _isStillDownloading = false;
            return;
        }
        StartCoroutine(StartAsynDownload(downloadAssetbundle));
    }

    /// <summary>
    /// Waits one frame and ends; it does not touch _isStillDownloading.
    /// </summary>
    IEnumerator StartAsynDownload(List<string> assetbundleNameList)
    {
        yield return null;
    }

    IEnumerator PreDownloadAsset4WebPlayer()
    {
        // Polls WebplayerResCenter's tracked-download table every s_waitValue seconds and clears
        // the flag once the table is empty.
        while(WebplayerResCenter.instance.CheckIfDownloading())
        {
            _isStillDownloading = true;
            yield return new WaitForSeconds(s_waitValue);
        }
        _isStillDownloading = false;
    }
}

public class WebplayerResCenter : MonoBehaviour
{
    public  const string AssetBundlesOutputPath = "/AssetBundles/";
    public  const string AssetBundleURL = "http://localhost/AssetBundleDemo";



    private static WebplayerResCenter ins;
    public static WebplayerResCenter instance
    {
        get
        {
            // Lazily creates a host object; DontDestroyOnLoad is applied later by Initialize from
            // Start, not here. A destroyed instance compares equal to null, so the next access
            // builds a new one.
            if(ins == null)
            {
                GameObject go = new GameObject("WebPlayerHotUpdateSystem");
                ins = go.AddComponent<WebplayerResCenter>();
            }
            return ins;
        }
    }
    private void Start()
    {
        StartCoroutine(Initialize());
    }
    private void Update()
    {
    }


    /// <summary>
    /// 服务器是否初始化完毕
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// 资源包是否全部下载完毕
    /// </summary>
    public bool isAllAssetDownloaded = false;
    /// <summary>
    /// Keyed by bundle name. An entry exists from StartDownloadResource until that bundle downloads
    /// or shows up in AssetBundleManager.m_DownloadingErrors; CheckIfDownloading and the priority
    /// checks read it.
    /// </summary>
    private Dictionary<string, DownloadingAssetBundleObj> downloadingAssetBundle = new Dictionary<string, DownloadingAssetBundleObj>();


    public static string CONGIGNAME
    {
        get
        {
            return "ResConfigData.txt";
        }
    }
    // 获取服务器信息
    IEnumerator GetServerInfo(System.Action handler = null)
    {
        // Waits one frame, then requests the server list. The returned list is ignored and the
        // local resource index is loaded instead, and handler is invoked only after that load
        // finishes.
        yield return null;

        ServerInfo.Instance.RequestServerList((List<Server> list) => {
            //获取本地数据
            LoadSteamResData(handler);
        });
    }
    public void LoadSteamResData(System.Action handle = null)
    {


        Debug.Log(Application.streamingAssetsPath + "/WebPlayer/" + CONGIGNAME);
        NDebug.Log("使用Steming数据", string.Empty);
        string path = "";
       
        // LoadData reads this file's bytes as an asset bundle, not as text.
        path = Application.dataPath + "/StreamingAssets/WebPlayer/" + CONGIGNAME;

        StartCoroutine(LoadData(path, handle));
    }
    public AssetBundleDataObject resData;
    IEnumerator LoadData(string url,System.Action handler=null)
    {
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("文件长度" + www.bytes.Length);
        // If the file cannot be read, assetBundle is null and the next line throws, so handler
        // never runs. Unload(false) frees the bundle but keeps the loaded resData object usable.
        var bundle = www.assetBundle;
        resData = bundle.mainAsset as AssetBundleDataObject;
        bundle.Unload(false);
        NDebug.Log("获取本地AB包数量" + resData.BaseAssetBundles.Count, string.Empty);
       
        //////读取数据////////////////////////////////
        NDebug.Log("读取本地数据", string.Empty);


        ConvertData(resData);
        www.Dispose();
        if (handler != null)
            handler();
    }

    void ConvertData(AssetBundleDataObject data)
    {
        // Clears and rebuilds ResManager's static tables, so the previous index is fully replaced
        // on each load.
        ResManager.allABNames.Clear();
        ResManager.abpath_AB.Clear();
        ResManager.path_ResData.Clear();

        ResManager.dabaoTime = data.daBaoTime;
        ResManager.resUrl = data.resUrl;
        ResManager.appUrl = data.appUrl;
        ResManager.tips = data.tips;

        NDebug.Log("数据时间" + ResManager.dabaoTime, string.Empty);


        // BaseAssetBundles, JPVoiceAssetBundles and CNVoiceAssetBundles are merged in that order,
        // and the first entry for a pathKey wins. A path listed in both a base bundle and a voice
        // bundle keeps the base ResData. Bundle names are deduplicated with a linear
        // List.Contains.
        foreach (AssetBundleData ab in data.BaseAssetBundles)
        {
            //记录所有的包名
            if (!ResManager.allABNames.Contains(ab.assetBundleName))
                ResManager.allABNames.Add(ab.assetBundleName);

            //真实记录
            foreach (ResData d in ab.assetAllRes)
            {

                if (!ResManager.path_ResData.ContainsKey(d.pathKey))
                {
                    ResObject ro = new ResObject();
                    ro.resData = d;
                    ResManager.path_ResData.Add(d.pathKey, ro);
                }
            }
        }


        foreach (AssetBundleData ab in data.JPVoiceAssetBundles)
        {
            //记录所有的包名
            if (!ResManager.allABNames.Contains(ab.assetBundleName))
                ResManager.allABNames.Add(ab.assetBundleName);

            //真实记录
            foreach (ResData d in ab.assetAllRes)
            {

                if (!ResManager.path_ResData.ContainsKey(d.pathKey))
                {
                    ResObject ro = new ResObject();
                    ro.resData = d;
                    ResManager.path_ResData.Add(d.pathKey, ro);
                }
            }
        }


        foreach (AssetBundleData ab in data.CNVoiceAssetBundles)
        {
            //记录所有的包名
            if (!ResManager.allABNames.Contains(ab.assetBundleName))
                ResManager.allABNames.Add(ab.assetBundleName);

            //真实记录
            foreach (ResData d in ab.assetAllRes)
            {

                if (!ResManager.path_ResData.ContainsKey(d.pathKey))
                {
                    ResObject ro = new ResObject();
                    ro.resData = d;
                    ResManager.path_ResData.Add(d.pathKey, ro);
                }
            }

        }
       

        ResManager.hexie = data.hexie;
        NDebug.Log("和谐"+ResManager.hexie, string.Empty);


    }


    /// <summary>初始化资源下载系统</summary>
    protected IEnumerator Initialize()
    {
        DontDestroyOnLoad(gameObject);

        AssetBundleManager.SetSourceAssetBundleURL(AssetBundleURL);


        // Initialize may return no request; when it returns one, this waits for it. isInitialized
        // is set only afterwards, which releases the coroutines polling it.
        var request = AssetBundleManager.Initialize();
        if (request != null)
            yield return StartCoroutine(request);

        isInitialized = true;
    }
    public float DownLoadProcess {
        get {
            return AssetBundleManager.GetProgress();
        }
    }
    /// <summary> 是否正在下载中 </summary>
    /// <returns>正在下载中</returns>
    public bool CheckIfDownloading()
    {
        // True while any bundle is tracked, whether it is waiting on priority or downloading.
        if (downloadingAssetBundle.Keys.Count > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary> 检查某assetbundle是否已经下载好 </summary>
    public bool CheckAssetBundleDownloaded(string bundleName)
    {
        bool downloaded = AssetBundleManager.CheckBundleDownloaded(bundleName);
        if (!downloaded)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Skips all downloads and goes straight to the server list and local index.
    /// </summary>
    public void StartGameWithoutLoadResource(System.Action handler=null)
    {
        
        StartCoroutine(GetServerInfo(handler));
    }

    public void StartDownloadAllResource(System.Action handler = null)
    {
        StartCoroutine(DownloadAllAssetBundlesAsync(handler));
    }
    public void StartGameWithDownloadResources(string[] bundles, System.Action handler = null)
    {
        StartCoroutine(DownloadAssetBundlesAsync(bundles,handler));
    }

    /// <summary>
    /// 下载所有AssetBundle
    /// </summary>
    protected IEnumerator DownloadAllAssetBundlesAsync(System.Action handler = null)
    {
        // Polls every 0.1 s until Initialize has finished, since the manifest below is read from
        // AssetBundleManager.
        while (!isInitialized)
        {
            yield return new WaitForSeconds(0.1f);
        }
        float startTime = Time.realtimeSinceStartup;
        AssetBundleManifest assstBundleManifest = AssetBundleManager.AssetBundleManifestObject;
        string[] bundles = assstBundleManifest.GetAllAssetBundles();
        foreach (string bundleName in bundles)
        {
            AssetBundleManager.LoadAssetBundle(bundleName);
        }
        // Records the full list in the manager before polling isAllAssetBundleDownloaded once per
        // second.
        AssetBundleManager.bundle2DownloadOnGameStart = bundles;
        // isAllAssetDownloaded is a shared field. Once any run sets it, later runs of either bulk
        // download skip this wait and go straight to GetServerInfo.
        while (!isAllAssetDownloaded)
        {
            yield return new WaitForSeconds(1.0f);
            if (AssetBundleManager.isAllAssetBundleDownloaded())
            {
                isAllAssetDownloaded = true;
            }
        }
        StartCoroutine(GetServerInfo(handler));
    }
    /// <summary>
    /// 下载指定的资源包
    /// </summary>
    protected IEnumerator DownloadAssetBundlesAsync(string[] bundles, System.Action handler = null)
    {
        while (!isInitialized)
        {
            yield return new WaitForSeconds(0.1f);
        }
        float startTime = Time.realtimeSinceStartup;
        foreach (string bundleName in bundles)
        {
            AssetBundleManager.LoadAssetBundle(bundleName);
        }
        // ToArray copies the manager's in-flight list after the loads are queued, so the recorded
        // set is whatever the manager reports then, rather than bundles itself.
        AssetBundleManager.bundle2DownloadOnGameStart = AssetBundleManager.m_DownloadingBundles.ToArray();
        while (!isAllAssetDownloaded)
        {
            yield return new WaitForSeconds(1.0f);
            if (AssetBundleManager.isAllAssetBundleDownloaded())
            {
                isAllAssetDownloaded = true;
            }
        }
        StartCoroutine(GetServerInfo(handler));
    }

    /// <summary>  下载资源且带优先等级</summary>
    public void StartDownloadResource(string assetBundleName, DownloadPriority priority, System.Action afterDownload = null, ResGetSpineActionContainer spineCallbackContainer = null)
    {
        // A repeated request keeps the first entry and its priority but still starts another
        // coroutine, so each caller's callback runs. For example, two requests for avgtex give one
        // entry and two coroutines.
        if (!downloadingAssetBundle.ContainsKey(assetBundleName))
        {
            downloadingAssetBundle.Add(assetBundleName, new DownloadingAssetBundleObj(assetBundleName, Time.unscaledTime, priority));
            StartCoroutine(DownloadAssetbundleByName(assetBundleName, afterDownload, spineCallbackContainer));
        }
        else
        {
            StartCoroutine(DownloadAssetbundleByName(assetBundleName, afterDownload, spineCallbackContainer));
        }
    }

    public IEnumerator DownloadAssetbundleByName(string assetBundleName, System.Action afterDownload = null, ResGetSpineActionContainer callbackActionContainer = null)
    {
        while (!isInitialized)
        {
            yield return new WaitForSeconds(AsynDownloadManger.s_waitValue);
        }
        // Entries for bundles in the manager's error map are dropped first, so a failed bundle
        // cannot hold back lower priorities.
        if (AssetBundleManager.m_DownloadingErrors.Count > 0)
        {
            foreach (string errorAssetbundleName in AssetBundleManager.m_DownloadingErrors.Keys)
            {
                if (downloadingAssetBundle.ContainsKey(errorAssetbundleName))
                {
                    downloadingAssetBundle.Remove(errorAssetbundleName);
                }
            }
        }
        DownloadingAssetBundleObj downloadingObj = null;
        downloadingAssetBundle.TryGetValue(assetBundleName, out downloadingObj);
        // A missing entry (never queued, or already removed after an error) is logged, and the
        // load goes ahead with no priority wait.
        if (downloadingObj == null)
        {
            NDebug.LogError("正在下载的资源中找不到" + assetBundleName, string.Empty);
        }
        else
        {
            // With s_waitValue 0.1, Normal waits 0.1 s here and BelowNormal waits 0.2 s; values
            // above Normal skip both.
            if (downloadingObj.m_priority <= DownloadPriority.Normal)
            {
                yield return new WaitForSeconds(AsynDownloadManger.s_waitValue);
            }
            if (downloadingObj.m_priority <= DownloadPriority.BelowNormal)
            {
                yield return new WaitForSeconds(AsynDownloadManger.s_waitValue);
            }

            // Each pass sleeps, purges errored entries and rechecks, so the wait ends once the
            // higher entries finish or fail.
            while (!CheckDownloadPriority(downloadingObj))
            {
                yield return new WaitForSeconds(AsynDownloadManger.s_waitValue);
                RemoveErroredDownloads();
            }
        }
        AssetBundleManager.LoadAssetBundle(assetBundleName);


        // Polls every 0.1 s. On a recorded error, the entry is removed and the coroutine exits
        // without running either callback.
        while (!AssetBundleManager.CheckBundleDownloaded(assetBundleName)) {
            if (AssetBundleManager.m_DownloadingErrors.ContainsKey(assetBundleName))
            {
                downloadingAssetBundle.Remove(assetBundleName);
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        downloadingAssetBundle.Remove(assetBundleName);
        // A callback whose target is a destroyed Unity object compares equal to null, so it is
        // skipped. A static callback has a null Target and is invoked directly.
        if (afterDownload != null && (afterDownload.Target == null || !afterDownload.Target.Equals(null)))
        {
            afterDownload();
        }
        else
        {
            // The container callback runs only when afterDownload is null or its target has been
            // destroyed, so one download never runs both callbacks.
            if (callbackActionContainer != null && (callbackActionContainer.callback.Target == null || !callbackActionContainer.callback.Target.Equals(null)))
            {
                callbackActionContainer.callback(callbackActionContainer.selectedSpot,
                    callbackActionContainer.teamId, callbackActionContainer.belong, callbackActionContainer.grow);                
            }
        }
    }

    private void RemoveErroredDownloads()
    {
        // Dictionary.Remove on a name that is not tracked just returns false, so every error key
        // can be passed.
        foreach (string errorAssetbundleName in AssetBundleManager.m_DownloadingErrors.Keys)
        {
            downloadingAssetBundle.Remove(errorAssetbundleName);
        }
    }

    public bool CheckDownloadPriority(DownloadingAssetBundleObj p)
    {
        // The local flag is false, so the single-thread rule always decides.
        bool isMutiThread = false;
        if (isMutiThread)
        {
            return CheckDownloadPriorityMutiThread(p);
        }
        else
        {
            return CheckDownloadPrioritySingleThread(p);
        }
    }

    /// <summary>
    /// Ready when no tracked entry has a larger priority; equal priorities may run together.
    /// </summary>
    private bool CheckDownloadPriorityMutiThread(DownloadingAssetBundleObj p)
    {
        foreach (var pair in downloadingAssetBundle)
        {
            DownloadingAssetBundleObj o = pair.Value;
            if (o.m_priority > p.m_priority)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the same larger-priority test, but an equal-priority peer with another name makes p
    /// raise itself by one and wait. With A and B both Normal, A's check raises A to Normal+1 and
    /// fails, and B then sees A ranked higher and fails. On A's next pass nothing outranks it, so
    /// it loads, while B waits until A's entry is removed. Equal priorities thus load one at a
    /// time.
    /// </summary>
    private bool CheckDownloadPrioritySingleThread(DownloadingAssetBundleObj p)
    {
        bool hasSamePriority = true;
        foreach (var pair in downloadingAssetBundle)
        {
            DownloadingAssetBundleObj o = pair.Value;
            if (o.m_priority > p.m_priority)
            {
                return false;
            }
            if (o.m_priority == p.m_priority && o.m_bundleName != p.m_bundleName)
            {
                hasSamePriority = false;
            }
        }
        if (!hasSamePriority)
        {
            p.m_priority = p.m_priority + 1;
            return false;
        }
        return true;
    }



	/// <summary>
	/// 获得Gameobject(or asset)  如果存在
	/// </summary>
	/// <param name="assetBundleName">Asset bundle name.</param>
	/// <param name="assetName">The indentifier of gameobject.</param>
	public UnityEngine.Object GetGameObjectSyn(string assetBundleName, string assetName)
	{
		return InstantiateGameObjectSyn (assetBundleName, assetName);
	}

	/// <summary>
	/// Returns null until Initialize has finished; otherwise it returns
	/// AssetBundleManager.LoadAsset's result as is, with no instantiation here.
	/// </summary>
	public UnityEngine.Object InstantiateGameObjectSyn(string assetBundleName , string assetName){
		if (!isInitialized)
			return null;
		float startTime = Time.realtimeSinceStartup;
		var obj = AssetBundleManager.LoadAsset(assetBundleName,assetName);
		float timeTaken = Time.realtimeSinceStartup - startTime;
		return obj;

	}
    public void PreloadSmallResource()
    {
        // The two High bundles skip the start delay. The six Normal ones wait behind them and then
        // go one at a time under the equal-priority rule.
        instance.StartDownloadResource("resource_chapter_title", DownloadPriority.High);
        instance.StartDownloadResource("avgtex", DownloadPriority.High);
        instance.StartDownloadResource("resource_icon_mission", DownloadPriority.Normal);
        instance.StartDownloadResource("resource_icon_equip", DownloadPriority.Normal);
        instance.StartDownloadResource("resource_icon_item", DownloadPriority.Normal);
        instance.StartDownloadResource("resource_icon_enemy", DownloadPriority.Normal);
        instance.StartDownloadResource("resource_prefab", DownloadPriority.Normal);
        instance.StartDownloadResource("asset_text", DownloadPriority.Normal);
    }
    public static void PreloadEnemySpineResource()
    {
        // All 23 entries are BelowNormal, so they wait behind any entry ranked above them and then
        // load one at a time.
        instance.StartDownloadResource("resource_spine_aegis", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_alchemist", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_destroyer", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_dinergate", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_dragoon", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_drone", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_excutioner", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_excutionerelite", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_guard", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_hunter", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_hunterelite", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_intruder", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_jaeger", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_jaguar", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_manticore", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_nemeum", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_prowler", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_ripper", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_scarecrow", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_scouts", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_striker", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_vespid", DownloadPriority.BelowNormal);
        instance.StartDownloadResource("resource_spine_weaver", DownloadPriority.BelowNormal);
    }
    public static bool CheckAndDownloadAssetBundle(string bundleName, System.Action callbackIfDownloaded = null)
    {
        string hashCode = AssetBundleManager.AssetBundleManifestObject.GetAssetBundleHash(bundleName).ToString();
        // A hash string containing seven consecutive '0' characters returns true without checking
        // the download.
        if (hashCode.Contains("0000000"))
        {
            return true;
        }
        // Otherwise an undownloaded bundle is queued at High with the callback and false is
        // returned; the callback runs later from DownloadAssetbundleByName.
        if (instance.CheckAssetBundleDownloaded(bundleName)==false)
        {
            instance.StartDownloadResource(bundleName, DownloadPriority.High, callbackIfDownloaded);
            return false;
        }
        return true;
    }

    //检查资源是否存在
    public static bool CheckObjectExistByPath(string path,string type = ".prefab",System.Action callbackIfDownloaded = null)
    {
        // True only if ResManager returns an object now; callbackIfDownloaded is passed through to
        // ResManager.
        UnityEngine.Object obj = ResManager.GetObjectByPath(path, type, callbackIfDownloaded);
        if (obj == null)
        {
            return false;
        }
        return true;
    }
    public static bool CheckBattleBackgroundExist(string mapName, System.Action callbackIfDownloaded = null)
    {
        // The instantiated background is kept, unlike the picture checks below, which destroy what
        // they load.
        GameObject bg = CommonController.InstantiateBattleBackground(mapName, callbackIfDownloaded);
        if (bg == null)
        {
            return false;
        }
        return true;
    }
    public static bool CheckSmallPicExist(GF.Battle.Gun gun, Transform holder, Vector2 offset, System.Action callbackIfDownloaded = null)
    {
        // Loads a picture only to test availability and destroys it at once on success.
        CommonPicController pic = CommonController.LoadSmallPic(gun, holder, offset, callbackIfDownloaded);
        if (pic == null)
        {
            return false;
        }
        GameObject.Destroy(pic.gameObject);
        return true;
    }
    public static bool CheckSmallPicExist(GunInfo gunInfo, Transform holder, Vector2 offset, int skinId = 0, System.Action callbackIfDownloaded = null)
    {
        CommonPicController pic = CommonController.LoadSmallPic(gunInfo, holder, offset, skinId, callbackIfDownloaded);
        if (pic == null)
        {
            return false;
        }
        GameObject.Destroy(pic.gameObject);
        return true;
    }
    public static bool CheckBigPicExist(GF.Battle.Gun gun, Transform holder, int skinId = 0, System.Action callbackIfDownloaded = null)
    {
        CommonPicController pic = CommonController.LoadBigPic(gun, holder, skinId, callbackIfDownloaded);
        if (pic == null)
        {
            return false;
        }
        GameObject.Destroy(pic.gameObject);
        return true;
    }

    public static bool CheckBigPicExist(GunInfo gunInfo, Transform holder, int skinId = 0, System.Action callbackIfDownloaded = null)
    {
        CommonPicController pic = CommonController.LoadBigPic(gunInfo, holder, skinId, callbackIfDownloaded);
        if (pic == null)
        {
            return false;
        }
        GameObject.Destroy(pic.gameObject);
        return true;
    }
    
    public static bool CheckSpineExist(string code, int skinId = 0, System.Action callbackIfDownloaded = null)
    {
        GameObject spine = CommonController.GetSpinePrefab(code, skinId, callbackIfDownloaded);
        if (spine == null)
        {
            return false;
        }
        return true;
    }

    public static bool CheckSpinePrefab(Gun gun, int skinId = 0, ResGetSpineActionContainer callbackActionContainer = null)
    {
        // On a miss, each gun in GameData.listGun whose team id matches this gun's is passed to
        // GetSpinePrefab with its current skin and no callback, and the results are discarded.
        GameObject gObj = CommonController.CheckSpinePrefab(gun.info.code, skinId, callbackActionContainer);
        if (gObj == null) {
            List<Gun> lstGun = GameData.listGun.FindAll((Gun g) => { return g.GetTeamId() == gun.teamId; });
            foreach (Gun g in lstGun) {
                CommonController.GetSpinePrefab(g.info.code, g.currentSkinId);
            }
            return false;
        }
        return true;
    }

    public static bool CheckSpinePrefab(string gunCode, int skinId = 0, ResGetSpineActionContainer callbackActionContainer = null)
    {
        GameObject gObj = CommonController.CheckSpinePrefab(gunCode, skinId, callbackActionContainer);
        if (gObj == null)
        {
            return false;
        }
        return true;
    }

}
