/*
 * Drives the home event panel: a list of entry buttons (HomeEventListItemController) calls
 * OnClickSubTitle, which shows one panel from goArray and fills it. Init hides entries that no
 * longer apply, loads attendance data from the server when none is cached, and opens a starting
 * entry. The seven-day panel builds seven HomeEventDaysController buttons. Selecting one sets the
 * shared days field, which ShowSevenSupplyItems, SetButtonStatus and the claim handlers all read.
 * Claims go through Mail requests, and currentMail carries the mail from the click to its two
 * callbacks. The notice and update-log windows show server URLs and share one close callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class HomeEventController : _tBaseUIInstance<HomeEventController>
{

    #region   变量
    /// <summary>
    /// Moved under whichever list entry was last clicked, marking the selected entry.
    /// </summary>
    public Transform cursor;

    public Transform attendanceIconHolder;

    /// <summary>
    /// Indexed by position: Init treats 0 as the fallback entry, 2 as seven-day supply, 3 as first
    /// purchase and 4 as the draw event.
    /// </summary>
    public List<HomeEventListItemController> listEvent; 
 
    public Transform transDaysGridGroup;

    private GameObject goAnnouncement;

    public GameObject goCDKeyToggle;

    /// <summary>
    /// Panels in the order OnClickSubTitle uses: 0 attendance, 1 CD key, 2 seven-day supply, 3
    /// first purchase, 4 draw. SetItemActive hides all but one.
    /// </summary>
    public GameObject[] goArray;

    /// <summary>
    /// Icon slots for the seven-day panel: 0 login gift, 1 spending gift, 2 discounted mall good.
    /// Each is emptied before a new icon is added.
    /// </summary>
    public Transform[] transIconParent;

    public GameObject canvas;

    private int daysAfterReg;

    public GameObject prefabDays;

    /// <summary>
    /// Day buttons created by SevenSupplyInit, which destroys and rebuilds them on each call.
    /// </summary>
    private List<HomeEventDaysController> listDays = new List<HomeEventDaysController> {};

    /// <summary>
    /// Currently selected day of the seven-day panel (1 to 7). ShowSevenSupplyItems sets it, and it
    /// is read when claiming and when labelling button 0.
    /// </summary>
    private int days = 1;

    /// <summary>
    /// Each of these properties looks the element up by its hierarchy path on every access.
    /// </summary>
    private ExButton btnAnnBack { get { return uiHolder.GetUIElement<ExButton>("Event/SystemAnnouncementWindow/Top/btnAnnBack"); } }

    private ExButton btnInfoBack { get { return uiHolder.GetUIElement<ExButton>("Event/UpdateInfoWindow/Top/btnInfoBack"); } }

    private ExButton btnTopBack { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Top/btnTopBack"); } }

    private ExButton btnAnn { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Top/btnAnn"); } }

    private ExButton btnInfo { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Top/btnInfo"); } }

    private ExButton btnSubmitCDKey { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Main/CDKey/info/btnSubmitCDKey"); } }

    private ExButton btnJumpToMall { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Main/FirstPurchase/btnJumpToMall"); } }

    private ExButton btnLoginSupply { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Main/7days/7days_main/LoginBounes/btnLoginSupply"); } }

    private ExButton btnExchange { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Main/7days/7days_main/Purchasetoget/btnExchange"); } }

    private ExButton btnMarket { get { return uiHolder.GetUIElement<ExButton>("Event/Background/Main/7days/7days_main/Trade/btnMarket"); } }

    private InputField inputCDKey { get { return uiHolder.GetUIElement<InputField>("Event/Background/Main/CDKey/info/InputField"); } }

    public GameObject goEvent { get { return uiHolder.GetUIElement<GameObject>("Event"); } }

    /// <summary>
    /// Indexed like transIconParent; SetButtonStatus recolours and relabels entry num of both
    /// arrays.
    /// </summary>
    public Image[] imageSevenButton;

    public Text[] textSevenButton;

    public Text textExchangeTitle;
    public Text textExchangeCount;

    public Text textMarketTitle;
    public Text textMarketCount;

    public Text textSevenRestTime;

    public GameObject systemNoticeWindows;

    /// <summary>
    /// Shared by the notice and update-log windows. Opening either window replaces it, and closing
    /// either runs it once and then clears it.
    /// </summary>
    private System.Action onCloseCallback;

    public GameObject updataLogWindows;

    /// <summary>
    /// Read by Init to show or hide the CD key entry.
    /// </summary>
    internal static bool showCDKey = true;

    private List<CommonIconController> commonIconController = new List<CommonIconController>();

    /// <summary>
    /// Mail chosen by OnClickSevenSupplyButton and used by the callbacks that follow, since those
    /// callbacks take no arguments.
    /// </summary>
    private Mail currentMail;

    public Text textAttendanceTitle;
    #endregion

    /// <summary>
    /// Bindings are made once here. The three seven-day buttons share one handler and are told
    /// apart by the index 0, 1 or 2.
    /// </summary>
    protected override void InitUIElements()
    {
        btnAnn.AddOnClick(OpenUpdataLogWindows, AudioUI.UI_default);

        btnInfo.AddOnClick(OpenSystemNoticeWindows, AudioUI.UI_default);

        btnSubmitCDKey.AddOnClick(OnClickSubmitCDKey, AudioUI.UI_default);

        btnJumpToMall.AddOnClick<int>(MallController.JumpToMall, 3, AudioUI.UI_default);

        btnLoginSupply.AddOnClick<int>(OnClickSevenSupplyButton, 0, AudioUI.UI_default);

        btnExchange.AddOnClick<int>(OnClickSevenSupplyButton, 1, AudioUI.UI_default);

        btnMarket.AddOnClick<int>(OnClickSevenSupplyButton, 2, AudioUI.UI_default);
    }
    #region   cd key
    /// <summary>
    /// 点击提交cd key
    /// </summary>
    public void OnClickSubmitCDKey()
    {
        // Input containing "//" goes to Console.Run and is not sent as a code.
        string text = inputCDKey.text;
        if (text.Contains("//"))
        {
            Console.Run(text);
            return;
        }
        // Empty input sends nothing. Otherwise the body is a JSON object with one property, e.g.
        // {"giftToken":"ABC123"}.
        if (text != string.Empty)
        {
            StringBuilder jsondata = new StringBuilder();
            JsonWriter writer = new JsonWriter(jsondata);
            writer.WriteObjectStart();
            writer.WritePropertyName("giftToken");
            writer.Write(text);
            writer.WriteObjectEnd();
            ConnectionController.CreateConnection(RequestUrls.CDKey, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在提交兑换码_36), jsondata, RequestGiftHandle);
        }
    }

    /// <summary>
    /// 请求cd key处理
    /// </summary>
    private void RequestGiftHandle(WWW www)
    {
        // A body of exactly "1" means success; the reward arrives as mail, so the mail list is
        // fetched again.
        if (www.text == "1")
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.兑换码验证成功请去邮箱_41));
            HomeController.Instance.GetMails();
        }
        else if (www.text.Contains("error"))
        {
            // Shows the response with its first six characters dropped. Any body that is neither
            // "1" nor contains "error" shows nothing.
            CommonController.MessageBox(www.text.Substring(6));
        }
    }
    #endregion

    /// <summary>
    /// Maps the entry type to its goArray panel. For attendance, id is cast to AttendanceType, so
    /// the entry's subId picks which icons are built. The other type changes nothing.
    /// </summary>
    public void OnClickSubTitle(HomeEventListItemController.EventType type, int id)
    {
        switch (type)
        {
            case HomeEventListItemController.EventType.attendance:
                CreateAttendanceIcons((AttendanceType)id);
                SetItemActive(goArray[0]);
                break;
            case HomeEventListItemController.EventType.CDKey:
                SetItemActive(goArray[1]);
                break;
            case HomeEventListItemController.EventType.other:
                break;
            case HomeEventListItemController.EventType.SevenSupply:
                SetItemActive(goArray[2]);
                SevenSupplyInit();
                break;
            case HomeEventListItemController.EventType.FirstPurchase:
                SetItemActive(goArray[3]);
                break;
            case HomeEventListItemController.EventType.draw:
                SetItemActive(goArray[4]);
                break;
        }
    }
    /// <summary>
    /// Hides every panel in goArray, then shows go, so only go stays active when it is one of them.
    /// </summary>
    private void SetItemActive(GameObject go)
    {
        foreach (GameObject g in goArray)
        {
            g.SetActive(false);
        }
        go.SetActive(true);
    }

    /// <summary>
    /// jumpType picks the starting entry: 0 to 3 are listEvent indexes, and 4 means the CD key
    /// entry.
    /// </summary>
    public void Init(int jumpType = 0)
    {
        // Seven-day supply is offered only in the first seven days after registration, and first
        // purchase only before any spending.
        if (GameData.userInfo.DaysAfterReg > 7)
        {
            listEvent[2].gameObject.SetActive(false);
            goArray[2].SetActive(false);
        }
        if (GameData.userRecord.spendPoint > 0)
        {
            listEvent[3].gameObject.SetActive(false);
            goArray[3].SetActive(false);
        }

        // Attendance data is fetched once. The response handler builds the icons itself, so only
        // the cached branch builds them here.
        if (GameData.listAttendanceInfo.Count == 0)
        {
            RequestAttendanceInfo();
        }
        else
        {
            CreateAttendanceIcons(AttendanceType.normal);
        }

        goCDKeyToggle.SetActive(showCDKey);

        DrawEventInfo drawInfo = Data.GetCurrentDrawEvent();
        if (drawInfo != null)
        {
            // The title sprite loads through a callback; when draw items remain, the callback
            // clicks the draw entry. Whichever of that click and the jump below happens last
            // decides the panel shown.
            CommonPictureFileController.instance.GetSprite("activity/" + drawInfo.titleRes, (sprite) =>
            {
                listEvent[4].GetComponent<Image>().sprite = sprite;
                if (Data.GetDrawEventItemAmount() > 0)
                {
                    listEvent[4].OnClick();
                }
            });
        }
        else
        {
            listEvent[4].gameObject.SetActive(false);
        }

        // Out-of-range values fall back to 0, e.g. 7 becomes 0.
        jumpType = (jumpType < 0 || jumpType > 4) ? 0 : jumpType;

        if (jumpType == 4)
        {
            if (goCDKeyToggle.activeSelf)
            {
                goCDKeyToggle.GetComponent<HomeEventListItemController>().OnClick();
            }
            else
            {
                listEvent[0].OnClick();
            }
        }
        else
        {
            // A hidden target falls back to entry 0: with DaysAfterReg 9, jumpType 2 opens entry 0
            // instead.
            if (listEvent[jumpType].gameObject.activeSelf)
            {
                listEvent[jumpType].OnClick();
            }
            else
            {
                listEvent[0].OnClick();
            }
        }

    }

    /// <summary>
    /// Rebuilds the attendance panel for one type: sets the title, removes the old icons, then adds
    /// one icon per AttendanceInfo of that type.
    /// </summary>
    public void CreateAttendanceIcons(AttendanceType type)
    {
        switch (type)
        {
            case AttendanceType.normal:
                textAttendanceTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.每日签到_42);
                break;
            case AttendanceType.special:
                textAttendanceTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.活动签到_43);
                break;
        }

        // Passing true includes inactive children, so hidden icons are removed too.
        foreach (CommonIconController item in attendanceIconHolder.GetComponentsInChildren<CommonIconController>(true))
        {
            Destroy(item.gameObject);
        }

        // The special attendance entry (attendance, subId 2) is shown only when some special info
        // exists. This call expects such an entry to be in listEvent.
        listEvent.Find((item) => item.type == HomeEventListItemController.EventType.attendance && item.subId == 2).gameObject.SetActive(GameData.listAttendanceInfo.Exists((ai) => ai.type == AttendanceType.special));

        foreach (AttendanceInfo item in GameData.listAttendanceInfo.FindAll((ai) => ai.type == type))
        {
            CommonIconController.CommonIconControllerBuilder icon = item.package.GetIconBuilder(false);
            // A day is checked when progress is past its id, e.g. progress 3 checks days 1 and 2.
            // It is also checked when progress is 1 and the next attendance time is later than the
            // day's endTime. Normal and special each read their own progress and time fields.
            icon.SetChecked((type == AttendanceType.normal ? GameData.userRecord.attendanceType1Progress > item.id || (GameData.userRecord.nextAttendanceType1Time > item.endTime && GameData.userRecord.attendanceType1Progress == 1) : GameData.userRecord.attendanceType2Progress > item.id || (GameData.userRecord.nextAttendanceType2Time > item.endTime && GameData.userRecord.attendanceType2Progress == 1)))
                .SetTitle(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.第_3) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.天_122), item.id))
                .SetSubText(item.id.ToString())
                .SetIntroduction(item.package.ToString())
                .SetType(string.Empty);

            CommonIconController cic = icon.Build().GetComponent<CommonIconController>();
            cic.transform.SetParent(attendanceIconHolder, false);
        }

        canvas.GetComponent<Canvas>().planeDistance++;
    }

    public void OnInit()
    {
        btnTopBack.onClick.RemoveAllListeners();
        btnTopBack.AddOnClickBack(OnClickClose, AudioUI.UI_cancel);
    }

    public void OnClickClose()
    {
        canvas.SetActive(false);
    }

    #region 签到

    /// <summary>
    /// The handler fills GameData.listAttendanceInfo and then builds the normal icons.
    /// </summary>
    private void RequestAttendanceInfo()
    {
        ConnectionController.CreateConnection(RequestUrls.GetAttendance, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取签到信息_37), RequestAttendanceInfoHandle);
    }

    private void RequestAttendanceInfoHandle(WWW www)
    {
        // Entries are appended, so this relies on the list being empty when the request is made,
        // which Init checks.
        JsonData jd = ConnectionController.DecodeAndMapJson(www.text);
        if (jd.Contains("attendance_type1"))
        {
            JsonData data = jd["attendance_type1"];
            for (int i = 0; i < data.Count; i++)
            {
                var attendanceInfo = new AttendanceInfo(data[i]);
                attendanceInfo.type = AttendanceType.normal;
                GameData.listAttendanceInfo.Add(attendanceInfo);
            }
            // attendant1 is read whenever attendance_type1 is present; progress and next time are
            // stored only when it has members.
            JsonData attendant1 = jd["attendant1"];
            if (attendant1.Count > 0)
            {
                GameData.userRecord.attendanceType1Progress = attendant1["attendance_type1_day"].Int;
                GameData.userRecord.nextAttendanceType1Time = attendant1["attendance_type1_time"].Int;
                DormController.UpdateGunClickStatus();
            }
        }
        // Special attendance is loaded only when its array is non-empty.
        if (jd.Contains("attendance_type2") && jd["attendance_type2"].Count > 0)
        {
            JsonData data = jd["attendance_type2"];
            for (int i = 0; i < data.Count; i++)
            {
                var attendanceInfo = new AttendanceInfo(data[i]);
                attendanceInfo.type = AttendanceType.special;
                GameData.listAttendanceInfo.Add(attendanceInfo);
            }
            JsonData attendant2 = jd["attendant2"];
            if (attendant2.Count > 0)
            {
                GameData.userRecord.attendanceType2Progress = attendant2["attendance_type2_day"].Int;
                GameData.userRecord.nextAttendanceType2Time = attendant2["attendance_type2_time"].Int;
            }
        }
        if (jd.Contains("seven_attendant"))
        {
            string str = jd["seven_attendant"].String;

            // A non-empty seven_attendant string is converted and appended to listLoginDays, which
            // SetButtonStatus uses to tell claimed login gifts from expired ones.
            if (str != null && str != string.Empty)
            {
                GameData.userRecord.listLoginDays.Add(System.Convert.ToInt32(str));
            }
        }
        // Every branch ends in GetMails. Within the first seven days, mall goods are refreshed
        // first when none are cached or any has expired (endTime -1 never counts as expired), and
        // mail is fetched in the refresh callback.
        if (GameData.userInfo.DaysAfterReg <= 7)
        {
            if (GameData.listMallGood.Count == 0 || GameData.listMallGood.Exists((mg) => mg.endTime < GameData.GetCurrentTimeStamp() && mg.endTime != -1))
            {
                MallGoodResController.Instance.RefreshMallGood(() =>
                {
                    HomeController.Instance.GetMails();
                });
            }
            else
            {
                HomeController.Instance.GetMails();
            }
        }
        else
        {
            HomeController.Instance.GetMails();
        }
        CreateAttendanceIcons(AttendanceType.normal);
    }
    #endregion

    #region 系统公告/更新信息

    /// <summary>
    /// Button entry point with no close callback.
    /// </summary>
    public void OpenSystemNoticeWindows()
    {
        OpenSystemNoticeWindows(null);
    }

    public void OpenSystemNoticeWindows(System.Action onClose)
    {
        // Registers the handlers that close and reopen the URL view; CloseSystemNoticeWindows
        // clears them.
        DeviceFocusListener.SetListener(CloseActiveNotice, OpenActiveNotice);
        this.onCloseCallback = onClose;
        gameObject.SetActive(true);
        systemNoticeWindows.SetActive(true);
        systemNoticeWindows.GetComponent<Canvas>().overrideSorting = true;

        // Listeners are removed first so that repeated opens leave a single handler.
        btnAnnBack.onClick.RemoveAllListeners();
        btnAnnBack.AddOnClickBack(CloseSystemNoticeWindows, AudioUI.UI_cancel);
        NDebug.Log("打开系统公告界面", string.Empty);
        // The page is shown inside the window's first child.
        ShowUrlMessage.OpenWindows(ConnectionController.currentServer.urlSystemNotice, systemNoticeWindows.transform.GetChild(0).GetComponent<RectTransform>(), 0, 0, 0, 0);
    }

    public void OpenUpdataLogWindows()
    {
        OpenUpdataLogWindows(null);
    }

    public void OpenUpdataLogWindows(System.Action onClose)
    {
        DeviceFocusListener.SetListener(CloseActiveNotice, OpenActiveNotice);
        this.onCloseCallback = onClose;
        gameObject.SetActive(true);
        updataLogWindows.SetActive(true);
        updataLogWindows.GetComponent<Canvas>().overrideSorting = true;

        btnInfoBack.onClick.RemoveAllListeners();
        btnInfoBack.AddOnClickBack(CloseUpdataLogWindows, AudioUI.UI_cancel);
        NDebug.Log("打开更新日志界面", string.Empty);
        ShowUrlMessage.OpenWindows(ConnectionController.currentServer.urlUpdataLog, updataLogWindows.transform.GetChild(0).GetComponent<RectTransform>(), 0, 0, 0, 0);
    }

    /// <summary>
    /// Clears the focus handlers, hides the window and its URL view, then runs the stored callback
    /// once.
    /// </summary>
    public void CloseSystemNoticeWindows()
    {
        DeviceFocusListener.ClearListener();
        NDebug.Log("关闭系统公告界面", string.Empty);
        systemNoticeWindows.SetActive(false);
        ShowUrlMessage.CloseWindows();
        if (this.onCloseCallback != null)
        {
            this.onCloseCallback();
            this.onCloseCallback = null;
        }
    }

    public void CloseUpdataLogWindows()
    {
        DeviceFocusListener.ClearListener();
        NDebug.Log("关闭更新日志界面", string.Empty);
        updataLogWindows.SetActive(false);
        ShowUrlMessage.CloseWindows();
        if (this.onCloseCallback != null)
        {
            this.onCloseCallback();
            this.onCloseCallback = null;
        }
    }

    /// <summary>
    /// Static handler: does nothing when no instance exists, otherwise closes the URL view if
    /// either window is open.
    /// </summary>
    private static void CloseActiveNotice()
    {
        NDebug.Log("关闭打开的页面", string.Empty);
        if (_tBaseUIInstance<HomeEventController>.Instance == null)
        {
            return;
        }
        if (_tBaseUIInstance<HomeEventController>.Instance.systemNoticeWindows.activeSelf)
        {
            ShowUrlMessage.CloseWindows();
        }
        else if (_tBaseUIInstance<HomeEventController>.Instance.updataLogWindows.activeSelf)
        {
            ShowUrlMessage.CloseWindows();
        }
    }

    /// <summary>
    /// Reopens the URL page of whichever window is still active, checking the notice window first.
    /// </summary>
    private static void OpenActiveNotice()
    {
        NDebug.Log("打开的页面界面", string.Empty);
        if (_tBaseUIInstance<HomeEventController>.Instance == null)
        {
            return;
        }
        if (_tBaseUIInstance<HomeEventController>.Instance.systemNoticeWindows.activeSelf)
        {
            ShowUrlMessage.OpenWindows(ConnectionController.currentServer.urlSystemNotice, _tBaseUIInstance<HomeEventController>.Instance.systemNoticeWindows.transform.GetChild(0).GetComponent<RectTransform>(), 0, 0, 0, 0);
        }
        else if (_tBaseUIInstance<HomeEventController>.Instance.updataLogWindows.activeSelf)
        {
            ShowUrlMessage.OpenWindows(ConnectionController.currentServer.urlUpdataLog, _tBaseUIInstance<HomeEventController>.Instance.updataLogWindows.transform.GetChild(0).GetComponent<RectTransform>(), 0, 0, 0, 0);
        }
    }
    #endregion

    #region 七日活动
    #region 前期派发的礼包
    /// <summary>
    /// Destroys any earlier day buttons and creates seven new ones. Only days up to DaysAfterReg
    /// get Init and are unlocked; with DaysAfterReg 3, days 1 to 3 open and days 4 to 7 stay as the
    /// prefab left them. Day 1 is selected at once, which fills the panel.
    /// </summary>
    public void SevenSupplyInit()
    {
        if (listDays.Count > 0)
        {
            foreach (HomeEventDaysController daysController in listDays)
            {
                Destroy(daysController.gameObject);
            }
            listDays.Clear();
        }

        for (var i = 1; i <= 7; i++)
        {
            HomeEventDaysController daysController = Instantiate(prefabDays).GetComponent<HomeEventDaysController>();
            daysController.transform.SetParent(transDaysGridGroup, false);

            listDays.Add(daysController);

            if (i <= GameData.userInfo.DaysAfterReg)
            {
                daysController.Init(i);
            }

            if (i == 1)
            {
                OnClickDays(daysController);
            }
        }
    }
    #region 选择天数显示对应内容
    /// <summary>
    /// Each button highlights itself only if it is the chosen one; then the chosen day's items are
    /// shown.
    /// </summary>
    public void OnClickDays(HomeEventDaysController days)
    {
        foreach (var item in listDays)
        {
            item.Select(days);
        }
        ShowSevenSupplyItems(days.daysCount);
    }
    #endregion
    #region 点击领取事件
    /// <summary>
    /// type is the button index: 0 claims the login gift, 1 the spending gift, and 2 opens the
    /// mall.
    /// </summary>
    public void OnClickSevenSupplyButton(int type)
    {
        switch (type)
        {
            case 0:
                // Uses the selected day. ShowSevenSupplyItems enables button 0 only while a login
                // mail for that day is waiting.
                Mail mail = GameData.listMail.Find((m) => m.type == MailType.sevenLogin && m.subId == days);
                currentMail = mail;
                mail.RequestOneMail(RequestSevenLoginOneMailHandle);
                break;
            case 1:
                SevenSupply sevenSupply = GameData.listSevenSupply.Find((item) => item.type == SevenItemType.sevenPay && item.day == days);

                // Below the needed spending, the button sends the player to the mall instead of
                // claiming.
                if (GameData.userRecord.spendPoint >= sevenSupply.needSpendPoint)
                {
                    Mail mail1 = GameData.listMail.Find((m) => m.type == MailType.sevenPay && m.subId == days);
                    currentMail = mail1;

                    GameData.listMail.Find((m) => m.type == MailType.sevenPay && m.subId == days).RequestOneMail(RequestSevenPayOneMailHandle);
                }
                else
                {
                    MallController.JumpToMall(3);
                }
                break;
            case 2:
                MallController.JumpToMall(4);
                break;
        }
    }

    /// 登录活动 优惠领取
    private void RequestSevenLoginOneMailHandle()
    {
        // Second step of a claim: the mail is fetched, then its resources, then the button is
        // greyed.
        currentMail.RequestMailResource(RequestSevenLoginResourceHandle, false);
    }
    private void RequestSevenLoginResourceHandle()
    {
        SetButtonStatus(0, true);
    }

    /// 充值活动
    private void RequestSevenPayOneMailHandle()
    {
        currentMail.RequestMailResource(RequestSevenPayResourceHandle, false);
    }
    private void RequestSevenPayResourceHandle()
    {
        SetButtonStatus(1, true);
    }
    #endregion
    #endregion
    #region 显示礼包
    /// <summary>
    /// Fills the three slots for one day and sets their buttons. days is set first because
    /// SetButtonStatus reads it.
    /// </summary>
    public void ShowSevenSupplyItems(int daysCount)
    {
        days = daysCount;
        SevenSupply ss = GameData.listSevenSupply.Find((supply) => supply.day == daysCount && supply.type == SevenItemType.sevenLogin);
        if (ss != null)
        {
            if (transIconParent[0].childCount != 0)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed during
                // this loop.
                for (int i = 0; i < transIconParent[0].childCount; i++)
                {
                    Destroy(transIconParent[0].GetChild(i).gameObject);
                }
            }
            CommonIconController.CommonIconControllerBuilder icon = ss.package.GetIconBuilder(true);
            icon.SetIntroduction(ss.package.ToString());
            CommonIconController cic = icon.Build().GetComponent<CommonIconController>();
            cic.transform.SetParent(transIconParent[0], false);
        }

        Mail mail1 = GameData.listMail.Find((mail) => mail.type == MailType.sevenLogin && mail.subId == daysCount);

        // The login button is enabled only while that day's login mail is waiting. With no mail,
        // it shows claimed or expired.
        SetButtonStatus(0, (mail1 != null) ? false : true);

        SevenSupply ss1 = GameData.listSevenSupply.Find((supply) => supply.day == daysCount && supply.type == SevenItemType.sevenPay);
        if (ss1 != null)
        {
            if (transIconParent[1].childCount != 0)
            {
                for (int i = 0; i < transIconParent[1].childCount; i++)
                {
                    Destroy(transIconParent[1].GetChild(i).gameObject);
                }
            }

            CommonIconController.CommonIconControllerBuilder icon = ss1.package.GetIconBuilder(false);
            icon.SetIntroduction(ss1.package.ToString());
            CommonIconController cic = icon.Build().GetComponent<CommonIconController>();
            cic.transform.SetParent(transIconParent[1], false);
        }

        Mail mail2 = GameData.listMail.Find((mail) => mail.type == MailType.sevenPay && mail.subId == daysCount);

        // The spending button greys out only when the target is met and no mail is waiting, i.e.
        // it is already claimed. With 500 spent of 300 and a mail waiting, it stays active and
        // claims. With 100 of 300, it stays active and opens the mall.
        SetButtonStatus(1, (ss1 != null && GameData.userRecord.spendPoint >= ss1.needSpendPoint && mail2 == null) ? true : false);

        // Discounted goods for day n have id n + 100, e.g. 103 for day 3. Such a good must exist,
        // because mg is used directly below.
        MallGood mg = GameData.listMallGood.Find((good) => good.type == GoodType.gemToSeven && good.id - 100 == daysCount);

        if (transIconParent[2].childCount != 0)
        {
            for (int i = 0; i < transIconParent[2].childCount; i++)
            {
                Destroy(transIconParent[2].GetChild(i).gameObject);
            }
        }

        CommonIconController.CommonIconControllerBuilder icon1 = mg.package.GetIconBuilder(true);
        icon1.SetIntroduction(mg.package.ToString());
        CommonIconController cic1 = icon1.Build().GetComponent<CommonIconController>();
        cic1.transform.SetParent(transIconParent[2], false);


        // Greyed as bought when no units remain.
        SetButtonStatus(2, (mg.restNumber > 0) ? false : true);

        textExchangeTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.累计充值_238);
        if (ss1 != null)
        {
            textExchangeCount.text = string.Format("{0}/{1}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.钻石_44), GameData.userRecord.spendPoint, ss1.needSpendPoint);
        }
        else
        {
            textExchangeCount.text = string.Empty;
        }
        textMarketTitle.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.原价_213) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.钻石_44), mg.originalPrice);
        textMarketCount.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.折扣价_214) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.钻石_44), mg.gemPrice);

        // Whole days plus whole hours to the next server midnight, e.g. DaysAfterReg 5 with 10.5
        // hours left gives 2 days 10 hours. Past day seven the hours show 0.
        long restDays = (7 - GameData.userInfo.DaysAfterReg);
        long restHours = (GameData.userInfo.DaysAfterReg <= 7 ? (long)((GameData.serverTomorrowZero - GameData.GetCurrentTimeStamp()) / 3600) : 0);
        textSevenRestTime.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.剩余_119) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.天_122) + "{1}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.小时_121) + Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.活动结束_44), restDays, restHours);
    }
    #endregion
    #endregion
    #region 首冲
    public void FirstPurchaseInit()
    {

    }

    /// <summary>
    /// isGet true greys the button and disables it; false makes it orange and clickable. The label
    /// depends on num.
    /// </summary>
    private void SetButtonStatus(int num, bool isGet)
    {
        if (isGet)
        {
            imageSevenButton[num].color = ColorData.grey;
            imageSevenButton[num].GetComponent<Button>().interactable = false;
            textSevenButton[num].color = new Color(0.5f, 0.5f, 0.5f);

            switch (num)
            {
                case 0:
                    // A greyed login gift reads claimed when the selected day is in listLoginDays,
                    // otherwise expired.
                    if(GameData.userRecord.listLoginDays.Exists((n) => n == days))
                    {
                        textSevenButton[num].text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.已领取_185);
                    }
                    else
                    {
                        textSevenButton[num].text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.已过期_236);
                    }
                    break;
                case 1:
                    textSevenButton[num].text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.已领取_185);
                    break;
                case 2:
                    textSevenButton[num].text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.已购买_215);
                    break;
            }
        }
        else
        {
            imageSevenButton[num].color = ColorData.orange;
            imageSevenButton[num].GetComponent<Button>().interactable = true;
            textSevenButton[num].color = new Color(0, 0, 0);

            switch (num)
            {
                case 0:
                    textSevenButton[num].text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.领取_157);
                    break;
                case 1:
                    textSevenButton[num].text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.充值领取_217);
                    break;
                case 2:
                    textSevenButton[num].text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.购买_193);
                    break;
            }
        }
    }

    /// <summary>
    /// Opens the same mall page as btnJumpToMall.
    /// </summary>
    public void OnClickFirstPurchase()
    {
        MallController.JumpToMall(3); // 跳转充值
    }
    #endregion
}
