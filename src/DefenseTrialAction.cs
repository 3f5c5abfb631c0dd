/*
 * Tracks a player's progress through a layered trial: the highest layer the server has recorded,
 * the layer play restarts from, the layer last fought and the layer to fight next, plus the teams
 * taking part and the team now fighting. The constructor builds this state from two JSON objects,
 * and either may be null. engagedSpot pairs the fighting team with the enemy team configured for
 * currentTrialId. EndTrialUpdateTopScore folds the progress into topTrialId and resets the run.
 * The life and DPS methods copy server results onto the guns of GameData.dictTeam for each id in
 * teamIds, so they need teamIds to be set, which happens only when a battle is in progress.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class DefenseTrialAction
{
    //服务器上的战场极限层数
    public int topTrialId;

    public int executeCount;

    public int startTrialId;

    //当前最高通关层数
    public int currentTrialId;
    //当前正在通关的层数
    public int nextTrialId;
    
    //战斗的队伍ID
    public int[] teamIds;

    //正在通关的战场战斗队伍ID
    public int battleTeamId;

    public MissionInfo defenseTrialAction;
    public SpotAction defenseTrialSpot;

    //龙虎战场使用
    public Dictionary<long, int> dictDPS;

    public DefenseTrialAction(JsonData jsonExercise, JsonData jsonInfo)
    {
        if (jsonInfo == null)
        {
            // With no record from the server, play starts at layer 1 with no progress.
            topTrialId = 0;
            executeCount = 0;
            startTrialId = 1;
        }
        else
        {
            executeCount = jsonInfo["counter"].Int;
            topTrialId = jsonInfo["max_trial"].Int;

            // Restart layer is one past what GetDefenseTrialPreviousCheckPoint returns for the top
            // layer; if it returns 15, play starts at 16.
            startTrialId = Data.GetDefenseTrialPreviousCheckPoint(topTrialId) + 1;
        }
 
        //没有正在进行的战斗
        if (jsonExercise == null || jsonExercise["trial_id"].Int == 0)
        {
            nextTrialId = startTrialId;
            // currentTrialId stays one below nextTrialId, so with start 1 it is 0 and nextTrialId
            // is 1.
            currentTrialId = nextTrialId - 1;
            teamIds = null;
            battleTeamId = 0;          
        }
        else//有正常进行的战斗
        {
            // team_ids is a comma-separated list of integers, for example "3,5" gives {3, 5}; any
            // entry int.Parse cannot read throws FormatException.
            string temp = jsonExercise["team_ids"].String;
            
            string[] a = temp.Split(',');
            teamIds = new int[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                teamIds[i] = int.Parse(a[i]);
            }

            battleTeamId = jsonExercise["battle_team"].Int;

            //记录没有被战斗的层数
            if (battleTeamId == 0)
            {
                nextTrialId = jsonExercise["trial_id"].Int;
                // The layer has not been fought yet; Max keeps currentTrialId from falling below
                // startTrialId, so trial_id 16 with start 16 gives current 16 rather than 15.
                currentTrialId = Mathf.Max(nextTrialId - 1, startTrialId);
            }
            //记录进行过战斗的层数
            else
            {
                currentTrialId = jsonExercise["trial_id"].Int;
                // The layer has been fought, so it becomes current and the next one follows it.
                nextTrialId = currentTrialId + 1;

            }
        }      
    }

    /// <summary>
    /// 当前可挑战的战场信息
    /// </summary>
    public SpotAction engagedSpot
    {
        get
        {
            // No team is fighting, so there is no spot to return.
            if (battleTeamId == 0) return null;

            return new SpotAction()
            {
                friendlyTeamId = battleTeamId,
                enemyTeamId = GameData.listDefenseTrialInfo.GetDataById(currentTrialId).enemyTeamInfoId,
            };
        }
    }
    /// <summary>
    /// 日常事件/龙虎战场结束时调用
    /// </summary>
    public void EndTrialUpdateTopScore()
    {
        // topTrialId only ever rises and takes currentTrialId minus one; current 20 with top 18
        // gives 19, while current 15 leaves it at 18.
        topTrialId = Mathf.Max(topTrialId, currentTrialId-1);

        startTrialId = Data.GetDefenseTrialPreviousCheckPoint(topTrialId) + 1;

        // Resets to the same shape as the constructor's no-battle branch, one below the new start
        // layer.
        currentTrialId = startTrialId - 1;
		nextTrialId = startTrialId;

		teamIds = null;
        battleTeamId = 0;

        // Also clears the global mission selection and the mission in progress.
        GameData.currentSelectedMissionInfo = null;
        GameData.missionAction = null;
    }

	/// <summary>
	/// 挑战成功设置队伍血量为最大血量
	/// </summary>
	public void RecoveryToMaxLife()
	{
		// Teams missing from GameData.dictTeam are skipped; teamIds must not be null.
		for (int t = 0; t < teamIds.Length; t++)
		{
			int teamId = teamIds[t];
			
			if (GameData.dictTeam.ContainsKey(teamId))
			{
				for (int g = 0, glen = GameData.dictTeam[teamId].Count; g < glen; ++g)
				{
					var gun = GameData.dictTeam[teamId][g];					
					gun.life = gun.maxLife;
				}
			}
		}
	}

	public void ReturnLife(JsonData jsonRealLife)
	{
		for (int t = 0; t < teamIds.Length; t++)
		{
			int teamId = teamIds[t];
			
			if (GameData.dictTeam.ContainsKey(teamId))
			{
                for (int g = 0, glen = GameData.dictTeam[teamId].Count; g < glen; ++g)
				{
					var gun = GameData.dictTeam[teamId][g];
					// Guns whose id has no key in the JSON keep their current life.
					if (jsonRealLife.Contains(gun.id.ToString()))
						gun.life = jsonRealLife[gun.id.ToString()].Int;
				}
			}
		}
		

	}

	public void UpdateDPS(JsonData jsonDPS)
    {
		// Rebuilt on each call, so earlier values are dropped; Add throws if the same gun id turns
		// up twice across the listed teams.
		dictDPS = new Dictionary<long,int>();

        for (int t = 0; t < teamIds.Length; t++)
        {
            int teamId = teamIds[t];

            if (GameData.dictTeam.ContainsKey(teamId))
            {
                for (int g = 0, glen = GameData.dictTeam[teamId].Count; g < glen; ++g)
                {
                    var gun = GameData.dictTeam[teamId][g];

                    if (jsonDPS.Contains(gun.id.ToString()))
                        dictDPS.Add(gun.id,jsonDPS[gun.id.ToString()].Int);
                }
            }
        }

    }
}
