/*
 * Shows a ranking screen with several leaderboard tabs, fetches pages of ranking data from the
 * server, and caches them in static dictionaries keyed by list type and sub-type (difficulty).
 * Each tab toggle sets currentListType and currentDiffcultyType and then calls CheckData.
 * CheckData either redraws from a cached TypeData whose refreshTime has not passed or calls
 * SendData. The reply arrives in static RequestGetData, which stores it under the pair that was
 * requested and redraws only if the screen still shows that pair. The static getData flag allows
 * one ranking request in flight at a time, and otherHandle lets code outside the screen
 * (GetPlayExerciseData) be called back when that reply lands; the class also reads an activity
 * ranking config, requests a player's team detail, and hosts a reward web page.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using System.Text;

public class RankingListUIController : _tBaseUIInstance<RankingListUIController>
{
    #region 数据参数

    //人物狩猎    1
    //战区-怪物数据采样    2
    //战区-防守演习    3
    //人形收集 4
    //家具收集 5

    public static Dictionary<int, Dictionary<int, TypeData>> type_Data = new Dictionary<int, Dictionary<int, TypeData>>();

    /// <summary>
    /// 用户数据 依次为type = 1,2,3,4,5
    /// </summary>
    public static Dictionary<int, Dictionary<int, PlayerRankData>> type_playerData = new Dictionary<int, Dictionary<int, PlayerRankData>>();

    /// <summary>
    /// Static, so Start reopens the tab that was last shown. Values 1–5 map to fixed tabs, and
    /// anything else is treated as the activity ranking's list type.
    /// </summary>
    public static int currentListType = 1;
    /// <summary>
    /// 0 for lists without difficulty tabs, 1/2/3 for Low/Middle/High on list 2. For the activity
    /// tab it is whatever sub-type the RankInfo names.
    /// </summary>
    public static int currentDiffcultyType = 0;

    /// <summary>
    /// Every SendData call in this class asks for index 0 with this length, so each request covers
    /// the first 20 positions from the start of the list.
    /// </summary>
    public static readonly int dataLength = 20;
    //是否获取数据（获取时不可再获取）
    public static bool getData = false;
    // List and tab of the request in flight.
    private static int requestListType = 1;
    private static int requestDiffType = 0;
    #endregion

    /// <summary>
    /// 活动开启时间
    /// </summary>
    public int activityBeginShowTime = 0;
    /// <summary>
    /// 活动结束时间
    /// </summary>
    public int activityEndShowTime = 0;
    /// <summary>
    /// 榜单ID
    /// </summary>
    public int rankID = 0;
    /// <summary>
    /// 关卡ID
    /// </summary>
    public int missionID = 0;

    /// <summary>
    /// None of these properties stores its element. Each access calls uiHolder.GetUIElement with a
    /// path that must match the prefab hierarchy, so renaming an object in the prefab breaks the
    /// lookup at the first use.
    /// </summary>
    private UnityEngine.UI.Toggle togExploit { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Left/LeftButtonToggleGroup/togExploit"); } }
    private UnityEngine.UI.Toggle togCharacterCollect { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Left/LeftButtonToggleGroup/togCharacterCollect"); } }
    private UnityEngine.UI.Toggle togDataSample { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Left/LeftButtonToggleGroup/togDataSample"); } }
    private UnityEngine.UI.Toggle togExercise { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Left/LeftButtonToggleGroup/togExercise"); } }
    private UnityEngine.UI.Toggle togFuCollect { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Left/LeftButtonToggleGroup/togFuCollect"); } }
    private UnityEngine.UI.Toggle togActivity { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Left/LeftButtonToggleGroup/togActivity"); } }

    /// <summary>
    /// Holds the CommonListController that RefreshData feeds. CheckData resets its position to (60,
    /// 0) on every tab change.
    /// </summary>
    private UnityEngine.Transform itemParent { get { return uiHolder.GetUIElement<UnityEngine.Transform>("Main/Items"); } }

    //玩家数据

    private UnityEngine.Transform FirstPlayer { get { return uiHolder.GetUIElement<UnityEngine.Transform>("Main/PlayerRankItem/First"); } }
    /// <summary>
    /// FirstPlayer and OtherPlayer are two layouts of the user's own row. RefreshPlayData shows
    /// FirstPlayer only when the user's rank is exactly 1 and OtherPlayer in every other case,
    /// including rank 0.
    /// </summary>
    private UnityEngine.Transform OtherPlayer { get { return uiHolder.GetUIElement<UnityEngine.Transform>("Main/PlayerRankItem/Other"); } }
    /// <summary>
    /// Shown by RefreshPlayData when the user has rank 0 on lists 2–5. While it is active,
    /// UserDetailText is hidden.
    /// </summary>
    private UnityEngine.GameObject FailureObj { get { return uiHolder.GetUIElement<UnityEngine.GameObject>("Main/PlayerRankItem/Failure"); } }
    private UnityEngine.GameObject UserProgress { get { return uiHolder.GetUIElement<UnityEngine.GameObject>("Main/PlayerRankItem/RankProgress"); } }
    private UnityEngine.UI.Text UserRankText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Main/PlayerRankItem/Rank"); } }
    private UnityEngine.UI.Text UserLevelText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Main/PlayerRankItem/Level"); } }
    private UnityEngine.UI.Text UserNameText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Main/PlayerRankItem/Name/Name"); } }
    private UnityEngine.UI.Text UserServerText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Main/PlayerRankItem/Name/Server"); } }
    /// <summary>
    /// UserTime0Text receives the date as year/month/day and UserTime1Text receives hour:minute,
    /// both from the user's reachTime.
    /// </summary>
    private UnityEngine.UI.Text UserTime0Text { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Main/PlayerRankItem/Time"); } }
    private UnityEngine.UI.Text UserTime1Text { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Main/PlayerRankItem/Time/Time"); } }
    private UnityEngine.UI.Text UserDetailText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Main/PlayerRankItem/Detail"); } }
    /// <summary>
    /// Same path as FailureObj, read as an Image component instead of a GameObject.
    /// </summary>
    private UnityEngine.UI.Image failureImage { get { return uiHolder.GetUIElement<UnityEngine.UI.Image>("Main/PlayerRankItem/Failure"); } }

    //底端
    private UnityEngine.GameObject diffclutyGameObject { get { return uiHolder.GetUIElement<UnityEngine.GameObject>("Title/Difficulty"); } }

    //网页
    private GameObject WebWindow { get { return uiHolder.GetUIElement<GameObject>("WebWindow"); } }
    private Button btnWebWindowsReturn { get { return uiHolder.GetUIElement<Button>("WebWindow/Top/Back"); } }

    private UnityEngine.UI.Toggle togLow { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Title/Difficulty/Low/Text"); } }
    private UnityEngine.UI.Toggle togMiddle { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Title/Difficulty/Middle/Text"); } }
    private UnityEngine.UI.Toggle togHigh { get { return uiHolder.GetUIElement<UnityEngine.UI.Toggle>("Title/Difficulty/High/Text"); } }

    private UnityEngine.UI.Text TypeText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Title/txtTypeTitle"); } }
    private UnityEngine.UI.Text DetailText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Title/txtDetail"); } }
    private UnityEngine.UI.Text RefreshTimeText { get { return uiHolder.GetUIElement<UnityEngine.UI.Text>("Title/txtRefreshTime"); } }

    private UnityEngine.UI.Button btnSkipDataSample { get { return uiHolder.GetUIElement<UnityEngine.UI.Button>("Title/btnSkipDataSample"); } }
    private UnityEngine.UI.Button btnExercise { get { return uiHolder.GetUIElement<UnityEngine.UI.Button>("Title/btnExercise"); } }
    private UnityEngine.UI.Button btnActivity { get { return uiHolder.GetUIElement<UnityEngine.UI.Button>("Title/btnActivity"); } }
    private UnityEngine.UI.Button btnRankingReward { get { return uiHolder.GetUIElement<UnityEngine.UI.Button>("Title/btnRankingReward"); } }

    private ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("Top/Return"); } }

    /// <summary>
    /// Registers all tab, difficulty and button handlers. Start depends on these listeners already
    /// being attached, because it selects the first tab by setting a toggle's isOn.
    /// </summary>
    protected override void InitUIElements()
    {
        togExploit.onValueChanged.AddListener(ShowExploitList);
        togCharacterCollect.onValueChanged.AddListener(ShowCharacterCollectList);
        togDataSample.onValueChanged.AddListener(ShowDataSampleList);
        togExercise.onValueChanged.AddListener(ShowExerciseList);
        togFuCollect.onValueChanged.AddListener(ShowFuCollectList);
        togActivity.onValueChanged.AddListener(ShowAcvitityList);
        togLow.onValueChanged.AddListener(SwitchLowDiffcluty);
        togMiddle.onValueChanged.AddListener(SwitchMiddleDiffcluty);
        togHigh.onValueChanged.AddListener(SwitchHighDiffcluty);
        btnSkipDataSample.onClick.AddListener(SkipDataSample);
        btnExercise.onClick.AddListener(SkipExercise);
        btnActivity.onClick.AddListener(SkipSpecialOPS);
        btnRankingReward.onClick.AddListener(OpenRankingReward);
        btnWebWindowsReturn.onClick.AddListener(CloseRankingReward);
    }

    public override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        // Must run before any toggle is switched on: ShowActivityRanking and ShowAcvitityList read
        // rankID, missionID and the two show times that this method loads.
        LoadActivityConfig();
        // Setting isOn to true fires the toggle's onValueChanged listener when the value changes,
        // and that listener is what sets the list type and triggers CheckData.
        if (currentListType == 1)
        {
            togExploit.isOn = true;
        }
        else if (currentListType == 2)
        {
            togDataSample.isOn = true;
        }
        else if (currentListType == 3)
        {
            togExercise.isOn = true;
        }
        else if (currentListType == 4)
        {
            togCharacterCollect.isOn = true;
        }
        else if (currentListType == 5)
        {
            togFuCollect.isOn = true;
        }
        else
        {
            // Any stored value other than 1–5 (for example the activity list's own type) reopens
            // the activity tab if it is inside its show window, otherwise falls back to list 1.
            if (ShowActivityRanking())
                togActivity.isOn = true;
            else
                togExploit.isOn = true;
        }

        // Outside the activity window, or when its mission is not in GameData.listMission, the
        // activity tab is hidden altogether.
        togActivity.gameObject.SetActive(ShowActivityRanking());
        // Starts hidden, so OnActivityPause and OnActivityResume do nothing until
        // OpenRankingReward shows it.
        WebWindow.SetActive(false);
        btnReturn.AddOnClickBack(null, AudioUI.UI_cancel);
    }

    void Update()
    {
    }

    /// <summary>
    /// 读取活动排行的相关参数
    /// </summary>
    void LoadActivityConfig()
    {
        // Expects one "Key|Value" pair per line, for example "RankID|7" sets rankID to 7 and
        // "BeginShowTime|1000" sets activityBeginShowTime to 1000. Keys other than the four
        // checked are ignored. If the file is absent, all four fields stay 0, which makes
        // ShowActivityRanking return false.
        TextAsset csv = ResManager.GetObjectByPath("ProfilesConfig/ActivityRankConfig", ".txt") as TextAsset;
        if (csv != null)
        {
            // Splitting on '\n' leaves any '\r' at the line end. Trim removes it before the '|'
            // split, so a line holding only '\r' yields one empty field and matches no key.
            string[] sArray = csv.text.Split('\n');
            for (int i = 0; i < sArray.Length; i++)
            {
                //处理“/”和比较特殊的行
                if (sArray[i].StartsWith("/") || sArray[i] == string.Empty)
                    continue;
                // A line without '|' or with a non-numeric value throws inside the try, is logged,
                // and leaves that field at its previous value.
                string[] paramArray = sArray[i].Trim().Split('|');
                try
                {
                    if (paramArray[0] == "RankID")
                        rankID = int.Parse(paramArray[1]);
                    else if (paramArray[0] == "BeginShowTime")
                        activityBeginShowTime = int.Parse(paramArray[1]);
                    else if (paramArray[0] == "EndShowTime")
                        activityEndShowTime = int.Parse(paramArray[1]);
                    else if (paramArray[0] == "MissionID")
                        missionID = int.Parse(paramArray[1]);
                }
                catch
                {
                    NDebug.LogError("ActivityRankConfig" + sArray[i] + "数据格式不对", string.Empty);
                }
            }
        }
        else
        {
            NDebug.LogError("载入活动排行配置文件失败", string.Empty);
        }
    }

    /// <summary>
    /// The three jump buttons are visible only on their own tab, as set by the Show* handlers. The
    /// numeric arguments are passed to GotoScene as they stand.
    /// </summary>
    void SkipDataSample()
    {
        CommonController.GotoScene("MissionSelection", 2, 3);
    }

    void SkipExercise()
    {
        CommonController.GotoScene("MissionSelection", 2, 4);
    }

    void SkipSpecialOPS()
    {
        CommonController.GotoScene("SpecialOPS");
    }

    /// <summary>
    /// Every Show* handler acts only when check is true. Turning the previous tab off calls that
    /// tab's handler with false, which returns without work. The statics are set before CheckData
    /// because CheckData reads them and not parameters.
    /// </summary>
    void ShowExploitList(bool check)
    {
        if (check)
        {
            currentListType = 1;
            currentDiffcultyType = 0;
            CheckData();
            diffclutyGameObject.SetActive(false);
            btnSkipDataSample.gameObject.SetActive(false);
            btnExercise.gameObject.SetActive(false);
            btnActivity.gameObject.SetActive(false);
            btnRankingReward.gameObject.SetActive(false);
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.狩猎);
            DetailText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.敌方消灭数);
            // Looks up the server's RankInfo for this list and sub-type only to show its title.
            // When none matches, RefreshTimeText keeps the text of the tab shown before.
            RankInfo rankinfo = GameData.listRankInfo.Find(info => info.rankType == currentListType
                && info.rankSub_type == currentDiffcultyType);
            if (rankinfo != null)
                RefreshTimeText.text = rankinfo.title;
        }
    }

    /// <summary>
    /// Character collection list, type 4 with sub-type 0, and no difficulty or jump buttons.
    /// </summary>
    void ShowCharacterCollectList(bool check)
    {
        if (check)
        {
            currentListType = 4;
            currentDiffcultyType = 0;
            CheckData();
            diffclutyGameObject.SetActive(false);
            btnSkipDataSample.gameObject.SetActive(false);
            btnExercise.gameObject.SetActive(false);
            btnActivity.gameObject.SetActive(false);
            btnRankingReward.gameObject.SetActive(false);
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.人形收集);
            DetailText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.人形收集);
            RankInfo rankinfo = GameData.listRankInfo.Find(info => info.rankType == currentListType
                && info.rankSub_type == currentDiffcultyType);
            if (rankinfo != null)
                RefreshTimeText.text = rankinfo.title;
        }
    }

    /// <summary>
    /// Keeps the last difficulty when it is 1–3, so returning to this tab restores it. Any other
    /// value, such as the 0 left by another tab, selects Low. The Switch methods set
    /// currentDiffcultyType and call CheckData, so this handler does not call CheckData itself. The
    /// RankInfo lookup below therefore uses the difficulty just chosen.
    /// </summary>
    void ShowDataSampleList(bool check)
    {
        if (check)
        {
            currentListType = 2;
            if (currentDiffcultyType == 1)
                SwitchLowDiffcluty(true);
            else if (currentDiffcultyType == 2)
                SwitchMiddleDiffcluty(true);
            else if (currentDiffcultyType == 3)
                SwitchHighDiffcluty(true);
            else//期间活动
                SwitchLowDiffcluty(true);
            diffclutyGameObject.SetActive(true);
            btnSkipDataSample.gameObject.SetActive(true);
            btnExercise.gameObject.SetActive(false);
            btnActivity.gameObject.SetActive(false);
            btnRankingReward.gameObject.SetActive(false);
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.资料采样);
            DetailText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.最优记录);
            RankInfo rankinfo = GameData.listRankInfo.Find(info => info.rankType == currentListType
                && info.rankSub_type == currentDiffcultyType);
            if (rankinfo != null)
                RefreshTimeText.text = rankinfo.title;
        }
    }

    /// <summary>
    /// Exercise list, type 3 sub-type 0. This is the same cache slot that GetPlayExerciseData
    /// checks, so data fetched by either path serves both.
    /// </summary>
    void ShowExerciseList(bool check)
    {
        if (check)
        {
            currentListType = 3;
            currentDiffcultyType = 0;
            CheckData();
            diffclutyGameObject.SetActive(false);
            btnSkipDataSample.gameObject.SetActive(false);
            btnExercise.gameObject.SetActive(true);
            btnActivity.gameObject.SetActive(false);
            btnRankingReward.gameObject.SetActive(false);
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.防御演习);
            DetailText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.防守波次);
            RankInfo rankinfo = GameData.listRankInfo.Find(info => info.rankType == currentListType
                && info.rankSub_type == currentDiffcultyType);
            if (rankinfo != null)
                RefreshTimeText.text = rankinfo.title;
        }
    }

    /// <summary>
    /// Furniture collection list, type 5 with sub-type 0.
    /// </summary>
    void ShowFuCollectList(bool check)
    {
        if (check)
        {
            currentListType = 5;
            currentDiffcultyType = 0;
            CheckData();
            diffclutyGameObject.SetActive(false);
            btnSkipDataSample.gameObject.SetActive(false);
            btnExercise.gameObject.SetActive(false);
            btnActivity.gameObject.SetActive(false);
            btnRankingReward.gameObject.SetActive(false);
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.家具收集);
            DetailText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.家具收集);
            RankInfo rankinfo = GameData.listRankInfo.Find(info => info.rankType == currentListType
                && info.rankSub_type == currentDiffcultyType);
            if (rankinfo != null)
                RefreshTimeText.text = rankinfo.title;
        }
    }

    /// <summary>
    /// Takes the list type and sub-type from the RankInfo whose rankId equals the configured
    /// rankID. For example, a RankInfo with rankType 7 and rankSub_type 0 caches this tab under
    /// type_Data[7][0]. If no such RankInfo exists, it logs and returns, leaving the statics and
    /// labels of the previous tab. RefreshPlayData shows the Score element only for list types
    /// above 5.
    /// </summary>
    void ShowAcvitityList(bool check)
    {
        if (check)
        {
            RankInfo rankinfo = GameData.listRankInfo.Find(info => info.rankId == rankID);
            if (rankinfo == null)
            {
                NDebug.LogError("找不到RankInfoID为" + rankID + "的数据", string.Empty);
                return;
            }
            RefreshTimeText.text = rankinfo.title;
            currentListType = rankinfo.rankType;
            currentDiffcultyType = rankinfo.rankSub_type;
            CheckData();
            diffclutyGameObject.SetActive(false);
            btnSkipDataSample.gameObject.SetActive(false);
            btnExercise.gameObject.SetActive(false);
            btnActivity.gameObject.SetActive(true);
            btnRankingReward.gameObject.SetActive(true);
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.活动);
            DetailText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_RANKINGLIST.累计分数);
        }
    }

    /// <summary>
    /// The three Switch methods form a manual radio group: each turns its own toggle on and the
    /// other two off before loading. Setting togLow.isOn may re-enter this method through its own
    /// listener. The repeated call ends in the same state, and a second SendData returns at once
    /// while getData is set.
    /// </summary>
    void SwitchLowDiffcluty(bool check)
    {
        if (check)
        {
            togLow.isOn = true;
            togMiddle.isOn = false;
            togHigh.isOn = false;
            currentDiffcultyType = 1;
            CheckData();
        }
    }

    void SwitchMiddleDiffcluty(bool check)
    {
        if (check)
        {
            togLow.isOn = false;
            togMiddle.isOn = true;
            togHigh.isOn = false;
            currentDiffcultyType = 2;
            CheckData();
        }
    }

    void SwitchHighDiffcluty(bool check)
    {
        if (check)
        {
            togLow.isOn = false;
            togMiddle.isOn = false;
            togHigh.isOn = true;
            currentDiffcultyType = 3;
            CheckData();
        }
    }

    /// <summary>
    /// A request is sent when the pair has no cache yet or when the current timestamp is past the
    /// cached refreshTime. For example, refreshTime 1000 and now 1001 sends a request, while now
    /// 1000 redraws from cache. While another request is in flight, SendData returns without
    /// sending anything for this tab.
    /// </summary>
    void CheckData()
    {
        if (!type_Data.ContainsKey(currentListType) ||
            !type_Data[currentListType].ContainsKey(currentDiffcultyType) ||
            GameData.GetCurrentTimeStamp() > type_Data[currentListType][currentDiffcultyType].refreshTime)//数据过期
        {
            SendData(currentListType, currentDiffcultyType, 0, dataLength);
        }
        else if (GameData.GetCurrentTimeStamp() > type_Data[currentListType][currentDiffcultyType].refreshTime)//数据刷新中
        {
            SendData(currentListType, currentDiffcultyType, 0, dataLength);
        }
        else//数据在有效期内
        {
            // Cache is still valid, so redraw both the list and the user's own row without any
            // network request.
            RefreshData();
        }
        // Returns the list content to its start position whenever the shown list changes.
        itemParent.localPosition = new Vector2(60f, 0);
    }

    /// <summary>
    /// Needs both type_Data and type_playerData to hold the current pair; RequestGetData creates
    /// both together. The list includes placeholder entries with getData false for ranks
    /// 1..allDataNum that the reply did not fill.
    /// </summary>
    void RefreshData()
    {
        List<PlayerRankData> resultList = new List<PlayerRankData>(type_Data[currentListType][currentDiffcultyType].rank_Datas.Values);
        itemParent.GetComponent<CommonListController>().InitData(resultList);
        RefreshPlayData();
    }

    /// <summary>
    /// Three cases on the user's rank. Rank 1 uses the FirstPlayer layout. Rank 0 means the user is
    /// not on the list; for lists 2–5 the failure marker appears and no time is shown. Any other
    /// rank uses OtherPlayer and shows either the rank number or, past the listed count, a
    /// percentage. Time labels appear only for lists 2–5. Dates are not zero-padded, so 9:05 shows
    /// as "9:5".
    /// </summary>
    void RefreshPlayData()
    {
        if (type_playerData[currentListType][currentDiffcultyType].rank == 1)
        {
            FirstPlayer.gameObject.SetActive(true);
            OtherPlayer.gameObject.SetActive(false);
            FirstPlayer.FindChild("Destroy").gameObject.SetActive(currentListType == 1);
            FirstPlayer.FindChild("Score").gameObject.SetActive(currentListType > 5);
            UserProgress.gameObject.SetActive(false);
            FailureObj.gameObject.SetActive(false);
            UserTime0Text.gameObject.SetActive(currentListType != 1 &&
                currentListType < 6);
            UserTime1Text.gameObject.SetActive(currentListType != 1 &&
                currentListType < 6);
            System.DateTime UserDate = GameData.GetTime(type_playerData[currentListType][currentDiffcultyType].reachTime.ToString());
            UserTime0Text.text = UserDate.Year + "/" + UserDate.Month + "/" + UserDate.Day;
            UserTime1Text.text = UserDate.Hour + ":" + UserDate.Minute;
            UserRankText.text = "01.";
        }
        else
        {
            FirstPlayer.gameObject.SetActive(false);
            OtherPlayer.gameObject.SetActive(true);
            // True when the user's rank lies beyond the number of entries the reply reported
            // (allDataNum). In that case a percentage replaces the rank number.
            bool isHighRanking = type_playerData[currentListType][currentDiffcultyType].rank > type_Data[currentListType][currentDiffcultyType].allDataNum;
            if (type_playerData[currentListType][currentDiffcultyType].rank == 0)
            {
                UserRankText.text = string.Empty;
                FailureObj.SetActive(currentListType != 1 &&
                currentListType < 6);
                UserTime0Text.gameObject.SetActive(false);
                UserTime1Text.gameObject.SetActive(false);
                UserProgress.gameObject.SetActive(false);
            }
            else
            {
                FailureObj.gameObject.SetActive(false);
                UserProgress.gameObject.SetActive(isHighRanking);
                if (isHighRanking)
                {
                    // The percentage places the rank within the part of the full list beyond the
                    // listed entries. For example, rank 550 with allDataNum 100 and allItemNum
                    // 1000 gives (550 − 100) / (1000 − 100) × 100 = 50, shown as "50%". The int
                    // cast truncates, so 50.9 shows as 50.
                    int progress = (int)(((float)type_playerData[currentListType][currentDiffcultyType].rank -
                        (float)type_Data[currentListType][currentDiffcultyType].allDataNum) /
                        (float)(type_Data[currentListType][currentDiffcultyType].allItemNum -
                        type_Data[currentListType][currentDiffcultyType].allDataNum) * 100);
                    UserProgress.transform.FindChild("Progress").GetComponent<Text>().text = progress.ToString() + "%";
                }
                UserTime0Text.gameObject.SetActive(currentListType != 1 &&
                    currentListType < 6);
                UserTime1Text.gameObject.SetActive(currentListType != 1 &&
                    currentListType < 6);
                System.DateTime UserDate = GameData.GetTime(type_playerData[currentListType][currentDiffcultyType].reachTime.ToString());
                UserTime0Text.text = UserDate.Year + "/" + UserDate.Month + "/" + UserDate.Day;
                UserTime1Text.text = UserDate.Hour + ":" + UserDate.Minute;
                if (isHighRanking)
                    UserRankText.text = string.Empty;
                else
                    UserRankText.text = type_playerData[currentListType][currentDiffcultyType].rank + ".";
            }
            OtherPlayer.FindChild("Destroy").gameObject.SetActive(currentListType == 1);
            OtherPlayer.FindChild("Score").gameObject.SetActive(currentListType > 5);
        }
        // Level, name and server always come from the local user and the connected server. The
        // name and server stored in type_playerData are not read here.
        UserLevelText.text = "LV." + Data.GetUserInfo().level;
        UserNameText.text = Data.GetUserInfo().name;
        UserServerText.text = "(" + ConnectionController.currentServer.name + ")";
        // The detail line is shown exactly when the failure marker is hidden. List 2 values get an
        // "s" suffix, and every other list shows reachText as received.
        UserDetailText.gameObject.SetActive(!FailureObj.gameObject.activeSelf);
        if (UserDetailText.gameObject.activeSelf)
        {
            if (currentListType == 2)
                UserDetailText.text = type_playerData[currentListType][currentDiffcultyType].reachText + "s";
            else
                UserDetailText.text = type_playerData[currentListType][currentDiffcultyType].reachText;
        }
    }

    /// <summary>
    /// Shares the getData flag with SendData, so it cannot start while a real request is pending.
    /// Test clears the flag when it finishes. The coroutine receives currentListType as its type
    /// argument.
    /// </summary>
    public void CheckTest(int type, int diffType, int index, int length)
    {
        if (!getData)
        {
            getData = true;
            NDebug.Log("请求数据访问" + currentListType + "位置" + index + "长度" + length, string.Empty);
            StartCoroutine(Test(currentListType, diffType, index, length));
        }
    }

    /// <summary>
    /// After 0.1 s it ensures ranks 1–200 exist for the current pair, then fills ranks index
    /// through index + length inclusive with fixed values. For example, index 1 and length 20 fill
    /// ranks 1–21. Both bounds must lie within 1..200 for every rank to be found. The closing
    /// RefreshData also needs type_playerData to hold the current pair.
    /// </summary>
    IEnumerator Test(int type, int diffType, int index, int length)
    {
        yield return new WaitForSeconds(0.1f);
        if (!type_Data.ContainsKey(currentListType))
        {
            type_Data.Add(currentListType, new Dictionary<int, TypeData>());
        }
        if (!type_Data[currentListType].ContainsKey(currentDiffcultyType))
        {
            type_Data[currentListType].Add(currentDiffcultyType, new TypeData());
        }
        for (int i = 1; i <= 200; i++)
        {
            if (!type_Data[currentListType][currentDiffcultyType].rank_Datas.ContainsKey(i))
            {
                type_Data[currentListType][currentDiffcultyType].rank_Datas.Add(i, new PlayerRankData());
            }
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].rank = i;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].type = currentListType;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].diffcultyType = currentDiffcultyType;
        }

        int time = GameData.GetCurrentTimeStamp();

        for (int i = index; i <= index + length; i++)
        {
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].getData = true;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].rank = i;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].name = "大佬";
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].level = i;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].server = "鬼服";
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].reachTime = time;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].type = currentListType;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].reachText = "测试";
        }
        RefreshData();
        getData = false;
    }

    /// <summary>
    /// Lets code outside this screen get the exercise ranking (type 3, sub-type 0) into the cache
    /// before acting. When the cache is missing or stale, handle is kept in otherHandle and runs
    /// after RequestGetData stores a reply. Otherwise it runs at once. There is one otherHandle
    /// slot, so a second call before the reply replaces the first. The handle is stored even when
    /// SendData returns early because another request is pending, and it then runs after that
    /// reply.
    /// </summary>
    public static void GetPlayExerciseData(System.Action handle)
    {
        if (!type_Data.ContainsKey(3) ||
            !type_Data[3].ContainsKey(0) ||
            GameData.GetCurrentTimeStamp() > type_Data[3][0].refreshTime)//数据过期
        {
            SendData(3, 0, 0, dataLength);
            otherHandle = handle;
        }
        else if (GameData.GetCurrentTimeStamp() > type_Data[3][0].refreshTime)//数据刷新中
        {
            SendData(3, 0, 0, dataLength);
            otherHandle = handle;
        }
        else//数据在有效期内，判断是否有数据
        {
            if (handle != null)
                handle();
        }
    }

    /// <summary>
    /// Sends one request at a time: getData is set here and cleared only at the end of
    /// RequestGetData. For example, SendData(2, 3, 0, 20) posts
    /// {"type":2,"sub_type":3,"index":0,"length":20} to CheckRankingList.
    /// </summary>
    public static void SendData(int type, int diffType, int index, int length)
    {
        if (getData)
            return;
        else
            getData = true;
        // Recorded so the reply is stored under the pair that was asked for, even if the user
        // switches tabs before it arrives.
        requestListType = type;
        requestDiffType = diffType;

        NDebug.Log("访问数据请求" + "Type:" + type + "DiffType:" + diffType + "Index:" + index + "Length:" + length, string.Empty);

        StringBuilder json = new StringBuilder();
        JsonWriter writer = new JsonWriter(json);
        writer.WriteObjectStart();
        writer.WritePropertyName("type");
        writer.Write(type);
        writer.WritePropertyName("sub_type");
        writer.Write(diffType);
        writer.WritePropertyName("index");
        writer.Write(index);
        writer.WritePropertyName("length");
        writer.Write(length);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(
            RequestUrls.CheckRankingList,
            Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.访问排行数据),
            json,
            new ConnectionController.WWWResultHandler(RequestGetData)
            );
    }

    /// <summary>
    /// 存储获取来的排行数据，并刷新界面
    /// </summary>
    /// <param name="www"></param>
    static void RequestGetData(WWW www)
    {
        // The reply is stored under the list and tab that were sent in the request.
        int currentListType = requestListType;
        int currentDiffcultyType = requestDiffType;
        // The reply carries count, refresh_time, user_info and rank_list. Numeric fields such as
        // count and rank arrive as strings and go through Convert.ToInt32. rank_count is read with
        // .Int when present.
        JsonData decodeFatherResult = ConnectionController.DecodeAndMapJson(www.text);
        NDebug.LogWaring(decodeFatherResult.ToJson());

        JsonData decodeResult = decodeFatherResult["rank_list"];

        #region 获取总排名及总更新时间
        if (!type_Data.ContainsKey(currentListType))
        {
            type_Data.Add(currentListType, new Dictionary<int, TypeData>());
        }
        if (!type_Data[currentListType].ContainsKey(currentDiffcultyType))
        {
            type_Data[currentListType].Add(currentDiffcultyType, new TypeData());
        }
        // allDataNum is how many ranked entries the reply covers, and it bounds the placeholder
        // loop below. refreshTime is the timestamp after which CheckData asks the server again.
        int allDataNum = Convert.ToInt32((string)decodeFatherResult["count"]);
        int refreshTime = Convert.ToInt32((string)decodeFatherResult["refresh_time"]);
        type_Data[currentListType][currentDiffcultyType].allDataNum = allDataNum;
        type_Data[currentListType][currentDiffcultyType].refreshTime = refreshTime;
        type_Data[currentListType][currentDiffcultyType].type = currentListType;
        // allItemNum is the denominator base for the percentage in RefreshPlayData. Without
        // rank_count in the reply, it falls back to the configured "ranking_onlist_number".
        if (decodeFatherResult.Contains("rank_count"))
            type_Data[currentListType][currentDiffcultyType].allItemNum = decodeFatherResult["rank_count"].Int;
        else
            type_Data[currentListType][currentDiffcultyType].allItemNum = Data.GetInt("ranking_onlist_number");
        #endregion

        #region 获取玩家排名数据
        JsonData playerData = decodeFatherResult["user_info"];
        if (!type_playerData.ContainsKey(currentListType))
        {
            type_playerData.Add(currentListType, new Dictionary<int, PlayerRankData>());
        }
        if (!type_playerData[currentListType].ContainsKey(currentDiffcultyType))
        {
            type_playerData[currentListType].Add(currentDiffcultyType, new PlayerRankData());
        }
        // The user's entry is reused and not rebuilt, so any field absent from this reply keeps
        // its value from an earlier reply. reachText takes the first field present in the order
        // num, duration, trial, score.
        type_playerData[currentListType][currentDiffcultyType].rank = Convert.ToInt32((string)playerData["rank"]);
        if (playerData.Contains("num"))
        {
            type_playerData[currentListType][currentDiffcultyType].reachText = (string)playerData["num"];
        }
        else if (playerData.Contains("duration"))
        {
            type_playerData[currentListType][currentDiffcultyType].reachText = (string)playerData["duration"];
        }
        else if (playerData.Contains("trial"))
        {
            type_playerData[currentListType][currentDiffcultyType].reachText = (string)playerData["trial"];
        }
        else if (playerData.Contains("score"))
        {
            type_playerData[currentListType][currentDiffcultyType].reachText = (string)playerData["score"];
        }
        if (playerData.Contains("last_time"))
        {
            type_playerData[currentListType][currentDiffcultyType].reachTime = Convert.ToInt32((string)playerData["last_time"]);
        }
        if (playerData.Contains("server_name"))
            type_playerData[currentListType][currentDiffcultyType].server = (string)playerData["server_name"];
        if (playerData.Contains("user_name"))
            type_playerData[currentListType][currentDiffcultyType].name = (string)playerData["user_name"];
        #endregion

        #region 初始化排名数据
        // Creates placeholder entries for ranks 1..allDataNum that are missing, leaving existing
        // ones and their data untouched. For example, a count of 50 guarantees keys 1–50, so a
        // rank_list item with rank 0 or 51 is logged and skipped below.
        for (int i = 1; i <= allDataNum; i++)
        {
            if (!type_Data[currentListType][currentDiffcultyType].rank_Datas.ContainsKey(i))
            {
                type_Data[currentListType][currentDiffcultyType].rank_Datas.Add(i, new PlayerRankData());
                type_Data[currentListType][currentDiffcultyType].rank_Datas[i].getData = false;
            }
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].rank = i;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].type = currentListType;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[i].diffcultyType = currentDiffcultyType;
        }
        #endregion

        for (int i = 0; i < decodeResult.Count; i++)
        {
            int rank = Convert.ToInt32((string)decodeResult[i]["rank"]);
            if (!type_Data[currentListType][currentDiffcultyType].rank_Datas.ContainsKey(rank))
            {
                NDebug.LogError("网络返回数据有误！" + rank, string.Empty);
                continue;
            }
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].getData = true;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].rank = rank;
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].id = Convert.ToInt32((string)decodeResult[i]["id"]);
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].user_id = Convert.ToInt32((string)decodeResult[i]["user_id"]);
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].name = (string)decodeResult[i]["user_name"];
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].level = Convert.ToInt32((string)decodeResult[i]["user_level"]);
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].server = (string)decodeResult[i]["server_name"];
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].reachTime = Convert.ToInt32((string)decodeResult[i]["last_time"]);
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].type = currentListType;
            // Each filled entry also records the refresh time of the reply that filled it.
            // reachText is chosen by the same num/duration/trial/score order as the user's entry.
            type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].refreshTime = refreshTime;
            if (decodeResult[i].Contains("num"))
            {
                type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].reachText = (string)decodeResult[i]["num"];
            }
            else if (decodeResult[i].Contains("duration"))
            {
                type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].reachText = (string)decodeResult[i]["duration"];
            }
            else if (decodeResult[i].Contains("trial"))
            {
                type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].reachText = (string)decodeResult[i]["trial"];
            }
            else if (decodeResult[i].Contains("score"))
            {
                type_Data[currentListType][currentDiffcultyType].rank_Datas[rank].reachText = (string)decodeResult[i]["score"];
            }
        }

        // When the screen is closed or shows another list or tab, the data is still cached but
        // nothing is redrawn.
        if (Instance != null && currentListType == RankingListUIController.currentListType &&
            currentDiffcultyType == RankingListUIController.currentDiffcultyType)
            Instance.RefreshData();

        // The callback runs once and is then cleared, so a later reply does not call it again.
        if (otherHandle != null)
        {
            otherHandle();
            otherHandle = null;
        }

        // Cleared last, after the cache is written and any redraw or callback has run, so the next
        // SendData is accepted only after this reply is fully handled.
        getData = false;
    }

    #region 查看排行梯队界面的数据
    /// <summary>
    /// 获取玩家梯队信息
    /// </summary>
    /// <param name="userid"></param>
    public void CheckTeamData(int userid, int id, int type, int diffType)
    {
        // Builds a request such as {"type":3,"sub_type":0,"user_id":5,"id":9}, where id is the
        // entry's id from rank_list. The reply is handled by RequestGetTeamData. This request does
        // not use getData, so it can run while a ranking request is pending.
        StringBuilder json = new StringBuilder();
        JsonWriter writer = new JsonWriter(json);
        writer.WriteObjectStart();
        writer.WritePropertyName("type");
        writer.Write(type);
        writer.WritePropertyName("sub_type");
        writer.Write(diffType);
        writer.WritePropertyName("user_id");
        writer.Write(userid);
        writer.WritePropertyName("id");
        writer.Write(id);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(
            RequestUrls.InquireTeamData,
            Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.访问梯队数据),
            json,
            new ConnectionController.WWWResultHandler(RequestGetTeamData)
            );
    }

    /// <summary>
    /// Server team_id values are renumbered 1, 2, 3… in order of first appearance. For example,
    /// team_id values 12, 12, 7 map to 1, 1, 2. Each team gets a five-slot array indexed by
    /// location − 1, and slots with no gun in the reply stay null. A team id is numbered before its
    /// location is checked, so a team whose every entry has a bad location takes a number but gets
    /// no key in TeamData.
    /// </summary>
    void RequestGetTeamData(WWW www)
    {
        Dictionary<int, RankingTeamGunInfo[]> TeamData = new Dictionary<int, RankingTeamGunInfo[]>();
        JsonData decodeFatherResult = ConnectionController.DecodeAndMapJson(www.text);
        //解析梯队信息
        JsonData decodeResult = decodeFatherResult["gun_info"];

        Dictionary<int, int> recordTeamID = new Dictionary<int, int>();
        int teamIndex = 1;

        for (int i = 0; i < decodeResult.Count; i++)
        {
            int teamID = Convert.ToInt32((string)decodeResult[i]["team_id"]);
            if (!recordTeamID.ContainsKey(teamID))
            {
                recordTeamID.Add(teamID, teamIndex);
                teamIndex++;
            }

            // Location is a 1-based slot and must be 1–5 to fit the five-slot array. Anything else
            // is logged and skipped.
            int location = decodeResult[i]["location"].Int;
            if (location < 1 || location > 5)
            {
                NDebug.LogError("后端返回Gun位置数据有误！" + location, string.Empty);
                continue;
            }
            if (!TeamData.ContainsKey(recordTeamID[teamID]))
                TeamData.Add(recordTeamID[teamID], new RankingTeamGunInfo[5]);
            RankingTeamGunInfo gunInfo = new RankingTeamGunInfo();
            gunInfo.num = decodeResult[i]["number"].Int;
            gunInfo.position = location;
            if (decodeResult[i].Contains("gun_level"))
                gunInfo.level = decodeResult[i]["gun_level"].Int;
            int gunID = decodeResult[i]["gun_id"].Int;
            gunInfo.gunInfo = GameData.listGunInfo.GetDataById(gunID);
            TeamData[recordTeamID[teamID]][location - 1] = gunInfo;
        }
        // Passes the finished dictionary to the team detail view's instance.
        RankingListShowTeamDetail.Instance.Init(TeamData);
    }
    #endregion

    #region 打开网页界面，并区分不同情况处理
    /// <summary>
    /// Registers pause and resume callbacks before opening the page, so leaving the app closes the
    /// page and coming back reopens it while WebWindow is active. The page is placed in the
    /// RectTransform of WebWindow's first child.
    /// </summary>
    void OpenRankingReward()
    {
        DeviceFocusListener.SetListener(OnActivityPause, OnActivityResume);
        WebWindow.SetActive(true);
        ShowUrlMessage.OpenWindows(ConnectionController.currentServer.urlRankingReward,
            WebWindow.transform.GetChild(0).GetComponent<RectTransform>(),
            0, 0, 0, 0);
    }

    /// <summary>
    /// Listeners stay registered after closing. The pause and resume handlers check
    /// WebWindow.activeSelf, so they do nothing once the window is hidden.
    /// </summary>
    void CloseRankingReward()
    {
        WebWindow.SetActive(false);
        ShowUrlMessage.CloseWindows();
    }

    void OnActivityPause()
    {
        // Closing on pause and reopening the same URL on resume rebuilds the page each time the
        // app returns, within the same rectangle as OpenRankingReward.
        if (WebWindow.activeSelf)
        {
            ShowUrlMessage.CloseWindows();
        }
    }

    void OnActivityResume()
    {
        if (WebWindow.activeSelf)
        {
            ShowUrlMessage.OpenWindows(ConnectionController.currentServer.urlRankingReward,
            WebWindow.transform.GetChild(0).GetComponent<RectTransform>(),
            0, 0, 0, 0);
        }
    }
    #endregion

    /// <summary>
    /// 检查我们用户的活动期间，根据判断，是否开启活动排行
    /// </summary>
    bool ShowActivityRanking()
    {
        // True only when activityBeginShowTime ≤ now ≤ activityEndShowTime, both ends inclusive,
        // and GameData.listMission holds a mission whose id is missionID. For example, begin 100,
        // end 200 and now 150 passes the time checks. With no config loaded, both times are 0, so
        // any positive timestamp returns false.
        if (GameData.GetCurrentTimeStamp() < activityBeginShowTime)
        {
            return false;
        }
        if (GameData.GetCurrentTimeStamp() > activityEndShowTime)
        {
            return false;
        }
        //通过活动ID，去选取主线任务中对应此ID的关卡（此关卡为活动关卡），判断关卡是否开启不用考虑，在打开时判断该关卡是否开启过就可以。
        if (!GameData.listMission.Exists(m => m.missionInfo.id == missionID))
        {
            return false;
        }
        return true;
    }

    // 用于所有用户查询排行榜Rank
    public static System.Action otherHandle = null;

    /// <summary>
    /// Builds four local team lists that each hold the same RankingTeamGunInfo instance five times,
    /// with gun 5, level 88, num 4 and position 1. Because it is one shared object, changing any
    /// entry changes all twenty.
    /// </summary>
    void CheckTest()
    {
        //测试代码
        Dictionary<int, List<RankingTeamGunInfo>> TeamData = new Dictionary<int, List<RankingTeamGunInfo>>();
        TeamData.Add(1, new List<RankingTeamGunInfo>());
        TeamData.Add(2, new List<RankingTeamGunInfo>());
        TeamData.Add(3, new List<RankingTeamGunInfo>());
        TeamData.Add(4, new List<RankingTeamGunInfo>());
        for (int i = 0; i < 5; i++)
        {
            RankingTeamGunInfo gunInfo = new RankingTeamGunInfo();
            gunInfo.gunInfo = GameData.listGunInfo.GetDataById(5);
            gunInfo.level = 88;
            gunInfo.num = 4;
            gunInfo.position = 1;
            TeamData[1].Add(gunInfo);
            TeamData[2].Add(gunInfo);
            TeamData[3].Add(gunInfo);
            TeamData[4].Add(gunInfo);
        }
    }
}
