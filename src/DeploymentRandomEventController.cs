/*
 * Shows a deployment random-event panel and applies that event's outcome when the player clicks
 * it. Play fills the panel's texts and sprites for the current type and starts the news ticker,
 * which Update then scrolls every frame. OnClick clears the spot's random flag, then changes
 * resources, adds a unit, withdraws the selected friendly team or starts a battle. Afterwards it
 * either enters battle or closes the panel and shows the summary. A gun event takes two clicks:
 * gotNewGun, reset by Play, makes the first click grant the unit and the second one continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeploymentRandomEventController : MonoBehaviour
{
    /// <summary>
    /// Selects which branch both Play and OnClick take.
    /// </summary>
    public RandomEvent type;
    /// <summary>
    /// Amount added or removed for resource events, the enemy team id for the enemy event, and the
    /// second ExGun constructor argument for the gun event.
    /// </summary>
    public int parameter;
    /// <summary>
    /// First ExGun constructor argument, used only by the gun event.
    /// </summary>
    public long parameter0;
    /// <summary>
    /// Only the item event reads this: Play shows its amount and OnClick calls GetItems on it.
    /// </summary>
    public ItemPackage package;
    public Sprite[] arrSprite;
    public Image imageEvent;
    public Image imageRewards;
    public Text textMaskNews;
    public Text textRewardsTitle;
    public Text textRewardsNumber;
    public Text textSpecial;
    public Text textLittle;

    string newsContent;
    /// <summary>
    /// Set by Play. While true, Update scrolls textMaskNews.
    /// </summary>
    bool isTextMove;
    float floatTextLength;
    /// <summary>
    /// False after Play for a gun event and true after its first click. It stops a second click
    /// from adding the same unit again.
    /// </summary>
    bool gotNewGun;

    /// <summary>
    /// Click handler for the event panel. It applies the effect for type, then decides between
    /// battle and closing. Enemy returns straight after loading the Battle scene. A first click on
    /// a gun event returns once the new-unit panel is shown.
    /// </summary>
    public void OnClick()
    {
        // Undoes the TriggerSwitchAbovePanelEvent(true) call made by Play.
        DeploymentController.TriggerSwitchAbovePanelEvent(false);
        // The flag is cleared before Initialize, so the spot is rebuilt as an ordinary, non-random
        // spot.
        DeploymentController.Instance.currentSelectedTeam.currentSpot.spotAction.isRandom = false;
        DeploymentController.Instance.currentSelectedTeam.currentSpot.Initialize();
        NDebug.Log("触发随机点" + DeploymentController.Instance.currentSelectedTeam.currentSpot);
        switch (type)
        {
            case RandomEvent.item:
                package.GetItems();
                break;
            case RandomEvent.core:
                GameData.userInfo.core += parameter;
                break;
            case RandomEvent.mp:
                GameData.userInfo.mp += parameter;
                break;
            case RandomEvent.ammo:
                GameData.userInfo.ammo += parameter;
                break;
            case RandomEvent.mre:
                GameData.userInfo.mre += parameter;
                break;
            case RandomEvent.part:
                GameData.userInfo.part += parameter;
                break;
            case RandomEvent.coin1:
                GameData.userInfo.coin1 += parameter;
                break;
            case RandomEvent.coin2:
                GameData.userInfo.coin2 += parameter;
                break;
            case RandomEvent.coin3:
                GameData.userInfo.coin3 += parameter;
                break;
            case RandomEvent.gun:
                // The unit is only created while gotNewGun is false. On the second click this case
                // does nothing and control goes on to the engage check.
                if (!gotNewGun)
                {
                    GF.Battle.Gun g = new GF.Battle.ExGun(parameter0, parameter);
                    GameData.listGun.Add(g);
                    // Loads the GetNewGun prefab, parents it to the main canvas without keeping
                    // world position, and fills it with the new unit.
                    GameObject panel = Instantiate(Resources.Load("GetNewGun")) as GameObject;
                    CommonGetNewGunController newGunController = panel.GetComponent<CommonGetNewGunController>();
                    newGunController.transform.SetParent(CommonController.MainCanvas.transform, false);
                    newGunController.InitGunInfo(g, null);
                }
                break;
            case RandomEvent.loseammo:
                // Subtracts the loss, then clamps at zero. Example: ammo 30 and parameter 50 gives
                // -20, stored as 0.
                GameData.userInfo.ammo -= parameter;
                GameData.userInfo.ammo = GameData.userInfo.ammo < 0 ? 0 : GameData.userInfo.ammo;
                break;
            case RandomEvent.losemre:
                // Same clamp as ammo: the ration count never stays below zero.
                GameData.userInfo.mre -= parameter;
                GameData.userInfo.mre = GameData.userInfo.mre < 0 ? 0 : GameData.userInfo.mre;
                break;
            case RandomEvent.runaway:
                // Detaches the friendly team from the spot's data. The spot's team reference is
                // cleared only when it holds a friendly team controller.
                DeploymentController.Instance.currentSelectedTeam.currentSpot.spotAction.friendlyTeamId = 0;
                if (DeploymentController.Instance.currentSelectedTeam.currentSpot.currentTeam is DeploymentFriendlyTeamController)
                {
                    DeploymentController.Instance.currentSelectedTeam.currentSpot.currentTeam = null;
                }
                    
                // The lambda reads currentSelectedTeam while it runs, so this search must happen
                // before that team is destroyed and set to null a few lines below.
                var gunlist = GameData.listGun.FindAll(g => g.teamId == DeploymentController.Instance.currentSelectedTeam.teamId);
                foreach (var g in gunlist)
                {
                    g.UpdateStatus();
                }
                (DeploymentController.Instance.currentSelectedTeam as DeploymentFriendlyTeamController).DestroySelf();
                DeploymentController.Instance.currentSelectedTeam = null;
                DeploymentController.TriggerSelectTeam(null);
                // Counts spot actions that still hold a friendly team. When none is left, the
                // player gets a message whose callback ends the mission, and the failure is
                // recorded.
                var tList = GameData.listSpotAction.FindAll(sa => sa.friendlyTeamId != 0);
                if (tList.Count == 0)
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.当前小队已是场上的最后_53), ForceEndMission);
                    StatisticsController.Instance.MissionFailed(GameData.currentSelectedMissionInfo.MissionIdName, Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.随机点遣返_54));
                }
                break;
            case RandomEvent.enemy:
                // The enemy id is stored on the spot action before loading the Battle scene. The
                // return skips the engage check and the panel cleanup below.
                DeploymentController.Instance.currentSelectedTeam.currentSpot.spotAction.enemyTeamId = parameter;
                CommonController.GotoScene("Battle");
                return;
        }

        // Only the first click of a gun event takes this branch. It marks the unit as granted and
        // stops, leaving the panel open for another click.
        if (type == RandomEvent.gun && !gotNewGun)
        {
            gotNewGun = true;
            return;
        }

        // If GameData reports an engagement, a battle message is posted and the Battle scene
        // loads. Otherwise the UI refreshes, the performance-end event fires, the panel hides and
        // the summary is shown.
        if (GameData.CheckEngage())
        {
            DeploymentController.TriggerRefreshBattleMessageEvent("我方第" + DeploymentController.Instance.currentSelectedTeam.teamId + "梯队与敌人交战");
            CommonController.GotoScene("Battle");
        }
        else
        {
            DeploymentController.TriggerRefreshUIEvent();
            DeploymentController.TriggerPlayPerformanceEndEvent();
            gameObject.SetActive(false);
            DeploymentController.Instance.ViewSummary();
        }
    }

    /// <summary>
    /// Callback for the last-team message box. It cancels pending invokes on DeploymentController,
    /// resets the spot action list and the mission action, then returns to mission selection.
    /// </summary>
    private void ForceEndMission()
    {
        DeploymentController.Instance.CancelInvoke();
        GameData.listSpotAction = new System.Collections.Generic.List<SpotAction>();
        GameData.missionAction = null;
        CommonController.GotoScene("MissionSelection");

    }

    /// <summary>
    /// Moves the news text left by 0.1 units every frame, so its speed depends on frame rate. Once
    /// its local x goes past minus its own width, it jumps back to x = 650 and scrolls in again.
    /// </summary>
    void Update()
    {
        if (isTextMove)
        {
            textMaskNews.rectTransform.Translate(new Vector3(-0.1f, 0f, 0f));
            if (textMaskNews.rectTransform.localPosition.x < -textMaskNews.rectTransform.rect.width)
            {
                textMaskNews.rectTransform.localPosition = new Vector3(650, textMaskNews.rectTransform.localPosition.y, textMaskNews.rectTransform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Makes the panel visible and sets it up for type. It does not change game state, except that
    /// a gun event resets gotNewGun.
    /// </summary>
    public void Play()
    {
        // The reward image, title and number are switched back on and the special texts off on
        // every call, because runaway and enemy hide them.
        DeploymentController.TriggerSwitchAbovePanelEvent(true);
        gameObject.SetActive(true);
        textRewardsNumber.gameObject.SetActive(true);
        imageRewards.gameObject.SetActive(true);
        textRewardsTitle.gameObject.SetActive(true);
        textSpecial.gameObject.SetActive(false);
        textLittle.gameObject.SetActive(false);

        switch (type)
        {
            case RandomEvent.item:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.日前格里芬在废弃医院中_49);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得增幅胶囊_50);
                textRewardsNumber.text = "+" + package.amount.ToString();
                // Sprites for both images come by index from arrPic on each image's
                // CommonPicController.
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[9];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[5];
                break;
            case RandomEvent.core:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.格里芬承包商日前声明号_51);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得核心_52);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[4];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[1];
                break;
            case RandomEvent.mp:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.环保人士暴力占领了当地_53);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得人力_54);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[0];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[1];
                break;
            case RandomEvent.ammo:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.反战团体的伟大胜利格里_55);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得弹药_56);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[1];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[1];
                break;
            case RandomEvent.mre:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.据消息大量过期罐头流入_57);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得口粮_58);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[2];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[1];
                break;
            case RandomEvent.part:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.机器人人权协会日前发表_59);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得零件_60);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[3];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[1];
                break;
            case RandomEvent.coin1:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.格里芬承包商再创胜绩发_61);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得额外初级训练资料_62);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[5];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[4];
                break;
            case RandomEvent.coin2:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.格里芬承包商再创胜绩发_63);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得额外中级训练资料_64);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[6];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[4];
                break;
            case RandomEvent.coin3:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.格里芬承包商再创胜绩发_65);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得额外高级训练资料_66);
                textRewardsNumber.text = "+" + parameter;
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[7];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[4];
                break;
            case RandomEvent.gun:
                // A new gun event starts ungranted, so its first OnClick will create the unit.
                gotNewGun = false;
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.机器人人权运动推进顺利_67);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.获得新的战术人形_68);
                textRewardsNumber.text = "+1";
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[8];
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[0];
                break;
            case RandomEvent.loseammo:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.反战团体近日武力摧毁了_69);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.丢失弹药_70);
                textRewardsNumber.text = "-" + parameter;
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[2];
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[1];
                break;
            case RandomEvent.losemre:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.人类人权组织炸毁了格里_71);
                textRewardsTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.丢失口粮_72);
                textRewardsNumber.text = "-" + parameter;
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[2];
                imageRewards.sprite = imageRewards.GetComponent<CommonPicController>().arrPic[2];
                break;
            // Runaway and enemy show no reward. They hide the reward widgets and show textSpecial
            // instead. textLittle is shown only for runaway.
            case RandomEvent.runaway:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.针对最近部分地区磁场偏_73);
                textSpecial.gameObject.SetActive(true);
                imageRewards.gameObject.SetActive(false);
                textRewardsTitle.gameObject.SetActive(false);
                textRewardsNumber.gameObject.SetActive(false);
                textLittle.gameObject.SetActive(true);
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[3];
                textSpecial.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.当前梯队被撤离可再次部_74);
                break;
            case RandomEvent.enemy:
                newsContent = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.近日铁血部队活动猖獗格_75);
                textSpecial.gameObject.SetActive(true);
                imageRewards.gameObject.SetActive(false);
                textRewardsTitle.gameObject.SetActive(false);
                textRewardsNumber.gameObject.SetActive(false);
                textLittle.gameObject.SetActive(false);
                textSpecial.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.点击开始战斗_76);
                imageEvent.sprite = imageEvent.GetComponent<CommonPicController>().arrPic[2];
                break;
            // Unknown types leave newsContent as set by the last Play.
            default:
                break;
        }
        imageRewards.SetNativeSize();
        // The news box width is 80 plus 39 per character, with height 82. Example: 20 characters
        // give 80 + 20 × 39 = 860.
        textMaskNews.rectTransform.sizeDelta = new Vector2(80 + newsContent.Length * 39, 82);
        textMaskNews.text = newsContent;
        // Stores the width of the box that was just resized.
        floatTextLength = textMaskNews.rectTransform.rect.width;
        // Starts the scrolling that Update performs.
        isTextMove = true;
    }
}
