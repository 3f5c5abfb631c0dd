/*
 * Shows a home-screen carousel of event banners that are active right now, sliding one banner in
 * and the other out every 0.5 s and auto-advancing after each banner's own delay. Start waits one
 * frame, then Init loads the banner list (asking the server first if GameData has none) and shows
 * banner 0 through Reset. MoveToBanner is the single path for every change: NextBanner,
 * PreviousBanner and its own delayed callback all call it. The _isAnim flag blocks new moves and
 * item clicks until the 0.5 s transition ends. A web view can also be opened over the bar, closed
 * while the app pauses and reopened on resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class HomeEventBarController : MonoBehaviour
{
    private const string TIME_REMAIN_FORMAT = Config.EVENT_TIME_REMAIN_FORMAT;

    private static HomeEventBarController _inst;

    private static string _savePath = null;
    private static string savePath
    {
        get
        {
            if (_savePath == null)
            {
                // Holds a file URL under the persistent data folder, used as the banner picture
                // folder.
                _savePath = string.Format("file:///{0}/Banners/", Application.persistentDataPath);
            }
            return _savePath;
        }
    }

    private static string savePathDirect
    {
        get
        {
            return savePath.Remove(0, 8); //kill  #file:///# for delete
        }
    }

    public HomeEventBarItemController itemBanner;
    public RectTransform transSlider;
    public Text textTimeRemain;
    public Transform transBannerHolder;
    public GameObject gobjWeb = null;

    private int currentIndex = 0;
    private HomeEventBarItemController currentItem;
    private HomeEventBarItemController previousItem;
    private string urlOpened = string.Empty;
    private bool _isAnim = false;

    private List<EventBannerInfo> listEventBanner = new List<EventBannerInfo>();

    public static HomeEventBarController instance
    {
        get
        {
            if (_inst == null)
            {
                // Found by GameObject name when Start has not run yet, so this is null if no
                // "EventBar" object exists.
                GameObject go = GameObject.Find("EventBar");
                if (go)
                {
                    _inst = go.GetComponent<HomeEventBarController>();
                }
            }
            return _inst;
        }
    }

    public static void DeleteAllBannerPics()
    {
        string[] fileArr = System.IO.Directory.GetFiles(savePathDirect);
        foreach (string file in fileArr)
        {
            System.IO.File.Delete(file);
        }
    }

    public bool isAnim
    {
        get
        {
            return _isAnim;
        }
    }

    IEnumerator Start()
    {
        _inst = this;
        // Waiting one frame lets other objects finish their own Start before Init reads GameData.
        yield return null;
        Init();
    }

    void OnDestroy()
    {
        _inst = null;
    }

    void Init()
    {
        // Set before any banner is shown so clicks and swipes are ignored while the list may still
        // be loading.
        _isAnim = true;
        if (GameData.listEventBannerInfo == null || GameData.listEventBannerInfo.Count == 0)
        {
            // When the cached list is empty, the carousel is built only after the server callback
            // fires.
            ServerInfo.Instance.RequestEventBannerInfo(
                delegate()
                {
                    UpdateInfo();
                    Reset();
                }
            );
        }
        else
        {
            UpdateInfo();
            Reset();
        }
    }

    void Reset()
    {
        if (currentItem) Destroy(currentItem);
        if (previousItem) Destroy(previousItem);

        // Index 0 equals currentIndex here, so MoveToBanner places the first banner without a
        // slide.
        currentIndex = 0; 
        MoveToBanner(currentIndex);
    }

    /// <summary>
    /// 过滤活动，并且按照order进行排序
    /// </summary>
    void UpdateInfo()
    {
        //banner list
        listEventBanner.Clear();
        foreach (EventBannerInfo banner in GameData.listEventBannerInfo)
        {
            int currentTimeStamp = GameData.GetCurrentTimeStamp();
            // Start and end are exclusive: a banner whose start equals the current stamp is
            // skipped until the next refresh.
            if (currentTimeStamp > banner.startTimeStamp && currentTimeStamp < banner.endTimeStamp)
            {
                listEventBanner.Add(banner);
            }
        }
        // Ascending by order, so a banner with order 1 comes before one with order 3.
        listEventBanner.Sort((b1, b2) => { return b1.order - b2.order; });
    }

    void MoveToBanner(int id)
    {
        if (listEventBanner.Count == 0) return;
        // Clears the delayed callbacks this controller queued through CommonController.Invoke, so
        // an older auto-advance cannot fire during this move.
        CommonController.CancelInvoke(this);

        // Taken before wrapping, so with 4 banners a move from 3 to 4 becomes id 0 but keeps
        // deltaIndex 1 and still slides in from the right.
        int deltaIndex = id - currentIndex;
        if(id > listEventBanner.Count - 1)
            id = 0;
        if (id < 0)
            id = listEventBanner.Count - 1;
        _isAnim = true;

        // Example: 200000 s left gives hour 55, day 2, hour2 7; from 99 days on, both numbers show
        // 99.
        int timeRemain = listEventBanner[id].endTimeStamp - GameData.GetCurrentTimeStamp();
        int hour = timeRemain / 3600;
        int day = Mathf.Clamp(hour / 24, 0, 99);
        int hour2 = day == 99 ? 99 : hour % 24;

        string strTimeRemain = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.剩余_119) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.天_122) + "{1}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.小时_121), day, hour2);
        // The label fades out over 0.2 s, gets its new text at 0.2 s, and fades back in only for
        // time-limited banners.
        textTimeRemain.DOFade(0, 0.2f).Play();
        if (listEventBanner[id].isTimeLimit)
        {
            textTimeRemain.DOFade(1, 0.2f).SetDelay(0.2f).Play();
        }
        CommonController.Invoke(delegate ()
        {
            textTimeRemain.text = strTimeRemain;
        }, 0.2f, this);

        // The 480-wide track is split evenly: with 4 banners the thumb is 120 wide and sits at x =
        // id × 120.
        float deltaWidth = 480f / listEventBanner.Count;
        transSlider.DOSizeDelta(new Vector2(deltaWidth, 0), 0.5f).SetEase(Ease.OutCubic).Play();
        if (id == currentIndex)
        {
            transSlider.anchoredPosition = new Vector2(deltaWidth, 0) * id;
        }
        else
        {
            transSlider.DOAnchorPosX(deltaWidth * id, 0.5f).SetEase(Ease.OutCubic).Play();
        }

        if (previousItem != null) Destroy(previousItem.gameObject);
        previousItem = currentItem;
        currentItem = Instantiate(itemBanner) as HomeEventBarItemController;
        currentItem.Init(listEventBanner[id]);

        currentItem.transform.SetParent(transBannerHolder, false);
        // A positive step slides the new item in from the right and the old one out to the left; a
        // negative step mirrors that.
        if (deltaIndex != 0)
        {
            RectTransform rt = currentItem.GetComponent<RectTransform>();
            if (deltaIndex > 0)
            {
                MoveItemIn(rt);
            }
            else
            {
                MoveItemIn(rt, true);
            }
        }
        if (previousItem)
        {
            RectTransform rt = previousItem.GetComponent<RectTransform>();
            if (deltaIndex > 0)
            {
                MoveItemOut(rt, true);
            }
            else
            {
                MoveItemOut(rt);
            }
        }
        currentItem.gameObject.SetActive(true);
        currentIndex = id;
        // After the 0.5 s tweens, the old item is removed, input is unlocked and, with more than
        // one banner, the next advance is queued after the shown banner's delay.
        CommonController.Invoke(delegate ()
        {
            if (previousItem) Destroy(previousItem.gameObject);
            _isAnim = false;
            if (listEventBanner.Count > 1)
            {
                CommonController.Invoke(delegate ()
                {
                    NextBanner();
                }, currentItem.info.delay, this);
            }
        }, 0.5f, this);
    }

    public void MoveItemIn(RectTransform item, bool isLeft = false)
    {
        // Offsets the item by one full bar width (480) to the left or right, then tweens its local
        // x back to 0.
        Vector2 pos = new Vector2(480, 0);
        item.anchoredPosition = item.anchoredPosition + (isLeft ? -pos : pos);
        item.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic).Play();
    }

    public void MoveItemOut(RectTransform item, bool isLeft = false)
    {
        // Starts from the centre and tweens one bar width off to the chosen side.
        item.anchoredPosition = new Vector2(0, 0);
        item.DOLocalMoveX(isLeft ? -480 : 480, 0.5f).SetEase(Ease.OutCubic).Play();
    }

    public void NextBanner()
    {
        if (!isAnim)
        {
            // Refreshes the list first so banners that have expired drop out before the index
            // moves.
            UpdateInfo();  //update banner list
            MoveToBanner(currentIndex + 1);
        }
    }

    public void PreviousBanner()
    {
        if (!isAnim)
        {
            UpdateInfo();
            MoveToBanner(currentIndex - 1);
        }
    }

    public void OpenUrlWindow(string url)
    {
        urlOpened = url;
        // The listener pair closes the web window on pause and reopens urlOpened on resume while
        // the web object stays active.
        DeviceFocusListener.SetListener(OnActivityPause, OnActivityResume);

        gobjWeb.SetActive(true);
        gobjWeb.GetComponent<Canvas>().overrideSorting = true;

        // The page is laid out over the RectTransform of the web object's first child.
        ShowUrlMessage.OpenWindows(urlOpened, gobjWeb.transform.GetChild(0).GetComponent<RectTransform>());

    }

    public void CloseUrlWindow()
    {
        // Clears the pause and resume listeners first, so a later pause does not reopen the
        // window.
        DeviceFocusListener.ClearListener();
        gobjWeb.SetActive(false);
        ShowUrlMessage.CloseWindows();
    }

    private void OnActivityPause()
    {
        if (gobjWeb.activeSelf)
        {
            ShowUrlMessage.CloseWindows();
        }
    }
    private void OnActivityResume()
    {
        if (gobjWeb.activeSelf)
        {
            ShowUrlMessage.OpenWindows(urlOpened, gobjWeb.transform.GetChild(0).GetComponent<RectTransform>());
        }
    }
}
