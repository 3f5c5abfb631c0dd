/*
 * Each constructed row adds itself to GameData.dictTeamIdEnemyTeamInfo under its team id, so
 * building all rows groups enemies per team. It also looks up its EnemyTeamInfo, which means
 * listEnemyTeamInfo must be loaded first. A missing team is only logged, and enemyTeamInfo stays
 * null.
 */
using LitJson;
using System.Collections.Generic;

public class EnemyInTeamInfo : tBaseData
{
	public int id;

	public int teamId;

	public int enemyTypeId;

	public int level;

	public EnemyTeamInfo enemyTeamInfo;

	public int number;

	public int x;

	public int y;

	public bool isAdvance;

	public EnemyInTeamInfo(LitJson.JsonData jsonEnemyWithSpotInfo)
	{
		this.id = jsonEnemyWithSpotInfo["id"].Int;
		this.teamId = jsonEnemyWithSpotInfo["enemy_team_id"].Int;
		// The first row seen for a team creates that team's list, and later rows append to it.
		if (!GameData.dictTeamIdEnemyTeamInfo.ContainsKey(this.teamId))
		{
			GameData.dictTeamIdEnemyTeamInfo.Add(this.teamId, new List<EnemyInTeamInfo>());
		}
		GameData.dictTeamIdEnemyTeamInfo[this.teamId].Add(this);
		this.enemyTypeId = jsonEnemyWithSpotInfo["enemy_character_type_id"].Int;
		this.level = jsonEnemyWithSpotInfo["level"].Int;
		this.number = jsonEnemyWithSpotInfo["number"].Int;
		this.x = jsonEnemyWithSpotInfo["coordinator_x"].Int;
		this.y = jsonEnemyWithSpotInfo["coordinator_y"].Int;
		this.isAdvance = jsonEnemyWithSpotInfo["is_advance"].Bool;
		this.enemyTeamInfo = GameData.listEnemyTeamInfo.GetDataById(this.teamId);
		if (this.enemyTeamInfo == null)
		{
			NDebug.Log("找不到敌人组队信息:" + this.teamId);
		}
	}

	/// <summary>
	/// Returns the enemy type id rather than the row id, so rows that use the same type report the
	/// same ID.
	/// </summary>
	public long GetID()
	{
		return (long)this.enemyTypeId;
	}
}
