/*
 * Picks and plays story scripts during a deployment by reacting to DeploymentController's static
 * events. Each event builds a script name from the selected mission's campaign and sub, a stage
 * code (-1 init, -2 finish, -3 per turn, -4 per map spot) and suffixes. PlayAVG then loads
 * "AVGTxt/" plus that name and hands it to AVGController. The init script waits for the above
 * panel to hide, the finish script is queued through AddAndPlayPerformance, and turn and spot
 * scripts play at once. Triggered spots are kept under the "PointAVG" player pref, which is
 * deleted when a mission finishes or is aborted.
 */
using UnityEngine;

public class AVGTrigger : MonoBehaviour
{
    private string scriptName;

    private void Awake()
    {
        DeploymentController.InitEvent += DeploymentController_InitEvent;
        DeploymentController.FinishMissionEvent += DeploymentController_FinishMissionEvent;
        DeploymentController.StartTurnEvent += DeploymentController_StartTurnEvent;
        DeploymentController.AVGPointTriggerEvent += DeploymentController_AVGPointTriggerEvent;

        DeploymentController.AbortMissionEvent += FinishCampaign;
        // FinishMissionEvent now has two handlers; delegates run in subscription order, so the
        // finish script is chosen before the spot record is cleared.
        DeploymentController.FinishMissionEvent += FinishCampaign;
    }

    private void FinishCampaign()
    {
        Data.DelKeyFromPlayerPref("PointAVG");
    }

    private void DeploymentController_SwitchAbovePanelEvent(bool show)
    {
        if (!show)
        {
            // When a mission action exists, playback is queued as a performance; otherwise it
            // starts directly.
            if (GameData.missionAction != null)
            {
                DeploymentController.Instance.AddAndPlayPerformance(PlayAVG);
            }
            else
            {
                PlayAVG();
            }
            // The handler removes itself, so each InstantiateAVG plays only once.
            DeploymentController.SwitchAbovePanelEvent -= DeploymentController_SwitchAbovePanelEvent;
        }
    }

    private void DeploymentController_FinishMissionEvent()
    {
        NDebug.Log("调用胜利剧情");
        DeploymentController.Instance.AddAndPlayPerformance(null);

        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation)
            return;

