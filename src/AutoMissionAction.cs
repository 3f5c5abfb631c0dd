/*
 * Tracks one running auto mission: its info, the ids of the teams sent and the end time as a
 * timestamp. Both constructors schedule a local notification for the end, keyed by the mission id
 * so that CancelLocalNotification can remove it. Finishing posts the mission id to the server. The
 * reply handler applies user and gun experience, adds new guns and equipment, shows the settlement
 * screen and clears GameData.autoMissionAction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using LitJson;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoMissionAction {
    public AutoMissionInfo info;

    public List<int> listTeamId;
    public int endTime;

    /// <summary>
    /// Starts a mission locally. The team ids come from the selected character labels in their
    /// order, and the mission ends duration seconds from now.
    /// </summary>
    public AutoMissionAction(AutoMissionInfo autoMissionInfo, List<MissionSelectionAutoMissionCharacterLableController> listCharacter) {
        info = autoMissionInfo;
        listTeamId = new List<int>();
        foreach (MissionSelectionAutoMissionCharacterLableController mms in listCharacter) {
            listTeamId.Add(mms.currentTeamId);
        }
        endTime = info.duration + GameData.GetCurrentTimeStamp();
        ScheduleLocalNotification();
    }

    /// <summary>
    /// Restores a running mission from server JSON. info is looked up by auto_mission_id and stays
    /// null if no loaded AutoMissionInfo has that id. team_ids is a comma list, so "3,5" gives [3,
    /// 5].
    /// </summary>
    public AutoMissionAction(JsonData jsonMissionAction) {
        info = GameData.listAutoMissionInfo.Find(mi => mi.missionId == jsonMissionAction["auto_mission_id"].Int);
        string[] strTemp = jsonMissionAction["team_ids"].String.Split(new string[] { "," }, StringSplitOptions.None);
        listTeamId = new List<int>();
        for (int i = 0; i < strTemp.Length; ++i) {
            listTeamId.Add(Convert.ToInt32(strTemp[i]));
        }
        endTime = jsonMissionAction["end_time"].Int;
        ScheduleLocalNotification();
    }


    /// <summary>
    /// The delay is the seconds left, endTime minus now. The title names the mission whose id
    /// matches info.missionId.
    /// </summary>
    public void ScheduleLocalNotification() {
        NotificationController.ScheduleLocalNotification(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.自律作战) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.行动结束) + "！", GameData.listMissionInfo.Find(m => m.id == info.missionId).ToString()), endTime - GameData.GetCurrentTimeStamp(), NotificationController.NotifiType.autoMission, info.missionId);
    }

    public void CancelLocalNotification() {
        NotificationController.CancelLocalNotification(NotificationController.NotifiType.autoMission, info.missionId);
    }

    /// <summary>
    /// The request body carries the id of GameData.autoMissionAction, not of this instance. The
    /// optional handler is kept so it can be passed to the settlement screen.
    /// </summary>
    public void RequestFinishAutoMission(Action handler = null) {
        this.handler = handler;
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("auto_mission_id");
        jw.Write(GameData.autoMissionAction.info.missionId);
        jw.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.FinishAutoMission, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.结束自律作战), sb, RequestFinishAutoMissionHandler);
    }

    private Action handler;
    private void RequestFinishAutoMissionHandler(WWW www) {
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        CancelLocalNotification();
        int userExp = jsonData["add_user_exp"].Int;
        GameData.userInfo.Exp += userExp;
        JsonData jsonAddGuns = null;
        JsonData jsonAddEquips = null;
        if (jsonData.Contains("add_gun"))
            jsonAddGuns = jsonData["add_gun"];

        if (jsonData.Contains("add_equip"))
            jsonAddEquips = jsonData["add_equip"];

        // gun_exp and gun_life are written as absolute values that replace the old ones, not added
        // to them.
        JsonData jsonAddGunExp = jsonData["add_gun_exp"];
        for (int i = 0; i < jsonAddGunExp.Count; ++i) {
            Gun g = GameData.listGun.Find(gun => gun.id == jsonAddGunExp[i]["gun_with_user_id"].Long);
            g.experience = jsonAddGunExp[i]["gun_exp"].Int;
            g.life = jsonAddGunExp[i]["gun_life"].Int;
        }

        GameData.SetGunStatusToNormal(GameData.autoMissionAction.listTeamId);
        CommonCombatSettlementController twfc = GameObject.Instantiate((GameObject)Resources.Load("UICombatSimulationSettlement")).GetComponent<CommonCombatSettlementController>();
        if (null != jsonAddGuns) {
            for (int i = 0; i < jsonAddGuns.Count; ++i) {
                // Each new gun is both stored in GameData.listGun and queued for display on the
                // settlement screen.
                Gun gun = new ExGun(jsonAddGuns[i]["gun_with_user_id"].Long, jsonAddGuns[i]["gun_id"].Int);
                GameData.listGun.Add(gun);
                twfc.queueGun.Enqueue(gun);

            }
        }

        if (null != jsonAddEquips) {
            for (int i = 0; i < jsonAddEquips.Count; ++i) {
                Equip equip = new Equip(jsonAddEquips[i]);
                GameData.listEquip.Add(equip);
                twfc.queueEquip.Enqueue(equip);
            }
        }

        twfc.gameObject.SetActive(true);
        twfc.transform.SetParent(CommonController.MainCanvas.transform, false);
        twfc.SetRank(Rank.S, false);
        twfc.SetAutoMission();
        twfc.SetBattleExpNum(GameData.autoMissionAction.info.experience);
        // This is integer division: experience 300 with teamCount 4 gives 300 * 10 / 4 = 750.
        twfc.SetBaseExpNum(GameData.autoMissionAction.info.experience * 10 / GameData.autoMissionAction.info.teamCount);
        twfc.SetMissonName(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.自律作战) + " - " + GameData.listMissionInfo.Find(mis => mis.id == GameData.autoMissionAction.info.missionId).name);
        twfc.SetPlayerLevel(GameData.userInfo.level);
        twfc.SetPlayerName(GameData.userInfo.name);
        twfc.handle = handler;
        twfc.isAutoMission = true;
        // This is cleared last because every earlier step reads the mission through this field.
        GameData.autoMissionAction = null;
    }

}
