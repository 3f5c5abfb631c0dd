using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay of the deployment map: the start, end-turn, abort and return buttons that raise
/// DeploymentController's events, the turn, action point, echelon and score readouts, the battle
/// message log, the panel that blocks input while a performance plays, and the holders the
/// floating spot and team panels are placed under.
/// </summary>
public class DeploymentUIController : _tBaseUIInstance<DeploymentUIController>
{
    /// <summary>
    /// Lines added while no map is open (the battle scene reports its result here); the map shows
    /// them when it is back (PlayBattleMessage).
    /// </summary>
    public static List<string> playMessages = new List<string>();

    /// <summary>
    /// The message log of the running mission. It outlives the scene, so the log survives the
    /// battles of a mission, and is cleared when a new mission starts.
    /// </summary>
    private static List<BattleMessage> listMessage = new List<BattleMessage>();

    public Transform holderSpotInfo { get { return uiHolder.GetUIElement<Transform>("SpotInfoHolder"); } }
    public Transform holderTeamInfo { get { return uiHolder.GetUIElement<Transform>("TeamInfoHolder"); } }

    ExButton btnStart { get { return uiHolder.GetUIElement<ExButton>("Bottom/StartButton"); } }
    ExButton btnEndTurn { get { return uiHolder.GetUIElement<ExButton>("Bottom/EndTurnButton"); } }
    ExButton btnAbort { get { return uiHolder.GetUIElement<ExButton>("Top/AbortButton"); } }
    ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("Top/ReturnButton"); } }
    ExButton btnExplain { get { return uiHolder.GetUIElement<ExButton>("Top/ExplainButton"); } }

    GameObject goTurn { get { return uiHolder.GetUIElement<GameObject>("Top/Turn"); } }
    Text textTurn { get { return uiHolder.GetUIElement<Text>("Top/Turn/Text"); } }
    GameObject goAp { get { return uiHolder.GetUIElement<GameObject>("Top/AP"); } }
    Text textAp { get { return uiHolder.GetUIElement<Text>("Top/AP/Text"); } }
    Text textTeamCount { get { return uiHolder.GetUIElement<Text>("Top/TeamCount/Text"); } }
    GameObject goScore { get { return uiHolder.GetUIElement<GameObject>("Top/Score"); } }
    Text textScore { get { return uiHolder.GetUIElement<Text>("Top/Score/Text"); } }

    GameObject goAbovePanel { get { return uiHolder.GetUIElement<GameObject>("AbovePanel"); } }

    Text textMessage { get { return uiHolder.GetUIElement<Text>("Message/Text"); } }
    Transform holderMessage { get { return uiHolder.GetUIElement<Transform>("Message/List"); } }

    DeploymentAbortMissionController abortMission { get { return uiHolder.GetUIElement<DeploymentAbortMissionController>("AbortMission"); } }
    ExButton btnAbortConfirm { get { return uiHolder.GetUIElement<ExButton>("AbortMission/ConfirmButton"); } }

    protected override void InitUIElements()
    {
        btnStart.AddOnClick(OnClickButton, "start", AudioUI.UI_confirm);
        btnEndTurn.AddOnClick(OnClickButton, "endTurn", AudioUI.UI_confirm);
        btnAbort.AddOnClick(OnClickButton, "abort", AudioUI.UI_default);
        btnReturn.AddOnClick(OnClickButton, "return", AudioUI.UI_cancel);
        btnExplain.AddOnClick(OnClickButton, "explainMenu", AudioUI.UI_default);
        btnAbortConfirm.AddOnClick(OnClickButton, "abortConfirm", AudioUI.UI_confirm);
        abortMission.gameObject.SetActive(false);

        DeploymentController.RefreshUIEvent += RefreshUI;
        DeploymentController.RefreshBattleMessageEvent += AddBattleMessage;
        DeploymentController.SwitchAbovePanelEvent += SwitchAbovePanel;
        DeploymentController.StartMissionSuccessEvent += OnStartMissionSuccess;
        DeploymentController.PlayTurnAnimationEvent += OnPlayTurnAnimation;
        DeploymentController.CreateTeamEvent += OnCreateTeam;
        DeploymentController.WithdrawTeamEvent += OnWithdrawTeam;
        DeploymentController.MoveTeamEvent += OnMoveTeam;
        DeploymentController.FinishMissionEvent += OnFinishMission;
    }

    /// <summary>
    /// The events are static; DeploymentController clears them when it goes, this removes only
    /// this panel's handlers in case it goes first.
    /// </summary>
    public override void OnDestroy()
    {
        DeploymentController.RefreshUIEvent -= RefreshUI;
        DeploymentController.RefreshBattleMessageEvent -= AddBattleMessage;
        DeploymentController.SwitchAbovePanelEvent -= SwitchAbovePanel;
        DeploymentController.StartMissionSuccessEvent -= OnStartMissionSuccess;
        DeploymentController.PlayTurnAnimationEvent -= OnPlayTurnAnimation;
        DeploymentController.CreateTeamEvent -= OnCreateTeam;
        DeploymentController.WithdrawTeamEvent -= OnWithdrawTeam;
        DeploymentController.MoveTeamEvent -= OnMoveTeam;
        DeploymentController.FinishMissionEvent -= OnFinishMission;
        base.OnDestroy();
    }

    private void Start()
    {
        goAbovePanel.SetActive(DeploymentController.playAniming);
        // The log of the running mission is shown again after a battle scene.
        foreach (BattleMessage message in listMessage)
        {
            CreateMessageItem(message);
        }
        RefreshUI();
    }

    /// <summary>
    /// The buttons' handler, also called by name (the night map opens "explainMenu" when its
    /// mission starts). "start" and "endTurn" raise DeploymentController's start-mission and
    /// end-turn events; "abort" opens the abort panel, whose confirm raises the abort event;
    /// "return" leaves the map, the mission going on; "explainMenu" opens the mission explanation.
    /// </summary>
    public void OnClickButton(string button)
    {
        switch (button)
        {
            case "start":
                if (!DeploymentController.isDeplyment)
                {
                    return;
                }
                // A mission starts with at least one echelon on the map.
                if (!DeploymentController.Instance.listSpot.Exists(spot => spot.currentTeam is DeploymentFriendlyTeamController))
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.必须至少部署一支小队_96));
                    return;
                }
                DeploymentController.TriggerStartMissionEvent();
                break;
            case "endTurn":
                // Only the player's own turn can be ended, and not while a performance plays.
                if (DeploymentController.isDeplyment || GameData.missionAction == null
                    || DeploymentController.currentTurnBelong != Belong.friendly || DeploymentController.playAniming)
                {
                    return;
                }
                DeploymentController.TriggerEndTurnEvent();
                break;
            case "abort":
                if (GameData.missionAction == null)
                {
                    return;
                }
                abortMission.gameObject.SetActive(true);
                break;
            case "abortConfirm":
                abortMission.gameObject.SetActive(false);
                DeploymentController.TriggerAbortMissionEvent();
                break;
            case "return":
                ReturnToMissionSelection();
                break;
            case "explainMenu":
                DeploymentCampaignExplain explain = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/CampaignExplain", ".prefab") as GameObject).GetComponent<DeploymentCampaignExplain>();
                explain.transform.SetParent(transform, false);
                explain.Init();
                break;
            default:
                NDebug.LogError("DeploymentUIController: unknown button " + button);
                break;
        }
    }

    /// <summary>
    /// Back to where the mission was chosen: the special operations map for its campaigns, the
    /// simulation tab for simulations, the mission list otherwise.
    /// </summary>
    private void ReturnToMissionSelection()
    {
        MissionInfo missionInfo = GameData.currentSelectedMissionInfo;
        if (SpecialOPSController.ContainCampaigns.Contains(missionInfo.campaign))
        {
            CommonController.GotoScene("SpecialOPS");
        }
        else if (missionInfo.missionType == MissionType.simulation)
        {
            CommonController.GotoScene("MissionSelection", 2, missionInfo.duplicateType);
        }
        else
        {
            CommonController.GotoScene("MissionSelection");
        }
    }

    /// <summary>
    /// Deployment shows the start button, a running mission the end-turn and abort buttons, its
    /// turn (over the turn limit, if any), action points, echelons on the map (over the limit, if
    /// any) and, in endless mode, the score.
    /// </summary>
    private void RefreshUI()
    {
        bool deploying = DeploymentController.isDeplyment || GameData.missionAction == null;
        btnStart.gameObject.SetActive(deploying);
        btnEndTurn.gameObject.SetActive(!deploying);
        btnAbort.gameObject.SetActive(!deploying);

        MissionInfo missionInfo = GameData.currentSelectedMissionInfo;
        MissionAction missionAction = GameData.missionAction;
        goTurn.SetActive(!deploying);
        goAp.SetActive(!deploying);
        if (!deploying)
        {
            textTurn.text = missionAction.turn.ToString() + (missionInfo.turnLimit > 0 ? "/" + missionInfo.turnLimit : string.Empty);
            textAp.text = missionAction.ap.ToString();
        }

        int teamCount = 0;
        if (DeploymentController.Instance != null)
        {
            teamCount = DeploymentController.Instance.listSpot.FindAll(spot => spot.currentTeam is DeploymentFriendlyTeamController).Count;
        }
        textTeamCount.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.已部署梯队数_117) + teamCount + (missionInfo.limitTeam > 0 ? "/" + missionInfo.limitTeam : string.Empty);

        bool endless = missionInfo.missionWinType == MissionWinType.endlessmode && missionAction != null;
        goScore.SetActive(endless);
        if (endless)
        {
            textScore.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.积分_106) + missionAction.endlessScore;
        }
    }

    /// <summary>
    /// Logs a line with the time it happened. With once, a line equal to the last one is not
    /// logged again, so a message raised for each of several spots shows once.
    /// </summary>
    private void AddBattleMessage(string message, bool once)
    {
        if (once && listMessage.Count > 0 && listMessage[listMessage.Count - 1].text == message)
        {
            return;
        }
        BattleMessage battleMessage = new BattleMessage();
        battleMessage.time = GameData.GetCurrentTimeStamp();
        battleMessage.text = message;
        listMessage.Add(battleMessage);

        // The setting hides the running line, the log keeps everything.
        textMessage.gameObject.SetActive(ConfigData.showBattleMessage);
        textMessage.text = message;
        CreateMessageItem(battleMessage);
    }

    /// <summary>
    /// Newest line on top.
    /// </summary>
    private void CreateMessageItem(BattleMessage battleMessage)
    {
        DeploymentMessageItem item = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentMessageItem", ".prefab") as GameObject).GetComponent<DeploymentMessageItem>();
        item.transform.SetParent(holderMessage, false);
        item.transform.SetAsFirstSibling();
        item.InitData(battleMessage);
    }

    /// <summary>
    /// A line for the map. Without a map open (in the battle scene) it waits in playMessages.
    /// </summary>
    public static void AddMessage(string message)
    {
        if (Instance != null)
        {
            Instance.AddBattleMessage(message, false);
        }
        else
        {
            playMessages.Add(message);
        }
    }

    /// <summary>
    /// Logs the lines that came in while the map was closed, in the order they came.
    /// </summary>
    public void PlayBattleMessage()
    {
        foreach (string message in playMessages)
        {
            AddBattleMessage(message, false);
        }
        playMessages.Clear();
    }

    private void SwitchAbovePanel(bool show)
    {
        goAbovePanel.SetActive(show);
    }

    private void OnStartMissionSuccess()
    {
        listMessage.Clear();
        for (int i = holderMessage.childCount - 1; i >= 0; i--)
        {
            Destroy(holderMessage.GetChild(i).gameObject);
        }
        RefreshUI();
    }

    private void OnPlayTurnAnimation()
    {
        if (DeploymentController.currentTurnBelong == Belong.friendly)
        {
            AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.进入我方行动回合_29), false);
        }
        else
        {
            AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.进入敌方行动回合_46), false);
        }
    }

    /// <summary>
    /// A team the player puts on the map: deployed before the mission, a reinforcement during it.
    /// Team id 0 takes a team off during deployment.
    /// </summary>
    private void OnCreateTeam(DeploymentSpotController spot, int teamId, Belong belong, bool grow)
    {
        if (belong != Belong.friendly || teamId == 0)
        {
            return;
        }
        if (DeploymentController.isDeplyment)
        {
            AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.我方梯队进行战略部署_88), false);
        }
        else
        {
            AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.我方梯队进行战略增援_94), false);
        }
    }

    private void OnWithdrawTeam(int teamId)
    {
        AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.我方梯队进行战略撤离_38), false);
    }

    private void OnMoveTeam()
    {
        AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.我方梯队进行战略位移_41), false);
    }

    /// <summary>
    /// A rank above B (or any end of an endless mission) is a success, as the settlement counts it.
    /// </summary>
    private void OnFinishMission()
    {
        if (GameData.missionResult == null)
        {
            return;
        }
        if (GameData.missionResult.rank > Rank.B || GameData.currentSelectedMissionInfo.missionWinType == MissionWinType.endlessmode)
        {
            AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.我方梯队达成战略目的任_31), false);
        }
        else
        {
            AddBattleMessage(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.我方梯队未达成战略目的_30), false);
        }
    }
}
