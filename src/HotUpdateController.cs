/*
 * Runs the startup screen while ResCenter checks and downloads resources, then moves on to login.
 * Start sets logging, screen rotation, frame rate and sleep, rotates a random tip every 7 seconds,
 * and hands GotoLoginReady to ResCenter.StartBegin as its completion callback. Update spins the
 * loading icon, pulses the tip colour once loading is ready, and mirrors ResCenter.DownLoadProcess
 * into the percentage text and bar width. After that, login starts from a 0.2 second timer or the
 * screen button, guarded to run once. A separate button downloads and cycles home-page pictures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using LitJson;

using GF.LSharp;

public class HotUpdateController : _tBaseUIInstance<HotUpdateController>
{
    /// <summary>
    /// Set in Awake; the picture download callbacks reach the image through it.
    /// </summary>
    public static HotUpdateController instance;

    /// <summary>
    /// None has the same value 0 as UsePersistentDataPath, so the two compare equal.
    /// </summary>
    public enum UsePath
    {
        UsePersistentDataPath = 0,
        UseResourcesPath = 1,
        UseStreamingAssetsPath = 2,
        UseAssetBundleManager = 3,
        None = UsePersistentDataPath,
    }
    /// <summary>
    /// The icon turns 90 degrees per step, at most one step every 0.09 seconds of game time.
    /// </summary>
    const float UPDATE_RATE = 0.09f;
    /// <summary>
    /// Bar widths at 0% and 100% progress; SetProgress lerps between them, so 0.5 gives 896.
    /// </summary>
    const float BAR_WIDTH_MIN = 70f;
    const float BAR_WIDTH_MAX = 1722f;

    public string clientVersion;
    public Transform transRotateIcon = null;
    public RectTransform transBarFill = null;
    public Text textPercentage = null;
    public GameObject gobjContinue;
    public Text textTips;
    public Text downTips;
    public Image mHomePagePic;
    public GameObject mHomePageRoot;
    public ExButton mHomePageChangeBtn;
    float fUpdateTime = 0f;

    bool showTips = true;
    public GameObject prefabHotUpdateSystem;
    bool isComplete = false;
    int currentTipsId = 0;
    public float fLoadProgress = 0f;
    public UsePath ResGlobal;
    public bool showDialog = false;

    public override void Awake()
    {
        Data.GetLabelLansAwake () ;
        base.Awake();
        instance = this;
        ResCenter.instance.SetImageTexture(GameObject.Find("Canvas/background").GetComponent<Image>(), "HotUpdateBackground");
    }

    protected override void InitUIElements()
    {
        mHomePageChangeBtn = GameObject.Find("Canvas/HomePageChangeBtn").GetComponent<ExButton>();
        mHomePageChangeBtn.AddOnClick(ChangeHomePage, AudioUI.UI_default);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        mHomePageChangeBtn = null;
    }
    void Start()
    {
        Time.timeScale = 1f;
        // Clears Unity's asset bundle cache and runs a garbage collection before loading begins.
        Caching.CleanCache();
        GC.Collect();
        TextAsset taTips = ResManager.GetObjectByPath("TipsTxt/Tips", ".txt") as TextAsset;

        // Fires immediately and then every 7 seconds. It does nothing while the tip text is hidden
        // or once loading is ready. On first use it fills the shared ResManager.tips with one tip
        // per CRLF-separated line of the Tips asset.
        CommonController.InvokeRepeating(() =>
        {
            if (textTips.gameObject.activeSelf)
            {
                if (!showTips)
                {
                    return;
                }

                if (ResManager.tips.Count == 0)
                {
                    if (taTips != null)
                    {
                        ResManager.tips = new List<string>(taTips.text.Split(new string[] { "\r\n" }, StringSplitOptions.None));
                    }
                    else
                    {
                        return;
                    }
                }
                int index = -1;
                // Rerolls until the tip differs from the last one; the count check stops an
                // endless loop when only one tip exists.
                do
                {
                    index = UnityEngine.Random.Range(0, ResManager.tips.Count);
                }
                while (index == currentTipsId && ResManager.tips.Count > 1);
                currentTipsId = index;
                textTips.text = ResManager.tips[index];
            }
        }, 0f, 7, this);

        string stringPath = UnityEngine.Application.persistentDataPath + "/DebugOut.txt";
        // Logging turns on when the config asks for it or a DebugOut.txt file exists in persistent
        // data.
        if (ApplicationConfigData.GetShowLog() || System.IO.File.Exists(stringPath))
        {
            NDebug.PrintLog = true;
        }
        else
        {
            NDebug.PrintLog = false;
        }
        ResCenter.ShowDebugDialog = showDialog;
        ResCenter.instance.currentUsePath = ResGlobal;
        Application.runInBackground = true;

        ConfigData.clientVersion = clientVersion;

        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // GotoLoginReady is the callback ResCenter receives to continue toward login.
        ResCenter.instance.StartBegin(GotoLoginReady);
        textTips.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.加载中_211);

    }

    void Update()
    {
        if (Time.time - fUpdateTime >= UPDATE_RATE)
        {
            fUpdateTime = Time.time;
            transRotateIcon.Rotate(new Vector3(0f, 0f, 90f));
        }

        if (!showTips)
        {
            // Once loading is ready, the tip pulses in amber between 10% and full alpha. |sin(2t)|
            // repeats about every 1.57 seconds.
            textTips.color = Color.Lerp(new Color(1, 0.8046875f, 0, 0.1f), new Color(1, 0.8046875f, 0, 1), Mathf.Abs(Mathf.Sin(Time.time * 2f)));
        }
        else
        {
            textTips.color = Color.white;
        }
        fLoadProgress = ResCenter.DownLoadProcess;
        SetProgress();
    }

    void SetProgress()
    {
        fLoadProgress = Mathf.Clamp01(fLoadProgress);
        // P formatting is culture-dependent; the result is left-padded with '0' to at least 7
        // characters.
        textPercentage.text = fLoadProgress.ToString("P").PadLeft(7, '0');
        transBarFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(BAR_WIDTH_MIN, BAR_WIDTH_MAX, fLoadProgress));
    }

    public void TipsMoveLeft()
    {
        print("tips move left");
    }

    public void TipsMoveRight()
    {
        print("tips move right");
    }

    /// <summary>
    /// Initialises the script manager, stops tip rotation, lets the screen button start login and
    /// schedules the automatic jump.
    /// </summary>
    void GotoLoginReady()
    {
        GF.LSharp.LSScriptsMgr.Instance.Init();
        showTips = false;
        GameObject.Find("Canvas/Button").GetComponent<Button>().onClick.AddListener(GotoLogin);
        StartCoroutine(AutoJumpToLogin());
    }

    /// <summary>
    /// Set by DeleteResAndDownWhole so a pending automatic jump shows the tap-to-start prompt
    /// instead. It is reset after each check.
    /// </summary>
    private bool bIsAutoJumpCancelled = false;
    public IEnumerator AutoJumpToLogin()
    {
        yield return new WaitForSeconds(0.2f);
        if (!bIsAutoJumpCancelled)
        {
            GotoLogin();
        }
        else
        {
            textTips.text = Data.GetLang( LanguageConfig.ELANS_TYPE_COMMON.点击屏幕开始_165); 
        }
        bIsAutoJumpCancelled = false;
    }

    /// <summary>
    /// Lets the automatic jump and the screen button together load the Login scene once.
    /// </summary>
    bool haslogin = false;
    public void GotoLogin()
    {
        if (!haslogin)
        {
            haslogin = true;
            NDebug.Log("播放标题语音！",string.Empty) ;
            // Picks a random voice bundle and takes its first resource name. It cuts at the first
            // underscore, then at the first dot, so "name_x.ext" becomes "name" for the title
            // call.
            if( ResCenter.instance.newResData != null && ResCenter.instance.newResData.JPVoiceAssetBundles.Count > 0 )
            {
                var titleVideName = ResCenter.instance.newResData.JPVoiceAssetBundles[ UnityEngine.Random.Range(0,ResCenter.instance.newResData.JPVoiceAssetBundles.Count) ].assetAllRes[0].resName;
                titleVideName = titleVideName.Split('_')[0].Split('.')[0] ;
                NDebug.Log(titleVideName,string.Empty) ;
                CommonAudioController.PlayCharacterVoice(titleVideName ,  VoiceType._TITLECALL_  , true ) ;
            }
            ResCenter.instance.LoadScene("Login");
        }
    }

    public void GotoHome()
    {
        // Dashes are turned into quotes before parsing. Key "0" holds the cleared flag; a missing
        // key or non-bool value is swallowed and leaves isClear false, which loads the tutorial.
        string stringGuideJson = GameData.stringGuideJson.Replace("-", "\"");
        bool isClear = false;
        if (stringGuideJson != null && stringGuideJson != string.Empty)
        {
            JsonData jd = JsonMapper.ToObject(stringGuideJson);

            try
            {
                isClear = (bool)jd[0.ToString()];
            }
            catch (Exception)
            {
            }
        }

        if (!isClear)
        {
            ResCenter.instance.LoadScene("Tutorial");
        }
        else
        {
            ResCenter.instance.LoadScene("Home");
            CommonAudioController.PlayBGM(AudioBGM.BGM_Home);
        }
    }

    public void DeleteResAndDownWhole()
    {
        bIsAutoJumpCancelled = true;
        ResCenter.instance.ShowDeleteWindows();
    }

    /// <summary>
    /// Resumes tip rotation and detaches GotoLogin from the screen button.
    /// </summary>
    public void ShowTips()
    {
        showTips = true;
        GameObject.FindGameObjectWithTag("Canvas").transform.Find("Button").GetComponent<Button>().onClick.RemoveListener(GotoLogin);
    }


    /// <summary>
    /// 主页背景拼图切片
    /// </summary>
    private string HomePageConfigUrl
    {
        get
        {
            return "http://homepage-list.example/HomePage.txt";
        }
    }
    private string HomePageResUrl
    {
        get
        {
            return "http://homepage-cdn.example/cartoon/";
        }
    }

    public delegate void HandleFinishDownload(WWW www);
    private IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        NDebug.Log("下载图片：："+url,string.Empty);
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            if (finishFun != null)
                finishFun(www);
        }
    }

    private bool isFirst = true;
    private List<string> AllHomePages = new List<string>();
    private int mHomePageIdx = 0;
    private Dictionary<string, Texture2D> HomePageRes = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Disables the button until a picture is shown. The first call fetches a '|' separated name
    /// list, appending the timestamp so each request URL differs, and starts at a random index.
    /// Later calls go straight to the next picture.
    /// </summary>
    public void ChangeHomePage()
    {
        mHomePageChangeBtn.interactable = false;
        if (isFirst)
        {
            StartCoroutine(DownLoad(HomePageConfigUrl + "?r=" + GameData.GetCurrentTimeStamp(), (www) =>
            {
                var s = www.text.Split('|');
                AllHomePages = new List<string>(s);
                mHomePageIdx = UnityEngine.Random.Range(0, s.Length);
                DownLoadHomePage();
                isFirst = false;
            }));
        }
        else
        {
            DownLoadHomePage();
        }
    }

    /// <summary>
    /// Shows the picture at mHomePageIdx from the in-memory cache, or downloads name.jpg, caches it
    /// and reveals the root. picName is captured by the callback, so advancing the index right away
    /// does not change which picture the download fills in.
    /// </summary>
    void DownLoadHomePage()
    {
        Texture2D pic = null;
        var picName = string.Empty;
        picName += AllHomePages[mHomePageIdx];
        if (HomePageRes.TryGetValue(picName, out pic))
        {
            HotUpdateController.instance.mHomePagePic.sprite = Sprite.Create(pic, new Rect(0, 0, pic.width, pic.height), new Vector2(0, 0));
            mHomePageChangeBtn.interactable = true;
        }
        else
        {
            StartCoroutine(DownLoad(HomePageResUrl + picName + ".jpg", (www) =>
            {
                HomePageRes.Add(picName, www.texture);
                pic = www.texture;
                HotUpdateController.instance.mHomePagePic.sprite = Sprite.Create(pic, new Rect(0, 0, pic.width, pic.height), new Vector2(0, 0));
                mHomePageChangeBtn.interactable = true;
                mHomePageRoot.SetActive(true);
            }));
        }

        mHomePageIdx++;
        // Wraps to the start, e.g. index 2 of 3 pictures advances to 3 and becomes 0.
        mHomePageIdx = mHomePageIdx >= AllHomePages.Count ? 0 : mHomePageIdx;
    }
}