        // Only ranks above b get a script; this compares the enum's underlying values.
        if (GameData.missionResult.rank > MissionRank.b)
        {
            Mission currentMission = GameData.listMission.Find(m => m.missionInfo.id == GameData.currentSelectedMissionInfo.id);
            string scriptName = string.Empty;

            //说明是礼装关
            if (currentMission.missionInfo.campaign < 0)
            {
                // For example, campaign -2 and sub 3 give "-2-3-2", which gets "First" on the
                // first win and "End" when winCount equals the prize's bossHpBars. Wins in between
                // keep the bare name, and each Find must locate a prize entry or reading
                // bossHpBars throws.
                scriptName = currentMission.missionInfo.campaign + "-" + currentMission.missionInfo.sub + "-2";
                //第一场战斗则播放First,战斗完成则播放End
                if (currentMission.winCount == 1)
                    scriptName += "First";
                else if (currentMission.winCount == GameData.listMissionEventPrize.Find(p => p.missionId == currentMission.missionInfo.id).bossHpBars)
                    scriptName += "End";
                else if (currentMission.winCount > GameData.listMissionEventPrize.Find(p => p.missionId == currentMission.missionInfo.id).bossHpBars)
                {
                    // Past bossHpBars the script replays only with playReplay; otherwise the name
                    // is emptied.
                    if (ConfigData.playReplay)
                    {
                        scriptName += "First";
                    }
                    else
                    {
                        scriptName = string.Empty;
                    }
                }
            }
            else if (!currentMission.medal1 || ConfigData.playReplay)
            {
                // Normal missions get a name only while medal1 is unearned or replays are on.
                // Otherwise the name stays empty, and PlayAVG is still queued with it.
                scriptName = GameData.currentSelectedMissionInfo.campaign + "-" + GameData.currentSelectedMissionInfo.sub + "-2";
                if (GameData.currentSelectedMissionInfo.missionType == MissionType.Emergency)
                    scriptName += "E";
                else if (GameData.currentSelectedMissionInfo.missionType == MissionType.Night)
                    scriptName += "N";
            }

            this.scriptName = scriptName;

            DeploymentController.Instance.AddAndPlayPerformance(PlayAVG);
        }
    }

    private void DeploymentController_InitEvent()
    {
        // The init script is skipped whenever a mission action already exists.
        if (GameData.missionAction != null)
            return;

        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation)
            return;
        Mission currentMission = GameData.listMission.Find(m => m.missionInfo.id == GameData.currentSelectedMissionInfo.id);

        ScriptName(currentMission, "-1");
    }

    private void DeploymentController_StartTurnEvent()
    {
        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation)
            return;

        Mission currentMission = GameData.missionAction.mission;

        // turn is zero-based, so turn 0 with campaign 3 and sub 4 on an Emergency mission gives
        // "3-4-3ERound1".
        ScriptName(currentMission, "-3", "Round" + (GameData.missionAction.turn + 1));
    }

    private void DeploymentController_AVGPointTriggerEvent(int spotId)
    {
        //如果第一次到这个点  则加上这个点的tag
        if (!Data.GetPlayerPrefStringsExists("PointAVG", spotId.ToString()))
        {
            // The spot is recorded before the simulation check, so simulations also mark spots as
            // seen.
            Data.SetPlayerPrefStrings("PointAVG", spotId.ToString());

            if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation)
                return;
            Mission currentMission = GameData.missionAction.mission;

            // On a Quest mission, "3-4-4" plus "-Point7" for spot 7 gives "3-4-4-Point7".
            ScriptName(currentMission, "-4", "-" + "Point" + spotId);
        }
    }

    private void InstantiateAVG(string AVGTxtId)
    {
        scriptName = AVGTxtId;

        // Playback waits until SwitchAbovePanelEvent reports the panel hidden.
        DeploymentController.SwitchAbovePanelEvent += DeploymentController_SwitchAbovePanelEvent;
    }

    //生成AVG界面
    private void PlayAVG()
    {
        TextAsset scriptTextAsset = ResManager.GetObjectByPath("AVGTxt/" + scriptName) as TextAsset;
        // A missing script raises the performance-end event only when GameData.missionResult is
        // set; otherwise nothing happens.
        if (scriptTextAsset == null)
        {
            if (GameData.missionResult != null)
                DeploymentController.TriggerPlayPerformanceEndEvent();
            return;
        }
        // worldPositionStays false keeps the controller's local layout under the main canvas.
        AVGController.Instance.transform.SetParent(CommonController.MainCanvas.transform, false);
        AVGController.Instance.InitializeData(scriptTextAsset);
    }

    //当剧情存在时，任务场且任务当前没完成时正常播放，探索任务第二关如果已完成A评价也播放剧情，探索任务选关的时候检擦战线情况，其他情况不过剧情直接退出
    private bool CheckCurrentMissionExistsAVG(int campaignId, int subId, bool isEmergencyMission)
    {
        MissionType missionType = isEmergencyMission ? MissionType.Emergency : MissionType.Quest;
        Mission currentMission = GameData.listMission.Find(m => m.missionInfo.id == GameData.currentSelectedMissionInfo.id);
        // True only when the current mission matches the campaign, the sub and the type (Emergency
        // when the flag is set, otherwise Quest), and medal1 is unearned or replay is on.
        return currentMission.missionInfo.campaign == campaignId && currentMission.missionInfo.sub == subId && currentMission.missionInfo.missionType == missionType && (!currentMission.medal1 || ConfigData.playReplay);
    }

    private string ScriptCampaignSub(string id)
    {
        // For example, campaign 5 and sub 2 with id "-1" on a Night mission give "5-2-1N"; E or N
        // always comes before any end text.
        string scriptName = GameData.currentSelectedMissionInfo.campaign + "-" + GameData.currentSelectedMissionInfo.sub + id;

        if (GameData.currentSelectedMissionInfo.missionType == MissionType.Emergency)
            scriptName += "E";
        else if (GameData.currentSelectedMissionInfo.missionType == MissionType.Night)
            scriptName += "N";

        return scriptName;
    }

    private void ScriptEndName(string id, string end = null)
    {
        string scriptName = ScriptCampaignSub(id);
        if (end != null)
            scriptName += end;
        // Only the init stage waits for the panel; other stages play at once.
        if (id == "-1")
        {
            InstantiateAVG(scriptName);
            return;
        }
        this.scriptName = scriptName;
        PlayAVG();
    }

    private void ScriptName(Mission currentMission, string id, string end = null)
    {
        // Event missions (negative campaign) play stage scripts only before their first win or
        // with playReplay; other missions play them while medal1 is unearned or with playReplay.
        if (currentMission.missionInfo.campaign < 0)
        {
            if (currentMission.winCount == 0 || ConfigData.playReplay)
                ScriptEndName(id, end);
        }
        else if (!currentMission.medal1 || ConfigData.playReplay)
        {
            ScriptEndName(id, end);
        }
    }
}
