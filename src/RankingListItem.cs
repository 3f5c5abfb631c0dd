/*
 * Renders one leaderboard row from a PlayerRankData. InitData casts the generic payload and passes
 * it to Init. If the row has no data yet, or its data has expired, Init hides both layouts and
 * asks RankingListUIController for data. Otherwise it fills the "First" layout for rank 1 and the
 * "Other" layout for every other rank. Each child element is looked up by hierarchy path through
 * uiHolder whenever its property is read. Both layouts' buttons call CheckTeamDetail, which reads
 * the rankData field stored by InitData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 排行榜预制
/// </summary>
public class RankingListItem : CommonListLabel
{
    //玩家排行数据
    public PlayerRankData rankData;
    //是否已获取
    public bool getData;
    //第一名gameobject
    GameObject firstGameObject
    {
        get
        {
            // The "First" path is resolved both here as a GameObject and by btnFirst as a Button,
            // so one node serves as the layout container and its click target.
            return uiHolder.GetUIElement<GameObject>("First");
        }
    }
    //等级和伤害
    Text firstLevelText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("First/Level");
        }
    }
    Text firstNameText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("First/Name/Name");
        }
    }
    Text firstServerText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("First/Name/Server");
        }
    }
    Text firstReachTimeText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("First/Time");
        }
    }
    Text firstReachTimeText2
    {
        get
        {
            return uiHolder.GetUIElement<Text>("First/Time/Time");
        }
    }
    Text firstDetailText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("First/Text");
        }
    }
    //其他名次gameobject
    GameObject otherGameObject
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("Other");
        }
    }
    Text otherRankText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Other/Rank");
        }
    }
    //等级和伤害
    Text otherLevelText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Other/Level");
        }
    }
    Text otherNameText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Other/Name/Name");
        }
    }
    Text otherServerText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Other/Name/Server");
        }
    }
    Text otherReachTimeText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Other/Time");
        }
    }
    Text otherReachTimeText2
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Other/Time/Time");
        }
    }
    Text otherDetailText
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Other/Text");
        }
    }
    public Button btnFirst
    {
        get
        {
            return uiHolder.GetUIElement<Button>("First");
        }
    }
    public Button btnOther
    {
        get
        {
            return uiHolder.GetUIElement<Button>("Other");
        }
    }
    /// <summary>
    /// Both buttons share one handler, which decides from rankData.type whether a click does
    /// anything.
    /// </summary>
    protected override void InitUIElements()
    {
        btnFirst.onClick.AddListener(CheckTeamDetail);
        btnOther.onClick.AddListener(CheckTeamDetail);
    }
    public override void InitData<T>(T data)
    {
        // Precondition: data must be a PlayerRankData, because the as cast gives null otherwise
        // and the next line reads from the result.
        rankData = data as PlayerRankData;
        getData = rankData.getData;
        Init(rankData);
    }

    /// <summary>
    /// Refresh is a no-op, so a row only changes content through InitData or Init.
    /// </summary>
    public override void ActiveRefresh<T>(T data)
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="rankData"></param>
    public void Init(PlayerRankData rankData)
    {
        // Names the row object after its rank, for example rank 7 becomes "7".
        gameObject.name = rankData.rank.ToString();

        // Data counts as missing when it was never fetched or when the current timestamp has
        // passed refreshTime. Either case hides the row's content while a request goes out.
        if (!rankData.getData || GameData.GetCurrentTimeStamp() > rankData.refreshTime)
        {
            NDebug.Log("获取状态" + rankData.getData);
            firstGameObject.SetActive(false);
            otherGameObject.SetActive(false);

            // Integer division rounds the rank down to the start of its block of ten. For example,
            // rank 37 gives 37/10*10 = 30 and ranks 1 to 9 give 0, and dataLength entries are
            // requested from that offset.
            RankingListUIController.SendData(rankData.type, rankData.diffcultyType, rankData.rank / 10 * 10, RankingListUIController.dataLength);
        }
        else
        {
            // Rank 1 has its own layout, and every other rank shares the "Other" layout.
            if (rankData.rank == 1)
            {
                firstGameObject.SetActive(true);
                otherGameObject.SetActive(false);

                firstLevelText.text = "LV." + rankData.level.ToString();
                firstNameText.text = rankData.name;
                firstServerText.text = "(" + rankData.server + ")";

                // reachTime is an int and is passed to GameData.GetTime as its string form.
                DateTime reachTime = GameData.GetTime(rankData.reachTime.ToString());
                // The time labels appear only when type is not 1 and is below 6. So types 2
                // through 5 show them, while type 1 and types 6 and above hide them.
                firstReachTimeText.gameObject.SetActive(rankData.type != 1 && rankData.type < 6);
                firstReachTimeText2.gameObject.SetActive(rankData.type != 1 && rankData.type < 6);
                firstReachTimeText.text = reachTime.Year + "/" + reachTime.Month + "/" + reachTime.Day;
                // Hour and minute are padded to two digits by hand, so 9 and 5 give "09:05". The
                // date line above is not padded.
                string hour = reachTime.Hour < 10 ? "0" + reachTime.Hour.ToString() : reachTime.Hour.ToString();
                string minute = reachTime.Minute < 10 ? "0" + reachTime.Minute.ToString() : reachTime.Minute.ToString();
                firstReachTimeText2.text = hour + ":" + minute;

                // Type 2 values get an "s" appended, and all other types show reachText unchanged.
                if (rankData.type == 2)
                {
                    firstDetailText.text = rankData.reachText + "s";
                }
                else
                {
                    firstDetailText.text = rankData.reachText;
                }

                // The "Destroy" child shows only for type 1, and "Score" only for types above 5.
                // Both are found by name under the layout on every Init.
                firstGameObject.transform.FindChild("Destroy").gameObject.SetActive(rankData.type == 1);
                firstGameObject.transform.FindChild("Score").gameObject.SetActive(rankData.type > 5);
            }
            else
            {
                firstGameObject.SetActive(false);
                otherGameObject.SetActive(true);

                // Single-digit ranks get a leading zero, so 7 becomes "07." and 12 becomes "12.".
                if (rankData.rank < 10)
                {
                    otherRankText.text = "0" + rankData.rank + ".";
                }
                else
                {
                    otherRankText.text = rankData.rank + ".";
                }

                otherLevelText.text = "LV." + rankData.level.ToString();
                otherNameText.text = rankData.name;
                otherServerText.text = "(" + rankData.server + ")";

                // Repeats the first-place formatting rules against the "Other" elements.
                DateTime reachTime = GameData.GetTime(rankData.reachTime.ToString());
                otherReachTimeText.gameObject.SetActive(rankData.type != 1 && rankData.type < 6);
                otherReachTimeText2.gameObject.SetActive(rankData.type != 1 && rankData.type < 6);
                otherReachTimeText.text = reachTime.Year + "/" + reachTime.Month + "/" + reachTime.Day;
                string hour = reachTime.Hour < 10 ? "0" + reachTime.Hour.ToString() : reachTime.Hour.ToString();
                string minute = reachTime.Minute < 10 ? "0" + reachTime.Minute.ToString() : reachTime.Minute.ToString();
                otherReachTimeText2.text = hour + ":" + minute;

                if (rankData.type == 2)
                {
                    otherDetailText.text = rankData.reachText + "s";
                }
                else
                {
                    otherDetailText.text = rankData.reachText;
                }

                otherGameObject.transform.FindChild("Destroy").gameObject.SetActive(rankData.type == 1);
                otherGameObject.transform.FindChild("Score").gameObject.SetActive(rankData.type > 5);
            }
        }
    }

    /// <summary>
    /// 查看换队伍信息
    /// </summary>
    public void CheckTeamDetail()
    {
        // Only types 2 and 3 request team data, so clicks on rows of other types do nothing.
        if (rankData.type == 2 || rankData.type == 3)
        {
            RankingListUIController.Instance.CheckTeamData(rankData.user_id, rankData.id, rankData.type, rankData.diffcultyType);
        }
    }

    // Use this for initialization
    void Start()
    {

        // Hides the row when Start runs.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
