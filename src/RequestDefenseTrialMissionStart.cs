/*
 * Opens a defense trial run. Request sends every trial team id joined by commas, plus the battle
 * team. When the reply carries trial_id, HandleData resets the run state in GameData around that
 * id, creates a fresh MissionAction for the defense trial mission and charges bp.
 */
using LitJson;
using System;
using System.Text;
using UnityEngine;

public class RequestDefenseTrialMissionStart : tBaseRquest<RequestDefenseTrialMissionStart>
{
	private int battleTeamId;

	public RequestDefenseTrialMissionStart(int _battleTeamId)
	{
		this.battleTeamId = _battleTeamId;
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		// Without trial_id in the reply, no local state changes.
		if (jsonData.Contains("trial_id"))
		{
			GameData.defenseTrialAction.battleTeamId = this.battleTeamId;
			int num = jsonData["trial_id"].Int;
			GameData.defenseTrialAction.RecoveryToMaxLife();
			GameData.defenseTrialAction.startTrialId = num;
			GameData.defenseTrialAction.currentTrialId = num;
			// The three ids are aligned to the server's trial_id, with the next id one ahead; for
			// example, trial_id 7 gives start 7, current 7 and next 8.
			GameData.defenseTrialAction.nextTrialId = num + 1;
			GameData.defenseTrialAction.executeCount = GameData.defenseTrialAction.executeCount + 1;
			GameData.currentSelectedMissionInfo = Data.defenseTrialMissionInfo;
			GameData.missionAction = new MissionAction();
			GameData.missionAction.missionInfo = GameData.currentSelectedMissionInfo;
			// bp is reduced locally by a fixed 5 for each run started.
			GameData.userInfo.bp -= 5;
		}
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("team_ids");
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < GameData.defenseTrialAction.teamIds.Length; i++)
		{
			stringBuilder.Append(GameData.defenseTrialAction.teamIds[i]);
			// A comma follows every id except the last; for example, ids 1, 3 and 4 become
			// "1,3,4".
			if (i < GameData.defenseTrialAction.teamIds.Length - 1)
			{
				stringBuilder.Append(",");
			}
		}
		this.writer.Write(stringBuilder.ToString());
		this.writer.WritePropertyName("battle_team");
		this.writer.Write(this.battleTeamId);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.DefenseTrialMissionStart, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.开始防御演习), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}
}
