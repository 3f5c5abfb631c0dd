/*
 * Asks the server for carnival task status and stores the reply's carnival_info node in
 * GameData.jsonCarnivalTaskStatisitcs, replacing any earlier value. Request sends no body.
 */
using LitJson;
using UnityEngine;

public class RequestCarnival : tBaseRquest<RequestCarnival>
{
	public RequestCarnival()
	{
	}

	public override void Request()
	{
		ConnectionController.CreateConnection(RequestUrls.CheckCarnival, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取嘉年华任务信息), new ConnectionController.WWWResultHandler(Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		GameData.jsonCarnivalTaskStatisitcs = jsonData["carnival_info"];
	}
}
