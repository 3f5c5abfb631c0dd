/*
 * Fetches the black card exchange list from the server and adds each returned prize to the shared
 * GameData.listBlackCardPrizeInfo. Request opens a connection with no body, and HandleData parses
 * the JSON reply.
 */
using LitJson;
using System;
using System.Linq;
using UnityEngine;

public class RequestBlackCardList : tBaseRquest<RequestBlackCardList>
{
	public RequestBlackCardList()
	{
	}

	public override void Request()
	{
		ConnectionController.CreateConnection(RequestUrls.BlackCardExchangeList, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取黑卡兑换信息), new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		Debug.Log(jsonData.ToJson());
		// The shared list is not cleared here, so each reply appends to whatever it already holds.
		if (jsonData.Keys.Contains("list"))
		{
			JsonData item = jsonData["list"];
			for (int i = 0; i < item.Count; i++)
			{
				GashaPrize gashaPrize = new GashaPrize(item[i]);
				gashaPrize.BindToGasha();
				GameData.listBlackCardPrizeInfo.Add(gashaPrize);
			}
		}
	}
}
