/*
 * Reports the end of one defense trial wave. Request sends the win flag and each team gun's
 * remaining life and damage dealt, plus the summed gun point value under skill_cd. HandleData
 * decides from the reply whether the whole trial has ended. Only in that case does it build
 * listReward, sync gun state and, on a win, advance the trial ids, so callers check isTrialEnd
 * before reading listReward.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestDefenseTrialBattleFinish : tBaseRquest<RequestDefenseTrialBattleFinish>
{
	private int battleTeamId;

	private bool isWin;

	public int voucher;

	public List<Package> listReward;

	public bool isTrialEnd;

	public RequestDefenseTrialBattleFinish(int _battleTeamId, bool _isWin = true)
	{
		this.battleTeamId = _battleTeamId;
		this.isWin = _isWin;
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		// A loss always ends the trial. A win ends it only when the reply is an object holding
		// guns_real_life or reward_voucher; for example, a win whose reply is an array gives false
		// twice and returns early.
		bool flag = (!this.isWin ? true : !jsonData.IsArray && jsonData.Contains("guns_real_life"));
		this.isTrialEnd = (flag ? true : (jsonData.IsArray ? false : jsonData.Contains("reward_voucher")));
		if (!this.isTrialEnd)
		{
			return;
		}
		// listReward is assigned only past the early return, so it stays unset when the trial
		// continues.
		this.listReward = new List<Package>();
		if (jsonData.Contains("reward_voucher"))
		{
			this.voucher = jsonData["reward_voucher"].Int;
			if (this.voucher > 0)
			{
				ItemPackage itemPackage = new ItemPackage(new string[] { "44", this.voucher.ToString() });
				Package package = new Package();
				package.listItemPackage.Add(itemPackage);
				package.GetPackage("DefenseTrial", null);
				this.listReward.Add(package);
			}
		}
		if (jsonData.Contains("prize"))
		{
			JsonData item = jsonData["prize"];
			for (int i = 0; i < item.Count; i++)
			{
				JsonData jsonDatum = item[i];
				Package dataById = GameData.listPrize.GetDataById(jsonDatum["id"].Int);
				dataById.jsonData = jsonDatum;
				dataById.GetPackage("DefenseTrial", null);
				this.listReward.Add(dataById);
			}
		}
		if (jsonData.Contains("guns_real_life") && jsonData.Contains("guns_dps"))
		{
			GameData.defenseTrialAction.ReturnLife(jsonData["guns_real_life"]);
			GameData.defenseTrialAction.UpdateDPS(jsonData["guns_dps"]);
		}
		// After a lost final wave the trial ids stay where they are.
		if (this.isWin)
		{
			GameData.defenseTrialAction.currentTrialId++;
			GameData.defenseTrialAction.nextTrialId++;
		}
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("if_win");
		this.writer.Write((!this.isWin ? 0 : 1));
		this.writer.WritePropertyName("battle_guns");
		this.writer.WriteObjectStart();
		List<GF.Battle.Gun> item = GameData.dictTeam[this.battleTeamId];
		int num = 0;
		int num1 = 0;
		int num2 = item.Count;
		while (num1 < num2)
		{
			GF.Battle.Gun gun = item[num1];
			// The night flag comes from the selected mission's special type, and each gun's points
			// add up in num, which is later sent as skill_cd.
			num = num + gun.GetPoint(false, false, GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night, GF.Battle.SubGunType.None);
			this.writer.WritePropertyName(gun.id.ToString());
			this.writer.WriteObjectStart();
			this.writer.WritePropertyName("life");
			// Negative life is clamped to zero on the gun object itself, not only in the payload.
			if (gun.life < 0)
			{
				gun.life = 0;
			}
			this.writer.Write(gun.life);
			this.writer.WritePropertyName("dps");
			int num3 = 0;
			// A gun with no entry in the damage statistics reports a dps of 0.
			if (GF.Battle.BattleController.Instance.statistics.dictionaryDamage.ContainsKey(gun.id))
			{
				num3 = GF.Battle.BattleController.Instance.statistics.dictionaryDamage[gun.id];
			}
			this.writer.Write(num3);
			this.writer.WriteObjectEnd();
			num1++;
		}
		this.writer.WriteObjectEnd();
		this.writer.WritePropertyName("skill_cd");
		this.writer.Write(num);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.DefenseTrialBattleFinish, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在提交战斗结果), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}
}
