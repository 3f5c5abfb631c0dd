/*
 * Builds the quest screen's list. On start it fetches daily and weekly progress counters from the
 * server, stores them on GameData.userInfo, then rebuilds the list for the current tab. Each
 * QuestItem pairs a QuestInfo with the Mail that carries its reward, or null while the quest is
 * still in progress. A quest that is accomplished but has no matching mail counts as already
 * claimed and is left out. OnClickQuestType is the single rebuild path: it clears the list, fills
 * it, sorts it and hands QuestListItems to the shared list controller. It is called with no
 * argument by the response handler and by QuestsLabelController after a reward is claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Pairs a quest definition with its unclaimed reward mail. Mail is null while the quest is
/// unfinished, and both the sort and the label use that null to tell finished entries from
/// in-progress ones.
/// </summary>
public class QuestItem
{
    public QuestInfo questInfo;
    public Mail mail;
}
public class QuestsController : _tBaseUIInstance<QuestsController>
{
    /// <summary>
    /// Rebuilt in place on every OnClickQuestType call and then passed to the list controller, so
    /// ClearList must run before the Create methods or entries from earlier builds would pile up.
    /// </summary>
    public List<QuestItem> QuestListItems = new List<QuestItem>();
    public Transform questLabelHolder;

    /// <summary>
    /// The remembered tab, either "Daily" or "Main". Any other value matches no case in
    /// OnClickQuestType and yields an empty list.
    /// </summary>
    public string currentQuestType;

    public GameObject goDailyNew;
    public GameObject goMainNew;

    public ExButton btnReturn
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Top/Return");
        }
    }
    public CommonListController commonListController
    {
        get
        {
            return uiHolder.GetUIElement<CommonListController>("Main/Items");
        }
    }

    protected override void InitUIElements()
    {

    }

    void Start()
    {
        // The tab must be set before the request, because the response handler rebuilds the list
        // for whatever currentQuestType holds.
        currentQuestType = "Daily";
        RequestQuest();

        btnReturn.AddOnClickBack(null, AudioUI.UI_cancel);


    }
    public void RefreshNewIcon()
    {
        //daily
        goDailyNew.SetActive(GameData.listMail.Exists(m => m.type == MailType.dailyQuest || m.type == MailType.WeeklyQuest));
        goMainNew.SetActive(GameData.listMail.Exists(m => m.type == MailType.main));
    }
    void RequestQuest()
    {
        ConnectionController.CreateConnection(RequestUrls.GetQuest, Data.GetLang((int)LanguageConfig.ELANS_TYPE_CONNECTION.正在获取任务列表_44), RequestQuestHandle);
    }
    /// <summary>
    /// A null type re-shows the remembered tab, so refreshes after the server reply or a reward
    /// claim keep the player on the same tab.
    /// </summary>
    public void OnClickQuestType(string type = null)
    {
        if (type == null)
        {
            type = currentQuestType;
        }
        else
        {
            currentQuestType = type;
        }

        ClearList();

        switch (type)
        {
            case "Daily":
                CreateQuestList();
                break;
            case "Main":
                CreateMainQuestList();
                break;
        }

        // Puts entries with a reward mail first, then orders by periodType ascending, then by id
        // ascending. For example, two unfinished quests with equal periodType and ids 12 and 7
        // come out as 7, then 12.
        QuestListItems.Sort(delegate (QuestItem left, QuestItem right) 
        {
            //finished > doing 
            if (left.mail != null && right.mail == null)
            {
                return -1;
            }
            if (left.mail == null && right.mail != null)
            {
                return 1;
            }
            //order
            if (left.questInfo.periodType < right.questInfo.periodType)
            {
                return -1;
            }
            if (left.questInfo.periodType > right.questInfo.periodType)
            {
                return 1;
            }
            //id
            if (left.questInfo.id < right.questInfo.id)
            {
                return -1;
            }
            if (left.questInfo.id > right.questInfo.id)
            {
                return 1;
            }
            return 0;           
        });

        RefreshNewIcon();
        commonListController.InitData(QuestListItems);
        questLabelHolder.localPosition = new Vector3(0, -1000, 0);
    }

    void RequestQuestHandle(WWW www)
    {
        JsonData responseJson = ConnectionController.DecodeAndMapJson(www.text);
        print(www.text);
        //daily
        JsonData daily = responseJson["daily"];
        // Fresh dictionaries replace the old ones on every response, so Add cannot collide with
        // keys from an earlier fetch. The labels later read these counters by questType.
        GameData.userInfo.dictionaryDailyStatistics = new Dictionary<string, int>();
        foreach (string key in daily.Keys)
        {
            GameData.userInfo.dictionaryDailyStatistics.Add(key, daily[key].Int);
        }
        //weekly
        JsonData weekly = responseJson["weekly"];
        GameData.userInfo.dictionaryWeeklyStatistics = new Dictionary<string, int>();
        foreach (string key in weekly.Keys)
        {
            GameData.userInfo.dictionaryWeeklyStatistics.Add(key, weekly[key].Int);
        }
        OnClickQuestType();

    }

    public void ClearList()
    {
        QuestListItems.Clear();
    }

    /// <summary>
    /// Maps a quest period to the mail type its reward arrives as. Monthly and any unlisted period
    /// both map to MailType.other.
    /// </summary>
    MailType PeriodTypeToMailType(PeriodType periodType)
    {
        return periodType == PeriodType.daily ? MailType.dailyQuest : 
            periodType == PeriodType.weekly ? MailType.WeeklyQuest : 
            periodType == PeriodType.monthly ? MailType.other : 
            periodType == PeriodType.main ? MailType.main : MailType.other;
    }

    void CreateMainQuestList()
    {
        //user_exp
        foreach (QuestInfo quest in GameData.listQuestInfo.FindAll(qi => qi.periodType == PeriodType.main && qi.questType == "user_exp"))
        {
            int currentUserLevel = GameData.userInfo.level;

            Mail mail = null;
            if (currentUserLevel >= quest.condition)
            {
                mail = GameData.listMail.Find(m => m.subId == quest.id && m.type == PeriodTypeToMailType(quest.periodType));
                if (mail == null)
                {
                    //finished & received
                    continue;
                }
            }
            QuestItem qi = new QuestItem();
            qi.questInfo = quest;
            qi.mail = mail;
            QuestListItems.Add(qi);

            //last one
            if (quest.condition > currentUserLevel)
            {
                break;
            }
        }

        //others
        foreach (QuestInfo quest in GameData.listQuestInfo.FindAll(qi => qi.periodType == PeriodType.main && qi.questType != "user_exp"))
        {
            // questType is read as four dash-separated parts: achievement kind, mission type code,
            // campaign and sub. For example, "medal1-1-2-3" selects the Emergency mission of
            // campaign 2, sub 3. A code other than 0, 1 or 3 leaves the type as normal.
            string[] strs = quest.questType.Split('-');
            MissionType missionType = MissionType.normal;
            switch(strs[1])
            {
                case "0":
                    missionType = MissionType.normal;
                    break;
                case "1":
                    missionType = MissionType.Emergency;
                    break;
                case "3":
                    missionType = MissionType.Night;
                    break;
            }
            int campaign = Convert.ToInt32(strs[2]);
            int sub = Convert.ToInt32(strs[3]);
            Mission mission = GameData.listMission.Find(m => m.missionInfo.campaign == campaign && m.missionInfo.sub == sub && m.missionInfo.missionType == missionType);

            // Quests whose mission is not in GameData.listMission are not shown.
            if (mission == null)
            {
                continue;
            }

            Mail mail = null;
            bool isAccomplish = false;

            // An unrecognised achievement kind leaves isAccomplish false, so the quest is listed
            // as in progress.
            switch (strs[0])
            {
                case "medal1":
                    isAccomplish = mission.medal1;
                    break;
                case "medal4":
                    isAccomplish = mission.medal2;
                    break;
                case "bestrank5":
                    isAccomplish = mission.bestRank == Rank.S;
                    break;
                default:
                    break;
            }
            if (isAccomplish)
            {
                mail = GameData.listMail.Find(m => m.subId == quest.id && m.type == PeriodTypeToMailType(quest.periodType));
                if (mail == null)
                {
                    //finished & received
                    continue;
                }
            }

            QuestItem qi = new QuestItem();
            qi.questInfo = quest;
            qi.mail = mail;
            QuestListItems.Add(qi);
        }
    }
    void CreateQuestList()
    {
        // Only open daily and weekly quests are considered. Accomplished ones are listed only
        // while their reward mail is still present.
        foreach (QuestInfo quest in GameData.listQuestInfo.FindAll(qi => (qi.periodType == PeriodType.daily || qi.periodType == PeriodType.weekly) && qi.IsOpen))
        {
            Mail mail = null;
            if (quest.IsAccomplished)
            {
                mail = GameData.listMail.Find(m => m.subId == quest.id && m.type == PeriodTypeToMailType(quest.periodType));
                if (mail == null)
                {
                    //finished & received
                    continue;
                }
            }
            QuestItem qi = new QuestItem();
            qi.questInfo = quest;
            qi.mail = mail;
            QuestListItems.Add(qi);
        }
    }
}
