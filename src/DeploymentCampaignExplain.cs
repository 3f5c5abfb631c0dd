/*
 * Shows a mission briefing popup built entirely from GameData.currentSelectedMissionInfo. Each
 * element property resolves its child by hierarchy path through uiHolder. InitUIElements prepares
 * the adaptive-gun tab. Init plays the opening animation, marks the objective for the mission's
 * win type, chooses a medal block, and fills the night help text. OnClickSwich and OnClickAdapter
 * switch between the three content panels, and OnClickReturn plays the closing animation while
 * DestroySelf removes the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeploymentCampaignExplain : _tBaseUIElement<DeploymentCampaignExplain>
{
    /// <summary>
    /// Every read of these properties performs a fresh path lookup in uiHolder, so each path string
    /// must match the prefab hierarchy exactly.
    /// </summary>
    public GameObject goTarget1 { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionTarget/Destroy"); } }
    public GameObject goTarget2 { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionTarget/CaptureHQ"); } }
    public GameObject goTarget3 { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionTarget/GetPoint"); } }
    public GameObject goTarget4 { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionTarget/KillBoss"); } }
	public GameObject goTarget5 { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionTarget/Endlessmode"); } }

    public GameObject goHelp { get { return uiHolder.GetUIElement<GameObject>("BackGround/Help"); } }
    public GameObject goMissionIntroduce { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce"); } }
    public GameObject goAdaptiveGun { get { return uiHolder.GetUIElement<GameObject>("BackGround/AdaptiveGuns"); } }

    public Text textSCondition { get { return uiHolder.GetUIElement<Text>("BackGround/MissionIntroduce/MissionCondition/Medal/Gold/condition"); } }

    public GameObject goMedal { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionCondition/Medal"); } }
    public GameObject goNoMedal { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionCondition/NoMedal"); } }
    public GameObject nightMedal { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionCondition/Night"); } }
	public GameObject infiniteMedal { get { return uiHolder.GetUIElement<GameObject>("BackGround/MissionIntroduce/MissionCondition/Infinite"); } }
    public ExButton btnAdaptiveGun { get { return uiHolder.GetUIElement<ExButton>("BackGround/ToggleGroup/btnAdaptiveGun"); } }
    public ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("BackGround/buttonReturn"); } }
    public Transform holderIcons { get { return uiHolder.GetUIElement<Transform>("BackGround/AdaptiveGuns/MissionCondition/holderIcons"); } }

    protected override void InitUIElements()
    {
        // When the mission has no adaptive guns, the button is hidden and the method returns
        // early, so no click handler is attached and no icons are built.
        if (GameData.currentSelectedMissionInfo.listAdaptiveGun.Count == 0)
        {
            btnAdaptiveGun.gameObject.SetActive(false);
            return;
        }

        btnAdaptiveGun.AddOnClick(OnClickAdapter, AudioUI.UI_default);

        foreach (GunInfo oInfo in GameData.currentSelectedMissionInfo.listAdaptiveGun)
        {
            // One icon is built per gun. Passing false to SetParent keeps the icon's local
            // transform, so the holder's layout positions it instead of its world position being
            // preserved.
            new CommonIconController.CommonIconControllerBuilder().SetGun(oInfo).Build().transform.SetParent(holderIcons, false);
        }
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }

    public void Init()
    {
        // Registering the return button through AddOnClickBack ties it to the back action as well
        // as to its own click.
        GetComponent<Animator>().Play("CampaignExplainPopup");
        btnReturn.AddOnClickBack(OnClickReturn, AudioUI.UI_cancel);

        // Only the marker for the current win type is switched on, and the others are left as the
        // prefab has them. An unlisted win type switches on no marker.
        switch (GameData.currentSelectedMissionInfo.missionWinType)
        {
            case MissionWinType.getPoint:
                goTarget3.SetActive(true);
                break;
            case MissionWinType.captureHQ:
                goTarget2.SetActive(true);
                break;
            case MissionWinType.destroy:
                goTarget1.SetActive(true);
                break;
			case MissionWinType.killBoss:
				goTarget4.SetActive(true);
				break;
			case MissionWinType.endlessmode:
				goTarget5.SetActive(true);
				break;
            default:
                break;
        }
		// Endless mode is checked before specialType, so an endless mission always shows the
		// infinite block whatever its special type is.
		if(GameData.currentSelectedMissionInfo.missionWinType == MissionWinType.endlessmode)
		{
			goMedal.SetActive(false);
			goNoMedal.SetActive(false);
			nightMedal.SetActive(false);
			infiniteMedal.SetActive(true);
		}
		else if (GameData.currentSelectedMissionInfo.specialType == 0)
        {
			// Simulation missions show the NoMedal block and skip filling the condition text.
			bool isSimulation = GameData.currentSelectedMissionInfo.missionType == MissionType.simulation;
			if(!isSimulation)
			{
				// In the joined format string, {0} receives expectedTurn and {1} receives
				// expectedEnemyDieNumber. For example, expectedTurn 8 and expectedEnemyDieNumber
				// 20 put 8 after the _38 text and 20 after the _40 text.
				textSCondition.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.需要在无损失或无梯队撤_37)+"\n"+Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.在_38)+"{0}"+Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.回合内胜利_39)+Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.并消灭_40)+"{1}"+Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.个敌对目标_41), GameData.currentSelectedMissionInfo.expectedTurn,
                GameData.currentSelectedMissionInfo.expectedEnemyDieNumber);
			}
            goMedal.SetActive(!isSimulation);
            goNoMedal.SetActive(isSimulation);
            nightMedal.SetActive(false);
        }
        else if (GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night)
        {
            goMedal.SetActive(false);
            goNoMedal.SetActive(false);
            nightMedal.SetActive(true);
            int nTurnLimit = GameData.currentSelectedMissionInfo.turnLimit;
            // A turnLimit of 0 uses a single fixed text with no turn number in it.
            if (nTurnLimit == 0)
            {
                nightMedal.transform.Find("Condition").GetComponent<Text>().text = Data.GetLang(30020);
            }
            else
            {
                // The text is built as prefix, number, a closing color tag, then a suffix chosen
                // by win type. For example, turnLimit 5 gives the 30028 text, then "5</color>",
                // then the suffix. An unlisted win type leaves the Condition text unchanged.
                switch (GameData.currentSelectedMissionInfo.missionWinType)
                {
                    case MissionWinType.getPoint:
                        nightMedal.transform.Find("Condition").GetComponent<Text>().text = Data.GetLang(30028) + nTurnLimit.ToString() + "</color>" + Data.GetLang(30021);
                        break;
                    case MissionWinType.captureHQ:
                        nightMedal.transform.Find("Condition").GetComponent<Text>().text = Data.GetLang(30028) + nTurnLimit.ToString() + "</color>" + Data.GetLang(30022);
                        break;
                    case MissionWinType.destroy:
                        nightMedal.transform.Find("Condition").GetComponent<Text>().text = Data.GetLang(30028) + nTurnLimit.ToString() + "</color>" + Data.GetLang(30023);
                        break;
                    case MissionWinType.killBoss:
                        nightMedal.transform.Find("Condition").GetComponent<Text>().text = Data.GetLang(30028) + nTurnLimit.ToString() + "</color>" + Data.GetLang(30024);
                        break;
                }
            }
        }

        // This runs for every mission, not only night ones, and reads the "night_radar_range"
        // entry from dictionaryIntParamter.
        goHelp.transform.FindChild("Items/Radar/Text").GetComponent<Text>().text =
            Data.GetLang(30025) + Data.dictionaryIntParamter["night_radar_range"].ToString() + Data.GetLang(30026) + '\n' + Data.GetLang(30027);
    }

    public void OnClickReturn()
    {
        // This only starts the closing animation; removing the object happens separately through
        // DestroySelf.
        GetComponent<Animator>().Play("CampaignExplainPopdown");
    }

    public void DestroySelf()
    {
        Utility.Destroy(gameObject);
    }

    /// <summary>
    /// Passing true shows the mission introduction and passing false shows help. Either way the
    /// adaptive-gun panel is hidden, so the panels never overlap.
    /// </summary>
    public void OnClickSwich(bool type)
    {
        goMissionIntroduce.SetActive(type);
        goHelp.SetActive(!type);

        goAdaptiveGun.SetActive(false);
    }

    /// <summary>
    /// Hides the other two panels so that only the adaptive-gun list is visible.
    /// </summary>
    private void OnClickAdapter()
    {
        goMissionIntroduce.SetActive(false);
        goHelp.SetActive(false);
        goAdaptiveGun.SetActive(true);
    }
}
