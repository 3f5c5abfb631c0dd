/*
 * Spends draw items on the current draw event. Request sends the event id and the count held in
 * type. HandleData turns each listed prize into a Package in listPackage and then subtracts type
 * items of the event's item.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestDraw : tBaseRquest<RequestDraw>
{
	public int type;

	private DrawEventInfo info;

	public List<Package> listPackage = new List<Package>();

	public RequestDraw(int type)
	{
		this.type = type;
	}

	public override void Request()
	{
		// The event is captured at send time, so HandleData charges the item of the event that was
		// actually requested.
		this.info = Data.GetCurrentDrawEvent();
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("id");
		this.writer.Write(this.info.id);
		this.writer.WritePropertyName("type");
		this.writer.Write(this.type);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.Draw, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.抽奖中), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		base.HandleData(www);
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		if (jsonData.Contains("list"))
		{
			for (int i = 0; i < jsonData["list"].Count; i++)
			{
				Package dataById = GameData.listPrize.GetDataById(jsonData["list"][i]["prize_id"].Int);
				dataById.jsonData = jsonData["list"][i];
				this.listPackage.Add(dataById);
				this.listPackage[i].GetPackage("Draw", null);
			}
		}
		// type doubles as the item count; for example, type 10 removes 10 of info.itemId.
		GameData.AddItem(this.info.itemId, -this.type);
	}
}
