/*
 * Fills one mission bar in the simulator mission list and handles tapping it. UpdateData takes a
 * mission and the list type, then shows either an empty bar or the boss picture, cost and clear
 * count. For simulation missions it also shows the experience rate or the best time. A tap first
 * checks simulation points and any mission already in progress. It then opens the coin battle
 * setting panel for the Ziliao simulator type, or loads the Deployment scene for the rest.
 */
using UnityEngine;
using GF.Battle;
using UnityEngine.UI;

public class SimulatorSelectionMissionBarController : MissionSelectionMissionBarController
{

    /// <summary>
    /// Set by UpdateData and read by the tap handler; null means the bar is empty.
    /// </summary>
    Mission mission;
    MissionType mCurrentMissionType;
    MissionSelectionController mParent;
    MissionAction missionAction;
    public Image mNewMission;
    public Image mTeamIcon;
    public Text mPassCount;
    public Text mEnemyAbilityValue;
    public Text mManulValue;
    public Text mEXPValue;
    public Text mRecordTime;
    public GameObject[] mMissionLevel;
    public GameObject mInfoRoot;

    void Awake()
    {
        Utility.InitExTextElement(gameObject);
    }

    public void UpdateData(Mission mission, MissionType currentMissionType, MissionSelectionController MSC)
    {
        this.mission = mission;
        mCurrentMissionType = currentMissionType;
        // The parent is replaced only when a live controller is passed; a null or destroyed one
        // keeps the earlier parent.
        if (MSC)
            mParent = MSC;

        // A null mission shows the empty background and hides the info and the new-mission badge,
        // leaving the other fields as they were.
        if (mission == null)
        {
            arrBackground[0].SetActive(false);
            arrBackground[1].SetActive(true);
            mInfoRoot.SetActive(false);
            mNewMission.gameObject.SetActive(false);
            return;
        }

        // The badge shows only when the best recorded rank is D.
        mNewMission.gameObject.SetActive(mission.bestRank == Rank.D);

        //图片
        string codeName = mission.missionInfo.boss.code;
        // The picture is looked up by the boss code. If no texture exists, an error is logged and
        // the previous sprite stays.
        Texture2D tex2D = ResManager.GetObjectByPath("Pics/Icons/Mission/" + codeName, ".png", null) as Texture2D;
        if (tex2D == null)
        {
            NDebug.LogError(string.Format("头像预设{0}不存在", codeName), string.Empty);
        }
        else
        {
            imagePic.sprite = Sprite.Create(
                    tex2D,
                    new Rect(0, 0, tex2D.width, tex2D.height),
                    new Vector2(tex2D.width / 2, tex2D.height / 2),
                    100
                    );
        }
        
        mTeamIcon.SetNativeSize();
        mEnemyAbilityValue.text = mission.missionInfo.difficulty.ToString();
        mPassCount.text = mission.counter.ToString();
        // The cost shows as a negative amount: costbp 5 gives -5.
        mManulValue.text = "-" + mission.missionInfo.costbp.ToString();
        // Outside simulation lists, the experience and record fields keep whatever visibility they
        // already had.
        if (currentMissionType == MissionType.simulation)
        {
            switch ((SimulatorType)mission.missionInfo.duplicateType)
            {
                case (SimulatorType.Jingyan):
                    mEXPValue.gameObject.SetActive(true);
                    mEXPValue.text = mission.missionInfo.expRate.ToString();
                    mRecordTime.gameObject.SetActive(false);
                    break;
                case (SimulatorType.Ziliao):
                    mEXPValue.gameObject.SetActive(false);
                    // Only times strictly between 0 and 30 s count as a record, shown with two
                    // digits and two decimals, so 7.5 becomes 07.50s. A time of 0, or 30 and
                    // above, shows the no-record text.
                    if (mission.passTimeCount > 0.0f && mission.passTimeCount < 30.0f)
                    {
                        mRecordTime.text = mission.passTimeCount.ToString("00.00") + "s";
                    }
                    else
                    {
                        mRecordTime.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.暂无记录_107);
                    }
                    mRecordTime.gameObject.SetActive(true);
                    break;
                default:
                    mEXPValue.gameObject.SetActive(false);
                    mRecordTime.gameObject.SetActive(false);
                    break;
            }
        }

