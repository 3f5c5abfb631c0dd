/*
 * Drives the carnival event screen, which switches between a rewards view and a per-label task
 * list. InitUIElements wires the buttons, loads the current carnival from Data, sets the title and
 * banner, and sends a RequestCarnival. The request callback builds the side labels and the reward
 * track, then shows the rewards view. Clicking an unlocked label calls CreateTasks, which hides
 * the rewards, rebuilds that label's tasks and records the label as visited; task rows call
 * CreateRewards again after a reward claim.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CarnivalController : _tBaseUIInstance<CarnivalController>
{
    /// <summary>
    /// 右侧数据
    /// </summary>
    private GameObject goRight { get { return uiHolder.GetUIElement<GameObject>("Main/Right"); } }
    /// <summary>
    /// 左：任务面板
    /// </summary>
    private GameObject goQuestLabels { get { return uiHolder.GetUIElement<GameObject>("Main/TasksHolder/Items"); } }
    /// <summary>
    /// 右：奖励面板
    /// </summary>
    private GameObject goRewards { get { return uiHolder.GetUIElement<GameObject>("Main/RewardsHolder"); } }

    /// <summary>
    /// 活动奖励按钮
    /// </summary>
    private ExButton btnShowRewards { get { return uiHolder.GetUIElement<ExButton>("SideBar/btnShowRewards"); } }

    /// <summary>
    /// 活动介绍按钮
    /// </summary>
    private ExButton btnInfo { get { return uiHolder.GetUIElement<ExButton>("Main/Right/btnInfo"); } }
    /// <summary>
    /// 左:活动组件组
    /// </summary>
    private Transform holderCarnivalLabel { get { return uiHolder.GetUIElement<Transform>("SideBar/ScrollRect/CommonToggleGroupControlller"); } }
    /// <summary>
    /// 左：活动任务组
    /// </summary>
    private Transform holderCarnivalTask { get { return uiHolder.GetUIElement<Transform>("Main/TasksHolder/Items"); } }
    /// <summary>
    /// 右：礼包Item组
    /// </summary>
    private Transform holderCarnivalRewardItem { get { return uiHolder.GetUIElement<Transform>("Main/RewardsHolder/Rewards/Items"); } }
    /// <summary>
    /// 右：礼包进度组
    /// </summary>
    private Transform holderCarnivalRewardProgress { get { return uiHolder.GetUIElement<Transform>("Main/RewardsHolder/Rewards/Progress"); } }
    /// <summary>
    /// 右：礼包总进度组
    /// </summary>
    private Transform holderTotalProgress { get { return uiHolder.GetUIElement<Transform>("Main/Right/Progress"); } }
    /// <summary>
    /// 横幅
    /// </summary>
    private Image imgBanner { get { return uiHolder.GetUIElement<Image>("Main/holderBanner/imgBanner"); } }
    /// <summary>
    /// 当前PT
    /// </summary>
    private Text txCurrentPt { get { return uiHolder.GetUIElement<Text>("Main/Right/txPT"); } }
    /// <summary>
    /// 头部文本
    /// </summary>
    private Text txTitle { get { return uiHolder.GetUIElement<Text>("Top/TopBackground/TextChs"); } }
    /// <summary>
    /// 奖励进度条预制
    /// </summary>
    private GameObject prefabBar { get { return uiHolder.GetUIElement<GameObject>("Main/Right/prefabBar"); } }
    /// <summary>
    /// 活动组件列表
    /// </summary>
    public List<CarnivalLabelController> listLabelController = new List<CarnivalLabelController>();
    /// <summary>
    /// Set in InitUIElements and read by every later build step.
    /// </summary>
    CarnivalInfo currentCarnivalInfo;
    private ExButton exBtnReturn { get { return uiHolder.GetUIElement<ExButton>("Top/Return"); } }

    protected override void InitUIElements()
    {
        // The extra true argument is handed to ShowRewards, so this button always opens the
        // rewards view.
        btnShowRewards.AddOnClick(ShowRewards, true, AudioUI.UI_default);
        btnShowRewards.SetBadge(Badge.BadgeType.ExistsCarnivalRewards, new Vector2(20, 20));

        currentCarnivalInfo = Data.GetCurrentCarnival();

        btnInfo.AddOnClick(ShowRules, AudioUI.UI_default);
        txTitle.text = currentCarnivalInfo.name;
        CommonPictureFileController.instance.GetSprite("activity/" + currentCarnivalInfo.banner, (sprite) =>
                                                       {
                                                           imgBanner.sprite = sprite;
                                                       });

        // The labels, tasks and rewards are built only in the response callback, after the request
        // finishes.
        ConnectionController.CreateConnection<RequestCarnival>(new RequestCarnival(), GetCarnivalInfoCallBack);
    }

    void Start()
    {
        exBtnReturn.AddOnClickBack(null, AudioUI.UI_cancel);
    }

    private void ShowRules()
    {
        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_CARNIVAL.每日点开启新的任务已开_6),
            null,
            /*"活动介绍"*/ Data.GetLang(LanguageConfig.ELANS_TYPE_CARNIVAL.活动介绍_7), path: "InfoMessageBox");
    }

    private void GetCarnivalInfoCallBack(RequestCarnival request)
    {
        // CreateLabels ends in CreateTasks, which calls ShowRewards(false); ShowRewards(true) runs
        // last, so the screen opens on the rewards view with the first label's tasks already built
        // behind it.
        CreateLabels();
        CreateRewards();
        ShowRewards(true);
    }

    /// <summary>
    /// 创建活动组件
    /// </summary>
    private void CreateLabels()
    {
        //清空
        listLabelController = new List<CarnivalLabelController>();

        //创建所有满足条件的活动组件
        for (int i = 0; i < currentCarnivalInfo.listCarnivalLabel.Count; i++)
        {
            CarnivalLabelInfo carnivalLabelInfo = currentCarnivalInfo.listCarnivalLabel.GetDataByIndex(i);
            // A label is created for every entry, locked ones included; the label itself handles
            // its lock state.
            CarnivalLabelController labelController = Prefab.CreateCarnivalLabel(carnivalLabelInfo, holderCarnivalLabel);
            listLabelController.Add(labelController);
        }
        //默认选中第一个活动组件
        listLabelController[0].UpdateGroupAppearance();
        // Builds the first label's tasks right away; with no labels, indexing listLabelController
        // at 0 throws.
        CreateTasks(listLabelController[0].carnivalLabelInfo);
    }

    /// <summary>
    /// 创建奖励
    /// </summary>
    public void CreateRewards()
    {
        //更新PT
        txCurrentPt.text = Data.GetCarnivalPT().ToString();

        //清空现有ITEM
        foreach (var item in holderCarnivalRewardItem.GetComponentsInChildren<CarnivalRewardItemController>(true))
        {
            Destroy(item.gameObject);
        }
        foreach (var item in holderCarnivalRewardProgress.GetComponentsInChildren<CarnivalRewardProgressbarController>(true))
        {
            Destroy(item.gameObject);
        }
        // The bar template sits under Main/Right, not under Progress, so this clear never removes
        // it; Destroy takes effect at frame end, so old children still exist while the new ones
        // are added.
        foreach (var item in holderTotalProgress.GetComponentsInChildren<Image>(true))
        {
            Destroy(item.gameObject);
        }

        //重建ITEM
        int id = 0;
        int progress = 0;
        // Each key is a PT threshold, and each segment spans from the previous key to this one, so
        // the keys are read as rising thresholds.
        foreach (var dictReward in currentCarnivalInfo.dictRewardPrize)
        {
            // A pending prize mail whose subId equals the threshold means the reward can be
            // claimed; null means it is already claimed or not yet earned.
            Mail mail = GameData.listMail.Find(m => m.type == MailType.carnivalPrize && m.subId == dictReward.Key);
            CarnivalRewardItemController carnivalRewardItemController = Prefab.CreateCarnivalRewardItem(dictReward, mail, holderCarnivalRewardItem);

            // With keys 100 and 300 and 200 PT, segment 0 gets 200/100 = 2 and segment 1 gets
            // (200-100)/(300-100) = 0.5; Image.fillAmount clamps values above 1 or below 0.
            CarnivalRewardProgressbarController carnivalRewardProgressbarController = Prefab.CreateCarnivalRewardProgress(id, dictReward.Key, (float)((Data.GetCarnivalPT() - progress)) / (dictReward.Key - progress), holderCarnivalRewardProgress);
            // Each clone is activated explicitly, since the template is deactivated after the
            // loop; orange marks thresholds the current PT has reached.
            GameObject imgProgressBall = Instantiate(prefabBar);
            imgProgressBall.SetActive(true);
            imgProgressBall.transform.SetParent(holderTotalProgress, false);
            imgProgressBall.GetComponent<Image>().color = (Data.GetCarnivalPT() - dictReward.Key >= 0) ? ColorData.orange : Color.white;

            progress = dictReward.Key;
            id++;
        }
        prefabBar.SetActive(false);
    }
    /// <summary>
    /// 创建活动任务列表
    /// </summary>
    /// <param name="carnivalLabelInfo">选取的活动组件</param>
    public void CreateTasks(CarnivalLabelInfo carnivalLabelInfo)
    {
        // Switches to the task view first; ShowRewards(false) does not clear the toggle selection.
        ShowRewards(false);

        //清空现有任务
        foreach (var task in holderCarnivalTask.GetComponentsInChildren<CarnivalTaskController>())
        {
            // Without includeInactive, only active task objects are found and destroyed.
            Destroy(task.gameObject);
        }

        //缓存当前组件
        Data.SetPlayerPrefStrings("carnival_label", currentCarnivalInfo.id + "_" + carnivalLabelInfo.id);
        listLabelController.Find(lc => lc.carnivalLabelInfo == carnivalLabelInfo).UpdateProgress();

        List<CarnivalTaskController> listCarnivalTaskController = new List<CarnivalTaskController>();
        //根据活动组件创建当前组件的所拥有的任务
        for (int i = 0; i < carnivalLabelInfo.listCarnivalTasks.Count; i++)
        {
            CarnivalTaskInfo task = carnivalLabelInfo.listCarnivalTasks.GetDataByIndex(i);
            Mail mail = GameData.listMail.Find(m => m.type == MailType.carnivalTask && m.subId == task.id);
            listCarnivalTaskController.Add(Prefab.CreateCarnivalTask(task, mail, holderCarnivalTask));
        }
        // Statuses are set only after every task exists, because UpdateStatus moves rows to first
        // or last sibling, and a task created later would otherwise be appended after the rows
        // already sent to the end.
        for (int i = 0, length = listCarnivalTaskController.Count; i < length; i++)
        {
            listCarnivalTaskController[i].UpdateStatus();
        }

        // Subtracted rather than assigned, so each call shifts the list another 10000 units down
        // from its current position.
        holderCarnivalTask.localPosition -= new Vector3(0, 10000, 0);
    }
    /// <summary>
    /// 展示右侧奖励面板
    /// </summary>
    private void ShowRewards(bool show)
    {
        // Opening rewards clears the label toggle group, so no label stays highlighted.
        if (show)
            holderCarnivalLabel.GetComponent<CommonToggleGroupController>().ClearAll();
        goRewards.SetActive(show);
        // The rewards button is tinted orange while its view is open and white otherwise, and its
        // badge is re-evaluated each time.
        btnShowRewards.image.color = show ? ColorData.orange : Color.white;
        goQuestLabels.SetActive(!show);
        btnShowRewards.UpdateBadge();
        goRight.SetActive(show);
        imgBanner.gameObject.SetActive(show);
    }
}
