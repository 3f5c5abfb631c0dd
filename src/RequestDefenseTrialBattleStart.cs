/*
 * Starts the next wave of a defense trial with the given team. Afterwards it advances both trial
 * ids, records the team and selects the defense trial mission info as the current mission.
 */
using UnityEngine;

public class RequestDefenseTrialBattleStart : tBaseRquest<RequestDefenseTrialBattleStart>
{
	private int battleTeamId;

	public RequestDefenseTrialBattleStart(int _battleTeamId)
	{
		this.battleTeamId = _battleTeamId;
	}

	protected override void HandleData(WWW www)
	{
		// The CheckONE result is not used, so the state updates below run whatever the reply
		// contains.
		ConnectionController.CheckONE(www.text);
		GameData.defenseTrialAction.currentTrialId++;
		GameData.defenseTrialAction.nextTrialId++;
		GameData.defenseTrialAction.battleTeamId = this.battleTeamId;
		GameData.currentSelectedMissionInfo = Data.defenseTrialMissionInfo;
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("team_id");
		this.writer.Write(this.battleTeamId);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.DefenseTrialBattleStart, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.进入下一波), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}
}