        // sub is 1-based: sub 1 turns on mMissionLevel[0].
        mMissionLevel[mission.missionInfo.sub - 1].SetActive(true);

    }

    void UpdateAutoMissionInfo()
    {

        // Refreshes campaign data, then re-initialises the detail panel only if it is currently
        // shown.
        MissionSelectionController.Instance.UpdateCampaignData(1);

        if (MissionSelectionController.Instance.MSMDC.gameObject.activeInHierarchy)
        {
            MissionSelectionController.Instance.MSMDC.InitData(mission, mission.missionInfo.missionType);
        }

        // This guide step applies only in the MissionSelection scene during that auto-mission
        // guide. If the MissionInfo object is active, it points at NormalCombat; otherwise it
        // tears down the guide and restarts it from its text data.
        if (GuideManagerController.Instance && Application.loadedLevelName == "MissionSelection" && GuideManagerController.Instance.currentGuide == GuideType.isAutoMissionToSub2Campaign1)
        {
            GameObject go = GameObject.Find("MissionInfo");

            if (go && go.activeInHierarchy)
            {
                GuideManagerController.Instance.GetTargetByName("NormalCombat");
            }
            else
            {
                GuideManagerController.Instance.DestroyGuideImmidiately();
                CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-AutoMissionTo1-2", GuideType.isAutoMissionToSub2Campaign1, true);
            }
        }
    }

    void GoToCurrentMission()
    {
        // Resumes the mission already in progress rather than this bar's mission.
        GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo;
        CommonController.GotoScene("Deployment");
    }

	/// <summary>
	/// 进入作战
	/// </summary>
	public void OnPointerClick()
    {
        CommonAudioController.PlayUI(AudioUI.UI_battle);
        if (mission != null)
        {
            // The point check applies only when no mission is in progress; a running mission is
            // resumed below without it.
            if (mission.missionInfo.costbp > GameData.userInfo.bp && GameData.missionAction == null)
            {
                // Purchases remain while the buy count is under the limit, so a limit of 3 with 1
                // bought leaves 2. Without purchases left, only a message shows.
                if (MallGood.BpBuyLimit - GameData.userRecord.bpBuyCount > 0)
                {
                    OneClickBuyPackage package = new OneClickBuyPackage(GoodType.gemToBp, 0, mission.missionInfo.costbp, 1, 10);
                    CommonController.ConfirmBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.模拟作战点数不足是否需_81), package.costBpGemPrice, package.group * 3),
                        () =>
                        {
                            // After buying, the simulation points panel is refreshed before the
                            // success message.
                            MissionSelectionSimCombatInfoController.instance.UpdateInfo();
                            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.购买成功_15));
                        }, package, null);
                }
                else
                {
                    CommonController.MessageBox(Data.GetLang(100013));
                }
                return;
            }
            // With a mission in progress, the player can only confirm to resume it.
            if (GameData.missionAction != null)
            {
                CommonController.ConfirmBox(Data.GetLang(100043), GotoDeployment, null, false);
                return;
            }
            // The chosen mission must be stored before either screen opens, because the setting
            // panel reads it.
            GameData.currentSelectedMissionInfo = mission.missionInfo;

            // The Ziliao type goes through the setting panel first; other types go straight to
            // Deployment.
            if (BattleSimulatorDataHelper.Instance.simulatorType == SimulatorType.Ziliao)
            {
                UICoinBattleSetting.Open("UICoinBattleSetting");
            }
            else
            {
                CommonController.GotoScene("Deployment");
            }
            
            return;
        }
    }


    public void GotoDeployment()
    {
        GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo;
        CommonController.GotoScene("Deployment");
    }
}
