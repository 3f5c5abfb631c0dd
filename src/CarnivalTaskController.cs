/*
 * One task row in the carnival task list. Init copies the task's rewards, text and progress into
 * the row and looks up an optional goto page; UpdateStatus then chooses the claimable, completed
 * or in-progress layout and reorders the row. Claiming goes through the task's mail: fetch the
 * mail, fetch its resources, re-init with no mail, refresh every label badge, then re-request the
 * mail list so the carnival screen rebuilds its reward track. The go button jumps to the page
 * named in the goto info after level or unlock checks.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarnivalTaskController : _tBaseUIElement<CarnivalTaskController>
{
    public RollingText rollingText { get { return uiHolder.GetUIElement<RollingText>("Reward/RollingText"); } }
    public Text textProgress { get { return uiHolder.GetUIElement<Text>("Process/TextProgress"); } }
    public GameObject goReceived { get { return uiHolder.GetUIElement<GameObject>("Received"); } }
    public ExButton btnGetReward { get { return uiHolder.GetUIElement<ExButton>("Finished"); } }
    public ExButton mBtnGoNow { get { return uiHolder.GetUIElement<ExButton>("Btn_GoNow"); } }
    public Image imageProgress { get { return uiHolder.GetUIElement<Image>("Process/Process"); } }
    public Text mp { get { return uiHolder.GetUIElement<Text>("Reward/txMp"); } }
    public Text ammo { get { return uiHolder.GetUIElement<Text>("Reward/txAmmo"); } }
    public Text mre { get { return uiHolder.GetUIElement<Text>("Reward/txMre"); } }
    public Text part { get { return uiHolder.GetUIElement<Text>("Reward/txPart"); } }
    public Text questName { get { return uiHolder.GetUIElement<Text>("Title"); } }
    public Text questDescription { get { return uiHolder.GetUIElement<Text>("contect"); } }
    public Text txPTNum { get { return uiHolder.GetUIElement<Text>("txPTNum"); } }

    public ExText txGoto { get { return uiHolder.GetUIElement<ExText>("Process/Goto"); } }
    Transform transformItems;
    public CarnivalTaskInfo info;
    public Mail mail;
    /// <summary>
    /// Null when no goto page matches this task's type, which hides the go button.
    /// </summary>
    public CarnivalGotoPage mGotoPageInfo;



    protected override void InitUIElements()
    {
        btnGetReward.AddOnClick(OnClickReward, AudioUI.UI_default);
        mBtnGoNow.AddOnClick(OnClickGoNow, AudioUI.UI_default);
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();

    }
    public void RequestMailResource()
    {
        mail.RequestMailResource(RequestMailResourceHandle);
    }

    private void RequestMailResourceHandle()
    {
        CommonTopController.TriggerRefershResourceEvent();
        // Runs after the claim: Init with null mail makes UpdateStatus take the completed branch
        // when the task is accomplished, and label badges are refreshed because CheckBadge depends
        // on new task rewards.
        Init(info, null);
        UpdateStatus();
        foreach (var labelController in CarnivalController.Instance.listLabelController)
        {
            labelController.button.UpdateBadge();
        }
        // A fresh mail list is fetched before CreateRewards, which looks up prize mails in
        // GameData.listMail.
        ConnectionController.CreateConnection<RequestMailList>(new RequestMailList(), RequestMailListCallback);
    }

    void RequestMailListCallback(RequestMailList requestResult)
    {
        CarnivalController.Instance.CreateRewards();
    }

    public void OnClickReward()
    {
        mail.RequestOneMail(RequestMailResource);
    }

    public void OnClickGoNow()
    {
        if (mGotoPageInfo != null)
        {
            // mGotoSceneInfo is read as Scene-Index, so Factory-5 gives scene Factory and index 5;
            // a missing dash or a non-numeric index throws.
            string[] subScenes = mGotoPageInfo.mGotoSceneInfo.Split('-');
            int subSceneIndex = Convert.ToInt32(subScenes[1]);
            switch (subScenes[0])
            {
                case "MissionSelection":
                    //需要单独处理
                    if (subSceneIndex == 2) //行动地图
                    {
                        //未解锁
                        if (Data.GetUserInfo().level < 12)
                        {
                            CommonController.MessageBox(Data.GetLang(100021));
                            return;
                        }
                    }
                    break;
                case "Factory":
                    // Factory indexes 0 to 3 need level 3 and any higher index needs the equipment
                    // unlock; a negative index passes both checks.
                    if (subSceneIndex >= 0 && subSceneIndex <= 3) //工厂
                    {
                        //没到3级
                        if (Data.GetUserInfo().level < 3)
                        {
                            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.将在指挥官级后解锁_35));
                            return;
                        }
                    }
                    else if (subSceneIndex > 3)
                    {
                        if (Data.GetUserInfo().unlockEquipment == false)
                        {
                            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.装备系统将在通关后解锁_19));
                            return;
                        }
                    }
                    break;
                case "Research":
                    // Research is gated at level 12 for every index.
                    if (Data.GetUserInfo().level < 12)
                    {
                        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.将在指挥官级后解锁_36));
                        return;
                    }
                    break;
                default:
                    break;
            }
            // Reached only when no gate returned; the index is parsed again here.
            CommonController.GotoScene(subScenes[0], int.Parse(subScenes[1]));
        }
    }
    internal void Init(CarnivalTaskInfo carnivalTask, Mail mail)
    {
        this.mail = mail;
        this.info = carnivalTask;
        var package = carnivalTask.rewardPackage;
        mp.text = package.mp.ToString();
        ammo.text = package.ammo.ToString();
        mre.text = package.mre.ToString();
        part.text = package.part.ToString();
        questName.text = info.title;
        questDescription.text = info.content;
        // Shows the amount of the carnival PT item in the package, or 0 when the package has none.
        txPTNum.text = (package.listItemPackage.Exists(i => i.info.itemId == Data.GetCurrentCarnival().ptItemId)) ?
            package.listItemPackage.Find(i => i.info.itemId == Data.GetCurrentCarnival().ptItemId).amount.ToString() :
            "0";

        System.Text.StringBuilder sbReward = new System.Text.StringBuilder();
        // The PT item is skipped because it has its own counter; every other item becomes name xN
        // followed by a semicolon, and nonzero core, gem and exp entries plus any gun name follow.
        foreach (var itemPackage in package.listItemPackage)
        {
            if (itemPackage.info.itemId == Data.GetCurrentCarnival().ptItemId)
            {
                continue;
            }
            sbReward.Append(itemPackage.info.name + " x" + itemPackage.amount + "; ");
        }
        sbReward.Append(package.core > 0 ? Data.GetLang(1042) + " x" + package.core + "; " : string.Empty);
        sbReward.Append(package.gem > 0 ? Data.GetLang(1044) + " x" + package.gem + "; " : string.Empty);
        sbReward.Append(package.userExp > 0 ? Data.GetLang(1180) + " x" + package.userExp + "; " : string.Empty);
        sbReward.Append(package.gunInfo != null ? package.gunInfo.name + "; " : string.Empty);
        rollingText.SetText(sbReward.ToString());

        // The cast comes before the division, so 3 of 10 fills 0.3 instead of truncating to 0.
        imageProgress.fillAmount = (float)info.count / info.condition;

        textProgress.text = string.Format("{0}/{1}", info.count, info.condition);
        mGotoPageInfo = GameData.listCarnivalGotoPage.Find(i => i.mType == info.type);
    }

    //刷新按钮状态
    public void UpdateStatus()
    {
        // A pending mail means finished but unclaimed; such rows move to the top, and completed
        // rows move to the bottom.
        if (mail != null)
        {
            //完成未领奖
            btnGetReward.gameObject.SetActive(true);
            imageProgress.transform.parent.gameObject.SetActive(false);
            goReceived.SetActive(false);
            transform.SetAsFirstSibling();
            mBtnGoNow.gameObject.SetActive(false);
            txGoto.text = Data.GetLang(LanguageConfig.ELANS_TYPE_CARNIVAL.进度_0);

        }
        else if (info.IsAccomplished)
        {
            //已完成
            btnGetReward.gameObject.SetActive(false);
            // This branch leaves the go button and goto text as earlier set; after a claim, the
            // claimable branch has already hidden the button.
            goReceived.SetActive(true);
            imageProgress.transform.parent.gameObject.SetActive(false);
            transform.SetAsLastSibling();
        }
        else
        {
            //未完成
            btnGetReward.gameObject.SetActive(false);
            imageProgress.transform.parent.gameObject.SetActive(true);
            goReceived.SetActive(false);
            // The go button appears only for unfinished tasks that have a goto page.
            if (mGotoPageInfo != null)
            {
                mBtnGoNow.gameObject.SetActive(true);
                txGoto.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.前往_183);
            }
            else
            {
                mBtnGoNow.gameObject.SetActive(false);
                txGoto.text = Data.GetLang(LanguageConfig.ELANS_TYPE_CARNIVAL.进度_0);
            }
        }
    }
}
