/*
 * Fills one row of the quest list from a QuestItem passed in by the list controller: id, texts,
 * reward amounts, a progress fraction and a reward summary string. The Finished object is shown
 * only when the item carries a reward mail. Claiming runs OnClickReward, then RequestMailResource,
 * then RequestMailResourceHandle, which refreshes the resource bar and rebuilds the whole list
 * through the QuestsController singleton so the claimed quest drops out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System.Text;

public class QuestsLabelController : CommonListLabel
{
    public QuestItem questItem;
    public QuestsController questsController;
    public QuestInfo info;
    public Mail mail;

    Transform transformItems;

    public RollingText rollingText
    {
        get
        {
            return uiHolder.GetUIElement<RollingText>("Reward/RollingText");
        }
    }

    public Text textProgress
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Process/TextProgress");
        }
    }

    public GameObject goGetResource
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("Finished");
        }
    }

    public Image imageProgress
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Process/Process");
        }
    }

    public Text mp
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Reward/txMp");
        }
    }
    public Text ammo
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Reward/txAmmo");
        }
    }
    public Text mre
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Reward/txMre");
        }
    }
    public Text part
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Reward/txPart");
        }
    }
    public Text questName
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Title");
        }
    }
    public Text questDescription
    {
        get
        {
            return uiHolder.GetUIElement<Text>("contect");
        }
    }
    public ExText textStatic
    {
        get
        {
            return uiHolder.GetUIElement<ExText>("Process/TextStatic");
        }
    }
    /// <summary>
    /// The list controller hands each element over as a generic value; it is cast to QuestItem and
    /// drawn at once.
    /// </summary>
    public override void InitData<T>(T data)
    {
        questItem = data as QuestItem;
        Init(questItem);
    }

    protected override void InitUIElements()
    {
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }



    public Text textId
    {
        get { return uiHolder.GetUIElement<Text>("QuestNo"); }
    }
    public Text questType
    {
        get { return uiHolder.GetUIElement<Text>("QuestContectType"); }
    }

    public void RequestMailResource()
    {
        mail.RequestMailResource(RequestMailResourceHandle);
    }
    void RequestMailResourceHandle()
    {
        CommonTopController.TriggerRefershResourceEvent();
        // Rebuilds through the singleton with no argument, which keeps the current tab. The
        // claimed quest then has no mail and is filtered out by QuestsController.
        QuestsController.Instance.OnClickQuestType();
    }

    /// <summary>
    /// Two server calls run in order: first the mail request, then, on its callback, the resource
    /// request.
    /// </summary>
    public void OnClickReward()
    {
        mail.RequestOneMail(RequestMailResource);
    }

    public void Init(QuestItem questitem)
    {
        info = questitem.questInfo;
        mail = questitem.mail;

        textId.text = info.id.ToString();
        mp.text = info.rewardMp.ToString();
        ammo.text = info.rewardAmmo.ToString();
        mre.text = info.rewardMre.ToString();
        part.text = info.rewardPart.ToString();
        questName.text = info.title;
        questDescription.text = info.content;
        goGetResource.SetActive(mail != null);

        //progress
        int preCondtion = 0;
        if (info.preQuest != null)
        {
            preCondtion = info.preQuest.condition;
        }

        // Stays empty for main quests; the main branches of the two conditional expressions below
        // never index it.
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        switch (info.periodType)
        {
            case PeriodType.daily:
                dictionary = GameData.userInfo.dictionaryDailyStatistics;
                questType.text = Data.GetLang((int)LanguageConfig.ELANS_TYPE_QUESTS.日常任务_4);
                break;
            case PeriodType.weekly:
                dictionary = GameData.userInfo.dictionaryWeeklyStatistics;
                questType.text = Data.GetLang((int)LanguageConfig.ELANS_TYPE_QUESTS.周常任务_5);
                break;
            case PeriodType.monthly:
                break;
            case PeriodType.main:
                questType.text = Data.GetLang((int)LanguageConfig.ELANS_TYPE_QUESTS.主线任务_6);
                break;
        }

        // For example, a preQuest condition of 5, this quest's condition of 10 and a counter of 7
        // give "2/5". Main quests always show "0/1".
        textProgress.text = info.periodType == PeriodType.main ? "0/1" : (dictionary[info.questType] - preCondtion).ToString() + '/' + (info.condition - preCondtion).ToString();

        // Builds the reward summary: each item as "name xN; ", then core, gem and user experience
        // only when positive, then the reward gun's name if its id is positive.
        StringBuilder sb = new StringBuilder();
        List<ItemPackage> itemPackagesRewardItem = ItemPackage.GetItamPackageListFromIdStr(info.rewardItemIds);
        foreach (ItemPackage itemPackageRewardItem in itemPackagesRewardItem)
        {
            sb.Append(itemPackageRewardItem.info.name + " x" + itemPackageRewardItem.amount + "; ");
        }
        sb.Append(info.rewardCore > 0 ? Data.GetLang(1042) + " x" + info.rewardCore + "; " : string.Empty);
        sb.Append(info.rewardGem > 0 ? Data.GetLang(1044) + " x" + info.rewardGem + "; " : string.Empty);
        sb.Append(info.userExp > 0 ? Data.GetLang(1180) + " x" + info.userExp + "; " : string.Empty);
        sb.Append(info.rewardGunInfoId > 0 ? GameData.listGunInfo.GetDataById(info.rewardGunInfoId).name + "; " : string.Empty);

        // Uses the same numbers as the progress text, so the example above fills 2/5 = 0.4. Main
        // quests show an empty bar.
        imageProgress.fillAmount = info.periodType == PeriodType.main ? 0 : (float)(dictionary[info.questType] - preCondtion) / (float)(info.condition - preCondtion);
        rollingText.SetText(sb.ToString());
    }
}
