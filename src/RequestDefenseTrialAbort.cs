/*
 * Ends the current defense trial run on the server and turns the reply into reward packages in
 * listReward. It then syncs gun life and damage totals and advances the trial ids. Request posts
 * only the uid. HandleData rebuilds listReward on every reply, so callers should read it only
 * after the reply has been handled.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestDefenseTrialAbort : tBaseRquest<RequestDefenseTrialAbort>
{
	public int voucher;

	public List<Package> listReward;

	public RequestDefenseTrialAbort()
	{
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		this.listReward = new List<Package>();
		if (jsonData.Contains("reward_voucher"))
		{
			this.voucher = jsonData["reward_voucher"].Int;
			// Only a positive reward_voucher produces a package, which wraps the amount as item
			// "44" with that count.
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
				// Each prize entry's id picks a Package from GameData.listPrize, and that package
				// receives this entry's JSON before GetPackage runs.
				Package dataById = GameData.listPrize.GetDataById(jsonDatum["id"].Int);
				dataById.jsonData = jsonDatum;
				dataById.GetPackage("DefenseTrial", null);
				this.listReward.Add(dataById);
			}
		}
		// Life and damage are synced only when both keys are present.
		if (jsonData.Contains("guns_real_life") && jsonData.Contains("guns_dps"))
		{
			GameData.defenseTrialAction.ReturnLife(jsonData["guns_real_life"]);
			GameData.defenseTrialAction.UpdateDPS(jsonData["guns_dps"]);
		}
		GameData.defenseTrialAction.currentTrialId++;
		GameData.defenseTrialAction.nextTrialId++;
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("uid");
		this.writer.Write(ConnectionController.uid);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.DefenseTrialAbort, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.结束防御演习), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}
}
