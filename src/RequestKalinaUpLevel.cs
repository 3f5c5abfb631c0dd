/*
 * Asks the server to raise Kalina's favor level. When the reply has a level key, the value is
 * stored in GameData.kalinaFavorInfo; otherwise the local level stays unchanged.
 */
using LitJson;
using UnityEngine;

public class RequestKalinaUpLevel : tBaseRquest<RequestKalinaUpLevel>
{
	public RequestKalinaUpLevel()
	{
	}

	public override void Request()
	{
		ConnectionController.CreateConnection(RequestUrls.DormKalinaFavorUpLevel, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取奖励), new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		if (jsonData.Contains("level"))
		{
			GameData.kalinaFavorInfo.favorLevel = jsonData["level"].Int;
		}
	}
}
