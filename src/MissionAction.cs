/*
 * Holds the state of a mission in progress and rebuilds it from server JSON. The constructor looks
 * up the MissionInfo and Mission by id in GameData and reads the turn, action points, turn end
 * time and enemy death count. It also reads the boss HP, max HP and endless score when those keys
 * are present. Last, it either loads skill cooldowns from the last battle or clears them. The
 * queues hold pending enemy moves, spot captures and performance callbacks; they start empty, and
 * no method here fills them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using GF.Battle;

public class MissionAction
{
    public MissionInfo missionInfo;
    public Mission mission;
    public int turn;
    public int ap;
    public int turnEndTime;
    public int enemyDieNumber;
    public int bossHp;
    public int bossMaxHP;
    public int endlessScore;
    public Queue<EnemyMoveRecord> queueEnemyMove = new Queue<EnemyMoveRecord>();
    public List<SpotCaptureRecord> queueSpotSurroundCapture = new List<SpotCaptureRecord>();
    public List<SpotCaptureRecord> queueSpotTeamCapture = new List<SpotCaptureRecord>();
    public Queue<System.Action> queuePerformanceHandler = new Queue<System.Action>();

    public MissionAction()
    {
    }

    public MissionAction(JsonData jsonMissionAction)
    {
        //读记录:
        missionInfo = GameData.listMissionInfo.Find(mi => mi.id == Convert.ToInt32((string)jsonMissionAction["mission_id"]));
        // mission is null when GameData.listMission has no record for this mission.
        mission = GameData.listMission.Find(m => m.missionInfo.id == missionInfo.id);
        turn = Convert.ToInt32((string)jsonMissionAction["turn"]);
        ap = Convert.ToInt32((string)jsonMissionAction["ap"]);
        turnEndTime = Convert.ToInt32((string)jsonMissionAction["turn_end_time"]);
        enemyDieNumber = jsonMissionAction["enemydie_num"].Int;

        // These keys are optional; when one is absent, its field keeps the default 0.
        if (jsonMissionAction.Contains("boss_hp"))
            bossHp = Convert.ToInt32((string)jsonMissionAction["boss_hp"]);
        if (jsonMissionAction.Contains("boss_max_hp"))
            bossMaxHP = Convert.ToInt32((string)jsonMissionAction["boss_max_hp"]);
        if (jsonMissionAction.Contains("type5_score"))
            endlessScore = jsonMissionAction["type5_score"].Int;

        // Cooldowns are loaded only for a nonzero mission id that has last_battle_info; otherwise
        // SkillUtils.ClearSkillCD is called.
        if (missionInfo.id != 0 && jsonMissionAction.Contains("last_battle_info"))
        {
            SkillUtils.LoadSkillCDInfo((string)jsonMissionAction["last_battle_info"]);
        }
        else
            SkillUtils.ClearSkillCD();
    }
}
