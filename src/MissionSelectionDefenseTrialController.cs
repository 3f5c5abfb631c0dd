/*
 * Runs the defense-trial entry panel. Open builds the panel once under the SimCombat canvas, then
 * reactivates it and replays a slide-in tween on every call. Start reads the top trial id from
 * GameData.defenseTrialAction and collects checkpoint ids from GameData.listDefenseTrialInfo. It
 * then sizes the progress bar and fills three reward slots according to the checkpoint band the id
 * falls in. The start button leads to an ongoing mission, a bp purchase prompt, or the echelon
 * panel's defense-trial Init. That panel then calls EnterDefenseTrial, which holds the team ids
 * until GotoDefenseTrial writes them into GameData and loads the Battle scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using GF;
using GF.Battle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MissionSelectionDefenseTrialController : _tBaseUIInstance<MissionSelectionDefenseTrialController>
{
    private const string cUIName = "LSMissionSelectionDefenseMissionController";

    /// <summary>
    /// Static handle to the single panel; Open builds it only while this is null, and Unity's
    /// overloaded null check treats a destroyed panel as null, so the panel is rebuilt.
    /// </summary>
    private static GameObject _instObj;

    /// <summary>
    /// Checkpoint ids in the order of GameData.listDefenseTrialInfo, filled in Start; the branches
    /// there treat entry 0 as the first checkpoint, entry 1 as the second and the last entry as the
    /// highest.
    /// </summary>
    private List<int> listCheckPointId = new List<int>();

    private Text textTopWaveNum
    {
        get { return uiHolder.GetUIElement<Text>("Contents/textWave"); }
    }

    private Text textExecuteTimes
    {
        get { return uiHolder.GetUIElement<Text>("Contents/textCount"); }
    }

    private Text textRanking
    {
        get { return uiHolder.GetUIElement<Text>("Contents/textRank"); }
    }

    private Image imageProgressBar
    {
        get { return uiHolder.GetUIElement<Image>("Contents/progressBar"); }
    }

    private Text GetTextCheckPoints(int index)
    {
        return uiHolder.GetUIElement<Text>(string.Format("Contents/Reward{0}/textWave", index + 1));
    }

    private Button btnRanking
    {
        get { return uiHolder.GetUIElement<Button>("btnRanking"); }
    }

    private Button btnRule
    {
        get { return uiHolder.GetUIElement<Button>("btnRule"); }
    }

    private Button btnStart
    {
        get { return uiHolder.GetUIElement<Button>("btnStart"); }
    }

    private MissionSelectionDefenseTrialRewardController GetRewardController(int index)
    {
        return uiHolder.GetUIElement<MissionSelectionDefenseTrialRewardController>(string.Format("Contents/Reward{0}",
            index + 1));
    }

#region init

    public static void Open()
    {
        if (_instObj == null)
        {
            _instObj =
                (GameObject)
                    Object.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/MissionSelection/DefenseTrial"));
            Instance = _instObj.GetComponent<MissionSelectionDefenseTrialController>();

            _instObj.transform.SetParent(GameObject.Find("Canvas/SimCombat").transform, false);
        }
        else
        {
        }
        Instance.gameObject.SetActive(true);
        Instance.EnterTween();
    }

    public static void Close()
    {
        if (Instance != null)
            Instance.gameObject.SetActive(false);
    }

    protected override void InitUIElements()
    {
        InitExTextElement();

        // With the ranking feature off, the ranking button is hidden and the rule button moves 282
        // units left to take its place.
        if (GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.Ranking))
        {
            btnRanking.onClick.AddListener(RegisterDelegate("OnClickRanking", false).Delegate_Void);
        }
        else
        {
            btnRanking.gameObject.SetActive(false);
            btnRule.transform.localPosition -= new Vector3(282, 0);
        }
        btnRule.onClick.AddListener(RegisterDelegate("OnClickRule", false).Delegate_Void);
        btnStart.onClick.AddListener(RegisterDelegate("OnClickStart", false).Delegate_Void);
    }

    /// <summary>
    /// Unity calls Start once per component, on first activation, so the texts and bar reflect
    /// GameData at the first Open; later Open calls only reactivate the panel and do not rerun
    /// this.
    /// </summary>
    private void Start()
    {
        textTopWaveNum.text = GameData.defenseTrialAction.topTrialId.ToString();
        textExecuteTimes.text = Data.GetLang(40017) + " " + GameData.defenseTrialAction.executeCount + Data.GetLang(1231);
        for (var i = 0; i < GameData.listDefenseTrialInfo.Count; i++)
        {
            if (GameData.listDefenseTrialInfo.GetDataByIndex(i).isCheckPoint)
            {
                listCheckPointId.Add(GameData.listDefenseTrialInfo.GetDataByIndex(i).id);
            }
        }
        var previousCheckPoint = Data.GetDefenseTrialPreviousCheckPoint(GameData.defenseTrialAction.topTrialId);

        // Four cases by topTrialId: below the first checkpoint, between the first and second, at
        // or above the last, and otherwise between the second and the last. The test for the last
        // checkpoint comes before the else, so ids past it never reach the interpolating branch.
        // The first two branches index listCheckPointId up to 2, so they need at least three
        // checkpoints.
        if (GameData.defenseTrialAction.topTrialId < listCheckPointId[0])
        {
            // f is the share of the way from the previous to the next checkpoint: with previous
            // 10, next 20 and top 15 it is 0.5, and Lerp(0, 500, 0.5) gives a 250-unit bar.
            var f = (float) (GameData.defenseTrialAction.topTrialId - previousCheckPoint)/
                    (Data.GetDefenseTrialNextCheckPoint(GameData.defenseTrialAction.topTrialId) - previousCheckPoint);
            imageProgressBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                Mathf.Lerp(0f, 500f, f));
            for (var i = 0; i < 3; i++)
            {
                // Below the first checkpoint the slots show the first three checkpoints, none
                // marked reached, and their wave texts are not set.
                GetRewardController(i).SetPackage(GetTrialInfoById(listCheckPointId[i]).rewardPackage);
            }
        }
        else if (GameData.defenseTrialAction.topTrialId >= listCheckPointId[0] &&
                 GameData.defenseTrialAction.topTrialId < listCheckPointId[1])
        {
            var f = (float) (GameData.defenseTrialAction.topTrialId - previousCheckPoint)/
                    (Data.GetDefenseTrialNextCheckPoint(GameData.defenseTrialAction.topTrialId) - previousCheckPoint);
            imageProgressBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                Mathf.Lerp(500f, 800f, f));
            for (var i = 0; i < 3; i++)
            {
                // Only the first checkpoint has been passed in this band, so only slot 0 is marked
                // checked.
                GetRewardController(i).SetPackage(GetTrialInfoById(listCheckPointId[i]).rewardPackage, i == 0);
                GetTextCheckPoints(i).text = listCheckPointId[i].ToString();
            }
        }
        else if (GameData.defenseTrialAction.topTrialId >= listCheckPointId[listCheckPointId.Count - 1])
        {
            // Past the last checkpoint the slots show the three latest checkpoints, filled from
            // the end: slot 2 is the previous checkpoint, and each earlier slot looks up the
            // previous checkpoint from one wave below the slot after it. All three are checked,
            // and the bar is a fixed 1275 units.
            var checkPointArr = new int[3];
            checkPointArr[2] = previousCheckPoint;
            checkPointArr[1] = Data.GetDefenseTrialPreviousCheckPoint(previousCheckPoint - 1);
            checkPointArr[0] = Data.GetDefenseTrialPreviousCheckPoint(checkPointArr[1] - 1);
            imageProgressBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1275f);
            for (var i = 0; i < 3; i++)
            {
                GetRewardController(i).SetPackage(GetTrialInfoById(checkPointArr[i]).rewardPackage, true);
                GetTextCheckPoints(i).text = checkPointArr[i].ToString();
            }
        }
        else
        {
            // Between the second and last checkpoint the bar spans 800 to 1100 units, using the
            // same fraction f.
            var f = (float) (GameData.defenseTrialAction.topTrialId - previousCheckPoint)/
                    (Data.GetDefenseTrialNextCheckPoint(GameData.defenseTrialAction.topTrialId) - previousCheckPoint);
            imageProgressBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                Mathf.Lerp(800f, 1100f, f));
            // The slots show the checkpoint before the previous one, the previous one and the next
            // one. Only entries at or below previousCheckPoint are checked, so slot 2 stays
            // unchecked when the next checkpoint lies above it.
            var checkPointArr = new int[3];
            checkPointArr[0] = Data.GetDefenseTrialPreviousCheckPoint(previousCheckPoint - 1);
            checkPointArr[1] = previousCheckPoint;
            checkPointArr[2] = Data.GetDefenseTrialNextCheckPoint(previousCheckPoint);
            for (var i = 0; i < 3; i++)
            {
                GetRewardController(i).SetPackage(GetTrialInfoById(checkPointArr[i]).rewardPackage,
                    checkPointArr[i] <= previousCheckPoint);
                GetTextCheckPoints(i).text = checkPointArr[i].ToString();
            }
        }
    }

    private void OnGetRankingData()
    {
        // Index 3 is the same list type that OnClickRanking stores in currentListType; the rank is
        // taken from entry 0 of that list.
        textRanking.text = RankingListUIController.type_playerData[3][0].rank.ToString();
    }

    #endregion

    #region action

    private void EnterTween()
    {
        // The position is reset to zero first because DOAnchorPosY with From() animates from -1000
        // toward the current value, so the 0.5-second OutQuart slide always ends at zero.
        rectTransform.anchoredPosition = Vector3.zero;
        rectTransform.DOAnchorPosY(-1000f, 0.5f).From().SetEase(Ease.OutQuart).Play();
    }

    public void OnClickRanking()
    {
        RankingListUIController.currentListType = 3;
        CommonController.GotoScene("RankingList");
    }

    private GameObject gobjRuleBox;

    public void OnClickRule()
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        // Every click instantiates a new rule box under the hierarchy root, and the field keeps
        // only the latest one; the box's own close button destroys it.
        gobjRuleBox =
            (GameObject)
                Object.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/MissionSelection/DefenseTrialRuleBox"));
        gobjRuleBox.transform.SetParent(transform.root, false);
    }

    public void OnClickStart()
    {
        CommonAudioController.PlayUI(AudioUI.UI_battle);
        // An unfinished mission in GameData.missionAction takes priority: after confirmation, the
        // player goes to its Deployment scene instead of starting a trial.
        if (GameData.missionAction != null)
        {
            CommonController.ConfirmBox(Data.GetLang(100043), GotoOngoingMission, null, false);
        }
        else
        {
            if (GameData.userInfo.bp < 5)
            {
                // Remaining purchases are BpBuyLimit minus bpBuyCount; the message appears when
                // none remain, or when one remains and bp is below 2. For example, with a limit of
                // 3 and 2 purchases made, bp 1 shows the message and bp 3 offers the purchase.
                if (MallGood.BpBuyLimit - GameData.userRecord.bpBuyCount <= 0 ||
                    (MallGood.BpBuyLimit - GameData.userRecord.bpBuyCount == 1 && GameData.userInfo.bp < 2))
                {
                    CommonController.MessageBox(
                        Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.当前没有足够的点数_13));
                }
                else
                {
                    var pkg = new OneClickBuyPackage(GoodType.gemToBp, 0, 5, 1, 10);
                    // The prompt is formatted with the package's gem price and three times its
                    // group; the callback refreshes the sim combat info and shows a success
                    // message.
                    CommonController.ConfirmBox(
                        string.Format(
                            Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.模拟作战点数不足是否需_81),
                            pkg.costBpGemPrice, 3*pkg.group), () =>
                            {
                                MissionSelectionSimCombatInfoController.instance.UpdateInfo();
                                CommonController.MessageBox(
                                    Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.购买成功_15));
                            }, pkg);
                }
            }
            else
            {
                // At 5 or more bp, the shared echelon panel opens in its defense-trial mode and
                // later returns the chosen teams through EnterDefenseTrial.
                _tBaseUIInstance<MissionSelectionController>.Instance.echelonSelectController.Init();
            }
        }
    }

    private void GotoOngoingMission()
    {
        GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo;
        CommonController.GotoScene("Deployment");
    }

    private DefenseTrialInfo GetTrialInfoById(int id)
    {
        return GameData.listDefenseTrialInfo.GetDataById(id);
    }

    /// <summary>
    /// Team ids are kept between EnterDefenseTrial and GotoDefenseTrial because the confirm box
    /// calls GotoDefenseTrial with no arguments.
    /// </summary>
    private int[] teams;

    public void EnterDefenseTrial(int[] teamIds)
    {
        teams = teamIds;
        // Four is the slot count the echelon panel uses in defense-trial mode; fewer teams asks
        // for confirmation first, while four starts at once.
        if (teams.Length < 4)
        {
            CommonController.ConfirmBox(
                Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.当前选择梯队数未满是否_82),
                RegisterDelegate("GotoDefenseTrial", false).Delegate_Void, null,
                false);
        }
        else
        {
            GotoDefenseTrial();
        }
    }

    private void GotoDefenseTrial()
    {
        // GameData is filled before GotoScene so these values are in place when the Battle scene
        // loads.
        GameData.defenseTrialAction.teamIds = teams;
        GameData.currentSelectedMissionInfo = Data.defenseTrialMissionInfo;
        CommonController.GotoScene("Battle");
    }
    #endregion
}
